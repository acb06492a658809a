/*
 * Slides the character-select camera one character slot sideways. MoveRight or MoveLeft sets a
 * target x one CHARACTER_DISTANCE away and raises isMoving. Update then steps x by MOVE_SPEED each
 * frame, snaps onto the target once within 0.02, and keeps the spotlight's x matched to the
 * camera.
 */
using UnityEngine;

public class CharacterSelectCameraControl : MonoBehaviour {
	public const float CHARACTER_DISTANCE = 0.5f;
	private const float MOVE_SPEED = 0.03f;
	
	public bool isMoving;
	public GameObject spotLightGO;
	
	private float nextPositionX;
	
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
		if (isMoving){
			
			if (Mathf.Abs(transform.position.x - nextPositionX) < 0.02f){
				transform.position = new Vector3(nextPositionX, transform.position.y, transform.position.z);
				isMoving = false;
			} else {
				float dis = nextPositionX-transform.position.x > 0 ? MOVE_SPEED : -MOVE_SPEED;
				transform.position = new Vector3(transform.position.x + dis, transform.position.y, transform.position.z);
			}
			
			spotLightGO.transform.position = new Vector3(transform.position.x, spotLightGO.transform.position.y, spotLightGO.transform.position.z);
		}
	}
	
	public void MoveRight(){
		// The target is relative to the current x, so a call during a move counts from wherever
		// the camera is now.
		nextPositionX = transform.position.x + CHARACTER_DISTANCE;
		isMoving = true;
	}
	
	public void MoveLeft(){
		nextPositionX = transform.position.x - CHARACTER_DISTANCE;
		isMoving = true;
	}
}
