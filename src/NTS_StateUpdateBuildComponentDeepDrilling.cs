/// <summary>
/// Pairs a component identity with an integer Value, two fields.
/// </summary>
public struct NTS_StateUpdateBuildComponentDeepDrilling
{
	public int NTIdentityIDBuildComponent;

	public int Value;
}
