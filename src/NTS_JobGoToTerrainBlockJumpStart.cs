/// <summary>
/// Jump start record with creature, TerrainBlockJobCurrent and jump target, timestamp, five float
/// wait times, IsDespawnOnTrigger, job, type and command bytes, rotation, referenced object, units
/// and slot.
/// </summary>
public struct NTS_JobGoToTerrainBlockJumpStart
{
	public int NTIdentityIDCreature;

	public int TerrainBlockJobCurrent;

	public int TerrainBlockJumpTarget;

	public long TimeStamp;

	public byte JobType;

	public byte Type;

	public float WaitTimeJob;

	public float WaitTimeJobAfter;

	public float WaitTimeJump;

	public float WaitTimeJumpActive;

	public float WaitTimeTrigger;

	public bool IsDespawnOnTrigger;

	public byte CommandType;

	public float EndRotation;

	public byte TrustActionType;

	public int ReferencedObject;

	public int UnitsInUse;

	public int SlotIndex;
}
