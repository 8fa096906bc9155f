using UnityEngine;

public static class TextureHelper
{
	// Keeps the aspect ratio; the old pixels are sampled into the new size.
	public static void ResizeByHeightAndApply(Texture2D texture, int height)
	{
		// Integer math, so fractions truncate: 300x200 at height 100 gives width 150.
		int width = texture.width * height / texture.height;
		var pixels = new Color[width * height];
		for (int y = 0; y < height; y++)
		{
			for (int x = 0; x < width; x++)
			{
				// The +0.5 samples pixel centres. The old pixels must be read before Reinitialize
				// discards them.
				pixels[y * width + x] = texture.GetPixelBilinear((x + 0.5f) / width, (y + 0.5f) / height);
			}
		}
		texture.Reinitialize(width, height);
		texture.SetPixels(pixels);
		texture.Apply();
	}
}
