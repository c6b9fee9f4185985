/// <summary>
/// Records how much ignition one terrain block has built up and when it was last hit. Load and Save
/// carry all three fields, with the TerrainBlock stored as its network ID and resolved back through
/// NTIdentityManager.
/// </summary>
public class FireBlockTerrainBlockFlameInfo
{
	public FireBlockTerrainBlockFlameInfo()
	{
	}

	public void Load(SaveFireBlockTerrainBlockFlameInfo save)
	{
		this.TerrainBlock = NTIdentityManager.GetObjectAs<TerrainBlock>(save.TerrainBlockID);
		this.IgniteValue = save.IgniteValue;
		this.TimeStampLastHit = save.TimeStampLastHit;
	}

	public SaveFireBlockTerrainBlockFlameInfo Save()
	{
		SaveFireBlockTerrainBlockFlameInfo result = new SaveFireBlockTerrainBlockFlameInfo
		{
			TerrainBlockID = NTIdentityManager.GetTerrainBlockNTID(this.TerrainBlock),
			IgniteValue = this.IgniteValue,
			TimeStampLastHit = this.TimeStampLastHit
		};
		return result;
	}

	public TerrainBlock TerrainBlock;

	public float IgniteValue;

	public long TimeStampLastHit;
}
