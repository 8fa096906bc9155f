/*
 * Loads the English string table lazily on the first Get and maps keys to text.
 */
using System.Collections.Generic;
using UnityEngine;

public static class LocDB
{
    private static Dictionary<string, string> s_strings;

    public static string Get(string key)
    {
        if (s_strings == null)
        {
            Load();
        }
        string value;
        // A null or unknown key comes back unchanged, so the UI shows the key itself.
        return key != null && s_strings.TryGetValue(key, out value) ? value : key;
    }

    private static void Load()
    {
        s_strings = new Dictionary<string, string>();
        foreach (string line in Resources.Load<TextAsset>("Loc/en").text.Split('\n'))
        {
            int separator = line.IndexOf('=');
            // Lines without '=' or starting with it are skipped; a repeated key keeps its last
            // value.
            if (separator > 0)
            {
                // Example: the line a= b ending in a carriage return gives key a and value " b",
                // with its leading space kept; a literal \n becomes a newline.
                s_strings[line.Substring(0, separator).Trim()] = line.Substring(separator + 1).TrimEnd('\r').Replace("\\n", "\n");
            }
        }
    }
}
