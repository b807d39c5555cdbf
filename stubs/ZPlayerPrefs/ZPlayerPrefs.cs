// Stand-in for ZPlayerPrefs (an encrypting wrapper around Unity's PlayerPrefs): values are kept
// plainly, under the same keys, through UnityEngine.PlayerPrefs; the password and salt are unused.
using UnityEngine;

public static class ZPlayerPrefs
{
    public static void Initialize(string password, string salt) { }

    public static bool HasKey(string key) => PlayerPrefs.HasKey(key);

    public static int GetInt(string key) => PlayerPrefs.GetInt(key);

    public static int GetInt(string key, int defaultValue, bool isDecrypt) => PlayerPrefs.GetInt(key, defaultValue);

    public static void SetInt(string key, int value) => PlayerPrefs.SetInt(key, value);

    public static void Save() => PlayerPrefs.Save();
}
