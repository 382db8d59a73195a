using System;
using System.Collections.Generic;
using UnityEngine.SceneManagement;
using System.Linq;
using UnityEngine;

public class Play : MonoBehaviour
{
	public static System.Random Random { get; private set; }
	public Interface gui; //The level's user interface overlay.
	public Tutorial tut;
	/// <summary>
	/// Indexed grid[x][y], with y = 0 the bottom row of the level.
	/// </summary>
	private Tile[][] grid; //Tile[]=[][]Arranged in columns;
	private Transform tiles; //Parent object for tiles.

	private int levelWidth; //Number of columns; the level's width.
	private int levelHeight; //Number of rows; the level's height.
	private int levelHealth;
	private int levelGold;
	private int levelSilver;
	private int levelBronze;
	public int amountOfTimesPathDrawn;

	private float gridTime; //The amount of time that the level has lasted.
	public float GridTime
	{
		get { return gridTime; }
		set { gridTime = value; }
	}

	private int framecount;
	private int turn;

	[HideInInspector]public Player player; //A cached reference to the player.
	[HideInInspector] public List<Bomb> bombs; //A list of every bomb object.
	[HideInInspector] public List<Rock> rocks; //A list of every rock object.
	[HideInInspector] public List<Walker> walkers; //A list of every walker object.
	[HideInInspector] public List<Zombie> zombies; //A list of every zombie object.
	[HideInInspector] public List<Crawler> crawlers; //A list of every crawler object.
	[HideInInspector] public List<Enemy> enemies; //A list of every enemy object.
	[HideInInspector] public List<Entity> entities; //A list of every entity object.

    public int MaxHealth{
		get { return levelHealth; }
	}

	public int Gold
	{
		get { return levelGold; }
	}

	public int Silver
	{
		get { return levelSilver; }
	}

	public int Bronze
	{
		get { return levelBronze; }
	}

    public int Turn
    {
		get { return turn; }
    }

	public int LevelHeight
	{
		get { return levelHeight; }
	}

	public int LevelWidth
	{
		get { return levelWidth; }
	}

	private Direction gravity = Direction.Down;
	public Direction Gravity
	{
		get { return gravity; }
		set { gravity = value; }
	}

	public List<Entity> movingEntities = new List<Entity>();
	public bool playerBlocked = true;

	public List<Achievement> achievements = new List<Achievement>();

