/*
 * Holds the game's shared state in static fields and fills them on the first call to Initialize.
 * That call starts the logger, loads save data through Serializer and loads every prefab, sprite,
 * clip and material from Resources. It then starts Audio, StateController and the Facebook SDK,
 * and sets the initialized flag; any later call only restarts the music. SaveScore and its private
 * helpers run in a fixed order: look up the record for the current level and world, merge a new
 * result into it, then put it back into saveData and write it to disk. Everything here assumes
 * Initialize has already run, so that saveData is not null.
 */
using Facebook.Unity;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

public static class GameManager
{
    #region variables
    // general values
    public static bool initialized = false;
    /// <summary>
    /// Created on the first Initialize call and left null until then.
    /// </summary>
    public static List<KeyValuePair<int, GameObject>> messages = null;
    /// <summary>
    /// Read once, when the class is first used; Serializer builds the save file path from it.
    /// </summary>
    public static string persistentDataPath = Application.persistentDataPath;
    /// <summary>
    /// Filled by Serializer.DeserializeData during Initialize; the score methods read its level,
    /// world and scoreData list, so they must not run before Initialize.
    /// </summary>
    public static SaveData saveData = null;
    public static string testLevelFullPath = string.Empty;
    public static string testLevelName = string.Empty;

    // gameObject fields
    public static List<GameObject> tileListObjects = null;
    /// <summary>
    /// Built at the end of Initialize from the prefab fields, so it holds whatever references those
    /// fields have at that moment.
    /// </summary>
    public static List<GameObject> helpInfoListObjects = null;
    /// <summary>
    /// All prefab fields stay null until Initialize loads them; a missing asset also leaves its
    /// field null rather than throwing.
    /// </summary>
    public static GameObject tile_barrier;
    public static GameObject tile_breakable;
    public static GameObject tile_floor;
    public static GameObject tile_goal;
    public static GameObject tile_powerup;
    public static GameObject tile_powerupHard;
    public static GameObject tile_switch;
    public static GameObject tile_wall;
    public static GameObject tile_gswitch;
    public static GameObject tile_teleport;
    public static GameObject tile_gtile;
    public static GameObject tile_freeze;
    public static GameObject tile_bomb;
    public static GameObject tile_breakablewall;
    public static GameObject entity_player;
    public static GameObject entity_zombie;
    public static GameObject entity_rock;
    public static GameObject entity_walker;
    public static GameObject entity_crawler;
    public static GameObject entity_fatty;
    public static GameObject go_scorefloater;
    public static GameObject go_textfield;
    public static GameObject go_circle1;
    public static GameObject go_circle2;
    public static GameObject go_line;
    public static GameObject go_objectinformation;
    public static GameObject go_playerinformation;
    public static GameObject go_tileprefab;
    public static GameObject go_gridprefab;
    public static GameObject go_tutorialHighlight;
    public static GameObject go_spriteRender;
    public static GameObject go_music;

    // sprite fields
    public static Sprite sprite_failure;
    /// <summary>
    /// Loaded with the generic Resources.Load&lt;Sprite&gt;, which returns null when no sprite
    /// exists at the path.
    /// </summary>
    public static Sprite sprite_hudenablebutton;
    public static Sprite sprite_huddisablebutton;
    public static Sprite sprite_left;
    public static Sprite sprite_up;
    public static Sprite sprite_down;
    public static Sprite sprite_right;
    public static Sprite sprite_pause;
    public static Sprite sprite_wall;
    public static Sprite sprite_leftAngle;
    public static Sprite sprite_rightAngle;
    public static Sprite sprite_crawlerLeft;
    public static Sprite sprite_crawlerRight;

    // audio fields
    public static AudioClip music_main;

    /// <summary>
    /// The music and sound clips are assigned in Initialize and are null before it runs.
    /// </summary>
    public static AudioClip music_main_intro;
    public static AudioClip music_stone_intro;
    public static AudioClip music_stone_drawing;
    public static AudioClip music_stone_playing;
    public static AudioClip music_win;
    public static AudioClip sfx_bombbeep;

