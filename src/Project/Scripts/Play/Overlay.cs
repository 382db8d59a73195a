/*
 * Draws the player's planned path. Each potential target tile gets a circle1 marker, and each
 * chosen target gets a circle2 marker joined to the previous one by a line. A reusable staticLine
 * is stretched from a given point to the mouse. Markers are parented to their tiles and tracked in
 * two static lists so a redraw or RemoveOverlay can destroy them. A redraw also sets each zombie's
 * alert by whether any chosen target lies in its territory.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;

public static class Overlay
{
    private static List<GameObject> potentialTargetsOverlay = new List<GameObject>();
    private static List<GameObject> addedTargetsOverlay = new List<GameObject>();
    private static GameObject staticLine;

    /// <summary>
    /// The prefabs are read from GameManager when the class is first used, so GameManager must have
    /// them set by then.
    /// </summary>
    private static GameObject circle1 = GameManager.go_circle1;
    private static GameObject circle2 = GameManager.go_circle2;
    private static GameObject line = GameManager.go_line;

    /// <summary>
    /// Function drawing dots on tiles based on player targets
    /// </summary>
    public static void UpdateOverlay(Play level, Player player, bool init = false)
    {
        // Created lazily, and created again after RemoveOverlay destroys it, since a destroyed
        // Unity object tests as false.
        if (!staticLine)
        {
            staticLine = GameObject.Instantiate(line, Vector3.zero, Quaternion.identity);
            staticLine.GetComponent<LineRenderer>().sortingLayerName = "Foreground";
            staticLine.GetComponent<LineRenderer>().sortingOrder = 100;
        }

        // n chosen targets produce n circles plus n-1 lines, so 3 targets give 5 objects. A
        // different count means the path changed and needs a redraw. A single target or init
        // always forces a redraw.
        if (addedTargetsOverlay.Count != player.playerTargets.Count * 2 - 1 || player.playerTargets.Count == 1 || init)
        {
            foreach (var obj in potentialTargetsOverlay)
            {
                GameObject.Destroy(obj);
            }
            potentialTargetsOverlay.Clear();
            for (int i = 0; i < player.potentialTargets.Count; i++)
            {
                AddTileOverlay(player.potentialTargets[i], circle1, potentialTargetsOverlay);
            }

            // The mouse line is hidden when only one potential target remains once a path of more
            // than one target exists.
            if (player.potentialTargets.Count == 1 && player.playerTargets.Count > 1)
            {
                staticLine.SetActive(false);
            }
            else
            {
                staticLine.SetActive(true);
            }

            foreach (var obj in addedTargetsOverlay)
            {
                GameObject.Destroy(obj);
            }
            addedTargetsOverlay.Clear();
            for (int i = 0; i < player.playerTargets.Count; i++)
            {
                if (i > 0)
                {
                    // Each target after the first gets a line from its predecessor, added before
                    // its own circle.
                    AddLineOverlay(player.playerTargets[i - 1], player.playerTargets[i], addedTargetsOverlay);
                }
                AddTileOverlay(player.playerTargets[i], circle2, addedTargetsOverlay);
            }

            foreach (Zombie zombie in level.zombies)
            {
                List<Tile> territory = zombie.GetTerritory();
                bool chase = false;
                foreach (Tile target in player.playerTargets)
                {
                    // TileComparer decides tile equality here rather than object identity.
                    if (territory.Contains(target, new TileComparer()))
                    {
                        chase = true;
                        break;
                    }
                }
                // Alert is set on every zombie, both those in range (true) and those out of range
                // (false).
                zombie.SetAlert(chase);
            }
        }
    }

    /// <summary>
    /// Function destroying the path lines
    /// </summary>
    public static void RemoveOverlay()
    {
        foreach (var obj in potentialTargetsOverlay)
        {
            GameObject.Destroy(obj);
        }
        potentialTargetsOverlay.Clear();
        foreach (var obj in addedTargetsOverlay)
        {
            GameObject.Destroy(obj);
        }
        addedTargetsOverlay.Clear();
        // Destroys staticLine as well; the next UpdateOverlay builds a new one.
        GameObject.Destroy(staticLine);
    }

    public static void DrawStaticLine(Play level, Vector3 pos1)
    {
        // Needs staticLine to exist, so UpdateOverlay must have run since the last RemoveOverlay.
        staticLine.GetComponent<LineRenderer>().enabled = true;
        Vector3 pos2 = level.GetComponent<Camera>().ScreenToWorldPoint(Input.mousePosition);
        // ScreenToWorldPoint keeps the camera's depth; zeroing z puts the end point in the tile
        // plane.
        pos2.z = 0;
        staticLine.GetComponent<LineRenderer>().SetPosition(0, pos1);
        staticLine.GetComponent<LineRenderer>().SetPosition(1, pos2);
    }

    public static void HideStaticLine()
    {
        // The null check lets this run before the line exists or after it was destroyed.
        if (staticLine != null) staticLine.GetComponent<LineRenderer>().enabled = false;
    }

    private static void AddTileOverlay(Tile tile, GameObject go, List<GameObject> list)
    {
        GameObject newObj = GameObject.Instantiate(go, tile.transform.position, Quaternion.identity);
        // Parenting to the tile means the marker moves and is destroyed with it.
        newObj.transform.SetParent(tile.transform);
        list.Add(newObj);
    }

    private static void AddLineOverlay(Tile tile1, Tile tile2, List<GameObject> list)
    {
        GameObject newObj = GameObject.Instantiate(line, Vector3.zero, Quaternion.identity);
        newObj.GetComponent<LineRenderer>().sortingLayerName = "Foreground";
        newObj.GetComponent<LineRenderer>().sortingOrder = 100;
        // The line is parented to its end tile.
        newObj.transform.SetParent(tile2.transform);
        newObj.GetComponent<LineRenderer>().SetPosition(0, tile1.transform.position);
        newObj.GetComponent<LineRenderer>().SetPosition(1, tile2.transform.position);
        list.Add(newObj);
    }
}
