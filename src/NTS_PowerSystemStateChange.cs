/// <summary>
/// Pairs an integer ID with a bool State, two fields.
/// </summary>
public struct NTS_PowerSystemStateChange
{
	public int ID;

	public bool State;
}
