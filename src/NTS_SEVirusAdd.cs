/// <summary>
/// Holds object, SEID, item, byte State and Damage, plus start and next timestamps.
/// </summary>
public struct NTS_SEVirusAdd
{
	public long TimeStampStateStart;

	public int NTIdentityIDObject;

	public int SEID;

	public int ItemID;

	public byte State;

	public float Damage;

	public long TimeStampStateNext;
}
