/// <summary>
/// A tile paired with a float distance, both public and mutable.
/// </summary>
public class Priority
{
	public float distance;
	public Tile target;
}
