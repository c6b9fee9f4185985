/// <summary>
/// Carries a timestamped item count for a component, plus a reset flag.
/// </summary>
public struct NTS_BuildComponentDeepDrillingChangeItemCount
{
	public long TimeStamp;

	public int NTIdentityIDBuildComponent;

	public int Count;

	public bool IsResetDeepDrillingController;
}
