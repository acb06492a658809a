using UnityEngine;

public class CameraControl : MonoBehaviour {
	private GameObject player; 	private PlayerControl playerCtrl;
	//初期座標
	private Vector3 initPosition;
	//プレイヤーからの座標
	public Vector3 offset;
	
	// Use this for initialization
	void Start () {
		//初期値の設定
		initPosition = transform.position;
	}


	public void SetupGameMode(GameObject playerGO){
		///カメラの位置をリセット
		transform.position = initPosition;

		//ゲームモード毎にカメラの位置を調整
		player = playerGO;
		playerCtrl = player.GetComponent<PlayerControl>();
		// The offset is taken after resetting to initPosition, so each setup measures from the
		// same starting point.
		offset = transform.position - player.transform.position;
	}

	/// <summary>
	/// リプレイ時にカメラの位置をリセット
	/// </summary>
	public void Reset(){
		transform.position = initPosition;
	}
	
	// Update is called once per frame
	void Update () {

		// Follows only on z, and only from RUN up to but not including MISS.
		if (playerCtrl != null && playerCtrl.step < PlayerControl.STEP.MISS  && playerCtrl.step >= PlayerControl.STEP.RUN){
			transform.position = new Vector3(transform.position.x, transform.position.y, player.transform.position.z + offset.z);
		}
	}
}
