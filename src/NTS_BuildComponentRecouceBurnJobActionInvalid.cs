/// <summary>
/// Pairs a component identity with an integer Reason, mirroring the craft invalid struct.
/// </summary>
public struct NTS_BuildComponentRecouceBurnJobActionInvalid
{
	public int NTIdentityIDBuildComponent;

	public int Reason;
}
