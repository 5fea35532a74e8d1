/*
 * Spawns one radar prefab copy at each tracked object's position whenever createRadarObjects is
 * called.
 */
using UnityEngine;
using System.Collections.Generic;

public class Radar : MonoBehaviour {

	public List<GameObject> trackedObjects;
	public GameObject radarPrefab;

		// Use this for initialization
		void Start () {
		
		}

	public void createRadarObjects(){
		foreach(GameObject t in trackedObjects){
			GameObject radarObj = (GameObject)Instantiate(radarPrefab, t.transform.position, Quaternion.identity);
			// Parenting makes the marker move with its tracked object.
			radarObj.transform.parent = t.transform;
		}
	}
	
}
