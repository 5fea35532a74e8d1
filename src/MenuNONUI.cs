using UnityEngine;

public class MenuNONUI : MonoBehaviour {

	// Use this for initialization
	void Start () {
		// Show first, then load, so the next menu visit has a preloaded ad.
		GameObject.Find("Chartboost").GetComponent<AdsCalling>().showChartboostInterstitial();
		GameObject.Find("Chartboost").GetComponent<AdsCalling>().loadChartboostInterstitial();
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
