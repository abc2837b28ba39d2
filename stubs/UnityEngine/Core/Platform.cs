// Stand-in for Unity's Time, Application, Debug, Input and PlayerPrefs (kept in one JSON file, as the phone would keep them).
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
	public static class Time
	{
		/// <summary>
		/// Fixed at one thirtieth of a second, unlike Unity's measured frame time.
		/// </summary>
		public static float deltaTime { get { return Engine.frameTime; } }
		/// <summary>
		/// Advances only as frames run, not in real time.
		/// </summary>
		public static float realtimeSinceStartup { get { return Engine.time; } }
	}

	public static class Application
	{
		internal static bool quitting;
		public static bool isQuitRequested { get { return quitting; } }
		public static int targetFrameRate { get; set; }
		/// <summary>
		/// Always English; Unity reports the device's language.
		/// </summary>
		public static SystemLanguage systemLanguage { get { return SystemLanguage.English; } }
		public static void OpenURL(string url) { Debug.Log("[device] open URL " + url); }
		public static void Quit() { quitting = true; }
	}

	public static class Debug
	{
		public static void Log(object message) { Console.WriteLine(message); }
	}

	public static class Input
	{
		public static Vector3 mousePosition = Vector3.zero;
	}

	public static class PlayerPrefs
	{
		/// The file, from BQ_PLAYERPREFS or playerprefs.json in the working folder.
		public static string path = Environment.GetEnvironmentVariable("BQ_PLAYERPREFS") ?? Path.Combine(Directory.GetCurrentDirectory(), "playerprefs.json");
		static Dictionary<string, JsonElement> prefs;
		static string loadedFrom;

		static Dictionary<string, JsonElement> Prefs
		{
			get
			{
				if (prefs == null || loadedFrom != path)
				{
					loadedFrom = path;
					prefs = File.Exists(path) ? JsonSerializer.Deserialize<Dictionary<string, JsonElement>>(File.ReadAllText(path)) : new Dictionary<string, JsonElement>();
				}
				return prefs;
			}
		}

		static void Set(string key, object value)
		{
			Prefs[key] = JsonSerializer.SerializeToElement(value);
			// Written to the file at every change; Unity writes on Save or quit.
			File.WriteAllText(path, JsonSerializer.Serialize(prefs));
		}

		public static int GetInt(string key) { return GetInt(key, 0); }
		public static int GetInt(string key, int defaultValue)
		{
			return Prefs.TryGetValue(key, out JsonElement v) && v.ValueKind == JsonValueKind.Number ? v.GetInt32() : defaultValue;
		}
		public static string GetString(string key) { return GetString(key, ""); }
		public static string GetString(string key, string defaultValue)
		{
			return Prefs.TryGetValue(key, out JsonElement v) && v.ValueKind == JsonValueKind.String ? v.GetString() : defaultValue;
		}
		public static void SetInt(string key, int value) { Set(key, value); }
		public static void SetString(string key, string value) { Set(key, value); }
		public static void DeleteKey(string key)
		{
			if (Prefs.Remove(key))
				File.WriteAllText(path, JsonSerializer.Serialize(prefs));
		}
		public static void DeleteAll()
		{
			Prefs.Clear();
			File.WriteAllText(path, "{}");
		}
	}
}
