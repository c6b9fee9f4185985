/// <summary>
/// Holds a timestamp, a component identity, a card game ID and an int-typed IsInvalid.
/// </summary>
public struct NTS_BuildComponentEntertainmentUpdateAny
{
	public long TimeStamp;

	public int NTIdentityIDBuildComponent;

	public int CardGameID;

	public int IsInvalid;
}
