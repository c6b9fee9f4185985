/// <summary>
/// Names one build component and one RecourceBurnJobID as integers.
/// </summary>
public struct NTS_BuildComponentRecouceBurnCancelRBJob
{
	public int NTIdentityIDBuildComponent;

	public int RecourceBurnJobID;
}
