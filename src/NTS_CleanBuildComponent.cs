/// <summary>
/// Holds only a timestamp and one identity field, here spelled NTIdentidyID.
/// </summary>
public struct NTS_CleanBuildComponent
{
	public long TimeStamp;

	public int NTIdentidyID;
}
