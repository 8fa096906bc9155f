// Stand-in for DOTween's UI shortcuts (the pre-1.2 class ShortcutExtensions46): CanvasGroup and Image fades and colours (written for this project).
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
	public static class ShortcutExtensions46
	{
		public static Tweener DOFade(this CanvasGroup target, float endValue, float duration)
		{
			return new Tweener(target, duration, () =>
			{
				float start = target.alpha;
				return p => target.alpha = Tween.Lerp(start, endValue, p);
			});
		}

		public static Tweener DOFade(this Image target, float endValue, float duration)
		{
			return new Tweener(target, duration, () =>
			{
				float start = target.color.a;
				return p =>
				{
					Color color = target.color;
					color.a = Tween.Lerp(start, endValue, p);
					target.color = color;
				};
			});
		}

		public static Tweener DOColor(this Image target, Color endValue, float duration)
		{
			return new Tweener(target, duration, () =>
			{
				Color s = target.color;
				Color e = endValue;
				return p => target.color = new Color(Tween.Lerp(s.r, e.r, p), Tween.Lerp(s.g, e.g, p), Tween.Lerp(s.b, e.b, p), Tween.Lerp(s.a, e.a, p));
			});
		}
	}
}
