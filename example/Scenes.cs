/*
 * Plays the engine's part for the game: it builds the objects of each scene in code, runs frames,
 * and fires the player's gun. Build picks a builder by Application.loadedLevel. Each builder
 * creates named objects and wires their fields, some by reflection onto fields named with a
 * number. builtLoad remembers which Engine.levelLoads value was last built. Run compares it to the
 * current count before every frame, so a level that a script loads is built before the next frame.
 * NewGame must run first. Get and Fire only find objects whose whole parent chain is active.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Unity's part: builds the objects of each scene as the scene holds them, with the fields the
/// scene sets, runs its frames, and fires the player's gun as the gun kit does.
/// </summary>
public static class Scenes
{
    /// <summary>
    /// Shared by the level select, so a button showing this sprite reads as "Locked" in the printed
    /// names.
    /// </summary>
    public static readonly Sprite lockedImage = new Sprite { name = "Locked" };
    /// <summary>
    /// The Engine.levelLoads value at the last Build. NewGame sets it to -1, which never matches,
    /// since levelLoads starts at 0 and only counts up and Reset leaves it alone.
    /// </summary>
    static int builtLoad;

    /// <summary>
    /// A clean start: no object, no saved value, scene 0 about to be built.
    /// </summary>
    public static void NewGame()
    {
        Engine.Reset();
        PlayerPrefs.DeleteAll();
        builtLoad = -1;
    }

    /// <summary>
    /// Runs frames of a tenth of a second; a scene that a script loads is built before the next
    /// frame.
    /// </summary>
    public static void Run(float seconds)
    {
        // The frame count is seconds × 10 rounded: 0.1 gives 1 frame, 4.5 gives 45, 3.1 gives 31.
        for (int i = 0; i < Math.Round(seconds * 10); i++)
        {
            // Checked before every frame, so if a script calls LoadLevel during frame k, the new
            // scene is built before frame k+1. The load has already destroyed the old root
            // objects.
            if (Engine.levelLoads != builtLoad)
            {
                Build();
            }
            Engine.Frame(0.1f);
        }
    }

    public static void Build()
    {
        // Recorded first, so that Run does not build the same load a second time.
        builtLoad = Engine.levelLoads;
        int level = Application.loadedLevel;
        Console.WriteLine("-- scene " + level + " loaded");
        if (level == 0)
        {
            BuildMenu();
        }
        else if (level == 1)
        {
            BuildLevelSelect();
        }
        else if (level == 2 || level == 7)
        {
            BuildLoading();
        }
        else if (level == 3)
        {
            BuildMission();
        }
        else if (level == 6)
        {
            BuildWeaponSelect();
        }
        // Scenes 4 and 5, mission won and lost, hold no script of src/.
    }

    /// <summary>
    /// Returns the first active object with that name, in creation order, and the first component
    /// of type T on it. For example, "Soldier1" exists in all 15 groups, but only an active group's
    /// soldier can be found. If no active object matches, Find gives null and the call throws.
    /// </summary>
    public static T Get<T>(string name) where T : Component
    {
        return GameObject.Find(name).GetComponent<T>();
    }

    /// <summary>
    /// One shot of the gun kit: a bullet from the active gun's clip; the first shot starts the war
    /// with the level's group; a body hit reaches the soldier, a head hit the player. No target is
    /// a miss.
    /// </summary>
    public static void Fire(Soldier target, bool head)
    {
        MainGameScript game = Get<MainGameScript>("MainPlayer");
        // One gun must be active. The first active one in guns loses a bullet on every shot, a
        // miss included.
        Array.Find(Get<GunHanddle>("MainPlayer").guns, g => g.gameObject.activeSelf).Clip -= 1;
        // Only the first shot of a mission starts the war.
        if (!game._isWarStarted)
        {
            game._isWarStarted = true;
            // The group is chosen by the saved level, for example currentLevel 2 gives
            // "Level2Group". Find returns null unless that group is active by now.
            game.currentTroop = GameObject.Find("Level" + PlayerPrefs.GetInt("currentLevel") + "Group");
            game.warHasBeenStarted();
        }
        if (target != null && head)
        {
            game.headShot();
        }
        else if (target != null)
        {
            target.shotOnBody();
        }
    }

    static void BuildCommon()
    {
        // Used by every scene except loading, which builds only its own objects.
        new GameObject("Chartboost").AddComponent<AdsCalling>();
        GameObject sound = new GameObject("SoundManager");
        sound.AddComponent<AudioSource>().clip = new AudioClip { name = "Click", length = 0.2f };
        sound.AddComponent<SoundManager>();
    }

    static T Add<T>(string name) where T : Component, new()
    {
        return new GameObject(name).AddComponent<T>();
    }

    /// <summary>
    /// An inactive object: Find can see neither it nor its children until a script activates it.
    /// </summary>
    static GameObject Hidden(string name)
    {
        GameObject hidden = new GameObject(name);
        hidden.SetActive(false);
        return hidden;
    }

    static void BuildMenu()
    {
        BuildCommon();
        // MusicManager is built only in scene 0. Its songs are, in order, menu, mission and war.
        GameObject music = new GameObject("MusicManager");
        music.AddComponent<AudioSource>();
        music.AddComponent<MusicManager>().songs = new[]
        {
            new AudioClip { name = "Menu song", length = 60 },
            new AudioClip { name = "Mission song", length = 60 },
            new AudioClip { name = "War song", length = 60 }
        };
        Add<Menu>("Menu").gameObject.AddComponent<MenuNONUI>();
    }

    static void BuildLevelSelect()
    {
        BuildCommon();
        SelectLevel select = Add<SelectLevel>("LevelSelect");
        select.lockedImage = lockedImage;
        // SetValue needs a public field level1Button to level15Button on SelectLevel; GetField
        // gives null for any other name and the call then throws.
        for (int n = 1; n <= 15; n++)
        {
            Image button = Add<Image>("Level" + n + "Button");
            // Each button starts with its own sprite, "Level n". Program reads these names to tell
            // unlocked from locked.
            button.sprite = new Sprite { name = "Level " + n };
            typeof(SelectLevel).GetField("level" + n + "Button").SetValue(select, button);
        }
    }

    static void BuildWeaponSelect()
    {
        BuildCommon();
        SelectWeapon select = Add<SelectWeapon>("WeaponSelect");
        select.iOSGameImage = new Sprite { name = "iOS game" };
        select.secondGameButton = Add<Image>("SecondGameButton");
    }

    static void BuildLoading()
    {
        Loading loading = Add<Loading>("Loading");
        loading.loadingText = Add<Text>("LoadingText");
        loading.progress = Add<Slider>("Progress");
        loading.quickTip = Add<Image>("QuickTip");
        for (int n = 1; n <= 10; n++)
        {
            // Fills public fields text1 to text10 with tip sprites "Tip 1" to "Tip 10".
            typeof(Loading).GetField("text" + n).SetValue(loading, new Sprite { name = "Tip " + n });
        }
    }

    static void BuildMission()
    {
        BuildCommon();
        GameObject player = new GameObject("MainPlayer");
        MainGameScript game = player.AddComponent<MainGameScript>();
        game.ourHealth = 100;
        // The headshot sound lasts 1 s, which Program checks right after a headshot.
        player.AddComponent<AudioSource>().clip = new AudioClip { name = "Headshot", length = 1 };
        Radar radar = player.AddComponent<Radar>();
        radar.trackedObjects = new List<GameObject>();
        radar.radarPrefab = new GameObject("RadarMarker");
        // The tag lets Camera.main find it. As a child of the player, it moves along when the
        // player's position is set.
        GameObject camera = new GameObject("Camera") { tag = "MainCamera" };
        camera.AddComponent<Camera>();
        camera.transform.parent = player.transform;

        Gun sniper = Add<Gun>("SniperGun");
        Gun pistol = Add<Gun>("PistolGun");
        sniper.transform.parent = player.transform;
        pistol.transform.parent = player.transform;
        // Order matters: the sniper is gun 0 and the pistol gun 1, as in GunHanddle.SwitchGun.
        player.AddComponent<GunHanddle>().guns = new[] { sniper, pistol };
        game.sniperGun = sniper.gameObject;
        game.pistolGun = pistol.gameObject;

        game.pathA = Hidden("PathA");
        game.pathB = Hidden("PathB");
        game.pathC = Hidden("PathC");
        game.pathG = Hidden("PathG");
        game.pathH = Hidden("PathH");
        for (int n = 1; n <= 15; n++)
        {
            GameObject group = Hidden("Level" + n + "Group");
            // Nine soldiers, as many as the largest target, far from every start pose.
            for (int i = 1; i <= 9; i++)
            {
                GameObject soldier = new GameObject("Soldier" + i) { tag = "Enemy" };
                soldier.transform.parent = group.transform;
                // Soldier i stands at z = 40 × i, so 40 to 360 units out along z from a player at
                // the origin.
                soldier.transform.position = new Vector3(0, 0, 40 * i);
                soldier.AddComponent<Soldier>().health = 100;
                soldier.AddComponent<AudioSource>().clip = new AudioClip { name = "Death", length = 2 };
                soldier.AddComponent<Animation>();
            }
            new GameObject("Hostage").AddComponent<Hostage>().transform.parent = group.transform;
            // Needs public fields level1Group to level15Group on MainGameScript.
            typeof(MainGameScript).GetField("level" + n + "Group").SetValue(game, group);
        }

        game.enemiesKilledText = Add<Text>("EnemiesKilledText");
        game.healthSlider = Add<Slider>("HealthSlider");
        // Slider.value starts at 0, so the health and ammo bars are set full here.
        game.healthSlider.value = 1;
        game.healthText = Add<Text>("HealthText");
        game.healthSliderFill = Add<Image>("HealthSliderFill");
        game.flashImage = Add<Image>("FlashImage");
        game.headShotImage = Add<Image>("HeadShotImage");
        game.pauseTimeRemainingText = Add<Text>("PauseTimeRemainingText");
        game.ammoSlider = Add<Slider>("AmmoSlider");
        game.ammoSlider.value = 1;
        game.ammoSliderFill = Add<Image>("AmmoSliderFill");
        game.ammoSliderText = Add<Text>("AmmoSliderText");

        game.pauseCanvas = Add<Canvas>("PauseCanvas");
        // Hidden until paused; the UI manager receives the same canvas.
        game.pauseCanvas.gameObject.SetActive(false);
        Add<MainGameUIManager>("GameUI").pauseCanvas = game.pauseCanvas;
    }
}
