/*
 * Four expiry timers covering an NPC's own talks, talks with others and fights. Each is created
 * with the object, so none starts null.
 */
using System;

[Serializable]
public class SaveNpcRelationShipConversationController
{
	public SaveNTTimerExpire NTTimerHasTalkedSelf = new SaveNTTimerExpire();
	public SaveNTTimerExpire NTTimerHasTalkedSelfAgain = new SaveNTTimerExpire();
	public SaveNTTimerExpire NTTimerHasTalkedWithOther = new SaveNTTimerExpire();
	public SaveNTTimerExpire NTTimerFight = new SaveNTTimerExpire();
}
