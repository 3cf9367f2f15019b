// Stand-in for the Unity engine, written for this project: not the engine.
// PlayerPrefs: int, float and string values in memory, written to one JSON file by Save() and read back
// on start. The file is named by the environment variable PLAYERPREFS_FILE, else it lies in the user's
// config folder.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.Json;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        static readonly Dictionary<string, object> values = new Dictionary<string, object>();

        static PlayerPrefs() => Load();

        static string FilePath
        {
            get
            {
                string path = Environment.GetEnvironmentVariable("PLAYERPREFS_FILE");
                return string.IsNullOrEmpty(path)
                    ? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "unity-stand-in", "playerprefs.json")
                    : path;
            }
        }

        internal static void Load()
        {
            values.Clear();
            if (!File.Exists(FilePath)) return;
            var saved = JsonSerializer.Deserialize<Dictionary<string, string[]>>(File.ReadAllText(FilePath));
            foreach (var (key, entry) in saved)
                values[key] = entry[0] == "int" ? int.Parse(entry[1], CultureInfo.InvariantCulture)
                    : entry[0] == "float" ? float.Parse(entry[1], CultureInfo.InvariantCulture)
                    : (object)entry[1];
        }

        /// <summary>
        /// Nothing reaches the file unless this is called, while Unity also writes preferences to
        /// disk when the application quits.
        /// </summary>
        public static void Save()
        {
            Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(FilePath)));
            var saved = values.ToDictionary(v => v.Key, v => new[]
            {
                v.Value is int ? "int" : v.Value is float ? "float" : "string",
                Convert.ToString(v.Value, CultureInfo.InvariantCulture),
            });
            File.WriteAllText(FilePath, JsonSerializer.Serialize(saved));
        }

        public static void SetInt(string key, int value) => values[key] = value;
        public static void SetFloat(string key, float value) => values[key] = value;
        public static void SetString(string key, string value) => values[key] = value;

        public static int GetInt(string key, int defaultValue = 0) => values.TryGetValue(key, out var v) && v is int i ? i : defaultValue;
        public static float GetFloat(string key, float defaultValue = 0) => values.TryGetValue(key, out var v) && v is float f ? f : defaultValue;
        public static string GetString(string key, string defaultValue = "") => values.TryGetValue(key, out var v) && v is string s ? s : defaultValue;

        public static bool HasKey(string key) => values.ContainsKey(key);
        /// <summary>
        /// This clears only the values in memory; the file keeps the old entries until Save runs.
        /// </summary>
        public static void DeleteAll() => values.Clear();
    }
}
