/// <summary>
/// Carries a timestamped generation index with cooling and alarm flags for one component.
/// </summary>
public struct NTS_BuildComponentReactorComponentSetStateUpdate
{
	public long TimeStamp;

	public int NTIdentityIDBuildComponent;

	public int GenerationIndex;

	public bool IsCoolingOn;

	public bool IsAlarmOn;
}
