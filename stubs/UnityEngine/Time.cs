// Stand-in for the Unity engine (Time), written for this project.
namespace UnityEngine
{
	public static class Time
	{
		public static float deltaTime { get; internal set; }
		public static float unscaledDeltaTime { get; internal set; }
		public static float time { get; internal set; }
		public static float unscaledTime { get; internal set; }
		public static int frameCount { get; internal set; }
	}
}
