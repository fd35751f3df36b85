// Stand-in for Unity (UnityEngine): PlayerPrefs kept in memory and written to PlayerPrefs.json under Application.persistentDataPath by Save.
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        class Store
        {
            public Dictionary<string, int> ints { get; set; } = new Dictionary<string, int>();
            public Dictionary<string, string> strings { get; set; } = new Dictionary<string, string>();
        }
        static Store s;
        static string FilePath => Path.Combine(Application.persistentDataPath, "PlayerPrefs.json");
        static Store S { get { if (s == null) Load(); return s; } }

        internal static void Load()
        {
            try { s = File.Exists(FilePath) ? JsonSerializer.Deserialize<Store>(File.ReadAllText(FilePath)) : null; }
            catch (JsonException) { s = null; }
            s ??= new Store();
        }

        /// <summary>
        /// Only this call writes the file; Unity also writes preferences on application quit, but
        /// here changes that were not saved are lost when the process ends.
        /// </summary>
        public static void Save()
        {
            Directory.CreateDirectory(Application.persistentDataPath);
            File.WriteAllText(FilePath, JsonSerializer.Serialize(S));
        }

        static void Clear(string key) { S.ints.Remove(key); S.strings.Remove(key); }
        public static void SetInt(string key, int value) { Clear(key); S.ints[key] = value; }
        public static void SetString(string key, string value) { Clear(key); S.strings[key] = value ?? ""; }
        public static int GetInt(string key, int defaultValue = 0) => S.ints.TryGetValue(key, out var v) ? v : defaultValue;
        public static string GetString(string key, string defaultValue = "") => S.strings.TryGetValue(key, out var v) ? v : defaultValue;
    }
}
