// Stand-in for the Unity engine's PlayerPrefs (kept in a file the host names), Resources (files under the game's
// Resources folder), Debug and Application (which only print).
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	public static class PlayerPrefs
	{
		static Dictionary<string, int> values = new Dictionary<string, int>();

		// For the host: the file that the preferences are kept in.
		public static string path = "PlayerPrefs.txt";

		internal static void Load()
		{
			values.Clear();
			if (!File.Exists(path)) return;
			foreach (string line in File.ReadAllLines(path))
			{
				int i = line.IndexOf('=');
				if (i > 0) values[line.Substring(0, i)] = int.Parse(line.Substring(i + 1));
			}
		}

		public static int GetInt(string key, int defaultValue) { int v; return values.TryGetValue(key, out v) ? v : defaultValue; }
		public static void SetInt(string key, int value) { values[key] = value; }

		public static void Save()
		{
			List<string> lines = new List<string>();
			foreach (KeyValuePair<string, int> kv in values) lines.Add(kv.Key + "=" + kv.Value);
			File.WriteAllLines(path, lines);
		}
	}

	public class TextAsset : Object
	{
		public string text;
	}

	public static class Resources
	{
		// A text file gives a TextAsset, a PNG image a Texture2D of its size named after it.
		public static Object Load(string path)
		{
			string file = Path.Combine(AppContext.BaseDirectory, "Resources", path);
			if (File.Exists(file + ".txt")) return new TextAsset { name = path, text = File.ReadAllText(file + ".txt") };
			if (!File.Exists(file + ".png")) return null;
			byte[] png = File.ReadAllBytes(file + ".png");
			return new Texture2D(png[19] | png[18] << 8, png[23] | png[22] << 8, TextureFormat.ARGB32, false) { name = path };
		}
	}

	public static class Debug
	{
		public static void Log(object message) { Console.WriteLine(message); }
		public static void LogError(object message) { Console.WriteLine("Error: " + message); }
	}

	public static class Application
	{
		public static void OpenURL(string url) { Console.WriteLine("OpenURL: " + url); }
	}
}
