/// <summary>
/// Holds a component identity, a TimeSchedule integer array and an integer State.
/// </summary>
public struct NTS_StateUpdateBuildComponentPowerSwitch
{
	public int NTIdentityIDBuildComponent;

	public int[] TimeSchedule;

	public int State;
}
