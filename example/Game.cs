/*
 * Builds in code the prefab assets and scenes that a Unity project keeps as files. Register runs
 * once and hands factory lambdas to Host: Host.Asset takes one under a path for each prefab, and
 * Host.Scene takes one under a name for each scene, so nothing is built until a factory is called.
 * Make, Btn, Label and Picture create named GameObjects with components, and buttons get
 * persistent listeners as if wired in the inspector. Every scene goes through Scene, which adds a
 * tagged camera, an event system and a canvas before the scene's own builder fills the canvas and
 * sets the fields its scripts read.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Example
{
	// What Unity keeps in prefab and scene files, built in code: the prefab assets and the scenes.
	public static class Game
	{
		/// <summary>
		/// Shorthand for the component types passed to Make for UI objects.
		/// </summary>
		static readonly Type RT = typeof(RectTransform), Img = typeof(Image);
		static bool registered;

		public static void Register()
		{
			// A second call returns at once, so assets and scenes are registered only once.
			if (registered) return;
			registered = true;
			RegisterPrefabs();
			RegisterScenes();
		}

		// The one helper for objects: a named GameObject under a parent (or a root), with its components.
		public static GameObject Make(string name, Transform parent, params Type[] components)
		{
			GameObject go = new GameObject(name, components);
			// SetParent with false keeps the object's local position, rotation and scale rather
			// than its world ones. With no parent, the object stays a root.
			if (parent != null) go.transform.SetParent(parent, false);
			return go;
		}

		// A button wired in the inspector to the given methods, one after the other.
		static Button Btn(string name, Transform parent, params UnityAction[] clicks)
		{
			Button button = Make(name, parent, RT, Img, typeof(Button)).GetComponent<Button>();
			// Listeners are added in the order given, so several actions run one after the other
			// on each click.
			foreach (UnityAction click in clicks) button.onClick.AddPersistentListener(click);
			return button;
		}

		// A button carrying a *Screen script, wired to its Run.
		static Button ScreenBtn<T>(string name, Transform parent) where T : Component
		{
			Button button = Btn(name, parent);
			// The delegate is bound by reflection to the instance method named Run on the new T
			// component. CreateDelegate throws if T has no Run matching UnityAction.
			button.onClick.AddPersistentListener((UnityAction)Delegate.CreateDelegate(typeof(UnityAction), button.gameObject.AddComponent<T>(), "Run"));
			return button;
		}

		static Text Label(string name, Transform parent, string text)
		{
			Text label = Make(name, parent, RT, typeof(Text)).GetComponent<Text>();
			label.text = text;
			return label;
		}

		static Image Picture(string name, Transform parent) { return Make(name, parent, RT, Img).GetComponent<Image>(); }
		static Sprite Art(string path) { return Resources.Load<Sprite>(path); }
		/// <summary>
		/// Numbered from 1: Arts("a", 3) loads a_1, a_2 and a_3.
		/// </summary>
		static Sprite[] Arts(string path, int count) { return Enumerable.Range(1, count).Select(i => Art(path + "_" + i)).ToArray(); }

		static void Animate(GameObject go, params string[] states)
		{
			// Each state becomes a clip of length 1 named after it. With the stub Animator,
			// normalizedTime then grows by deltaTime times speed each tick and reaches 1 after one
			// second at speed 1. A state not listed here has no clip and never advances.
			go.AddComponent<Animator>().runtimeAnimatorController = new RuntimeAnimatorController
			{
				name = go.name,
				animationClips = states.Select(s => new AnimationClip { name = s, length = 1 }).ToArray()
			};
		}

		#region prefabs
		static void RegisterPrefabs()
		{
			const string s = "Play/Sprites/";
			// Each call registers one tile factory. The bool says whether the tile gets a separate
			// foreground object, and the lambda sets the script's own sprites or values.
			Tile<Barrier>("Barrier", true, t => { t.barrierRed = Art(s + "barrier_red"); t.barrierPurple = Art(s + "barrier_purple"); t.barrierYellow = Art(s + "barrier_yellow"); });
			Tile<Breakable>("Breakable", true, t => { t.phase2 = Arts(s + "breakable_phase2", 2); t.phase3 = Arts(s + "breakable_phase3", 2); });
			Tile<Floor>("Floor", false, null);
			// Score values per prefab: Goal 500, Powerup 100, PowerupHard 250.
			Tile<Goal>("Goal", false, t => t.score = 500);
			Tile<Collectable>("Powerup", true, t => { t.score = 100; t.clear = false; });
			Tile<CollectableHard>("PowerupHard", true, t => { t.score = 250; t.clear = false; });
			Tile<Switch>("Switch", true, t => { t.switchRed = Art(s + "switch_red"); t.switchPurple = Art(s + "switch_purple"); t.switchYellow = Art(s + "switch_yellow"); });
			Tile<Wall>("Wall", false, t => { t.diagonalSprites = Arts(s + "wall_diagonal", 2); t.diagonalEdges = Arts(s + "wall_diagonal_edge", 2); });
			Tile<gSwitch>("gSwitch", true, t => { t.downSprite = Art(s + "gswitch_down"); t.upSprite = Art(s + "gswitch_up"); });
			Tile<Teleport>("Teleport", false, null);
			Tile<gTile>("gTile", true, t => { t.downSprite = Art(s + "gtile_down"); t.upSprite = Art(s + "gtile_up"); t.leftSprite = Art(s + "gtile_left"); t.rightSprite = Art(s + "gtile_right"); });
			Tile<Freeze>("Freeze", true, t => { t.on = Art(s + "freeze_on"); t.off = Art(s + "freeze_off"); });
			// Bomb gets an animator with four numbered states and BombExplosion.
			Tile<Bomb>("Bomb", true, t => Animate(t.gameObject, "Bomb0", "Bomb1", "Bomb2", "Bomb3", "BombExplosion"));
			Tile<BreakableWall>("BreakableWall", true, null);

			// Player has no fill, only its animator states.
			Entity<Player>("Player", null, "PlayerIdle", "PlayerIdleTap", "PlayerIdleLift", "PlayerNeutral", "PlayerClimbIdle", "PlayerWalk", "PlayerClimbHor", "PlayerClimbVer",
				"PlayerBreakHor", "PlayerBreakHorClimb", "PlayerBreakVerClimb", "PlayerWin", "PlayerDie", "PlayerSleepIntro", "PlayerSleep");
			Entity<Zombie>("Zombie", z =>
			{
				// Zombie carries a hidden Alert sprite as a child, placed up and to the right of
				// its centre.
				GameObject alert = Make("Alert", z.transform, typeof(SpriteRenderer));
				alert.transform.localPosition = new Vector3(0.3f, 0.6f, 0);
				alert.GetComponent<SpriteRenderer>().sprite = Art(s + "zombie_alert");
				alert.SetActive(false);
			}, "ZombieIdle", "ZombieIdleClimbDefault", "ZombieIdleCommon", "ZombieIdleRare", "ZombieIdleClimb", "ZombieWalk", "ZombieClimbHor", "ZombieClimbVer");
			Entity<Rock>("Rock", r => { r.sprites = Arts(s + "rock", 3); r.freezeSprites = Arts(s + "rock_frozen", 3); });
			Entity<Walker>("Walker", null, "WalkerWalk");
			Entity<Crawler>("Crawler", null, "CrawlerWalk");

			// Prefabs that are neither tiles nor entities, each registered under its full path
			// with the bare components it needs.
			Host.Asset("Play/Prefabs/Interface/Score_Floater", () => Make("Score_Floater", null, RT, typeof(Text)));
			Host.Asset("Play/Prefabs/Overlays/Circle1", () => Make("Circle1", null, typeof(SpriteRenderer)));
			Host.Asset("Play/Prefabs/Overlays/Circle2", () => Make("Circle2", null, typeof(SpriteRenderer)));
			Host.Asset("Play/Prefabs/Overlays/Line", () => Make("Line", null, typeof(LineRenderer)));
			Host.Asset("Play/Prefabs/Overlays/SpriteRender", () =>
			{
				GameObject go = Make("SpriteRender", null, typeof(SpriteRenderer), typeof(SpriteRender));
				// Three decoration sprites, in the order lamp, cart, sign.
				go.GetComponent<SpriteRender>().sprites = new[] { "lamp", "cart", "sign" }.Select(n => Art(s + "Decoration/" + n)).ToArray();
				return go;
			});
			Host.Asset("Play/Prefabs/Tutorial/Highlight", () => Make("Highlight", null, RT, Img));
			// Three AudioSource components on one object.
			Host.Asset("Play/Prefabs/Music", () => Make("Music", null, typeof(AudioSource), typeof(AudioSource), typeof(AudioSource)));
			Host.Asset("HelpInfo/Prefabs/Object_Information", () =>
			{
				Transform info = Make("Object_Information", null, RT).transform;
				Label("Title", info, string.Empty);
				Picture("Image", info);
				// Score, Breakable and Can Fall each get a child label named Value; Description
				// gets one named Text.
				foreach (string part in new[] { "Score", "Breakable", "Can Fall", "Description" })
					Label(part == "Description" ? "Text" : "Value", Make(part, info, RT).transform, string.Empty);
				return info.gameObject;
			});
		}

		// A tile: its sprite, its script, a few placeholder sprites and, for the scripts that use one, a foreground asset.
		static void Tile<T>(string name, bool foreground, Action<T> fill) where T : Tile
		{
			// Registered under Play/Prefabs/Tiles/ plus the name; the lambda builds a fresh object
			// each time it is called.
			Host.Asset("Play/Prefabs/Tiles/" + name, () =>
			{
				T tile = Make(name, null, typeof(SpriteRenderer), typeof(T)).GetComponent<T>();
				// Three placeholder sprites from the lower-cased name: Barrier gives
				// Play/Sprites/barrier_1 to barrier_3.
				tile.sprites = Arts("Play/Sprites/" + name.ToLower(), 3);
				// The foreground is a separate root object, not a child of the tile.
				if (foreground) tile.foreground = Make(name + "_Foreground", null, typeof(SpriteRenderer));
				// fill runs last, after the sprites and foreground are set.
				fill?.Invoke(tile);
				return tile.gameObject;
			});
		}

		// An entity: its sprite, its script and an animator holding a clip for every state the scripts play.
		static void Entity<T>(string name, Action<T> fill, params string[] states) where T : Entity
		{
			Host.Asset("Play/Prefabs/Objects/" + name, () =>
			{
				T entity = Make(name, null, typeof(SpriteRenderer), typeof(T)).GetComponent<T>();
				// One sprite from the lower-cased name: Zombie loads Play/Sprites/zombie.
				entity.GetComponent<SpriteRenderer>().sprite = Art("Play/Sprites/" + name.ToLower());
				Animate(entity.gameObject, states);
				fill?.Invoke(entity);
				return entity.gameObject;
			});
		}
		#endregion

		#region scenes
		// Every scene: a main camera, an event system and a canvas for the rest.
		static void Scene(string name, Action<GameObject, Transform> build)
		{
			Host.Scene(name, () =>
			{
				// Tagged MainCamera so that Camera.main finds it; the stub's Camera.main also
				// requires the camera to be enabled.
				GameObject camera = Make("Main Camera", null, typeof(Camera), typeof(Saturation));
				camera.tag = "MainCamera";
				Make("EventSystem", null, typeof(EventSystem));
				// The canvas is a root with only a RectTransform; build gets the camera and the
				// canvas transform to add to.
				build(camera, Make("Canvas", null, RT).transform);
			});
		}

		/// <summary>
		/// Levels in each world, indexed from 0: world 1 has 6 levels and world 2 has 1.
		/// </summary>
		static readonly int[] levelsPerWorld = { 6, 1 };

		static void RegisterScenes()
		{
			Scene("loading", (camera, ui) =>
			{
				Make("Loading", ui, RT, typeof(Loading), typeof(LoadingInterface));
				Label("Title", ui, "Loading...");
			});
			Scene("mainmenu", (camera, ui) =>
			{
				GameObject menu = Make("Menu", ui, RT, typeof(MainMenu), typeof(MainMenuInterface));
				menu.GetComponent<MainMenu>().gui = menu.GetComponent<MainMenuInterface>();
				Label("Title", ui, "Main menu");
				ScreenBtn<PlayScreen>("Play", ui);
				ScreenBtn<LevelselectScreen>("Levelselect", ui);
				ScreenBtn<HelpInfoScreen>("HelpInfo", ui);
				ScreenBtn<SettingsScreen>("Settings", ui);
				ScreenBtn<LeaderboardsScreen>("Leaderboards", ui);
			});
			foreach (string name in new[] { "settings", "leaderboards" })
				Scene(name, (camera, ui) =>
				{
					// Each foreach pass has its own name variable, so each lambda builds its own
					// title: settings gives Settings.
					Label("Title", ui, char.ToUpper(name[0]) + name.Substring(1));
					ScreenBtn<MainmenuScreen>("Back", ui);
				});
			Scene("levelselect", LevelSelect);
			Scene("level", Level);
			Scene("helpinfo", HelpInfo);
			// The level editor scene adds one root object and nothing under the canvas.
			Scene("leveleditor", (camera, ui) => Make("LevelBuilderPlaytesting", null, typeof(LevelBuilderPlaytesting)));
		}

		static void LevelSelect(GameObject camera, Transform ui)
		{
			GameObject select = Make("Levelselect", ui, RT, typeof(Levelselect), typeof(LevelselectInterface));
			LevelselectInterface gui = select.GetComponent<LevelselectInterface>();
			select.GetComponent<Levelselect>().gui = gui;
			// Back is wired straight to the Levelselect script; the world buttons step by -1 and
			// +1.
			Btn("Back", ui, select.GetComponent<Levelselect>().BackButton);
			gui.previousWorldButton = Btn("PreviousWorld", ui, () => gui.SwitchWorld(-1)).gameObject;
			gui.nextWorldButton = Btn("NextWorld", ui, () => gui.SwitchWorld(1)).gameObject;
			// One slot longer than the world count, so the index equals the world number;
			// worlds[0] stays null.
			gui.worlds = new GameObject[levelsPerWorld.Length + 1];
			for (int w = 1; w <= levelsPerWorld.Length; w++)
			{
				Transform world = (gui.worlds[w] = Make("world_" + w, ui, RT)).transform;
				Label("Title", world, "World " + w);
				for (int n = 1; n <= levelsPerWorld[w - 1]; n++)
				{
					// A copy per pass, because the for variable n is shared by every lambda of a
					// world. Without the copy, every button of world 1 would load level 7, the
					// value n has after its loop.
					int level = n;
					Transform button = Btn("Level" + n, world, () => gui.LoadLevel(level)).transform;
					// Only world 1, level 1 starts unlocked.
					Picture("Lock", button).gameObject.SetActive(w > 1 || n > 1);
					// A single star image under Stars, disabled.
					Picture("Star1", Make("Stars", button, RT).transform).enabled = false;
					Label("Text", button, n.ToString());
				}
			}
		}

		static void Level(GameObject camera, Transform ui)
		{
			Play play = camera.AddComponent<Play>();
			Decorator decorator = camera.AddComponent<Decorator>();
			// Play and Decorator live on the camera, and one empty array serves as both decoration
			// lists.
			decorator.floorDecoration = decorator.wallDecoration = new Sprite[0];
			Transform root = Make("Interface", ui, RT, typeof(Interface)).transform;
			Interface gui = play.gui = root.GetComponent<Interface>();
			const string s = "Play/Sprites/";
			gui.achievementSucceeded = Art(s + "achievement_succeeded");
			gui.speedButton1Sprite = Art(s + "speed_1");
			gui.speedButton2Sprite = Art(s + "speed_2");
			gui.speedButton4Sprite = Art(s + "speed_4");
			// The path is the Score_Floater asset registered in RegisterPrefabs.
			gui.scoreFloater = Resources.Load<GameObject>("Play/Prefabs/Interface/Score_Floater");

			// HUD: energy, level name and the buttons along the edge.
			gui.healthInfo = Make("HealthInfo", root, RT);
			Transform health = gui.healthInfo.transform;
			Label("Health_Text_Live", Make("Health_Text", health, RT).transform, "0");
			Transform bar = Make("Health_Bar", health, RT).transform;
			// The amount and preview bars get the same top-right offset, 200 by 20.
			Picture("Health_Bar_Amount", bar).GetComponent<RectTransform>().offsetMax = new Vector2(200, 20);
			gui.healthBarAmountPreview = Picture("Health_Bar_Preview", bar).gameObject;
			gui.healthBarAmountPreview.GetComponent<RectTransform>().offsetMax = new Vector2(200, 20);
			Picture("Health_Background_Sprite", health);
			gui.ingameInfo = Make("IngameInfo", root, RT);
			gui.currentLevelInfo = Label("CurrentLevel_Text", gui.ingameInfo.transform, string.Empty).gameObject;
			gui.achievemensShow = Btn("AchievementShow", root, gui.ShowAchievements).gameObject;
			// The speed button passes 0 to SetSpeed.
			gui.speedButton = Btn("Speed", root, () => gui.SetSpeed(0));
			gui.resetButton = Btn("Reset", root, gui.Reset).gameObject;
			gui.mainMenuButton = Btn("Pause", root, gui.ShowPause).gameObject;
			Btn("Play", root, gui.Play);
			gui.tutorialShow = Btn("TutorialShow", root, gui.ShowTutorial).gameObject;

			// Pause menu and its settings panel.
			Transform pause = (gui.pauseMenu = Make("PauseMenu", root, RT)).transform;
			// Resume calls the same ShowPause as the Pause button.
			Btn("Resume", pause, gui.ShowPause);
			Btn("Settings", pause, () => gui.ShowSettings(true));
			Btn("Retry", pause, gui.RetryButton);
			Btn("LevelSelect", pause, gui.LevelSelect);
			Btn("MainMenu", pause, gui.MainMenu);
			Btn("Quit", pause, gui.Quit);
			Transform settings = (gui.settings_Panel = Make("Settings_Panel", root, RT)).transform;
			// Both volume sliders are objects named Slider with an SFXhandle, one under Sfx Volume
			// and one under Music Volume.
			gui.sfxSlider = Make("Slider", Make("Sfx Volume", settings, RT).transform, RT, typeof(Slider), typeof(SFXhandle));
			gui.musicSlider = Make("Slider", Make("Music Volume", settings, RT).transform, RT, typeof(Slider), typeof(SFXhandle));
			Btn("CloseSettings", settings, () => gui.ShowSettings(false));

			// Achievements of the level.
			Transform achievements = (gui.achievementsPanel = Make("AchievementsPanel", root, RT, typeof(AchievementPopup))).transform;
			// Three entries, Achievement1 to Achievement3, each with an Image and a Text.
			achievements.GetComponent<AchievementPopup>().achievements = Enumerable.Range(1, 3).Select(i =>
			{
				Transform a = Make("Achievement" + i, achievements, RT).transform;
				Picture("Image", a);
				Label("Text", a, string.Empty);
				return a;
			}).ToArray();
			Btn("CloseAchievements", achievements, gui.ShowAchievements);

			// Tutorial slides.
			Tutorial tutorial = play.tut = (gui.tutorial = Make("Tutorial", root, RT, typeof(Tutorial))).GetComponent<Tutorial>();
			tutorial.slide = Picture("Slide", tutorial.transform);
			tutorial.pageNumber = Label("PageNumber", tutorial.transform, string.Empty);
			tutorial.moveLeft = Btn("MoveLeft", tutorial.transform, () => tutorial.MoveToSlide(-1));
			tutorial.moveRight = Btn("MoveRight", tutorial.transform, () => tutorial.MoveToSlide(1));
			// Loads Tutorial/slide_1 to slide_3.
			tutorial.slides = Arts("Tutorial/slide", 3);
			Btn("CloseTutorial", tutorial.transform, () => gui.ShowTutorial(false));

			// End score with achievements, stars, stamp and share button.
			Transform end = (gui.endScore_Panel = Make("EndScore_Panel", root, RT, typeof(EndScorePopup))).transform;
			EndScorePopup popup = end.GetComponent<EndScorePopup>();
			popup.achievementParents = Enumerable.Range(1, 3).Select(i =>
			{
				Transform a = Make("EndAchievement" + i, end, RT).transform;
				Picture("Background", a);
				Picture("Foreground", a);
				Label("Text", a, string.Empty);
				// The cast holds because Make added a RectTransform.
				return (RectTransform)a;
			}).ToArray();
			popup.starForegrounds = Enumerable.Range(1, 3).Select(i => Picture("Star" + i, end)).ToArray();
			popup.stamp = Picture("Stamp", end).GetComponent<RectTransform>();
			// The stamp starts hidden.
			popup.stamp.gameObject.SetActive(false);
			popup.fb_button = Btn("Share", end, gui.Share).transform;
			Btn("Next", end, gui.NextButton);
			Btn("EndRetry", end, gui.RetryButton);
			Btn("EndLevelSelect", end, gui.LevelSelect);

			// Rate message.
			Transform rate = (gui.rateMessage = Make("RateMessage", root, RT)).transform;
			// Each rate button runs its own handler and then HideRate.
			Btn("RateNow", rate, gui.RateNow, gui.HideRate);
			Btn("RateLater", rate, gui.RateLater, gui.HideRate);
			Btn("NeverRate", rate, gui.NeverRate, gui.HideRate);

			// Every popup starts hidden, leaving the HUD buttons and the health and level info
			// shown.
			foreach (GameObject hidden in new[] { gui.pauseMenu, gui.settings_Panel, gui.achievementsPanel, gui.tutorial, gui.endScore_Panel, gui.rateMessage })
				hidden.SetActive(false);
		}

		static void HelpInfo(GameObject camera, Transform ui)
		{
			GameObject help = Make("HelpInfo", ui, RT, typeof(HelpInfo), typeof(HelpInfoInterface));
			HelpInfoInterface gui = help.GetComponent<HelpInfoInterface>();
			// The subject panel and the object list are siblings of HelpInfo under the canvas.
			Transform subject = (gui.helpSubject = Make("HelpSubject", ui, RT)).transform;
			GameObject animation = Picture("SubjectAnimation", subject).gameObject;
			Animate(animation, "Animation1", "Animation2", "Animation3", "Animation4");
			// Animate added this Animator just above.
			gui.subjectAnimator = animation.GetComponent<Animator>();
			gui.subjectTitle = Label("SubjectTitle", subject, string.Empty);
			gui.subjectText = Label("SubjectText", subject, string.Empty);
			gui.nextButton = Btn("Next", subject, gui.Next).gameObject;
			Picture("Image", gui.nextButton.transform);
			gui.previousButton = Btn("Previous", subject, gui.Previous).gameObject;
			Picture("Image", gui.previousButton.transform);
			gui.objectList = Make("ObjectList", ui, RT);
			gui.objectGrid = Make("ObjectGrid", gui.objectList.transform, RT);
			// The object list, with its grid, starts hidden; Switch is wired to gui.Switch.
			gui.objectList.SetActive(false);
			Btn("Switch", ui, gui.Switch);
			ScreenBtn<MainmenuScreen>("Back", ui);
		}
		#endregion
	}
}
