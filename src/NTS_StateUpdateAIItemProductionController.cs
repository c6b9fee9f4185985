/// <summary>
/// Holds AIPlayerID, ID and five arrays: item IDs, two short counts, directions and infinity.
/// </summary>
public struct NTS_StateUpdateAIItemProductionController
{
	public int AIPlayerID;

	public int ID;

	public int[] ItemIDs;

	public short[] MaxCounts;

	public short[] MaxCounts2;

	public byte[] Directions;

	public bool[] IsInfinity;
}
