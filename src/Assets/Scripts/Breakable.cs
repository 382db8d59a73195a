/*
 * A tile that blocks until broken. A player collision breaks it. A player entering while it is
 * still intact gets a break animation and sound, and the foreground is swapped to crack sprites as
 * the level's GridTime runs toward 1. Once broken, it behaves like a plain tile on entry.
 */
using UnityEngine;

public class Breakable : Tile
{
	public Sprite[] phase2;
	public Sprite[] phase3;

	protected override void Awake()
	{
		base.Awake();
		// Setting Clear to false only records the flag, so the foreground is kept until Break sets
		// Clear to true.
		Clear = false;
		health = -3;
	}

	protected override void Start()
	{
		base.Start();
		AddEdges();
	}

	public override void CollisionEvent(Entity entity)
	{
		// The base call reports the current health to the GUI before Break resets it to
		// defaultHealth.
		base.CollisionEvent(entity);
		if (entity as Player)
		{
			Break();
		}
	}

	public override void EnterEvent(Entity entity)
	{
		// An intact tile replaces the base walk animation. Facing up or down picks the vertical
		// break clip, and facing sideways picks a horizontal clip, with a separate one while
		// climbing.
		if (Clear)
		{
			base.EnterEvent(entity);
		}
		else if (entity as Player)
		{
			if (entity.facing == Direction.Down || entity.facing == Direction.Up)
			{
				Animations.Animate(entity.GetComponent<Animator>(), "PlayerBreakVerClimb");
			}
			else if (entity.facing == Direction.Right || entity.facing == Direction.Left)
			{
				if (entity.climbing)
				{
					Animations.Animate(entity.GetComponent<Animator>(), "PlayerBreakHorClimb");
				}
				else
				{
					Animations.Animate(entity.GetComponent<Animator>(), "PlayerBreakHor");
				}
			}
			if (entity.climbing)
			{
				Audio.PlaySound(GameManager.sfx_climbing);
			}
			else
			{
				Audio.PlaySound(GameManager.sfx_walking);
			}
			clearing = true;
			StartCoroutine(BreakAnimation());
		}
	}

	private System.Collections.IEnumerator UpdateMask()
	{
		while (level.GridTime < 1f)
		{
			mask.GetComponent<SpriteRenderer>().transform.position = player.transform.position;
			yield return null;
		}
	}

	private System.Collections.IEnumerator BreakAnimation()
	{
		float previousGridTime = 0f;
		while (level.GridTime < 1f)
		{
			// previousGridTime makes each sprite swap fire once, on the frame GridTime first
			// crosses 0.33 or 0.66. A frame that jumps past both thresholds applies only the first
			// swap.
			if (level.GridTime >= 0.33f && previousGridTime < 0.33f)
			{
				if (player.facing == Direction.Right)
				{
					foreground.transform.rotation = Quaternion.Euler(0f, 0f, 0f);
				}
				else if (player.facing == Direction.Up)
				{
					foreground.transform.rotation = Quaternion.Euler(0f, 0f, 90f);
				}
				else if (player.facing == Direction.Left)
				{
					foreground.transform.rotation = Quaternion.Euler(0f, 0f, 180f);
				}
				else if (player.facing == Direction.Down)
				{
					foreground.transform.rotation = Quaternion.Euler(0f, 0f, 270f);
				}
				foreground.GetComponent<SpriteRenderer>().sprite = phase2[Play.Random.Next(phase2.Length)];
			}
			else if (level.GridTime >= 0.66f && previousGridTime < 0.66f)
			{
				foreground.GetComponent<SpriteRenderer>().sprite = phase3[Play.Random.Next(phase3.Length)];
			}
			previousGridTime = level.GridTime;
			yield return null;
		}
	}
}
