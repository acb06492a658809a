/*
 * Drives one pooled obstacle. Init instantiates the prefab for an index and picks its speed, and
 * SetEnemyPosition copies this controller's position onto that instance. Once the player reaches
 * RUN, Update moves the instance toward the player along z each frame, with sideways moves for
 * some indices. It deactivates the controller when the instance is 2 units behind the player.
 */
using UnityEngine;

public class EnemyControl : MonoBehaviour {
	
	private const float RUN_SPEED_DEFAULT = 1.0f;
	
	public GameObject[] EnemyPrefabs;
	public PlayerControl player;
	public int enemyIndex;
	
	private GameObject enemyInstance;
	private float runSpeed;
	private bool isChangeLine;
	private float appearTimer;
	private float initTime;
	
	// Use this for initialization
	void Start () {
		
	}
	
	public void Init(int index) {
		enemyIndex = index;
		enemyInstance = Instantiate(EnemyPrefabs[index]) as GameObject;
		transform.position = enemyInstance.transform.position;
		
		// Indices 4 and 7 move at half speed and 5 and 8 at double; every other index moves at 1
		// unit per second.
		if (index == 7) {
			runSpeed = 0.5f;
		} else if (index == 4) {
			runSpeed = 0.5f;
		} else if (index == 5) {
			runSpeed = 2.0f;
		}
		else if (index == 8) {
			runSpeed = 2.0f;
		}
		else
			runSpeed = RUN_SPEED_DEFAULT;
		
	}
	
	public void ResetStatus(){
		isChangeLine = false;
		appearTimer = 0;
	}
	
	public void SetEnemyPosition(){
		if (player != null) {
			enemyInstance.transform.position = transform.position;
			
			if (enemyIndex == 2){
				if (player.transform.position.x < -0.2f) {
					// This phase sets where the sine weave starts. At timer 0, x is
					// 0.4*sin(phase): π/2 starts at x 0.4, 3π/2 at -0.4, and π at 0.
					initTime = 0.5f * Mathf.PI;
				} else if (player.transform.position.x > 0.2f) {
					initTime = 1.5f * Mathf.PI;
				} else 
					initTime = Mathf.PI;
			}
		}
	}
	
	// Update is called once per frame
	void Update () {
		if (player == null || player.step < PlayerControl.STEP.RUN)
			return;
		
		try{
			if (enemyInstance.transform.position.z < player.transform.position.z - 2) {
					gameObject.SetActive(false);
				return;
			}
			
			float addZ = runSpeed * Time.deltaTime;
			
			appearTimer += Time.deltaTime;
			
			Vector3 enemyPos = enemyInstance.transform.position;
			enemyPos.z -= addZ;
			
			if (enemyIndex == 2) {
				enemyPos.x = 0.4f * Mathf.Sin(3.0f * appearTimer + initTime);
			} else if (enemyIndex == 5) {
				if (appearTimer > 0.6f && appearTimer < 1.8f) {
					// Between 0.6 and 1.8 seconds this gives back 90% of the step, so the obstacle
					// crawls at a tenth of its speed.
					enemyPos.z += addZ * 0.9f;
				}
			} else if (enemyIndex == 7) {
				// Fires once, when the obstacle first comes within 4 units ahead of the player,
				// and snaps it into the player's lane.
				if (!isChangeLine && enemyInstance.transform.position.z < player.transform.position.z + 4) {
					float way;
					if (player.transform.position.x < -0.2f) {
						way = -1;
					} else if (player.transform.position.x > 0.2f) {
						way = 1;
					} else
						way = 0;
					enemyPos.x = 0.4f * way;
					isChangeLine = true;
				}
			}
			enemyInstance.transform.position = enemyPos;
			
		}
		catch(System.Exception ex){
			Debug.Log("index = " + enemyIndex);
			Debug.Log(ex.ToString());
		}
	}
}
