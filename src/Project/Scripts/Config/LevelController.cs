/*
 * Loads the current level's text, either from a test level file on disk or from Resources by world
 * and level number, and records the level's file name. GetLevel must run before GetRandom, which
 * seeds from that name.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using System;
using System.Collections.Generic;

public static class LevelController
{
    public static bool reload;
    public static bool fromMenu;
    static string levelFileName = null;

    public static string GetLevel()
    {
        try
        {            
            // Check if file is test level file.
            if (GameManager.testLevelFullPath != string.Empty)
            {
                string[] level = GameManager.testLevelFullPath.Split('/');
                // Keeps only the last path segment, so "a/b/test.txt" gives the seed name
                // "test.txt".
                levelFileName = level[level.Length - 1];
                GameManager.saveData.level = -1;
            }
            else
            {
                levelFileName = GameManager.saveData.world + "/lvl" + GameManager.saveData.level + ".txt";
                Serializer.SerializeData();
            }

            // Load the level data from the test level file, else from resources.
            string levelData = GameManager.testLevelFullPath != string.Empty ? System.IO.File.ReadAllText(GameManager.testLevelFullPath) : null;
            if (levelData == null)
                levelData = Resources.Load<TextAsset>("Play/Levels/" + GameManager.saveData.world + "/lvl" + GameManager.saveData.level).text;            

            return levelData;
        }
        catch
        {
            // On any failure, such as no resource existing for this level, this returns to level
            // select and advances the saved world.
            SceneManager.LoadScene("levelselect");
            GameManager.saveData.world++;
            return null;
        }
    }

    public static System.Random GetRandom()
    {        
        // The same file name gives the same seed, so a level repeats its random sequence.
        return new System.Random(levelFileName.GetHashCode());        
    }

    public static void Reload()
    {
        reload = true;
        SceneManager.LoadScene("level");
    }
    public static void Next()
    {
        GameManager.saveData.level++;
        GameManager.saveData.targets = new List<PosData>();
    }
}
