// Stand-in for the Everyplay video recording and sharing SDK: it keeps whether it records and the metadata it is
// given, and prints a line for each call.
using System;
using System.Collections.Generic;
using System.Linq;

public static class Everyplay
{
	static bool recording;
	static Dictionary<string, object> metadata = new Dictionary<string, object>();

	public static void StartRecording() { recording = true; Console.WriteLine("Everyplay: recording"); }
	public static void StopRecording() { Console.WriteLine(recording ? "Everyplay: recording stopped" : "Everyplay: not recording"); recording = false; }
	public static void SetMetadata(string key, object value) { metadata[key] = value; }
	public static void ShowSharingModal() { Console.WriteLine("Everyplay: sharing dialog, " + string.Join(", ", metadata.Select(m => m.Key + " " + m.Value))); }
	public static void ShowWithPath(string path) { Console.WriteLine("Everyplay: showing " + path); }
}
