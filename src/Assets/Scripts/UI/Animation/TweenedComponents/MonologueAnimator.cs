/*
 * Plays a monologue's entrance as a single DOTween sequence, and can jump every part straight to
 * shown or hidden.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace UI.Animation.TweenedComponents
{
	// Shows a monologue's parts one after another: the avatar fades in, then the message box and the tap box grow.
	public class MonologueAnimator
	{
		private const float AVATAR_FADE_DURATION = 0.25f;
		private const float MESSAGE_SCALE_DURATION = 0.25f;
		private const float TAP_BOX_SCALE_DURATION = 0.2f;

		private GameObject m_tapBox;
		private GameObject m_messageBox;
		private Image m_avatar;
		private Sequence m_sequence;

		public MonologueAnimator(GameObject tapBox, GameObject messageBox, GameObject characterAvatar)
		{
			m_tapBox = tapBox;
			m_messageBox = messageBox;
			m_avatar = characterAvatar.GetComponent<Image>();
		}

		/// <summary>
		/// SetActive(true) first kills any running sequence and activates the boxes; the avatar
		/// alpha and the scales are then zeroed so that the tweens start from nothing.
		/// </summary>
		public void PlaySequence()
		{
			SetActive(true);
			SetAvatarAlpha(0.0f);
			m_messageBox.transform.localScale = Vector3.zero;
			m_tapBox.transform.localScale = Vector3.zero;

			// SetUpdate(true) runs the sequence on unscaled time, so it still plays when
			// Time.timeScale is 0.
			m_sequence = DOTween.Sequence()
				.Append(m_avatar.DOFade(1.0f, AVATAR_FADE_DURATION))
				.Append(m_messageBox.transform.DOScale(1.0f, MESSAGE_SCALE_DURATION).SetEase(Ease.OutBack))
				.Append(m_tapBox.transform.DOScale(1.0f, TAP_BOX_SCALE_DURATION))
				.SetUpdate(true);
		}

		public bool IsPlaying()
		{
			// False before the first PlaySequence call.
			return m_sequence != null && m_sequence.IsPlaying();
		}

		// Shows (or hides) every part at once, without animation.
		public void SetActive(bool active)
		{
			if (m_sequence != null)
			{
				// Kill(false) leaves the values where the sequence stopped; the lines below then
				// set the final values.
				m_sequence.Kill(false);
			}
			m_tapBox.SetActive(active);
			m_messageBox.SetActive(active);
			m_tapBox.transform.localScale = Vector3.one;
			m_messageBox.transform.localScale = Vector3.one;
			SetAvatarAlpha(active ? 1.0f : 0.0f);
		}

		private void SetAvatarAlpha(float alpha)
		{
			var color = m_avatar.color;
			color.a = alpha;
			m_avatar.color = color;
		}
	}
}
