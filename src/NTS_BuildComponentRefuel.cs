/// <summary>
/// Carries a timestamped float Value at an Index, with power system state changes.
/// </summary>
public struct NTS_BuildComponentRefuel
{
	public long TimeStamp;

	public int NTIdentityIDBuildComponent;

	public float Value;

	public int Index;

	public NTS_PowerSystemStateChanges NTS_PowerSystemStateChanges;
}
