// Stand-in for DOTween's Transform shortcuts, written for this project.
using UnityEngine;

namespace DG.Tweening
{
	public static class ShortcutExtensions
	{
		public static Tweener DOScale(this Transform target, float endValue, float duration)
		{
			return target.DOScale(new Vector3(endValue, endValue, endValue), duration);
		}

		public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
		{
			return new Tweener(target, duration, () =>
			{
				Vector3 start = target.localScale;
				return p => target.localScale = Lerp(start, endValue, p);
			});
		}

		public static Tweener DOScaleX(this Transform target, float endValue, float duration)
		{
			return new Tweener(target, duration, () =>
			{
				float start = target.localScale.x;
				return p =>
				{
					Vector3 scale = target.localScale;
					target.localScale = new Vector3(Tween.Lerp(start, endValue, p), scale.y, scale.z);
				};
			});
		}

		// FastBeyond360: Euler angles interpolated component-wise without wrapping (forward * 360 turns a full circle).
		public static Tweener DORotate(this Transform target, Vector3 endValue, float duration, RotateMode mode)
		{
			// The mode argument is ignored: every call interpolates as FastBeyond360, whereas
			// DOTween honours the given RotateMode.
			return new Tweener(target, duration, () =>
			{
				Vector3 start = target.rotation.eulerAngles;
				return p => target.rotation = Quaternion.Euler(Lerp(start, endValue, p));
			});
		}

		public static Tweener DOLocalMoveY(this Transform target, float endValue, float duration)
		{
			return new Tweener(target, duration, () =>
			{
				float start = target.localPosition.y;
				return p =>
				{
					Vector3 position = target.localPosition;
					target.localPosition = new Vector3(position.x, Tween.Lerp(start, endValue, p), position.z);
				};
			});
		}

		private static Vector3 Lerp(Vector3 a, Vector3 b, float p)
		{
			return new Vector3(Tween.Lerp(a.x, b.x, p), Tween.Lerp(a.y, b.y, p), Tween.Lerp(a.z, b.z, p));
		}
	}
}
