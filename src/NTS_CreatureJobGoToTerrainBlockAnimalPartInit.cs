/// <summary>
/// Animal go-to-block job init part: shared npc init, command and job type bytes.
/// </summary>
public struct NTS_CreatureJobGoToTerrainBlockAnimalPartInit
{
	public NTS_CreatureJobNpcInit NTS_NpcJobNpcInit;
	public byte CommandType;
	public byte JobType;
}
