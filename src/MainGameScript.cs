/*
 * Runs one level of the shooting game. Awake reads the current level and its settings from
 * PlayerPrefs, turns on that level's path line and enemy group, places this object at the level's
 * start pose and registers the group's Enemy-tagged children with the Radar. Start picks the gun
 * from the stored weapon value and fills its clip with the level's bullet allowance. Each frame,
 * Update advances the mission timer, updates the ammo bar and lets nearby living soldiers hit the
 * player. Running out of health or ammo, or reaching the kill target, sets canPlayGame to false
 * and loads a result scene three seconds later.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class MainGameScript : MonoBehaviour
{
    public Canvas pauseCanvas;
    /// <summary>
    /// Cleared by missionCompleted and missionFailed; once false, Update skips the ammo and soldier
    /// checks, so a failure is triggered only once.
    /// </summary>
    public bool canPlayGame;
    public GameObject pathA, pathB, pathC, pathG, pathH;

    /// <summary>
    /// Gates the soldier proximity check in Update; warHasBeenStarted does not set it.
    /// </summary>
    public bool _isWarStarted;
    /// <summary>
    /// Its direct children are the soldiers checked each frame; one child named "Hostage" is
    /// skipped.
    /// </summary>
    public GameObject currentTroop;

    public Text enemiesKilledText;
    public Slider healthSlider;
    public Text healthText;
    public Image healthSliderFill;
    public Image flashImage;
    public Image headShotImage;
    public Text pauseTimeRemainingText;

    public Slider ammoSlider;
    public Image  ammoSliderFill;
    public Text ammoSliderText;

    /// <summary>
    /// Read nowhere in this class; the displayed time comes from missionTime instead.
    /// </summary>
    public float timeToCompleteLevel;
    /// <summary>
    /// Floats compared with == in enemyKilled. Whole-number targets work because kills rise by
    /// exactly 1.
    /// </summary>
    public float enemiesToKill;
    public float enemiesKilled;

    public float healthLossWhenEnemyHits;
    /// <summary>
    /// Treated as a percentage: gotFiredByEnemy divides by 100 for the slider.
    /// </summary>
    public float ourHealth;

    /// <summary>
    /// Loaded from "bulletsAllowed". It is both the starting clip and the divisor for the ammo bar.
    /// </summary>
    private int totalBulletsInScene;

    // different gun prefabs
    public GameObject sniperGun, pistolGun;

    //level groups
    public GameObject level1Group;
    public GameObject level2Group;
    public GameObject level3Group;
    public GameObject level4Group;
    public GameObject level5Group;
    public GameObject level6Group;
    public GameObject level7Group;
    public GameObject level8Group;
    public GameObject level9Group;
    public GameObject level10Group;
    public GameObject level11Group;
    public GameObject level12Group;
    public GameObject level13Group;
    public GameObject level14Group;
    public GameObject level15Group;


    //from UI_MANAGER
    private float missionTime;

    void Awake()
    {
        canPlayGame = true;
        // Expected to be 1 to 15. Each value picks one path line here and one group in
        // enableGroup.
        int theLevel = PlayerPrefs.GetInt("currentLevel");

        // Enable proper path lines
        if (theLevel == 4 || theLevel == 8 || theLevel == 9 || theLevel == 14)
        {
            pathA.SetActive(true);
        }
        else if (theLevel == 1 || theLevel == 6 || theLevel == 12 || theLevel == 15)
        {
            pathB.SetActive(true);
        }
        else if (theLevel == 2 || theLevel == 5 || theLevel == 11)
        {
            pathC.SetActive(true);
        }
        else if (theLevel == 7)
        {
            pathG.SetActive(true);
        }
        else if( theLevel == 3 || theLevel == 10 || theLevel == 13)
        {
            pathH.SetActive(true);
        }

        //Enable different groups for each level!
        enableGroup(theLevel);

        enemiesToKill = PlayerPrefs.GetFloat("enemiesToKill");

        // Counts up from zero in Update and is turned into mm:ss when the mission ends.
        missionTime = 0;

        healthLossWhenEnemyHits = PlayerPrefs.GetFloat("ourHealthLoss");

        totalBulletsInScene = PlayerPrefs.GetInt("bulletsAllowed");
    }

	void Start()
	{
        // Show chartboost interstitial when new level starts
        GameObject.Find("Chartboost").GetComponent<AdsCalling>().showChartboostInterstitial();
        GameObject.Find("Chartboost").GetComponent<AdsCalling>().loadChartboostInterstitial();

        // Weapon value 2 maps to gun slot 1 and the pistol; value 1 maps to slot 0 and the sniper.
        // Any other value selects no gun and leaves the clip unset.
        if (PlayerPrefs.GetFloat("currentWeapon") == 2)
        {
            GameObject.Find("MainPlayer").GetComponent<GunHanddle>().SwitchGun(1);
            pistolGun.GetComponent<Gun>().Clip = totalBulletsInScene;
        }
        else if (PlayerPrefs.GetFloat("currentWeapon") == 1)
        {
            GameObject.Find("MainPlayer").GetComponent<GunHanddle>().SwitchGun(0);
            sniperGun.GetComponent<Gun>().Clip = totalBulletsInScene;
        }

        GameObject.Find("MusicManager").GetComponent<MusicManager>().changeMusic();

        enemiesKilledText.text = "" + enemiesKilled + "/" + enemiesToKill + " ENEMIES";
        healthText.text = "HEALTH (" + ourHealth + " %)";

        // A duration of zero hides both overlays at once, so they start invisible without a fade.
        headShotImage.CrossFadeAlpha(0, 0, true);
        flashImage.CrossFadeAlpha(0, 0, true);
    }

    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            // Show chartboost interstitial when the game is paused
            GameObject.Find("Chartboost").GetComponent<AdsCalling>().showChartboostInterstitial();
            GameObject.Find("Chartboost").GetComponent<AdsCalling>().loadChartboostInterstitial();

            GameObject.Find("SoundManager").GetComponent<SoundManager>().playSound();
            // With timeScale at 0, Time.deltaTime becomes 0, so missionTime below stops growing
            // while paused.
            Time.timeScale = 0;
            pauseCanvas.gameObject.SetActive(true);
        }

        // This runs before the canPlayGame check. After the mission ends, the timer keeps running
        // through the three-second wait, and that wait is part of the saved time.
        missionTime += Time.deltaTime;
        pauseTimeRemainingText.text = "" + missionTime + " SECONDS";

        if (!canPlayGame)
            return;

        if (PlayerPrefs.GetFloat("currentWeapon") == 2)
        {
            // Fraction of the allowance left. For example, a clip of 4 with 10 allowed gives 0.4.
            ammoSlider.value = pistolGun.GetComponent<Gun>().Clip / (totalBulletsInScene * 1.0f);
            ammoSliderText.text = "AMMO (" + pistolGun.GetComponent<Gun>().Clip + ")";

            if (pistolGun.GetComponent<Gun>().Clip == 0)
            {
                PlayerPrefs.SetFloat("reasonWasAmmo", 1);
                PlayerPrefs.Save();
                // canPlayGame becomes false inside, so later frames return early and do not start
                // a second failure coroutine.
                missionFailed();
            }
        }
        else if (PlayerPrefs.GetFloat("currentWeapon") == 1)
        {
            ammoSlider.value = sniperGun.GetComponent<Gun>().Clip / (totalBulletsInScene * 1.0f);
            ammoSliderText.text = "AMMO (" + sniperGun.GetComponent<Gun>().Clip + ")";

            if (sniperGun.GetComponent<Gun>().Clip == 0)
            {
                PlayerPrefs.SetFloat("reasonWasAmmo", 1);
                PlayerPrefs.Save();
                missionFailed();
            }
        }

        // Thresholds: 0.4 is between 0.25 and 0.5, so it turns yellow, and 0.2 turns red. Exactly
        // 0.5 or 0.25 matches neither branch, so the colour stays as it was.
        if (ammoSlider.value < 0.5 && ammoSlider.value > 0.25)
        {
            ammoSliderFill.color = Color.yellow;
        }
        else if (ammoSlider.value < 0.25)
        {
            ammoSliderFill.color = Color.red;
        }

        // Lets see if player is near troop which has been fired.. if so.. let that soldier hit the player!
        if (_isWarStarted)
        {
            if (currentTroop != null)
            {
                foreach (Transform t in currentTroop.transform)
                {
                    // Distance from this object, the player, to each soldier. A soldier closer
                    // than 20 units may hit.
                    float playerDist = Vector3.Distance(transform.position, t.position);

                    if (t.gameObject.name != "Hostage")
                    {
                        if (playerDist < 20)
                        {
                            // Dead soldiers inside the radius keep whatever canHitPlayer they
                            // already had. Only living ones are switched on.
                            if (t.gameObject.GetComponent<Soldier>().isDead == false)
                            {
                                t.gameObject.GetComponent<Soldier>().canHitPlayer = true;
                            }
                        }
                        else
                        {
                            // Soldiers at 20 units or more lose the ability to hit, whether dead
                            // or alive.
                            t.gameObject.GetComponent<Soldier>().canHitPlayer = false;
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Only switches the music; the proximity check depends on _isWarStarted separately.
    /// </summary>
    public void warHasBeenStarted()
    {
        GameObject.Find("MusicManager").GetComponent<MusicManager>().changeMusic();
    }

    public void gotFiredByEnemy()
    {
        ourHealth = ourHealth - healthLossWhenEnemyHits;
        // For example, 100 health minus a loss of 25 gives 75 and a slider value of 0.75.
        healthSlider.value = ourHealth / 100;
        healthText.text = "HEALTH (" + ourHealth + " %)";

        flashImage.CrossFadeAlpha(1, 0.05f, true);

        // The fade-out starts once the fade-in is done, so the flash is only brief.
        Invoke("removeFlashImage", 0.05f);

        // Zero or below counts as death. The loss flag is saved before the failure coroutine
        // starts.
        if (ourHealth <= 0)
        {
            //player has died!
            PlayerPrefs.SetFloat("reasonWasHealth", 1);
            PlayerPrefs.Save();
            missionFailed();
        }

        // Same banding as the ammo bar: values between 0.13 and 0.4 are yellow, values below 0.13
        // are red, and the exact bounds leave the colour unchanged.
        if (healthSlider.value < 0.4 && healthSlider.value > 0.13)
        {
            healthSliderFill.color = Color.yellow;
        }
        else if (healthSlider.value < 0.13)
        {
            healthSliderFill.color = Color.red;
        }
    }

    void removeFlashImage()
    {       
        // Fades back out over one second. Because time scale is ignored, the fade still runs while
        // the game is paused.
        flashImage.CrossFadeAlpha(0, 1, true);
    }


    public void enemyKilled()
    {
        enemiesKilled += 1;
        enemiesKilledText.text = "" + enemiesKilled + "/" + enemiesToKill + " ENEMIES";
        // Completion triggers only when the count exactly equals the target. For example, the
        // fifth kill completes a target of 5.
        if (enemiesKilled == enemiesToKill)
        {
            missionCompleted();
        }
    }


    #region Mission STATUS

    void missionCompleted()
    {
        canPlayGame = false;
        // The three-second delay lets the last moments play out before the scene changes.
        StartCoroutine(finallyCompletedMission());
    }

    IEnumerator finallyCompletedMission()
    {
        yield return new WaitForSeconds(3f);
        // For example, 125.7 seconds gives minutes "02" and seconds "05", saved as "02:05".
        string minutes = Mathf.Floor(missionTime / 60).ToString("00");
        string seconds = Mathf.Floor(missionTime % 60).ToString("00");
        string final = minutes + ":" + seconds;
        PlayerPrefs.SetString("your_time", final);
        // Unlocks the next level. For example, currentLevel 3 writes "level4Cleared" = 1.
        PlayerPrefs.SetInt("level" + (PlayerPrefs.GetInt("currentLevel") + 1) + "Cleared", 1);
        PlayerPrefs.Save();
        GameObject.Find("MusicManager").GetComponent<MusicManager>().changeMusic();
        // Success loads scene index 4, and failure loads index 5.
        Application.LoadLevel(4);
    }

    public void missionFailed()
    {
        canPlayGame = false;
        StartCoroutine(finallyFailMission());
    }


    IEnumerator finallyFailMission()
    {
        yield return new WaitForSeconds(3f);

        string minutes = Mathf.Floor(missionTime / 60).ToString("00");
        string seconds = Mathf.Floor(missionTime % 60).ToString("00");
        string final = minutes + ":" + seconds;
        PlayerPrefs.SetString("your_time", final);
        PlayerPrefs.Save();
        GameObject.Find("MusicManager").GetComponent<MusicManager>().changeMusic();
        Application.LoadLevel(5);
    }

    #endregion


    public void headShot()
    {
        fadeinHeadshot();
        GameObject.Find("MainPlayer").GetComponent<AudioSource>().Play();
    }

    void fadeinHeadshot()
    {
        // CrossFadeAlpha(float, float, bool)
        headShotImage.CrossFadeAlpha(1, 0.65f, true);
        // The fade-out is scheduled 1 s after the 0.65 s fade-in starts, so the image stays fully
        // visible for about 0.35 s.
        Invoke("fadeoutHeadshot", 1f);
    }

    void fadeoutHeadshot()
    {
        headShotImage.CrossFadeAlpha(0, 0.65f, true);
    }


    void enableGroup(int curLevel)
    {
         // Stays null for any level outside 1 to 15. The loop below needs a group to have been
         // chosen.
         GameObject curGroup = null;
        if (curLevel == 1)
        {
            level1Group.SetActive(true);
            curGroup = level1Group;
            // Several levels share a start pose. Levels 1, 6, 12 and 15 all start here.
            transform.position = new Vector3(-209.1f, 4.7f, 112.9f);
            transform.rotation = Quaternion.Euler(0, 22.41f, 0);
        }
        else if (curLevel == 2)
        {
            level2Group.SetActive(true);
            curGroup = level2Group;
            transform.position = new Vector3(-137.6f, 17.04f, -88.6f);
            transform.rotation = Quaternion.Euler(0, 75.5f, 0);
        }
        else if (curLevel == 3)
        {
            level3Group.SetActive(true);
            curGroup = level3Group;
            transform.position = new Vector3(-97.1f, 18.5f, -2.2f);
            transform.rotation = Quaternion.Euler(0, 130.9f, 0);
        }
        else if (curLevel == 4)
        {
            level4Group.SetActive(true);
            curGroup = level4Group;
            transform.position = new Vector3(-43.9f, 4.8f, 113.2f);
            transform.rotation = Quaternion.Euler(0, 296.4f, 0);
        }
        else if (curLevel == 5)
        {
            level5Group.SetActive(true);
            curGroup = level5Group;
            transform.position = new Vector3(-137.6f, 17.04f, -88.6f);
            transform.rotation = Quaternion.Euler(0, 75.5f, 0);
        }
        else if (curLevel == 6)
        {
            level6Group.SetActive(true);
            curGroup = level6Group;
            transform.position = new Vector3(-209.1f, 4.7f, 112.9f);
            transform.rotation = Quaternion.Euler(0, 22.41f, 0);
        }
        else if (curLevel == 7)
        {
            level7Group.SetActive(true);
            curGroup = level7Group;
            transform.position = new Vector3(-87.2f, 17.3f, 100.3f);
            transform.rotation = Quaternion.Euler(0, 311.6f, 0);
        }
        else if (curLevel == 8)
        {
            level8Group.SetActive(true);
            curGroup = level8Group;
            transform.position = new Vector3(-43.9f, 4.8f, 113.2f);
            transform.rotation = Quaternion.Euler(0, 296.4f, 0);
        }
        else if (curLevel == 9)
        {
            level9Group.SetActive(true);
            curGroup = level9Group;
            transform.position = new Vector3(-43.9f, 4.8f, 113.2f);
            transform.rotation = Quaternion.Euler(0, 296.4f, 0);
        }
        else if (curLevel == 10)
        {
            level10Group.SetActive(true);
            curGroup = level10Group;
            transform.position = new Vector3(-97.1f, 18.5f, -2.2f);
            transform.rotation = Quaternion.Euler(0, 130.9f, 0);
        }
        else if (curLevel == 11)
        {
            level11Group.SetActive(true);
            curGroup = level11Group;
            transform.position = new Vector3(-137.6f, 17.04f, -88.6f);
            transform.rotation = Quaternion.Euler(0, 75.5f, 0);
        }
        else if (curLevel == 12)
        {
            level12Group.SetActive(true);
            curGroup = level12Group;
            transform.position = new Vector3(-209.1f, 4.7f, 112.9f);
            transform.rotation = Quaternion.Euler(0, 22.41f, 0);
        }
        else if (curLevel == 13)
        {
            level13Group.SetActive(true);
            curGroup = level13Group;
            transform.position = new Vector3(-97.1f, 18.5f, -2.2f);
            transform.rotation = Quaternion.Euler(0, 130.9f, 0);
        }
        else if (curLevel == 14)
        {
            level14Group.SetActive(true);
            curGroup = level14Group;
            transform.position = new Vector3(-43.9f, 4.8f, 113.2f);
            transform.rotation = Quaternion.Euler(0, 296.4f, 0);
        }
        else if (curLevel == 15)
        {
            level15Group.SetActive(true);
            curGroup = level15Group;
            transform.position = new Vector3(-209.1f, 4.7f, 112.9f);
            transform.rotation = Quaternion.Euler(0, 22.41f, 0);
        }

        // Only direct Enemy-tagged children are tracked. Untagged or nested objects do not appear
        // on the radar.
        foreach (Transform child in curGroup.transform)
        {
            if (child.tag == "Enemy")
            {          
                gameObject.GetComponent<Radar>().trackedObjects.Add(child.gameObject);
            }
        }

        // Runs after every enemy has been added, so the radar builds markers for the full list.
        gameObject.GetComponent<Radar>().createRadarObjects();
    }
}
