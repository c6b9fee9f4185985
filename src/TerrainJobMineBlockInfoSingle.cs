/// <summary>
/// Pairs a terrain block with a validity flag for mining.
/// </summary>
public struct TerrainJobMineBlockInfoSingle
{
	public TerrainBlock TerrainBlock;

	public bool IsValid;
}
