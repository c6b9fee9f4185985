/// <summary>
/// Go-to-block job init: npc init, type bytes, referenced object, wait time and two flags.
/// </summary>
public struct NTS_CreatureJobGoToTerrainBlockInit
{
	public NTS_CreatureJobNpcInit NTS_NpcJobNpcInit;
	public byte CommandType;
	public byte JobType;
	public byte TrustActionType;
	public int ReferencedObject;
	public float WaitTime;
	public bool IsInstantForce;
	public bool IsAvoidFire;
}
