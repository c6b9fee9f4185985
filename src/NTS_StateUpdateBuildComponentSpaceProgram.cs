/// <summary>
/// Pairs a component identity with an IsPaused flag, two fields.
/// </summary>
public struct NTS_StateUpdateBuildComponentSpaceProgram
{
	public int NTIdentityIDBuildComponent;

	public bool IsPaused;
}
