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
	}

	[Theory]
	[InlineData("Play", "level")]
	[InlineData("Levelselect", "levelselect")]
	[InlineData("HelpInfo", "helpinfo")]
	[InlineData("Settings", "settings")]
	[InlineData("Leaderboards", "leaderboards")]
	public void EachMainMenuButtonOpensItsSceneAndBackReturns(string button, string scene)
	{
		Do("wait 2.5", "click " + button);
		Assert.Equal(scene, Scene);
		if (scene == "level") Do("click CloseTutorial", "click Pause", "click MainMenu");
		else Do("click Back");
		Assert.Equal("mainmenu", Scene);
	}
}
