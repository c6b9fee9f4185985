/// <summary>
/// Holds an item ID and Count, two integer fields with no quality.
/// </summary>
public struct NTS_ItemCountInfo
{
	public int ItemID;

	public int Count;
}
