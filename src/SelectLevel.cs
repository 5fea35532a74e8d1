/*
 * Shows the level-select screen, marks which level buttons are locked, and prepares a chosen level
 * before loading the gameplay scene. Progress is stored in PlayerPrefs under keys of the form
 * "levelNCleared". A value of 1 makes level N playable. On start, level 1 is forced open and
 * checkLocks swaps the locked sprite onto every button from the first level whose flag is not 1
 * onward. When a level button is clicked, levelClicked checks that level's flag. If it passes,
 * setPrefsForLevel writes the per-level tuning values to PlayerPrefs and saves them before scene 6
 * loads, so that scene can read them.
 */
using UnityEngine;
using UnityEngine.UI;

public class SelectLevel : MonoBehaviour {

    /// <summary>
    /// Sprite that checkLocks assigns to each button it treats as locked; it replaces whatever
    /// sprite the button already has.
    /// </summary>
    public Sprite lockedImage;
    /// <summary>
    /// One Image per level, matched by number; checkLocks only ever writes sprites for buttons 2
    /// through 15, so level1Button always keeps its own sprite.
    /// </summary>
    public Image level1Button;
    public Image level2Button;
    public Image level3Button;
    public Image level4Button;
    public Image level5Button;
    public Image level6Button;
    public Image level7Button;
    public Image level8Button;
    public Image level9Button;
    public Image level10Button;
    public Image level11Button;
    public Image level12Button;
    public Image level13Button;
    public Image level14Button;
    public Image level15Button;

	// Use this for initialization
	void Start () {
        // Rewrites level1Cleared to 1 on every entry so level 1 always passes the flag check in
        // levelClicked; saving right away keeps the flag even if the player leaves before picking
        // a level.
        PlayerPrefs.SetInt("level1Cleared", 1);
        PlayerPrefs.Save();
        // Locks are applied once per scene load, so a flag changed while this screen is open is
        // not shown until the scene loads again.
        checkLocks();
	}
	
	// Update is called once per frame
	void Update () {
		// Escape goes to the scene at build index 0, the same destination as backClicked, but
		// without playing the click sound.
		if(Input.GetKeyDown(KeyCode.Escape))
        {
            Application.LoadLevel(0);
        }
	}
    /// <summary>
    /// The flag key is built by string concatenation, so number 3 reads "level3Cleared"; no range
    /// check is made on number.
    /// </summary>
    public void levelClicked(int number)
    {
        // The sound plays before the lock check, so locked and unlocked clicks both give feedback;
        // this needs a GameObject named SoundManager carrying a SoundManager component, otherwise
        // Find returns null and the call throws.
        GameObject.Find("SoundManager").GetComponent<SoundManager>().playSound();

        // There are three outcomes: a missing key shows the locked dialog, a key set to 1 starts
        // the level, and a key present with any other value does nothing at all, with no dialog.
        if (PlayerPrefs.HasKey("level" + number + "Cleared"))
        {
            if (PlayerPrefs.GetInt("level" + number + "Cleared") == 1)
            {
                // currentLevel and the tuning values are saved before the scene switch so the
                // scene at index 6 can read them; loading first would leave it with the values
                // from an earlier pick.
                PlayerPrefs.SetInt("currentLevel", number);
                PlayerPrefs.Save();
                setPrefsForLevel(number);
                Application.LoadLevel(6);
            }
        }

        else
        {
            // The dialog callback ignores its result, so dismissing the dialog simply leaves the
            // player on this screen.
            DialogManager.Instance.ShowSubmitDialog("Locked", "This Level is Locked! Complete Previous Levels to Unlock this.", result =>
            {
            });
        }
    }

    /// <summary>
    /// Plays the click sound, then returns to the scene at build index 0; it depends on the same
    /// SoundManager object as levelClicked.
    /// </summary>
    public void backClicked()
    {
        GameObject.Find("SoundManager").GetComponent<SoundManager>().playSound();
        Application.LoadLevel(0);
    }

