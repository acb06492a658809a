/*
 * A pickup coin. When it touches an object tagged Player, it spawns a particle effect that is
 * destroyed after one second, adds 1 to the Score, and deactivates itself so the coin pool can
 * reuse it. A coin 5 units behind the player on z is deactivated without scoring.
 */
using UnityEngine;

public class CoinControl : MonoBehaviour {
	
	public PlayerControl player;
	public ParticleSystem particle;
	
	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		if (player == null) return;
		
		if (transform.position.z < player.transform.position.z - 5){
			gameObject.SetActive(false);
			return;
		}
	}
	
	void OnCollisionEnter(Collision other){
		OnCollisionStay(other);
	}
	
	void OnCollisionStay(Collision other){
	}
	
	void OnTriggerEnter(Collider other){
		OnTriggerStay(other);		
	}
	
	void OnTriggerStay(Collider other){
		if(other.gameObject.tag == "Player"){
			GetCoin();
		}
	}
	
	public void GetCoin(){
		//エフェクト
		ParticleSystem px = Instantiate(particle,this.transform.position,Quaternion.identity) as ParticleSystem;
		Destroy(px.gameObject, 1.0f);
		
		FindObjectOfType<Score>().AddScore(1);
		gameObject.SetActive(false);
	}
}
