/// <summary>
/// Pairs an item ID with a float Value; it is the element of NTS_SEPoisoningInfos.
/// </summary>
public struct NTS_SEPoisoning
{
	public int ItemID;

	public float Value;
}
