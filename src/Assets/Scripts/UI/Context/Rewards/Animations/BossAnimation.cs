/*
 * Plays a reward badge animation for a chapter's boss. The boss avatar fades in and grows from
 * half size, and then a cross fades in while the avatar tints to a dark crossed-out color. Animate
 * calls Prepare, which looks up the boss from the chapter id and sets the start state, and then
 * runs DoAnimate as a coroutine that plays the two stages in order. Release and Skip both stop all
 * tweens and jump to the finished crossed-out look.
 */
using System.Collections;
using DG.Tweening;
using DI;
using DB;
using DB.Meta;
using UnityEngine;
using UnityEngine.UI;
using UI.SmallComponents;
using DOTweenModuleUI = DG.Tweening.ShortcutExtensions46;

namespace UI.Context.Rewards.Animations
{
	public class BossAnimation : MonoBehaviour, IRewardBadgeExtAnimation
	{
		private readonly Color CrossedBossColor = UIUtils.HexToColor("202229");
		private const float BOSS_APPEAR_DURATION = 0.6f;
		private const float CROSS_APPEAR_DURATION = 0.6f;

		public Image cross;
		public BossAvatarImage bossIcon; 

		private int m_chapterId;


		#region IRewardBadgeExtAnimation
		public void Animate(float timeScale, object animationParams)
		{
			Prepare(animationParams);
			StartCoroutine(DoAnimate(timeScale));
		}

		private void KillAnimations()
		{
			StopAllCoroutines();

			DOTween.Kill(cross, false);
			DOTween.Kill(bossIcon.image, false);
			DOTween.Kill(bossIcon.transform, false);

			// Reset
			cross.SetAlpha(1.0f);

			bossIcon.SetAlpha(1.0f);
			bossIcon.transform.localScale = Vector3.one;
			bossIcon.image.color = CrossedBossColor;
		}

		public void Release()
		{
			KillAnimations();
		}

		public void Skip(float timeScale)
		{
			KillAnimations();
		}

		public void Prepare(object animationParams)
		{
			// animationParams must be a boxed int chapter id, or the cast throws.
			m_chapterId = (int) animationParams;

			bossIcon.image.color = Color.white;
			bossIcon.transform.localScale = 0.5f * Vector3.one;
			
			cross.SetAlpha(0.0f);
			bossIcon.SetAlpha(0.0f);

			var model = DependencyInjector.Resolve<BaseModel>();
			var chain = model.QueryAll<RaceChainMetaGrom>().Find(c => c.id == m_chapterId);
			bossIcon.SetAvatar(chain.bossId);
		}

		/// <summary>
		/// Each stage lasts its base duration times timeScale, so a timeScale of 0.5 gives 0.3
		/// seconds per stage.
		/// </summary>
		public IEnumerator DoAnimate(float timeScale)
		{
			bossIcon.image.DOFade(1.0f, BOSS_APPEAR_DURATION * timeScale);
			// Only the scale tween is awaited, and the fade runs alongside it with the same
			// duration.
			yield return bossIcon.transform.DOScale(1.0f, BOSS_APPEAR_DURATION * timeScale).WaitForCompletion();

			yield return null;

			cross.SetAlpha(0.0f);
			cross.DOFade(1.0f, CROSS_APPEAR_DURATION * timeScale);
			yield return bossIcon.image.DOColor(CrossedBossColor, CROSS_APPEAR_DURATION * timeScale).WaitForCompletion();
		}
		#endregion
	}
}
