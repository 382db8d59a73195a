/// <summary>
/// Three states; thinking comes first, so it is the default value.
/// </summary>
public enum State
{
	thinking,
	running,
	break_ending
}
