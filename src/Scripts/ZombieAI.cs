/*
 * Runs one turn of zombie movement for zombies that have no current target, nearest to the player
 * first. A zombie whose territory lacks the player's tile, or whose player has died or won, stops
 * chasing and drops its alert. A chasing zombie ranks its four neighbour tiles with
 * Enemy.FollowComparer and takes the first valid one. Its alert shows only on the turn the chase
 * begins.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;

public static class ZombieAI
{
    public static void Apply ( Play level )
    {
        // Distance, then column, then row gives a fixed processing order. Zombies that already
        // hold a target are skipped.
        List<Zombie> zlist = level.zombies
            .OrderBy ( x => Vector2.Distance ( x.tile.transform.position, x.player.tile.transform.position ) )
            .ThenBy (x=> x.tile.x )
            .ThenBy (x=> x.tile.y )
            .Where (x=> !x.target)
            .ToList ();

        foreach( Zombie zombie in zlist )
        {
            // The old value is kept so the alert below fires only when chasing has just started.
            zombie.chasingPrevious = zombie.chasing;
            if (!zombie.GetTerritory().Contains(level.player.tile) || level.player.died || level.player.win)
            {
                zombie.SetAlert(false);
                zombie.chasing = false;
            }else{
                zombie.chasing = true;

                float distX = zombie.player.tile.x - zombie.tile.x;
                float distY = zombie.player.tile.y - zombie.tile.y;

                // Each entry pairs a neighbour with its signed distance toward the player along
                // that axis. With the player at (5,2) and the zombie at (3,2), Right gets 2, Left
                // -2, and Up and Down 0.
                List<Priority> priorityList = 
                    new List<Priority>
                    {
                        new Priority
                        {
                            distance = 
                            distY,
                            target = level.GetTile ( new Vector2 ( zombie.tile.x, zombie.tile.y ), Direction.Up )
                        },
                        new Priority
                        {
                            distance = distX,
                            target = level.GetTile ( new Vector2 ( zombie.tile.x, zombie.tile.y ), Direction.Right )
                        },
                        new Priority
                        {
                            distance = -distY,
                            target = level.GetTile ( new Vector2 ( zombie.tile.x, zombie.tile.y ), Direction.Down )
                        },
                        new Priority
                        {
                            distance = -distX,
                            target =level.GetTile ( new Vector2 ( zombie.tile.x, zombie.tile.y ), Direction.Left )
                        }
                    }
                    .OrderBy (priority => priority, 
                    new Enemy.FollowComparer(zombie.player))
                    .ToList();

                foreach (Priority priority in priorityList)
                {
                    // The first valid tile in ranked order becomes the target, and the break keeps
                    // it to one move per turn.
                    if (zombie.ValidTarget(priority.target, true))
                    {
                        zombie.UpdateTarget(priority.target, false);
                        // The alert is true only on the first chasing turn and cleared on later
                        // ones.
                        if (!zombie.chasingPrevious)
                        {
                            zombie.SetAlert(true);
                        }
                        else
                        {
                            zombie.SetAlert(false);
                        }
                        break;
                    }
                }
            }
        }
    }
}
