/// <summary>
/// Holds one timestamp shared by an array of NTS_PowerSystemBatteryUpdate entries.
/// </summary>
public struct NTS_PowerSystemBatteriesUpdate
{
	public long TimeStamp;

	public NTS_PowerSystemBatteryUpdate[] NTS_PowerSystemBatteryUpdates;
}
