/*
 * Runs the game's screen flow as a step machine covering title, character select, play, miss,
 * result and restart. After Start, `step` changes only in Update, which copies a pending
 * `next_step` that OnGUI buttons and Update's own checks write. On the frame a change is applied,
 * Update runs that step's entry work, calls setGUI to show the matching UI children, and then does
 * per-step work. OnGUI and Update share `alpha` to drive full-screen fades, and character select
 * and restart wait on it. Coins and unlocked characters persist in PlayerPrefs, while stages come
 * from a LevelControl built in Start.
 */
using UnityEngine;
using System.Collections;

public class SceneControl : MonoBehaviour
{
	/// <summary>
	/// Key prefix with the character index appended, so character 2 is stored under the prefix plus
	/// "2". A nonzero value means that character is unlocked.
	/// </summary>
	private const string CAN_SELECT_PLAYER_KEY = "CanSelectPlayer";
	private const string TOTAL_COIN_KEY = "TotalCoin";
	/// <summary>
	/// Target intensities for the title spot light: bright when the shown character is unlocked and
	/// dim when it is locked. Update eases the light toward whichever value is current.
	/// </summary>
	private const float TITLE_LIGHT_CAN_SELECT = 1.2f;
	private const float TITLE_LIGHT_CANNOT_SELECT = 0.1f;

	/// <summary>
	/// setGUI tests GAME through RESULT as a range to keep the Score UI visible, so this order
	/// decides which steps show the score.
	/// </summary>
	public enum STEP
	{
		NONE = -1,
		TITLE = 0,
		CHARACTER_SELECT,
		START_WAIT,
		GAME,
		STAGE_CHANGE_WAIT,
		MISSING_ANIMATION,
		RESULT,
		RESTART,
	};

	/// <summary>
	/// The current step, paired with a pending request where NONE means no change is waiting.
	/// Update consumes the request once per frame.
	/// </summary>
	public STEP step=STEP.NONE;
	public STEP next_step=STEP.NONE;
	public GameObject EnemyControllerPrefab;
	public GameObject CoinPrefab;

	CharacterStatus characterStatus=new CharacterStatus();

	public LevelControl level_control;

	public GameObject UITopGO;
	public GameObject StageLabelPrefab;

	public GUISkin customSkin;

	public Texture2D normalButtonTexture;
	public Texture2D activeButtonTexture;

	public Texture2D titleTexture;

	public GameObject[] characterPrefabs;
	public GameObject titlePlane;

	public GameObject titleSceneRoot;
	public GameObject playersRootGO;
	public GameObject characterSelectUIRoot;

	public Texture2D moreAppsIcon0;
	public Texture2D moreAppsIcon1;
	public Texture2D moreAppsIcon2;
	public Texture2D moreAppsIcon3;

	private Camera titleCamera;
	private Camera gameCamera;

	/// <summary>
	/// Seconds since the current step began. It is reset on every transition and holds
	/// MISSING_ANIMATION for one second.
	/// </summary>
	float step_timer=0f;

	PlayerControl playerCtrl;
	CameraControl cameraCtrl;
	PlayerGroupControl playerGroupCtrl;
	TotalCoin totalCoinCtrl;

	/// <summary>
	/// Set when a theme change starts and cleared by the ChangeTheme coroutine. It blocks a second
	/// trigger and keeps the white flash drawn.
	/// </summary>
	bool isChangingTheme=false;

	/// <summary>
	/// Index into characterPrefabs and every characterStatus array, moved by the select arrows.
	/// </summary>
	int playerIndex=0;
	bool enableSpecial=false;

	/// <summary>
	/// Keeps the Final Stage label to one showing per run. resetGame clears it.
	/// </summary>
	bool isShowFinalStageLabel = false;

	private Texture2D darkGrayTexture;
	private Texture2D lightGrayTexture;
	private Texture2D blackTexture;
	private Texture2D whiteTexture;
	private Texture2D statusTexture;

	private GameObject directionalLightGO;
	private GameObject gameSpotLightGO;

	private GameObject[] characterInstances;
	private CharacterSelectCameraControl characterSelectCtrl;
	private Light titleSpotLight;
	private GameObject leftSelectButtonGO;
	private GameObject rightSelectButtonGO;
	private GameObject playerInstance;
	private bool canSelectCaracter;
	private int totalCoin;
	private int prevHighScore;
	private float titleSpotLightValue;
	/// <summary>
	/// Fade value shared by Update and OnGUI. In CHARACTER_SELECT it falls from 1 and the select UI
	/// waits until it drops below 0.001. In GAME it rises from 0 for the theme flash. In RESTART it
	/// falls to 0 before play restarts.
	/// </summary>
	private float alpha;


	private GUIStyle titleStyle;
	private GUIStyle characterNameStyle;
	private GUIStyle resultCoinStyle;
	private GUIStyle statusStyle;
	private GUIStyle newRecordStyle;
	private GUIStyle highScoreStyle;

