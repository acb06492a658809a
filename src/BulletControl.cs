/*
 * Moves the bullet forward along z until it is 7 units ahead of the player, and handles enemies
 * and coins differently depending on whether it is in coin-collecting mode.
 */
using UnityEngine;

public class BulletControl : MonoBehaviour {

	public PlayerControl player;
	public ParticleSystem particle;
	public bool isCollectCoin = false;
	float speed = 5;

	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		// With the player at z 10, the bullet is removed once it passes z 17.
		if(transform.position.z > player.transform.position.z + 7.0f){
			Destroy(gameObject);
		}else{
			Vector3 pos = transform.position;
			pos.z += speed * Time.deltaTime;
			transform.position = pos;
		}
	}

	void OnCollisionEnter(Collision other){
		OnCollisionStay(other);
	}

	void OnCollisionStay(Collision other){
		if(other.gameObject.tag == "Enemy"){
			if(!isCollectCoin){
				ParticleSystem temp = Instantiate(particle, transform.position,Quaternion.identity) as ParticleSystem;
				Destroy(temp.gameObject,1);
				// Deactivates the parent of the hit object, not the tagged object itself.
				other.gameObject.transform.parent.gameObject.SetActive(false);
			}
			Destroy(gameObject);
		}
	}

	void OnTriggerEnter(Collider other){
		if(other.gameObject.tag == "Coin" ){
			if(isCollectCoin){
				other.gameObject.GetComponent<CoinControl>().GetCoin();
			}else{
				other.gameObject.SetActive(false);
			}
		}
	}

	void OnTriggerStay(Collider other){
		// Repeats the enter handling on every frame the bullet overlaps a trigger.
		OnTriggerEnter(other);
	}
}
