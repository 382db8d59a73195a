/*
 * Drives a wall-crawling enemy that clings to one side of solid tiles and walks around their
 * outline. Create reads the tile character to choose a favoured turning hand. Start finds a
 * neighbour that ValidTarget rejects, which gives the clung-to side and a heading, then sets
 * mirroring and the starting angle. GoLeft, GoRight and GoForward each derive a candidate
 * CrawlPath from the current path without changing any state. CrawlerAI tries them in the favoured
 * order and writes the chosen one back into path. GetRotation maps the side to the z angle that
 * Entity.Update turns toward.
 */
using UnityEngine;

public class Crawler : Enemy 
{
    /// <summary>
    /// Favoured turning hand: Right makes CrawlerAI try GoRight first and Left makes it try GoLeft
    /// first; it also fixes mirroring and the starting heading in Start.
    /// </summary>
    public Direction favoDirection;
    /// <summary>
    /// Current heading and the side on which the clung-to surface lies; nextTile keeps the grid
    /// offset of the move that produced it.
    /// </summary>
    public CrawlPath path;

    protected override void Animate()
    {
        // The animator runs only while the state is running and the player has not won, so the
        // walk animation freezes during pauses, other states and after a win.
        if (StateController.state == State.running && !player.win)
        {
            animator.enabled = true;
        }
        else
        {
            animator.enabled = false;
        }
    }

    public override void Create()
    {
        // 'C' favours right and 'c' favours left; any other character leaves favoDirection as it
        // was.
        if (tile.character == 'C')
        {
            favoDirection = Direction.Right;
        }

        if (tile.character == 'c')
        {
            favoDirection = Direction.Left;
        }

    }

    protected override void Start()
    {
        base.Start();

        // Crawler mirroring comes from favoDirection alone, so UpdateTarget is told not to flip
        // the scale by move direction.
        applyFacing = false;

        // Neighbours are tested below, left, above, right, and the first one ValidTarget rejects
        // becomes the side. The heading makes a Left-favouring crawler go anticlockwise around the
        // surface and a Right-favouring one clockwise; on a floor, for example, Left heads Left
        // and Right heads Right. If every neighbour is accepted, path keeps whatever value it
        // already had.
        if (ValidTarget(level.GetTile(transform.position, Direction.Down)) == false)
        {
            if (favoDirection == Direction.Left)
            {
                path.direction = Direction.Left;
            }
            else
            {
                path.direction = Direction.Right;
            }

            path.side = Direction.Down;
        }
        else if (ValidTarget(level.GetTile(transform.position, Direction.Left)) == false)
        {
            if (favoDirection == Direction.Left)
            {
                path.direction = Direction.Up;
            }
            else
            {
                path.direction = Direction.Down;
            }

            path.side = Direction.Left;
        }
        else if (ValidTarget(level.GetTile(transform.position, Direction.Up)) == false)
        {
            if (favoDirection == Direction.Left)
            {
                path.direction = Direction.Right;
            }
            else
            {
                path.direction = Direction.Left;
            }

            path.side = Direction.Up;
        }
        else if (ValidTarget(level.GetTile(transform.position, Direction.Right)) == false)
        {
            if (favoDirection == Direction.Left)
            {
                path.direction = Direction.Down;
            }
            else
            {
                path.direction = Direction.Up;
            }

            path.side = Direction.Right;
        }

        // Set once here; with any other favoDirection the scale is left unchanged.
        if (favoDirection == Direction.Right)
        {
            transform.localScale = new Vector3(1f, 1f, 1f);
        }
        else if (favoDirection == Direction.Left)
        {
            transform.localScale = new Vector3(-1f, 1f, 1f);
        }

        // The current and target angles start equal, so Entity.Update has no turn to make before
        // the first move.
        defaultRotation = GetRotation();
        targetRotation = defaultRotation;
        transform.rotation = Quaternion.Euler(0f, 0f, defaultRotation);
    }

    protected override void Update()
    {
        // Animator state is settled before base.Update moves the crawler this frame.
        Animate();

        base.Update();
    }

    /// <summary>
    /// Turns left relative to the heading (down to right, left to down, right to up, up to left).
    /// If the surface is on the crawler's own left, the turn wraps around its outer corner to the
    /// diagonal tile: heading Down with side Right gives heading Right, side Up, offset (1,-1). If
    /// the surface is on its right, this is an inner corner and the crawler turns in place with
    /// offset (0,0). A side parallel to the heading, or an unset value, returns an empty CrawlPath.
    /// </summary>
    public CrawlPath GoLeft()
    {
        if (path.direction == Direction.Down)
        {
            if (path.side == Direction.Left)
            {
                return new CrawlPath
                {
                    direction = Direction.Right,
                    side = Direction.Down,
                    nextTile = new Vector2(0f, 0f)
                };
            }
            else if (path.side == Direction.Right)
            {
                return new CrawlPath
                {
                    direction = Direction.Right,
                    side = Direction.Up,
                    nextTile = new Vector2(1f, -1f)
                };
            }
        }
        else if (path.direction == Direction.Left)
        {
            if (path.side == Direction.Up)
            {
                return new CrawlPath
                {
                    direction = Direction.Down,
                    side = Direction.Left,
                    nextTile = new Vector2(0f, 0f)
                };
            }
            else if (path.side == Direction.Down)
            {
                return new CrawlPath
                {
                    direction = Direction.Down,
                    side = Direction.Right,
                    nextTile = new Vector2(-1f, -1f)
                };
            }
        }
        else if (path.direction == Direction.Right)
        {
            if (path.side == Direction.Up)
            {
                return new CrawlPath
                {
                    direction = Direction.Up,
                    side = Direction.Left,
                    nextTile = new Vector2(1f, 1f)
                };
            }
            else if (path.side == Direction.Down)
            {
                return new CrawlPath
                {
                    direction = Direction.Up,
                    side = Direction.Right,
                    nextTile = new Vector2(0f, 0f)
                };
            }
        }
        else if (path.direction == Direction.Up)
        {
            if (path.side == Direction.Left)
            {
                return new CrawlPath
                {
                    direction = Direction.Left,
                    side = Direction.Down,
                    nextTile = new Vector2(-1f, 1f)
                };
            }
            else if (path.side == Direction.Right)
            {
                return new CrawlPath
                {
                    direction = Direction.Left,
                    side = Direction.Up,
                    nextTile = new Vector2(0f, 0f)
                };
            }
        }

        return new CrawlPath();
    }

