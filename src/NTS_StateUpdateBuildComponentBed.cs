/// <summary>
/// Pairs a component identity with a byte Type, two fields only.
/// </summary>
public struct NTS_StateUpdateBuildComponentBed
{
	public int NTIdentityIDBuildComponent;

	public byte Type;
}
