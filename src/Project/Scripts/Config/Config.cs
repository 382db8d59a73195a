/*
 * Maps the single characters of level data to the prefabs that should be spawned for them. The
 * static constructor fills the table once, on first use of Config, from prefab fields on
 * GameManager; GetTileFromChar then looks a character up and GetDefaultTile returns the floor
 * entry.
 */
using UnityEngine;
using System.Collections.Generic;

// Sets / returns GameObjects based on char level data.
public static class Config
{
    /// <summary>
    /// Character-to-prefab table shared by every lookup; several characters point at the same
    /// prefab, so the character itself is what tells those cells apart.
    /// </summary>
    public static Dictionary<char, GameObject> tileSet;

    /// <summary>
    /// Runs once, when Config is first touched, so the GameManager prefab fields must already be
    /// assigned by then or null values are stored under their keys.
    /// </summary>
    static Config()
    {
        tileSet = new Dictionary<char, GameObject>();
        // '1', '3' and '5' all give the switch prefab, as '2', '4' and '6' all give the barrier
        // prefab.
        tileSet['1'] = GameManager.tile_switch;
        tileSet['3'] = GameManager.tile_switch;
        tileSet['5'] = GameManager.tile_switch;
        tileSet['2'] = GameManager.tile_barrier;
        tileSet['4'] = GameManager.tile_barrier;
        tileSet['6'] = GameManager.tile_barrier;
        tileSet['B'] = GameManager.tile_breakable;
        tileSet['.'] = GameManager.tile_floor;
        tileSet['G'] = GameManager.tile_goal;
        tileSet['U'] = GameManager.tile_powerup;
        tileSet['H'] = GameManager.tile_powerupHard;
        tileSet['X'] = GameManager.tile_wall;
        tileSet['\\'] = GameManager.tile_wall;
        tileSet['/'] = GameManager.tile_wall;
        tileSet['P'] = GameManager.entity_player;
        tileSet['Z'] = GameManager.entity_zombie;
        tileSet['R'] = GameManager.entity_rock;
        tileSet['C'] = GameManager.entity_crawler;
        tileSet['c'] = GameManager.entity_crawler;
        tileSet['g'] = GameManager.tile_gswitch;
        tileSet['T'] = GameManager.tile_teleport;
        tileSet['◄'] = GameManager.tile_gtile;
        tileSet['►'] = GameManager.tile_gtile;
        tileSet['▲'] = GameManager.tile_gtile;
        tileSet['▼'] = GameManager.tile_gtile;
        tileSet['F'] = GameManager.tile_freeze;
        tileSet['W'] = GameManager.entity_walker;
        tileSet['w'] = GameManager.entity_walker;
        tileSet['V'] = GameManager.entity_walker;
        tileSet['v'] = GameManager.entity_walker;
        tileSet['+'] = GameManager.tile_bomb;
        tileSet['='] = GameManager.tile_breakablewall;
    }
    /// <summary>
    /// The dictionary indexer throws on an unknown character; the catch turns that into a log line
    /// and a null return, so callers must handle null.
    /// </summary>
    public static GameObject GetTileFromChar(char tileChar, Play level)
    {
        try { return tileSet[tileChar]; }        
        catch { Logger.Log("Error returning tile: Invalid char '" + tileChar + "'", "log"); return null; }
    }
    /// <summary>
    /// The '.' floor prefab serves as the fallback tile.
    /// </summary>
    public static GameObject GetDefaultTile()
    {
        return tileSet['.'];
    }    
}
