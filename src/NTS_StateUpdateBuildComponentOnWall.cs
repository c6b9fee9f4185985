/// <summary>
/// Pairs a component identity with a KeyPicture string, which is null by default.
/// </summary>
public struct NTS_StateUpdateBuildComponentOnWall
{
	public int NTIdentityIDBuildComponent;

	public string KeyPicture;
}
