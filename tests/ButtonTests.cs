/*
 * Drives the in-level buttons through the host's command strings ("click <name>"), mostly on the
 * small level from OpenPlain, and checks GUI objects, StateController.paused, the audio sources
 * and GameManager.saveData. Where a value must have reached disk, a test replaces saveData with a
 * new SaveData and calls Restart, so what it reads afterwards comes from the save folder. Do
 * asserts that every command returns true, so Quit, which returns false, is run through
 * Commands.Execute directly.
 */
using Example;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The in-level buttons: pause, achievements, settings, tutorial, speed, leaving and sharing.
public class ButtonTests : GameTest
{
	/// <summary>
	/// The rows before the grid name the level's achievements: the achievements test reads
	/// "energy-9-4" and "kill" back as "Finish with 5 energy" and "Knock out all monsters". The
	/// grid holds the miner P and a zombie Z walled in by X.
	/// </summary>
	Play OpenPlain() { return Open("energy-9-4", "kill", "XXXXXX", "XP..ZX", "XXXXXX"); }

	[Fact]
	public void PauseShowsTheMenuAndPausesAnimatorsAndSoundButNotWhenAlreadyPaused()
	{
		Play level = OpenPlain();
		Do("click Pause");
		Assert.True(level.gui.pauseMenu.activeSelf);
		Assert.True(StateController.paused);
		Assert.False(level.player.animator.enabled);
		Assert.True(Audio.track2.mute);
		// While the pause menu is up the Reset button must not be interactable.
		Assert.False(Find<Button>("Reset").interactable);
		Do("click Resume");
		Assert.False(level.gui.pauseMenu.activeSelf);
		Assert.False(StateController.paused);
		Assert.True(level.player.animator.enabled);
		// With alreadypaused set, Pause still shows the menu but must leave StateController.paused
		// false.
		level.gui.alreadypaused = true;
		Do("click Pause");
		Assert.True(level.gui.pauseMenu.activeSelf);
		Assert.False(StateController.paused);
	}

	[Fact]
	public void AchievementsShowTheLevelsAchievements()
	{
		Play level = OpenPlain();
		Do("click AchievementShow");
		Assert.True(level.gui.achievementsPanel.activeSelf);
		Assert.Equal("Finish with\n5 energy", Find<Text>("Achievement1/Text").text);
		Assert.Equal("Knock out\nall monsters", Find<Text>("Achievement2/Text").text);
		// UnityEngine.Object converts to false when null, so this holds only if no third
		// achievement object exists for this two-achievement level.
		Assert.False(GameObject.Find("Achievement3"));
		Do("click CloseAchievements");
		Assert.False(level.gui.achievementsPanel.activeSelf);
		Assert.False(StateController.paused);
	}

	[Fact]
	public void VolumeSlidersTakeEffectAndAreSavedOnClose()
	{
		// Set before the level opens, so the settings slider must start at the stored 0.8.
		GameManager.saveData.sfxVol = 0.8f;
		OpenPlain();
		Do("click Pause", "click Settings");
		Assert.Equal(0.8f, Find<Slider>("Sfx Volume/Slider").value);
		Do("slide Sfx Volume/Slider 0.25", "slide Music Volume/Slider 0.5");
		Assert.Equal(0.25f, Audio.sfx.volume);
		Assert.Equal(0.5f, Audio.track1.volume);
		Do("click CloseSettings");
		// A fresh SaveData plus Restart reads the file back, which shows that CloseSettings saved
		// both volumes; the sfx source takes its volume up again at load.
		GameManager.saveData = new SaveData();
		Restart();
		Assert.Equal(0.25f, GameManager.saveData.sfxVol);
		Assert.Equal(0.5f, GameManager.saveData.musicVol);
		Assert.Equal(0.25f, Audio.sfx.volume);
	}

