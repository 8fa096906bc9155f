/*
 * Shows an upgrade level as a number, coloured by InventoryUtils.GetItemLevelColor.
 */
using TMPro;
using UnityEngine;

public class UpgradeLevelBadge : MonoBehaviour
{
    public TextMeshProUGUI label;

    public void Set(int level)
    {
        label.text = level.ToString();
        label.color = InventoryUtils.GetItemLevelColor(level);
    }
}
