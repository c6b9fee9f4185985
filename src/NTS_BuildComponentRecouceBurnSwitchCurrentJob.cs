/// <summary>
/// Holds a component identity and a single RecourceBurnJobID integer value.
/// </summary>
public struct NTS_BuildComponentRecouceBurnSwitchCurrentJob
{
	public int NTIdentityIDBuildComponent;

	public int RecourceBurnJobID;
}
