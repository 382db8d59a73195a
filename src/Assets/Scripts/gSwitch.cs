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
		if (level.Gravity == Direction.Down)
		{
			level.Gravity = Direction.Up;
		}
		else if (level.Gravity == Direction.Up)
		{
			level.Gravity = Direction.Down;
		}
		Rock[] array = Object.FindObjectsOfType<Rock>();
		foreach (Rock rock in array)
		{
			rock.direction = level.Gravity;
		}
		gSwitch[] array2 = Object.FindObjectsOfType<gSwitch>();
		foreach (gSwitch gSwitch in array2)
		{
			if (gSwitch.foreground.GetComponent<SpriteRenderer>().sprite == downSprite)
			{
				gSwitch.foreground.GetComponent<SpriteRenderer>().sprite = upSprite;
			}
			else if (gSwitch.foreground.GetComponent<SpriteRenderer>().sprite == upSprite)
			{
				gSwitch.foreground.GetComponent<SpriteRenderer>().sprite = downSprite;
			}
		}
	}
}
