/// <summary>
/// Holds a byte ShareType with an AIPlayerIDs int array and an AIPlayerValues bool array.
/// </summary>
public struct NTS_ShareType
{
	public byte ShareType;

	public int[] AIPlayerIDs;

	public bool[] AIPlayerValues;
}
