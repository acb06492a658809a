/*
 * These tests cover the other branches of what Jobs plays: refused unlocks, values that must
 * outlive a restart, runs without a new record or a special, the full order of stage themes, how
 * each enemy kind moves, and what stops at a miss. They use the same Session helpers, and where a
 * test changes a value directly, it then checks how the game code reacts to that value.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// The rules that the jobs rest on, their branches and their other cases.
public class Rules : Session
{
	[Fact]
	public void UnlockWithTooFewCoinsChangesNothing()
	{
		Start();
		// With no coins the one-coin unlock is refused: the button stays drawn, the total stays 0,
		// and no unlock flag is written.
		Play("click Start", "wait 1.6", "press RightSelect", "wait 1", "click UnLock(1coin)", "wait 0.1");
		Assert.NotNull(Gui("UnLock(1coin)"));
		Assert.Equal("0", Text("ToalCoin"));
		Assert.DoesNotContain("CanSelectPlayer1", File.ReadAllText(Prefs));
	}

	[Fact]
	public void WalletUnlocksAndHighScoreSurviveARestart()
	{
		Run(1, "TotalCoin=5\nCanSelectPlayer1=1\n");
		TakeACoin();
		Miss();
		// Starting again from the same file without rewriting it shows whether the coins, the
		// unlock and the high score were saved at the miss.
		scene = Commands.Start(Prefs);
		Play("click Start", "wait 1.6", "press RightSelect", "wait 1");
		Assert.Equal("6", Text("ToalCoin"));
		Play("click Select", "wait 0.1");
		Assert.Equal("1", Text("HighScoreText"));
	}

	[Fact]
	public void NoNewRecordWithoutBeatingTheHighScore()
	{
		// A run with 0 coins leaves the saved high score of 3 on show and draws no record label.
		Run(0, "highScoreKey=3\n");
		Miss();
		Assert.Equal("HighScore: 3 coin", Gui("HighScoreLabel").text);
		Assert.Null(Gui("NewRecordLabel"));
	}

	[Fact]
	public void SpecialButtonOnlyForCharactersWithASpecial()
	{
		Run(1, AllUnlocked);
		Assert.Null(GameObject.Find("SpecialButton"));
		Miss();
		Play("click Title", "wait 0.1", "click Start", "wait 1.6");
		for (int i = 0; i < 4; i++) Play("press RightSelect", "wait 1");
		Play("click Select", "wait 0.1");
		Assert.Equal("Player5(Clone)", Rider.name);
		// Both the second and the sixth characters run without a special button.
		Assert.Null(GameObject.Find("SpecialButton"));
	}

	[Fact]
	public void StagesGoGreenSeaVolcanoThenTheFinalStage()
	{
		Run();
		Renderer floor = GameObject.FindGameObjectWithTag("Floor").GetComponent<Renderer>();
		string seen = floor.material.name;
		// The floor's material name is added only when it differs from the last one added, so the
		// text lists each theme once per change.
		while (!scene.level_control.isFinalStage)
		{
			Survive();
			if (!seen.EndsWith(floor.material.name)) seen += " " + floor.material.name;
		}
		Assert.Equal("green sea volcano green", seen);
		Assert.All(GameObject.FindGameObjectsWithTag("Horse"), h => Assert.True(h.GetComponent<Animator>().GetBool("Run")));
		Play("wait 0.8");
		Assert.Equal("Final\nStage", Text("StageLabel(Clone)"));
		PlayerGroupControl group = UnityEngine.Object.FindObjectOfType<PlayerGroupControl>();
		group.runSpeed = 3;
		// At the final stage, ChangeTheme leaves a run speed set from outside untouched.
		scene.level_control.ChangeTheme();
		Assert.Equal(3, group.runSpeed);
	}

	[Fact]
	public void EachEnemyKindMovesItsOwnWay()
	{
		Run();
		EnemyControl[] controls = new EnemyControl[9];
		GameObject[] enemies = new GameObject[9];
		// Each of the nine kinds gets its own controller placed 6 ahead in the right lane, and the
		// enemy it makes is the one new Enemy-tagged object.
		for (int kind = 0; kind < 9; kind++)
		{
			GameObject[] before = GameObject.FindGameObjectsWithTag("Enemy");
			controls[kind] = ((GameObject)UnityEngine.Object.Instantiate(scene.EnemyControllerPrefab)).GetComponent<EnemyControl>();
			controls[kind].Init(kind);
			controls[kind].player = Rider.GetComponent<PlayerControl>();
			controls[kind].transform.position = new Vector3(0.4f, 0, Z + 6);
			controls[kind].ResetStatus();
			controls[kind].SetEnemyPosition();
			enemies[kind] = GameObject.FindGameObjectsWithTag("Enemy").Except(before).Single();
		}
		float[] z = enemies.Select(e => e.transform.position.z).ToArray();
		Play("wait 0.5");
		float[] speeds = { 1, 1, 1, 1, 0.5f, 2, 1, 0.5f, 2 };
		// Distance covered in 0.5 s divided by 0.5 gives each kind's speed: 1 for most, 0.5 for
		// kinds 4 and 7, 2 for kinds 5 and 8.
		for (int kind = 0; kind < 9; kind++) Assert.Equal(speeds[kind], (z[kind] - enemies[kind].transform.position.z) / 0.5f, 1);
		// Kind 2 sways sideways along a sine curve, while kind 7 keeps its lane for the first 0.5
		// s and is at x 0 by 1.8 s.
		Assert.Equal(0.4f * Mathf.Sin(1.5f + Mathf.PI), enemies[2].transform.position.x, 2);
		Assert.Equal(0.4f, enemies[7].transform.position.x);
		Play("wait 0.1");
		z[5] = enemies[5].transform.position.z;
		Play("wait 1.2");
		// Over the later 1.2 s, kind 5 has slowed from 2 to 0.2.
		Assert.Equal(0.2f, (z[5] - enemies[5].transform.position.z) / 1.2f, 1);
		Assert.Equal(0f, enemies[7].transform.position.x);
	}

	[Fact]
	public void CameraAndLightStopFollowingAtAMiss()
	{
		Run();
		Miss();
		float camera = GameObject.Find("Main Camera").transform.position.z, light = GameObject.Find("SpotLight").transform.position.z;
		Play("wait 1");
		Assert.Equal(camera, GameObject.Find("Main Camera").transform.position.z);
		Assert.Equal(light, GameObject.Find("SpotLight").transform.position.z);
		// The camera and spotlight stay put after a miss, while the horses' root keeps moving and
		// ends more than 3 past the camera.
		Assert.True(GameObject.Find("PlayerGroupRoot").transform.position.z > camera + 3);
	}
}
