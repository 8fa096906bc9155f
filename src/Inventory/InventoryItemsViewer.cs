/*
 * Gives the ItemsViewer InventoryItemCard instances from a template pool, and returns each
 * released card to that pool.
 */
using Utils.UI;
using UnityEngine;

public class InventoryItemsViewer : ItemsViewer
{
	[Header("Template")]
	public InventoryItemCard itemTemplate;

	private TemplatePool<InventoryItemCard> m_pool;

	protected override void Init()
	{
		// If Init runs again, the existing pool is kept, so cards already handed out still return
		// to it.
		m_pool = m_pool ?? new TemplatePool<InventoryItemCard>(itemTemplate);
		base.Init();
	}

	protected override IViewableItemCard GetItem(IViewableItemBase item)
	{
		return m_pool.Get();
	}

	protected override void ReleaseItem(IViewableItemCard item)
	{
		m_pool.Release((InventoryItemCard)item);
	}
}
