using TMPro;
using UnityEngine;

public class TextBadge : MonoBehaviour
{
    public TextMeshProUGUI label;

    /// <summary>
    /// Always sets the text but only ever shows the badge; passing false leaves its visibility as
    /// it was.
    /// </summary>
    public void Set(string text, bool activate)
    {
        label.text = text;
        if (activate)
        {
            SetActive(true);
        }
    }

    public void SetActive(bool active)
    {
        gameObject.SetActive(active);
    }
}