    /// <summary>
    /// Mirror of GoLeft: turns right relative to the heading, wraps an outer corner when the
    /// surface is on the crawler's own right, and turns in place otherwise. Example: heading Right
    /// on a floor (side Down) walks off its end to heading Down, side Left, offset (1,-1).
    /// </summary>
    public CrawlPath GoRight()
    {
        if (path.direction == Direction.Down)
        {
            if (path.side == Direction.Left)
            {
                return new CrawlPath
                {
                    direction = Direction.Left,
                    side = Direction.Up,
                    nextTile = new Vector2(-1f, -1f)
                };
            }
            else if (path.side == Direction.Right)
            {
                return new CrawlPath
                {
                    direction = Direction.Left,
                    side = Direction.Down,
                    nextTile = new Vector2(0f, 0f)
                };
            }
        }
        else if (path.direction == Direction.Left)
        {
            if (path.side == Direction.Up)
            {
                return new CrawlPath
                {
                    direction = Direction.Up,
                    side = Direction.Right,
                    nextTile = new Vector2(-1f, 1f)
                };
            }
            else if (path.side == Direction.Down)
            {
                return new CrawlPath
                {
                    direction = Direction.Up,
                    side = Direction.Left,
                    nextTile = new Vector2(0f, 0f)
                };
            }
        }
        else if (path.direction == Direction.Right)
        {
            if (path.side == Direction.Up)
            {
                return new CrawlPath
                {
                    direction = Direction.Down,
                    side = Direction.Right,
                    nextTile = new Vector2(0f, 0f)
                };
            }
            else if (path.side == Direction.Down)
            {
                return new CrawlPath
                {
                    direction = Direction.Down,
                    side = Direction.Left,
                    nextTile = new Vector2(1f, -1f)
                };
            }
        }
        else if (path.direction == Direction.Up)
        {
            if (path.side == Direction.Left)
            {
                return new CrawlPath
                {
                    direction = Direction.Right,
                    side = Direction.Up,
                    nextTile = new Vector2(0f, 0f)
                };
            }
            else if (path.side == Direction.Right)
            {
                return new CrawlPath
                {
                    direction = Direction.Right,
                    side = Direction.Down,
                    nextTile = new Vector2(1f, 1f)
                };
            }
        }

        return new CrawlPath();
    }

    /// <summary>
    /// Keeps heading and side and steps one tile along the heading; an unset heading returns an
    /// empty CrawlPath.
    /// </summary>
    public CrawlPath GoForward()
    {
        if (path.direction == Direction.Down)
        {
            return new CrawlPath
            {
                direction = path.direction,
                side = path.side,
                nextTile = new Vector2(0f, -1f)
            };
        }
        else if (path.direction == Direction.Left)
        {
            return new CrawlPath
            {
                direction = path.direction,
                side = path.side,
                nextTile = new Vector2(-1f, 0f)
            };
        }
        else if (path.direction == Direction.Right)
        {
            return new CrawlPath
            {
                direction = path.direction,
                side = path.side,
                nextTile = new Vector2(1f, 0f)
            };
        }
        else if (path.direction == Direction.Up)
        {
            return new CrawlPath
            {
                direction = path.direction,
                side = path.side,
                nextTile = new Vector2(0f, 1f)
            };
        }

        return new CrawlPath();
    }

    /// <summary>
    /// The angle depends only on side: Down 0, Right 90, Up 180, Left 270 degrees; the heading just
    /// selects which pair is tested. A side parallel to the heading falls through to 0.
    /// </summary>
    public float GetRotation()
    {
        if (path.direction == Direction.Up)
        {
            if (path.side == Direction.Right)
                return 90f;
            else if (path.side == Direction.Left)
                return 270f;
        }
        else if (path.direction == Direction.Right)
        {
            if (path.side == Direction.Down)
                return 0f;
            else if (path.side == Direction.Up)
                return 180f;
        }
        else if (path.direction == Direction.Down)
        {
            if (path.side == Direction.Left)
                return 270f;
            else if (path.side == Direction.Right)
                return 90f;
        }
        else if (path.direction == Direction.Left)
        {
            if (path.side == Direction.Up)
                return 180f;
            else if (path.side == Direction.Down)
                return 0f;
        }

        return 0f;
    }

}
