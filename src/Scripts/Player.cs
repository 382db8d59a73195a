/*
 * The player entity and the static PlayerAI that drives it. While the game is in the thinking
 * state, the player plays random idle animations and turns a mouse drag into a path of adjacent
 * tiles in playerTargets, charging each step's health to the GUI preview. Releasing the button
 * asks the state controller to transition. While running, each PlayerAI.Apply call takes the front
 * tile of the path, pushes a resting rock standing there, and on a blocked step refunds the rest
 * of the path and returns to thinking. potentialTargets must be rebuilt after every path change,
 * because GetLineTargeted and the overlay read it.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

public class Player : Entity
{
    /// <summary>
    /// Three of the six entries are PlayerIdle, so a random pick chooses it half the time,
    /// PlayerIdleTap a third of the time and PlayerIdleLift a sixth.
    /// </summary>
    private string[] anims = new string[]{"PlayerIdle","PlayerIdle","PlayerIdle",
                                        "PlayerIdleTap","PlayerIdleTap","PlayerIdleLift"};

    protected override void Animate()
    {
        if (StateController.state == State.thinking)
        {
            Tile checkBelow = level.GetTile(transform.position, Direction.Down);
            // A clear tile below with no rock on it means the player is hanging, so the climb idle
            // is shown instead of the idle cycle.
            if (checkBelow.Clear && !checkBelow.entities.Any(x => x as Rock != null)) Animations.Animate(animator, "PlayerClimbIdle");
            else if ((Animations.CurrentAnim(animator) == "PlayerNeutral" ||
                    anims.Contains(Animations.CurrentAnim(animator))) == false ||
                    Animations.TimePlayed(GetComponent<Animator>()) > waitAnim)
            {
                // Idle and neutral alternate. Neutral is followed by a random idle that may switch
                // after 1, and an idle is followed by neutral held for 5 to 15; for example,
                // NextDouble 0.3 gives 0.3*10+5 = 8.
                if (Animations.CurrentAnim(GetComponent<Animator>()) == "PlayerNeutral")
                {
                    Animations.Animate(GetComponent<Animator>(), anims[Play.Random.Next(anims.Length)]);
                    waitAnim = 1;
                }
                else
                {
                    Animations.Animate(GetComponent<Animator>(), "PlayerNeutral");
                    waitAnim = (Play.Random.NextDouble() * 10) + 5;
                }
            }
        }
    }

    /// <summary>
    /// The empty override keeps the base Awake from running for the player.
    /// </summary>
    protected override void Awake()
    {
    }

    protected override void Start()
    {
        base.Start();
        applyFacing = true;
        Animate();
        // A wall on the right with none on the left mirrors the sprite so the player faces away
        // from the wall.
        if (level.GetTile(transform.position, Direction.Right) as Wall != null &&
            level.GetTile(transform.position, Direction.Left) as Wall == null)
        {
            transform.localScale = new Vector3(-1, 1, 1);
        }
        
        // The saved target list restarts from the player's tile, and the path is seeded with that
        // tile so ValidTarget measures adjacency from it.
        GameManager.saveData.targets.Clear();
        Tile currentTile = level.GetTile(transform.position);
        if (playerTargets.Count == 0) playerTargets.Add(currentTile);
        GameManager.saveData.targets.Add(new PosData(currentTile.x, currentTile.y));

        // Potential targets are computed before the first overlay draw, because the overlay is
        // drawn from them.
        UpdatePotentialTargets();
        Overlay.UpdateOverlay(level, this);
    }

    /// <summary>
    /// Once died is set, the player neither animates, draws nor runs the base update.
    /// </summary>
    protected override void Update()
    {
        if (!died)
        {
            if (StateController.state == State.thinking)
            {
                Animate();
                DrawPath();
            }
            if (StateController.state == State.running)
            {
                base.Update();
            }
        }
    }
    
    // **** NON-EVENTS ************************************************************************

    public List<Tile> potentialTargets;
    /// <summary>
    /// The drawn path. Its front is consumed first by PlayerAI.Apply, and its second-to-last entry
    /// is the tile a drag can step back onto.
    /// </summary>
    public List<Tile> playerTargets;
    public bool died = false;
    public bool win = false;
    /// <summary>
    /// Holds whether the button was down on the previous DrawPath call, which marks the press and
    /// release edges.
    /// </summary>
    private bool prevMouseDown = false;

    public override void Die(bool alt = false)
    {
        // The guard makes death happen once, and never after a win. alt chooses the sleep sequence
        // over the fall.
        if (!win && !died)
        {
            Audio.PlaySound(GameManager.sfx_playerdie);
            Audio.MuteTrack(true);
            if (alt)
            {
                Animations.Animate(GetComponent<Animator>(), "PlayerSleepIntro");
                level.gui.FlashHealthBackground();
                StartCoroutine(FallAsleep());
            }
            else
            {
                Animations.Animate(GetComponent<Animator>(), "PlayerDie");
                StartCoroutine(Fall(diedFrom));
            }
            died = true;
            // A player killed mid-move is taken off the level's count of moving entities.
            if (movingTime != 0) level.DecreaseMovingEntities(this);
            gui.speedButton.GetComponent<Button>().interactable = false;
            Camera.main.GetComponent<Saturation>().intensity = 0.5f;

            gui.alreadypaused = true;
        }
    }

    private IEnumerator Fall(Vector3 from)
    {
        // After one second, every frame drifts 1% of diedFrom backwards while speed rises from
        // -20. The vertical step is -0.005*speed: up 0.1 on the first frame, still at speed 0,
        // then falling faster. The loop never breaks, so it runs until stopped.
        yield return new WaitForSeconds(1);
        float speed = -20;
        while (true)
        {
            transform.Translate(from * -0.01f);
            transform.Translate(new Vector3(0, -0.005f * speed, 0));
            speed++;
            yield return null;
        }
    }

    private IEnumerator FallAsleep()
    {
        // Walks down through clear, rock-free tiles to find where the sleeping player comes to
        // rest.
        Tile currentTile = tile;
        while (true)
        {
            Tile checkBelow = level.GetTile(currentTile.transform.position, Direction.Down);
            if (checkBelow.Clear && checkBelow.entities.OfType<Rock>().Any() == false)
                currentTile = checkBelow;
            else
                break;
        }
        
        while (true)
        {
            // The intro switches to the looping sleep animation once more than 0.9 of it has
            // played, while the body slides 0.1 units per frame to the resting tile.
            if (Animations.CurrentAnim(GetComponent<Animator>()) == "PlayerSleepIntro" &&
                Animations.TimePlayed(GetComponent<Animator>()) > 0.9f)
            {
                Animations.Animate(GetComponent<Animator>(), "PlayerSleep");
            }
            if (transform.position != currentTile.transform.position)
            {
                transform.position = Vector3.MoveTowards(transform.position, currentTile.transform.position, 0.1f);
            }
            yield return null;
        }
    }

    private void DrawPath()
    {
        if (Input.GetMouseButton(0) && !StateController.paused && !gui.settings_Panel.activeSelf &&
            EventSystem.current.currentSelectedGameObject == null && gui.canDraw)
        {
            bool added = false;
            // On the press frame, a drag starting over a solid tile returns before prevMouseDown
            // is set, so no drawing begins. Otherwise this frame only arms the drag.
            if (!prevMouseDown)
            {
                Tile checkTarget = level.GetTile();
                if (checkTarget != null && checkTarget.solid) return;
            }
            else
            {
                if (playerTargets.Count > 0)
                {
                    Overlay.DrawStaticLine(level, playerTargets[playerTargets.Count - 1].transform.position);
                }
                Tile currentTile = GetLineTargeted();
                if (currentTile != null)
                {
                    // Moving back onto the second-to-last tile undoes the last step and refunds
                    // it. temp is already removed when GetHealth runs, so it refunds defaultHealth
                    // only if the tile appears earlier in the path.
                    if (playerTargets.Count > 1 && currentTile == playerTargets[playerTargets.Count - 2])
                    {
                        Tile temp = playerTargets[playerTargets.Count - 1];
                        playerTargets.RemoveAt(playerTargets.Count - 1);
                        level.gui.UpdateHealth(-GetHealth(temp), true);
                    }
                    else
                    {
                        // The charge is taken before the add, so a tile not yet in the path costs
                        // its current health and a revisited one costs defaultHealth.
                        level.gui.UpdateHealth(GetHealth(currentTile), true);
                        playerTargets.Add(currentTile);
                        added = true;
                    }
                }
            }
            UpdatePotentialTargets();
            Overlay.UpdateOverlay(level, this, false);
            // A new step that leaves only one potential target (the step-back tile) has nowhere
            // forward to go, so the no-energy sound plays unless the path ends on a Goal.
            if (added && potentialTargets.Count == 1 && playerTargets.Count > 1 && (playerTargets.Last() as Goal) == false)
            {
                Audio.PlaySound(GameManager.sfx_noenergy);
            }
            prevMouseDown = true;
        }
        else if (prevMouseDown)
        {
            // Release ends the drag, hands control to the state controller and counts the drawing.
            Overlay.HideStaticLine();
            prevMouseDown = false;
            StateController.Transition(level.gui, ref level.gui.alreadypaused);
            level.amountOfTimesPathDrawn++;
        } 
    }

    public void UpdatePotentialTargets()
    {
        potentialTargets = new List<Tile>();
        foreach (Tile tile in level.GetTiles())
        {
            // A tile is kept if it is a valid step and its cost keeps previewHealth + GetHealth at
            // or above zero. For example, a previewHealth of 2 with a tile health of -3 gives -1
            // and excludes the tile. The step-back tile is always kept.
            if ((ValidTarget(tile) && level.gui.previewHealth + GetHealth(tile) >= 0) ||
                (playerTargets.Count > 1 && tile == playerTargets[playerTargets.Count - 2]))
            {
                potentialTargets.Add(tile);
            }
        }
    }

    public bool ValidTarget(Tile target, bool allow180 = true)
    {
        // Before any path exists, only the player's parent tile qualifies.
        if (playerTargets.Count == 0)
        {
            return target.transform.position == transform.parent.GetComponent<Tile>().transform.position;
        }
        else
        {
            // Otherwise the target must be non-solid and at Manhattan distance 1 from the path
            // end, so (3,4) to (3,5) gives 0+1 = 1 and passes. With allow180 false, the immediate
            // reverse is refused.
            return !target.solid &&
                Mathf.Abs(target.x - playerTargets[playerTargets.Count - 1].x) +
                Mathf.Abs(target.y - playerTargets[playerTargets.Count - 1].y) == 1 &&
                (allow180 ||
                 (playerTargets.Count < 2 ||
                  target != playerTargets[playerTargets.Count - 2]));
        }
    }

    private Tile GetLineTargeted()
    {
        Vector3 start;
        if (playerTargets.Count > 0)
        {
            start = playerTargets[playerTargets.Count - 1].transform.position;
        }
        else
        {
            start = transform.position;
        }

        // The mouse point comes from the level's camera, and z is zeroed so the segment lies in
        // the tile plane.
        Vector3 end = level.GetComponent<Camera>().ScreenToWorldPoint(Input.mousePosition);
        end = new Vector3(end.x, end.y, 0);

        foreach (Tile target in potentialTargets)
        {
            float AP_ABx = end.x - start.x;
            float AP_AB_y = end.y - start.y;
            float rayMagnitude = AP_ABx * AP_ABx + AP_AB_y * AP_AB_y;
            float dotProduct = (target.transform.position.x - start.x) * AP_ABx +
                               (target.transform.position.y - start.y) * AP_AB_y;
            // distance is the projection parameter of the target onto the segment from start to
            // end. Below 0 the start is the nearest point, above 1 the end is. For example, start
            // (0,0), end (2,0) and target (1,0.3) give 2/4 = 0.5, projection (1,0) and offset
            // (0,0.3), which is within 0.5 and hits.
            float distance = dotProduct / rayMagnitude;

            if (distance < 0)
            {
                AP_ABx = target.transform.position.x - start.x;
                AP_AB_y = target.transform.position.y - start.y;
            }
            else if (distance > 1)
            {
                AP_ABx = target.transform.position.x - end.x;
                AP_AB_y = target.transform.position.y - end.y;
            }
            else
            {
                Vector2 projection = new Vector2(start.x + distance * AP_ABx, start.y + distance * AP_AB_y);
                AP_ABx = target.transform.position.x - projection.x;
                AP_AB_y = target.transform.position.y - projection.y;
            }

            if (Mathf.Abs(AP_ABx) < 0.5f && Mathf.Abs(AP_AB_y) < 0.5f)
            {
                // The first potential target within half a tile on both axes wins, in list order.
                return target;
            }
        }
        return null;
    }

    public int GetHealth(Tile tile)
    {
        foreach (Tile target in playerTargets)
        {
            if (target == tile)
            {
                // Tiles already on the path cost defaultHealth, and all others cost their current
                // health.
                return tile.defaultHealth; 
            }
        }

        return tile.health;
    }

    public Direction GetFutureDirection(Tile target)
    {
        // Sets facing as a side effect. A target that is not one of the four neighbours leaves
        // Direction.None.
        facing = Direction.None;
        if (level.GetTile(transform.position, Direction.Left) == target)
        {
            facing = Direction.Left;
        }
        else if (level.GetTile(transform.position, Direction.Right) == target)
        {
            facing = Direction.Right;
        }
        else if (level.GetTile(transform.position, Direction.Up) == target)
        {
            facing = Direction.Up;
        }
        else if (level.GetTile(transform.position, Direction.Down) == target)
        {
            facing = Direction.Down;
        }

        return facing;
    }
}

public static class PlayerAI
{
    public static void Apply(Play level)
    {
        if (level.player.died == false)
        {
            // Each call advances one tile. An empty path, or a front tile not clearForPlayer,
            // cancels the path.
            if (level.player.playerTargets.Count == 0)
            {
                BackToThinking(level);
                return;
            }

            Tile target = level.player.playerTargets[0];
            if (!target.clearForPlayer)
            {
                BackToThinking(level);
                return;
            }
            
            // Only a rock that is not already falling is pushed, one tile further in the direction
            // the player is moving. falling is set first, so TryUpdate passes false as its second
            // UpdateTarget argument.
            Rock rock = target.entities.OfType<Rock>().Where(x => !x.falling).FirstOrDefault();
            if (rock)
            {
                rock.falling = true;
                if (!rock.TryUpdate(level.GetTile(rock.tile.transform.position, level.player.GetFutureDirection(target))))
                {
                    // The entries never executed (the last playerTargets.Count saved targets) are
                    // dropped from the save data before the path is cancelled.
                    GameManager.saveData.targets.RemoveRange(GameManager.saveData.targets.Count - level.player.playerTargets.Count, level.player.playerTargets.Count);
                    BackToThinking(level);
                    return;
                }
            }
            level.player.UpdateTarget(level.player.playerTargets[0], false);
            level.player.playerTargets.RemoveAt(0);
            level.playerBlocked = false;
        }
    }

    private static void BackToThinking(Play level)
    {
        // Pops the path from the back, refunding each tile through GetHealth after its removal.
        while (level.player.playerTargets.Count > 0)
        {
            Tile temp = level.player.playerTargets[level.player.playerTargets.Count - 1];
            level.player.playerTargets.RemoveAt(level.player.playerTargets.Count - 1);
            level.gui.UpdateHealth(-level.player.GetHealth(temp), true);
        }
        StateController.Transition(level.gui, ref level.gui.alreadypaused);
        level.playerBlocked = true;
    }

    public static void CheckDie(Play level)
    {
        if (level.player.markedToDie) return;
        if (level.player.hitBoxTarget)
        {
            foreach (Entity entity in level.entities)
            {
                // The player is marked when another entity heads into the same tile while not
                // marked itself, when the two swap tiles, or when the player heads into a tile
                // held by an entity with no target that is not marked itself.
                if (level.player.hitBoxTarget == entity.hitBoxTarget && !entity.markedToDie || 
                (level.player.hitBoxTarget == entity.hitBoxTile && level.player.hitBoxTile == 
                    entity.hitBoxTarget) || (level.player.hitBoxTarget == entity.hitBoxTile && 
                    entity.hitBoxTarget == null && !entity.markedToDie))
                {
                    // diedFrom points from the player's tile toward the tile it was entering.
                    // Heading right gives (1,0,0), and Fall then drifts 0.01 left each frame.
                    level.player.diedFrom = level.player.hitBoxTarget.transform.position -
                        level.player.tile.transform.position;
                    level.player.markedToDie = true;
                    return;
                }
            }
        }
    }
}
