/// <summary>
/// The creature job init with a component id, a job id, two byte codes and a player-command flag.
/// </summary>
public struct NTS_NpcJobBuildComponentActionInit
{
	public NTS_CreatureJobNpcInit NTS_NpcJobNpcInit;
	public int NTIdentityIDBuildComponent;
	public int JobID;
	public byte Type;
	public byte CheckType;
	public bool IsPlayerCommand;
}
