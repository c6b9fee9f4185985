/// <summary>
/// Pairs a build component identity with an integer Priority value.
/// </summary>
public struct NTS_StateUpdateBCMPriority
{
	public int NTIdentityIDBuildComponent;

	public int Priority;
}
