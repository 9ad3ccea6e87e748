// Stand-in for the Unity engine (not rebuilt): its services. Time, input and the screen are set by
// the host; PlayerPrefs are kept in a file; levels load through Engine.Levels.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;

namespace UnityEngine
{
	public static class Time
	{
		public static float time, fixedTime, deltaTime;
		public static float fixedDeltaTime = 0.02f, timeScale = 1;
		public static int frameCount;
	}

	public enum KeyCode
	{
		None, Backspace, Tab, Return, Escape, Space, UpArrow, DownArrow, RightArrow, LeftArrow,
		A, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
		LeftShift, RightShift, LeftControl, RightControl
	}

	public static class Input
	{
		static readonly HashSet<KeyCode> held = new HashSet<KeyCode>(), down = new HashSet<KeyCode>();
		public static Vector3 mousePosition;
		public static bool GetKey(KeyCode key) { return held.Contains(key); }
		public static bool GetKeyDown(KeyCode key) { return down.Contains(key); }

		/// <summary>The host presses a key, held until Release; GetKeyDown holds for the next frame.</summary>
		public static void Press(KeyCode key) { if (held.Add(key)) down.Add(key); }
		public static void Release(KeyCode key) { held.Remove(key); }
		internal static void EndFrame() { down.Clear(); }
		internal static void Reset() { held.Clear(); down.Clear(); }
	}

	public static class Screen
	{
		public static int width = 1280, height = 720;
	}

	public static class PlayerPrefs
	{
		static Dictionary<string, string> values;
		static string file;

		/// <summary>The file the preferences are kept in; the host or a test may point it elsewhere.</summary>
		public static string path
		{
			get { return file ?? (file = Environment.GetEnvironmentVariable("PLAYERPREFS_FILE") ?? Path.Combine(Environment.CurrentDirectory, "player.prefs")); }
			set { file = value; values = null; }
		}

		static Dictionary<string, string> All()
		{
			if (values != null) return values;
			values = new Dictionary<string, string>();
			if (File.Exists(path))
				foreach (string line in File.ReadAllLines(path))
				{
					int tab = line.IndexOf('\t');
					if (tab > 0) values[line.Substring(0, tab)] = line.Substring(tab + 1);
				}
			return values;
		}

		static void Set(string key, string value)
		{
			All()[key] = value;
			Save();
		}

		public static void Save()
		{
			List<string> lines = new List<string>();
			foreach (var kv in All()) lines.Add(kv.Key + "\t" + kv.Value);
			File.WriteAllLines(path, lines);
		}

		public static bool HasKey(string key) { return All().ContainsKey(key); }
		public static void SetInt(string key, int value) { Set(key, value.ToString(CultureInfo.InvariantCulture)); }
		public static void SetFloat(string key, float value) { Set(key, value.ToString("R", CultureInfo.InvariantCulture)); }
		public static void SetString(string key, string value) { Set(key, value.Replace("\n", " ")); }
		public static int GetInt(string key, int defaultValue = 0)
		{
			return All().TryGetValue(key, out string v) && int.TryParse(v, NumberStyles.Integer, CultureInfo.InvariantCulture, out int i) ? i : defaultValue;
		}
		public static float GetFloat(string key, float defaultValue = 0)
		{
			return All().TryGetValue(key, out string v) && float.TryParse(v, NumberStyles.Float, CultureInfo.InvariantCulture, out float f) ? f : defaultValue;
		}
		public static string GetString(string key, string defaultValue = "")
		{
			return All().TryGetValue(key, out string v) ? v : defaultValue;
		}
	}

	public static class QualitySettings
	{
		static int level = 5;
		public static string[] names = { "Fastest", "Fast", "Simple", "Good", "Beautiful", "Fantastic" };
		public static int GetQualityLevel() { return level; }
		public static void SetQualityLevel(int index, bool applyExpensiveChanges) { level = Mathf.Clamp(index, 0, names.Length - 1); }
	}

	public static class AudioListener
	{
		public static float volume = 1;
		public static bool pause;
	}

	public enum RuntimePlatform { OSXEditor, OSXPlayer, WindowsPlayer, OSXWebPlayer, WindowsEditor, WindowsWebPlayer, Android, IPhonePlayer, LinuxPlayer }

	public static class Application
	{
		public static int loadedLevel;
		public static RuntimePlatform platform = RuntimePlatform.LinuxPlayer;
		public static string absoluteURL = string.Empty;

		/// <summary>Loads the level at the end of the frame, through the builder the host registered for it.</summary>
		public static void LoadLevel(int index) { Engine.pendingLevel = index; }
		public static void OpenURL(string url) { Console.WriteLine("OpenURL: " + url); }
		public static void ExternalEval(string script) { }
	}

	public static class Debug
	{
		/// <summary>Off, the log is kept quiet (tests turn it off).</summary>
		public static bool enabled = true;
		public static void Log(object message) { if (enabled) Console.WriteLine(message); }
	}

	public static class Resources
	{
		/// <summary>The game's Resources folder, copied beside the program by the build.</summary>
		public static string folder = Path.Combine(AppContext.BaseDirectory, "Resources");

		/// <summary>A texture named by its path when the folder holds its PNG file; its pixels are not read.</summary>
		public static Object Load(string path)
		{
			return File.Exists(Path.Combine(folder, path + ".png")) ? new Texture2D(0, 0) { name = path } : null;
		}
	}
}
