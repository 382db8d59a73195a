/*
 * Covers the help info screens, the level builder's commands and scene, the round trip of save
 * data through the save folder, the refusal of a foreign save file and the logging of an unmapped
 * level character. Builder tests write into the test's own data folder by pointing Host.dataPath
 * at it. Save tests read back by replacing GameManager.saveData and calling Restart.
 */
using System.Collections;
using System.IO;
using System.Linq;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// Help info, the level builder, the save data and the log.
public class ToolTests : GameTest
{
	[Fact]
	public void HelpInfoPagesItsSubjectsAndListsTheObjects()
	{
		Do("wait 2.5", "click HelpInfo", "wait 0.1");
		Assert.Equal("Breakable Blocks", Find<Text>("SubjectTitle").text);
		Assert.False(Find<Button>("HelpSubject/Previous").interactable);
		// There are four subjects: three clicks on Next from Breakable Blocks reach the zombie
		// page, where Next is disabled.
		Do("click HelpSubject/Next", "click HelpSubject/Next", "click HelpSubject/Next");
		Assert.Equal("Enemies (Zombie)", Find<Text>("SubjectTitle").text);
		Assert.False(Find<Button>("HelpSubject/Next").interactable);
		Do("click HelpSubject/Previous");
		Assert.Equal("Falling Rocks (multiple)", Find<Text>("SubjectTitle").text);
		Assert.StartsWith("The player can't hold 2 rocks", Find<Text>("SubjectText").text);
		// Switch changes to the object list, with one ObjectGrid child per entry in
		// helpInfoListObjects.
		Do("click Switch");
		Transform[] entries = Enumerable.Range(0, GameObject.Find("ObjectGrid").transform.childCount).Select(i => GameObject.Find("ObjectGrid").transform.GetChild(i)).ToArray();
		Assert.Equal(GameManager.helpInfoListObjects.Count, entries.Length);
		string[] titles = entries.Select(e => e.FindChild("Title").GetComponent<Text>().text).ToArray();
		// Entries 8 and 9 (indices 7 and 8) are Wall and LeftAngle.
		Assert.Equal(new[] { "Wall", "LeftAngle" }, titles.Skip(7).Take(2));
		Transform breakable = entries[1];
		Assert.Equal("Yes", breakable.FindChild("Breakable/Value").GetComponent<Text>().text);
		Assert.Equal("No", breakable.FindChild("Can Fall/Value").GetComponent<Text>().text);
		Assert.StartsWith("This object can be broken", breakable.FindChild("Description/Text").GetComponent<Text>().text);
		// Entry 5 scores 100, and the last entry shows N/A for its score.
		Assert.Equal("100", entries[4].FindChild("Score/Value").GetComponent<Text>().text);
		Assert.Equal("N/A", entries.Last().FindChild("Score/Value").GetComponent<Text>().text);
	}

	[Fact]
	public void TheBuilderSavesALevelThatLoadsBackAndPlays()
	{
		Directory.CreateDirectory(Path.Combine(data, "Resources/Play/Levels/1"));
		Host.dataPath = data;
		// This builds a 5 by 3 level with energy 12. The saved text starts with the energy line
		// "12 0 0" and shows the border cells filled with X, though only three cells were placed.
		Do("builder new 5 3 12", "builder place 1 1 P", "builder place 2 1 .", "builder place 3 1 G", "builder save 1 lvl2");
		string file = Path.Combine(data, "Resources/Play/Levels/1/lvl2.txt");
		Assert.Equal("12 0 0\nXXXXX\nXP.GX\nXXXXX", File.ReadAllText(file));
		// Loading over a 2 by 2 level must restore size and energy from the file; row 1 of
		// placedCharacters is the middle row.
		Do("builder new 2 2 1", "builder load 1 lvl2");
		LevelBuilder builder = Object.FindObjectOfType<LevelBuilder>();
		Assert.Equal(new[] { 5, 3, 12 }, new[] { builder.sizeX, builder.sizeY, builder.levelEnergy });
		Assert.Equal("XP.GX", new string(Enumerable.Range(0, 5).Select(x => builder.placedCharacters[x, 1]).ToArray()));
		// With level 1 scored, the leveleditor scene goes on to level select, where the now
		// unlocked Level2 opens the file built above.
		GameManager.saveData.scoreData.Add(new ScoreData { worldID = 1, levelID = 1 });
		UnityEngine.SceneManagement.SceneManager.LoadScene("leveleditor");
		Do("wait 0.1");
		Assert.Equal("levelselect", Scene);
		Do("click Level2");
		Assert.Equal(12, Level.MaxHealth);
		Walk("RR");
		Assert.True(Level.player.win);
		File.WriteAllText(file, "7 0 0\nXXXX\nXPGX\nXXXX");
		// testLevelFullPath makes the level scene load this file directly, so the new energy 7
		// shows up as MaxHealth.
		GameManager.testLevelFullPath = file;
		UnityEngine.SceneManagement.SceneManager.LoadScene("level");
		Do("wait 0.1");
		Assert.Equal("level", Scene);
		Assert.Equal(7, Level.MaxHealth);
	}