	private GUIStyle rankingIconStyle;
	private GUIStyle valuationIconStyle;
	private GUIStyle everyplayIconStyle;

	void Awake(){
		// Sizes scale from a 320-pixel-wide layout, so at 640 wide coef is 2 and a 60 font becomes
		// 120.
		float coef= Screen.width/UmatobiDefines.DEFAULT_SCREEN_WIDTH;

		// These styles come from customSkin, so resizing them here changes every later draw that
		// uses the skin.
		resultCoinStyle=customSkin.FindStyle("Result_coin");
		resultCoinStyle.fontSize=(int)(40*coef);
		titleStyle=customSkin.FindStyle("TitleLabel");
		titleStyle.fontSize=(int)(60*coef);

		characterNameStyle=customSkin.FindStyle("CharacterNameLabel");
		characterNameStyle.fontSize=(int)(30*coef);
		statusStyle=customSkin.FindStyle("StatusLabel");
		statusStyle.fontSize=(int)(20*coef);

		newRecordStyle=customSkin.FindStyle("NewRecordLabel");
		newRecordStyle.fontSize=(int)(30*coef);

		highScoreStyle=customSkin.FindStyle("HighScoreLabel");
		highScoreStyle.fontSize=(int)(20*coef);

		rankingIconStyle=customSkin.FindStyle("RankingIcon");
		valuationIconStyle=customSkin.FindStyle("ValuationIcon");
		everyplayIconStyle=customSkin.FindStyle("EveryPlayIcon");

		customSkin.button.fontSize=(int)(20*coef);

	}

	void Start(){
		// Character 0 is marked unlocked on every launch, so at least one character can be
		// selected.
		PlayerPrefs.SetInt(CAN_SELECT_PLAYER_KEY+0,1);
		PlayerPrefs.Save();
		// Defaults to 0 coins when nothing has been saved yet.
		totalCoin=PlayerPrefs.GetInt(TOTAL_COIN_KEY,0);

		characterStatus.Init();

		Vector2 ratio=new Vector2(Screen.width/UmatobiDefines.DEFAULT_SCREEN_WIDTH,Screen.height/UmatobiDefines.DEFAULT_SCREEN_HEIGHT);
		GUI.matrix=Matrix4x4.TRS(Vector3.zero,Quaternion.identity,new Vector3(ratio.x,ratio.y,1f));

		// The title camera is shown first. SetupGame and the TITLE entry in Update swap the two
		// cameras.
		gameCamera=GameObject.Find("Main Camera").GetComponent<Camera>();
		titleCamera=GameObject.Find("TitleCamera").GetComponent<Camera>();
		gameCamera.enabled=false;
		titleCamera.enabled=true;

		// The game lights stay off until SetupGame turns them on.
		directionalLightGO=GameObject.FindGameObjectWithTag("DirectionalLight");
		directionalLightGO.SetActive(false);
		gameSpotLightGO=GameObject.FindGameObjectWithTag("SpotLight");
		gameSpotLightGO.SetActive(false);


		titleSpotLight=GameObject.FindGameObjectWithTag("TitleSpotLight").GetComponent<Light>();

		// Built with new rather than found in the scene, so it is given the prefabs it spawns
		// enemies and coins from.
		level_control = new LevelControl();
		level_control.EnemyControllerPrefab = this.EnemyControllerPrefab;
		level_control.CoinPrefab = this.CoinPrefab;

		step=STEP.TITLE;
		next_step=STEP.NONE;

		// One-pixel textures that GUI.DrawTexture stretches into solid fills. The two grays use
		// 0.8 alpha, so the result screen stays slightly see-through.
		darkGrayTexture=new Texture2D(1,1,TextureFormat.ARGB32,false);
		darkGrayTexture.SetPixel(0,0,new Color(0.2f,0.2f,0.2f,0.8f));
		darkGrayTexture.Apply();
		lightGrayTexture=new Texture2D(1,1,TextureFormat.ARGB32,false);
		lightGrayTexture.SetPixel(0,0,new Color(0.4f,0.4f,0.4f,0.8f));
		lightGrayTexture.Apply();
		blackTexture=new Texture2D(1,1,TextureFormat.ARGB32,false);
		blackTexture.SetPixel(0,0,Color.black);
		blackTexture.Apply();
		whiteTexture=new Texture2D(1,1,TextureFormat.ARGB32,false);
		whiteTexture.SetPixel(0,0,Color.white);
		whiteTexture.Apply();
		statusTexture=new Texture2D(1,1,TextureFormat.ARGB32,false);
		statusTexture.SetPixel(0,0,new Color(0.15686275f,0.69803923f,0.8f,1));
		statusTexture.Apply();

		// Each button's inset position and size are scaled by the width factor. For example, coef
		// 2 turns a 40x40 inset at (10,10) into 80x80 at (20,20).
		float coef= Screen.width/UmatobiDefines.DEFAULT_SCREEN_WIDTH;
		var left=GameObject.Find("LeftButton").GetComponent<GUITexture>();
		left.pixelInset = new Rect(left.pixelInset.x*coef,left.pixelInset.y*coef,left.pixelInset.width*coef,left.pixelInset.height*coef);
		var right=GameObject.Find("RightButton").GetComponent<GUITexture>();
		right.pixelInset = new Rect(right.pixelInset.x*coef,right.pixelInset.y*coef,right.pixelInset.width*coef,right.pixelInset.height*coef);
		var special=GameObject.Find("SpecialButton").GetComponent<GUITexture>();
		special.pixelInset = new Rect(special.pixelInset.x*coef,special.pixelInset.y*coef,special.pixelInset.width*coef,special.pixelInset.height*coef);

		var rightSelect=GameObject.Find("RightSelectButton").GetComponent<GUITexture>();
		rightSelect.pixelInset = new Rect(rightSelect.pixelInset.x*coef,rightSelect.pixelInset.y*coef,rightSelect.pixelInset.width*coef,rightSelect.pixelInset.height*coef);
		var leftSelect=GameObject.Find("LeftSelectButton").GetComponent<GUITexture>();
		leftSelect.pixelInset = new Rect(leftSelect.pixelInset.x*coef,leftSelect.pixelInset.y*coef,leftSelect.pixelInset.width*coef,leftSelect.pixelInset.height*coef);

		var scoreIcon=GameObject.Find("ScoreIcon").GetComponent<GUITexture>();
		scoreIcon.pixelInset = new Rect(scoreIcon.pixelInset.x*coef,scoreIcon.pixelInset.y*coef,scoreIcon.pixelInset.width*coef,scoreIcon.pixelInset.height*coef);
		var scoreIcon2=GameObject.Find("ScoreIcon2").GetComponent<GUITexture>();
		scoreIcon2.pixelInset = new Rect(scoreIcon2.pixelInset.x*coef,scoreIcon2.pixelInset.y*coef,scoreIcon2.pixelInset.width*coef,scoreIcon2.pixelInset.height*coef);

		// The button backgrounds are tinted copies made by UpdateGuiSkin. Hover reuses the normal
		// texture, so hovering changes nothing visible.
		var buttonStyle=customSkin.FindStyle("Button");
		buttonStyle.normal.background=UpdateGuiSkin(normalButtonTexture,new Color(1.0f,0.58823529411764705882352941176471f,0.58039215686274509803921568627451f));
		buttonStyle.hover.background=buttonStyle.normal.background;
		buttonStyle.active.background=UpdateGuiSkin(activeButtonTexture,new Color(1.0f,0.58823529411764705882352941176471f,0.58039215686274509803921568627451f));

		// At this point step is TITLE, so only the title's UI children stay active.
		setGUI();

		characterSelectCtrl=GameObject.FindGameObjectWithTag("TitleCamera").GetComponent<CharacterSelectCameraControl>();
		characterInstances=new GameObject[characterPrefabs.Length];

		SetupTitle();

		playerIndex=0;
		alpha=1;


	}

