/*
 * Covers level select, loading every shipped level, drawing and walking a path, and winning, with
 * its scoring, saving and end popups. Levels are either the shipped files or small ones written by
 * Open, whose lines before the grid give the energy ("10 0 0" starts the miner on 10) or name
 * achievements. Scores saved here are read back after a fresh SaveData and Restart, so they come
 * from the save folder.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// Level select, playing a level and winning it.
public class LevelTests : GameTest
{
	[Fact]
	public void LevelSelectShowsUnlocksAndStarsRefusesLockedLevelsSwitchesWorldsAndOpensALevel()
	{
		// One star on world 1 level 1 unlocks level 2 but not level 3, and lights that level's
		// first star.
		GameManager.saveData.scoreData.Add(new ScoreData { worldID = 1, levelID = 1, stars = 1, maxstars = 1 });
		Do("wait 2.5", "click Levelselect");
		Transform world = GameObject.Find("world_1").transform;
		Assert.True(world.FindChild("Level1/Stars/Star1").GetComponent<Image>().enabled);
		Assert.False(world.FindChild("Level2/Lock").gameObject.activeSelf);
		Assert.True(world.FindChild("Level3/Lock").gameObject.activeSelf);
		// A locked level refuses the click, and the scene stays on level select.
		Do("click Level3");
		Assert.Equal("levelselect", Scene);
		// There are two worlds: PreviousWorld is disabled on world 1 and NextWorld on world 2.
		Assert.False(Find<Button>("PreviousWorld").interactable);
		Do("click NextWorld");
		Assert.False(world.gameObject.activeSelf);
		Assert.NotNull(GameObject.Find("world_2"));
		Assert.False(Find<Button>("NextWorld").interactable);
		Do("click PreviousWorld", "click Back");
		Assert.Equal("mainmenu", Scene);
		Do("click Levelselect", "click Level2");
		Assert.Equal("level", Scene);
		Assert.Equal(2, GameManager.saveData.level);
	}

	[Fact]
	public void EachShippedLevelOpensPaddedToTheScreenWithItsEnergy()
	{
		foreach (string file in Directory.GetFiles(Path.Combine(shipped, "Resources/Play/Levels"), "lvl*.txt", SearchOption.AllDirectories))
		{
			// Files are laid out as Levels/<world>/lvl<level>.txt, so ".../Levels/2/lvl7.txt"
			// gives world 2, level 7 (Substring(3) drops "lvl").
			GameManager.saveData.world = int.Parse(Path.GetFileName(Path.GetDirectoryName(file)));
			GameManager.saveData.level = int.Parse(Path.GetFileNameWithoutExtension(file).Substring(3));
			UnityEngine.SceneManagement.SceneManager.LoadScene("level");
			Do("wait 0.1");
			Play level = Level;
			Assert.True(level.MaxHealth > 0, file);
			Assert.Equal(level.MaxHealth.ToString(), Find<Text>("HealthInfo/Health_Text/Health_Text_Live").text);
			// Width over height must lie within 0.5 of the camera's aspect, so a narrower level is
			// expected to be padded out to the screen.
			Assert.InRange((float)level.LevelWidth / level.LevelHeight, Camera.main.aspect - 0.5f, Camera.main.aspect + 0.5f);
			// Show logs one line per grid row; lines exactly LevelWidth long and without ':' are
			// counted as rows.
			Assert.Equal(level.LevelHeight, Show().Count(line => line.Length == level.LevelWidth && !line.Contains(':')));
		}
	}

	[Fact]
	public void ADrawnPathPreviewsItsEnergyDrawingBackUndoesAndTheMinerWalksItOneTurnACell()
	{
		Play level = Open("10 0 0", "XXXXXXX", "XP....X", "XXXXXXX");
		Tile start = level.player.tile;
		string Cell(int dx) { return (start.x + dx) + "," + start.y; }
		// The drag goes over cells +0, +1, +2, +3 and then back to +2. Stepping back onto the
		// previous cell drops +3, which leaves a two-step path that previews 10 - 2 = 8 while
		// currentHealth is still 10.
		Do("drag " + string.Join(" ", Cell(0), Cell(1), Cell(2), Cell(3), Cell(2)));
		Assert.Equal("8", Find<Text>("HealthInfo/Health_Text/Health_Text_Live").text);
		Assert.Equal(10, level.gui.currentHealth);
		// With no steps only the miner's own cell is dragged, and Walk then waits for the turn to
		// end while the miner walks the path drawn above.
		Walk(string.Empty);
		Assert.Equal(At(start, 2, 0), level.player.tile);
		Assert.Equal(8, level.gui.currentHealth);
		// Two cells walked, two turns counted.
		Assert.Equal(2, level.Turn);
	}

	[Fact]
	public void ReachingTheGoalWinsShowsAndSavesTheScoreAndOpensTheNextLevel()
	{
		// The level has three achievements (energy, path, collect), and RRRR takes the miner from
		// P over the gold U to the goal G.
		Play level = Open("energy-10-5", "path", "collect", "XXXXXXX", "XPU..GX", "XXXXXXX");
		Walk("RRRR");
		Assert.True(level.player.win);
		Assert.NotEmpty(level.gui.dBoxes);
		// After three seconds the popups in dBoxes are gone and the end score panel is up.
		Do("wait 3");
		Assert.Empty(level.gui.dBoxes);
		Assert.Null(GameObject.Find("Score_Floater(Clone)"));
		Assert.True(level.gui.endScore_Panel.activeSelf);
		Assert.Equal(new[] { "Finish with 5 energy", "In one go", "Collect all gold" },
			Enumerable.Range(1, 3).Select(i => Find<Text>("EndAchievement" + i + "/Text").text.Replace('\n', ' ')));
		// With GameTest's chances (5 and 6), level 2 shows neither the share button nor the rate
		// message; in the last test both chances are set to 2 and both appear.
		Assert.False(EndScorePopup.Instance.fb_button.gameObject.activeSelf);
		GameManager.saveData = new SaveData();
		Restart();
		ScoreData score = GameManager.saveData.scoreData.Single();
		// The score is world 1, level 2, 3 stars of 3: one star per achievement met, and kill is
		// the one this level does not name.
		Assert.Equal(new[] { 1, 2, 3, 3 }, new[] { score.worldID, score.levelID, score.stars, score.maxstars });
		Assert.True(score.energy && score.path && score.collect && !score.kill);
		Do("wait 2.5", "click Levelselect");
		// The saved score unlocks level 3 and lights level 2's first star on level select.
		Assert.False(GameObject.Find("world_1").transform.FindChild("Level3/Lock").gameObject.activeSelf);
		Assert.True(GameObject.Find("world_1").transform.FindChild("Level2/Stars/Star1").GetComponent<Image>().enabled);
	}

	[Fact]
	public void OnTheLevelsTheChancesPickTheRateMessageComesFirstThenTheScoreWithTheShareButton()
	{
		GameManager.showRate_chance = GameManager.showFB_chance = 2;
		Play level = Open("5 0 0", "XXXXX", "XP.GX", "XXXXX");
		Walk("RR");
		Do("wait 3");
		// The rate message comes before the score panel, which opens once RateLater is clicked.
		Assert.True(level.gui.rateMessage.activeSelf);
		Assert.False(level.gui.endScore_Panel.activeSelf);
		Do("click RateLater");
		Assert.False(level.gui.rateMessage.activeSelf);
		Assert.True(level.gui.endScore_Panel.activeSelf);
		Assert.True(EndScorePopup.Instance.fb_button.gameObject.activeSelf);
		Assert.True(GameManager.saveData.showedRateMessage);
	}
}
