// Stand-in for the anti-cheat toolkit's protected prefs, which no registry serves: kept plainly.
using UnityEngine;

namespace CodeStage.AntiCheat.ObscuredTypes;

public static class ObscuredPrefs
{
    public static int GetInt(string key, int defaultValue = 0) => PlayerPrefs.GetInt(key, defaultValue);
    public static void SetInt(string key, int value) => PlayerPrefs.SetInt(key, value);
}
