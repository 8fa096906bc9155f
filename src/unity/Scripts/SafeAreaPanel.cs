/*
 * Fits this panel's anchors to the device safe area once, in Awake; later changes to the safe area
 * or orientation are not followed.
 */
using UnityEngine;

[RequireComponent(typeof(RectTransform))]
public class SafeAreaPanel : MonoBehaviour
{
    private RectTransform m_rectTransform;

    private void Awake()
    {
        m_rectTransform = GetComponent<RectTransform>();
        UpdateRectTransform();
    }

    private void UpdateRectTransform()
    {
        Rect safeArea = GetSafeArea();
        UpdateRectTransform(safeArea);
    }

    private void UpdateRectTransform(Rect area)
    {
        var anchorMin = area.position;
        var anchorMax = area.max;
        // Converts the pixel rect to 0..1 anchors: on a 1000-pixel-wide screen, a safe area from x
        // 50 to 950 gives anchors 0.05 and 0.95.
        anchorMin.x /= Screen.width;
        anchorMin.y /= Screen.height;
        anchorMax.x /= Screen.width;
        anchorMax.y /= Screen.height;

        m_rectTransform.anchorMin = anchorMin;
        m_rectTransform.anchorMax = anchorMax;
    }

    private Rect GetSafeArea()
    {
        return Screen.safeArea;
    }
}
