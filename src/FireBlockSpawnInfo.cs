/// <summary>
/// Parameters for creating one fire block: terrain block, type, start mode, power and ignite time.
/// </summary>
public class FireBlockSpawnInfo
{
	public TerrainBlock TerrainBlock;

	public FireBlock.TYPE BlockType;

	public FireBlock.STATE_TYPE StateType;

	public float Power;

	public float IgniteTime;

	public int InstanceID;
}
