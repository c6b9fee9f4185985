/*
 * Ties one AI player to its faction data and keeps two lists: faction relation entries (FRs),
 * which add up to a diplomacy score, and modifier entries (FRCs). AIFactionController holds the
 * player, the static faction info and one AIFactionRelationController. Init must link that
 * relation controller back to its owner before AddFRC will accept anything. Load and Save split
 * each list by concrete subclass into separate save lists and rebuild them with special entries
 * first, then expiring ones. Lookups are linear scans that stop at the first match.
 */
using System;
using System.Collections.Generic;
using System.Linq;

public class AIFactionController
{
	public AIFactionController()
	{
	}

	public void Init()
	{
		// AddFRC needs this back link. Until Init runs, every AddFRC call is dropped without
		// notice because the link is still null.
		this.AIFactionRelationController.AIFactionController = this;
	}

	public void Clear()
	{
		this.AIPlayer = null;
		this.AIFactionRelationController.Clear();
	}

	public void Load(SaveAIFactionController save)
	{
		// Saved owner IDs are mapped through NTSettings on load, so the live ID can differ from
		// the stored one.
		this.AIPlayer = AIPlayerManager.GetAIPlayer(NTSettings.GetLoadMappedOwnerID(save.AIPlayer));
		this.AIFactionRelationController.Load(save.SaveAIFactionRelationController);
	}

	public SaveAIFactionController Save()
	{
		SaveAIFactionController saveAIFactionController = new SaveAIFactionController();
		saveAIFactionController.KeyThis = this.KeyThis;
		// Requires AIPlayer to be set, so Save must not be called after Clear or before a
		// successful Load.
		saveAIFactionController.AIPlayer = this.AIPlayer.OwnerID;
		saveAIFactionController.SaveAIFactionRelationController = this.AIFactionRelationController.Save();
		return saveAIFactionController;
	}

	public bool IsNull()
	{
		return this.AIPlayer == null;
	}

	public string GetName()
	{
		// A missing player gives Settings.UNKNOWN. A human player shows its own title, and an AI
		// player shows the faction's general title.
		return (!this.IsNull()) ? ((!this.AIPlayer.IsPlayer) ? this.AIFactionInfoContainer.AIFactionInfoGeneral.Title : this.AIPlayer.Title) : Settings.UNKNOWN;
	}

	public string KeyThis;

	public AIPlayer AIPlayer;

	public AIFactionInfoContainer AIFactionInfoContainer;

	/// <summary>
	/// Created inline so Clear and Load can use it before Init has run; Init only sets its back
	/// link.
	/// </summary>
	public AIFactionRelationController AIFactionRelationController = new AIFactionRelationController();
}

public class AIFactionRelationController
{
	public AIFactionRelationController()
	{
	}

	public void Clear()
	{
		this.FRs.Clear();
		this.FRCs.Clear();
	}

	/// <summary>
	/// Appends to the existing lists without clearing them first.
	/// </summary>
	public void Load(SaveAIFactionRelationController save)
	{
		foreach (SaveFRSpecial saveFRSpecial in save.SaveFRsSpecial)
		{
			FRSpecial frSpecial = new FRSpecial();
			frSpecial.Load(saveFRSpecial);
			this.FRs.Add(frSpecial);
		}
		foreach (SaveFRExpire saveFRExpire in save.SaveFRsExpire)
		{
			FRExpire frExpire = new FRExpire();
			frExpire.Load(saveFRExpire);
			this.FRs.Add(frExpire);
		}
		foreach (SaveFRCSpecial saveFRCSpecial in save.SaveFRCsSpecial)
		{
			FRCSpecial frcSpecial = new FRCSpecial();
			frcSpecial.Load(saveFRCSpecial);
			this.FRCs.Add(frcSpecial);
		}
		foreach (SaveFRCExpire saveFRCExpire in save.SaveFRCsExpire)
		{
			FRCExpire frcExpire = new FRCExpire();
			frcExpire.Load(saveFRCExpire);
			this.FRCs.Add(frcExpire);
		}
	}

	public SaveAIFactionRelationController Save()
	{
		SaveAIFactionRelationController saveAIFactionRelationController = new SaveAIFactionRelationController();
		// Each entry is written to the save list that matches its runtime subclass. Entries that
		// are neither FRSpecial nor FRExpire are not written.
		foreach (FRBase frbase in this.FRs)
		{
			if (frbase is FRSpecial)
			{
				saveAIFactionRelationController.SaveFRsSpecial.Add(((FRSpecial)frbase).Save());
			}
			if (frbase is FRExpire)
			{
				saveAIFactionRelationController.SaveFRsExpire.Add(((FRExpire)frbase).Save());
			}
		}
		foreach (FRCBase frcbase in this.FRCs)
		{
			if (frcbase is FRCSpecial)
			{
				saveAIFactionRelationController.SaveFRCsSpecial.Add(((FRCSpecial)frcbase).Save());
			}
			if (frcbase is FRCExpire)
			{
				saveAIFactionRelationController.SaveFRCsExpire.Add(((FRCExpire)frcbase).Save());
			}
		}
		return saveAIFactionRelationController;
	}

	/// <summary>
	/// Stops at the first entry with this ID. If that entry is not a T, the `as` cast yields null
	/// and the search does not continue.
	/// </summary>
	public T GetFRByID<T>(int id) where T : FRBase
	{
		for (int i = 0; i < this.FRs.Count; i++)
		{
			if (this.FRs[i].ID == id)
			{
				return this.FRs[i] as T;
			}
		}
		return default(T);
	}

