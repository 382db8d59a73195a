/*
 * Marks enemies that collide with a rock on the grid; Entity.Update carries out the death once
 * GridTime reaches 0.5.
 */
using UnityEngine;

public static class EnemyAI 
{

    public static void CheckDie(Play level)
    {
        foreach (var enemy in level.enemies)
        {
            foreach (var rock in level.rocks)
            {
                if (enemy.hitBoxTarget)
                {
                    // A hit occurs when both enter the same tile, when they swap tiles, or when
                    // the enemy moves into a rock that stays put.
                    if ((enemy.hitBoxTarget == rock.hitBoxTarget) ||
                        ((enemy.hitBoxTarget == rock.hitBoxTile) && ((enemy.hitBoxTile == rock.hitBoxTarget) || (rock.hitBoxTarget == null))))
                    {
                        enemy.markedToDie = true;
                        // Skips only the rock-side test for this rock.
                        continue;
                    }
                }

                // Rock-side test: a rock entering the tile of an enemy that stays put.
                if (rock.hitBoxTarget)
                {
                    if ((rock.hitBoxTarget == enemy.hitBoxTarget) ||
                        ((rock.hitBoxTarget == enemy.hitBoxTile) && ((rock.hitBoxTile == enemy.hitBoxTarget) || (enemy.hitBoxTarget == null))))
                    {
                        enemy.markedToDie = true;
                        continue;
                    }
                }
            }
        }
    }

}
