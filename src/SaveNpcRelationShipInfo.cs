/*
 * Saves one relationship entry: the other NPC's id, whether they have met, a conversation timer,
 * and three lists of SR entries that all start empty.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class SaveNpcRelationShipInfo
{
	public int NpcID;
	public bool IsMet;
	public SaveNTTimerExpire NTTimerConversation = new SaveNTTimerExpire();
	public List<SaveSRSpecial> SaveSRSpecial = new List<SaveSRSpecial>();
	public List<SaveSRTemporary> SaveSRTemporary = new List<SaveSRTemporary>();
	public List<SaveSRExpire> SaveSRExpire = new List<SaveSRExpire>();
}
