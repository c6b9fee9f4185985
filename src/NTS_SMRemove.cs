/// <summary>
/// Holds an object identity with SMIDServer and SMIDClient, three integer fields.
/// </summary>
public struct NTS_SMRemove
{
	public int NTIdentityIDObject;

	public int SMIDServer;

	public int SMIDClient;
}
