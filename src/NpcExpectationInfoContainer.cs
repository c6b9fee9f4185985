/*
 * Keeps the runtime state of one expectation assigned to an NPC and converts it to and from its
 * save form. Load resolves the shared NpcExpectationInfo by looking up the saved ID in
 * NpcExpectationManager.NpcExpectationInfos, and Save writes back that info's ID. A round trip
 * therefore only works when each info's ID is also its key in that collection.
 */
using System;
using System.Collections.Generic;

public class NpcExpectationInfoContainer
{
	public int EXPID;
	public int EXPINDEX;

	public NpcExpectationInfo NpcExpectationInfo;
	public bool IsMet;
	public BuildingManager.FURNITURE_TYPE FurnitureType;
	public Int32 ConstructionsCount;
	public int ConstructionItemID;

	/// <summary>
	/// Neither Save nor Load touches this field, so after Load it keeps whatever it already held.
	/// </summary>
	public List<NpcTraitInfo> npcTraitInfos;

	public void Load(SaveNpcAttributeController.SaveNpcExpectationContainer save)
	{
		this.EXPID = save.EXPID;
		this.EXPINDEX = save.EXPINDEX;
		// An ID that is absent from the manager's collection makes this indexer throw, and the
		// load fails at that point.
		this.NpcExpectationInfo = NpcExpectationManager.NpcExpectationInfos[save.NpcExpectationInfoID];
		this.IsMet = save.IsMet;
		this.FurnitureType = save.FurnitureType;
		this.ConstructionsCount = save.ConstructionsCount;
		this.ConstructionItemID = save.ConstructionItemID;
	}

	public SaveNpcAttributeController.SaveNpcExpectationContainer Save()
	{
		// Saves only the info's ID, not the info itself; a null NpcExpectationInfo makes this
		// initializer throw.
		var save = new SaveNpcAttributeController.SaveNpcExpectationContainer ()
		{
			EXPID = this.EXPID,
			EXPINDEX = this.EXPINDEX,
			NpcExpectationInfoID = this.NpcExpectationInfo.ID,
			IsMet = this.IsMet,
			FurnitureType = this.FurnitureType,
			ConstructionsCount = this.ConstructionsCount,
			ConstructionItemID = this.ConstructionItemID
		};

		return save;
	}
}
