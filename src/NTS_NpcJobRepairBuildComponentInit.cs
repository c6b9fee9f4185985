/// <summary>
/// The creature job init paired with one build component identity id.
/// </summary>
public struct NTS_NpcJobRepairBuildComponentInit
{
	public NTS_CreatureJobNpcInit NTS_NpcJobNpcInit;
	public int NTIdentityIDBuildComponent;
}
