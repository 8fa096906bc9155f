/*
 * Offers a static preview-card pool that is created on first request and parented under this
 * component's transform. Awake must run before any request, because creation goes through
 * s_instance. Entering the world map, garage, race root or race reload state drops the pool and
 * destroys every child except the template, and the next request builds a new pool.
 */
using Utils.UI;
using UnityEngine;

public class InventoryPools : MonoBehaviour
{
	private static InventoryPools s_instance;

	[Header("For Preview")]
	public InventoryItemCard itemPreviewCardTemplate;

	private static TemplatePool<InventoryItemCard> m_previewPool;

	private static Transform s_parent;

	private void Awake()
	{
		s_instance = this;
		s_parent = transform;
	}

	private void Start()
	{
		States.onEnterToNewState += OnOnEnterToNewState;
	}

	private void OnOnEnterToNewState(BaseState state)
	{
		// Skipping when there is no pool avoids a destroy pass when no card has been requested
		// since the last reset.
		if (m_previewPool == null)
		{
			return;
		}
		if (state is WorldMapState || state is GarageGUIState || state is RaceRootState || state is RaceReloadState)
		{
			DestroyAll();
		}
	}

	private void CreatePool()
	{
		m_previewPool = new TemplatePool<InventoryItemCard>(itemPreviewCardTemplate);
		itemPreviewCardTemplate.transform.SetParent(s_parent);
	}

	public static TemplatePool<InventoryItemCard> GetPreviewPool()
	{
		if (m_previewPool == null)
		{
			s_instance.CreatePool();
		}
		return m_previewPool;
	}

	private void DestroyAll()
	{
		m_previewPool = null;
		// Unity defers Destroy until the end of the frame, so removing children while enumerating
		// the transform does not disturb the loop.
		foreach (Transform transform in s_parent)
		{
			if (transform.gameObject != itemPreviewCardTemplate.gameObject)
			{
				Destroy(transform.gameObject);
			}
		}
	}

	public static InventoryItemCard GetItem()
	{
		return GetPreviewPool().Get();
	}

	public static void PutItem(InventoryItemCard item)
	{
		if (item != null)
		{
			GetPreviewPool().Release(item);
			// Released cards are moved under the shared parent, so DestroyAll can find and remove
			// them.
			item.transform.SetParent(s_parent);
		}
	}
}
