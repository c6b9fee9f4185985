/// <summary>
/// Pairs an object identity with one float Value, two fields only.
/// </summary>
public struct NTS_SEPoisiningInfoMassSingle
{
	public int NTIdentityIDObject;

	public float Value;
}
