/*
 * Handles a tap on the tutor monologue panel by removing it from its owner, either at once or
 * after a fade-out.
 */
using DG.Tweening;
using Tutors;
using DOTweenModuleUI = DG.Tweening.ShortcutExtensions46;

public class UITutorMonologuePanelContext : MonologueContextBaseImpl
{
	public override void OnTap()
	{
		// A tap while an animation plays does nothing.
		if (IsAnimationPlaying())
			return;

		if (TutorialHelper.IsSkipAnimations())
		{
			owner.UnsafeRemove<UITutorMonologuePanelContext>();
		}
		else
		{
			// SetUpdate(true) runs the fade on unscaled time.
			DOTweenModuleUI.DOFade(AsCanvasGroup(), 0.0f, fadeOutDuration).SetUpdate(true).OnComplete(() => owner.UnsafeRemove<UITutorMonologuePanelContext>());
		}
	}
}
