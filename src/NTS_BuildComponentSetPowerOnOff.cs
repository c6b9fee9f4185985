/// <summary>
/// Carries a timestamped bool array IsOn plus power system state changes.
/// </summary>
public struct NTS_BuildComponentSetPowerOnOff
{
	public long TimeStamp;

	public int NTIdentityIDBuildComponent;

	public bool[] IsOn;

	public NTS_PowerSystemStateChanges NTS_PowerSystemStateChanges;
}
