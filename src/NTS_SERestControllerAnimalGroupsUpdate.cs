/// <summary>
/// Holds a timestamp and a byte Type shared by an array of identities.
/// </summary>
public struct NTS_SERestControllerAnimalGroupsUpdate
{
	public long TimeStamp;

	public byte Type;

	public int[] NTIdentityIDs;
}
