// Stand-in for Unity (UnityEngine): PlayerPrefs, kept in a text file ($PLAYERPREFS_PATH, by default
// ~/.local/share/arena-shooter/playerprefs.txt) that is read on first use and written by Save().
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        static Dictionary<string, object> _values;

        static Dictionary<string, object> Values => _values ??= Load();

        static string FilePath => Environment.GetEnvironmentVariable("PLAYERPREFS_PATH") ??
            Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile),
                ".local", "share", "arena-shooter", "playerprefs.txt");

        public static bool HasKey(string key) => Values.ContainsKey(key);

        public static int GetInt(string key, int defaultValue = 0) =>
            Values.TryGetValue(key, out var v) && v is int i ? i : defaultValue;

        public static float GetFloat(string key, float defaultValue = 0f) =>
            Values.TryGetValue(key, out var v) && v is float f ? f : defaultValue;

        /// <summary>
        /// Set calls change only the in-memory table, and only Save writes the file, whereas Unity
        /// also writes preferences to disk when the application quits.
        /// </summary>
        public static void SetInt(string key, int value) => Values[key] = value;

        public static void SetFloat(string key, float value) => Values[key] = value;

        public static void Save()
        {
            Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(FilePath)));
            File.WriteAllLines(FilePath, Values.Select(kv =>
                $"{kv.Key}\t{(kv.Value is int ? "int" : "float")}\t{Convert.ToString(kv.Value, CultureInfo.InvariantCulture)}"));
        }

        internal static void Reload() => _values = null;

        static Dictionary<string, object> Load()
        {
            var values = new Dictionary<string, object>();
            if (!File.Exists(FilePath)) return values;
            foreach (var line in File.ReadAllLines(FilePath))
            {
                var parts = line.Split('\t');
                values[parts[0]] = parts[1] == "int"
                    ? (object)int.Parse(parts[2], CultureInfo.InvariantCulture)
                    : float.Parse(parts[2], CultureInfo.InvariantCulture);
            }
            return values;
        }
    }
}