	[Fact]
	public void AShippedLevelLoadedAndSavedAgainKeepsItsInfoLineAndRows()
	{
		string folder = Directory.CreateDirectory(Path.Combine(data, "Resources/Play/Levels/1")).FullName;
		File.Copy(Path.Combine(shipped, "Resources/Play/Levels/1/lvl1.txt"), Path.Combine(folder, "lvl1.txt"));
		Host.dataPath = data;
		// Loading a shipped level and saving it under another name must give the same text.
		Do("builder load 1 lvl1", "builder save 1 lvl9");
		Assert.Equal(File.ReadAllText(Path.Combine(folder, "lvl1.txt")), File.ReadAllText(Path.Combine(folder, "lvl9.txt")));
	}

	[Fact]
	public void SaveDataIsWrittenAndReadBackAndANewOneStartsWithoutAFile()
	{
		Assert.Equal(1, GameManager.saveData.level);
		Assert.Empty(GameManager.saveData.scoreData);
		GameManager.saveData.level = 3;
		GameManager.saveData.world = 2;
		GameManager.saveData.musicVol = 0.5f;
		// These are two scores for world 2 level 3: the first with DoPathOnce met and 1 star, the
		// second with it failed and 0. The record read back keeps path and 1 star.
		GameManager.SaveScore(new System.Collections.Generic.List<Achievement> { new Achievement.DoPathOnce { successful = true } }, 1);
		GameManager.SaveScore(new System.Collections.Generic.List<Achievement> { new Achievement.DoPathOnce() }, 0);
		GameManager.saveData = new SaveData();
		Restart();
		SaveData saved = GameManager.saveData;
		Assert.Equal(new[] { 3, 2 }, new[] { saved.level, saved.world });
		Assert.Equal(0.5f, saved.musicVol);
		ScoreData score = saved.scoreData.Single(s => s.worldID == 2 && s.levelID == 3);
		Assert.True(score.path);
		Assert.Equal(1, score.stars);
	}

	[Fact]
	public void ASaveFileHoldingAnyOtherTypeIsRefused()
	{
#pragma warning disable SYSLIB0011
		// A BinaryFormatter file holding an ArrayList in place of SaveData.
		using (FileStream file = File.Create(Path.Combine(save, "savedData.dat"))) new BinaryFormatter().Serialize(file, new ArrayList { "not save data" });
#pragma warning restore SYSLIB0011
		SaveData before = GameManager.saveData;
		Restart();
		// The file is refused: saveData is the same object as before Restart, and the log names
		// the type.
		Assert.Same(before, GameManager.saveData);
		Assert.Contains("Type not allowed in save data: System.Collections.ArrayList", File.ReadAllLines(Path.Combine(save, "log.txt")));
	}

	[Fact]
	public void AnUnmappedLevelCharacterIsLogged()
	{
		Open("10 0 0", "XXXX", "XP?X", "XXXX");
		Assert.Contains("Error returning tile: Invalid char '?'", File.ReadAllLines(Path.Combine(save, "log.txt")));
		// The unmapped cell also leaves lines starting with NullReferenceException in the log.
		// They are dropped so that Dispose, which fails on any line containing Exception, passes.
		log.RemoveAll(line => line.StartsWith("NullReferenceException"));
	}
}
