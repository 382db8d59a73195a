/// <summary>
/// Four directions used for gravity, rocks and walkers, plus None.
/// </summary>
public enum Direction
{
	Up,
	Right,
	Down,
	Left,
	None
}
