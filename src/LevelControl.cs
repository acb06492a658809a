/*
 * A plain class, not a component, that runs the course. Init builds the floor list and pools of
 * enemy controllers and coins. SetupGameMode finds the lights and either calls Init once or points
 * the pooled objects at the current player; it must run before Reset, which walks those pools.
 * enemyAppearControl, coinAppearControl, UpdateLevel and UpdateTheme each compare the player's z
 * against a stored threshold. When it is passed, they spawn from the pools, raise the speed, or
 * allow ChangeTheme, which cycles through three themes and switches on the final stage after
 * VOLCANO.
 */
using UnityEngine;

public class LevelControl {
	
	private const float PLAYER_RUN_SPEED_DEFAULT = 1.8f;
	private const float PLAYER_RUN_SPEED_RISE_RATE = 0.4f;
	private const int COIN_COUNT = 20;
	private const int COIN_SEQUENCE_MIN = 1;
	private const int COIN_SEQUENCE_MAX = 8;
	
	//ステージの長さ
	private const float STAGE_LENGTH = 60f;
	//難易度変化の距離
	private const float HARD_LEVEL_LENGH = 20f;
	//敵キャラ出現距離
	private const float ENEMY_GENERATE_MIN = 2.0f;
	private const float ENEMY_GENERATE_MAX = 3.5f;
	//出現最大数
	private const int ENEMY_MAX_COUNT = 9;
	
	public PlayerControl player;
	public GameObject EnemyControllerPrefab;
	public GameObject CoinPrefab;
	
	//次の敵キャラが現れる位置
	private float enemy_generate_line;
	//次にステージを更新する位置
	private float stage_update_line;
	//次に難易度を上げる位置
	private float level_update_line;
	
	private int appearCount;
	private int coinSequenceCount;
	
	//ステージ切り替え時、敵キャラがいる場合は待機させる
	private bool isWaitingChangeTheme;
	
	//敵キャラ管理
	private GameObject[,] enemyInstances;
	
	//コイン管理
	private GameObject[] coinInstances;
	
	//床
	private FloorControl[] floorCtrls;
	
	//光源
	private Light directionalLight;
	private Light spotLight;
	/// <summary>
	/// One entry per theme, indexed by the theme's integer value.
	/// </summary>
	private float[] THEME_DIRECTIONAL_LIGHT_INTENSITY = new float[]{0.65f, 0.3f, 0.5f};
	private float[] THEME_SPOT_LIGHT_INTENSITY = new float[]{0f, 0.8f, 0f};
	
	//敵キャラの生成位置決め
	private float appear_margin = 8.0f;
	
	public UmatobiDefines.STAGE_THEME currentTheme;
	private UmatobiDefines.APPEAR_POSITION_X currentEnemyAppearPosition;
	private UmatobiDefines.APPEAR_POSITION_X currentCoinAppearPosition;
	private int currentLevel;
	public bool isFinalStage;
	private bool isSetup;
	
	/// <summary>
	/// Static, so every LevelControl shares it, and Reset does not clear it.
	/// </summary>
	private static int count = 0;
	
	/// <summary>
	/// player, EnemyControllerPrefab and CoinPrefab must already be set, because every pooled
	/// object is instantiated from the prefabs and given the player.
	/// </summary>
	public void Init(){
		// A threshold far ahead, so no enemy appears until Reset lowers it to 3.
		enemy_generate_line = 3000.0f;
		
		currentLevel = 0;
		
		//フロアのセットアップ
		GameObject[] floors = GameObject.FindGameObjectsWithTag("Floor");
		floorCtrls = new FloorControl[floors.Length];
		for (int i=0;i<floors.Length;i++){
			floorCtrls[i] = floors[i].GetComponent<FloorControl>();
		}
		
		//Instantiate the enemies need.
		initEnemy();
		
		coinInstances = new GameObject[COIN_COUNT];
		for (int i=0;i<COIN_COUNT;i++){
			GameObject g = Object.Instantiate(CoinPrefab) as GameObject;
			// Parked out of view and inactive, because getNonActiveCoinInstance picks free coins
			// by their inactive state.
			g.transform.position = new Vector3(-10, -10, 0);
			
			CoinControl ctrl = g.GetComponent<CoinControl>();
			ctrl.player = player;
			
			g.SetActive(false);
			
			coinInstances[i] = g;
		}
	}
	
