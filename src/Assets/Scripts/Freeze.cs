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
			Rock[] array = Object.FindObjectsOfType<Rock>();
			foreach (Rock rock in array)
			{
				Sprite sprite = rock.GetComponent<SpriteRenderer>().sprite;
				rock.GetComponent<SpriteRenderer>().sprite = rock.freezeSprites[int.Parse(sprite.name[sprite.name.Length - 1].ToString()) - 1];
			}
			Freeze[] array2 = Object.FindObjectsOfType<Freeze>();
			foreach (Freeze freeze in array2)
			{
				freeze.frozen = true;
				freeze.foreground.GetComponent<SpriteRenderer>().sprite = on;
			}
			Audio.PlaySound(GameManager.sfx_freezeon);
		}
		else if (frozen)
		{
			RockAI.frozen = false;
			Rock[] array3 = Object.FindObjectsOfType<Rock>();
			foreach (Rock rock2 in array3)
			{
				Sprite sprite2 = rock2.GetComponent<SpriteRenderer>().sprite;
				rock2.GetComponent<SpriteRenderer>().sprite = rock2.sprites[int.Parse(sprite2.name[sprite2.name.Length - 1].ToString()) - 1];
			}
			Freeze[] array4 = Object.FindObjectsOfType<Freeze>();
			foreach (Freeze freeze2 in array4)
			{
				freeze2.frozen = false;
				freeze2.foreground.GetComponent<SpriteRenderer>().sprite = off;
			}
			Audio.PlaySound(GameManager.sfx_freezeoff);
		}
	}
}
