/// <summary>
/// Holds one timestamp shared by an array of NTS_BuildComponentSprinklerUpdate entries.
/// </summary>
public struct NTS_BuildComponentSprinklerUpdates
{
	public long TimeStamp;

	public NTS_BuildComponentSprinklerUpdate[] NTS_BuildComponentSprinklerUpdate;
}
