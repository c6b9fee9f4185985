/// <summary>
/// Holds a timestamp plus a FireBlockID, the same two fields as NTS_FireBlockExtinguish.
/// </summary>
public struct NTS_FireBlockRemove
{
	public long TimeStamp;

	public int FireBlockID;
}
