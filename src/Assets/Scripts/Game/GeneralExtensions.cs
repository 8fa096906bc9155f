/*
 * Small extensions: null-tolerant delegate calls, null-or-empty checks for strings and
 * collections, list and array helpers, and number formatting and conversion.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

public static class GeneralExtensions
{
    private const float KMH_TO_MPH = 0.621371f;

    public static void Call(this Action action)
    {
        if (action != null)
        {
            action();
        }
    }

    public static void Call<T>(this Action<T> action, T arg)
    {
        if (action != null)
        {
            action(arg);
        }
    }

    // Unlike Call, a failing handler is logged and does not break the caller.
    public static void SafeCall(this Action action)
    {
        try
        {
            action.Call();
        }
        catch (Exception e)
        {
            Debug.LogError(e);
        }
    }

    public static bool IsNullOrEmtpy(this string value)
    {
        return string.IsNullOrEmpty(value);
    }

    public static bool IsNullOrEmtpy<T>(this ICollection<T> collection)
    {
        return collection == null || collection.Count == 0;
    }

    public static void AddOnce<T>(this List<T> list, T item)
    {
        if (!list.Contains(item))
        {
            list.Add(item);
        }
    }

    public static T RandomItem<T>(this T[] array)
    {
        // Random.Range with int bounds excludes the maximum, so the index lies in 0..Length-1; a
        // null or empty array gives default.
        return array.IsNullOrEmtpy() ? default : array[UnityEngine.Random.Range(0, array.Length)];
    }

    public static string FormatCash(this int value)
    {
        // Grouped with commas and no decimals: 1234567 gives 1,234,567.
        return value.ToString("N0", CultureInfo.InvariantCulture);
    }

    public static float Remap(this float value, float from1, float to1, float from2, float to2)
    {
        // Linear map: 5 from 0..10 onto 100..200 gives 150, and values outside the first range
        // extrapolate.
        return (value - from1) / (to1 - from1) * (to2 - from2) + from2;
    }

    public static string FormatLocalizedNumberWithK(this float value, string format)
    {
        // the engine's runtime prints a float with 7 significant digits
        format = string.IsNullOrEmpty(format) ? "G7" : format;
        // Values of magnitude 1000 or more are divided by 1000: 2500 with G7 gives 2.5K, and -1500
        // gives -1.5K.
        if (System.Math.Abs(value) >= 1000f)
        {
            return (value / 1000f).ToString(format, CultureInfo.InvariantCulture) + "K";
        }
        return value.ToString(format, CultureInfo.InvariantCulture);
    }

    public static float ConvertToMphIfNeeded(this float kmh, bool isMph)
    {
        // With isMph, 100 km/h gives about 62.14.
        return isMph ? kmh * KMH_TO_MPH : kmh;
    }
}