    public static AudioClip sfx_bombexplode;
    public static AudioClip sfx_break;
    public static AudioClip sfx_buttonclick;
    public static AudioClip sfx_climbing;
    public static AudioClip sfx_collectable;
    public static AudioClip sfx_enemydie;
    public static AudioClip sfx_freezeoff;
    public static AudioClip sfx_freezeon;
    public static AudioClip sfx_noenergy;
    public static AudioClip sfx_playerdie;
    public static AudioClip sfx_pointscounting;
    public static AudioClip sfx_pointsdone;
    public static AudioClip sfx_rockland;
    public static AudioClip sfx_sliderrelease;
    public static AudioClip sfx_sliderstep;
    public static AudioClip sfx_star1;
    public static AudioClip sfx_star2;
    public static AudioClip sfx_star3;
    public static AudioClip sfx_switch;
    public static AudioClip sfx_switchgravity;
    public static AudioClip sfx_walking;
    public static AudioClip sfx_win;
    public static AudioClip sfx_zombiealert;

    // other fields
    public static Material maskMaterial;

    /// <summary>
    /// Both materials are loaded near the end of Initialize, next to the list setup.
    /// </summary>
    public static Material maskedMaterial;

    // Chance of showing fb/rate message
    public static int showFB_chance = 5;
    public static int showRate_chance = 6;
    #endregion variables

    #region methods

