// Stand-in for DOTween's Tweener: tweens one value of its target, reading the start value on its first update (written for this project).
using System;

namespace DG.Tweening
{
	public class Tweener : Tween
	{
		private readonly Func<Action<float>> m_begin;
		private Action<float> m_apply;

		// begin reads the start value and returns the writer for an eased progress.
		internal Tweener(object target, float duration, Func<Action<float>> begin) : base(target, duration, Ease.OutQuad)
		{
			m_begin = begin;
		}

		internal override void Apply(float t)
		{
			if (m_apply == null)
			{
				m_apply = m_begin();
			}
			m_apply(t);
		}
	}
}
