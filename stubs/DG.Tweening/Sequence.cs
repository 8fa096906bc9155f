// Stand-in for DOTween's Sequence: plays its appended tweens one after another on the sequence's (eased) time (written for this project).
using System.Collections.Generic;

namespace DG.Tweening
{
	public class Sequence : Tween
	{
		private readonly List<Tween> m_tweens = new List<Tween>();
		private readonly List<float> m_starts = new List<float>();

		internal Sequence() : base(null, 0, Ease.Linear)
		{
		}

		internal void Add(Tween tween)
		{
			DOTween.Remove(tween);
			m_tweens.Add(tween);
			m_starts.Add(duration);
			duration += tween.duration;
		}

		internal override void Apply(float t)
		{
			float time = t * duration;
			for (int i = 0; i < m_tweens.Count; i++)
			{
				Tween tween = m_tweens[i];
				if (time < m_starts[i])
				{
					break;
				}
				if (!tween.active || tween.TargetGone())
				{
					continue;
				}
				float local = tween.duration > 0 ? (time - m_starts[i]) / tween.duration : 1;
				if (local >= 1 || t >= 1)
				{
					tween.Complete();
				}
				else
				{
					tween.Render(local);
				}
			}
		}

		internal override void Stop()
		{
			base.Stop();
			foreach (Tween tween in m_tweens)
			{
				tween.Stop();
			}
		}
	}
}