	/// <summary>
	/// Hides the game lights and shows the title root. The spot light starts dark and brightens
	/// toward its target once character select begins.
	/// </summary>
	void SetupTitle(){
		directionalLightGO.SetActive(false);
		gameSpotLightGO.SetActive(false);
		titleSceneRoot.SetActive(true);

		titleSpotLight.intensity=0;
		titleSpotLightValue=TITLE_LIGHT_CAN_SELECT;

	}

	/// <summary>
	/// Spawns every character in a row, placing index i at CHARACTER_DISTANCE*(3-i) from the
	/// plane's x. Index 0 sits three distances to one side, index 3 sits at the plane, and higher
	/// indices fall on the other side. The instances are parented to the title root so hiding the
	/// root hides them too.
	/// </summary>
	void SetupCharacterSelect(){
		for(int i=0;i<characterPrefabs.Length;i++){
			characterInstances[i]=Instantiate(characterPrefabs[i]) as GameObject;
			characterInstances[i].transform.position=new Vector3(CharacterSelectCameraControl.CHARACTER_DISTANCE*(3-i)+titlePlane.transform.position.x,titlePlane.transform.position.y,titlePlane.transform.position.z);
			characterInstances[i].transform.parent=titleSceneRoot.transform;
		}
	}

	/// <summary>
	/// Switches to the game camera and lights, removes the select models, then wires the player
	/// into level, camera and floors. resetGame must come last because it uses the controllers
	/// found here.
	/// </summary>
	void SetupGame(){
		playerCtrl=null;

		directionalLightGO.SetActive(true);
		gameSpotLightGO.SetActive(true);
		gameCamera.enabled=true;
		titleCamera.enabled=false;

		for(int i=0;i<characterInstances.Length;i++){
			Destroy(characterInstances[i]);
		}

		titleSceneRoot.SetActive(false);

		// After a retry the instance still exists and is reused. The TITLE entry destroys it, so
		// the next game spawns the currently chosen character.
		if(playerInstance==null){
			playerInstance=Instantiate(characterPrefabs[playerIndex]) as GameObject;
		}
		// Character 5 is spawned at a different height from the others.
		if(playerIndex==5){
			playerInstance.transform.position=new Vector3(0,0.42f,0);
		}
		else{
			playerInstance.transform.position=new Vector3(0,0.278f,0);
		}

		playerInstance.transform.parent=playersRootGO.transform;

		playerCtrl=playerInstance.GetComponent<PlayerControl>();
		cameraCtrl=GameObject.FindGameObjectWithTag("MainCamera").GetComponent<CameraControl>();
		playerGroupCtrl=GameObject.FindGameObjectWithTag("PlayerGroupRoot").GetComponent<PlayerGroupControl>();

		if (playerCtrl == null) {Debug.LogError("Player is not found");}

		playerCtrl.Init();
		level_control.player=playerCtrl;
		level_control.SetupGameMode();
		level_control.Reset();

		cameraCtrl.SetupGameMode(playerInstance);

		isChangingTheme=false;

		playerCtrl.playerIndex=playerIndex;

		// Every floor is given the player object for game mode.
		GameObject[] floors=GameObject.FindGameObjectsWithTag("Floor");
		foreach(GameObject floor in floors){
			floor.GetComponent<FloorControl>().SetupGameMode(playerInstance);
		}

		GameObject.FindGameObjectWithTag("SpotLight").GetComponent<LightControl>().SetupGameMode();


		resetGame();
	}

