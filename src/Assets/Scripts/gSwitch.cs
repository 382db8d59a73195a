/*
 * A collision by any entity flips level gravity between Down and Up, points every rock along the
 * new gravity, and swaps every gravity switch between its down and up sprite.
 */
using UnityEngine;

public class gSwitch : Tile
{
	public Sprite downSprite;

	public Sprite upSprite;

	protected override void Start()
	{
		base.Start();
		foreground.GetComponent<SpriteRenderer>().sprite = downSprite;
	}

	public override void CollisionEvent(Entity entity)
	{
		base.CollisionEvent(entity);
		Audio.PlaySound(GameManager.sfx_switchgravity);
		// Gravity other than Down or Up is kept, though rocks are still re-aimed and the sprites
		// still swap.
		if (level.Gravity == Direction.Down)
		{
			level.Gravity = Direction.Up;
		}
		else if (level.Gravity == Direction.Up)
		{
			level.Gravity = Direction.Down;
		}
		foreach (Rock rock in Object.FindObjectsOfType<Rock>())
		{
			rock.direction = level.Gravity;
		}
		foreach (gSwitch gravitySwitch in Object.FindObjectsOfType<gSwitch>())
		{
			// Each switch's sprite is compared with this switch's own pair, so a switch showing
			// neither sprite keeps it.
			if (gravitySwitch.foreground.GetComponent<SpriteRenderer>().sprite == downSprite)
			{
				gravitySwitch.foreground.GetComponent<SpriteRenderer>().sprite = upSprite;
			}
			else if (gravitySwitch.foreground.GetComponent<SpriteRenderer>().sprite == upSprite)
			{
				gravitySwitch.foreground.GetComponent<SpriteRenderer>().sprite = downSprite;
			}
		}
	}
}
