/*
 * Serves as a UI slot that item views are parented into. AttachChild shrinks a child to 0.7 scale,
 * centres it and marks the slot taken, while Free destroys all children and marks the slot free
 * again.
 */
using UnityEngine;

public class ItemSlot : MonoBehaviour
{
	public const float ATTACHED_SCALE = 0.7f;

	[HideInInspector]
	public RectTransform rectTransform;

	private bool m_isFree = true;

	public bool isFree
	{
		get
		{
			return m_isFree;
		}
	}

	void Awake()
	{
		// Init, GetSize, Free and AttachChild all use this cached RectTransform, so Awake must run
		// first.
		rectTransform = GetComponent<RectTransform>();
	}

	public void Init(Transform newParent, Vector2 newSize)
	{
		rectTransform.SetParent(newParent);
		rectTransform.SetLocalZ(0);
		rectTransform.localScale = Vector3.one;
		rectTransform.SetSize(newSize);
		rectTransform.gameObject.SetActive(true);
	}

	public Vector2 GetSize()
	{
		return rectTransform.GetSize();
	}

	public void Free()
	{
		foreach (Transform child in rectTransform)
		{
			if (child != null)
			{
				Destroy(child.gameObject);
			}
		}

		m_isFree = true;
	}

	public void AttachChild(Transform child)
	{
		if (child != null)
		{
			child.SetParent(rectTransform);
			child.localScale = Vector3.one * ATTACHED_SCALE;
			child.localPosition = Vector3.zero;
			child.gameObject.SetActive(true);
			
			m_isFree = false;
		}
	}
}