    /// <summary>
    /// A hard-coded table of four tuning values per level. A number outside 1..15 matches no branch
    /// and writes all zeros. Example: number 9 writes enemyHealthLoss 100, ourHealthLoss 3,
    /// bulletsAllowed 1 and enemiesToKill 1.
    /// </summary>
    private void setPrefsForLevel(int number)
    {
        // These zero defaults are what gets stored when number matches no branch, so change them
        // with care.
        float enemyHealthLoss = 0, ourHealthLoss = 0, enToKill = 0;
        int bulletsAllowed = 0;

        if (number == 1)
        {
            enemyHealthLoss = 50;
            ourHealthLoss = 0.5f;
            bulletsAllowed = 14;
            enToKill = 4;
        }
        else if (number == 2)
        {
            enemyHealthLoss = 50;
            ourHealthLoss = 0.75f;
            bulletsAllowed = 16;
            enToKill = 6;
        }
        else if (number == 3)
        {
            enemyHealthLoss = 50;
            ourHealthLoss = 0.9f;
            bulletsAllowed = 12;
            enToKill = 4;
        }
        else if (number == 4)
        {
            enemyHealthLoss = 25;
            ourHealthLoss = 1.2f;
            bulletsAllowed = 30;
            enToKill = 6;
        }
        else if (number == 5)
        {
            enemyHealthLoss = 25;
            ourHealthLoss = 1.6f;
            bulletsAllowed = 28;
            enToKill = 6;
        }
        else if (number == 6)
        {
            enemyHealthLoss = 25;
            ourHealthLoss = 1.9f;
            bulletsAllowed = 41;
            enToKill = 9;
        }
        else if (number == 7)
        {
            enemyHealthLoss = 50;
            ourHealthLoss = 2;
            bulletsAllowed = 15;
            enToKill = 6;
        }
        else if (number == 8)
        {
            enemyHealthLoss = 25;
            ourHealthLoss = 2.4f;
            bulletsAllowed = 26;
            enToKill = 6;
        }

        else if (number == 9)
        {
            enemyHealthLoss = 100;
            ourHealthLoss = 3f;
            bulletsAllowed = 1;
            enToKill = 1;
        }
        else if (number == 10)
        {
            enemyHealthLoss = 100;
            ourHealthLoss = 4f;
            bulletsAllowed = 2;
            enToKill = 2;
        }

        else if (number == 11)
        {
            enemyHealthLoss = 20;
            ourHealthLoss = 2f;
            bulletsAllowed = 35;
            enToKill = 6;
        }
        else if (number == 12)
        {
            enemyHealthLoss = 25;
            ourHealthLoss = 3f;
            bulletsAllowed = 28;
            enToKill = 6;
        }
        else if (number == 13)
        {
            enemyHealthLoss = 25;
            ourHealthLoss = 3.5f;
            bulletsAllowed = 40;
            enToKill = 9;
        }

        else if (number == 14)
        {
            enemyHealthLoss = 20;
            ourHealthLoss = 5f;
            bulletsAllowed = 35;
            enToKill = 6;
        }

        else if (number == 15)
        {
            enemyHealthLoss = 20;
            ourHealthLoss = 7f;
            bulletsAllowed = 30;
            enToKill = 5;
        }
        

        // Stored key names differ from the local names: enToKill is written as "enemiesToKill",
        // and as a float even though it holds a whole count, so readers must use GetFloat for it
        // and GetInt only for bulletsAllowed.
        PlayerPrefs.SetFloat("enemyHealthLoss", enemyHealthLoss);
        PlayerPrefs.SetFloat("ourHealthLoss", ourHealthLoss);
        PlayerPrefs.SetInt("bulletsAllowed", bulletsAllowed);
        PlayerPrefs.SetFloat("enemiesToKill", enToKill);
        // Flushes all four values to disk before levelClicked loads the next scene.
        PlayerPrefs.Save();
    }

