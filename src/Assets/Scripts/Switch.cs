/*
 * A wall-mounted switch that opens coloured barriers once. Start turns the foreground to face the
 * first neighbouring wall, checking down, right, up and left in that order, and takes its colour
 * from the tile character. The first collision flips the switch sprite and fades out every barrier
 * of that colour that is not yet clear.
 */
using System.Collections;
using UnityEngine;

public class Switch : Tile
{
	public Sprite switchRed;

	public Sprite switchPurple;

	public Sprite switchYellow;

	private BarrierColor barrierColor;

	private bool hadCollision;

	protected override void Awake()
	{
		base.Awake();
	}

	protected override void Start()
	{
		base.Start();
		if (level.GetTile(transform.position, Direction.Down) as Wall != null)
		{
			foreground.transform.rotation = Quaternion.Euler(0f, 0f, 0f);
		}
		else if (level.GetTile(transform.position, Direction.Right) as Wall != null)
		{
			foreground.transform.rotation = Quaternion.Euler(0f, 0f, 90f);
		}
		else if (level.GetTile(transform.position, Direction.Up) as Wall != null)
		{
			foreground.transform.rotation = Quaternion.Euler(0f, 0f, 180f);
		}
		else if (level.GetTile(transform.position, Direction.Left) as Wall != null)
		{
			foreground.transform.rotation = Quaternion.Euler(0f, 0f, 270f);
		}
		// Character '3' gives purple, '5' gives yellow, and any other character gives red.
		switch (character)
		{
		default:
			barrierColor = BarrierColor.Red;
			transform.GetChild(0).GetComponent<SpriteRenderer>().sprite = switchRed;
			break;
		case '3':
			barrierColor = BarrierColor.Purple;
			transform.GetChild(0).GetComponent<SpriteRenderer>().sprite = switchPurple;
			break;
		case '5':
			barrierColor = BarrierColor.Yellow;
			transform.GetChild(0).GetComponent<SpriteRenderer>().sprite = switchYellow;
			break;
		}
	}

	public override void CollisionEvent(Entity entity)
	{
		// hadCollision makes the switch one-shot, so later collisions skip even the base GUI
		// update.
		if (hadCollision)
		{
			return;
		}
		base.CollisionEvent(entity);
		foreground.GetComponent<SpriteRenderer>().flipX = !foreground.GetComponent<SpriteRenderer>().flipX;
		var tiles = level.GetTiles();
		foreach (Tile tile in tiles)
		{
			if (tile as Barrier != null && !tile.clear && (tile as Barrier).barrierColor == barrierColor)
			{
				float time = 0.2f / GameManager.saveData.speed;
				float reference = 0f;
				StartCoroutine(FadeBarrier(tile, reference, time));
				Audio.PlaySound(GameManager.sfx_switch);
			}
		}
		hadCollision = true;
	}

	private IEnumerator FadeBarrier(Tile tile, float reference, float fadeTime)
	{
		// Setting the clear field rather than the Clear property opens the barrier at once but
		// keeps the foreground alive for the fade. The coroutine runs this far synchronously, so
		// the !tile.clear check skips barriers that are already fading.
		tile.clear = true;
		tile.clearForPlayer = true;
		float alpha = 1f;
		SpriteRenderer sr = tile.foreground.GetComponent<SpriteRenderer>();
		while (alpha != 0f)
		{
			alpha = Mathf.SmoothDamp(sr.color.a, 0f, ref reference, fadeTime);
			sr.color = new Color(sr.color.r, sr.color.g, sr.color.b, alpha);
			yield return null;
		}
		Object.Destroy(tile.foreground);
	}
}
