// Unity stand-in (not Unity's code): the application, settings, JSON and log services the game's scripts call,
// backed by this machine: a data folder named by the PERSISTENT_DATA_PATH environment variable, the language
// from LANG, the log on standard error.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    public static class Application
    {
        /// <summary>PERSISTENT_DATA_PATH, else the folder "saves" in the working directory; made if missing.</summary>
        public static string persistentDataPath =>
            Directory.CreateDirectory(Environment.GetEnvironmentVariable("PERSISTENT_DATA_PATH") ?? "saves").FullName;

        /// <summary>From LANG: fr, de, es, ar, else English.</summary>
        public static SystemLanguage systemLanguage
        {
            get
            {
                var lang = Environment.GetEnvironmentVariable("LANG") ?? "";
                return lang.StartsWith("fr") ? SystemLanguage.French
                    : lang.StartsWith("de") ? SystemLanguage.German
                    : lang.StartsWith("es") ? SystemLanguage.Spanish
                    : lang.StartsWith("ar") ? SystemLanguage.Arabic
                    : SystemLanguage.English;
            }
        }

        /// <summary>There is no browser here, so the address is printed.</summary>
        public static void OpenURL(string url) => Console.WriteLine("OpenURL " + url);

        /// <summary>Sends OnApplicationQuit to the scripts; the host then stops.</summary>
        public static void Quit() => Host.SendToAll("OnApplicationQuit");
    }

    /// <summary>Kept in playerprefs.json in the data folder, so older settings can be put there by hand.</summary>
    public static class PlayerPrefs
    {
        static string File => Path.Combine(Application.persistentDataPath, "playerprefs.json");

        static Dictionary<string, JsonElement> Read() => System.IO.File.Exists(File)
            ? JsonSerializer.Deserialize<Dictionary<string, JsonElement>>(System.IO.File.ReadAllText(File))
            : new Dictionary<string, JsonElement>();

        static JsonElement? Get(string key) => Read().TryGetValue(key, out var value) ? value : null;

        public static bool HasKey(string key) => Get(key) != null;

        public static int GetInt(string key) => Get(key) is { ValueKind: JsonValueKind.Number } value ? value.GetInt32() : 0;

        public static string GetString(string key) => Get(key) is { ValueKind: JsonValueKind.String } value ? value.GetString() : "";

        public static void SetInt(string key, int value)
        {
            var prefs = Read();
            prefs[key] = JsonSerializer.SerializeToElement(value);
            System.IO.File.WriteAllText(File, JsonSerializer.Serialize(prefs));
        }

        public static void DeleteAll() => System.IO.File.Delete(File);
    }

    public static class JsonUtility
    {
        /// <summary>Public fields included, as Unity reads them.</summary>
        public static T FromJson<T>(string json) => JsonSerializer.Deserialize<T>(json, new JsonSerializerOptions { IncludeFields = true });
    }

    public static class Debug
    {
        public static void LogError(object message) => Console.Error.WriteLine(message);
    }
}
