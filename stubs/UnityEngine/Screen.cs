// Stand-in for the Unity engine (Screen), written for this project.
namespace UnityEngine
{
	public static class Screen
	{
		/// <summary>
		/// Fixed 1920 by 1080 size; Unity reports the real display.
		/// </summary>
		static int s_width = 1920;
		static int s_height = 1080;
		static Rect? s_safeArea;

		// stand-in only: the setters
		public static int width { get { return s_width; } set { s_width = value; Resized(); } }
		public static int height { get { return s_height; } set { s_height = value; Resized(); } }
		public static Rect safeArea { get { return s_safeArea ?? new Rect(0f, 0f, s_width, s_height); } set { s_safeArea = value; } }

		internal static void Reset()
		{
			s_width = 1920;
			s_height = 1080;
			s_safeArea = null;
		}

		static void Resized()
		{
			foreach (GameObject go in PlayerLoop.s_objects.ToArray())
			{
				if ((object)go.transform.parent == null)
					go.rectTransform.CheckSize();
			}
		}
	}
}
