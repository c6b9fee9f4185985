/// <summary>
/// Pairs a component identity with an integer SpeedIndex, two fields.
/// </summary>
public struct NTS_StateUpdateBuildComponentResourceScanner
{
	public int NTIdentityIDBuildComponent;

	public int SpeedIndex;
}