	public void SetupGameMode(){
		//ゲームモード毎に調整
		
		//光源チェック
		directionalLight = GameObject.FindGameObjectWithTag("DirectionalLight").GetComponent<Light>();
		spotLight = GameObject.FindGameObjectWithTag("SpotLight").GetComponent<Light>();
		
		// Only the first call builds the pools. Later calls hand the current player to every
		// pooled enemy and coin.
		if (!isSetup){
			Init ();
			isSetup = true;
		} else {
			//敵キャラの調整
			for (int i=0;i<3;i++){
				for (int j=0;j<ENEMY_MAX_COUNT;j++){
					EnemyControl ctrl = enemyInstances[i,j].GetComponent<EnemyControl>();
					ctrl.player = player;
				}
			}
			
			//コインの調整
			for (int i=0;i<COIN_COUNT;i++){
				CoinControl ctrl = coinInstances[i].GetComponent<CoinControl>();
				ctrl.player = player;
			}
		}
		
	}
	
	/// <summary>
	/// Returns the controller object active; EnemyControl.Update later deactivates it once its
	/// obstacle falls 2 units behind the player.
	/// </summary>
	private GameObject createEnemyGO(int i_index){
		GameObject ecgo = Object.Instantiate(EnemyControllerPrefab) as GameObject;
		EnemyControl ec = ecgo.GetComponent<EnemyControl>();
		ec.Init(i_index);
		ec.player = player;
		ec.SetEnemyPosition();
		
		ecgo.SetActive(true);
		
		return ecgo;
		
	}
	
	//各ステージの敵キャラを一通り生成
	private void initEnemy(){	
		// Row r holds theme r's enemies, and slot i gets kind i/3 + 3r. For example, row 1 slots 0
		// to 8 get kinds 3,3,3,4,4,4,5,5,5.
		enemyInstances = new GameObject[3,ENEMY_MAX_COUNT];
		int enemyIndex;
		
		for (int i=0;i<ENEMY_MAX_COUNT;i++){
			enemyIndex = i/3;
			GameObject ecgo = createEnemyGO(enemyIndex);
			enemyInstances[0, i] = ecgo;
		}
		
		for (int i=0;i<ENEMY_MAX_COUNT;i++){
			enemyIndex = i/3 + 3;
			GameObject ecgo = createEnemyGO(enemyIndex);
			enemyInstances[1, i] = ecgo;
		}
		
		for (int i=0;i<ENEMY_MAX_COUNT;i++){
			enemyIndex = i/3 + 6;
			GameObject ecgo = createEnemyGO(enemyIndex);
			enemyInstances[2, i] = ecgo;
		}
	}
	
	public void enemyAppearControl(){
		
		if (player.transform.position.z <= enemy_generate_line)
			return;
		
		//ステージ切り替えモード
		if (isWaitingChangeTheme)
			return;

		//ランダムに敵キャラを決定
		GameObject enemy = getNonActiveEnemyInstance();
		if (enemy == null) {
			Debug.Log("NonActiveEnemyInstance is not found");
			return;
		} else {
			enemy.SetActive(true);
		}
		
		//状態設定
		EnemyControl ctrl = enemy.GetComponent<EnemyControl>();
		Vector3 enemyPosition = enemy.transform.position;
		// Spawns appear_margin, 8 units, ahead of the player.
		enemyPosition.z = player.transform.position.z + appear_margin;
		
		switch (currentTheme){
		case UmatobiDefines.STAGE_THEME.GREEN: //ゲームモード１
			//0,1間の乱数値
			if (ctrl.enemyIndex==0){
				//水たまりはランダム
				enemyPosition.x = UnityEngine.Random.Range(0,2) == 0 ? 0.2f : -0.2f;
				currentEnemyAppearPosition = UmatobiDefines.APPEAR_POSITION_X.NONE;
			} else {
				//それ以外はプレイヤーの位置から
				if (player.transform.position.x < -0.2f) {
					currentEnemyAppearPosition = UmatobiDefines.APPEAR_POSITION_X.LEFT;
				}
				else if (player.transform.position.x > 0.2f) {
					currentEnemyAppearPosition = UmatobiDefines.APPEAR_POSITION_X.RIGHT;
				}
				else {
					currentEnemyAppearPosition = UmatobiDefines.APPEAR_POSITION_X.CENTER;
				}
				// Lanes are 0.4 apart: positions -1, 0, 1 give x = -0.4, 0, 0.4.
				enemyPosition.x = 0.4f * (int)currentEnemyAppearPosition;
			}
			break;
			
		case UmatobiDefines.STAGE_THEME.SEA:
		case UmatobiDefines.STAGE_THEME.VOLCANO:
			//-1, 0, 1の乱数値
			int appearPositionValue = UnityEngine.Random.Range(-1,2);
			
			enemyPosition.x = 0.4f * appearPositionValue;
			currentEnemyAppearPosition = (UmatobiDefines.APPEAR_POSITION_X)appearPositionValue;
			break;
		}
		
		enemy.transform.position = enemyPosition;
		
		//次に敵キャラが出現する距離を更新
		//難易度が高くなるほど、敵の出現する距離が短くなる
		float margin = Mathf.Max((10f - currentLevel)/10f, 0.5f);
		enemy_generate_line = player.transform.position.z + UnityEngine.Random.Range(ENEMY_GENERATE_MIN, ENEMY_GENERATE_MAX) * margin;
		
		// Clears the timer and lane-change flag left from the last run. SetEnemyPosition then
		// moves the obstacle onto the controller's new position, and for kind 2 it also picks the
		// weave phase.
		ctrl.ResetStatus();
		ctrl.SetEnemyPosition();
		
		appearCount++;
	}
	
