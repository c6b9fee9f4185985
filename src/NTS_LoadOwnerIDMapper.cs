/// <summary>
/// Maps one LoadOwnerID integer onto one MappedOwnerID integer value.
/// </summary>
public struct NTS_LoadOwnerIDMapper
{
	public int LoadOwnerID;

	public int MappedOwnerID;
}
