/// <summary>
/// Holds object, SEID, start and next timestamps, State, and new and old Damage.
/// </summary>
public struct NTS_SEVirusChangeState
{
	public int NTIdentityIDObject;

	public int SEID;

	public long TimeStampStateStart;

	public long TimeStampStateNext;

	public byte State;

	public float Damage;

	public float DamageOld;
}
