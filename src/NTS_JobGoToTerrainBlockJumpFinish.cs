/// <summary>
/// Holds creature, current and target jump blocks, job and command bytes, timestamp, wait time,
/// rotation, referenced object, units and slot.
/// </summary>
public struct NTS_JobGoToTerrainBlockJumpFinish
{
	public int NTIdentityIDCreature;

	public int TerrainBlockJumpCurrent;

	public int TerrainBlockJumpTarget;

	public byte JobType;

	public byte Type;

	public long TimeStamp;

	public float WaitTime;

	public byte CommandType;

	public float EndRotation;

	public byte TrustActionType;

	public int ReferencedObject;

	public int UnitsInUse;

	public int SlotIndex;
}
