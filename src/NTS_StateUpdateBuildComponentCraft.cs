/// <summary>
/// Pairs a component identity with an IsAutoSwitch flag, two fields.
/// </summary>
public struct NTS_StateUpdateBuildComponentCraft
{
	public int NTIdentityIDBuildComponent;

	public bool IsAutoSwitch;
}
