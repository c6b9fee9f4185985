/*
 * Extends the empty relationship base with two id counters, conversation and partner records, and
 * a list of relationship entries, each keyed by an NpcID.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class SaveNpcRelationShipController : SaveCreatureRelationShipController
{
	/// <summary>
	/// SRIDSERVER and SRIDCLIENT both start at 1024, like the SE and SM ids in the status record.
	/// </summary>
	public int SRIDSERVER = 1024;
	public int SRIDCLIENT = 1024;
	public SaveNpcRelationShipConversationController NpcRelationShipConversationController = new SaveNpcRelationShipConversationController();
	public SaveNpcRelationShipPartnerController NpcRelationShipPartnerController = new SaveNpcRelationShipPartnerController();
	public List<SaveNpcRelationShipInfo> SaveNpcRelationShipInfos = new List<SaveNpcRelationShipInfo>();
}
