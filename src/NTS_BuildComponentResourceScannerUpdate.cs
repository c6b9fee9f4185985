/// <summary>
/// Holds a timestamp, a component identity and an integer Radius, three public fields.
/// </summary>
public struct NTS_BuildComponentResourceScannerUpdate
{
	public long TimeStamp;

	public int NTIdentityIDBuildComponent;

	public int Radius;
}
