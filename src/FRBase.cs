/*
 * Base record for a faction relation entry: its source item, sending player, referenced object,
 * category and time added. Subclasses override the diplomacy value, expiry and display name.
 * Subclass Load and Save call LoadBase and SaveBase to copy these shared fields.
 */
using System;


public class FRBase
{
	public FRBase()
	{
	}

	public virtual int GetDimplomacyValue()
	{
		// Takes the value from the source item, so ItemFR must be set.
		return this.ItemFR.DiplomacyValue;
	}

	public virtual string GetName()
	{
		return this.ItemFR.Title;
	}

	public virtual float GetTimeExpire()
	{
		// Base entries report 1 and never ask to be removed.
		return 1f;
	}

	public virtual bool IsToRemove()
	{
		return false;
	}

	public void LoadBase(SaveFRBase save)
	{
		this.ID = save.ID;
		// Only the item ID is stored; on load it is resolved back through ItemDataBase.
		this.ItemFR = ItemDataBase.GetItemFRByID(save.Item);
		this.AIPlayerIDFrom = NTSettings.GetLoadMappedOwnerID(save.AIPlayerIDFrom);
		this.TimeStampAdded = save.TimeStampAdded;
		this.ReferencedID = save.ReferencedID;
		this.Type = save.Type;
	}

	public void SaveBase(SaveFRBase save)
	{
		save.ID = this.ID;
		save.Item = this.ItemFR.ID;
		save.AIPlayerIDFrom = this.AIPlayerIDFrom;
		save.TimeStampAdded = this.TimeStampAdded;
		save.ReferencedID = this.ReferencedID;
		save.Type = this.Type;
	}

	public int ID;

	public ItemFR ItemFR;

	public int AIPlayerIDFrom;

	public long TimeStampAdded;

	public int ReferencedID;

	public FRBase.TYPE Type;

	public enum EXECUTE_TYPE
	{
		ADD,
		UPDATE
	}

	public enum TYPE
	{
		NULL,
		PRISON,
		TRADE,
		BARTER
	}
}
