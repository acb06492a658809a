// The scene, built in code in place of the engine's scene file: every object, name, tag, component and field that
// SceneControl and the other scripts look up, and the prefabs beside it. Sizes, masses and clip lengths are chosen so
// that the rider stands on its horse, a jump lands on the next horse, and enemies, coins and bullets meet the rider.
using System.Linq;
using UnityEngine;

public static class Scene
{
	// Each character's jump clip: the push over its length carries the rider to the next horse.
	static readonly float[] JumpLengths = { 0.8f, 0.4f, 0.55f, 0.75f, 0.55f, 0.5f, 0.5f };
	static readonly Vector3 RiderSize = new Vector3(0.1f, 0.2f, 0.1f);

	static GameObject Make(string name, string tag, GameObject parent, Vector3 position)
	{
		GameObject go = new GameObject(name);
		go.tag = tag ?? go.tag;
		if (parent != null) go.transform.parent = parent.transform;
		go.transform.position = position;
		return go;
	}

	static GameObject Prefab(GameObject go)
	{
		Engine.MakePrefab(go);
		return go;
	}

	static void Box(GameObject go, Vector3 center, Vector3 size, bool trigger)
	{
		BoxCollider box = go.AddComponent<BoxCollider>();
		box.center = center;
		box.size = size;
		box.isTrigger = trigger;
	}

	static Texture2D Blank(string name)
	{
		return new Texture2D(4, 4, TextureFormat.ARGB32, false) { name = name };
	}

	static ParticleSystem Particle(string name)
	{
		return Prefab(Make(name, null, null, Vector3.zero)).AddComponent<ParticleSystem>();
	}

	static GUIText Text(GameObject parent, string name, float y)
	{
		GUIText text = Make(name, null, parent, new Vector3(0.5f, y, 0)).AddComponent<GUIText>();
		text.fontSize = 20;
		return text;
	}

	static GameObject Icon(GameObject parent, string name, float x, float y, float size)
	{
		GameObject go = Make(name, null, parent, new Vector3(0, 0, 0));
		GUITexture texture = go.AddComponent<GUITexture>();
		texture.texture = Blank(name);
		texture.pixelInset = new Rect(x, y, size, size);
		return go;
	}

	static void Touch(GameObject parent, string name, string buttonName, float x, bool dips)
	{
		GameObject go = Icon(parent, name, x, 20, 60);
		go.AddComponent<Button>().buttonName = buttonName;
		if (dips) go.AddComponent<ButtonUtility>();
	}

