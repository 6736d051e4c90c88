// Stand-in for the Unity engine (not Unity): input, time, screen, application, log, device and
// PlayerPrefs, which is kept in one JSON file a person can read and edit.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Encodings.Web;
using System.Text.Json;

namespace UnityEngine
{
	public enum KeyCode { Mouse0, Escape, Menu, Alpha1, Alpha2, Alpha3, Keypad1, Keypad2, Keypad3 }

	public static class Input
	{
		internal static HashSet<KeyCode> released = new HashSet<KeyCode>();

		/// <summary>
		/// In pixels from the bottom left: where the host clicked a button, else the corner.
		/// </summary>
		public static Vector3 mousePosition;

		/// <summary>
		/// True for the one frame after the host released the key.
		/// </summary>
		public static bool GetKeyUp(KeyCode key)
		{
			return released.Contains(key);
		}
	}

	public static class Time
	{
		internal static double now;

		/// <summary>
		/// A fixed step: 1 / Application.targetFrameRate once it is set, else 1/60.
		/// </summary>
		public static float deltaTime {
			get { return 1f / (Application.targetFrameRate > 0 ? Application.targetFrameRate : 60); }
		}

		public static float time { get { return (float)now; } }
		public static int frameCount { get; internal set; }
	}

	public static class Screen
	{
		public static int width { get { return 1600; } }
		public static int height { get { return 1200; } }
	}

	public static class Application
	{
		public static int targetFrameRate = -1;
		public static bool isEditor { get { return false; } }

		/// <summary>
		/// The host ends the run after this frame.
		/// </summary>
		public static void Quit()
		{
			Engine.quitRequested = true;
		}
	}

	public static class Debug
	{
		public static void Log(object message)
		{
			Console.WriteLine(message);
		}

		public static void LogError(object message)
		{
			Console.WriteLine("Error: " + message);
		}

		public static void LogException(Exception exception)
		{
			Console.WriteLine("Exception: " + exception.GetType().Name + ": " + exception.Message);
		}
	}

	public static class Handheld
	{
		public static void Vibrate()
		{
			Debug.Log("Vibrate");
		}
	}

	public class WaitForSeconds
	{
		internal float seconds;

		public WaitForSeconds(float seconds)
		{
			this.seconds = seconds;
		}
	}

	/// <summary>
	/// Kept in the file named by the environment variable PLAYERPREFS_FILE (default PlayerPrefs.json in
	/// the working directory): read at start, written on Save and at quit. Whole numbers are ints,
	/// quoted values strings.
	/// </summary>
	public static class PlayerPrefs
	{
		private static Dictionary<string, object> values = new Dictionary<string, object>();

		internal static string file {
			get { return Environment.GetEnvironmentVariable("PLAYERPREFS_FILE") ?? "PlayerPrefs.json"; }
		}

		internal static void Load()
		{
			values.Clear();
			if (!File.Exists(file)) return;
			foreach (JsonProperty p in JsonDocument.Parse(File.ReadAllText(file)).RootElement.EnumerateObject()) {
				values[p.Name] = p.Value.ValueKind == JsonValueKind.String ? p.Value.GetString() : (object)p.Value.GetInt32();
			}
		}

		public static void Save()
		{
			var options = new JsonSerializerOptions { WriteIndented = true, Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };
			File.WriteAllText(file, JsonSerializer.Serialize(values, options));
		}

		public static int GetInt(string key, int defaultValue = 0)
		{
			object value;
			return values.TryGetValue(key, out value) && value is int ? (int)value : defaultValue;
		}

		public static string GetString(string key, string defaultValue = "")
		{
			object value;
			return values.TryGetValue(key, out value) && value is string ? (string)value : defaultValue;
		}

		public static void SetInt(string key, int value)
		{
			values[key] = value;
		}

		public static void SetString(string key, string value)
		{
			values[key] = value;
		}

		public static void DeleteKey(string key)
		{
			values.Remove(key);
		}
	}
}
