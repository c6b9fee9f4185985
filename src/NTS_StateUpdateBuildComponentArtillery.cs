/// <summary>
/// Holds a component identity, an IsAutoReload flag and an integer MaxAmmoCount value.
/// </summary>
public struct NTS_StateUpdateBuildComponentArtillery
{
	public int NTIdentityIDBuildComponent;

	public bool IsAutoReload;

	public int MaxAmmoCount;
}
