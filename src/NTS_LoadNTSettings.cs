/// <summary>
/// Pairs an identity with a WorldName string, which defaults to null.
/// </summary>
public struct NTS_LoadNTSettings
{
	public int NTIdentityID;

	public string WorldName;
}
