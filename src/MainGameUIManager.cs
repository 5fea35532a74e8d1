/*
 * Button handlers for the in-game pause menu. They pause and resume by setting Time.timeScale and
 * toggling pauseCanvas. The replay and home handlers first restart the music manager on its first
 * song, then load another scene.
 */
using UnityEngine;
using UnityEngine.UI;

public class MainGameUIManager : MonoBehaviour 
{
    public Canvas pauseCanvas;

    //event handlers
    public void pauseClicked()
    {
        // Show chartboost interstitial when the game is paused
        GameObject.Find("Chartboost").GetComponent<AdsCalling>().showChartboostInterstitial();
        GameObject.Find("Chartboost").GetComponent<AdsCalling>().loadChartboostInterstitial();

        GameObject.Find("SoundManager").GetComponent<SoundManager>().playSound();
        // Freezing timeScale stops scaled-time updates such as the mission timer. It matches the
        // Escape handling in MainGameScript.
        Time.timeScale = 0;
        pauseCanvas.gameObject.SetActive(true);
    }

    public void resumeClicked()
    {
        GameObject.Find("SoundManager").GetComponent<SoundManager>().playSound();
        // Restores normal speed. Without it, timers and movement stay frozen after the canvas
        // hides.
        Time.timeScale = 1;
        pauseCanvas.gameObject.SetActive(false);
    }

    public void replayClicked()
    {
        GameObject.Find("MusicManager").GetComponent<MusicManager>().GetComponent<AudioSource>().Stop();
        // Resets to song 0 and plays it, so the music starts from the first track.
        GameObject.Find("MusicManager").GetComponent<MusicManager>().currentSong = 0;
        GameObject.Find("MusicManager").GetComponent<MusicManager>().GetComponent<AudioSource>().clip = GameObject.Find("MusicManager").GetComponent<MusicManager>().songs[0];
        GameObject.Find("MusicManager").GetComponent<MusicManager>().GetComponent<AudioSource>().Play();
        GameObject.Find("SoundManager").GetComponent<SoundManager>().playSound();
        // Scene index 2 is loaded, and timeScale is left unchanged here.
        Application.LoadLevel(2);
    }

    public void homeClicked()
    {
        GameObject.Find("MusicManager").GetComponent<MusicManager>().GetComponent<AudioSource>().Stop();
        GameObject.Find("MusicManager").GetComponent<MusicManager>().currentSong = 0;
        GameObject.Find("MusicManager").GetComponent<MusicManager>().GetComponent<AudioSource>().clip = GameObject.Find("MusicManager").GetComponent<MusicManager>().songs[0];
        GameObject.Find("MusicManager").GetComponent<MusicManager>().GetComponent<AudioSource>().Play();
        GameObject.Find("SoundManager").GetComponent<SoundManager>().playSound();
        // The menu runs at normal speed; a replay gets it back from the loading screen.
        Time.timeScale = 1;
        Application.LoadLevel(0);
    }

}
