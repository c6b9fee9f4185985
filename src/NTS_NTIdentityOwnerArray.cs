/// <summary>
/// Pairs one owner ID with an integer array of IDs.
/// </summary>
public struct NTS_NTIdentityOwnerArray
{
	public int OwnerID;

	public int[] IDs;
}