	/// <summary>
	/// Runs in three phases: per-step checks that may request a change, applying a pending change,
	/// and per-step work for the step now current.
	/// </summary>
	void Update () {
		step_timer += Time.deltaTime;

		switch(step){
		case STEP.GAME:
			if (playerCtrl != null && playerCtrl.step == PlayerControl.STEP.MISS) {
				next_step = STEP.MISSING_ANIMATION;
			}
			break;
		case STEP.MISSING_ANIMATION:
			// The miss animation gets one second before the result screen.
			if(step_timer>1f)
				next_step=STEP.RESULT;
			break;
		case STEP.RESULT:
			break;
		}

		// Entry work runs before step is overwritten. This lets RESULT read the finished run's
		// score before anything resets.
		if (next_step != STEP.NONE) {
			switch(next_step){
			case STEP.TITLE:
				gameCamera.enabled=false;
				titleCamera.enabled=true;
				// Destroying the player here makes the next game spawn the character selected
				// then.
				Destroy(playerInstance);
				SetupTitle();

				alpha=1;
				break;
			case STEP.CHARACTER_SELECT:
				canSelectCaracter=(PlayerPrefs.GetInt(CAN_SELECT_PLAYER_KEY+playerIndex,0)!=0);
				break;
			case STEP.GAME:
				// The special button is disabled for characters whose special text is "-" and for
				// index 5. The flag must be set before setGUI reads it below.
				if(characterStatus.special[playerIndex]=="-" || playerIndex==5){
					enableSpecial=false;
				}
				else{
					enableSpecial=true;
				}
				Everyplay.StartRecording();
				break;
			case STEP.RESULT:
				int score=FindObjectOfType<Score>().GetScore();
				// The run's score is added to the saved coins. For example, 120 coins plus a
				// 35-coin run saves 155.
				totalCoin+=score;
				PlayerPrefs.SetInt(TOTAL_COIN_KEY,totalCoin);
				PlayerPrefs.Save();
				FindObjectOfType<Score>().Save();
				Everyplay.StopRecording();
				sendScore(score);
				break;
			case STEP.RESTART:
				// Resets game state now. OnGUI's black fade then requests GAME, which runs
				// SetupGame and resets again.
				resetGame();
				break;
			}


			step=next_step;
			next_step=STEP.NONE;
			step_timer=0;

			// Called after step is updated, so the "STEP_" tag matches the new step.
			setGUI();

			if(step==STEP.CHARACTER_SELECT){
				if(leftSelectButtonGO==null){
					leftSelectButtonGO=GameObject.Find("LeftSelectButton");
				}
				if(rightSelectButtonGO==null){
					rightSelectButtonGO=GameObject.Find("RightSelectButton");
				}
				// The coin display is looked up by its scene name on every entry and shows the
				// current total.
				totalCoinCtrl=GameObject.Find("ToalCoin").GetComponent<TotalCoin>();
				totalCoinCtrl.totalCoin=totalCoin;
				// The select UI stays hidden until the white fade in OnGUI finishes.
				characterSelectUIRoot.SetActive(false);
			}
			else if(step==STEP.GAME){
				SetupGame();
				showStageLabel(1);
				// The high score is captured before the run; Score.Save at RESULT can raise it,
				// and the result screen compares against this earlier value to show a new record.
				prevHighScore=FindObjectOfType<Score>().GetHighScore();
			}
		}


		switch(step){
		case STEP.CHARACTER_SELECT:
			// Nothing in character select runs until the white fade is done.
			if(alpha>0.001f)break;

			// On the first frame after the fade, the UI is shown and the models are spawned.
			// Because the UI was hidden on entry, this runs once per visit.
			if(!characterSelectUIRoot.activeSelf){
				characterSelectUIRoot.SetActive(true);
				SetupCharacterSelect();
			}
			// Closes a share of the gap each frame: 10% when dimming and 4% when brightening,
			// stopping within 0.03. For example, going from 0 toward 1.2, the first step adds
			// 0.048.
			if (Mathf.Abs(titleSpotLight.intensity-titleSpotLightValue)>0.03f) {
				if(titleSpotLight.intensity>titleSpotLightValue){
					titleSpotLight.intensity-=0.1f*Mathf.Abs(titleSpotLight.intensity-titleSpotLightValue);
				}
				else{
					titleSpotLight.intensity+=0.04f*Mathf.Abs(titleSpotLight.intensity-titleSpotLightValue);
				}
			}

			// Input is ignored while the camera slides. The left arrow moves the camera right and
			// lowers the index, matching the spawn layout where lower indices sit at larger x.
			if(!characterSelectCtrl.isMoving){
				bool flag=false;

				if (CrossPlatformInput.GetButtonDown("LeftSelect") && characterSelectCtrl.isMoving == false) {
					characterSelectCtrl.MoveRight();
					playerIndex--;
					flag=true;

				}
				else if(CrossPlatformInput.GetButtonDown("RightSelect") && characterSelectCtrl.isMoving == false) {
					characterSelectCtrl.MoveLeft();
					playerIndex++;
					flag=true;
				}
				// After a move, the new character's unlock state is read and the light's target is
				// set to match.
				if(flag){
					canSelectCaracter=(PlayerPrefs.GetInt(CAN_SELECT_PLAYER_KEY+playerIndex,0)!=0);
					if(canSelectCaracter){
						titleSpotLightValue=TITLE_LIGHT_CAN_SELECT;
					}else{
						titleSpotLightValue=TITLE_LIGHT_CANNOT_SELECT;
					}
				}
				// At either end of the row the arrow pointing past it is hidden; between the ends
				// both arrows show.
				if(playerIndex==0){
					leftSelectButtonGO.SetActive(false);
				}else if(playerIndex==characterInstances.Length-1){
					rightSelectButtonGO.SetActive(false);
				}else{
					leftSelectButtonGO.SetActive(true);
					rightSelectButtonGO.SetActive(true);
				}
			}

			break;
		case STEP.GAME:

			if(playerCtrl!=null){
				level_control.UpdateLevel();
				// A theme change starts only when none is running. Setting alpha to 0 starts the
				// white flash in OnGUI.
				if(!isChangingTheme && level_control.UpdateTheme()){
					isChangingTheme=true;
					alpha=0;
					StartCoroutine(ChangeTheme());
				}

				level_control.enemyAppearControl();
				level_control.coinAppearControl();

			}
			break;
		}
	}

