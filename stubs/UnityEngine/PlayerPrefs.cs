// Stand-in for Unity's engine types: PlayerPrefs, kept in playerprefs.json in the persistent-data folder.
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        internal static Dictionary<string, object> cache;

        static string FilePath => Path.Combine(Application.persistentDataPath, "playerprefs.json");

        static Dictionary<string, object> Prefs
        {
            get
            {
                if (cache == null)
                {
                    cache = new Dictionary<string, object>();
                    if (File.Exists(FilePath))
                    {
                        foreach (var p in JObject.Parse(File.ReadAllText(FilePath)).Properties())
                            cache[p.Name] = p.Value.Type == JTokenType.Integer ? p.Value.ToObject<int>()
                                : p.Value.Type == JTokenType.Float ? p.Value.ToObject<float>() : (object)p.Value.ToString();
                    }
                }
                return cache;
            }
        }

        static T Get<T>(string key, T defaultValue) => Prefs.TryGetValue(key, out object v) && v is T t ? t : defaultValue;

        public static int GetInt(string key, int defaultValue = 0) => Get(key, defaultValue);
        public static float GetFloat(string key, float defaultValue = 0f) => Get(key, defaultValue);
        public static void SetInt(string key, int value) => Prefs[key] = value;
        public static void SetFloat(string key, float value) => Prefs[key] = value;
        public static bool HasKey(string key) => Prefs.ContainsKey(key);
        /// <summary>
        /// Only this writes the file; Unity also saves on quit, while here Reset drops unsaved
        /// values.
        /// </summary>
        public static void Save() => File.WriteAllText(FilePath, JsonConvert.SerializeObject(Prefs, Formatting.Indented));
    }
}