	public void Start()
	{
		GameManager.Initialize();
		StateController.state = State.thinking;
		StateController.level = this;
		string levelData = LevelController.GetLevel();

		if (levelData == null)
		{
			return;
		}
		else
		{
			Random = LevelController.GetRandom();

			//Instantiate tile group to game world
			tiles = new GameObject("Tiles").transform;

			List<string> rows = new List<string>(levelData.Replace("\r", string.Empty).Split('\n'));

			// Achievement lines are looked for only among the first three lines.
			for (int i = 0; i < 3; i++)
			{
				if (i < rows.Count)
				{
					CheckForAchievement(rows[i]);
				}
			}

			// With no achievement line, the first line is metadata, e.g. "10 0 0": 10 energy, gold
			// 0, silver 0.
			if (achievements.Count == 0)
			{
				//Read metadata on first row
				string[] meta = rows[0].Split();
				levelHealth = int.Parse(meta[0]);
				levelGold = int.Parse(meta[1]);
				levelSilver = int.Parse(meta[2]);
				levelBronze = 0;
			}

			// One line is skipped per achievement, so achievement lines must lead the file and
			// each must add exactly one. With none, the metadata line is skipped.
			rows = new List<string>(rows.Skip(achievements.Count == 0 ? 1 : achievements.Count));


			// "-s x y name" lines place decorative sprites; a bad one is logged and dropped.
			while (rows[0].StartsWith("-s"))
			{
				try
				{
					string[] meta = rows[0].Split();
					Vector2 spritePosition = new Vector2( int.Parse(meta[1]), int.Parse(meta[2]));
					SpriteRender temp = Instantiate(GameManager.go_spriteRender, spritePosition, Quaternion.identity).GetComponent<SpriteRender>();
					temp.SetSprite(meta[3]);
				}
				catch (Exception e) { Logger.Log("Could not spawn sprite: " + rows[0], "log"); Logger.Log(e.Message, "log"); }
				rows = new List<string>(rows.Skip(1));
			}

			//Resize the camera and grid size if too wide or small
			rows = Resize(rows);

			//Init tile arrays
			grid = new Tile[rows[0].Length][];
			// Width comes from the first row, so every row is taken to be that long.
			for (int i = 0; i < grid.Length; i++)
			{
				grid[i] = new Tile[rows.Count];
			}

			//Go through each row and each character
			levelWidth = rows[0].Length;
			levelHeight = rows.Count;
			for (int i = 0; i < rows.Count; i++)
			{
				string row = rows[rows.Count - i - 1];
				for (int j = 0; j < row.Length; j++)
				{
					//Spawn tile based on character
					SpawnTile(j, i, row[j]);
				}
			}

			//Access newly spawned tile.
			foreach (Tile tile in GetTiles())
			{
				// Runs only once every tile exists, so all neighbours are already in the grid.
				tile.Create(); //Call Awake-equivalent;
			}
			//Show GUI interface
			if (gui)
			{
				gui.Initialize(this);
			}

			RockAI.frozen = false;
			//Unpause if already paused
			if (StateController.paused) StateController.TogglePaused();

			Audio.MuteTrack(true);

			/*
			 * Cache references to data objects
			 * Tec Note:
			 * This is where data objects are searched for using the FindObject... Unity methods
			 * The methods, FindObjects... look for objects in the scene that are those types
			 * This is costly and should be used sparingly, ideally only at the very beginning of each scene load
			 * Any object you create in the scene could lazy load a reference
			 */
			player = FindObjectOfType<Player>();
			bombs = new List<Bomb>(FindObjectsOfType<Bomb>().ToList().OrderBy(x => x.x).ThenBy(x => x.y));
			rocks = new List<Rock>(FindObjectsOfType<Rock>().ToList());
			walkers = new List<Walker>(FindObjectsOfType<Walker>());
			zombies = new List<Zombie>(FindObjectsOfType<Zombie>());
			crawlers = new List<Crawler>(FindObjectsOfType<Crawler>());
			enemies = new List<Enemy>(FindObjectsOfType<Enemy>());
			entities = new List<Entity>(FindObjectsOfType<Entity>());
			entities.RemoveAt(entities.FindIndex(x => x as Player));

			foreach (Achievement achievement in achievements)
			{
				if (achievement is Achievement.KillAllEnemies)
				{
					(achievement as Achievement.KillAllEnemies).amountOfEnemies = enemies.Count;
				}
				else if (achievement is Achievement.CollectItems)
				{
					(achievement as Achievement.CollectItems).amountOfCollectables = FindObjectsOfType<Collectable>().Length;
                }
				else if (achievement is Achievement.CollectItemsHard)
				{
					(achievement as Achievement.CollectItemsHard).amountOfCollectables = FindObjectsOfType<CollectableHard>().Length;
				}
			}

			// Flags earned on an earlier play of this level carry over as backups.
			ScoreData scoreData = GameManager.saveData.scoreData.Where(x => x.levelID == GameManager.saveData.level && x.worldID == GameManager.saveData.world).FirstOrDefault();

			if (scoreData != null)
			{
				foreach (Achievement achievement in achievements)
				{
					if (achievement is Achievement.KillAllEnemies)
					{
						achievement.successfulBackup = scoreData.kill;
					}
					else if (achievement is Achievement.SaveEnergy)
					{
						achievement.successfulBackup = scoreData.energy;
					}
					else if (achievement is Achievement.DoPathOnce)
					{
						achievement.successfulBackup = scoreData.path;
					}
					else if (achievement is Achievement.CollectItems)
					{
						achievement.successfulBackup = scoreData.collect;
					}
					else if (achievement is Achievement.CollectItemsHard)
					{
						achievement.successfulBackup = scoreData.collectHard;
					}
				}
			}

			//Center camera
			Vector3 position = new Vector3((LevelWidth - 1) / 2f, (levelHeight - 1) / 2f, -1);
			float size = ((float) LevelWidth / 2f) / GetComponent<Camera>().aspect;
			Camera.main.orthographicSize = size;
			Camera.main.transform.position = position;

			//Set audio volume
			Audio.SetVolume();

			/*
			 * Decorate level with random things
			 */
			FindObjectOfType<Decorator>().Decorate(this);
		}
	}

	private void CheckForAchievement(string line)
	{
		// Only these spellings count; any other line adds nothing and is not skipped as an
		// achievement line.
		if (line == "kill" || line == "Kill")
		{
			achievements.Add( new Achievement.KillAllEnemies());
		}else if(line == "path" || line == "Path")
		{
			achievements.Add(new Achievement.DoPathOnce());
		}else if (line == "collect" || line == "Collect")
		{
			achievements.Add(new Achievement.CollectItems());
		}else if(line == "collectHard" || line == "CollectHard" || line == "collecthard")
		{
			achievements.Add(new Achievement.CollectItemsHard());
		}
		else
		{
			// "energy-H-T" sets the level's energy to H and hands H and T to SaveEnergy, e.g.
			// "energy-9-4" gives 9 energy.
			string[] achievementSplit = line.Split('-');

			if (achievementSplit != null && achievementSplit.Length > 1)
			{
				if (achievementSplit[0] == "energy" || achievementSplit[0] == "Energy")
				{
					levelHealth = int.Parse(achievementSplit[1]);
					achievements.Add(new Achievement.SaveEnergy(levelHealth, int.Parse(achievementSplit[2])));
				}
			}
		}
	}

