/*
 * A tile whose Awake runs base setup, then turns off solid, Clear and clearForPlayer.
 */
using UnityEngine;

public class BreakableWall : Tile
{
	protected override void Awake()
	{
		base.Awake();
		solid = false;
		Clear = false;
		clearForPlayer = false;
	}
}
