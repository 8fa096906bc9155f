// Stand-in for DOTween's TweenSettingsExtensions: chained settings of a tween (written for this project).
namespace DG.Tweening
{
	public static class TweenSettingsExtensions
	{
		public static T SetEase<T>(this T t, Ease ease) where T : Tween
		{
			t.ease = ease;
			return t;
		}

		// -1 loops forever; every loop restarts from the start value.
		public static T SetLoops<T>(this T t, int loops) where T : Tween
		{
			t.loops = loops;
			return t;
		}

		public static T SetUpdate<T>(this T t, bool isIndependentUpdate) where T : Tween
		{
			t.isIndependentUpdate = isIndependentUpdate;
			return t;
		}

		public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
		{
			t.onComplete = action;
			return t;
		}

		public static Sequence Append(this Sequence s, Tween t)
		{
			s.Add(t);
			return s;
		}
	}
}
