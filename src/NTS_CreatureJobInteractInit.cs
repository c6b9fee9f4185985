/// <summary>
/// Interact job init: npc init, type and subtype, object and component identities, event id and
/// flags.
/// </summary>
public struct NTS_CreatureJobInteractInit
{
	public NTS_CreatureJobNpcInit NTS_NpcJobNpcInit;
	public byte Type;
	public byte SubType;
	public int NTIdentityIDObjectInteract;
	public int NTIdentityIDBuildComponentInteract;
	public bool IsInteract;
	public bool IsInteractor;
	public int EventID;
	public bool IsBackToTable;
	public bool IsForced;
}
