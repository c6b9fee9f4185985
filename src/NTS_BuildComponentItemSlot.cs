/// <summary>
/// Pairs an integer slot index with one NTS_ItemUnitResource value.
/// </summary>
public struct NTS_BuildComponentItemSlot
{
	public int Index;

	public NTS_ItemUnitResource NTS_ItemUnit;
}
