// Stand-in for UnityEngine's Time, Debug, Application, Gizmos (editor drawing: does nothing),
// SystemLanguage and PlayerPrefs (kept in PlayerPrefs.json in the working folder).
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    public static class Time
    {
        public static float timeScale { get; set; } = 1f;
        public static float deltaTime { get; internal set; }
        public static float time { get; internal set; }
        public static float unscaledTime { get; internal set; }
    }

    public static class Debug
    {
        public static void LogWarning(object message) => Console.Error.WriteLine("Warning: " + message);
        public static void LogException(Exception exception) => Console.Error.WriteLine("Exception: " + exception);
    }

    public static class Application
    {
        /// <summary>Raised by Quit; the host ends when it hears it.</summary>
        public static event Action quitting;

        public static void Quit() => quitting?.Invoke();
    }

    public static class Gizmos
    {
        public static Color color { get; set; }
        public static void DrawWireSphere(Vector3 center, float radius) { }
        public static void DrawSphere(Vector3 center, float radius) { }
    }

    public enum SystemLanguage
    {
        French = 14,
        German = 15,
    }

    public static class PlayerPrefs
    {
        private const string FileName = "PlayerPrefs.json";
        private static Dictionary<string, JsonElement> _values;

        private static Dictionary<string, JsonElement> Values
            => _values ??= File.Exists(FileName)
                ? JsonSerializer.Deserialize<Dictionary<string, JsonElement>>(File.ReadAllText(FileName))
                : new Dictionary<string, JsonElement>();

        public static string GetString(string key, string defaultValue = "")
            => Values.TryGetValue(key, out var v) && v.ValueKind == JsonValueKind.String ? v.GetString() : defaultValue;

        public static int GetInt(string key, int defaultValue = 0)
            => Values.TryGetValue(key, out var v) && v.ValueKind == JsonValueKind.Number ? v.GetInt32() : defaultValue;

        public static void SetString(string key, string value) => Set(key, JsonSerializer.SerializeToElement(value));

        public static void SetInt(string key, int value) => Set(key, JsonSerializer.SerializeToElement(value));

        public static void DeleteAll()
        {
            Values.Clear();
            Save();
        }

        private static void Set(string key, JsonElement value)
        {
            Values[key] = value;
            Save();
        }

        private static void Save() => File.WriteAllText(FileName, JsonSerializer.Serialize(Values));
    }
}
