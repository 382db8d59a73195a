/*
 * Works like the plain collectable but counts into collectablesHardFound. Only the player's first
 * collision scores, clears the tile and plays the sound.
 */
using UnityEngine;

public class CollectableHard : Tile
{
	private bool available = true;

	protected override void Awake()
	{
		base.Awake();
	}

	public override void CollisionEvent(Entity entity)
	{
		base.CollisionEvent(entity);
		if (entity as Player && available)
		{
			score = defaultScore;
			Clear = true;
			gui.collectablesHardFound++;
			available = false;
			Audio.PlaySound(GameManager.sfx_collectable);
		}
	}
}
