/*
 * Runs one typed line against the live game. Execute splits the line into words and passes the
 * first word's case to a helper that drives UI components, mouse input on the level or the level
 * builder. It then lets any scene the command opened settle. Bad arguments throw parse or index
 * exceptions, and those are answered with the usage line; other exceptions are logged by type. A
 * false result ends the read loop.
 */
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Object = UnityEngine.Object;

namespace Example
{
	// The typed commands, one a line: taps, slides, drawn paths, waiting, looking and the level builder.
	public static class Commands
	{
		const string Usage = "usage: click NAME | slide NAME VALUE | drag X,Y X,Y ... | wait SECONDS | show | builder new W H ENERGY | builder place X Y C | builder save WORLD NAME | builder load WORLD NAME | quit";
		static LevelBuilder builder;

		public static bool Execute(string line)
		{
			string[] words = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
			if (words.Length == 0) return !Host.quit;
			// Everything after the command word, with inner spaces kept, so names with spaces
			// work: "click Level 1" gives rest "Level 1".
			string rest = line.Trim().Substring(words[0].Length).Trim();
			// Taken before the command runs so Settle can tell whether the command switched
			// scenes.
			Scene scene = SceneManager.GetActiveScene();
			try
			{
				switch (words[0])
				{
					case "quit": return false;
					case "click": Click(rest); break;
					// The last word is the value and the text before it is the name: "slide Slider
					// 0.5" gives name Slider and value 0.5. If rest has no space, LastIndexOf
					// gives -1, Substring throws, and the usage line is logged.
					case "slide": Slide(rest.Substring(0, rest.LastIndexOf(' ')).Trim(), Number(words[words.Length - 1])); break;
					// Each word is an X,Y pair. A word without a comma throws
					// IndexOutOfRangeException and a non-number throws FormatException; both are
					// caught below.
					case "drag": Drag(words.Skip(1).Select(w => w.Split(',')).Select(xy => new Vector3(Number(xy[0]), Number(xy[1]), 0)).ToArray()); break;
					case "wait": Host.Run(Number(words[1])); break;
					case "show": Show(); break;
					case "builder": Builder(words); break;
					default: Host.Log(Usage); break;
				}
			}
			catch (Exception e) when (e is FormatException || e is IndexOutOfRangeException || e is ArgumentOutOfRangeException)
			{
				Host.Log(Usage);
			}
			catch (Exception e)
			{
				Host.Log(e.GetType().Name + " in " + words[0] + ": " + e.Message);
			}
			Settle(scene);
			return !Host.quit;
		}

		// A scene that has just opened gets its first frames (Start, then its clones' Start) before the next input.
		public static void Settle(Scene scene)
		{
			// Each pass adopts the newly active scene and runs two frames. If those frames load
			// yet another scene, the loop goes round again.
			while (SceneManager.GetActiveScene() != scene && !Host.quit)
			{
				scene = SceneManager.GetActiveScene();
				Frames(2);
			}
		}

		/// <summary>
		/// Invariant culture, so "0.5" parses the same under any system locale.
		/// </summary>
		static float Number(string word) { return float.Parse(word, CultureInfo.InvariantCulture); }
		static void Frames(int count) { for (int i = 0; i < count && !Host.quit; i++) Host.Frame(); }

		static void Click(string name)
		{
			GameObject go = GameObject.Find(name);
			Button button = go ? go.GetComponent<Button>() : null;
			if (button == null) { Host.Log("no button " + name); return; }
			if (!button.interactable) { Host.Log(name + " is not interactable"); return; }
			if (EventSystem.current) EventSystem.current.SetSelectedGameObject(go);
			// A handler's exception is logged here, so the frame after the click still runs.
			try { button.onClick.Invoke(); }
			catch (Exception e) { Host.Log(e.GetType().Name + " in click " + name + ": " + e.Message); }
			Host.Frame();
		}

		static void Slide(string name, float value)
		{
			GameObject go = GameObject.Find(name);
			Slider slider = go ? go.GetComponent<Slider>() : null;
			if (slider == null) { Host.Log("no slider " + name); return; }
			slider.value = value;
			// Pointer-up handlers are called after the value is set, as when a finger lets go of a
			// real slider.
			foreach (IPointerUpHandler handler in go.GetComponents<IPointerUpHandler>()) handler.OnPointerUp(new PointerEventData(EventSystem.current));
			Host.Frame();
		}