	/// <summary>
	/// Swaps the theme 0.4 seconds in and ends the flash at 0.8 seconds. With alpha rising 1 per
	/// second, the overlay's opacity reaches about 0.8 before it vanishes. The label is the theme
	/// index plus one, so theme 0 shows "Stage 1".
	/// </summary>
	IEnumerator ChangeTheme(){
		yield return new WaitForSeconds(0.4f);
		level_control.ChangeTheme();
		yield return new WaitForSeconds(0.4f);
		isChangingTheme=false;

		showStageLabel((int)(level_control.currentTheme)+1);
	}


	/// <summary>
	/// Activates each UITopGO child whose name contains "STEP_" plus the step name, such as
	/// "STEP_GAME". Inside a GAME child the SpecialButton follows enableSpecial. The child named
	/// Score stays on from GAME through RESULT, and every other child is turned off.
	/// </summary>
	void setGUI(){
		string tag="STEP_"+step;
		foreach (Transform child in UITopGO.transform) {
			GameObject childGO=child.gameObject;
			if(childGO.name.Contains(tag)){
				childGO.SetActive(true);
				if(childGO.name.Contains("GAME")){
					foreach (Transform gameChild in childGO.transform) {
						GameObject gameChildGO=gameChild.gameObject;
						if(gameChildGO.name=="SpecialButton"){
							gameChildGO.SetActive(enableSpecial);
						}
					}
				}
			}else if(step>=STEP.GAME && step<=STEP.RESULT && childGO.name=="Score"){
				childGO.SetActive(true);
			}
			else{
				childGO.SetActive(false);
			}
		}

	}

