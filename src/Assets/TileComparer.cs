/*
 * Supplies an IEqualityComparer for tiles that treats two tiles as equal when their x and y fields
 * match.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class TileComparer : IEqualityComparer<Tile>
{

	#region IEqualityComparer implementation

	public bool Equals (Tile x, Tile y)
	{
		// Both tiles must be non-null, because their fields are read directly.
		return x.x == y.x && x.y == y.y;			
	}

	public int GetHashCode (Tile obj)
	{
		return base.GetHashCode ();
	}

	#endregion
	

}
