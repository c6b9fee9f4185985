/// <summary>
/// Pairs an identity with an integer Count, both public fields.
/// </summary>
public struct NTS_ItemContainerChange
{
	public int NTIdentityID;

	public int Count;
}
