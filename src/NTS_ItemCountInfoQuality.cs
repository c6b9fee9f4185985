/// <summary>
/// Holds an item ID and Count like NTS_ItemCountInfo, plus a byte Quality.
/// </summary>
public struct NTS_ItemCountInfoQuality
{
	public int ItemID;

	public byte Quality;

	public int Count;
}
