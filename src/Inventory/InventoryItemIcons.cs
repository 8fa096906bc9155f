/*
 * Looks up sprites by name through static tables filled from the inspector links when the
 * component wakes, and falls back to a default sprite for unknown names. The tables are static, so
 * a later instance adds to or overwrites entries and replaces the default.
 */
using System.Collections.Generic;
using UnityEngine;

public class InventoryItemIcons : MonoBehaviour
{
	[System.Serializable]
	public struct Link
	{
		public string name;
		public Sprite sprite;
	}

	public Sprite defaultSprite;
	public Link[] spriteLinks;

	private static Dictionary<string, Sprite> m_dictionary = new Dictionary<string, Sprite>();
	private static Sprite m_defaultSprite;

	private void Awake()
	{

		m_defaultSprite = defaultSprite;
		foreach (Link link in spriteLinks)
		{
			if (link.sprite != null)
			{
				// A link with an empty name is keyed by its sprite's own name. Duplicate keys keep
				// the last link.
				m_dictionary[!string.IsNullOrEmpty(link.name) ? link.name : link.sprite.name] = link.sprite;
			}
		}
	}

	public static Sprite GetSprite(string spriteName)
	{
		if (m_dictionary.ContainsKey(spriteName))
		{
			return m_dictionary[spriteName];
		}
		return m_defaultSprite;
	}

	public static Sprite GetSprite(string spriteName, string defaultName)
	{
		if (m_dictionary.ContainsKey(spriteName))
		{
			return m_dictionary[spriteName];
		}
		// The fallback name goes through the one-argument lookup, so it too ends at the default
		// sprite if missing.
		return GetSprite(defaultName);
	}
}
