/// <summary>
/// Floor tile whose Create creates each entity it holds, and which adds edges after base Start.
/// </summary>
public class Floor : Tile
{
	public override void CollisionEvent(Entity entity)
	{
		base.CollisionEvent(entity);
	}

	public override void Create()
	{
		foreach (Entity entity in entities)
		{
			entity.Create();
		}
	}

	protected override void Start()
	{
		base.Start();
		AddEdges();
	}
}