		// The finger lands on the first cell, moves through the others a few frames each, and lifts.
		static void Drag(Vector3[] cells)
		{
			if (!Object.FindObjectOfType<Play>() || !Camera.main || cells.Length == 0) { Host.Log("drag: no level or no cells"); return; }
			if (EventSystem.current) EventSystem.current.SetSelectedGameObject(null);
			Vector3 position = Vector3.zero;
			foreach (Vector3 cell in cells)
			{
				// Cells are world coordinates, turned into screen points by the main camera, and
				// the press is held over each cell for three frames. "drag 1,2 3,2" holds at
				// (1,2), then at (3,2), then lifts at (3,2).
				position = Camera.main.WorldToScreenPoint(cell);
				Host.Mouse(position, true);
				Frames(3);
			}
			Host.Mouse(position, false);
			Frames(1);
		}

		static void Show()
		{
			Host.Log("scene: " + SceneManager.GetActiveScene().name);
			foreach (Text text in Object.FindObjectsOfType<Text>())
				Host.Log(text.name + ": " + text.text.Replace("\r", string.Empty).Replace('\n', ' '));
			Play play = Object.FindObjectOfType<Play>();
			if (!play || play.LevelWidth == 0) return;
			for (int y = play.LevelHeight - 1; y >= 0; y--)
				Host.Log(new string(Enumerable.Range(0, play.LevelWidth).Select(x => Cell(play.GetTile(new Vector2(x, y)))).ToArray()));
			Interface gui = play.gui;
			bool won = play.player && play.player.win, died = play.player && play.player.died;
			Host.Log("state: " + StateController.state + ", won: " + won.ToString().ToLower() + ", died: " + died.ToString().ToLower()
				+ ", energy: " + gui.currentHealth + "/" + gui.maxHealth + ", gold: " + gui.collectablesFound
				+ ", diamonds: " + gui.collectablesHardFound + ", monsters: " + gui.enemiesKilled);
		}

		static char Cell(Tile tile)
		{
			// A missing tile prints blank. Otherwise the first active entity prints its type's
			// initial, so a Zombie prints Z. Failing that, the tile prints its own character if
			// its tileset prefab holds a Tile, else '.'.
			if (!tile) return ' ';
			Entity entity = tile.entities.FirstOrDefault(e => e && e.gameObject.activeInHierarchy);
			if (entity) return entity.GetType().Name[0];
			return Config.tileSet[tile.character].GetComponent<Tile>() ? tile.character : '.';
		}

		// The level builder, driven as the Unity editor drives it from its inspector.
		static void Builder(string[] words)
		{
			if (!builder)
			{
				GameObject go = new GameObject("Level Builder");
				// The object stays inactive until charToSprite is filled, so whatever LevelBuilder
				// does on activation finds the sprite table.
				go.SetActive(false);
				builder = go.AddComponent<LevelBuilder>();
				// Each character from objects, blocks and tileset keys maps once to the sprite
				// named by its character code: '#' would load tile_35.
				builder.charToSprite = builder.availableObjects.Concat(builder.availableBlocks).Concat(Config.tileSet.Keys).Distinct()
					.Select(c => new LevelBuilder.CharToSprite(c, Resources.Load<Sprite>("LevelEditor/Sprites/tile_" + (int)c))).ToArray();
				Object.DontDestroyOnLoad(go);
				go.SetActive(true);
			}
			switch (words[1])
			{
				case "new":
					builder.InstantiateNewLevel(new LevelBuilder.Point(int.Parse(words[2]), int.Parse(words[3])));
					builder.FillPlacedCharacters();
					builder.FillPlacedSprites(builder.GetSpriteBasedOnChar(builder.defaultChar));
					builder.levelEnergy = int.Parse(words[4]);
					builder.levelScore = builder.levelHighScore = 0;
					break;
				// Placing returns early and skips the status line below.
				case "place": builder.PlaceTile(new LevelBuilder.Point(int.Parse(words[2]), int.Parse(words[3])), words[4][0]); return;
				case "save": builder.levelPath = words[2]; builder.levelName = words[3]; builder.SaveLevel(); break;
				case "load": builder.levelPath = words[2]; builder.levelName = words[3]; builder.LoadLevel(); break;
				default: Host.Log(Usage); return;
			}
			Host.Log("builder: " + builder.levelPath + "/" + builder.levelName + " " + builder.sizeX + "x" + builder.sizeY + ", energy " + builder.levelEnergy);
			// Only new and load print the grid, top row first.
			if (words[1] == "new" || words[1] == "load")
				for (int y = builder.sizeY - 1; y >= 0; y--)
					Host.Log(new string(Enumerable.Range(0, builder.sizeX).Select(x => builder.placedCharacters[x, y]).ToArray()));
		}
	}
}
