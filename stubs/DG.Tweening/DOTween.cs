// Stand-in for DOTween's manager: holds the playing tweens and advances them on the stand-in frame loop (written for this project).
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
	public static class DOTween
	{
		private static readonly List<Tween> s_tweens = new List<Tween>();

		internal static void Add(Tween tween)
		{
			// Re-subscribing every time keeps one subscription even if the engine reset cleared its events.
			PlayerLoop.tweenStep -= Update;
			PlayerLoop.tweenStep += Update;
			PlayerLoop.resetting -= Reset;
			PlayerLoop.resetting += Reset;
			s_tweens.Add(tween);
		}

		internal static void Remove(Tween tween)
		{
			s_tweens.Remove(tween);
		}

		private static void Update(float deltaTime, float unscaledDeltaTime)
		{
			foreach (Tween tween in s_tweens.ToArray())
			{
				if (tween.active)
				{
					tween.Step(tween.isIndependentUpdate ? unscaledDeltaTime : deltaTime);
				}
			}
			s_tweens.RemoveAll(t => !t.active);
		}

		private static void Reset()
		{
			foreach (Tween tween in s_tweens)
			{
				tween.Stop();
			}
			s_tweens.Clear();
		}

		public static int Kill(object targetOrId, bool complete = false)
		{
			int count = 0;
			foreach (Tween tween in s_tweens.ToArray())
			{
				if (tween.active && ReferenceEquals(tween.target, targetOrId))
				{
					tween.Kill(complete);
					count++;
				}
			}
			s_tweens.RemoveAll(t => !t.active);
			return count;
		}

		public static Sequence Sequence()
		{
			return new Sequence();
		}
	}
}
