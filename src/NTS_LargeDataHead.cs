/// <summary>
/// Holds a single integer, TotalSize, and no other fields.
/// </summary>
public struct NTS_LargeDataHead
{
	public int TotalSize;
}
