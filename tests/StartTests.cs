/*
 * Checks start-up: the loading scene is still up at 1.5 seconds and has given way to the main menu
 * by 2.5, with the log file written, and each main menu button opens its scene and comes back.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class StartTests : GameTest
{
	[Fact]
	public void StartInitialisesAndOpensTheMainMenuAfterTwoSeconds()
	{
		Assert.Equal("loading", Scene);
		Assert.NotNull(GameManager.saveData);
		Do("wait 1.5");
		Assert.Equal("loading", Scene);
		Do("wait 1");
		Assert.Equal("mainmenu", Scene);
		string[] lines = File.ReadAllLines(Path.Combine(save, "log.txt"));
		Assert.Equal("==============BEGIN==============", lines[0]);
		Assert.Equal("GameManager Logger is initialized!", lines[1]);
		Assert.Contains("Created a new savedata", lines);
	}

	[Fact]
	public void EachMainMenuButtonOpensItsSceneAndBackReturns()
	{
		Do("wait 2.5");
		foreach (string button in new[] { "Levelselect", "HelpInfo", "Settings", "Leaderboards", "Play" })
		{
			Do("click " + button);
			// Scene names are the button names lower-cased, except Play, which opens level.
			Assert.Equal(button.ToLower() == "play" ? "level" : button.ToLower(), Scene);
			// Play opens the first level, whose tutorial must be closed before pausing.
			if (button == "Play") Do("click CloseTutorial", "click Pause", "click MainMenu");
			else Do("click Back");
			Assert.Equal("mainmenu", Scene);
		}
	}
}
