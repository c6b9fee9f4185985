/// <summary>
/// Wraps an array of NTS_NTProgressControllerSync entries, which is null unless assigned.
/// </summary>
public struct NTS_NTProgressControllerMultiSync
{
	public NTS_NTProgressControllerSync[] NTS_NTProgressControllerSync;
}
