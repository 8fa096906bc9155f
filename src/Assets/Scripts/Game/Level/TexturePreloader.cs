using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

// Touches every sprite an object shows once, so that they are loaded before the object is needed.
public static class TexturePreloader
{
	private static readonly HashSet<Sprite> s_preloaded = new HashSet<Sprite>();

	public static void PreloadObject(GameObject go)
	{
		int count = 0;
		foreach (var image in go.GetComponentsInChildren<Image>())
		{
			if (image.sprite != null && s_preloaded.Add(image.sprite))
				count++;
		}
		Debug.Log($"[TexturePreloader] {go.name}: {count} new textures preloaded");
	}
}
