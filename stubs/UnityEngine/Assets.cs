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
		/// <summary>
		/// Always true and does nothing, unlike Unity, which activates the shader pass.
		/// </summary>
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
			Reinitialize(width, height);
		}

		// the stand-in renderer gives no pixels to ReadPixels: they stay blank until SetPixels
		private Color[] m_pixels;

		public int width { get; private set; }
		public int height { get; private set; }

		public void ReadPixels(Rect source, int destX, int destY) { }
		public void Apply() { }

		public bool Reinitialize(int width, int height)
		{
			this.width = width;
			this.height = height;
			m_pixels = new Color[width * height];
			return true;
		}

		public void SetPixels(Color[] colors)
		{
			colors.CopyTo(m_pixels, 0);
		}

		private Color Texel(int x, int y)
		{
			return m_pixels[Mathf.Clamp(y, 0, height - 1) * width + Mathf.Clamp(x, 0, width - 1)];
		}

		// u, v from 0 to 1 across the texture, blending the four nearest texel centres
		public Color GetPixelBilinear(float u, float v)
		{
			float x = u * width - 0.5f, y = v * height - 0.5f;
			int x0 = Mathf.FloorToInt(x), y0 = Mathf.FloorToInt(y);
			float tx = x - x0, ty = y - y0;
			Color bottom = Color.Lerp(Texel(x0, y0), Texel(x0 + 1, y0), tx);
			Color top = Color.Lerp(Texel(x0, y0 + 1), Texel(x0 + 1, y0 + 1), tx);
			return Color.Lerp(bottom, top, ty);
		}
	}
}
