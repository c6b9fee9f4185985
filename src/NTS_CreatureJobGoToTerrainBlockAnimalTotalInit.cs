public partial struct NTS_CreatureJobGoToTerrainBlockAnimalTotalInit
{
	/// <summary>
	/// Part inits sent together for this animal job.
	/// </summary>
	public NTS_CreatureJobGoToTerrainBlockAnimalPartInit[] NTS_CreatureJobGoToTerrainBlockAnimalPartInit;
	/// <summary>
	/// New group indices, one byte each.
	/// </summary>
	public byte[] NewGroupIndices;
}
