// Stand-in for the Unity engine (Camera, Canvas, CanvasGroup, Renderer components), written for this project.
namespace UnityEngine
{
	public class Camera : Behaviour
	{
	}

	public class Canvas : Behaviour
	{
		// stand-in only: the setter (the engine computes it from the screen)
		public float scaleFactor { get; set; } = 1f;
	}

	public class CanvasGroup : Behaviour
	{
		public float alpha { get; set; } = 1f;
	}

	public class Renderer : Component
	{
		// stand-in only: settable
		public Bounds bounds { get; set; }
	}
}
