/*
 * Scatters decoration sprites over a level's tiles, using Play.Random for every choice. Each floor
 * sprite is tried on each tile with about a 15% chance. It is placed only on a clear floor tile
 * with no entities whose tile below is a square-cornered wall. Each wall sprite is tried with
 * about a 2% chance. It is placed only where the tile and eight points around it are all
 * square-cornered walls. Placed sprites become children of their tile, and half of them are
 * flipped horizontally.
 */
using UnityEngine;

public class Decorator : MonoBehaviour{

	public Sprite[] floorDecoration, wallDecoration;

	public Decorator(){}

	public void Decorate(Play level){

		foreach(Sprite d in floorDecoration){
			foreach(Tile t in level.GetTiles()){
				if(Play.Random.NextDouble() >= 0.85f){
					Wall wall = level.GetTile(t.transform.position, Direction.Down) as Wall;
					// The as-casts also act as null checks, so a missing tile below or a tile that
					// is not Floor rejects the spot.
					if(t.Clear && wall && wall.corner == Corner.Square && t as Floor && t.entities.Count == 0){
						GameObject go = Object.Instantiate(GameManager.go_spriteRender);
						go.name = d.name;
						go.transform.SetParent(t.transform, false);
						go.GetComponent<SpriteRenderer>().sprite = d;

						if(Play.Random.NextDouble() >= 0.5)
							go.transform.localScale = new Vector3(-1, 1, 1);
					}
				}
			}
		}

		foreach(Sprite d in wallDecoration){
			foreach(Tile t in level.GetTiles()){
				if(Play.Random.NextDouble() >= 0.98f){
					bool allThere = true;
					// Dividing by 2.1 puts each sample point just inside the sprite's half-extent.
					// For example, a 1×1 sprite samples at ±0.476 from the tile centre, covering
					// the area it will draw over.
					foreach(Tile surround in new Tile[]{ t, level.GetTile(new Vector2(t.transform.position.x - d.bounds.size.x / 2.1f, t.transform.position.y - d.bounds.size.y / 2.1f)), 
													level.GetTile(new Vector2(t.transform.position.x + d.bounds.size.x / 2.1f, t.transform.position.y - d.bounds.size.y / 2.1f)),
													level.GetTile(new Vector2(t.transform.position.x - d.bounds.size.x / 2.1f, t.transform.position.y + d.bounds.size.y / 2.1f)),
													level.GetTile(new Vector2(t.transform.position.x + d.bounds.size.x / 2.1f, t.transform.position.y + d.bounds.size.y / 2.1f)),
													level.GetTile(new Vector2(t.transform.position.x, t.transform.position.y - d.bounds.size.y / 2.1f)),
													level.GetTile(new Vector2(t.transform.position.x, t.transform.position.y + d.bounds.size.y / 2.1f)),
													level.GetTile(new Vector2(t.transform.position.x - d.bounds.size.x / 2.1f, t.transform.position.y)),
													level.GetTile(new Vector2(t.transform.position.x + d.bounds.size.x / 2.1f, t.transform.position.y))})
						if(surround == null || surround as Wall == null || (surround as Wall).corner != Corner.Square)
							allThere = false;
					if(allThere){
						GameObject go = Object.Instantiate(GameManager.go_spriteRender);
						go.name = d.name;
						go.transform.SetParent(t.transform, false);
						go.GetComponent<SpriteRenderer>().sprite = d;

						if(Play.Random.NextDouble() >= 0.5)
							go.transform.localScale = new Vector3(-1, 1, 1);
						// Only wall decorations get sorting order 0, which places them relative to
						// their tile's renderer.
						go.GetComponent<SpriteRenderer>().sortingOrder = 0;
					}
				}
			}
		}
	}
}
