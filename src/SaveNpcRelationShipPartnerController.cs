/*
 * Saves partnership state: a married flag, the partner info index, ask, quit and break-up timers,
 * a linked AI event, and the partner and marriage timestamps.
 */
using System;

[Serializable]
public class SaveNpcRelationShipPartnerController
{
	public bool IsMarried;
	/// <summary>
	/// NpcRelationShipInfoPartner, LinkedAIEventID and both timestamps start at -1, while IsMarried
	/// starts false.
	/// </summary>
	public int NpcRelationShipInfoPartner = -1;
	public SaveNTTimerExpire NTTimerPartnerShipAskPlayerCommand = new SaveNTTimerExpire();
	public SaveNTTimerExpire NTTimerPartnerShipAsk = new SaveNTTimerExpire();
	public SaveNTTimerExpire NTTimerPartnerShipAskAgain = new SaveNTTimerExpire();
	public SaveNTTimerExpire NTTimerPartnerShipQuitPlayerCommand = new SaveNTTimerExpire();
	public SaveNTTimerExpire NTTimerPartnerShipQuit = new SaveNTTimerExpire();
	public SaveNTTimerExpire NTTimerPartnerShipQuitAgain = new SaveNTTimerExpire();
	public SaveNTTimerExpire NTTimerBreakUpWait = new SaveNTTimerExpire();
	public int LinkedAIEventID = -1;
	public long TimeStampPartner = -1L;
	public long TimeStampMarried = -1L;
}
