/*
 * Drives the game through its scenes: tests load levels with Application.LoadLevel, let time pass
 * with Scenes.Run and call button handlers directly, then check printed lines, PlayerPrefs and
 * object state. The constructor sends console output into a buffer and Dispose restores it, and
 * Printed empties that buffer so each check sees only the lines written since the previous call.
 * Each test begins from Scenes.NewGame. Because engine state is static, tests run one at a time.
 * StartMission is the shared route into a mission for the gameplay tests.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The engine's state is static.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each job of the game, played through the scenes that the example builds and run by the
/// stand-in engine's frames.
/// </summary>
public class GameTests : IDisposable
{
    /// <summary>
    /// Collects everything written to the console during a test; Printed reads and clears it.
    /// </summary>
    readonly StringWriter output = new StringWriter();
    readonly TextWriter console = Console.Out;

    public GameTests()
    {
        // Output is redirected before the game is reset, so anything printed from here on is
        // captured.
        Console.SetOut(output);
        // xUnit creates a new instance of the class for each test, so every test starts from a
        // freshly reset game.
        Scenes.NewGame();
    }

    public void Dispose()
    {
        // xUnit calls Dispose after each test, even a failing one, so the real console is always
        // restored.
        Console.SetOut(console);
    }

    string[] Printed()
    {
        // RemoveEmptyEntries drops the empty piece after the final newline, so three printed lines
        // give a three-element array.
        string[] lines = output.ToString().Split('\n', StringSplitOptions.RemoveEmptyEntries);
        // Clearing the buffer makes the next call return only newer lines, so a bare call to
        // Printed() discards earlier output.
        output.GetStringBuilder().Clear();
        return lines;
    }

    // The player's way into a mission: menu, level select, weapon select, loading.
    static MainGameScript StartMission(int level, bool pistol)
    {
        // Traced route: menu scene 0, then level select 1. Clicking a level opens weapon select 6,
        // and picking a gun opens loading 7, which moves on to mission scene 3.
        Scenes.Run(0.1f);
        Application.LoadLevel(1);
        Scenes.Run(0.1f);
        // Level numbers start at 1: levelClicked(1) stores currentLevel 1.
        Scenes.Get<SelectLevel>("LevelSelect").levelClicked(level);
        Scenes.Run(0.1f);
        if (pistol)
        {
            Scenes.Get<SelectWeapon>("WeaponSelect").pistolClicked();
        }
        else
        {
            Scenes.Get<SelectWeapon>("WeaponSelect").sniperClicked();
        }
        // The loading test shows 0.1 s is enough for scene 7 to open scene 3, so the extra time
        // lets the mission scene run before MainPlayer is fetched.
        Scenes.Run(0.2f);
        return Scenes.Get<MainGameScript>("MainPlayer");
    }

    [Fact]
    public void MenuAsksForItsAdsAndItsButtonsClickAndAct()
    {
        Scenes.Run(0.1f);
        // The four lines are compared element by element, so they must appear in exactly this
        // order.
        Assert.Equal(new[] { "-- scene 0 loaded", "AdMob: banner on top", "Chartboost: interstitial shown", "Chartboost: interstitial loaded" }, Printed());

        Menu menu = Scenes.Get<Menu>("Menu");
        menu.moreGamesClicked();
        // The button plays the click sound on the SoundManager's AudioSource.
        Assert.True(Scenes.Get<AudioSource>("SoundManager").isPlaying);
        menu.rateUsClicked();
        Assert.Equal(new[] { "Chartboost: more apps page shown", "Rate us: prompt shown" }, Printed());
        menu.playClicked();
        // Play opens scene 1, the level select.
        Assert.Equal(1, Application.loadedLevel);
    }

    [Fact]
    public void LevelSelectOpensAnUnlockedLevelAndRefusesALockedOne()
    {
        Application.LoadLevel(1);
        Scenes.Run(0.1f);
        SelectLevel select = Scenes.Get<SelectLevel>("LevelSelect");
        // In a new game only Level 1 shows its own sprite. Locked buttons all hold the one shared
        // lockedImage, so they are checked by reference.
        Assert.Equal("Level 1", Scenes.Get<Image>("Level1Button").sprite.name);
        Assert.Same(Scenes.lockedImage, Scenes.Get<Image>("Level2Button").sprite);
        Assert.Same(Scenes.lockedImage, Scenes.Get<Image>("Level15Button").sprite);
        // Empties the buffer so the next check sees only the dialog text.
        Printed();

        // A locked level opens a dialog and leaves the player in scene 1.
        select.levelClicked(2);
        Assert.Contains("Dialog: Locked - This Level is Locked! Complete Previous Levels to Unlock this.", Printed());
        Assert.Equal(1, Application.loadedLevel);

        AudioSource click = Scenes.Get<AudioSource>("SoundManager");
        select.levelClicked(1);
        Assert.True(click.isPlaying);
        // An open level writes its settings to PlayerPrefs for the mission to read. For level 1
        // these are 4 enemies, 14 bullets, 50 damage per shot and 0.5 health lost per enemy hit,
        // the same values the mission tests check.
        Assert.Equal(1, PlayerPrefs.GetInt("currentLevel"));
        Assert.Equal(50, PlayerPrefs.GetFloat("enemyHealthLoss"));
        Assert.Equal(0.5f, PlayerPrefs.GetFloat("ourHealthLoss"));
        Assert.Equal(14, PlayerPrefs.GetInt("bulletsAllowed"));
        Assert.Equal(4, PlayerPrefs.GetFloat("enemiesToKill"));
        Assert.Equal(6, Application.loadedLevel);
    }

    [Fact]
    public void LocksStartAtTheFirstLevelNotCleared()
    {
        // The key levelNCleared unlocks level N, and unlocking stops at the first gap. Keys 2 to 4
        // are set and key 5 is missing, so buttons 5 and 6 stay locked even though level6Cleared
        // is set.
        PlayerPrefs.SetInt("level2Cleared", 1);
        PlayerPrefs.SetInt("level3Cleared", 1);
        PlayerPrefs.SetInt("level4Cleared", 1);
        PlayerPrefs.SetInt("level6Cleared", 1);
        Application.LoadLevel(1);
        Scenes.Run(0.1f);

        Assert.Equal("Level 4", Scenes.Get<Image>("Level4Button").sprite.name);
        Assert.Same(Scenes.lockedImage, Scenes.Get<Image>("Level5Button").sprite);
        Assert.Same(Scenes.lockedImage, Scenes.Get<Image>("Level6Button").sprite);
    }

    [Fact]
    public void BackAndEscapeLeaveTheLevelSelectForTheMenu()
    {
        Application.LoadLevel(1);
        Scenes.Run(0.1f);
        Scenes.Get<SelectLevel>("LevelSelect").backClicked();
        Assert.Equal(0, Application.loadedLevel);

        Application.LoadLevel(1);
        Scenes.Run(0.1f);
        // The key press is read on the next frame, which is why time is run before the check.
        Engine.PressKey(KeyCode.Escape);
        Scenes.Run(0.1f);
        Assert.Equal(0, Application.loadedLevel);
    }

    [Fact]
    public void WeaponSelectSavesTheGunAndOpensStorePages()
    {
        Application.LoadLevel(6);
        Scenes.Run(0.1f);
        Scenes.Get<SelectWeapon>("WeaponSelect").sniperClicked();
        // The sniper is saved as 1 and the pistol as 2, and both open loading scene 7.
        Assert.Equal(1, PlayerPrefs.GetFloat("currentWeapon"));
        Assert.Equal(7, Application.loadedLevel);

        Application.LoadLevel(6);
        Scenes.Run(0.1f);
        Scenes.Get<SelectWeapon>("WeaponSelect").pistolClicked();
        Assert.Equal(2, PlayerPrefs.GetFloat("currentWeapon"));
        Assert.Equal(7, Application.loadedLevel);

        Application.LoadLevel(6);
        Scenes.Run(0.1f);
        SelectWeapon select = Scenes.Get<SelectWeapon>("WeaponSelect");
        Printed();
        // Each index opens a different store page, and each call prints one OpenURL line.
        select.moreGameClicked(3);
        select.moreGameClicked(7);
        Assert.Equal(new[] { "OpenURL: https://play.google.com/store/apps/details?id=com.samplestudio.DinoSniper", "OpenURL: https://play.google.com/store/apps/details?id=game_id" }, Printed());
        select.backClicked();
        Assert.Equal(1, Application.loadedLevel);
    }

    [Fact]
    public void LoadingShowsATipAndOpensTheMissionAtNormalSpeed()
    {
        Application.LoadLevel(7);
        // Building the scene before any time runs lets the tip image be fetched. Time.timeScale is
        // then set to 0 to show that loading brings it back to 1.
        Scenes.Build();
        Image tip = Scenes.Get<Image>("QuickTip");
        Time.timeScale = 0;
        Scenes.Run(0.1f);

        // Enumerable.Range(1, 10) makes "Tip 1" to "Tip 10", so any one of the ten tips passes.
        Assert.Contains(tip.sprite.name, Enumerable.Range(1, 10).Select(n => "Tip " + n));
        Assert.Equal(1, Time.timeScale);
        Assert.Equal(3, Application.loadedLevel);
    }

    [Fact]
    public void MissionIsSetUpForTheSavedLevelAndGun()
    {
        MainGameScript game = StartMission(1, false);

        // Level 1 uses pathB and level1Group and puts the player at a fixed position and yaw.
        Assert.True(game.pathB.activeSelf);
        Assert.False(game.pathA.activeSelf);
        Assert.True(game.level1Group.activeSelf);
        Assert.False(game.level2Group.activeSelf);
        Assert.Equal(new Vector3(-209.1f, 4.7f, 112.9f), game.transform.position);
        Assert.Equal(Quaternion.Euler(0, 22.41f, 0), game.transform.rotation);
        Assert.Equal(4, game.enemiesToKill);
        Assert.Equal(0.5f, game.healthLossWhenEnemyHits);
        foreach (Transform child in game.level1Group.transform)
        {
            // Cast<Transform> lists a child's own children. Exactly the children tagged Enemy get
            // a radar marker clone.
            Assert.Equal(child.tag == "Enemy", child.Cast<Transform>().Any(t => t.gameObject.name == "RadarMarker(Clone)"));
        }
        // The radar tracks 9 objects at level 1.
        Assert.Equal(9, game.GetComponent<Radar>().trackedObjects.Count);
        Assert.Contains("Chartboost: interstitial shown", Printed());
        Assert.True(game.sniperGun.activeSelf);
        Assert.False(game.pistolGun.activeSelf);
        Assert.Equal(14, game.sniperGun.GetComponent<Gun>().Clip);
        // Song 1 plays at mission start, and the first shot moves it to song 2.
        Assert.Equal(1, Scenes.Get<MusicManager>("MusicManager").currentSong);
        Assert.Equal("0/4 ENEMIES", game.enemiesKilledText.text);
        Assert.Equal("HEALTH (100 %)", game.healthText.text);
    }

    [Fact]
    public void OnceTheWarStartsSoldiersInRangeTurnAndFire()
    {
        MainGameScript game = StartMission(1, false);
        Soldier near = Scenes.Get<Soldier>("Soldier1");
        Soldier far = Scenes.Get<Soldier>("Soldier2");
        Hostage hostage = Scenes.Get<Hostage>("Hostage");
        // Soldier1 is moved 10 units along +z from the player, in range. Soldier2 is left where it
        // is and stays out of range.
        near.transform.position = game.transform.position + new Vector3(0, 0, 10);
        // With no shot fired yet, 4.5 s pass without the player losing any health.
        Scenes.Run(4.5f);
        Assert.Equal(100, game.ourHealth);

        // A miss (null target) starts the fight: level1Group becomes the current troop.
        Scenes.Fire(null, false);
        Assert.Same(game.level1Group, game.currentTroop);
        Assert.Equal(2, Scenes.Get<MusicManager>("MusicManager").currentSong);
        Scenes.Run(4.5f);

        Assert.True(game.ourHealth < 100);
        Assert.Equal("HEALTH (" + game.ourHealth + " %)", game.healthText.text);
        // The slider shows health divided by 100, e.g. 99.5 gives 0.995.
        Assert.Equal(game.ourHealth / 100, game.healthSlider.value);
        Assert.False(far.canHitPlayer);
        // Soldier1 stands at +z from the player, so turning to face the player gives a yaw of 180,
        // checked to 3 decimal places.
        Assert.Equal(180, near.transform.rotation.eulerAngles.y, 3);
        Assert.Equal(Math.Atan2(-209.1, 112.9) * 180 / Math.PI, hostage.transform.rotation.eulerAngles.y, 3);

        // A soldier killed while his shot is on its way fires no more.
        Scenes.Fire(near, false);
        // Two body shots kill: one shot takes 50 of the soldier's health.
        Scenes.Fire(near, false);
        Soldier next = Scenes.Get<Soldier>("Soldier3");
        next.transform.position = near.transform.position;
        Scenes.Run(1.1f);
        Scenes.Fire(next, false);
        Scenes.Fire(next, false);
        // Any health lost after this point would come from a shot fired by a dead soldier.
        float health = game.ourHealth;
        Scenes.Run(4);
        Assert.Equal(health, game.ourHealth);
    }

    [Fact]
    public void HitsColourTheHealthBarAndNoHealthLosesTheMission()
    {
        MainGameScript game = StartMission(1, false);
        // At level 1 each enemy hit costs 0.5, so 30 drops to 29.5. The red flash starts at full
        // alpha.
        game.ourHealth = 30;
        game.gotFiredByEnemy();
        Assert.Equal("HEALTH (29.5 %)", game.healthText.text);
        Assert.Equal(1, game.flashImage.alpha);
        // The flash fades out within 0.1 s. At 29.5 the bar is yellow; the next hit drops 10 to
        // 9.5 and turns it red while the mission goes on.
        Scenes.Run(0.1f);
        Assert.Equal(0, game.flashImage.alpha);
        Assert.Equal(Color.yellow, game.healthSliderFill.color);
        game.ourHealth = 10;
        game.gotFiredByEnemy();
        Assert.Equal(Color.red, game.healthSliderFill.color);
        Assert.Equal(3, Application.loadedLevel);

        // 0.5 minus 0.5 leaves no health, so the mission is lost and the reason is saved.
        game.ourHealth = 0.5f;
        game.gotFiredByEnemy();
        Assert.Equal(1, PlayerPrefs.GetFloat("reasonWasHealth"));
        // The scene change comes between 2.8 and 3.1 s after the loss, leading to scene 5. The
        // time played is saved as mm:ss.
        Scenes.Run(2.8f);
        Assert.Equal(3, Application.loadedLevel);
        Scenes.Run(0.3f);
        Assert.Equal(5, Application.loadedLevel);
        Assert.Matches(@"^\d\d:\d\d$", PlayerPrefs.GetString("your_time"));
    }

    [Fact]
    public void ShotsKillSoldiersAndTheTargetKillWinsAndUnlocksTheNextLevel()
    {
        MainGameScript game = StartMission(1, false);
        Soldier first = Scenes.Get<Soldier>("Soldier1");
        Scenes.Fire(first, false);
        // The first shot halves the soldier's health, and only the second counts as a kill.
        Assert.Equal(50, first.health);
        Assert.Equal(0, game.enemiesKilled);
        Scenes.Fire(first, false);
        Assert.Equal("1/4 ENEMIES", game.enemiesKilledText.text);
        Assert.Equal("DEAD_BODY", first.tag);
        Assert.True(first.GetComponent<AudioSource>().isPlaying);
        Assert.True(first.GetComponent<Animation>().IsPlaying("Dying_on_back") || first.GetComponent<Animation>().IsPlaying("Dying_on_belt"));
        // The dead body is removed between 2.8 and 3.1 s after death.
        Scenes.Run(2.8f);
        Assert.NotNull(GameObject.Find("Soldier1"));
        Scenes.Run(0.3f);
        Assert.Null(GameObject.Find("Soldier1"));

        // A head shot shows the head-shot image and plays the player's sound. Both clear within
        // 1.1 s.
        Scenes.Fire(Scenes.Get<Soldier>("Soldier2"), true);
        Assert.Equal(1, game.headShotImage.alpha);
        Assert.True(game.GetComponent<AudioSource>().isPlaying);
        Scenes.Run(1.1f);
        Assert.Equal(0, game.headShotImage.alpha);

        // With Soldier1 dead and Soldiers 2 to 4 each hit twice, the kill count reaches
        // enemiesToKill (4), and play stops.
        for (int i = 2; i <= 4; i++)
        {
            Scenes.Fire(Scenes.Get<Soldier>("Soldier" + i), false);
            Scenes.Fire(Scenes.Get<Soldier>("Soldier" + i), false);
        }
        Assert.False(game.canPlayGame);
        Scenes.Run(2.8f);
        // The win also changes scene after about 3 s, to scene 4. A level this short records a
        // time under one minute.
        Assert.Equal(3, Application.loadedLevel);
        Scenes.Run(0.3f);
        Assert.Equal(4, Application.loadedLevel);
        Assert.Matches(@"^00:\d\d$", PlayerPrefs.GetString("your_time"));

        Application.LoadLevel(1);
        Scenes.Run(0.1f);
        // Winning level 1 unlocks level 2 only. Level 2 then opens weapon select and stores
        // currentLevel 2.
        Assert.Equal("Level 2", Scenes.Get<Image>("Level2Button").sprite.name);
        Assert.Same(Scenes.lockedImage, Scenes.Get<Image>("Level3Button").sprite);
        Scenes.Get<SelectLevel>("LevelSelect").levelClicked(2);
        Assert.Equal(6, Application.loadedLevel);
        Assert.Equal(2, PlayerPrefs.GetInt("currentLevel"));
    }

    [Fact]
    public void AnEmptyClipLosesTheMissionAndUnlocksNothing()
    {
        MainGameScript game = StartMission(1, true);
        Assert.True(game.pistolGun.activeSelf);
        // The pistol also starts with the level's 14 bullets.
        Assert.Equal("AMMO (14)", game.ammoSliderText.text);
        for (int i = 0; i < 8; i++)
        {
            Scenes.Fire(null, false);
        }
        Scenes.Run(0.1f);
        // 14 minus 8 leaves 6, shown in yellow. Six more shots empty the clip and turn the bar
        // red.
        Assert.Equal("AMMO (6)", game.ammoSliderText.text);
        Assert.Equal(Color.yellow, game.ammoSliderFill.color);
        for (int i = 0; i < 6; i++)
        {
            Scenes.Fire(null, false);
        }
        Scenes.Run(0.1f);
        Assert.Equal(Color.red, game.ammoSliderFill.color);
        // An empty clip loses the mission: the reason is saved, play stops, and scene 5 opens
        // within 3.1 s.
        Assert.Equal(1, PlayerPrefs.GetFloat("reasonWasAmmo"));
        Assert.False(game.canPlayGame);
        Scenes.Run(3.1f);
        Assert.Equal(5, Application.loadedLevel);
        Assert.Matches(@"^00:\d\d$", PlayerPrefs.GetString("your_time"));

        Application.LoadLevel(1);
        Scenes.Run(0.1f);
        // A lost mission writes no cleared key, so level 2 stays locked.
        Assert.Same(Scenes.lockedImage, Scenes.Get<Image>("Level2Button").sprite);
        Assert.False(PlayerPrefs.HasKey("level2Cleared"));
    }

    [Fact]
    public void PauseStopsTheMissionAndItsCanvasResumesReplaysOrGoesHome()
    {
        MainGameScript game = StartMission(1, false);
        MainGameUIManager ui = Scenes.Get<MainGameUIManager>("GameUI");
        Printed();
        // Pausing prints the ad lines, plays the click sound, sets timeScale to 0 and shows the
        // pause canvas.
        ui.pauseClicked();
        Assert.Equal(new[] { "Chartboost: interstitial shown", "Chartboost: interstitial loaded" }, Printed());
        Assert.True(Scenes.Get<AudioSource>("SoundManager").isPlaying);
        Assert.Equal(0, Time.timeScale);
        Assert.True(game.pauseCanvas.gameObject.activeSelf);
        string clock = game.pauseTimeRemainingText.text;
        // With timeScale at 0, a full second leaves the clock text unchanged.
        Scenes.Run(1);
        Assert.Equal(clock, game.pauseTimeRemainingText.text);

        ui.resumeClicked();
        Assert.Equal(1, Time.timeScale);
        Assert.False(game.pauseCanvas.gameObject.activeSelf);
        Scenes.Run(0.1f);
        // After resuming, game time runs again and the clock text changes.
        Assert.NotEqual(clock, game.pauseTimeRemainingText.text);

        // Escape pauses as well.
        Engine.PressKey(KeyCode.Escape);
        Scenes.Run(0.1f);
        Assert.Equal(0, Time.timeScale);
        Assert.True(game.pauseCanvas.gameObject.activeSelf);

        MusicManager music = Scenes.Get<MusicManager>("MusicManager");
        // Replay puts the music back to song 0 and opens scene 2. That scene leads into a new
        // mission, whose GameUI is fetched again.
        ui.replayClicked();
        Assert.Equal(0, music.currentSong);
        Assert.Same(music.songs[0], music.GetComponent<AudioSource>().clip);
        Assert.Equal(2, Application.loadedLevel);
        Scenes.Run(0.2f);
        Scenes.Get<MainGameUIManager>("GameUI").pauseClicked();
        Scenes.Get<MainGameUIManager>("GameUI").homeClicked();
        // Home goes to the menu and sets timeScale back to 1, even while paused.
        Assert.Equal(0, Application.loadedLevel);
        Assert.Equal(1, Time.timeScale);
    }

    [Fact]
    public void OneMusicManagerLivesAcrossScenesAndStepsThroughItsSongs()
    {
        Scenes.Run(0.1f);
        MusicManager music = Scenes.Get<MusicManager>("MusicManager");
        AudioSource source = music.GetComponent<AudioSource>();
        Assert.Same(music.songs[0], source.clip);
        // The song is still playing after 61 s and has not advanced by itself.
        Scenes.Run(61);
        Assert.True(source.isPlaying);
        Assert.Equal(0, music.currentSong);

        // changeMusic steps 0 to 1 to 2, and a third call wraps back to 0.
        music.changeMusic();
        music.changeMusic();
        Assert.Same(music.songs[2], source.clip);
        music.changeMusic();
        Assert.Equal(0, music.currentSong);
        music.pauseMusic();
        Scenes.Run(0.1f);
        Assert.False(source.isPlaying);
        music.resumeMusic();
        Assert.True(source.isPlaying);

        Application.LoadLevel(0);
        Scenes.Run(0.1f);
        // Reloading the menu keeps the same MusicManager instance rather than adding a second one.
        Assert.Same(music, Scenes.Get<MusicManager>("MusicManager"));
        music.gameObject.SetActive(false);
        // GameObject.Find skips inactive objects, so the hidden manager is not found.
        Assert.Null(GameObject.Find("MusicManager"));
    }
}
