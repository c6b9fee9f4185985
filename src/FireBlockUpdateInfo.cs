/// <summary>
/// Describes a change to one fire block: state, start mode, power, ignite time and type.
/// </summary>
public class FireBlockUpdateInfo
{
	public TerrainBlock TerrainBlock;

	public FireBlock.TYPE BlockType;

	public FireBlock.STATE State;

	public float Power;

	public float IgniteTime;

	public int InstanceID;

	public FireBlock.STATE_TYPE StateType;
}