	[Fact]
	public void TheTutorialOpensByItselfOnTheFirstLevelPagesWithinItsSlidesAndCloses()
	{
		// The main menu appears after two seconds (see StartTests), and world 1's level 1 is the
		// level that opens its tutorial unasked.
		Do("wait 2.5", "click Levelselect", "click Level1");
		Play level = Level;
		Assert.True(level.gui.tutorial.activeSelf);
		Assert.True(StateController.paused);
		Assert.Equal("1 / 3", Find<Text>("PageNumber").text);
		// There are three slides: MoveLeft is disabled on page 1 and MoveRight on page 3.
		Assert.False(Find<Button>("MoveLeft").interactable);
		Do("click MoveRight", "click MoveRight");
		Assert.Equal("3 / 3", Find<Text>("PageNumber").text);
		Assert.False(Find<Button>("MoveRight").interactable);
		Do("click MoveLeft");
		Assert.Equal("2 / 3", Find<Text>("PageNumber").text);
		Do("click CloseTutorial");
		Assert.False(level.gui.tutorial.activeSelf);
		Assert.False(StateController.paused);
	}

	[Fact]
	public void SpeedCyclesAndIsKeptAcrossAReset()
	{
		OpenPlain();
		Assert.Equal(2.8f, GameManager.saveData.speed);
		// The speed cycles 2.8, 4, 1.2 and back to 2.8, one step per click.
		Do("click Speed");
		Assert.Equal(4f, GameManager.saveData.speed);
		Do("click Speed");
		Assert.Equal(1.2f, GameManager.saveData.speed);
		Play before = Level;
		// Reset reloads the level scene with a new Play object while saveData.speed stays 1.2.
		Do("click Reset");
		Assert.NotSame(before, Level);
		Assert.Equal("level", Scene);
		Assert.Equal(1.2f, GameManager.saveData.speed);
		Do("click Speed");
		Assert.Equal(2.8f, GameManager.saveData.speed);
	}

	[Fact]
	public void RetryNextLevelSelectMainMenuAndQuitLeaveTheLevel()
	{
		OpenPlain();
		Play before = Level;
		Do("click Pause", "click Retry");
		Assert.NotSame(before, Level);
		Do("click Pause", "click LevelSelect");
		Assert.Equal("levelselect", Scene);
		// Going to level select from a level keeps saveData.level at 2, and Back from there
		// returns to the level scene rather than the main menu.
		Assert.Equal(2, GameManager.saveData.level);
		Do("click Back");
		Assert.Equal("level", Scene);
		// Speed goes from 2.8 to 4 here; after MainMenu, a fresh SaveData and Restart, reading
		// back 4 shows that leaving to the menu saved it.
		Do("click Speed", "click Pause", "click MainMenu");
		Assert.Equal("mainmenu", Scene);
		GameManager.saveData = new SaveData();
		Restart();
		Assert.Equal(4f, GameManager.saveData.speed);
		OpenPlain();
		// OpenPlain wrote lvl2 into the test's data folder; copying it to lvl3 gives NextButton a
		// level 3 to load.
		System.IO.File.Copy(System.IO.Path.Combine(data, "Resources/Play/Levels/1/lvl2.txt"), System.IO.Path.Combine(data, "Resources/Play/Levels/1/lvl3.txt"));
		Do("click Pause", "click Pause");
		Level.gui.NextButton();
		// NextButton is called directly, then a short wait lets the new level scene load.
		Do("wait 0.1");
		Assert.Equal(3, GameManager.saveData.level);
		Assert.Equal("level", Scene);
		Do("click Pause");
		// Quit makes Execute return false, which is what ends Program's read loop.
		Assert.False(Commands.Execute("click Quit"));
	}

	[Fact]
	public void ShareAndTheRateButtons()
	{
		Play level = OpenPlain();
		level.gui.Share();
		// FB.ShareLink here only writes a "share" line to the log, so the shared text is checked
		// there.
		Assert.Contains(log, line => line.StartsWith("share") && line.Contains("I just beat level 2 in world 1!"));
		level.gui.RateLater();
		Assert.True(GameManager.saveData.showedRateMessage);
		// RateLater sets showedRateMessage; RateNow logs the store URL it opens and clears the
		// flag, and NeverRate clears it as well.
		level.gui.RateNow();
		Assert.Contains("open url: market://details?id=com.example.minegame", log);
		Assert.False(GameManager.saveData.showedRateMessage);
		GameManager.saveData.showedRateMessage = true;
		level.gui.NeverRate();
		Assert.False(GameManager.saveData.showedRateMessage);
	}
}
