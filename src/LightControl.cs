using UnityEngine;

public class LightControl : MonoBehaviour {

	private GameObject player; 	private PlayerControl playerCtrl;

	//プレイヤーからの座標
	public Vector3 offset;
	
	// Use this for initialization
	void Start () {
	
	}

	public void SetupGameMode(){
		// Needs a Player-tagged object; the z offset is captured here.
		player = GameObject.FindGameObjectWithTag("Player");
		playerCtrl = player.GetComponent<PlayerControl>();
		offset = transform.position - player.transform.position;
	}
	
	void Update () {
		// Follows only on z, from RUN up to but not including MISS.
		if (playerCtrl != null && playerCtrl.step >= PlayerControl.STEP.RUN && playerCtrl.step < PlayerControl.STEP.MISS){
			transform.position = new Vector3(transform.position.x, transform.position.y, player.transform.position.z + offset.z);
		}
	}
}
