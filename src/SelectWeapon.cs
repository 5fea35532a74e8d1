/*
 * Handles the weapon-choice screen and its links to store pages. A sniper or pistol click saves a
 * numeric currentWeapon value and loads scene 7. moreGameClicked passes a number to
 * gameWasAndroid, which builds a store details URL from a fixed package-id table and opens it.
 */
using UnityEngine;
using UnityEngine.UI;

public class SelectWeapon : MonoBehaviour {
    
    public Sprite iOSGameImage;
    public Image secondGameButton;

	// Use this for initialization
	void Start () {
	
	}

    public void backClicked()
    {
        // Plays the click sound, then loads the scene at build index 1.
        GameObject.Find("SoundManager").GetComponent<SoundManager>().playSound();
        Application.LoadLevel(1);
    }

    public void sniperClicked()
    {
        GameObject.Find("SoundManager").GetComponent<SoundManager>().playSound();
        // Weapon is stored as a float, 1 for sniper and 2 for pistol, and saved before scene 7
        // loads, so that scene must read it with GetFloat.
        PlayerPrefs.SetFloat("currentWeapon", 1);
        PlayerPrefs.Save();
        Application.LoadLevel(7);
    }

    public void pistolClicked()
    {
        GameObject.Find("SoundManager").GetComponent<SoundManager>().playSound();
        PlayerPrefs.SetFloat("currentWeapon", 2);
        PlayerPrefs.Save();
        Application.LoadLevel(7);
    }

    public void moreGameClicked(int gameNumber)
    {
        // Always routes to the Android store link; the number is passed on unchanged.
        gameWasAndroid(gameNumber);
    }

    /// <summary>
    /// Numbers 1 to 6 pick a package id; any other number keeps "game_id", and the resulting URL is
    /// still opened.
    /// </summary>
    private void gameWasAndroid(int number)
    {
        string appToView = "game_id";

        if (number == 1)
            appToView = "com.examplestudio.assault.shooter.sniper";
        else if (number == 2)
            appToView = "com.examplestudio.tiger.sniper.shooter";
        else if (number == 3)
            appToView = "com.samplestudio.DinoSniper";
        else if (number == 4)
            appToView = "com.examplestudio.jungle.sniper.shooter";
        else if (number == 5)
            appToView = "com.examplestudio.old.city.hidden.objects";
        else if (number == 6)
            appToView = "com.examplestudio.safari.jungle.hidden.objects";

        Application.OpenURL("https://play.google.com/store/apps/details?id=" + appToView);
    }

    /// <summary>
    /// Same number-to-id mapping as gameWasAndroid, but it builds an itms-apps App Store link;
    /// numbers outside 1 to 6 again keep "game_id".
    /// </summary>
    private void gameWasIOS(int number)
    {

        string appToView = "game_id";

        if (number == 1)
            appToView = "IOS_APP_ID_1";
        else if (number == 2)
            appToView = "IOS_APP_ID_2";
        else if (number == 3)
            appToView = "IOS_APP_ID_3";
        else if (number == 4)
            appToView = "IOS_APP_ID_4";
        else if (number == 5)
            appToView = "IOS_APP_ID_5";
        else if (number == 6)
            appToView = "IOS_APP_ID_6";



        Application.OpenURL("itms-apps://itunes.apple.com/app/id" + appToView);
    }
}
