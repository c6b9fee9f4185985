/// <summary>
/// Holds a timestamp, an OwnerID and an integer ID, three fields only.
/// </summary>
public struct NTS_ScienceSetProgressInfo
{
	public long TimeStamp;

	public int OwnerID;

	public int ID;
}
