/*
 * Loops a chevron hint on a reward badge until stopped. Each pass fades the parts in one at a time
 * from last to first, raises the object with a back ease, fades the parts out, and snaps the
 * object back to its origin. Prepare and KillAnimations share the m_finished flag and the recorded
 * origin, so every restart first stops coroutines and tweens and restores the position.
 */
using System.Collections;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using DOTweenModuleUI = DG.Tweening.ShortcutExtensions46;

namespace UI.Context.Rewards.Animations
{
	public class ChevronAnimation : MonoBehaviour, IRewardBadgeExtAnimation
	{
		private const float MOVE_OFFSET_Y = 25f;
		private const float MOVE_DURATION = 0.6f;
		private const float PAUSE_DURATION = 0.3f;
		private const float PART_FADE_TIME = 0.05f;

		public Image[] parts;

		private Vector3 m_origin;
		private bool m_finished;

		private void Awake()
		{
			m_origin = transform.localPosition;
		}

		public void Release()
        {
			StopAllCoroutines();
			KillAnimations();
		}

		public void Prepare(object animationParams)
        {
			KillAnimations();

			m_finished = false;
			m_origin = transform.localPosition;
			gameObject.SetActive(true);

			foreach (var part in parts)
            {
				part.SetAlpha(0.0f);
            }
		}

		private void OnDestroy()
        {
			KillAnimations();
        }

		private void KillAnimations()
        {
			// DoAnimate loops while this flag is false; Prepare sets it back to false after
			// calling this method.
			m_finished = true;

			StopAllCoroutines();

			DOTween.Kill(transform, false);

			for (int i = parts.Length - 1; i >= 0; i--)
            {
				DOTween.Kill(parts[i], false);
			}

			transform.localPosition = m_origin;
		}


		#region IRewardBadgeExtAnimation
		public void Skip(float timeScale)
		{
			Animate(timeScale, null);
		}

		public void Animate(float timeScale, object animationParams)
		{
			Prepare(animationParams);
			StartCoroutine(DoAnimate(timeScale));
		}

		/// <summary>
		/// timeScale multiplies every duration, so a value of 2 makes the loop twice as slow. With
		/// 3 parts and timeScale 1, the fade-in takes 3 × 0.05 = 0.15 s before the 1 s hold.
		/// </summary>
		public IEnumerator DoAnimate(float timeScale)
        {
			while(!m_finished)
            {
				for (int i = parts.Length; --i >= 0; )
				{
					yield return parts[i].DOFade(1, PART_FADE_TIME * timeScale).WaitForCompletion();
				}

				yield return new WaitForSecondsRealtime(1 * timeScale);

				// The rise is not awaited; after the 0.3 s pause the parts start fading out while
				// the object may still be moving.
				transform.DOLocalMoveY(m_origin.y + MOVE_OFFSET_Y, MOVE_DURATION * timeScale).SetEase(Ease.InBack);

				yield return new WaitForSecondsRealtime(PAUSE_DURATION * timeScale);

				for (int i = parts.Length; --i >= 0;)
                {
					yield return parts[i].DOFade(0, PART_FADE_TIME * timeScale).WaitForCompletion();
                }

				yield return new WaitForSecondsRealtime(0.5f * timeScale);

				transform.localPosition = m_origin;
			}
		}
		#endregion
	}
}
