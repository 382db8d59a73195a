/*
 * A tile that arms when the player steps on it and explodes either when a rock lands on it or when
 * BombAI finds its countdown turn reached. Explode covers its own cell and the four orthogonal
 * neighbours. It primes neighbouring bombs to go off next turn, marks enemies and the player in
 * range to die, breaks breakable tiles and removes rocks from the tile and level lists. Countdown
 * holds an absolute turn number, not the number of turns left.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class Bomb : Tile
{
    private bool primed;
    public bool Primed
    {
        get { return primed; }
        set { primed = value; }
    }

    private bool exploded;
    public bool Exploded
    {
        get { return exploded; }
        set { exploded = value; }
    }

    private int countdown;
    public int Countdown
    {
        get { return countdown; }
        set { countdown = value; }
    }

    protected override void Awake()
    {
        base.Awake();
        // An unexploded bomb starts not clear; Explode sets clear and clearForPlayer once it has
        // gone off.
        Clear = false;
    }

    protected override void Start()
    {
        base.Start();
        foreground.GetComponent<SpriteRenderer>().sprite = sprites[0];
    }

    public override void CollisionEvent(Entity entity)
    {
        base.CollisionEvent(entity);

        // Only the first player contact primes it. The countdown is the turn on which BombAI
        // explodes it, so stepping on it at turn 10 gives 14.
        if (entity as Player != null && !primed)
        {
            primed = true;
            countdown = level.Turn + 4;
        }

        // A rock sets it off at once, primed or not; the exploded check stops a second explosion.
        if(entity as Rock != null && !exploded)
        {
            primed = true;
            Explode();
        }
    }

    public void Explode()
    {
        Exploded = true;
        // Moves the sprite to the foreground layer at a high order so the explosion animation
        // draws above neighbouring tiles.
        foreground.GetComponent<SpriteRenderer>().sortingLayerName = "Foreground";
        foreground.GetComponent<SpriteRenderer>().sortingOrder = 30;
        foreground.GetComponent<Animator>().speed = 1;
        Animations.Animate(foreground.GetComponent<Animator>(), "BombExplosion");

        Audio.PlaySound(GameManager.sfx_bombexplode);
        
        // The blast area is the bomb's own cell plus the four orthogonal neighbours.
        List<Tile> surroundings = new List<Tile>
                {
                    level.GetTile(new Vector2(x, y)),
                    level.GetTile(new Vector2(x + 1, y)),
                    level.GetTile(new Vector2(x - 1, y)),
                    level.GetTile(new Vector2(x, y + 1)),
                    level.GetTile(new Vector2(x, y - 1))
                };

        foreach(Tile tile in surroundings)
        {
            if(tile as Bomb != null && tile != this)
            {
                Bomb bomb = tile as Bomb;
                // Chain reaction: a neighbour is set to explode next turn unless it is already due
                // by then. At turn 5, a neighbour due at 8 moves to 6, while one due at 6 is left
                // as is.
                if (!bomb.Primed || bomb.Countdown > (level.Turn + 1))
                {
                    bomb.Primed = true;
                    bomb.Countdown = level.Turn + 1;
                    // "Bomb3" is the frame BombAI shows with one turn left.
                    Animations.Animate(bomb.foreground.GetComponent<Animator>(), "Bomb3");
                }
            }
            // Only the first enemy on the cell is marked.
            if (tile.entities.OfType<Enemy>().Any())
            {
                (tile.entities.OfType<Enemy>().FirstOrDefault()).markedToDie = true;
            }
            if (tile.entities.OfType<Player>().Any())
            {
                player.markedToDie = true;
                // diedFrom is the offset from the player to the bomb.
                player.diedFrom = transform.position - player.transform.position;
            }
            if (tile.GetComponent<Breakable>() || tile.GetComponent<BreakableWall>()) tile.Break();
            // The rock is removed from its tile, the scene, and both level lists so later AI
            // passes no longer see it.
            if (tile.entities.OfType<Rock>().Any())
            {
                Rock rock = tile.entities.OfType<Rock>().FirstOrDefault();
                rock.tile.entities.Remove(rock);
                Destroy(rock.gameObject);
                level.entities.Remove(rock);
                level.rocks.Remove(rock);
            }
        }

        clear = clearForPlayer = true;
    }

}
