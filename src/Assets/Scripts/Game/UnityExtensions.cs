/*
 * Extension methods for singleton slots, RectTransform sizing, Image alpha and bulk operations on
 * lists of components.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public static class UnityExtensions
{
    // instance = this.InitInstance(instance): the first live object stays the instance.
    public static T InitInstance<T>(this T self, T instance) where T : Object
    {
        // Unity's != treats a destroyed former instance as null, so a newly woken object takes
        // over a slot whose holder is gone.
        return instance != null && instance != self ? instance : self;
    }

    // instance = this.ReleaseInstance(instance): cleared only by the object that holds it.
    public static T ReleaseInstance<T>(this T self, T instance) where T : Object
    {
        return instance == self ? null : instance;
    }

    public static void SetAlpha(this Image image, float alpha)
    {
        Color color = image.color;
        color.a = alpha;
        image.color = color;
    }

    public static void SetLocalZ(this Transform transform, float z)
    {
        Vector3 position = transform.localPosition;
        position.z = z;
        transform.localPosition = position;
    }

    public static void SetSize(this RectTransform rectTransform, Vector2 size)
    {
        // sizeDelta is added to the anchored area, so adding the gap between the wanted and
        // current rect size gives the wanted size for any anchors. For example, a rect 100 wide
        // that should be 150 gets 50 more.
        rectTransform.sizeDelta += size - rectTransform.rect.size;
    }

    public static Vector2 GetSize(this RectTransform rectTransform)
    {
        return rectTransform.rect.size;
    }

    public static void SetAllObjectsActive<T>(this List<T> list, bool active) where T : Component
    {
        list.ForEach(item => item.gameObject.SetActive(active));
    }

    public static void SetAllParentsTo<T>(this List<T> list, Transform parent) where T : Component
    {
        list.ForEach(item => item.transform.SetParent(parent));
    }

    public static T GetFirstInactiveOrNull<T>(this List<T> list) where T : Component
    {
        // Returns null for an empty list or when every item is active. Null entries are skipped,
        // and the test uses activeSelf.
        return list.Find(item => item != null && !item.gameObject.activeSelf);
    }
}
