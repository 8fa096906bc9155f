// Stand-in for the Unity engine (asset types: TextAsset, Sprite, AudioClip, Material, Texture2D), written for this project.
namespace UnityEngine
{
	public class TextAsset : Object
	{
		public string text { get; internal set; }
	}

	public class Sprite : Object
	{
	}

	public class AudioClip : Object
	{
	}

	public class Material : Object
	{
		public bool SetPass(int pass) { return true; }
	}

	public enum TextureFormat
	{
		RGB24 = 3
	}

	public class Texture2D : Object
	{
		public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain)
		{
			this.width = width;
			this.height = height;
		}

		public int width { get; private set; }
		public int height { get; private set; }

		public void ReadPixels(Rect source, int destX, int destY) { }
		public void Apply() { }

		public bool Reinitialize(int width, int height)
		{
			this.width = width;
			this.height = height;
			return true;
		}
	}
}