    /// <summary>
    /// Order matters here: the logger starts first so the later Log calls work, and the save data
    /// is read before anything else can touch saveData. Audio.Initialize runs before SetVolume and
    /// PlayMusic. A second call returns early after only restarting the music.
    /// </summary>
    public static void Initialize()
    {
        // Repeat calls, for example from another scene's startup, skip all loading and just resume
        // the music.
        if (initialized == true)
        {
            Audio.PlayMusic();
            return;
        }
        // Initialize logger
        Logger.Initialize();
        Logger.Log("==============BEGIN==============");
        // DeclaringType.Name resolves to this class's name, so the line logs the class name
        // followed by the fixed text.
        Logger.Log(MethodBase.GetCurrentMethod().DeclaringType.Name + " Logger is initialized!");

        // Initialze saveData
        Serializer.DeserializeData();

        // Settings
        Screen.sleepTimeout = SleepTimeout.NeverSleep;

        //TilePrefab
        tile_barrier = Resources.Load("Play/Prefabs/Tiles/Barrier") as GameObject;
        // The "as GameObject" cast yields null if the asset is missing or is not a GameObject, so
        // a bad path shows up later as a null field rather than here.
        tile_breakable = Resources.Load("Play/Prefabs/Tiles/Breakable") as GameObject;
        tile_floor = Resources.Load("Play/Prefabs/Tiles/Floor") as GameObject;
        tile_goal = Resources.Load("Play/Prefabs/Tiles/Goal") as GameObject;
        tile_powerup = Resources.Load("Play/Prefabs/Tiles/Powerup") as GameObject;
        tile_powerupHard = Resources.Load("Play/Prefabs/Tiles/PowerupHard") as GameObject;
        tile_switch = Resources.Load("Play/Prefabs/Tiles/Switch") as GameObject;
        tile_wall = Resources.Load("Play/Prefabs/Tiles/Wall") as GameObject;
        tile_gswitch = Resources.Load("Play/Prefabs/Tiles/gSwitch") as GameObject;
        tile_teleport = Resources.Load("Play/Prefabs/Tiles/Teleport") as GameObject;
        tile_gtile = Resources.Load("Play/Prefabs/Tiles/gTile") as GameObject;
        tile_freeze = Resources.Load("Play/Prefabs/Tiles/Freeze") as GameObject;
        tile_bomb = Resources.Load("Play/Prefabs/Tiles/Bomb") as GameObject;
        tile_breakablewall = Resources.Load("Play/Prefabs/Tiles/BreakableWall") as GameObject;

        // Object Prefab
        entity_player = Resources.Load("Play/Prefabs/Objects/Player") as GameObject;
        entity_zombie = Resources.Load("Play/Prefabs/Objects/Zombie") as GameObject;
        entity_rock = Resources.Load("Play/Prefabs/Objects/Rock") as GameObject;
        entity_walker = Resources.Load("Play/Prefabs/Objects/Walker") as GameObject;
        entity_crawler = Resources.Load("Play/Prefabs/Objects/Crawler") as GameObject;

        // Interface Prefab
        go_scorefloater = Resources.Load("Play/Prefabs/Interface/Score_Floater") as GameObject;

        // Overlay prefabs
        go_circle1 = Resources.Load("Play/Prefabs/Overlays/Circle1") as GameObject;
        go_circle2 = Resources.Load("Play/Prefabs/Overlays/Circle2") as GameObject;
        go_line = Resources.Load("Play/Prefabs/Overlays/Line") as GameObject;

        // info
        go_objectinformation = Resources.Load("HelpInfo/Prefabs/Object_Information") as GameObject;
        go_playerinformation = Resources.Load("Leaderboards/Prefabs/Player_Information") as GameObject;

        // builder
        go_tileprefab = Resources.Load("LevelEditor/Prefabs/Tile") as GameObject;
        go_gridprefab = Resources.Load("LevelEditor/Prefabs/Grid") as GameObject;

        // tutorial
        go_tutorialHighlight = Resources.Load("Play/Prefabs/Tutorial/Highlight") as GameObject;
        go_spriteRender = Resources.Load("Play/Prefabs/Overlays/SpriteRender") as GameObject;

        // music
        go_music = Resources.Load<GameObject>("Play/Prefabs/Music");

        // set resources
        sprite_failure = Resources.Load<Sprite>("General/Sprites/failure");
        // These sprites are used for UI and direction display elsewhere; each one is null if its
        // path does not resolve.
        sprite_hudenablebutton = Resources.Load<Sprite>("Play/Sprites/hud_enable_button");
        sprite_huddisablebutton = Resources.Load<Sprite>("Play/Sprites/hud_disable_button");
        sprite_left = Resources.Load<Sprite>("Play/Sprites/left");
        sprite_up = Resources.Load<Sprite>("Play/Sprites/up");
        sprite_down = Resources.Load<Sprite>("Play/Sprites/down");
        sprite_right = Resources.Load<Sprite>("Play/Sprites/right");
        sprite_pause = Resources.Load<Sprite>("Play/Sprites/pause_button");
        sprite_wall = Resources.Load<Sprite>("Play/Sprites/Stone World/Tiles/Wall/opvul_01");
        sprite_leftAngle = Resources.Load<Sprite>("Play/Sprites/leftangle");
        sprite_rightAngle = Resources.Load<Sprite>("Play/Sprites/rightangle");
        sprite_crawlerLeft = Resources.Load<Sprite>("Play/Sprites/Crawler_left");
        sprite_crawlerRight = Resources.Load<Sprite>("Play/Sprites/Crawler_right");

        // set resources audio
        music_main = Resources.Load<AudioClip>("Play/Sounds/Music/Main");

        // Clip paths are relative to a Resources folder and have no file extension, as
        // Resources.Load requires.
        music_main_intro = Resources.Load<AudioClip>("Play/Sounds/Music/Main_Intro");
        music_stone_intro = Resources.Load<AudioClip>("Play/Sounds/Music/Stone_Intro");
        music_stone_drawing = Resources.Load<AudioClip>("Play/Sounds/Music/Stone_Drawing");
        music_stone_playing = Resources.Load<AudioClip>("Play/Sounds/Music/Stone_Playing");
        music_win = Resources.Load<AudioClip>("Play/Sounds/Music/Win_Beat");
        sfx_bombbeep = Resources.Load<AudioClip>("Play/Sounds/SFX/sfx_Bombbeep");

        sfx_bombexplode = Resources.Load<AudioClip>("Play/Sounds/SFX/sfx_Bombexplode");
        sfx_break = Resources.Load<AudioClip>("Play/Sounds/SFX/sfx_Break");
        sfx_buttonclick = Resources.Load<AudioClip>("Play/Sounds/SFX/sfx_Buttonclick");
        sfx_climbing = Resources.Load<AudioClip>("Play/Sounds/SFX/sfx_Climbing");
        sfx_collectable = Resources.Load<AudioClip>("Play/Sounds/SFX/sfx_Collectable");
        sfx_enemydie = Resources.Load<AudioClip>("Play/Sounds/SFX/sfx_Enemydie");
        sfx_freezeoff = Resources.Load<AudioClip>("Play/Sounds/SFX/sfx_Freezeoff");
        sfx_freezeon = Resources.Load<AudioClip>("Play/Sounds/SFX/sfx_Freezeon");
        sfx_noenergy = Resources.Load<AudioClip>("Play/Sounds/SFX/sfx_Noenergy");
        sfx_playerdie = Resources.Load<AudioClip>("Play/Sounds/SFX/sfx_Playerdie");
        sfx_pointscounting = Resources.Load<AudioClip>("Play/Sounds/SFX/sfx_Pointscounting");
        sfx_pointsdone = Resources.Load<AudioClip>("Play/Sounds/SFX/sfx_Pointsdone");
        sfx_rockland = Resources.Load<AudioClip>("Play/Sounds/SFX/sfx_Rockland");
        sfx_sliderrelease = Resources.Load<AudioClip>("Play/Sounds/SFX/sfx_Sliderrelease");
        sfx_sliderstep = Resources.Load<AudioClip>("Play/Sounds/SFX/sfx_Sliderstep");
        sfx_star1 = Resources.Load<AudioClip>("Play/Sounds/SFX/sfx_Star1");
        sfx_star2 = Resources.Load<AudioClip>("Play/Sounds/SFX/sfx_Star2");
        sfx_star3 = Resources.Load<AudioClip>("Play/Sounds/SFX/sfx_Star3");
        sfx_switch = Resources.Load<AudioClip>("Play/Sounds/SFX/sfx_Switch");
        sfx_switchgravity = Resources.Load<AudioClip>("Play/Sounds/SFX/sfx_Switchgravity");
        sfx_walking = Resources.Load<AudioClip>("Play/Sounds/SFX/sfx_Walking");
        sfx_win = Resources.Load<AudioClip>("Play/Sounds/SFX/sfx_Win");
        sfx_zombiealert = Resources.Load<AudioClip>("Play/Sounds/SFX/sfx_Zombiealert");

        // set others
        tileListObjects = new List<GameObject>();
        // The list starts empty here; nothing in Initialize adds to it.
        maskMaterial = Resources.Load<Material>("Play/Materials/Mask");
        maskedMaterial = Resources.Load<Material>("Play/Materials/Masked");

        // This must come after all the prefab loads above, because the initializer copies the
        // current field values; moving it earlier would fill the list with nulls. It holds 19
        // entries in the written order.
        helpInfoListObjects = new List<GameObject>()
        {tile_barrier,
         tile_breakable,
         tile_floor,
         tile_goal,
         tile_powerup,
         tile_powerupHard,
         tile_switch,
         tile_wall,
         tile_wall,
         tile_gswitch,
         tile_teleport,
         tile_gtile,
         tile_freeze,
         tile_bomb,
         tile_breakablewall,
         entity_zombie,
         entity_rock,
         entity_crawler,
         entity_walker
        };

        // The early return above handles the true case, so on reaching this point the block runs
        // once, on the first call.
        if (initialized == false)
        {
            #region audiomanager
            // Audio must be initialized before the SetVolume and PlayMusic calls further down.
            Audio.Initialize();
            #endregion audiomanager

            #region statecontroller
            StateController.Initialize();
            #endregion statecontroller

            #region managers
            Audio.SetVolume();
            #endregion managers

            #region resourcemanager
            // Created only here, so the list is null until the first initialization finishes.
            messages = new List<KeyValuePair<int, GameObject>>();
            #endregion resource manager

            #region facebook
            // FB.Init returns before the SDK is ready; InitializeFB runs later from the callback,
            // possibly after initialized has been set and the music has started.
            FB.Init(() =>
            {
                InitializeFB();
            });
            #endregion

            // The flag is set only after every step above has finished. If any earlier step
            // throws, it stays false and the next call repeats the whole load.
            initialized = true;
            Audio.PlayMusic();
        }
        
    }

