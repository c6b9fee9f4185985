/// <summary>
/// Carries a component identity and a RecourceBurnJobID as two plain int fields.
/// </summary>
public struct NTS_BuildComponentRecouceBurnDeleteRBJob
{
	public int NTIdentityIDBuildComponent;

	public int RecourceBurnJobID;
}
