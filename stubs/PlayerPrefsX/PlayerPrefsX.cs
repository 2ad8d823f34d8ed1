// Stand-in for PlayerPrefsX, a community helper script over PlayerPrefs that no registry serves:
// the bool and long preferences that the game keeps. A bool is an int 0 or 1; a long is two ints,
// its low and its high 32 bits.
using UnityEngine;

public static class PlayerPrefsX
{
    public static bool GetBool(string name, bool defaultValue = false) =>
        PlayerPrefs.HasKey(name) ? PlayerPrefs.GetInt(name) == 1 : defaultValue;

    public static void SetBool(string name, bool value) => PlayerPrefs.SetInt(name, value ? 1 : 0);

    public static long GetLong(string key, long defaultValue = 0L)
    {
        if (!PlayerPrefs.HasKey(key + "_lowBits") || !PlayerPrefs.HasKey(key + "_highBits")) return defaultValue;
        uint low = (uint)PlayerPrefs.GetInt(key + "_lowBits");
        long high = PlayerPrefs.GetInt(key + "_highBits");
        return (high << 32) | low;
    }

    public static void SetLong(string key, long value)
    {
        PlayerPrefs.SetInt(key + "_lowBits", (int)(value & 0xFFFFFFFF));
        PlayerPrefs.SetInt(key + "_highBits", (int)(value >> 32));
    }
}
