/*
 * Main menu handlers: Awake shows the AdMob ad, and each button plays the click sound before
 * loading scene 1, showing more apps, or opening the rate-us prompt.
 */
using UnityEngine;

public class Menu : MonoBehaviour
{
    void Awake()
    {
        // Call Admob Last!! 
        GameObject.Find("Chartboost").GetComponent<AdsCalling>().callAdmobOnTop();
    }

    public void playClicked()
    {
        GameObject.Find("SoundManager").GetComponent<SoundManager>().playSound();
        // Scene index 1 follows the menu at index 0.
        Application.LoadLevel(1);
    }

    public void moreGamesClicked()
    {
        GameObject.Find("SoundManager").GetComponent<SoundManager>().playSound();
        GameObject.Find("Chartboost").GetComponent<AdsCalling>().showChartboostMoreApps();
    }

    public void rateUsClicked()
    {
        GameObject.Find("SoundManager").GetComponent<SoundManager>().playSound();
        GameObject.Find("Chartboost").GetComponent<AdsCalling>().showRateUs();
    }

}
