/*
 * A solid tile that is never clear for the player. Create reads the tile character and
 * neighbouring walls to choose a square or diagonal corner and its sprite. Start reads that
 * corner, adds neighbour edges for a square wall or one diagonal edge otherwise, and then applies
 * the mask material.
 */
using UnityEngine;

public class Wall : Tile
{
	public Corner corner;

	public Sprite[] diagonalSprites;

	public Sprite[] diagonalEdges;

	protected override void Awake()
	{
		base.Awake();
		solid = true;
		Clear = false;
		clearForPlayer = false;
	}

	protected override void Start()
	{
		base.Start();
		switch (corner)
		{
		case Corner.Square:
			AddEdges();
			break;
		case Corner.TopRight:
		{
			Sprite sprite = diagonalEdges[Play.Random.Next(diagonalEdges.Length)];
			AddEdge(0f, null, sprite);
			break;
		}
		case Corner.BottomLeft:
		{
			Sprite sprite = diagonalEdges[Play.Random.Next(diagonalEdges.Length)];
			AddEdge(0f, null, sprite);
			break;
		}
		case Corner.BottomRight:
		{
			Sprite sprite = diagonalEdges[Play.Random.Next(diagonalEdges.Length)];
			AddEdge(0f, null, sprite);
			break;
		}
		case Corner.TopLeft:
		{
			Sprite sprite = diagonalEdges[Play.Random.Next(diagonalEdges.Length)];
			AddEdge(0f, null, sprite);
			break;
		}
		}
		GetComponent<SpriteRenderer>().material = GameManager.maskMaterial;
	}

	public override void Create()
	{
		// A backslash becomes BottomLeft if there is a wall below, or TopRight if there is a wall
		// above; with neither, corner keeps its previous value. A slash maps the same way to
		// BottomRight and TopLeft.
		if (character == '\\')
		{
			if (level.GetTile(transform.position, Direction.Down) as Wall)
			{
				corner = Corner.BottomLeft;
			}
			else if (level.GetTile(transform.position, Direction.Up) as Wall)
			{
				corner = Corner.TopRight;
			}
		}
		else if (character == '/')
		{
			if (level.GetTile(transform.position, Direction.Down) as Wall)
			{
				corner = Corner.BottomRight;
			}
			else if (level.GetTile(transform.position, Direction.Up) as Wall)
			{
				corner = Corner.TopLeft;
			}
		}
		else
		{
			corner = Corner.Square;
		}
		GetSprite();
	}

	private void GetSprite()
	{
		switch (corner)
		{
		// One diagonal sprite set is mirrored by negative scale: TopRight flips y, BottomLeft
		// flips x, TopLeft flips both and BottomRight flips neither. Square walls keep the sprite
		// from Awake.
		case Corner.TopRight:
			GetComponent<SpriteRenderer>().sprite = diagonalSprites[Play.Random.Next(diagonalSprites.Length)];
			transform.localScale = new Vector3(1f, -1f, 1f);
			break;
		case Corner.BottomLeft:
			GetComponent<SpriteRenderer>().sprite = diagonalSprites[Play.Random.Next(diagonalSprites.Length)];
			transform.localScale = new Vector3(-1f, 1f, 1f);
			break;
		case Corner.BottomRight:
			GetComponent<SpriteRenderer>().sprite = diagonalSprites[Play.Random.Next(diagonalSprites.Length)];
			transform.localScale = new Vector3(1f, 1f, 1f);
			break;
		case Corner.TopLeft:
			GetComponent<SpriteRenderer>().sprite = diagonalSprites[Play.Random.Next(diagonalSprites.Length)];
			transform.localScale = new Vector3(-1f, -1f, 1f);
			break;
		}
	}
}
