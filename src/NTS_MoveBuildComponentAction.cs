/// <summary>
/// Holds a single identity integer, spelled NTIdentidyID, and nothing else.
/// </summary>
public struct NTS_MoveBuildComponentAction
{
	public int NTIdentidyID;
}
