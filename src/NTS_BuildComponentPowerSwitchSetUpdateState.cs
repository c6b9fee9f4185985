/// <summary>
/// Carries a timestamped State, a TimeSchedule int array and NTS_PowerSystemStateChanges for one
/// component.
/// </summary>
public struct NTS_BuildComponentPowerSwitchSetUpdateState
{
	public long TimeStamp;

	public int NTIdentityIDBuildComponent;

	public int State;

	public int[] TimeSchedule;

	public NTS_PowerSystemStateChanges NTS_PowerSystemStateChanges;
}
