/// <summary>
/// Build job pre-init: npc init, build component identities, check and type bytes.
/// </summary>
public struct NTS_NpcJobBuildBuildComponentPreInit
{
	public NTS_CreatureJobNpcInit NTS_NpcJobNpcInit;
	public int[] NTIdentitysIDBuildComponent;
	public byte CheckType;
	public byte Type;
}