    /// <summary>
    /// Walks the flags level2Cleared through level15Cleared in order. The first one not equal to 1
    /// locks that level and every later one, whatever the later flags say; a missing key reads as 0
    /// through the GetInt default. Example: flags 2, 3 and 4 are 1 and 5 is missing, so buttons 5
    /// to 15 get lockedImage and 1 to 4 keep their sprites. It only ever assigns lockedImage and
    /// never restores an unlocked sprite.
    /// </summary>
    private void checkLocks()
    {
        // Nesting depth matches the level number; each else branch locks from its own level up to
        // 15, so adding a level means adding a level and a button line in every branch.
        if (PlayerPrefs.GetInt("level2Cleared") == 1)
        {
            if (PlayerPrefs.GetInt("level3Cleared") == 1)
            {
                if (PlayerPrefs.GetInt("level4Cleared") == 1)
                {
                    if (PlayerPrefs.GetInt("level5Cleared") == 1)
                    {
                        if (PlayerPrefs.GetInt("level6Cleared") == 1)
                        {
                            if (PlayerPrefs.GetInt("level7Cleared") == 1)
                            {
                                // Reached only when levels 2 through 7 are all flagged 1.
                                if (PlayerPrefs.GetInt("level8Cleared") == 1)
                                {
                                    // 9
                                    if(PlayerPrefs.GetInt("level9Cleared") == 1)
                                    {
                                        // 10
                                        if (PlayerPrefs.GetInt("level10Cleared") == 1)
                                        {
                                            // 11
                                            if (PlayerPrefs.GetInt("level11Cleared") == 1)
                                            {
                                                // 12
                                                if (PlayerPrefs.GetInt("level12Cleared") == 1)
                                                {
                                                    // 13
                                                    if (PlayerPrefs.GetInt("level13Cleared") == 1)
                                                    {
                                                        // 14
                                                        if (PlayerPrefs.GetInt("level14Cleared") == 1)
                                                        {
                                                            // 15
                                                            if (PlayerPrefs.GetInt("level15Cleared") != 1)
                                                            {
                                                                // Innermost case: levels 2 to 14 are all open, so
                                                                // only level 15 can still be locked.
                                                                level15Button.sprite = lockedImage;
                                                            }
                                                        }
                                                        else
                                                        {
                                                            // Level 14 is not flagged, so it and level 15 are
                                                            // locked even if level15Cleared is 1.
                                                            level14Button.sprite = lockedImage;
                                                            level15Button.sprite = lockedImage;
                                                        }
                                                    }
                                                    else
                                                    {
                                                        level13Button.sprite = lockedImage;
                                                        level14Button.sprite = lockedImage;
                                                        level15Button.sprite = lockedImage;
                                                    }
                                                }
                                                else
                                                {
                                                    level12Button.sprite = lockedImage;
                                                    level13Button.sprite = lockedImage;
                                                    level14Button.sprite = lockedImage;
                                                    level15Button.sprite = lockedImage;
                                                }
                                            }
                                            else
                                            {
                                                level11Button.sprite = lockedImage;
                                                level12Button.sprite = lockedImage;
                                                level13Button.sprite = lockedImage;
                                                level14Button.sprite = lockedImage;
                                                level15Button.sprite = lockedImage;
                                            }
                                        }
                                        else
                                        {
                                            level10Button.sprite = lockedImage;
                                            level11Button.sprite = lockedImage;
                                            level12Button.sprite = lockedImage;
                                            level13Button.sprite = lockedImage;
                                            level14Button.sprite = lockedImage;
                                            level15Button.sprite = lockedImage;
                                        }
                                    }
                                    else
                                    {
                                        level9Button.sprite = lockedImage;
                                        level10Button.sprite = lockedImage;
                                        level11Button.sprite = lockedImage;
                                        level12Button.sprite = lockedImage;
                                        level13Button.sprite = lockedImage;
                                        level14Button.sprite = lockedImage;
                                        level15Button.sprite = lockedImage;
                                    }
                                }
                                else
                                {
                                    level8Button.sprite = lockedImage;
                                    level9Button.sprite = lockedImage;
                                    level10Button.sprite = lockedImage;
                                    level11Button.sprite = lockedImage;
                                    level12Button.sprite = lockedImage;
                                    level13Button.sprite = lockedImage;
                                    level14Button.sprite = lockedImage;
                                    level15Button.sprite = lockedImage;
                                }
                            }
                            else
                            {
                                level7Button.sprite = lockedImage;
                                level8Button.sprite = lockedImage;
                                level9Button.sprite = lockedImage;
                                level10Button.sprite = lockedImage;
                                level11Button.sprite = lockedImage;
                                level12Button.sprite = lockedImage;
                                level13Button.sprite = lockedImage;
                                level14Button.sprite = lockedImage;
                                level15Button.sprite = lockedImage;
                            }
                        }
                        else
                        {
                            level6Button.sprite = lockedImage;
                            level7Button.sprite = lockedImage;
                            level8Button.sprite = lockedImage;
                            level9Button.sprite = lockedImage;
                            level10Button.sprite = lockedImage;
                            level11Button.sprite = lockedImage;
                            level12Button.sprite = lockedImage;
                            level13Button.sprite = lockedImage;
                            level14Button.sprite = lockedImage;
                            level15Button.sprite = lockedImage;
                        }
                    }
                    else
                    {
                        level5Button.sprite = lockedImage;
                        level6Button.sprite = lockedImage;
                        level7Button.sprite = lockedImage;
                        level8Button.sprite = lockedImage;
                        level9Button.sprite = lockedImage;
                        level10Button.sprite = lockedImage;
                        level11Button.sprite = lockedImage;
                        level12Button.sprite = lockedImage;
                        level13Button.sprite = lockedImage;
                        level14Button.sprite = lockedImage;
                        level15Button.sprite = lockedImage;
                    }
                }
                else
                {
                    level4Button.sprite = lockedImage;
                    level5Button.sprite = lockedImage;
                    level6Button.sprite = lockedImage;
                    level7Button.sprite = lockedImage;
                    level8Button.sprite = lockedImage;
                    level9Button.sprite = lockedImage;
                    level10Button.sprite = lockedImage;
                    level11Button.sprite = lockedImage;
                    level12Button.sprite = lockedImage;
                    level13Button.sprite = lockedImage;
                    level14Button.sprite = lockedImage;
                    level15Button.sprite = lockedImage;
                }
            }
            else
            {
                level3Button.sprite = lockedImage;
                level4Button.sprite = lockedImage;
                level5Button.sprite = lockedImage;
                level6Button.sprite = lockedImage;
                level7Button.sprite = lockedImage;
                level8Button.sprite = lockedImage;
                level9Button.sprite = lockedImage;
                level10Button.sprite = lockedImage;
                level11Button.sprite = lockedImage;
                level12Button.sprite = lockedImage;
                level13Button.sprite = lockedImage;
                level14Button.sprite = lockedImage;
                level15Button.sprite = lockedImage;
            }
        }
        else
        {
            // Outermost case: level 2 is not flagged, so every button except level 1 is locked.
            level2Button.sprite = lockedImage;
            level3Button.sprite = lockedImage;
            level4Button.sprite = lockedImage;
            level5Button.sprite = lockedImage;
            level6Button.sprite = lockedImage;
            level7Button.sprite = lockedImage;
            level8Button.sprite = lockedImage;
            level9Button.sprite = lockedImage;
            level10Button.sprite = lockedImage;
            level11Button.sprite = lockedImage;
            level12Button.sprite = lockedImage;
            level13Button.sprite = lockedImage;
            level14Button.sprite = lockedImage;
            level15Button.sprite = lockedImage;
        }
    }
}
