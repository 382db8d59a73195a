/*
 * Tile that takes a direction from its arrow character on Create and shows the matching sprite,
 * then passes that direction to any colliding Rock.
 */
using UnityEngine;

public class gTile : Tile
{
	public Direction direction;

	public Sprite downSprite;

	public Sprite upSprite;

	public Sprite leftSprite;

	public Sprite rightSprite;

	protected override void Awake()
	{
		base.Awake();
	}

	public override void Create()
	{
		// Other characters leave both the direction and the sprite unchanged.
		if (character == '◄')
		{
			direction = Direction.Left;
			foreground.GetComponent<SpriteRenderer>().sprite = leftSprite;
		}
		else if (character == '▲')
		{
			direction = Direction.Up;
			foreground.GetComponent<SpriteRenderer>().sprite = upSprite;
		}
		else if (character == '▼')
		{
			direction = Direction.Down;
			foreground.GetComponent<SpriteRenderer>().sprite = downSprite;
		}
		else if (character == '►')
		{
			direction = Direction.Right;
			foreground.GetComponent<SpriteRenderer>().sprite = rightSprite;
		}
	}

	public override void CollisionEvent(Entity entity)
	{
		base.CollisionEvent(entity);
		// Only Rocks are redirected; other entities get just the base handling.
		if (entity as Rock != null)
		{
			(entity as Rock).direction = direction;
		}
	}
}