    /// <summary>
    /// Uses Android Java interop to ask the current activity's package manager whether the named
    /// app has a launch intent, then picks the share dialog mode from the answer.
    /// </summary>
    public static void InitializeFB()
    {

        // android configuration
        bool fbInstalled = false;
        // These three calls walk from the Unity player class to its current activity and then to
        // that activity's package manager.
        AndroidJavaClass unityClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject unityActivity = unityClass.GetStatic<AndroidJavaObject>("currentActivity");
        AndroidJavaObject pm = unityActivity.Call<AndroidJavaObject>("getPackageManager");
        try
        {
            // getLaunchIntentForPackage returns null when the package is not installed; an
            // exception in the call is swallowed and leaves fbInstalled false.
            fbInstalled = pm.Call<AndroidJavaObject>("getLaunchIntentForPackage", new object[] { "com.facebook.katana" }) != null;
        }
        catch { }
        if (fbInstalled == true)
        {
            // NATIVE is used only when the app was found; any other result, including a failed
            // lookup, falls through to FEED.
            FB.Mobile.ShareDialogMode = ShareDialogMode.NATIVE;
        }
        else
        {
            FB.Mobile.ShareDialogMode = ShareDialogMode.FEED;
        }
    }

    /// <summary>
    /// Example: the stored record has 2 stars and kill set, and the new run earns 1 star with
    /// CollectItems successful. The saved record keeps 2 stars, keeps kill and adds collect, and
    /// then the whole save file is rewritten.
    /// </summary>
    public static void SaveScore(List<Achievement> achievements, int stars)
    {
        ScoreData scoreDataObject = LoadScoreData();

        scoreDataObject = CreateScoreData(scoreDataObject, achievements, stars);

        SaveScoreData(scoreDataObject);
    }

