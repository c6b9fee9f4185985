/// <summary>
/// Holds creature, job, type and command bytes, timestamp, wait time, rotation and an
/// IsUnlockFeedSlot flag.
/// </summary>
public struct NTS_JobGoToTerrainBlockJumpStay
{
	public int NTIdentityIDCreature;

	public byte JobType;

	public byte Type;

	public long TimeStamp;

	public float WaitTime;

	public byte CommandType;

	public float EndRotation;

	public bool IsUnlockFeedSlot;
}
