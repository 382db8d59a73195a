/*
 * Defines an enemy that patrols back and forth along one axis. Its starting direction comes from
 * its tile's character, and while the state is thinking it bobs vertically over its tile.
 * WalkerAI.Apply moves each untargeted walker to the next tile in its direction, reversing when
 * that tile is invalid.
 */
using UnityEngine;
using System.Linq;

public class Walker : Enemy
{
    public Direction direction;
    private float randomInit;

    public override void Create()
    {
        // Uppercase and lowercase letters pick opposite directions on an axis; any other character
        // leaves direction unchanged.
        if (tile.character == 'W') direction = Direction.Right;
        else if (tile.character == 'w') direction = Direction.Left;
        else if (tile.character == 'V') direction = Direction.Up;
        else if (tile.character == 'v') direction = Direction.Down;
    }

    protected override void Start()
    {
        base.Start();
        transform.localScale = new Vector3(-1, 1, 1);
        // A random phase in [0, 2π) keeps walkers from bobbing in step.
        randomInit = (float) Play.Random.NextDouble() * 2 * Mathf.PI;
    }

    protected override void Update()
    {
        base.Update();
        // Bobs 0.1 units above and below the tile, with a period of 2π seconds.
        if (StateController.state == State.thinking)
            transform.position = tile.transform.position + new Vector3(0, Mathf.Sin(randomInit + Time.time) * 0.1f, 0);
    }
}

public static class WalkerAI
{
    public static void Apply(Play level)
    {
        // Only walkers whose target evaluates false get a new target.
        foreach (Walker walker in level.walkers.Where(x => !x.target))
        {
            Tile target = level.GetTile(new Vector2(walker.tile.x, walker.tile.y), walker.direction);
            if (walker.ValidTarget(target, false))
            {
                walker.UpdateTarget(target);
            }
            else
            {
                // If the reversed tile is also invalid, the walker keeps the reversed direction
                // with no target, so the next Apply tries the original direction again.
                if (walker.direction == Direction.Down) walker.direction = Direction.Up;
                else if (walker.direction == Direction.Up) walker.direction = Direction.Down;
                else if (walker.direction == Direction.Left) walker.direction = Direction.Right;
                else if (walker.direction == Direction.Right) walker.direction = Direction.Left;
                target = level.GetTile(new Vector2(walker.tile.x, walker.tile.y), walker.direction);
                if (walker.ValidTarget(target, false))
                {
                    walker.UpdateTarget(target);
                }
            }
        }
    }
}