	public static SceneControl Build()
	{
		ParticleSystem destroyParticle = Particle("EnemyDestroyParticle"), coinParticle = Particle("CoinParticle");
		GameObject collideParticle = Particle("CollideParticle").gameObject;

		GameObject bullet = Prefab(Make("Bullet", null, null, Vector3.zero));
		bullet.AddComponent<BulletControl>().particle = Particle("BulletParticle");
		bullet.AddComponent<Rigidbody>().useGravity = false;
		Box(bullet, Vector3.zero, RiderSize, false);

		GameObject[] characters = new GameObject[7];
		for (int i = 0; i < 7; i++)
		{
			GameObject character = characters[i] = Prefab(Make("Player" + i, "Player", null, Vector3.zero));
			PlayerControl control = character.AddComponent<PlayerControl>();
			control.collideParticle = collideParticle;
			control.bulletGO = bullet;
			control.enemyDestroyParticle = destroyParticle;
			character.AddComponent<Rigidbody>().mass = 0.23f;
			Box(character, Vector3.zero, RiderSize, false);
			Animation animation = character.AddComponent<Animation>();
			animation.AddClip("idle_umatobi", 1, true);
			animation.AddClip("jump_umatobi", JumpLengths[i], false);
			animation.AddClip("miss_umatobi", 1, false);
			animation.AddClip("special_umatobi", 1, false);
		}

		// Enemy 0 is a flat puddle; the others stand as high as the rider.
		GameObject[] enemies = new GameObject[9];
		for (int i = 0; i < 9; i++)
		{
			GameObject enemy = Make("Enemy" + i, null, null, new Vector3(0, 0, -10));
			Box(Make("Body", "Enemy", enemy, new Vector3(0, 0, -10)), new Vector3(0, i == 0 ? 0.02f : 0.3f, 0), new Vector3(0.2f, i == 0 ? 0.04f : 0.3f, 0.2f), false);
			enemies[i] = Prefab(enemy);
		}
		GameObject enemyController = Prefab(Make("EnemyController", null, null, Vector3.zero));
		enemyController.AddComponent<EnemyControl>().EnemyPrefabs = enemies;

		GameObject coin = Prefab(Make("Coin", "Coin", null, Vector3.zero));
		coin.AddComponent<CoinControl>().particle = coinParticle;
		Box(coin, new Vector3(0, -0.2f, 0), new Vector3(0.2f, 0.4f, 0.2f), true);

		GameObject stageLabel = Prefab(Make("StageLabel", null, null, new Vector3(0.5f, 0.6f, 0)));
		stageLabel.AddComponent<GUIText>();

		Make("Main Camera", "MainCamera", null, new Vector3(0, 1.2f, -1.5f)).AddComponent<Camera>().gameObject.AddComponent<CameraControl>();
		GameObject titleSpotLight = Make("TitleSpotLight", "TitleSpotLight", null, new Vector3(1.5f, 7, 10));
		titleSpotLight.AddComponent<Light>();
		GameObject titleCamera = Make("TitleCamera", "TitleCamera", null, new Vector3(1.5f, 5.3f, 8.5f));
		titleCamera.AddComponent<Camera>();
		titleCamera.AddComponent<CharacterSelectCameraControl>().spotLightGO = titleSpotLight;
		Make("DirectionalLight", "DirectionalLight", null, new Vector3(0, 5, 0)).AddComponent<Light>();
		Make("SpotLight", "SpotLight", null, new Vector3(0, 3, -1)).AddComponent<Light>().gameObject.AddComponent<LightControl>();

		GameObject group = Make("PlayerGroupRoot", "PlayerGroupRoot", null, Vector3.zero);
		group.AddComponent<PlayerGroupControl>();
		for (int i = -1; i <= 1; i++)
		{
			GameObject horse = Make("Horse", "Horse", group, new Vector3(0.4f * i, 0, 0));
			horse.AddComponent<Animator>();
			Box(horse, new Vector3(0, 0.09f, 0), new Vector3(0.36f, 0.18f, 0.6f), false);
		}
		GameObject players = Make("PlayersRoot", null, null, Vector3.zero);

		Material[] materials = new[] { "green", "sea", "volcano" }.Select(n => new Material { name = n }).ToArray();
		for (int i = 0; i < 3; i++)
		{
			GameObject floor = Make("Floor", "Floor", null, new Vector3(0, 0, FloorControl.WIDTH * (i - 1)));
			floor.AddComponent<FloorControl>().materials = materials;
			floor.AddComponent<Renderer>();
			Make("VolcanoSmoke", null, floor, floor.transform.position).AddComponent<ParticleSystem>();
		}

		GameObject titleScene = Make("TitleScene", null, null, Vector3.zero);
		GameObject titlePlane = Make("TitlePlane", null, titleScene, new Vector3(0, 5, 10));
		Box(titlePlane, new Vector3(0, -0.2f, 0), new Vector3(4, 0.2f, 1), false);

		GameObject ui = Make("UI", null, null, Vector3.zero);
		GameObject title = Make("STEP_TITLE", null, ui, Vector3.zero);
		Icon(title, "Logo", 60, 400, 200).AddComponent<LocalizedGUITexture>().localizedKey = "TitleLogo";
		Text(title, "Catch", 0.3f).gameObject.AddComponent<LocalizedGUIText>().localizedKey = "Catch";
		GameObject select = Make("STEP_CHARACTER_SELECT", null, ui, Vector3.zero);
		Touch(select, "LeftSelectButton", "LeftSelect", 10, false);
		Touch(select, "RightSelectButton", "RightSelect", 250, false);
		GUIText totalCoin = Text(select, "ToalCoin", 0.95f);
		totalCoin.gameObject.AddComponent<TotalCoin>().scoreGUIText = totalCoin;
		Icon(select, "ScoreIcon2", 10, 530, 30);
		GameObject game = Make("STEP_GAME", null, ui, Vector3.zero);
		Touch(game, "LeftButton", "LeftJump", 10, true);
		Touch(game, "RightButton", "RightJump", 250, true);
		Touch(game, "SpecialButton", "Special", 130, true);
		GameObject score = Make("Score", null, ui, Vector3.zero);
		Score scoreControl = score.AddComponent<Score>();
		scoreControl.scoreGUIText = Text(score, "ScoreText", 0.95f);
		scoreControl.highScoreGUIText = Text(score, "HighScoreText", 0.9f);
		Icon(score, "ScoreIcon", 10, 530, 30);

		SceneControl scene = Make("SceneControl", null, null, Vector3.zero).AddComponent<SceneControl>();
		scene.EnemyControllerPrefab = enemyController;
		scene.CoinPrefab = coin;
		scene.UITopGO = ui;
		scene.StageLabelPrefab = stageLabel;
		scene.customSkin = new GUISkin();
		scene.customSkin.customStyles = new[] { "Result_coin", "TitleLabel", "CharacterNameLabel", "StatusLabel", "NewRecordLabel", "HighScoreLabel", "RankingIcon", "ValuationIcon", "EveryPlayIcon", "Button" }.Select(n => new GUIStyle { name = n }).ToArray();
		scene.normalButtonTexture = Blank("normalButton");
		scene.activeButtonTexture = Blank("activeButton");
		scene.titleTexture = Blank("title");
		scene.moreAppsIcon0 = Blank("moreAppsIcon0");
		scene.moreAppsIcon1 = Blank("moreAppsIcon1");
		scene.moreAppsIcon2 = Blank("moreAppsIcon2");
		scene.moreAppsIcon3 = Blank("moreAppsIcon3");
		scene.characterPrefabs = characters;
		scene.titlePlane = titlePlane;
		scene.titleSceneRoot = titleScene;
		scene.playersRootGO = players;
		scene.characterSelectUIRoot = select;
		return scene;
	}
}
