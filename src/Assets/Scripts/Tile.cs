/*
 * Abstract base for grid tiles. Awake finds the Play level and creates the entity list. Outside
 * the level editor, once Play.Random exists, it also picks random sprites, clones the foreground
 * prefab as a child and moves any Animator onto it. Start looks up the GUI and the player.
 * Subclasses override the collision and entry hooks, set Clear to open the tile, and call AddEdges
 * to draw border sprites toward neighbours of another type.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public abstract class Tile : MonoBehaviour
{
	public Sprite[] sprites;

	public GameObject foreground;

	public GameObject mask;

	public List<Entity> entities;

	public Sprite[] edges;

	public Sprite[] floors;

	public int x;

	public int y;

	public Play level;

	protected Interface gui;

	protected Player player;

	public bool solid;

	public bool clearForPlayer = true;

	public bool clearing;

	public int score;

	public int defaultScore;

	public char character;

	/// <summary>
	/// Setting Clear to true destroys the foreground and opens the tile to the player, while
	/// setting it to false only records the flag. Writing the clear field directly skips both
	/// effects.
	/// </summary>
	public bool Clear
	{
		get
		{
			return clear;
		}
		set
		{
			clear = value;
			if (value)
			{
				Object.Destroy(foreground);
				clearForPlayer = true;
			}
		}
	}

	public bool clear = true;

	public int health = -1;

	public int defaultHealth = -1;

	protected virtual void Awake()
	{
		level = Object.FindObjectOfType<Play>();
		entities = new List<Entity>();
		if (Play.Random != null && SceneManager.GetActiveScene() != SceneManager.GetSceneByName("leveleditor"))
		{
			if (foreground)
			{
				Tile defaultTile = Config.GetDefaultTile().GetComponent<Tile>();
				if (defaultTile.sprites.Length > 0)
				{
					// With a foreground, the tile's own renderer shows a random sprite of the
					// default tile as its background.
					GetComponent<SpriteRenderer>().sprite = defaultTile.sprites[Play.Random.Next(defaultTile.sprites.Length)];
				}
				else
				{
					GetComponent<SpriteRenderer>().sprite = null;
				}
				// The prefab reference is replaced by a per-tile copy, so later sprite changes and
				// the destroy in Clear affect only this tile.
				foreground = Object.Instantiate(foreground);
				foreground.transform.SetParent(transform, false);
				if (sprites.Length > 0)
				{
					foreground.GetComponent<SpriteRenderer>().sprite = sprites[Play.Random.Next(sprites.Length)];
				}
				else
				{
					foreground.GetComponent<SpriteRenderer>().sprite = null;
				}
			}
			else if (sprites.Length > 0)
			{
				GetComponent<SpriteRenderer>().sprite = sprites[Play.Random.Next(sprites.Length)];
			}
			else
			{
				GetComponent<SpriteRenderer>().sprite = null;
			}
			// The animator controller moves to the foreground so that animations drive that sprite
			// instead of the root.
			if (GetComponent<Animator>() != null)
			{
				foreground.AddComponent<Animator>();
				foreground.GetComponent<Animator>().runtimeAnimatorController = GetComponent<Animator>().runtimeAnimatorController;
				Object.Destroy(GetComponent<Animator>());
			}
		}
	}

	public virtual void Create()
	{
	}

	protected virtual void Start()
	{
		gui = Object.FindObjectOfType<Interface>();
		player = Object.FindObjectOfType<Player>();
	}

	public virtual void CollisionEvent(Entity entity)
	{
		// Only player collisions report this tile's health and score to the GUI, with the score
		// shown at the tile's position.
		if (entity as Player != null)
		{
			level.gui.UpdateHealth(health, false);
			level.gui.UpdateScore(score, transform.position);
		}
	}

	public virtual void EnterEvent(Entity entity)
	{
		if (entity as Player != null)
		{
			if (entity.climbing)
			{
				Audio.PlaySound(GameManager.sfx_climbing);
				if (entity.facing == Direction.Up || entity.facing == Direction.Down)
				{
					Animations.Animate(entity.GetComponent<Animator>(), "PlayerClimbVer");
				}
				else if (entity.facing == Direction.Left || entity.facing == Direction.Right)
				{
					Animations.Animate(entity.GetComponent<Animator>(), "PlayerClimbHor");
				}
			}
			else
			{
				Audio.PlaySound(GameManager.sfx_walking);
				Animations.Animate(entity.GetComponent<Animator>(), "PlayerWalk");
			}
		}
		else if (entity as Zombie != null)
		{
			if (entity.climbing)
			{
				if (entity.facing == Direction.Up || entity.facing == Direction.Down)
				{
					Animations.Animate(entity.GetComponent<Animator>(), "ZombieClimbVer");
				}
				else if (entity.facing == Direction.Left || entity.facing == Direction.Right)
				{
					Animations.Animate(entity.GetComponent<Animator>(), "ZombieClimbHor");
				}
			}
			else
			{
				Animations.Animate(entity.GetComponent<Animator>(), "ZombieWalk");
			}
		}
	}

	public void Break()
	{
		// Break acts only once, because afterwards Clear is true. It also returns health to
		// defaultHealth.
		if (!Clear)
		{
			Clear = true;
			health = defaultHealth;
			Audio.PlaySound(GameManager.sfx_break);
		}
	}

	protected void AddEdges()
	{
		// Each side gets its own rotation: right is 90, down is 0, left is 270 and up is 180
		// degrees. Missing neighbours and neighbours of the same concrete type get no edge.
		Tile tile = level.GetTile(transform.position, Direction.Right);
		if (tile != null && tile.GetType() != GetType())
		{
			AddEdge(90f, tile);
		}
		tile = level.GetTile(transform.position, Direction.Down);
		if (tile != null && tile.GetType() != GetType())
		{
			AddEdge(0f, tile);
		}
		tile = level.GetTile(transform.position, Direction.Left);
		if (tile != null && tile.GetType() != GetType())
		{
			AddEdge(270f, tile);
		}
		tile = level.GetTile(transform.position, Direction.Up);
		if (tile != null && tile.GetType() != GetType())
		{
			AddEdge(180f, tile);
		}
	}

	protected void AddEdge(float rotation = 0f, Tile otherTile = null, Sprite sprite = null)
	{
		GameObject edge = Object.Instantiate(GameManager.go_spriteRender);
		edge.name = "Edge";
		if (foreground)
		{
			// Parenting the edge to the foreground means that destroying the foreground in Clear
			// removes the edges with it.
			edge.transform.SetParent(foreground.transform, false);
		}
		else
		{
			edge.transform.SetParent(transform, false);
		}
		edge.transform.rotation = Quaternion.Euler(0f, 0f, rotation);
		edge.GetComponent<SpriteRenderer>().sortingOrder = 8;
		// An explicit sprite wins. Otherwise, the downward edge against a square wall uses a floor
		// sprite and other edges use a random edge sprite; with no sprites available, the edge is
		// destroyed.
		if (sprite)
		{
			edge.GetComponent<SpriteRenderer>().sprite = sprite;
			return;
		}
		Wall wall = otherTile as Wall;
		if (rotation == 0f && floors.Length > 0 && wall != null && wall.corner == Corner.Square)
		{
			edge.GetComponent<SpriteRenderer>().sprite = floors[Play.Random.Next(floors.Length)];
		}
		else if (edges.Length > 0)
		{
			edge.GetComponent<SpriteRenderer>().sprite = edges[Play.Random.Next(edges.Length)];
		}
		else
		{
			Object.Destroy(edge);
		}
	}
}
