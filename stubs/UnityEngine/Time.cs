// Stand-in for the Unity engine (Time), written for this project.
namespace UnityEngine
{
	public static class Time
	{
		public static float deltaTime { get; internal set; }
		public static float unscaledDeltaTime { get; internal set; }
		internal static int frameCount { get; set; }
	}
}
