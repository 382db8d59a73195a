/*
 * Rocks, and the static RockAI that advances every rock by one step per call under the level's
 * gravity. Rocks are grouped by row in gravity order. Each row gets three passes: straight moves
 * that note a diagonal slide off a rounded wall corner, then diagonal moves and stopping, then
 * rotation tilt and landing sounds. A row's straight moves all claim their tiles before any of its
 * diagonal moves is tried.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

public class Rock : Entity
{
    public Sprite[] sprites;
    /// <summary>
    /// falling is compared with previousFalling to detect the frame a rock lands.
    /// </summary>
    public bool falling = false;
    public bool previousFalling = false;
    /// <summary>
    /// The direction tried first each step. When it is not gravity, a failed try resets it to
    /// gravity.
    /// </summary>
    public Direction direction = Direction.Down;
    public bool teleported = false;
    public Direction pushed;
    public Sprite[] freezeSprites;
    public Direction diagonal;

    public bool TryUpdate(Tile target, bool resetFalling = false)
    {
        // A move needs an existing, non-solid, Clear tile with no rock on it.
        if (target && !target.solid && target.Clear && !target.entities.OfType<Rock>().Any())
        {
            if (resetFalling)
            {
                falling = false;
            }
            // The second argument is true only when the rock was at rest; resetFalling forces that
            // case.
            UpdateTarget(target, !falling);
            falling = true;
            return true;
        }
        else if (target && target as Bomb)
        {
            (target as Bomb).CollisionEvent(this);
            return false;
        }
        
        return false;
    }
    
    public override void Create()
    {
        GetComponent<SpriteRenderer>().sprite = sprites[Play.Random.Next(sprites.Length)];
    }
}

public static class RockAI
{
    public static bool frozen = false;

    public static void Apply(Play level)
    {
        // Gravity must be Down or Up, since any other value leaves order null. The Select runs
        // lazily, so each row's filter for rocks without a target is applied only when that row is
        // reached, after earlier rows have moved.
        IEnumerable<IEnumerable<Rock>> order = null;
        if (level.Gravity == Direction.Down)
        {
            order = level.rocks.OrderBy(x => x.tile.y).
                GroupBy(x => x.tile.y).
                Select(group => group.ToList().OrderBy(x => x.tile.x).Where(x => !x.target).ToList());
        }
        else if (level.Gravity == Direction.Up)
        {
            order = level.rocks.OrderByDescending(x => x.tile.y).
                GroupBy(x => x.tile.y).
                Select(group => group.ToList().OrderByDescending(x => x.tile.x).Where(x => !x.target).ToList());
        }
        foreach (IEnumerable<Rock> group in order)
        {
            foreach (Rock rock in group)
            {
                // While frozen is set, no straight or gravity move is tried, and rocks fall only
                // by a diagonal already recorded.
                if (!frozen)
                {
                    // diagonal is cleared every step so that only the current blocking corner
                    // counts.
                    rock.diagonal = Direction.None;
                
                    //Check if the rock can be pushed
                    Tile target = level.GetTile(new Vector2(rock.tile.x, rock.tile.y), rock.direction);
                    if (rock.TryUpdate(target))
                    {
                        continue;
                    }

                    //if it's pushable then reset the direction to gravity
                    if (rock.direction != Direction.None && rock.direction != level.Gravity)
                    {
                        rock.direction = level.Gravity;
                    
                        //Check if the rock can now be pushed
                        target = level.GetTile(new Vector2(rock.tile.x, rock.tile.y), level.Gravity);
                        // Retrying with resetFalling treats the gravity move as a fresh start.
                        if (rock.TryUpdate(target, true)) continue; 
                    }
                
                    //Check for diagonal

                    if (target.GetComponent<Wall>() != null && target.GetComponent<Wall>().corner != Corner.Square)
                    {
                        if (target.GetComponent<Wall>().corner == Corner.BottomRight || target.GetComponent<Wall>().corner == Corner.TopRight)
                        {
                            rock.diagonal = Direction.Left;
                        }
                        else if (target.GetComponent<Wall>().corner == Corner.BottomLeft || target.GetComponent<Wall>().corner == Corner.TopLeft)
                        {
                            rock.diagonal = Direction.Right;
                        }
                    }
                }
            }
            foreach (Rock rock in group)
            {
                if (rock.target == null)
                {
                    if (rock.diagonal != Direction.None)
                    {
                        // The diagonal tile is the gravity neighbour's neighbour in the diagonal
                        // direction.
                        Tile target = level.GetTile(new Vector2(rock.tile.x, rock.tile.y), level.Gravity);
                        target = level.GetTile(new Vector2(target.x, target.y), rock.diagonal);
                        if (rock.TryUpdate(target)) continue;
                    }

                    // Any rock still without a target after both tries comes to rest.
                    rock.falling = false;
                }
            }
            foreach (Rock rock in group)
            {
                if (rock.falling)
                {
                    if (rock.diagonal != Direction.None)
                    {
                        // A diagonal slide tilts an upright rock 45 degrees. Under Down gravity,
                        // moving to a smaller x gives +45; under Up the rule is mirrored.
                        if (rock.targetRotation % 90 == 0)
                        {
                            if (level.Gravity == Direction.Down)
                            {
                                rock.targetRotation = rock.tile.x > rock.target.x ? rock.defaultRotation + 45 : rock.defaultRotation - 45;
                            }
                            else if (level.Gravity == Direction.Up)
                            {
                                rock.targetRotation = rock.tile.x < rock.target.x ? rock.defaultRotation + 45 : rock.defaultRotation - 45;    
                            }
                        }
                    }
                    else
                    {
                        if (rock.targetRotation % 90 != 0)
                        {
                            // A tilted rock falling straight finishes the quarter turn in the
                            // direction it leaned, and that angle becomes its new default. For
                            // example, default 0 and target 45 give DeltaAngle 45 > 0, so the rock
                            // turns to 90 with default 90.
                            rock.targetRotation = Mathf.DeltaAngle(rock.defaultRotation, rock.targetRotation) > 0 ? rock.targetRotation + 45 : rock.targetRotation - 45;
                            rock.defaultRotation = rock.targetRotation;
                        }
                    }
                }
                // The landing sound plays only on the step where falling turns from true to false.
                if (rock.previousFalling && !rock.falling)
                {
                    Audio.PlaySound(GameManager.sfx_rockland);
                }
                rock.previousFalling = rock.falling;
            }
        }
    }
}
