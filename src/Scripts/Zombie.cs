/*
 * The zombie enemy. Animate picks idle or climb animations when the game is thinking, when the
 * zombie is not chasing or has no target, or when the player has won, and walk or climb animations
 * otherwise during running. GetTerritory flood-fills the non-solid tiles within range steps of the
 * zombie's tile, and SetAlert toggles an "Alert" child and a red tint.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

public class Zombie : Enemy
{
    /// <summary>
    /// The step limit for GetTerritory.
    /// </summary>
    private int range = 3;
    /// <summary>
    /// CommonIdle appears three times, so it is picked with three-to-one odds over the rare idle.
    /// </summary>
    private string[] idleanims = new string[]{"ZombieIdleCommon","ZombieIdleCommon","ZombieIdleCommon","ZombieIdleRare"};
    private string[] idleclimbanims = new string[]{"ZombieIdleClimb"};
    private string[] movingAnims = new string[]{"ZombieWalk","ZombieClimbHor","ZombieClimbVer"};

    protected override void Animate()
    {
        if (StateController.state == State.thinking || !chasing || !target || level.player.win)
        {
            // A moving animation, or a non-idle one more than 0.9 played, is replaced by the
            // resting pose that matches the tile below.
            if (movingAnims.Contains(Animations.CurrentAnim(animator)) || ((Animations.CurrentAnim(animator) != "ZombieIdle" && Animations.CurrentAnim(animator) != "ZombieIdleClimb") &&
                 Animations.TimePlayed(animator) >= 0.9f)) {
                if (!level.GetTile(transform.position, Direction.Down).clear)
                {
                    Animations.Animate(animator, "ZombieIdle");
                }
                else
                {
                    Animations.Animate(animator, "ZombieIdleClimbDefault");
                }
            }
            // waitAnim is an absolute time. Each trigger schedules the next one 1 to 5 seconds
            // later and flips the facing half the time.
            if (Time.timeSinceLevelLoad > waitAnim)
            {
                waitAnim = Time.timeSinceLevelLoad + (Play.Random.NextDouble() * 4 + 1);
                if (Play.Random.NextDouble() > 0.5)
                {
                    transform.localScale = new Vector3(transform.localScale.x * -1, 1, 1);
                }
                if (!level.GetTile(transform.position, Direction.Down).clear)
                {
                    Animations.Animate(animator, idleanims[Play.Random.Next(idleanims.Length)]);
                }
                else
                {
                    Animations.Animate(animator, idleclimbanims[Play.Random.Next(idleclimbanims.Length)]);
                }
            }
        }
        else if (StateController.state == State.running)
        {
            // A moving animation already playing is not restarted. Vertical facing on a clear tile
            // uses the vertical climb.
            if (movingAnims.Contains(Animations.CurrentAnim(animator))) return;
            if (!level.GetTile(transform.position, Direction.Down).clear)
                Animations.Animate(animator, "ZombieWalk");
            else
                Animations.Animate(animator, facing == Direction.Up ||
                    facing == Direction.Down ? "ZombieClimbVer" : "ZombieClimbHor");
        }
    }

    protected override void Start()
    {
        base.Start();
        // The first idle change is scheduled 1 to 5 seconds after load.
        waitAnim = Time.timeSinceLevelLoad + (Play.Random.NextDouble() * 4 + 1);
        if (Play.Random.NextDouble() > 0.5)
        {
            transform.localScale = new Vector3(-1, 1, 1);
        }

        if (!level.GetTile(transform.position, Direction.Down).Clear)
        {
            Animations.Animate(animator, "ZombieIdle");
        }
        else
        {
            Animations.Animate(animator, "ZombieIdleClimbDefault");
        }
    }

    protected override void Awake()
    {
        base.Awake();
        // level is looked up here because Animate and GetTerritory read it.
        level = FindObjectOfType<Play>();
    }

    protected override void Update()
    {
        Animate();
        base.Update();
    }

    public List<Tile> GetTerritory()
    {
        // Each queue entry pairs a tile with its step count from the start. Breadth-first order
        // means each tile is recorded at its smallest count.
        Queue<KeyValuePair<int, Tile>> queue = new Queue<KeyValuePair<int, Tile>>();
        queue.Enqueue(new KeyValuePair<int, Tile>(0, tile));
        List<Tile> result = new List<Tile>();
        while (queue.Count > 0)
        {
            KeyValuePair<int, Tile> k = queue.Dequeue();
            // A tile can be queued twice before it is visited, so duplicates are skipped when
            // dequeued.
            if (result.Contains(k.Value, new TileComparer())) continue;
            result.Add(k.Value);
            foreach (Direction d in new Direction[]{Direction.Down,Direction.Left,Direction.Up,Direction.Right})
            {
                Tile next = level.GetTile(new Vector2(k.Value.x, k.Value.y), d);
                // Only tiles with a count below range are expanded. With range 3, the start tile
                // (count 0) is added, and tiles reached at count 3 are added but not expanded.
                if (next && k.Key < range && !result.Contains(next, new TileComparer()) && !next.solid)
                {
                    queue.Enqueue(new KeyValuePair<int, Tile>(k.Key + 1, next));
                }
            }
        }
        return result;
    }

    public void SetAlert(bool active)
    {
        // Changes happen only when the state actually flips, so the alert sound plays once per
        // activation and only while running.
        if (active && !transform.FindChild("Alert").gameObject.activeSelf)
        {
            transform.FindChild("Alert").gameObject.SetActive(true);
            GetComponent<SpriteRenderer>().color = new Color(1, 0.6f, 0.6f);
            if (StateController.state == State.running) Audio.PlaySound(GameManager.sfx_zombiealert);
        }
        else if (!active && transform.FindChild("Alert").gameObject.activeSelf)
        {
            transform.FindChild("Alert").gameObject.SetActive(false);
            GetComponent<SpriteRenderer>().color = new Color(1, 1, 1);
        }
    }
}
