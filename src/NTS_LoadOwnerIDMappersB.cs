/// <summary>
/// Wraps one array of NTS_LoadOwnerIDMapper pairs, which is null unless assigned.
/// </summary>
public struct NTS_LoadOwnerIDMappersB
{
	public NTS_LoadOwnerIDMapper[] NTS_LoadOwnerIDMappers;
}
