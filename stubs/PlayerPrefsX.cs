// Stand-in for the PlayerPrefsX store script: stores a Color[] under a key in PlayerPrefs and reads
// it back; a key never set reads as null.
using System.Globalization;
using System.Linq;
using UnityEngine;

public static class PlayerPrefsX
{
    public static bool SetColorArray(string key, Color[] colors)
    {
        PlayerPrefs.SetString(key, string.Join(";", colors.Select(c =>
            string.Join(",", new[] { c.r, c.g, c.b, c.a }.Select(f => f.ToString("R", CultureInfo.InvariantCulture))))));
        return true;
    }

    public static Color[] GetColorArray(string key)
    {
        if (!PlayerPrefs.HasKey(key)) return null;
        string stored = PlayerPrefs.GetString(key);
        if (stored.Length == 0) return new Color[0];
        return stored.Split(';').Select(s =>
        {
            float[] f = s.Split(',').Select(x => float.Parse(x, CultureInfo.InvariantCulture)).ToArray();
            return new Color(f[0], f[1], f[2], f[3]);
        }).ToArray();
    }
}
