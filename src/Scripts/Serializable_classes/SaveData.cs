/*
 * Serializable containers for saved player state: audio and speed settings, rating flags, tutorial
 * progress, current level and world, per-level score records and a list of 2D positions.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class SaveData
{
    public bool hasRated = false;
    public bool neverRate = false;
    public float sfxVol = 1f;
    public float musicVol = 1f;
    public float speed = 2.8f;
    public Dictionary<int, bool> tutorialsFinished = new Dictionary<int, bool>();
    public List<ScoreData> scoreData = new List<ScoreData>();
    public int level = 1;
    public int world = 1;
    public List<PosData> targets = new List<PosData>() { };
    public bool showedRateMessage = true;
}

[Serializable]
public class ScoreData
{
    public int levelID;
    public int worldID;
    public int stars;
    public int maxstars = 1;
    public bool kill;
    public bool energy;
    public bool path;
    public bool collect;
    public bool collectHard;
}

[Serializable]
public class PosData
{
    public PosData(float x, float y)
    {
        this.x = x;
        this.y = y;
    }

    public float x;
    public float y;

    /// <summary>
    /// Coordinates are compared by exact float equality, and a null argument throws. This overloads
    /// rather than overrides object.Equals, so List.Contains and dictionaries still use reference
    /// equality.
    /// </summary>
    public bool Equals(PosData other)
    {
        if (this.x == other.x && this.y == other.y)
        {
            return true;
        }
        return false;
    }
}
