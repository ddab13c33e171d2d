// A stand-in for the Unity engine: PlayerPrefs, JsonUtility.
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine;

public static class PlayerPrefs {
    static Dictionary<string, string> prefs = new();
    static string file;

    public static void Open(string path) {
        file = path;
        prefs = File.Exists(path) ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(path)) : new();
    }

    public static string GetString(string key, string defaultValue = "") => prefs.TryGetValue(key, out string s) ? s : defaultValue;

    public static int GetInt(string key, int defaultValue = 0) => int.TryParse(GetString(key), out int i) ? i : defaultValue;

    /// <summary>
    /// Each set rewrites the whole file at once, where Unity keeps changes in memory until Save or
    /// quit.
    /// </summary>
    public static void SetString(string key, string value) {
        prefs[key] = value;
        if (file != null)
        {
            File.WriteAllText(file, JsonSerializer.Serialize(prefs));
        }
    }

    public static void SetInt(string key, int value) => SetString(key, value.ToString());
}

public static class JsonUtility {
    static readonly JsonSerializerOptions options = new() { IncludeFields = true };

    public static string ToJson(object obj) => JsonSerializer.Serialize(obj, obj.GetType(), options);

    public static T FromJson<T>(string json) => JsonSerializer.Deserialize<T>(json, options);
}
