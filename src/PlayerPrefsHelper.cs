using UnityEngine;

namespace Braridex.Helpers
{
  /// <summary>
  /// Bools kept in PlayerPrefs as the ints 1 and 0.
  /// </summary>
  public static class PlayerPrefsHelper
  {
    public static bool GetBool(string key, bool defaultValue)
    {
      return PlayerPrefs.GetInt(key, defaultValue ? 1 : 0) == 1;
    }

    public static void SetBool(string key, bool value)
    {
      PlayerPrefs.SetInt(key, value ? 1 : 0);
    }
  }
}
