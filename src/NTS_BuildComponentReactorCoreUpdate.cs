/// <summary>
/// Carries timestamped on, cooling and alarm flags plus the current float temperature.
/// </summary>
public struct NTS_BuildComponentReactorCoreUpdate
{
	public long TimeStamp;

	public int NTIdentityIDBuildComponent;

	public bool IsOn;

	public bool IsCoolingOn;

	public bool IsAlarmOn;

	public float TemperatureCurrent;
}
