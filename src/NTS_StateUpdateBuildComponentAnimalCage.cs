/// <summary>
/// Pairs a component identity with an IsTenseMechanism flag, two fields.
/// </summary>
public struct NTS_StateUpdateBuildComponentAnimalCage
{
	public int NTIdentityIDBuildComponent;

	public bool IsTenseMechanism;
}
