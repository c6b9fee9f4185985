/// <summary>
/// Holds terrain block and instance IDs, power, ignite time and three byte types.
/// </summary>
public struct NTS_FireBlockUpdate
{
	public int TerrainBlockID;

	public int InstanceID;

	public float Power;

	public float IgniteTime;

	public byte State;

	public byte BlockType;

	public byte StateType;
}