	/// <summary>
	/// Each label is destroyed after 1.5 seconds. Once the level reports its final stage, "Final
	/// Stage" is shown once per run and stageIndex is ignored.
	/// </summary>
	void showStageLabel(int stageIndex){
		float coef= Screen.width/UmatobiDefines.DEFAULT_SCREEN_WIDTH;
		if(level_control.isFinalStage){
			if(!isShowFinalStageLabel){
				GameObject stageLabel=Instantiate(StageLabelPrefab) as GameObject;
				stageLabel.GetComponent<GUIText>().text="Final\nStage";
				stageLabel.GetComponent<GUIText>().fontSize=(int)(50*coef);
				isShowFinalStageLabel=true;
				Destroy(stageLabel,1.5f);
			}


		}
		else{
			GameObject stageLabel=Instantiate(StageLabelPrefab) as GameObject;
			stageLabel.GetComponent<GUIText>().text="Stage "+stageIndex;
			stageLabel.GetComponent<GUIText>().fontSize=(int)(50*coef);
			Destroy(stageLabel,1.5f);
		}
	}

	/// <summary>
	/// Needs playerGroupCtrl, playerCtrl and cameraCtrl already assigned by SetupGame.
	/// </summary>
	void resetGame()
	{
		alpha=1;

		playerGroupCtrl.Reset();
		playerCtrl.Reset();
		level_control.Reset();
		cameraCtrl.Reset();
		playerCtrl.playerIndex=playerIndex;
		isShowFinalStageLabel = false;

		GameObject[] floors=GameObject.FindGameObjectsWithTag("Floor");

		// Lines the first MODEL_NUM tagged floors along z at WIDTH*(i-1): the first at -WIDTH, the
		// second at 0, the third at WIDTH. At least MODEL_NUM objects must carry the Floor tag.
		for(int i=0;i<FloorControl.MODEL_NUM;i++){
			Vector3 newPos=floors[i].transform.position;
			newPos.z=FloorControl.WIDTH*(i-1);
			floors[i].transform.position=newPos;
		}

		FindObjectOfType<Score>().Init();
		// The player is set to run only after every other part has been reset.
		playerCtrl.next_step = PlayerControl.STEP.RUN;

	}

	/// <summary>
	/// Returns a new texture the same size as the source, since ratio is 1. Each pixel is the
	/// source sample multiplied channel by channel with the tint, so a white pixel becomes exactly
	/// the tint color. The source texture must be readable for GetPixel calls.
	/// </summary>
	Texture2D UpdateGuiSkin(Texture2D texture, Color primaryColor)
	{
		float ratio=1f;
		Texture2D upscaled = new Texture2D((int)(texture.width/ratio), (int)(texture.height/ratio), texture.format, false);
		for(int x=0;x<upscaled.width;x++){
			for(int y=0;y<upscaled.height;y++){
				Color srcPixel = (texture.GetPixelBilinear(x*ratio/texture.width,y*ratio/texture.height));

				Color col=srcPixel * primaryColor;

				upscaled.SetPixel(x,y,col);
			}
		}
		upscaled.Apply();
		return upscaled;
	}

