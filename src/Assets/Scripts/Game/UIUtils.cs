/*
 * Static helpers that UI code calls to toggle objects, fill TextMeshPro labels and turn strings
 * into sprite tags, colours and cached integer strings. The localized and timer setters all end in
 * SetText, so its null check and optional change test apply to each of them. Two static caches are
 * shared by every caller: the compiled icon-tag regex and the integer-to-string dictionary.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using TMPro;
using UnityEngine;

public static class UIUtils
{
    /// <summary>
    /// Filled lazily by IntToStringAvoidAlloc. Each distinct value is converted once, and its
    /// string is kept for all later calls.
    /// </summary>
    private static readonly Dictionary<int, string> s_intStrings = new Dictionary<int, string>();
    /// <summary>
    /// \w matches only letters, digits and underscores, so bracketed text with spaces or dashes
    /// stays unchanged.
    /// </summary>
    private static readonly Regex s_iconTag = new Regex(@"\[(\w+)\]");

    public static void SetActive(GameObject target, bool active)
    {
        // Unity's overloaded == makes a destroyed object count as null. The test uses activeSelf,
        // so an object that is inactive only through its parent already counts as active.
        if (target != null && target.activeSelf != active)
        {
            target.SetActive(active);
        }
    }

    public static void SetActive(Component target, bool active)
    {
        if (target != null)
        {
            SetActive(target.gameObject, active);
        }
    }

    public static void SetText(TextMeshProUGUI text, string value, bool onlyIfChanged = false)
    {
        // With the default onlyIfChanged of false, the text is always assigned.
        if (text != null && (!onlyIfChanged || text.text != value))
        {
            text.text = value;
        }
    }

    public static void SetTextLocTag(TextMeshProUGUI text, string locTag)
    {
        SetText(text, LocDB.Get(locTag));
    }

    public static void SetTextLocTagFormat(TextMeshProUGUI text, string locTag, params object[] args)
    {
        SetText(text, string.Format(LocDB.Get(locTag), args));
    }

    public static void SetTimerText(TextMeshProUGUI text, float seconds)
    {
        // Seconds are rounded up and clamped at zero. For example, 3725.2 becomes 3726, which
        // gives 1 hour, 2 minutes and 6 seconds, shown as "1:02:06". A value of 59.1 becomes 60
        // and shows as "1:00", and a negative value shows as "0:00".
        int total = Mathf.Max(0, Mathf.CeilToInt(seconds));
        int hours = total / 3600;
        int minutes = total / 60 % 60;
        SetText(text, hours > 0 ? $"{hours}:{minutes:00}:{total % 60:00}" : $"{minutes}:{total % 60:00}");
    }

    public static void SetInteractibleColor(TextMeshProUGUI text, bool interactible)
    {
        text.color = interactible ? Color.white : Color.gray;
    }

    // "[gold]" becomes the TextMeshPro sprite "<sprite name="gold">".
    public static string ConvertTagsToTextIcons(string text)
    {
        return s_iconTag.Replace(text, "<sprite name=\"$1\">");
    }

    public static string IntToStringAvoidAlloc(int value)
    {
        string result;
        if (!s_intStrings.TryGetValue(value, out result))
        {
            result = value.ToString();
            s_intStrings[value] = result;
        }
        return result;
    }

    public static string TimeToString(float seconds)
    {
        TimeSpan time = TimeSpan.FromSeconds(Mathf.Max(0, Mathf.CeilToInt(seconds)));
        if (time.TotalHours >= 1)
        {
            // TotalHours is not capped at 24, so 90000 seconds shows as "25h 00m". 125 seconds
            // gives "2m 05s" and 45 seconds gives "45s".
            return $"{(int)time.TotalHours}h {time.Minutes:00}m";
        }
        return time.Minutes > 0 ? $"{time.Minutes}m {time.Seconds:00}s" : $"{time.Seconds}s";
    }

    public static Color HexToColor(string hex)
    {
        // "#FF8000" gives r=1, g=128/255 and b=0. The three-argument Color constructor sets alpha
        // to 1, and only eight or more digits override it. Fewer than six digits after the '#'
        // make Substring throw.
        hex = hex.TrimStart('#');
        var color = new Color(HexByte(hex, 0), HexByte(hex, 2), HexByte(hex, 4));
        if (hex.Length >= 8)
        {
            color.a = HexByte(hex, 6);
        }
        return color;
    }

    public static Sprite LoadCharacterSprite(string avatar)
    {
        // The path is relative to a Resources folder. Resources.Load returns null when no sprite
        // is found there.
        return Resources.Load<Sprite>("Characters/" + avatar);
    }

    private static float HexByte(string hex, int index)
    {
        return Convert.ToByte(hex.Substring(index, 2), 16) / 255f;
    }
}
