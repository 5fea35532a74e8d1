using UnityEngine;
using System.Collections;

public class Soldier : MonoBehaviour {
	private GameObject player;
	public float healthLossPerShot;
	public float health;
	public bool canHitPlayer;
	private bool shotPending;
	public bool isDead;

	// Use this for initialization
	void Start () {
		isDead = false;
		shotPending = false;
		canHitPlayer = false;
		player = GameObject.Find("MainPlayer");
		healthLossPerShot = PlayerPrefs.GetFloat("enemyHealthLoss");
	}

	// Update is called once per frame
	void Update () {
		if(!player.GetComponent<MainGameScript>().canPlayGame){
			return;
		}

		if(player.GetComponent<MainGameScript>()._isWarStarted && !isDead){

			// rotate towards player
			transform.LookAt(player.transform);

			// shotPending allows only one pending shot. fireOnEnemy clears it, so the next 1–4
			// second delay starts only after the previous shot lands.
			if(canHitPlayer && !shotPending){
				shotPending = true;
				Invoke("fireOnEnemy", Random.Range(1.0f,4.0f));
			}
		}
	}

	void fireOnEnemy(){
		player.GetComponent<MainGameScript>().gotFiredByEnemy();
		shotPending = false;
	}

	public void shotOnBody(){
		health -= healthLossPerShot;
		if(health <= 0){
			player.GetComponent<MainGameScript>().enemyKilled();
			die();
		}
	}

	public void die(){
		gameObject.tag = "DEAD_BODY";
		canHitPlayer = false;
		CancelInvoke("fireOnEnemy");
		isDead = true;
		GetComponent<AudioSource>().Play();
		// Integer Random.Range excludes the maximum, so d is 1, 2 or 3, and the back death plays
		// about one time in three.
		float d = Random.Range(1,4);
		if(d > 2){
			GetComponent<Animation>().CrossFade("Dying_on_back");
		}else{
			GetComponent<Animation>().CrossFade("Dying_on_belt");
		}
		StartCoroutine(removeGameObject());
	}

	IEnumerator removeGameObject(){
		// The body stays for three seconds so the death animation can play.
		yield return new WaitForSeconds(3.0f);
		Destroy(gameObject);
	}
}