	public void coinAppearControl(){
		
		int coinCount = COIN_COUNT;
		if (isFinalStage){
			coinCount = 10;
		}
		
		// Throttle on the static count. With coinCount 20, calls with count 0 to 20 only increment
		// it, and the 22nd call resets it and spawns. That gives one coin per 22 calls, or one per
		// 12 on the final stage.
		if (count > coinCount){
			count = 0;
		} else {
			count++;
			return;
		}
		
		//ランダムにコインを決定
		GameObject coin = getNonActiveCoinInstance();
		// No free coin was found, so this turn is skipped; count has already been reset.
		if (coin==null){
			return;
		}
		
		coin.SetActive(true);
		
		// This coin starts a run of 2 to 8 coins in one random lane. Range(1, 8) gives 1 to 7
		// further coins, each later coin decrements the count, and 0 starts a new run.
		if (coinSequenceCount == 0){
			coinSequenceCount = UnityEngine.Random.Range(COIN_SEQUENCE_MIN, COIN_SEQUENCE_MAX);
			//-1, 0, 1の乱数値
			int appearPositionValue = UnityEngine.Random.Range(-1, 2);
			currentCoinAppearPosition = (UmatobiDefines.APPEAR_POSITION_X)appearPositionValue;
		} else {
			coinSequenceCount--;
		}
		
		Vector3 coinPos = player.transform.position;
		coinPos.x = (int)currentCoinAppearPosition * 0.4f;
		coinPos.z += appear_margin;
		// Fixed height 0.5, whatever the player's y.
		coinPos.y = 0.5f;
		
		coin.transform.position = coinPos;
	}
	
	/// <summary>
	/// Returns true only when the player has passed stage_update_line and no enemy in the current
	/// theme's row is active. An active enemy sets isWaitingChangeTheme instead, which pauses
	/// enemyAppearControl until the row empties.
	/// </summary>
	public bool UpdateTheme() {
		if (player != null) {
			
			//ステージ更新位置に来ていたらtrue
			if  (player.transform.position.z > stage_update_line){

				//列にまだ敵キャラがいる場合は更新を遅らせる
				for (int i=0;i<ENEMY_MAX_COUNT;i++){
					if (enemyInstances[(int)currentTheme,i].activeSelf){
						isWaitingChangeTheme = true;
						return false;
					}
				}
				
				return true;
			}
		}
		
		return false;
	}
	
	public void ChangeTheme() {	
		
		//次に更新する位置
		stage_update_line = player.transform.position.z + STAGE_LENGTH;
		
		// Leaving VOLCANO for the first time switches on the final stage and starts the Horse
		// animators running. After that, theme changes no longer reset the level or the speed.
		if (!isFinalStage && currentTheme == UmatobiDefines.STAGE_THEME.VOLCANO) {
			isFinalStage = true;
			//難易度リセット
			currentLevel = 0;
			GameObject[] horses = GameObject.FindGameObjectsWithTag("Horse");  
			foreach(GameObject horse in horses){  
				Animator anime = horse.GetComponent<Animator>();
				if (anime != null){
					anime.SetBool("Run", true);
				}
			}
		}
		
		//ステージ更新
		currentTheme = (UmatobiDefines.STAGE_THEME)(((int)currentTheme + 1) % 3);
		
		// Before the final stage, each new theme restarts difficulty at level 0 and the default
		// run speed of 1.8.
		if (!isFinalStage){
			currentLevel = 0;
			//プレイヤーのスピードリセット
			GameObject.FindObjectOfType<PlayerGroupControl>().runSpeed = PLAYER_RUN_SPEED_DEFAULT;
		}
		
		SetStageTheme(currentTheme);
	}
	
