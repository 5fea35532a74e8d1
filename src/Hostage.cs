using UnityEngine;

public class Hostage : MonoBehaviour {


	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
	
		// Looks up MainPlayer by name every frame; hostages stay unturned until the battle starts.
		if (GameObject.Find("MainPlayer").GetComponent<MainGameScript>()._isWarStarted)
		{
			this.transform.LookAt(Camera.main.transform);
		}


	}
}
