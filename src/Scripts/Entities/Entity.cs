/*
 * Base class for objects that move between neighbouring grid tiles. UpdateTarget starts a move: it
 * lists the entity on the target tile at once, records facing and climbing, and raises the level's
 * moving count. Each Update turns and moves toward the target, either straight or along a
 * quarter-circle arc. On arrival it reparents to the target, fires its collision event and lowers
 * the count. level.GridTime keeps the largest step fraction reported, and a marked death waits
 * until it reaches 0.5.
 */
using UnityEngine;
using System.Linq;

public abstract class Entity : MonoBehaviour
{
    public Play level;
    public Interface gui;
    public Animator animator;
    public Player player;
    public Tile tile;
    public bool activated;
    public int score;
    public string defaultAnim;
    public double waitAnim;
    public Tile target;
    public Vector3 prevPosition;
    public int step;
    public float movingTime;
    public bool markedToDie;
    public Vector2 diedFrom;
    /// <summary>
    /// Tiles compared by EnemyAI: the one occupied and the one being entered.
    /// </summary>
    public Tile hitBoxTile;
    public Tile hitBoxTarget;
    public float targetRotation, defaultRotation;
    public Direction facing;
    public bool applyFacing;
    public bool climbing;
    public bool arc;
    public Vector3 deltaX, deltaY, center;
    /// <summary>
    /// Arc progress is a slerp parameter from 0 to 1, paused at arcTarget; center, deltaX and
    /// deltaY define the quarter circle.
    /// </summary>
    public float arcDistance;
    public float arcTarget;
    public Tile arcTargetTile, arcBetweenTile, arcStartTile;

    public virtual void Create()
    {
    }

    public virtual void Die(bool alt = false)
    {
    }

    protected virtual void Animate()
    {
    }

    protected virtual void Awake()
    {
    }

    protected virtual void Start()
    {
        // Update and UpdateTarget depend on the level and player found here.
        level = FindObjectOfType<Play>();
        gui = FindObjectOfType<Interface>();
        animator = GetComponent<Animator>();
        player = FindObjectOfType<Player>();

        waitAnim = Play.Random.NextDouble() * 4 + 1;
    }

    protected virtual void Update()
    {
        // Movement runs only when the player has not won, the game is not paused, the state is
        // running and the player is not blocked; the death check and debug line below run
        // regardless.
        if (player.win == false && 
            StateController.paused == false && 
            StateController.state == State.running &&
            level.playerBlocked == false)
        {
            // Example: speed 3 gives about 4 units per second and about 400 degrees per second.
            var realSpeed = GameManager.saveData.speed * 1.333f;
            var rotationSpeed = (GameManager.saveData.speed * 133.3f) * Time.deltaTime;

            // An arc takes as long as two straight steps, so turning is halved to match.
            if (arc == true)
                rotationSpeed /= 2f;

            transform.rotation = Quaternion.RotateTowards(transform.rotation, Quaternion.Euler(0f, 0f, targetRotation), rotationSpeed);

            if (target)
            {
                // An in-place turn already sits on its target, so it waits only on the angle.
                if ((arc == true && arcDistance < arcTarget) || 
                        (arc == false && transform.position != target.transform.position) || 
                        (arc == false && transform.rotation.eulerAngles != Quaternion.Euler(0f, 0f, targetRotation).eulerAngles))
                {
                    prevPosition = transform.position;
                    var ownSpeed = realSpeed * Time.deltaTime;

                    // Diagonal steps are sqrt 2 longer, so speed is scaled to finish in the same
                    // time.
                    if (tile.x != target.x && tile.y != target.y)
                        ownSpeed *= Mathf.Sqrt(2f);

                    movingTime += Time.deltaTime;

                    if (arc == true)
                    {
                        arcDistance += Time.deltaTime / (2f / realSpeed);

                        // Slerp must start at the start tile: the vector from center to that tile
                        // is deltaX when they differ in x, else deltaY.
                        if (Mathf.Abs(center.x - arcStartTile.transform.position.x) > Mathf.Abs(center.y - arcStartTile.transform.position.y))
                            transform.position = center + Vector3.Slerp(deltaX, deltaY, arcDistance);
                        else
                            transform.position = center + Vector3.Slerp(deltaY, deltaX, arcDistance);
                    }
                    else
                    {
                        transform.position = Vector3.MoveTowards(transform.position, target.transform.position, ownSpeed);
                    }

                    // Fraction of the step covered from the current tile toward the target.
                    float percentage = (Vector3.Distance(transform.position, tile.transform.position) / Vector3.Distance(target.transform.position, tile.transform.position));

                    if (percentage > level.GridTime)
                        level.GridTime = percentage;
                }
                else
                {
                    // Tile and hit-box tile switch to the target before CollisionEvent runs, and
                    // target is cleared so a new move can be chosen.
                    step++;
                    transform.SetParent(target.transform);
                    tile = target;
                    hitBoxTile = hitBoxTarget;
                    target.CollisionEvent(this);
                    target = null;
                    hitBoxTarget = null;
                    movingTime = 0f;
                    level.DecreaseMovingEntities(this);
                }
            }
        }

        // Marked deaths wait until the step is at least half done.
        if (markedToDie == true && level.GridTime >= 0.5)
        {
            Die();
        }

        if (target)
        {
            Debug.DrawLine(transform.position, target.transform.position, Color.red, (GameManager.saveData.speed * Time.deltaTime) * 1.5f, false);
        }
    }

    public void UpdateTarget(Tile target, bool accelerating = false)
    {
        // Facing stays None when the target is not a direct neighbour, such as a diagonal or the
        // current tile.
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

        var originTile = level.GetTile(transform.position, Direction.Down);
        var otherTile = level.GetTile(target.transform.position, Direction.Down);

        // Climbing holds for vertical moves, or when the tile under the start or under the target
        // is Clear and has either no rock or a falling first rock.
        if (facing == Direction.Up || 
            facing == Direction.Down || 
            ((originTile.Clear && (!originTile.entities.OfType<Rock>().Any() || originTile.entities.OfType<Rock>().FirstOrDefault().falling)) ||
            (otherTile.Clear && (!otherTile.entities.OfType<Rock>().Any() || otherTile.entities.OfType<Rock>().FirstOrDefault().falling))))
        {
            climbing = true;
        }
        else
        {
            climbing = false;
        }

        // Mirrors the sprite by facing and counter-flips an Alert child so it stays on the same
        // world side, unmirrored.
        if (applyFacing == true)
        {
            if (facing == Direction.Left)
            {
                transform.localScale = new Vector3(-1f, 1f, 1f);

                var t = transform.FindChild("Alert");

                if (t != null)
                {
                    t.localPosition = new Vector3(Mathf.Abs(t.localPosition.x), t.localPosition.y);
                    t.localScale = new Vector3(-Mathf.Abs(t.localScale.x), t.localScale.y);
                }
            }
            else if (facing == Direction.Right)
            {
                transform.localScale = new Vector3(1f, 1f, 1f);

                var t = transform.FindChild("Alert");

                if (t != null)
                {
                    t.localPosition = new Vector3(-Mathf.Abs(t.localPosition.x), t.localPosition.y);
                    t.localScale = new Vector3(Mathf.Abs(t.localScale.x), t.localScale.y);
                }
            }
        }

        this.target = target;
        // The target tile lists the entity from the start of the move, not from arrival.
        tile.entities.Remove(this);
        target.entities.Add(this);
        target.EnterEvent(this);
        level.IncreaseMovingEntities(this);
        // EnemyAI compares this until arrival clears it.
        hitBoxTarget = target;
    }
}