    /// <summary>
    /// A new record is not added to saveData.scoreData here; SaveScoreData adds it afterwards.
    /// </summary>
    private static ScoreData LoadScoreData()
    {
        // Get a scoreData object for the current level and world
        ScoreData scoreDataObject = saveData.scoreData.Find(x => x.levelID == saveData.level && x.worldID == saveData.world);

        // If there is no scoreData we need to create a new one
        if (scoreDataObject == null)
        {
            scoreDataObject = new ScoreData();
            scoreDataObject.levelID = saveData.level;
            scoreDataObject.worldID = saveData.world;
        }
        return scoreDataObject;
    }

    /// <summary>
    /// Merges one finished run into a record so that progress never goes down. Stars keep the best
    /// value seen, and each achievement flag can only change from false to true. An achievement
    /// whose type matches none of the five checks is ignored.
    /// </summary>
    private static ScoreData CreateScoreData(ScoreData scoreData, List<Achievement> achievements, int stars)
    {
        // Keeps the highest value: a stored 3 and a new 1 leave 3.
        scoreData.stars = System.Math.Max(scoreData.stars, stars);
        // Overwritten on every save with the size of the given list; for example, three
        // achievements give 3, whether or not they succeeded.
        scoreData.maxstars = achievements.Count;
        foreach (Achievement ach in achievements)
        {
            //Check if the achievement is successful
            if (ach.successful == false)
            {
                // A failed achievement is skipped, so it never clears a flag earned in an earlier
                // run.
                continue;
            }

            // Check which achievement completed
            if (ach is Achievement.KillAllEnemies)
            {
                // Each check tests the runtime subtype, so an Achievement that is not one of these
                // subtypes falls through the whole loop body.
                if (scoreData.kill == false)
                {
                    scoreData.kill = true;
                }
                continue;
            }
            if (ach is Achievement.SaveEnergy)
            {
                if (scoreData.energy == false)
                {
                    scoreData.energy = true;
                }
                continue;
            }
            if (ach is Achievement.DoPathOnce)
            {
                if (scoreData.path == false)
                {
                    scoreData.path = true;
                }
                continue;
            }
            if (ach is Achievement.CollectItems)
            {
                if (scoreData.collect == false)
                {
                    scoreData.collect = true;
                }
                continue;
            }
            if (ach is Achievement.CollectItemsHard)
            {
                if (scoreData.collectHard == false)
                {
                    scoreData.collectHard = true;
                }
                continue;
            }
        }
        return scoreData;
    }

    /// <summary>
    /// Stores the record under its own world and level IDs and then writes the entire saveData to
    /// disk.
    /// </summary>
    private static void SaveScoreData(ScoreData scoreDataObject)
    {
        // Check for current worldID and levelID
        ScoreData oldScoreDataObject = saveData.scoreData.Find(x => x.levelID == scoreDataObject.levelID && x.worldID == scoreDataObject.worldID);

        // If we already have a score object with the current worldID and levelID, we need-
        // -to replace it with the new scoreData object
        if (oldScoreDataObject != null)
        {
            // When LoadScoreData found an existing record, it is the same instance that is found
            // again here, so this assignment puts the same reference back in its slot.
            saveData.scoreData[saveData.scoreData.IndexOf(oldScoreDataObject)] = scoreDataObject;
        }
        else
        {
            // Reached for the record that LoadScoreData created new, which is how a level gets its
            // first entry.
            saveData.scoreData.Add(scoreDataObject);
        }

        // The whole save object is written on every call, not just the changed record.
        Serializer.SerializeData();
    }

    /// <summary>
    /// Application.Quit has no effect when the game runs inside the Unity editor.
    /// </summary>
    public static void QuitGame()
    {
        Application.Quit();
    }
    #endregion methods
}
