/*
 * Toggles a global rock freeze. A collision by any entity flips RockAI.frozen and swaps every rock
 * to its frozen or normal sprite. It also sets the flag and sprite of every Freeze tile together,
 * so all switches stay in step.
 */
using UnityEngine;

public class Freeze : Tile
{
	public bool frozen;

	public Sprite on;

	public Sprite off;

	protected override void Awake()
	{
		base.Awake();
		foreground.GetComponent<SpriteRenderer>().sprite = off;
	}

	public override void CollisionEvent(Entity entity)
	{
		base.CollisionEvent(entity);
		if (!frozen)
		{
			RockAI.frozen = true;
			foreach (Rock rock in Object.FindObjectsOfType<Rock>())
			{
				Sprite sprite = rock.GetComponent<SpriteRenderer>().sprite;
				// The rock's current sprite name must end in a digit from 1 to 9, which picks the
				// matching index in the other sprite set; for example, a name ending in 3 selects
				// index 2.
				rock.GetComponent<SpriteRenderer>().sprite = rock.freezeSprites[int.Parse(sprite.name[sprite.name.Length - 1].ToString()) - 1];
			}
			foreach (Freeze freeze in Object.FindObjectsOfType<Freeze>())
			{
				freeze.frozen = true;
				freeze.foreground.GetComponent<SpriteRenderer>().sprite = on;
			}
			Audio.PlaySound(GameManager.sfx_freezeon);
		}
		else if (frozen)
		{
			RockAI.frozen = false;
			foreach (Rock rock in Object.FindObjectsOfType<Rock>())
			{
				Sprite sprite = rock.GetComponent<SpriteRenderer>().sprite;
				rock.GetComponent<SpriteRenderer>().sprite = rock.sprites[int.Parse(sprite.name[sprite.name.Length - 1].ToString()) - 1];
			}
			foreach (Freeze freeze in Object.FindObjectsOfType<Freeze>())
			{
				freeze.frozen = false;
				freeze.foreground.GetComponent<SpriteRenderer>().sprite = off;
			}
			Audio.PlaySound(GameManager.sfx_freezeoff);
		}
	}
}
