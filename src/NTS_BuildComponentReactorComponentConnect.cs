/// <summary>
/// Holds a timestamp plus two build component identities, numbered zero and one.
/// </summary>
public struct NTS_BuildComponentReactorComponentConnect
{
	public long TimeStamp;

	public int NTIdentityIDBuildComponent0;

	public int NTIdentityIDBuildComponent1;
}
