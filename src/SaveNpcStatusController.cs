/*
 * Adds NPC-only status: cannibal flags and timer, a guest-bed flag, linked and current bed slots,
 * and grave and SP links. The four link fields start at -1, and the bed slots and timer are
 * created with the object.
 */
using System;

[Serializable]
public class SaveNpcStatusController : SaveCreatureStatusController
{
	public bool LastSMStateCannibal;
	public bool IsCannibalActive;
	public bool IsSleptInGuestBed;
	public SaveBedNpcSlot SaveBedNpcSlotLinked = new SaveBedNpcSlot();
	public SaveBedNpcSlot SaveBedNpcSlotCurrent = new SaveBedNpcSlot();
	public int NTIdentityLinkedGrave = -1;
	public int LinkedGraveSlotIndex = -1;
	public int NTIdentityLinkedSP = -1;
	public int LinkedSPSlotIndex = -1;
	public SaveNTTimerExpire NTTimerExpireCannibal = new SaveNTTimerExpire();
}
