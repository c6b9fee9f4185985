/// <summary>
/// Holds an integer Index with a byte array Data, which may be null.
/// </summary>
public struct NTS_LargeDataData
{
	public int Index;

	public byte[] Data;
}
