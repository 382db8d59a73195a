/// <summary>
/// Three barrier colours; Red is the default, numbered 0.
/// </summary>
public enum BarrierColor
{
	Red,
	Purple,
	Yellow
}
