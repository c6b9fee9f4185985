/// <summary>
/// Holds a timestamp, AIPlayerIDTo, AIPlayerIDFrom and an integer ID, four fields.
/// </summary>
public struct NTS_RemoveFR
{
	public long TimeStamp;

	public int AIPlayerIDTo;

	public int AIPlayerIDFrom;

	public int ID;
}
