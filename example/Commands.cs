// The start, playing the host's part in place of the engine's player: it builds the scene, runs the frames and takes
// the typed commands wait S, click NAME, press NAME and screen, one a line, until standard input ends.
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;

public static class Commands
{
	public static void Main(string[] args)
	{
		Start(args.Length > 0 ? args[0] : "PlayerPrefs.txt");
		string line;
		while ((line = Console.ReadLine()) != null) Run(line);
	}

	// A fresh start: the PlayerPrefs file, the scene and its first frame.
	public static SceneControl Start(string prefsPath)
	{
		PlayerPrefs.path = prefsPath;
		Engine.Reset();
		SceneControl scene = Scene.Build();
		Engine.Frame();
		return scene;
	}

	public static void Run(string line)
	{
		string[] words = line.Trim().Split(new[] { ' ' }, 2);
		string name = words.Length > 1 ? words[1] : "";
		switch (words[0])
		{
		case "wait":
			for (float t = Time.deltaTime / 2; t < float.Parse(name, CultureInfo.InvariantCulture); t += Time.deltaTime) Engine.Frame();
			break;
		case "click":
			Drawn button = GUI.drawn.FirstOrDefault(d => d.kind == "button" && (d.text == name || d.style == name || d.texture == name));
			if (button == null) { Console.WriteLine("no button " + name); break; }
			GUI.click = new Vector2(button.rect.x + button.rect.width / 2, button.rect.y + button.rect.height / 2);
			Engine.Frame();
			break;
		case "press":
			Button touch = UnityEngine.Object.FindObjectsOfType<Button>().FirstOrDefault(b => b.buttonName == name);
			if (touch == null) { Console.WriteLine("no button " + name + " shown"); break; }
			touch.Press();
			Engine.Frame();
			break;
		case "screen":
			Show();
			break;
		default:
			Console.WriteLine("commands: wait S, click NAME, press NAME, screen");
			break;
		}
	}

	// What the screen shows, in place of the renderer.
	static void Show()
	{
		foreach (Drawn d in GUI.drawn)
			Console.WriteLine("{0} {1}{2}{3}{4} alpha {5:0.##}", d.kind, d.text == null ? "" : "\"" + d.text + "\" ", d.style == null ? "" : d.style + " ", d.texture == null ? "" : d.texture + " ", d.rect, d.alpha);
		foreach (GUIText text in UnityEngine.Object.FindObjectsOfType<GUIText>())
			Console.WriteLine("text {0} \"{1}\"", text.name, text.text);
		foreach (GUITexture texture in UnityEngine.Object.FindObjectsOfType<GUITexture>())
			Console.WriteLine("texture {0} {1} {2} y {3:0.###}", texture.name, texture.texture == null ? "-" : texture.texture.name, texture.pixelInset, texture.transform.position.y);
		foreach (Camera camera in UnityEngine.Object.FindObjectsOfType<Camera>().Where(c => c.enabled))
			Console.WriteLine("camera {0} {1}", camera.name, camera.transform.position);
		foreach (Light light in UnityEngine.Object.FindObjectsOfType<Light>())
			Console.WriteLine("light {0} {1:0.##} {2}", light.name, light.intensity, light.transform.position);
		foreach (string tag in new[] { "Player", "Horse", "Enemy", "Coin" })
			foreach (GameObject go in GameObject.FindGameObjectsWithTag(tag))
				Console.WriteLine("{0} {1} {2}", tag, go.name, go.transform.position);
	}
}
