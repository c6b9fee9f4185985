/// <summary>
/// Holds a component identity and two strings, MaterialType and Type, either of which may be null.
/// </summary>
public struct NTS_BuildComponentTestTargetChangeMaterial
{
	public int NTIdentityIDBuildComponent;

	public string MaterialType;

	public string Type;
}
