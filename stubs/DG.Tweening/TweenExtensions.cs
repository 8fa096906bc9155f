// Stand-in for DOTween's TweenExtensions: control and state of a playing tween (written for this project).
using UnityEngine;

namespace DG.Tweening
{
	public static class TweenExtensions
	{
		public static YieldInstruction WaitForCompletion(this Tween t)
		{
			return new WaitForTween(t);
		}

		public static bool IsPlaying(this Tween t)
		{
			return t.active;
		}

		// complete: jump to the end value and call OnComplete; otherwise just stop.
		public static void Kill(this Tween t, bool complete)
		{
			if (!t.active)
			{
				return;
			}
			if (complete)
			{
				t.Complete();
			}
			t.Stop();
		}

		private class WaitForTween : YieldInstruction
		{
			private readonly Tween m_tween;

			public WaitForTween(Tween tween)
			{
				m_tween = tween;
			}

			internal override bool keepWaiting
			{
				get { return m_tween.active && !m_tween.isComplete; }
			}
		}
	}
}
