/*
 * A plain value holding two directions and the next tile position.
 */
using UnityEngine;

public struct CrawlPath
{
	public Direction direction;
	public Direction side;
	public Vector2 nextTile;
}
