using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// What the tests share: a fresh start of the example's scene, its commands, and what a player sees.
public class Session : IDisposable
{
	protected static readonly string Prefs = Path.Combine(Path.GetTempPath(), "game-tests-prefs.txt");
	protected const string AllUnlocked = "CanSelectPlayer1=1\nCanSelectPlayer2=1\nCanSelectPlayer3=1\nCanSelectPlayer4=1\nCanSelectPlayer5=1\nCanSelectPlayer6=1\n";
	protected readonly StringWriter output = new StringWriter();
	readonly TextWriter console = Console.Out;
	protected SceneControl scene;

	public Session()
	{
		Console.SetOut(output);
		UnityEngine.Random.seed = 7;
	}

	public void Dispose() { Console.SetOut(console); }

	protected void Start(string prefs = "")
	{
		File.WriteAllText(Prefs, prefs);
		scene = Commands.Start(Prefs);
	}

	protected static void Play(params string[] lines) { foreach (string line in lines) Commands.Run(line); }

	// Title, character select after the fade, then a run with the character that many steps to the right.
	protected void Run(int character = 0, string prefs = "")
	{
		Start(prefs);
		Play("click Start", "wait 1.6");
		for (int i = 0; i < character; i++) Play("press RightSelect", "wait 1");
		Play("click Select", "wait 0.1");
	}

	protected static Drawn Gui(string name) { return GUI.drawn.FirstOrDefault(d => d.text == name || d.style == name || d.texture == name); }
	protected static GameObject Rider { get { return GameObject.FindGameObjectWithTag("Player"); } }
	protected static float Z { get { return Rider.transform.position.z; } }
	protected static string Text(string name) { return GameObject.Find(name).GetComponent<GUIText>().text; }

	// Leaps off the left side of the horses, and waits for the result.
	protected static void Miss() { Play("press LeftJump", "wait 1.2", "press LeftJump", "wait 2.5"); }

	// Sets the object a little ahead of the rider in its lane.
	protected static void Ahead(GameObject go, float distance, float y)
	{
		go.SetActive(true);
		go.transform.position = new Vector3(Rider.transform.position.x, y, Z + distance);
	}

	// Puts the first coin that has appeared just ahead of the rider, and runs through it.
	protected static void TakeACoin()
	{
		Play("wait 1");
		Ahead(GameObject.FindGameObjectsWithTag("Coin").First(), 0.5f, 0.5f);
		Play("wait 0.5");
	}

	protected static GameObject Enemy() { return GameObject.FindGameObjectsWithTag("Enemy").Select(e => e.transform.parent.gameObject).First(e => e.transform.position.z < Z && e.name != "Enemy0(Clone)"); }

	// Runs on a little, taking the enemies ahead out of the rider's way.
	protected static void Survive()
	{
		foreach (GameObject e in GameObject.FindGameObjectsWithTag("Enemy").Where(e => e.transform.position.z > Z)) e.transform.parent.gameObject.SetActive(false);
		Play("wait 0.1");
	}
}
