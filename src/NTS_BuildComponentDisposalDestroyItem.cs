/// <summary>
/// Holds a timestamp, a component identity and an integer Index, all public fields.
/// </summary>
public struct NTS_BuildComponentDisposalDestroyItem
{
	public long TimeStamp;

	public int NTIdentityIDBuildComponent;

	public int Index;
}
