// Stand-in for DOTween's Tween: one animation advanced by the stand-in frame loop through DOTween.cs (written for this project).
using System;

namespace DG.Tweening
{
	public delegate void TweenCallback();

	public abstract class Tween
	{
		internal object target;
		internal float duration;
		internal Ease ease;
		internal int loops = 1;
		internal bool isIndependentUpdate;
		internal TweenCallback onComplete;
		internal bool active = true;
		internal bool isComplete;

		private float m_elapsed;
		private int m_completedLoops;

		protected Tween(object target, float duration, Ease ease)
		{
			this.target = target;
			this.duration = duration;
			this.ease = ease;
			DOTween.Add(this);
		}

		// Writes the value at eased progress t (0..1, back eases overshoot).
		internal abstract void Apply(float t);

		// Safe mode: a tween whose target object was destroyed is killed silently.
		internal bool TargetGone()
		{
			if (target is UnityEngine.Object o && o == null)
			{
				active = false;
				return true;
			}
			return false;
		}

		internal void Step(float deltaTime)
		{
			if (TargetGone())
			{
				return;
			}
			m_elapsed += deltaTime;
			while (m_elapsed >= duration)
			{
				m_completedLoops++;
				if (loops >= 0 && m_completedLoops >= loops)
				{
					Complete();
					return;
				}
				if (duration <= 0)
				{
					break;
				}
				// Every loop restarts from the start value; DOTween's Yoyo and Incremental loop
				// types have no counterpart in this stub.
				m_elapsed -= duration;
			}
			Render(duration > 0 ? m_elapsed / duration : 1);
		}

		internal void Render(float progress)
		{
			Apply(progress >= 1 ? 1 : Evaluate(ease, progress));
		}

		internal void Complete()
		{
			if (TargetGone())
			{
				return;
			}
			Apply(1);
			isComplete = true;
			active = false;
			onComplete?.Invoke();
		}

		internal virtual void Stop()
		{
			active = false;
		}

		// Exact on both ends: p = 1 gives b.
		internal static float Lerp(float a, float b, float p)
		{
			return a * (1 - p) + b * p;
		}

		// DOTween's ease curves (EaseManager), overshoot 1.70158.
		internal static float Evaluate(Ease ease, float t)
		{
			const double s = 1.70158;
			double u;
			switch (ease)
			{
				case Ease.InSine: return (float)(1 - Math.Cos(t * Math.PI / 2));
				case Ease.OutSine: return (float)Math.Sin(t * Math.PI / 2);
				case Ease.InExpo: return t == 0 ? 0 : (float)Math.Pow(2, 10 * (t - 1));
				case Ease.OutExpo: return t == 1 ? 1 : (float)(1 - Math.Pow(2, -10 * t));
				case Ease.OutCirc: u = t - 1; return (float)Math.Sqrt(1 - u * u);
				case Ease.InBack: return (float)(t * t * ((s + 1) * t - s));
				case Ease.OutBack: u = t - 1; return (float)(u * u * ((s + 1) * u + s) + 1);
				case Ease.InOutBack:
					const double s2 = s * 1.525;
					u = t * 2;
					if (u < 1)
					{
						return (float)(0.5 * (u * u * ((s2 + 1) * u - s2)));
					}
					u -= 2;
					return (float)(0.5 * (u * u * ((s2 + 1) * u + s2) + 2));
				case Ease.OutQuad: return -t * (t - 2);
				default: return t;
			}
		}
	}
}