	public T GetFRByItemID<T>(int id) where T : FRBase
	{
		for (int i = 0; i < this.FRs.Count; i++)
		{
			// Entries without an ItemFR are skipped rather than dereferenced.
			if (this.FRs[i].ItemFR != null && this.FRs[i].ItemFR.ID == id)
			{
				return this.FRs[i] as T;
			}
		}
		return default(T);
	}

	/// <summary>
	/// Returns only the first entry that matches all three of type, referenced ID and sender, or
	/// null.
	/// </summary>
	public T GetFRsByTypeAndPlayerIDAndReferencedID<T>(FRBase.TYPE type, int aiPlayerIDFrom, int referencedID) where T : FRBase
	{
		for (int i = 0; i < this.FRs.Count; i++)
		{
			if (this.FRs[i].Type == type && this.FRs[i].ReferencedID == referencedID && this.FRs[i].AIPlayerIDFrom == aiPlayerIDFrom)
			{
				return this.FRs[i] as T;
			}
		}
		return default(T);
	}

	public bool HasFRCBaseOfType(AIFactionManager.FRC_TYPE type)
	{
		for (int i = 0; i < this.FRCs.Count; i++)
		{
			if (this.FRCs[i].FRC_TYPE == type)
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Lists each distinct sender ID once, in order of first appearance. The list is one static
	/// instance shared by all controllers and refilled on every call, so copy it if it must outlive
	/// the next call.
	/// </summary>
	public List<int> GetAIPlayersImpacted()
	{
		AIFactionRelationController.aiPlayersImpacted.Clear();
		for (int i = 0; i < this.FRs.Count; i++)
		{
			if (!AIFactionRelationController.aiPlayersImpacted.Contains(this.FRs[i].AIPlayerIDFrom))
			{
				AIFactionRelationController.aiPlayersImpacted.Add(this.FRs[i].AIPlayerIDFrom);
			}
		}
		return AIFactionRelationController.aiPlayersImpacted;
	}

	/// <summary>
	/// Trade and barter entries are summed over all senders, whatever aiPlayerIDFrom is, and each
	/// sum is converted once. Other entries count only when they come from the given sender.
	/// Example: trade entries with ValueInt 300 and 200 give valueTrade 500, which is passed once
	/// with 10000 and item 201.
	/// </summary>
	public int GetTotalDiplomacyValueAIPlayerFrom(int aiPlayerIDFrom)
	{
		this.valueTrade = 0;
		this.valueBarter = 0;
		int totalDiplomacyValue = 0;
		for (int i = 0; i < this.FRs.Count; i++)
		{
			if (this.FRs[i].Type == FRBase.TYPE.TRADE)
			{
				// Assumes every TRADE or BARTER entry is an FRExpire, since it casts directly.
				this.valueTrade += ((FRExpire)this.FRs[i]).ValueInt;
			}
			else if (this.FRs[i].Type == FRBase.TYPE.BARTER)
			{
				this.valueBarter += ((FRExpire)this.FRs[i]).ValueInt;
			}
			else if (this.FRs[i].AIPlayerIDFrom == aiPlayerIDFrom)
			{
				totalDiplomacyValue += this.FRs[i].GetDimplomacyValue();
			}
		}
		if (this.valueTrade != 0)
		{
			totalDiplomacyValue += AIFactionManager.CaluclateDiplomacyValueTrade(this.valueTrade, 10000, ItemDataBase.GetItemFRByID(201));
		}
		if (this.valueBarter != 0)
		{
			totalDiplomacyValue += AIFactionManager.CaluclateDiplomacyValueTrade(this.valueBarter, 10000, ItemDataBase.GetItemFRByID(201));
		}
		return totalDiplomacyValue;
	}

	public void RemoveFRByID(int id)
	{
		for (int i = 0; i < this.FRs.Count; i++)
		{
			if (this.FRs[i].ID == id)
			{
				// Stepping i back rechecks the element that shifted into slot i, so adjacent
				// matches are all removed. Every match goes, not just the first.
				this.FRs.RemoveAt(i--);
			}
		}
	}

	public void RemoveAllFRsByTypeAndReferencedID(FRBase.TYPE type, int referencedID)
	{
		for (int i = 0; i < this.FRs.Count; i++)
		{
			if (this.FRs[i].Type == type && this.FRs[i].ReferencedID == referencedID)
			{
				this.FRs.RemoveAt(i--);
			}
		}
	}

	public void ClearFromAllFRCsAll()
	{
		this.FRCs.Clear();
	}

	public void ClearFromAllFRCsFromAIPlayer(int aiPlayerIDFrom)
	{
		for (int i = 0; i < this.FRCs.Count; i++)
		{
			if (this.FRCs[i].AIPlayerIDFrom == aiPlayerIDFrom)
			{
				this.FRCs.RemoveAt(i--);
			}
		}
	}

	public List<FRCBase> GetFRCs()
	{
		return this.FRCs;
	}

	public void AddFRC(FRCBase frc)
	{
		// Also needs the owner's AIFactionInfoContainer to be set. Types rejected by the faction's
		// FRC rules are dropped silently.
		if (this.AIFactionController != null && this.AIFactionController.AIFactionInfoContainer.AIFactionInfoFR.IsFRCTypeAllowed(frc.FRC_TYPE))
		{
			this.FRCs.Add(frc);
		}
	}

	public AIFactionController AIFactionController;

	private int valueTrade;

	private int valueBarter;

	public List<FRBase> FRs = new List<FRBase>();

	private List<FRCBase> FRCs = new List<FRCBase>();

	/// <summary>
	/// Static, so it is shared by every instance; see GetAIPlayersImpacted.
	/// </summary>
	private static List<int> aiPlayersImpacted = new List<int>();
}
