/// <summary>
/// Pairs a component identity with an IsForbid flag, two fields.
/// </summary>
public struct NTS_StateUpdateBuildForbidModule
{
	public int NTIdentityIDBuildComponent;

	public bool IsForbid;
}
