/*
 * A floor tile that leapfrogs forward and reskins itself per theme. Once the player passes the
 * tile's z by more than half of WIDTH*MODEL_NUM, the tile moves ahead by that whole span.
 * ChangeStageTheme swaps its material and shows its child objects only for VOLCANO.
 */
using UnityEngine;

public class FloorControl : MonoBehaviour {
	public static float WIDTH = 10;
	public static int MODEL_NUM = 3;
	
	public Material[] materials;
	public GameObject[] particleObj;
	
	private GameObject player;

	// Use this for initialization
	void Start () {
		
	}
	
	public void SetupGameMode(GameObject playerGO){
		player = playerGO;
	}
	
	// Update is called once per frame
	void Update () {
		if (player != null){
			float distance = WIDTH * MODEL_NUM;
			
			Vector3 pos = this.transform.position;
			Vector3 playerPos = player.transform.position;

			// With WIDTH 10 and MODEL_NUM 3 the span is 30, so a tile at z 0 jumps to z 30 once
			// the player passes z 15.
			if ((pos.z + distance/2) < playerPos.z) {
				pos.z += distance;
				transform.position = pos;
			}
		}
	}
	
	public void ChangeStageTheme(UmatobiDefines.STAGE_THEME theme){
		switch (theme){
		case UmatobiDefines.STAGE_THEME.GREEN:
			GetComponent<Renderer>().material = materials[0];
			break;
		case UmatobiDefines.STAGE_THEME.SEA:
			GetComponent<Renderer>().material = materials[1];
			break;
		case UmatobiDefines.STAGE_THEME.VOLCANO:
			GetComponent<Renderer>().material = materials[2];
			break;
		}
		
		bool isSetActive = false;
		if (theme == UmatobiDefines.STAGE_THEME.VOLCANO){
			isSetActive = true;
		} else
			isSetActive = false;
		
		foreach (Transform child in transform){
			child.gameObject.SetActive(isSetActive);
		}
	}
}
