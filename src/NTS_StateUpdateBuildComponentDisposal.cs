/// <summary>
/// Holds a component identity with a bool IsValids array and a float UnderValues array.
/// </summary>
public struct NTS_StateUpdateBuildComponentDisposal
{
	public int NTIdentityIDBuildComponent;

	public bool[] IsValids;

	public float[] UnderValues;
}
