/// <summary>
/// Square or one of four corners; Square is the default value.
/// </summary>
public enum Corner
{
	Square,
	TopRight,
	BottomLeft,
	BottomRight,
	TopLeft
}