	/// <summary>
	/// OnGUI can run several times per frame, so fades advance only on Repaint events. Each step is
	/// capped at one second of delta time.
	/// </summary>
	void OnGUI () {
		GUI.skin = customSkin;

		switch(step){
		case STEP.TITLE:
			GUI.DrawTexture(new Rect(0,0,Screen.width*1,Screen.height*1),whiteTexture);
			GUI.DrawTexture(new Rect(Screen.width*0,Screen.height*0.1f,Screen.width*1,Screen.height*0.3f),titleTexture);
			if (GUI.Button (new Rect (Screen.width*0.2f,Screen.height*0.42f,Screen.width*0.6f,Screen.height*0.15f), LanguageManager.Instance.GetTextValue("Start"))) {
				next_step=STEP.CHARACTER_SELECT;
			}
			if(GUI.Button (new Rect(Screen.width*0.075f,Screen.height*0.6f-Screen.width*0.025f,Screen.width*0.25f,Screen.width*0.25f),string.Empty,rankingIconStyle)){
				showRanking();
			}

			if(GUI.Button (new Rect(Screen.width*0.375f,Screen.height*0.6f-Screen.width*0.025f,Screen.width*0.25f,Screen.width*0.25f),string.Empty,valuationIconStyle)){
				Application.OpenURL("https://play.google.com/store/apps/details?id=com.example.umatobi");
			}
			if(GUI.Button (new Rect(Screen.width*0.7f,Screen.height*0.6f,Screen.width*0.2f,Screen.width*0.2f),string.Empty,everyplayIconStyle)){
				Everyplay.ShowWithPath("/feed/game");
			}
			break;
		case STEP.CHARACTER_SELECT:
			// The fast phase drops alpha by 2 per second from 1 to 0.1, taking about 0.45 seconds.
			// The slow phase then drops 0.1 per second from 0.1 to 0.001, taking about 1 second.
			if(alpha>0.1f){

				float deltaTime = Event.current.type==EventType.Repaint ? Mathf.Clamp01(Time.deltaTime) : 0;

				alpha-=deltaTime*2;

				GUI.color = new Color(1,1,1,Mathf.Clamp(alpha,0.0f,1.0f));
				GUI.DrawTexture(new Rect(0,0,Screen.width,Screen.height),whiteTexture);
			}
			else if (alpha>0.001f) {

				float deltaTime = Event.current.type==EventType.Repaint ? Mathf.Clamp01(Time.deltaTime) : 0;
				alpha-=deltaTime*0.1f;

				GUI.color = new Color(1,1,1,Mathf.Clamp(alpha,0.0f,1.0f));
				GUI.DrawTexture(new Rect(0,0,Screen.width,Screen.height),whiteTexture);
				
			}
			else{
				// Character info is drawn only while the camera is not sliding.
				if(!characterSelectCtrl.isMoving){
					GUI.Label(new Rect(Screen.width*0.2f,Screen.height*0.05f,Screen.width*0.6f,Screen.height*0.05f),characterStatus.name[playerIndex],characterNameStyle);
					if(canSelectCaracter){
						if (GUI.Button (new Rect (Screen.width*0.1f,Screen.height*0.6f,Screen.width*0.8f,Screen.height*0.15f), LanguageManager.Instance.GetTextValue("Select"))) {
							next_step=STEP.GAME;
						}
					}else{
						if (GUI.Button (new Rect (Screen.width*0.1f,Screen.height*0.6f,Screen.width*0.8f,Screen.height*0.15f), "UnLock("+characterStatus.price[playerIndex]+"coin)")) {
							// The unlock goes through only with enough coins. For example, 300
							// coins at a price of 200 leaves 100, which is saved along with the
							// unlock flag. Otherwise the press does nothing.
							if(totalCoin>=characterStatus.price[playerIndex]){
								PlayerPrefs.SetInt(CAN_SELECT_PLAYER_KEY+playerIndex,1);
								canSelectCaracter=true;
								totalCoin-=characterStatus.price[playerIndex];
								totalCoinCtrl.totalCoin=totalCoin;
								PlayerPrefs.SetInt(TOTAL_COIN_KEY,totalCoin);
								PlayerPrefs.Save();
								titleSpotLightValue=TITLE_LIGHT_CAN_SELECT;
							}
						}
					}
					GUI.Label(new Rect(Screen.width*0.1f,Screen.height*0.75f,Screen.width*0.3f,Screen.height*0.05f),LanguageManager.Instance.GetTextValue("Jump"),statusStyle);
					// Bar width is the stat times 4% of the screen width, so a stat of 10 fills
					// 40%.
					GUI.DrawTexture(new Rect(Screen.width*0.4f,Screen.height*0.76f,Screen.width*characterStatus.jumpPower[playerIndex]*0.04f,Screen.height*0.03f),statusTexture);
					GUI.Label(new Rect(Screen.width*0.1f,Screen.height*0.8f,Screen.width*0.3f,Screen.height*0.05f),LanguageManager.Instance.GetTextValue("Speed"),statusStyle);
					GUI.DrawTexture(new Rect(Screen.width*0.4f,Screen.height*0.81f,Screen.width*characterStatus.speed[playerIndex]*0.04f,Screen.height*0.03f),statusTexture);
					GUI.Label(new Rect(Screen.width*0.1f,Screen.height*0.85f,Screen.width*0.3f,Screen.height*0.05f),LanguageManager.Instance.GetTextValue("Special"),statusStyle);
					GUI.Label(new Rect(Screen.width*0.4f,Screen.height*0.85f,Screen.width*0.5f,Screen.height*0.05f),characterStatus.special[playerIndex],statusStyle);
				}
			}
			break;
		case STEP.GAME:
			if(isChangingTheme){

				float deltaTime = Event.current.type==EventType.Repaint ? Mathf.Clamp01(Time.deltaTime) : 0;

				alpha+=deltaTime;

				// Opacity is 1-|alpha-1|, rising as alpha climbs from 0 toward 1.
				GUI.color = new Color(1,1,1,Mathf.Clamp(1.0f-Mathf.Abs(alpha-1),0.0f,1.0f));
				GUI.DrawTexture(new Rect(0,0,Screen.width,Screen.height),whiteTexture);
			
			}
			break;
		case STEP.RESULT:

			GUI.DrawTexture(new Rect(0,0,Screen.width*1,Screen.height*1),lightGrayTexture);
			GUI.DrawTexture(new Rect(Screen.width*0,Screen.height*0.2f,Screen.width*1,Screen.height*0.5f),darkGrayTexture);
			GUI.Label(new Rect(Screen.width*0.2f,Screen.height*0.37f,Screen.width*0.6f,Screen.height*0.1f),FindObjectOfType<Score>().GetScore().ToString()+" coin",resultCoinStyle);
			if (GUI.Button (new Rect (Screen.width*0.2f,Screen.height*0.45f,Screen.width*0.6f,Screen.height*0.15f), LanguageManager.Instance.GetTextValue("Retry"))) {
				next_step=STEP.RESTART;
			}
			if(GUI.Button (new Rect(Screen.width*0.03f,Screen.height*0.46f,Screen.width*0.2f,Screen.width*0.2f),string.Empty,rankingIconStyle)){
				showRanking();
			}
			if(GUI.Button (new Rect(Screen.width*0.77f,Screen.height*0.46f,Screen.width*0.2f,Screen.width*0.2f),string.Empty,everyplayIconStyle)){
				Everyplay.ShowWithPath("/feed/game");
			}
			if (GUI.Button (new Rect (Screen.width*0.1f*0,Screen.height*0.55f,Screen.width*1f,Screen.height*0.15f), LanguageManager.Instance.GetTextValue("MovieShare"))) {
				Everyplay.SetMetadata("score",FindObjectOfType<Score>().GetScore());
				Everyplay.ShowSharingModal();
			}
			if(FindObjectOfType<Score>().GetScore()>prevHighScore){
				GUI.Label(new Rect(Screen.width*0.1f,Screen.height*0.22f,Screen.width*0.8f,Screen.height*0.1f),LanguageManager.Instance.GetTextValue("NewRecord"),newRecordStyle);
			}
			GUI.Label(new Rect(Screen.width*0.1f,Screen.height*0.3f,Screen.width*0.8f,Screen.height*0.1f),LanguageManager.Instance.GetTextValue("HighScore")+": "+FindObjectOfType<Score>().GetHighScore()+" coin",highScoreStyle);
			if (GUI.Button (new Rect (Screen.width*0.01f,Screen.height*0f,Screen.width*0.4f,Screen.height*0.15f), LanguageManager.Instance.GetTextValue("Title"))) {
				next_step=STEP.TITLE;
			}
			// The margin is 4% of the width, which puts the two 20%-wide icons at 28% and 52% of
			// the screen width.
			float marginLeft=Screen.width*0.2f/5;
			float iconSize=Screen.width*0.2f;
			if(GUI.Button (new Rect (Screen.width*0.2f+marginLeft*2,Screen.height*0.75f,iconSize,iconSize),moreAppsIcon0)){
				Application.OpenURL("https://play.google.com/store/apps/details?id=com.example.OnePuttGolf");
			}
			if(GUI.Button (new Rect (Screen.width*0.4f+marginLeft*3,Screen.height*0.75f,iconSize,iconSize),moreAppsIcon1)){
				Application.OpenURL("https://play.google.com/store/apps/details?id=com.example.goodfeelingfreethrow");
			}
			break;
		case STEP.RESTART:
			// Alpha falls from 1 at 1 per second. The overlay uses alpha*2, so it stays opaque for
			// half a second and then fades, and GAME is requested once alpha drops below 0.01.
			float t = Event.current.type==EventType.Repaint ? Mathf.Clamp01(Time.deltaTime) : 0;
			alpha-=t;
			alpha=Mathf.Max(0f,alpha);
			GUI.color = new Color(0,0,0,Mathf.Clamp(alpha*2,0.0f,1.0f));
			GUI.DrawTexture(new Rect(0,0,Screen.width,Screen.height),blackTexture);
			if(alpha<0.01){
				next_step=STEP.GAME;
			}
			break;
		}
	}

	/// <summary>
	/// The score is sent only when the ranking bridge is ready. It goes to the "highscore" board
	/// and to a per-character board named playerIndex+2, so index 0 posts to "2". Replies come back
	/// by method name to this GameObject.
	/// </summary>
	private void sendScore(int score){
		if (Kayac.Lobi.SDK.LobiCoreBridge.IsReady ()) {
			Kayac.Lobi.SDK.LobiRankingAPIBridge.SendRanking (this.name, "sendRankingCallback", "highscore", score);
			Kayac.Lobi.SDK.LobiRankingAPIBridge.SendRanking (this.name, "sendRankingCallback", (playerIndex+2).ToString(), score);
		}
	}

	/// <summary>
	/// Receives the ranking reply by name and ignores it.
	/// </summary>
	private void sendRankingCallback(string message){

	}

	/// <summary>
	/// Opens the ranking screen for both the title and result icons.
	/// </summary>
	private void showRanking(){
		Kayac.Lobi.SDK.LobiRankingBridge.PresentRanking ();
	}
}