	public void UpdateLevel(){
		if (player == null) return;
		
		// On each crossing, the speed comes from the current level before the level rises. The
		// first crossing gives 1.8, the second 2.2 and the third 2.6, and the next check is 20
		// units further on.
		if (player.transform.position.z > level_update_line){
			//Horizon移動距離増加
			GameObject.FindObjectOfType<PlayerGroupControl>().runSpeed = PLAYER_RUN_SPEED_DEFAULT + currentLevel * PLAYER_RUN_SPEED_RISE_RATE;
			currentLevel++;
			
			//次に更新する位置
			level_update_line = player.transform.position.z + HARD_LEVEL_LENGH;
			
		}
		
	}
	
	
	/// <summary>
	/// Sets the theme on every floor, and on the lights only once SetupGameMode has found them.
	/// Clearing isWaitingChangeTheme lets enemies spawn again.
	/// </summary>
	private void SetStageTheme(UmatobiDefines.STAGE_THEME theme){
		//床更新
		foreach (FloorControl floor in floorCtrls){
			floor.ChangeStageTheme(theme);
		}
		
		//光源更新
		if (directionalLight != null){
			directionalLight.intensity = THEME_DIRECTIONAL_LIGHT_INTENSITY[(int)currentTheme];
			spotLight.intensity = THEME_SPOT_LIGHT_INTENSITY[(int)currentTheme];
		}
		
		isWaitingChangeTheme = false;
	}
	
	/// <summary>
	/// Makes at most 20 random picks in the current theme's row. Only the first min(level*3+3, 9)
	/// slots are eligible, so level 0 draws only the row's first kind, level 1 adds the second, and
	/// level 2 or higher allows all three. Returns null if every pick hits an active enemy.
	/// </summary>
	private GameObject getNonActiveEnemyInstance(){
		for ( int i = 0; i < 20; i++ ) {

			int appearCount = Mathf.Min(currentLevel * 3 + 3, ENEMY_MAX_COUNT);
			
			//まだ出現していない奴を出す
			int selectIndex = UnityEngine.Random.Range(0, appearCount);
			
			GameObject enemy = enemyInstances[(int)currentTheme, selectIndex];
			if ( true == enemy.activeSelf ) {
				continue;
			}
			return enemy;
		}
		
		return null;
	}
	
	/// <summary>
	/// Makes up to 100 random picks across the 20 coins and returns null if every pick lands on an
	/// active coin.
	/// </summary>
	private GameObject getNonActiveCoinInstance(){
		for ( int i = 0; i < 100; i++ ) {
			int idx = UnityEngine.Random.Range( 0, COIN_COUNT );
			GameObject coin = coinInstances[idx];
			if ( true == coin.activeSelf ) {
				continue;
			}
			return coin;
		}
		
		return null;
	}
	
	/// <summary>
	/// リプレイ用
	/// </summary>
	public void Reset(){
		enemy_generate_line = 3f;
		isFinalStage = false;
		currentLevel = 0;
		appearCount = 0;
		isWaitingChangeTheme = false;
		stage_update_line = STAGE_LENGTH;
		level_update_line = HARD_LEVEL_LENGH;
		currentCoinAppearPosition = UmatobiDefines.APPEAR_POSITION_X.CENTER;
		currentTheme = UmatobiDefines.STAGE_THEME.GREEN;
		
		SetStageTheme(currentTheme);
		
		for (int i=0;i<3;i++){
			for (int j=0;j<ENEMY_MAX_COUNT;j++){
				EnemyControl ec = enemyInstances[i,j].GetComponent<EnemyControl>();
				Vector3 pos = ec.transform.position;
				// Moves the controller to z -10. SetEnemyPosition then carries its obstacle along,
				// but only while player is set.
				pos.z = -10f;
				ec.transform.position = pos;
				
				ec.SetEnemyPosition();
			}
		}
		
		for (int i=0;i<COIN_COUNT;i++){
			coinInstances[i].SetActive(false);
		}
		
		GameObject[] horses = GameObject.FindGameObjectsWithTag("Horse");  
		foreach(GameObject horse in horses){  
			Animator anime = horse.GetComponent<Animator>();
			if (anime != null){
				anime.SetBool("Run", false);
			}
		}
		GameObject.FindObjectOfType<PlayerGroupControl>().runSpeed = PLAYER_RUN_SPEED_DEFAULT;
	}
}
