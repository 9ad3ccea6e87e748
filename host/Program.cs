using System;
using System.Globalization;
using UnityEngine;

/// <summary>
/// The start: plays the engine's part. It loads the main menu, then reads one command a line and
/// runs frames; see README.md for the commands.
/// </summary>
public static class Program
{
	public static void Main()
	{
		Levels.Register();
		Engine.Render = () => panels = Panels();
		Engine.LoadLevel(0);
		Frame();
		string line;
		while ((line = Console.ReadLine()) != null)
		{
			string[] words = line.Trim().Split(' ', 2);
			string arg = words.Length > 1 ? words[1] : string.Empty;
			try
			{
				switch (words[0])
				{
					case "click": Find(arg)?.SendMessage("OnClick"); break;
					case "press": Find(arg)?.SendMessage("OnPress", true); break;
					case "release": Find(arg)?.SendMessage("OnPress", false); break;
					case "key": Input.Press(Enum.Parse<KeyCode>(arg, true)); break;
					case "keyup": Input.Release(Enum.Parse<KeyCode>(arg, true)); break;
					case "gui": GUI.Click(arg); break;
					case "move": Place(arg, (t, v) => t.position = v); break;
					case "turn": Place(arg, (t, v) => t.rotation = Quaternion.Euler(v)); break;
					case "velocity": Place(arg, (t, v) => { if (t.rigidbody) t.rigidbody.velocity = v; }); break;
					case "focus": Engine.Focus(bool.Parse(arg)); break;
					case "wait": Engine.Run(float.Parse(arg, CultureInfo.InvariantCulture)); continue;
					case "screen": Screen(); continue;
					case "quit": return;
					case "": continue;
					default: Console.WriteLine("unknown command: " + words[0]); continue;
				}
			}
			catch (Exception e) when (e is FormatException || e is ArgumentException || e is IndexOutOfRangeException)
			{
				Console.WriteLine("bad command: " + line);
				continue;
			}
			Frame();
		}
	}

	// A frame that loads a level is followed by the new level's first frame, so input comes once
	// its screen is up, after the Start of what was loaded.
	static void Frame()
	{
		for (int loaded = -1; loaded != Engine.levelsLoaded; )
		{
			loaded = Engine.levelsLoaded;
			Engine.Frame();
		}
	}

	static GameObject Find(string name)
	{
		GameObject go = GameObject.Find(name);
		if (!go) Console.WriteLine("no active object named " + name);
		return go;
	}

	// "NAME x y z": the name may hold spaces, the last three words are the numbers.
	static void Place(string arg, Action<Transform, Vector3> set)
	{
		string[] w = arg.Split(' ');
		int n = w.Length;
		GameObject go = Find(string.Join(" ", w, 0, n - 3));
		Func<int, float> f = i => float.Parse(w[n - 4 + i], CultureInfo.InvariantCulture);
		if (go) set(go.transform, new Vector3(f(1), f(2), f(3)));
	}

	static string panels = string.Empty;

	// The panels as the camera draws them: after LateUpdate, before OnGUI.
	static string Panels()
	{
		string lines = string.Empty;
		foreach (Transform t in UnityEngine.Object.FindObjectsOfType(typeof(Transform)))
			if (t.name.EndsWith("Panel")) lines += "panel " + t.name + " at x " + t.position.x.ToString(CultureInfo.InvariantCulture) + "\n";
		return lines;
	}

	static void Screen()
	{
		Console.WriteLine("== level " + Application.loadedLevel + ", time " + Time.time.ToString("0.00", CultureInfo.InvariantCulture) + (Time.timeScale == 0 ? " (paused)" : ""));
		Console.Write(panels);
		foreach (UILabel label in UnityEngine.Object.FindObjectsOfType(typeof(UILabel)))
			Console.WriteLine("  label " + label.name + ": " + label.text.Replace("\n", " "));
		foreach (UISprite sprite in UnityEngine.Object.FindObjectsOfType(typeof(UISprite)))
			Console.WriteLine("  sprite " + sprite.name + ": " + sprite.spriteName);
		foreach (AudioSource source in UnityEngine.Object.FindObjectsOfType(typeof(AudioSource)))
			if (source.isPlaying && source.loop) Console.WriteLine("  sound " + source.name + ": " + source.clip);
		foreach (GUI.Drawn drawn in GUI.drawn) Console.WriteLine("gui " + drawn);
	}
}
