/*
 * Keeps the ItemsViewer on the same object filtered by the selected filter type, and mirrors that
 * choice onto a list of toggles by index. Enabling reapplies the stored filter. A new type is
 * applied at once, and the toggles are refreshed on the next frame.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(ItemsViewer))]
public class InventoryFilter : MonoBehaviour
{
	public InventoryFilterType filterType;
	private ItemsViewer m_itemsViewer;

	public List<Toggle> toggles = new List<Toggle>();

	private void Awake()
	{
		m_itemsViewer = GetComponent<ItemsViewer>();
	}

	private void OnEnable()
	{
		m_itemsViewer.ApplyFilter(filterType);
		UpdateUIState();
	}

	private void UpdateUIState()
	{
		int type = (int)filterType;
		for (int i = 0, count = toggles.Count; i < count; i++)
		{
			var toggle = toggles[i];
			if (toggle != null)
			{
				// The toggle's index must match the enum's integer value, so filter value 2 turns
				// on toggles[2] and turns off every other toggle.
				var status = i == type;
				// Assigning isOn raises the toggle's value-changed event, so it is set only when
				// it differs.
				if (toggle.isOn != status)
				{
					toggle.isOn = status;
				}
			}
		}
	}

	public void SetFilterType(int value)
	{
		SetFilterType((InventoryFilterType)value);
	}

	public void SetFilterType(InventoryFilterType filterType)
	{
		if (this.filterType != filterType)
		{
			this.filterType = filterType;
			m_itemsViewer.ApplyFilter(filterType);
			TimeController.RunCoroutine(Utils.Timers.CoroutineUtilities.CallOnNextFrame(UpdateUIState));
		}
	}
}