	/*
	 * Take a block character and create a tile in response
	 */
	public void SpawnTile(int x, int y, char character)
	{
		GameObject tileObj = Config.GetTileFromChar(character, this);
		// A character gives a tile prefab or an entity prefab. An entity gets a default tile
		// beneath it and is parented to that tile at its centre.
		if (tileObj.GetComponent<Tile>() != null)
		{
			grid[x][y] = Instantiate(tileObj, new Vector3(x, y, 0), Quaternion.identity).GetComponent<Tile>();
		}
		else
		{
			grid[x][y] = Instantiate(Config.GetDefaultTile(), new Vector3(x, y, 0), Quaternion.identity).GetComponent<Tile>();
			grid[x][y].entities = new List<Entity>{Instantiate(tileObj, Vector3.zero, Quaternion.identity).GetComponent<Entity>()};
			grid[x][y].entities[0].transform.SetParent(grid[x][y].transform, false);
			grid[x][y].entities[0].tile = grid[x][y];
			grid[x][y].entities[0].hitBoxTile = grid[x][y];
		}
		grid[x][y].x = x;
		grid[x][y].y = y;
		grid[x][y].transform.SetParent(tiles);
		grid[x][y].GetComponent<Tile>().character = character;
		grid[x][y].level = this;
	}

	/*
	 * Return list for all tiles
	 */
	public IEnumerable<Tile> GetTiles()
	{
		return grid.SelectMany(x => x); //2D array to 1D enumerable
	}

	/*
	 * Take a screen position then return a tile
	 */
	public Tile GetTile(Vector2 pos)
	{
		try
		{
			// Rounds to the nearest cell, e.g. (2.4, 0.6) gives grid[2][1]; a cell off the grid
			// gives null.
			return grid[Convert.ToInt32(pos.x)][Convert.ToInt32(pos.y)];
		}
		catch
		{
			return null;
		}
	}

	/*
	 * Take mouse position and return a tile
	 */
	public Tile GetTile()
	{
		return GetTile(GetComponent<Camera>().ScreenToWorldPoint(Input.mousePosition));
	}

	/*
	 * Take a tile, get a direction and return an adjacent tile
	 */
	public Tile GetTile(Vector2 pos, Direction direction)
	{
		switch (direction)
		{
		case Direction.Up:
			return GetTile(new Vector2(pos.x, pos.y + 1));
		case Direction.Right:
			return GetTile(new Vector2(pos.x + 1, pos.y));
		case Direction.Down:
			return GetTile(new Vector2(pos.x, pos.y - 1));
		case Direction.Left:
			return GetTile(new Vector2(pos.x - 1, pos.y));
		default:
			return null;

		}
	}

	private void Update()
	{
		if (StateController.state == State.running && !player.win)
		{ 
			// A new AI step starts only when nothing is moving or the player is blocked.
			if (movingEntities.Count == 0 || playerBlocked)
			{
				gridTime = 0;

				/*
				 * Apply enemy AI
				 */
				BombAI.Apply ( this );
				RockAI.Apply ( this );
				WalkerAI.Apply ( this );
				ZombieAI.Apply ( this );
				CrawlerAI.Apply ( this );

				/*
				 * Apply player AI, must be after enemies to allow enemies to move first
				 */
				PlayerAI.Apply ( this );

				// Deaths are settled only after every mover, player included, has moved.
				EnemyAI.CheckDie ( this );
				PlayerAI.CheckDie ( this );

				// Steps on back-to-back frames count as one turn, and a step with the player
				// blocked counts as none.
				if (framecount + 1 != Time.frameCount && !playerBlocked)
				{
					turn++;
				}
				framecount = Time.frameCount;
			}
		}
    }

	public void IncreaseMovingEntities(Entity entity)
	{
		movingEntities.Add(entity);
	}

	public void DecreaseMovingEntities(Entity entity)
	{
		movingEntities.Remove(entity);
	}

	/*
	 * Recenter and resize the screen if it's too wide or too small
	 */
	private List<string> Resize(List<string> rows)
	{
		float ratio = GetComponent<Camera>().aspect;
		// Pads each row with X on both sides until width/height reaches the camera aspect, adding
		// 2 columns a pass.
		while ((float) rows[0].Length / rows.Count < ratio)
		{
			for (int i = 0; i < rows.Count; i++)
			{
				rows[i] = "X" + rows[i] + "X";
			}
		}
		string empty = new string('X', rows[0].Length);
		// Then adds X rows, first below and then above, while the level is wider than the aspect.
		// An odd k forces the second row of each pair, so 6x3 at 16:9 becomes 6x5.
		for (int k = 0, l = 0; k++ % 2 == 1 || ((float)rows[0].Length / rows.Count) > ratio; l++)
		{
			if (l % 2 == 1)
			{
				rows.Insert(0, empty);
			}
			else
			{
				rows.Insert(rows.Count, empty);
			}
		}
		return rows;
	}
}
