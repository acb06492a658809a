/*
 * Each test starts the scene afresh through Session's Start or Run, which first rewrite the
 * preferences file, then drives it with click, press and wait commands as a player would. Results
 * are read from four places: what GUI.drawn holds, found by Gui through text, style or texture
 * name; the scene's objects, found by name or tag; the console text, which Session sends into
 * output, so store links, rankings and Everyplay calls can be matched as strings; and the
 * preferences file on disk.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// One test a job of the JOBS list, played through the example's scene and commands as a player does.
public class Jobs : Session
{
	[Fact]
	public void TitleThenCharacterSelectAfterTheFade()
	{
		Start();
		Assert.NotNull(Gui("title"));
		Assert.Equal("button", Gui("Start").kind);
		Assert.All(new[] { "RankingIcon", "ValuationIcon", "EveryPlayIcon" }, n => Assert.Equal("button", Gui(n).kind));
		Play("click Start", "wait 0.3");
		// Single means the fade texture is the only thing drawn at this point, and 0.3 s into the
		// fade its alpha must sit strictly between clear and opaque.
		Assert.InRange(GUI.drawn.Single().alpha, 0.01f, 0.9f);
		Play("wait 1.3");
		Assert.Equal("Hopper", Gui("CharacterNameLabel").text);
	}

	[Fact]
	public void RankingsShowWhatTheyHold()
	{
		Start();
		Play("click RankingIcon");
		Assert.Contains("Rankings:", output.ToString());
	}

	[Fact]
	public void RateAndMoreAppsOpenTheStore()
	{
		Run();
		Play("click ValuationIcon");
		// Miss leaves the run and brings up the result screen, whose rate icon opens a different
		// store page from the title's.
		Miss();
		Play("click moreAppsIcon1");
		Assert.Contains("OpenURL: https://play.google.com/store/apps/details?id=com.example.goodfeelingfreethrow", output.ToString());
		Start();
		Play("click ValuationIcon");
		Assert.Contains("OpenURL: https://play.google.com/store/apps/details?id=com.example.umatobi", output.ToString());
	}

	[Fact]
	public void EveryplayFeedFromTitleAndResult()
	{
		Run();
		Miss();
		Play("click EveryPlayIcon");
		Assert.Contains("Everyplay: showing /feed/game", output.ToString());
	}

	[Fact]
	public void BrowsingMovesTheCameraAndShowsTheCharacter()
	{
		Start();
		Play("click Start", "wait 1.6", "press LeftSelect");
		// The first character has nothing to its left, so pressing left is refused and the refusal
		// shows in the console text.
		Assert.Contains("no button LeftSelect shown", output.ToString());
		Play("press RightSelect", "wait 1");
		GameObject camera = GameObject.Find("TitleCamera");
		// The camera and spotlight sit at x 1.0 on the second character and at -1.5 on the
		// seventh, and the spot is still fading back in, so its intensity stays under 0.3 right
		// after the move.
		Assert.Equal(1.0f, camera.transform.position.x, 3);
		Assert.Equal(1.0f, GameObject.Find("TitleSpotLight").transform.position.x, 3);
		Assert.Equal("Sprinter", Gui("CharacterNameLabel").text);
		Assert.Equal(new[] { "Jump", "Speed", "Special", "-" }, GUI.drawn.Where(d => d.style == "StatusLabel").Select(d => d.text));
		Assert.InRange(GameObject.Find("TitleSpotLight").GetComponent<Light>().intensity, 0f, 0.3f);
		// Five more steps reach the seventh and last character, Magnet, whose last status line
		// names its special.
		for (int i = 0; i < 5; i++) Play("press RightSelect", "wait 1");
		Assert.Equal("Magnet", Gui("CharacterNameLabel").text);
		Assert.Equal("Coin shot", GUI.drawn.Last(d => d.style == "StatusLabel").text);
		Play("press RightSelect", "wait 1");
		Assert.Contains("no button RightSelect shown", output.ToString());
		Assert.Equal(-1.5f, camera.transform.position.x, 3);
	}

	[Fact]
	public void UnlockTakesTheCoinsAndSavesBoth()
	{
		// 60 coins pay for the 50-coin unlock and leave 10; both the unlock flag and the new total
		// must reach the file, not only the screen.
		Start("TotalCoin=60\n");
		Play("click Start", "wait 1.6", "press RightSelect", "wait 1", "press RightSelect", "wait 1");
		Assert.Equal("60", Text("ToalCoin"));
		Play("click UnLock(50coin)", "wait 0.1");
		Assert.NotNull(Gui("Select"));
		Assert.Equal("10", Text("ToalCoin"));
		string saved = File.ReadAllText(Prefs);
		Assert.Contains("CanSelectPlayer2=1", saved);
		Assert.Contains("TotalCoin=10", saved);
	}

	[Fact]
	public void StartingARunPutsTheCharacterOnTheMiddleHorse()
	{
		Run();
		// The rider is a copy of a character prefab, so its name carries the (Clone) suffix.
		Assert.Equal("Player0(Clone)", Rider.name);
		Assert.Equal(0f, Rider.transform.position.x);
		Assert.Equal("Stage 1", Text("StageLabel(Clone)"));
		Assert.Null(GameObject.Find("SpecialButton"));
		Assert.Contains("Everyplay: recording", output.ToString());
		Play("wait 9");
		// 15 to 18 units in 9 seconds gives a run speed of about 1.7 to 2 per second; the camera
		// trails the rider by 1.5 to 1.6 and the spotlight by 1 to 1.1.
		Assert.InRange(Z, 15f, 18f);
		Assert.InRange(GameObject.Find("Main Camera").transform.position.z - Z, -1.6f, -1.5f);
		Assert.InRange(GameObject.Find("SpotLight").transform.position.z - Z, -1.1f, -1f);
		// The three Floor objects, in the order they are found, must stand at 20, 30 and 10, 10
		// units apart.
		Assert.Equal(new[] { 20f, 30f, 10f }, GameObject.FindGameObjectsWithTag("Floor").Select(f => f.transform.position.z));
	}

	[Fact]
	public void JumpLandsOnTheNextHorseAndTheButtonDips()
	{
		Run();
		Play("press LeftJump", "wait 0.05");
		Assert.True(GameObject.Find("LeftButton").transform.position.y < 0);
		Play("wait 1.2");
		Assert.Equal(0f, GameObject.Find("LeftButton").transform.position.y);
		// x -0.4 and height 0.28 put the rider on the left horse; a second leap left from there
		// has no horse to land on and ends in MISS.
		Assert.Equal(-0.4f, Rider.transform.position.x, 2);
		Assert.Equal(0.28f, Rider.transform.position.y, 2);
		Assert.Equal(PlayerControl.STEP.RUN, Rider.GetComponent<PlayerControl>().step);
		Play("press LeftJump", "wait 1.2");
		Assert.Equal(PlayerControl.STEP.MISS, Rider.GetComponent<PlayerControl>().step);
	}

	[Fact]
	public void SpecialsShootOrMakeInvincible()
	{
		// The third character shoots an enemy placed 3 ahead, which is switched off while the
		// rider keeps running.
		Run(2, AllUnlocked);
		Assert.NotNull(GameObject.Find("SpecialButton"));
		GameObject enemy = Enemy();
		Ahead(enemy, 3, 0);
		Play("press Special", "wait 1.2");
		Assert.False(enemy.activeSelf);
		Assert.Equal(PlayerControl.STEP.RUN, Rider.GetComponent<PlayerControl>().step);
		Play("press Special", "wait 0.55");
		Ahead(Enemy(), 0.05f, 0);
		Play("wait 1.2");
		// An enemy placed right in front after the second use of the special must produce exactly
		// one miss line in the console text.
		Assert.Single(output.ToString().Split('\n'), line => line == "miss!!");

		// The fourth character's special must get it past an enemy only 0.5 ahead, which ends up
		// switched off, with the rider still in RUN afterwards.
		Run(3, AllUnlocked);
		enemy = Enemy();
		Ahead(enemy, 0.5f, 0);
		Play("press Special", "wait 0.6");
		Assert.False(enemy.activeSelf);
		Play("wait 0.6");
		Assert.Equal(PlayerControl.STEP.RUN, Rider.GetComponent<PlayerControl>().step);

		// The seventh character's special takes a coin 5 ahead from afar: the rider is still more
		// than 1 short of the coin while the score already reads 1.
		Run(6, AllUnlocked);
		Play("wait 1");
		GameObject coin = GameObject.FindGameObjectsWithTag("Coin").First();
		Ahead(coin, 5, 0.5f);
		float coinZ = coin.transform.position.z;
		Play("press Special", "wait 1.2");
		Assert.True(Z < coinZ - 1);
		Assert.Equal(1, UnityEngine.Object.FindObjectOfType<Score>().GetScore());
	}

	[Fact]
	public void EnemiesAppearAheadAndTouchingOneIsAMiss()
	{
		Run();
		Play("wait 2");
		// Exactly one enemy is ahead after 2 seconds, 0.2 to one side of the middle lane and 6 to
		// 8 in front of the rider.
		GameObject puddle = GameObject.FindGameObjectsWithTag("Enemy").Single(e => e.transform.position.z > Z);
		Assert.Equal(0.2f, Math.Abs(puddle.transform.position.x), 3);
		Assert.InRange(puddle.transform.position.z - Z, 6f, 8f);
		Ahead(Enemy(), 1, 0);
		Play("wait 1");
		Assert.Equal(PlayerControl.STEP.MISS, Rider.GetComponent<PlayerControl>().step);
	}

	[Fact]
	public void CoinsInTheLaneAddToTheScore()
	{
		Run();
		Play("wait 1");
		GameObject[] coins = GameObject.FindGameObjectsWithTag("Coin");
		// All coins that have appeared share one x, so they lie in a single lane.
		Assert.All(coins, c => Assert.Equal(coins[0].transform.position.x, c.transform.position.x));
		Ahead(coins[0], 1, 0.5f);
		Play("wait 1");
		// A coin run into is switched off, and with no saved high score, a score of 1 is also the
		// high score.
		Assert.False(coins[0].activeSelf);
		Assert.Equal("1", Text("ScoreText"));
		Assert.Equal("1", Text("HighScoreText"));
	}

	[Fact]
	public void StagesChangeWithAWhiteFlash()
	{
		Run();
		PlayerGroupControl group = UnityEngine.Object.FindObjectOfType<PlayerGroupControl>();
		while (Z < 41) Survive();
		Assert.Equal(2.2f, group.runSpeed, 3);
		while (scene.level_control.currentTheme == UmatobiDefines.STAGE_THEME.GREEN) Survive();
		Assert.InRange(Z, 60f, 70f);
		// When the green theme ends, between z 60 and 70, a texture with alpha above zero is drawn
		// as the white flash.
		Assert.Contains(GUI.drawn, d => d.kind == "texture" && d.alpha > 0);
		Play("wait 0.5");
		// Half a second later the second stage holds: its label, the sea floor material, dimmer
		// directional and brighter spot lights, and a slower run speed of 1.8.
		Assert.Equal("Stage 2", Text("StageLabel(Clone)"));
		Assert.Equal("sea", GameObject.FindGameObjectWithTag("Floor").GetComponent<Renderer>().material.name);
		Assert.Equal(0.3f, GameObject.Find("DirectionalLight").GetComponent<Light>().intensity);
		Assert.Equal(0.8f, GameObject.Find("SpotLight").GetComponent<Light>().intensity);
		Assert.Equal(1.8f, group.runSpeed, 3);
	}

	[Fact]
	public void MissShowsTheResultAndSavesTheCoins()
	{
		// 5 saved coins plus the 1 taken make 6, and 1 beats the saved high score of 0, so the
		// record label appears.
		Run(0, "TotalCoin=5\nhighScoreKey=0\n");
		TakeACoin();
		Miss();
		Assert.Equal("1 coin", Gui("Result_coin").text);
		Assert.Equal("HighScore: 1 coin", Gui("HighScoreLabel").text);
		Assert.Equal("New Record!", Gui("NewRecordLabel").text);
		Assert.Contains("TotalCoin=6", File.ReadAllText(Prefs));
		Assert.Contains("highScoreKey=1", File.ReadAllText(Prefs));
		Assert.Contains("Everyplay: recording stopped", output.ToString());
		Play("click RankingIcon");
		// The ranking text must show a 2 followed by a nonzero number and a nonzero highscore.
		Assert.Matches("Rankings: .*2 [1-9].*highscore [1-9]", output.ToString());
	}

	[Fact]
	public void ShareGivesTheScoreToEveryplay()
	{
		Run();
		Miss();
		Play("click MovieShare");
		Assert.Contains("Everyplay: sharing dialog, score 0", output.ToString());
	}

	[Fact]
	public void RetryKeepsTheCharacterAndTitleLetsAnotherBeChosen()
	{
		Run(1, AllUnlocked);
		TakeACoin();
		Miss();
		GameObject first = Rider;
		Play("click Retry", "wait 0.4");
		// 0.4 s after Retry the fade covers the screen at full alpha; 0.7 s later play resumes
		// with the same rider object, put back at its start point and with its score reset.
		Assert.Equal(1f, GUI.drawn.Single().alpha);
		Play("wait 0.7");
		Assert.Equal(SceneControl.STEP.GAME, scene.step);
		Assert.Same(first, Rider);
		Assert.Equal(new Vector3(0, 0.28f, 0.12f).ToString(), Rider.transform.position.ToString());
		Assert.Equal("0", Text("ScoreText"));
		Miss();
		Play("click Title", "wait 0.1", "click Start", "wait 1.6", "press RightSelect", "wait 1", "click Select", "wait 0.1");
		// The first run used the second character, and one step right from the title gives
		// Player2, which fits the select screen starting at the last character chosen.
		Assert.Equal("Player2(Clone)", Rider.name);
	}

	[Fact]
	public void LocalisedTextAndTextureShowTheirKeys()
	{
		Start();
		// The Catch label shows its localised English line, and the logo's texture is loaded under
		// its key name with the width read from the image file.
		Assert.Equal("Leap from horse to horse!", Text("Catch"));
		GUITexture logo = GameObject.Find("Logo").GetComponent<GUITexture>();
		Assert.Equal("TitleLogo", logo.texture.name);
		Assert.Equal(4, ((Texture2D)logo.texture).width);
	}
}
