// Stand-in for the Unity engine (GL: records the primitives instead of drawing them), written for this project.
using System.Collections.Generic;

namespace UnityEngine
{
	public static class GL
	{
		public const int LINES = 1;
		public const int QUADS = 7;

		public class Primitive
		{
			public int mode;
			public Rect viewport;
			public readonly List<Vector3> vertices = new List<Vector3>();
			public readonly List<Color> colors = new List<Color>();
		}

		// stand-in only: what was drawn, read by the host
		public static readonly List<Primitive> recorded = new List<Primitive>();

		static Rect s_viewport;
		static Color s_color = UnityEngine.Color.white;
		static Primitive s_current;

		/// <summary>
		/// These are empty here, so vertices are recorded as given; Unity applies the loaded
		/// matrix.
		/// </summary>
		public static void PushMatrix() { }
		public static void PopMatrix() { }
		public static void LoadPixelMatrix() { }
		public static void Viewport(Rect pixelRect) { s_viewport = pixelRect; }

		public static void Begin(int mode)
		{
			s_current = new Primitive { mode = mode, viewport = s_viewport };
			recorded.Add(s_current);
		}

		public static void End() { s_current = null; }
		public static void Color(Color c) { s_color = c; }

		public static void Vertex3(float x, float y, float z)
		{
			s_current.vertices.Add(new Vector3(x, y, z));
			s_current.colors.Add(s_color);
		}
	}

	public static class RectTransformUtility
	{
		// overlay canvas: world and screen points coincide
		public static Vector2 WorldToScreenPoint(Camera cam, Vector3 worldPoint) { return new Vector2(worldPoint.x, worldPoint.y); }
	}

	public struct DrivenRectTransformTracker
	{
		public void Add(Object driver, RectTransform rectTransform, DrivenTransformProperties drivenProperties) { }
		public void Clear() { }
	}

	[System.Flags]
	public enum DrivenTransformProperties
	{
		ScaleX = 1 << 14,
		ScaleY = 1 << 15
	}
}
