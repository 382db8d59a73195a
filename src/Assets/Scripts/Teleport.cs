/*
 * Moves rocks between teleport tiles. Entering starts a shrink animation and a collision relocates
 * the rock, both only toward another teleport that holds no rock. The animation shrinks the rock
 * until its teleported flag is set, then clears the flag and grows the rock back.
 */
using System.Collections;
using System.Linq;
using UnityEngine;

public class Teleport : Tile
{
	public override void CollisionEvent(Entity entity)
	{
		base.CollisionEvent(entity);
		foreach (Teleport teleport in Object.FindObjectsOfType<Teleport>())
		{
			// Each qualifying teleport moves the rock again, so it ends on the last one found. Its
			// entities list, tile and hitBoxTile are updated to match.
			if (teleport != this && entity as Rock != null && !teleport.entities.OfType<Rock>().Any())
			{
				Rock rock = entity as Rock;
				rock.transform.position = teleport.transform.position;
				rock.transform.SetParent(teleport.transform);
				rock.tile.entities.Remove(rock);
				rock.tile = teleport;
				rock.tile.entities.Add(rock);
				rock.teleported = true;
				rock.hitBoxTile = teleport;
			}
		}
	}

	public override void EnterEvent(Entity entity)
	{
		base.EnterEvent(entity);
		foreach (Teleport teleport in Object.FindObjectsOfType<Teleport>())
		{
			if (teleport != this && entity as Rock != null && !teleport.entities.OfType<Rock>().Any())
			{
				float time = 0.5f / GameManager.saveData.speed;
				float reference = 0f;
				StartCoroutine(TeleportAnimation(entity as Rock, reference, time));
			}
		}
	}

	private IEnumerator TeleportAnimation(Rock rock, float reference, float fadeTime)
	{
		float scale = 1f;
		while (!rock.teleported)
		{
			// Scaling halts while the game is paused, and regrowth uses half the smoothing time.
			if (!StateController.paused)
			{
				scale = Mathf.SmoothDamp(rock.transform.localScale.x, 0f, ref reference, fadeTime);
				rock.transform.localScale = new Vector3(scale, scale, scale);
			}
			yield return null;
		}
		rock.teleported = false;
		while (scale != 1f)
		{
			if (!StateController.paused)
			{
				scale = Mathf.SmoothDamp(rock.transform.localScale.x, 1f, ref reference, fadeTime / 2f);
				rock.transform.localScale = new Vector3(scale, scale, scale);
			}
			yield return null;
		}
	}
}
