// Stand-in for the localization library (outside code). Its tables ship with the game as plain data
// files, Resources/Languages/<language>.txt, one "KEY=text" line a key.
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public static class Language
{
	static string current = "English";
	static Dictionary<string, string> table;

	/// <summary>True once a language was switched to in this run.</summary>
	public static bool Selected;

	static string Folder { get { return Path.Combine(Resources.folder, "Languages"); } }

	/// <summary>The current language's text for the key, or the key itself when the table has none.</summary>
	public static string Get(string key)
	{
		if (table == null)
		{
			table = new Dictionary<string, string>();
			foreach (string line in File.ReadAllLines(Path.Combine(Folder, current + ".txt")))
			{
				int eq = line.IndexOf('=');
				if (eq > 0) table[line.Substring(0, eq)] = line.Substring(eq + 1).Replace("\\n", "\n");
			}
		}
		return key != null && table.TryGetValue(key, out string text) ? text : key;
	}

	public static void SwitchLanguage(string name)
	{
		if (!File.Exists(Path.Combine(Folder, name + ".txt"))) return;
		current = name;
		table = null;
		Selected = true;
	}

	public static string CurrentLanguage() { return current; }

	public static string[] GetLanguages()
	{
		List<string> names = new List<string>();
		foreach (string file in Directory.GetFiles(Folder, "*.txt")) names.Add(Path.GetFileNameWithoutExtension(file));
		names.Sort();
		return names.ToArray();
	}
}
