/// <summary>
/// Holds a timestamp, a component identity and an integer SpeedIndex for the scanner.
/// </summary>
public struct NTS_BuildComponentResourceScannerSetStateUpdate
{
	public long TimeStamp;

	public int NTIdentityIDBuildComponent;

	public int SpeedIndex;
}
