/*
 * Drives one scripted play-through from a clean start. It calls the game's button handlers and
 * fires shots the way a player would, runs frames through Scenes, and prints the scene number,
 * saved values, UI texts and music clip after each step. Order matters. NewGame must come first. A
 * handler can only be reached once its scene has been built by Run or Loading. A reference fetched
 * before a level load, such as game, is fetched again afterwards, because LoadLevel destroys every
 * root object that is not kept. The MusicManager component taken in scene 0 is held in music and
 * read in later scenes.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One walk through every screen, pressing what a player would and printing what the game does.
/// </summary>
public static class Program
{
    public static void Main()
    {
        // Clears every object and the in-memory saved values, so values written to PlayerPrefs.txt
        // by an earlier run do not leak into this one.
        Scenes.NewGame();
        // One frame of 0.1 s. Because builtLoad is -1 after NewGame, scene 0 is built before the
        // frame, and its behaviours then wake, start and update once.
        Scenes.Run(0.1f);
        MusicManager music = Scenes.Get<MusicManager>("MusicManager");
        Console.WriteLine("Playing: " + music.GetComponent<AudioSource>().clip.name);

        Console.WriteLine("Menu: More Games, Rate Us, Play");
        Menu menu = Scenes.Get<Menu>("Menu");
        menu.moreGamesClicked();
        menu.rateUsClicked();
        menu.playClicked();
        // The level select buttons read next exist only if this frame built the scene that
        // playClicked loaded.
        Scenes.Run(0.1f);
        Console.WriteLine("Level 1 button: " + Scenes.Get<Image>("Level1Button").sprite.name + ", level 2 button: " + Scenes.Get<Image>("Level2Button").sprite.name);

        Console.WriteLine("Level 2 clicked");
        Scenes.Get<SelectLevel>("LevelSelect").levelClicked(2);
        // No frame runs between the click and this read. LoadLevel changes loadedLevel at once, so
        // the printed number shows whether the click itself loaded a scene.
        Console.WriteLine("Scene: " + Application.loadedLevel);
        Console.WriteLine("Level 1 clicked");
        Scenes.Get<SelectLevel>("LevelSelect").levelClicked(1);
        // A key that is absent, or was stored with another type, reads back as 0, 0 or an empty
        // string. For example, a value set with SetInt and read with GetFloat prints 0.
        Console.WriteLine("currentLevel " + PlayerPrefs.GetInt("currentLevel") + ", enemyHealthLoss " + PlayerPrefs.GetFloat("enemyHealthLoss") + ", ourHealthLoss " + PlayerPrefs.GetFloat("ourHealthLoss") + ", bulletsAllowed " + PlayerPrefs.GetInt("bulletsAllowed") + ", enemiesToKill " + PlayerPrefs.GetFloat("enemiesToKill"));
        Scenes.Run(0.1f);

        Console.WriteLine("More game 1, then Sniper");
        Scenes.Get<SelectWeapon>("WeaponSelect").moreGameClicked(1);
        Scenes.Get<SelectWeapon>("WeaponSelect").sniperClicked();
        Console.WriteLine("currentWeapon " + PlayerPrefs.GetFloat("currentWeapon"));
        Loading();

        MainGameScript game = Scenes.Get<MainGameScript>("MainPlayer");
        Console.WriteLine("Path B shown " + game.pathB.activeSelf + ", level 1 group shown " + game.level1Group.activeSelf + ", player at " + game.transform.position);
        Console.WriteLine("Radar tracks " + game.GetComponent<Radar>().trackedObjects.Count + " enemies; sniper out " + game.sniperGun.activeSelf + ", pistol out " + game.pistolGun.activeSelf);
        Console.WriteLine(game.enemiesKilledText.text + " | " + game.healthText.text + " | " + game.ammoSliderText.text + " | playing " + music.GetComponent<AudioSource>().clip.name);

        Console.WriteLine("First shot, a miss: the war starts");
        Scenes.Fire(null, false);
        Console.WriteLine("Playing: " + music.GetComponent<AudioSource>().clip.name);
        Soldier near = Scenes.Get<Soldier>("Soldier1");
        // Soldier1 starts 40 units out along z (see Scenes.BuildMission), and the player stands at
        // the origin, so this puts the soldier 10 units away.
        near.transform.position = game.transform.position + new Vector3(0, 0, 10);
        Console.WriteLine("Soldier1 walks up to 10 units");
        // Math.Round(4.5 × 10) gives 45 frames of 0.1 s each.
        Scenes.Run(4.5f);
        Console.WriteLine(game.healthText.text + ", health bar " + game.healthSlider.value + ", Soldier1 faces " + near.transform.rotation.eulerAngles);

        Console.WriteLine("Headshot on Soldier1");
        // A head hit goes to the player's headShot, not to the soldier; the soldier only matters
        // by being non-null.
        Scenes.Fire(near, true);
        // The headshot clip lasts 1 s of unscaled time, so isPlaying is true right after the shot
        // and false once 11 frames have run.
        Console.WriteLine("Headshot overlay alpha " + game.headShotImage.alpha + ", sound playing " + game.GetComponent<AudioSource>().isPlaying);
        Scenes.Run(1.1f);
        Console.WriteLine("A second later, alpha " + game.headShotImage.alpha);

        Console.WriteLine("Pause");
        Scenes.Get<MainGameUIManager>("GameUI").pauseClicked();
        // The clock text is read before the second runs, so the print can show it before and
        // after.
        string clock = game.pauseTimeRemainingText.text;
        // Ten frames. Engine.time grows only by the scaled deltaTime, so if the pause sets
        // Time.timeScale to 0, Invoke and WaitForSeconds timers stand still during these frames.
        Scenes.Run(1);
        Console.WriteLine("Game speed " + Time.timeScale + ", pause canvas shown " + game.pauseCanvas.gameObject.activeSelf + ", clock " + clock + " -> " + game.pauseTimeRemainingText.text);
        Scenes.Get<MainGameUIManager>("GameUI").resumeClicked();
        Console.WriteLine("Resume: game speed " + Time.timeScale + ", pause canvas shown " + game.pauseCanvas.gameObject.activeSelf);

        Console.WriteLine("Two body shots on each of Soldier1 to Soldier4");
        // Both shots land with no frame between them, so the kill count and tag printed come
        // straight from the calls.
        for (int i = 1; i <= 4; i++)
        {
            Soldier soldier = Scenes.Get<Soldier>("Soldier" + i);
            Scenes.Fire(soldier, false);
            Scenes.Fire(soldier, false);
            Console.WriteLine(game.enemiesKilledText.text + ", Soldier" + i + " tagged " + soldier.tag + ", death animation on back " + soldier.GetComponent<Animation>().IsPlaying("Dying_on_back"));
        }
        // 31 frames, 3.1 s of game time, for any delayed scene change to run and the next scene to
        // be built.
        Scenes.Run(3.1f);
        Console.WriteLine("Scene " + Application.loadedLevel + ", your_time " + PlayerPrefs.GetString("your_time") + ", level2Cleared " + PlayerPrefs.GetInt("level2Cleared"));

        Console.WriteLine("Back to the level select");
        // The host loads scene 1 itself. The next Run sees Engine.levelLoads change and builds the
        // level select before its frame.
        Application.LoadLevel(1);
        Scenes.Run(0.1f);
        Console.WriteLine("Level 2 button: " + Scenes.Get<Image>("Level2Button").sprite.name + ", level 3 button: " + Scenes.Get<Image>("Level3Button").sprite.name);
        Scenes.Get<SelectLevel>("LevelSelect").levelClicked(2);
        Scenes.Run(0.1f);
        Console.WriteLine("Pistol");
        Scenes.Get<SelectWeapon>("WeaponSelect").pistolClicked();
        Console.WriteLine("currentLevel " + PlayerPrefs.GetInt("currentLevel") + ", currentWeapon " + PlayerPrefs.GetFloat("currentWeapon"));
        Loading();
        game = Scenes.Get<MainGameScript>("MainPlayer");
        Console.WriteLine("Path C shown " + game.pathC.activeSelf + ", pistol out " + game.pistolGun.activeSelf + ", " + game.ammoSliderText.text);
        Console.WriteLine("Sixteen misses");
        // Each miss is followed by a frame. The print comes after shots 5, 10 and 15 (i = 4, 9 and
        // 14).
        for (int i = 0; i < 16; i++)
        {
            Scenes.Fire(null, false);
            Scenes.Run(0.1f);
            if (i % 5 == 4)
            {
                Console.WriteLine(game.ammoSliderText.text + ", ammo bar " + game.ammoSlider.value + " " + game.ammoSliderFill.color);
            }
        }
        Console.WriteLine(game.ammoSliderText.text + ", reasonWasAmmo " + PlayerPrefs.GetFloat("reasonWasAmmo"));
        Scenes.Run(3.1f);
        Console.WriteLine("Scene " + Application.loadedLevel + ", your_time " + PlayerPrefs.GetString("your_time"));

        Console.WriteLine("Level 1 again, with the sniper");
        Application.LoadLevel(1);
        Scenes.Run(0.1f);
        Scenes.Get<SelectLevel>("LevelSelect").levelClicked(1);
        Scenes.Run(0.1f);
        Scenes.Get<SelectWeapon>("WeaponSelect").sniperClicked();
        Loading();
        Console.WriteLine("Escape");
        // The key counts for one frame only: Engine.Frame clears Input.pressed at its end, so only
        // the Updates of the next frame see it.
        Engine.PressKey(KeyCode.Escape);
        Scenes.Run(0.1f);
        Console.WriteLine("Game speed " + Time.timeScale + ", pause canvas shown " + Scenes.Get<MainGameScript>("MainPlayer").pauseCanvas.gameObject.activeSelf);
        Console.WriteLine("Replay");
        Scenes.Get<MainGameUIManager>("GameUI").replayClicked();
        Console.WriteLine("Scene " + Application.loadedLevel + ", playing " + music.GetComponent<AudioSource>().clip.name);
        Loading();
        Console.WriteLine("Pause, then Home");
        Scenes.Get<MainGameUIManager>("GameUI").pauseClicked();
        Scenes.Get<MainGameUIManager>("GameUI").homeClicked();
        Scenes.Run(0.1f);
        // == compares references on these objects, so True means Find returned the very component
        // fetched in scene 0.
        Console.WriteLine("Scene " + Application.loadedLevel + ", game speed " + Time.timeScale + ", the first music manager kept " + (Scenes.Get<MusicManager>("MusicManager") == music) + ", playing " + music.GetComponent<AudioSource>().clip.name);
    }

    // The loading scene: its tip, then the mission scene that it loads.
    static void Loading()
    {
        // Builds the current scene directly, with no frame, so QuickTip can be read before any
        // script runs. Build records builtLoad, so the next Run does not build the scene again.
        Scenes.Build();
        Image tip = Scenes.Get<Image>("QuickTip");
        Scenes.Run(0.1f);
        Console.WriteLine("Tip shown: " + tip.sprite.name + ", game speed " + Time.timeScale + ", scene " + Application.loadedLevel);
        // If the first frame loaded another scene, this Run builds it and runs one frame in it.
        Scenes.Run(0.1f);
    }
}
