/// <summary>
/// Pairs an identity with an integer TerrainBlock, two public fields.
/// </summary>
public struct NTS_ItemContainerRespawn
{
	public int NTIdentityID;

	public int TerrainBlock;
}
