using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Example;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Starts the game as the example does, in a save folder (and, for a test's own levels, a data folder) of its own.
public abstract class GameTest : IDisposable
{
	/// <summary>
	/// Every Host.Log line lands here, and Dispose fails the test if any line mentions an
	/// exception.
	/// </summary>
	protected readonly List<string> log = new List<string>();
	/// <summary>
	/// Each test gets fresh temporary save and data folders, which Dispose deletes.
	/// </summary>
	protected readonly string save = Directory.CreateTempSubdirectory("save").FullName;
	protected readonly string data = Directory.CreateTempSubdirectory("data").FullName;
	/// <summary>
	/// Four levels up from the test binary, into src/Assets.
	/// </summary>
	protected static readonly string shipped = Path.GetFullPath(Path.Combine(AppContext.BaseDirectory, "../../../../src/Assets"));

	protected GameTest()
	{
		Game.Register();
		Host.Log = log.Add;
		Host.quit = false;
		Host.dataPath = shipped;
		Host.persistentDataPath = GameManager.persistentDataPath = save;
		// The popup chances are fixed; tests that need the popups lower them.
		GameManager.showFB_chance = 5;
		GameManager.showRate_chance = 6;
		GameManager.testLevelFullPath = string.Empty;
		Restart();
	}

	// Starts the game again from the loading scene, reading the save folder anew.
	protected void Restart()
	{
		// Cleared so that GameManager.Initialize reads the save folder again; two frames let the
		// loading scene run.
		GameManager.initialized = false;
		SceneManager.LoadScene("loading");
		Host.Frame();
		Host.Frame();
	}

	public void Dispose()
	{
		Assert.DoesNotContain(log, line => line.Contains("Exception"));
		Directory.Delete(save, true);
		Directory.Delete(data, true);
	}

	protected string Scene { get { return SceneManager.GetActiveScene().name; } }
	protected static Play Level { get { return UnityEngine.Object.FindObjectOfType<Play>(); } }
	protected static T Find<T>(string name) { return GameObject.Find(name).GetComponent<T>(); }

	protected void Do(params string[] commands)
	{
		foreach (string command in commands) Assert.True(Commands.Execute(command), command);
	}

	protected List<string> Show()
	{
		int from = log.Count;
		Do("show");
		return log.Skip(from).ToList();
	}

	// Opens world 1's level 2 (no tutorial there) as written here, top row first, in the test's own data folder.
	protected Play Open(params string[] rows)
	{
		Directory.CreateDirectory(Path.Combine(data, "Resources/Play/Levels/1"));
		File.WriteAllText(Path.Combine(data, "Resources/Play/Levels/1/lvl2.txt"), string.Join("\n", rows));
		// Points the game at this folder; the constructor resets it to shipped for each test.
		Host.dataPath = data;
		GameManager.saveData.world = 1;
		GameManager.saveData.level = 2;
		SceneManager.LoadScene("level");
		Do("wait 0.1");
		return Level;
	}

	// Draws a path from the miner's cell, one letter a step (U, D, L, R), releases it and waits until the walk is over.
	protected void Walk(string steps, float seconds = 8)
	{
		Tile start = Level.player.tile;
		int x = start.x, y = start.y;
		List<string> cells = new List<string> { x + "," + y };
		foreach (char step in steps)
		{
			// U adds to y, since grid y grows upward.
			x += step == 'R' ? 1 : step == 'L' ? -1 : 0;
			y += step == 'U' ? 1 : step == 'D' ? -1 : 0;
			cells.Add(x + "," + y);
		}
		Do("drag " + string.Join(" ", cells));
		// Waits in 0.1 s steps until the state is thinking again, a win, a death or the time
		// limit: 80 steps by default.
		for (float t = 0; t < seconds && StateController.state != State.thinking && !Level.player.win && !Level.player.died; t += 0.1f)
			Do("wait 0.1");
	}

	// The tile at a cell counted from the miner's starting cell.
	protected Tile At(Tile origin, int dx, int dy) { return Level.GetTile(new Vector2(origin.x + dx, origin.y + dy)); }
}
