/// <summary>
/// Pairs an item unit with the terrain block to spawn it on.
/// </summary>
public class ItemContainerSpawnStruct
{
	public ItemUnitResource ItemUnitResource;

	public TerrainBlock TerrainBlock;
}
