/// <summary>
/// Holds two NTS_ItemUnitResource values, NTS_ItemUnit0 and NTS_ItemUnit1, side by side.
/// </summary>
public struct NTS_NpcItemControllerInfo
{
	public NTS_ItemUnitResource NTS_ItemUnit0;

	public NTS_ItemUnitResource NTS_ItemUnit1;
}
