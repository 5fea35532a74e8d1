// Stand-in for the game's bridge to the Chartboost and AdMob ad services and the store's rate
// prompt, which are not rebuilt here: each call prints what the service would show.
using UnityEngine;

public class AdsCalling : MonoBehaviour {

	public void showChartboostInterstitial(){
		Debug.Log("Chartboost: interstitial shown");
	}

	public void loadChartboostInterstitial(){
		Debug.Log("Chartboost: interstitial loaded");
	}

	public void callAdmobOnTop(){
		Debug.Log("AdMob: banner on top");
	}

	public void showChartboostMoreApps(){
		Debug.Log("Chartboost: more apps page shown");
	}

	public void showRateUs(){
		Debug.Log("Rate us: prompt shown");
	}
}
