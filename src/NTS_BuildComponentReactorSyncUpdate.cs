/// <summary>
/// Carries timestamped current temperature and fuel rod status floats for a component.
/// </summary>
public struct NTS_BuildComponentReactorSyncUpdate
{
	public long TimeStamp;

	public int NTIdentityIDBuildComponent;

	public float TemperatureCurrent;

	public float FuelRodStatusCurrent;
}
