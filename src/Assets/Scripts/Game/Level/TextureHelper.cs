using UnityEngine;

public static class TextureHelper
{
	// Keeps the aspect ratio.
	public static void ResizeByHeightAndApply(Texture2D texture, int height)
	{
		int width = texture.width * height / texture.height;
		texture.Reinitialize(width, height);
		texture.Apply();
	}
}
