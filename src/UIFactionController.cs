/*
 * Static description data for one faction: display info, lists of relation item IDs, rules for
 * which FRC types it accepts, and an empty radio-call section. AIFactionController reads the title
 * from here, and its AddFRC checks IsFRCTypeAllowed.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class AIFactionInfoContainer
{
	public AIFactionInfoContainer()
	{
	}

	public string KeyThis;

	public AIFactionInfoGeneral AIFactionInfoGeneral = new AIFactionInfoGeneral();

	public AIFactionInfoFR AIFactionInfoFR = new AIFactionInfoFR();

	public AIFactionInfoRadioCalls AIFactionInfoRadioCalls = new AIFactionInfoRadioCalls();
}

public class AIFactionInfoGeneral
{
	public AIFactionInfoGeneral()
	{
	}

	public string Title;

	public string Description;

	public Sprite SpriteFaction;

	public int SortID;

	public bool IsLockedByDemo;
}

public class AIFactionInfoFR
{
	public AIFactionInfoFR()
	{
	}

	public bool IsFRCTypeAllowed(AIFactionManager.FRC_TYPE frcType)
	{
		// A non-empty whitelist takes priority and admits only its types. Otherwise the blacklist
		// rejects its types, and if both lists are empty every type is allowed. Example: empty
		// whitelist and blacklist {X} rejects X and accepts all other types.
		return (this.FRCsOnlyAllowed.Count == 0) ? ((this.FRCsNotAllowed.Count == 0) ? true : (!this.FRCsNotAllowed.Contains(frcType))) : this.FRCsOnlyAllowed.Contains(frcType);
	}

	public List<int> ItemFRIDsAttackGroup = new List<int>();

	public List<int> ItemFRIDsQuestCompleted = new List<int>();

	public List<int> ItemFRIDsQuestFailed = new List<int>();

	public List<int> ItemFRIDsSendWay = new List<int>();

	public List<int> ItemFRIDsSoldColonistGlobal = new List<int>();

	public List<int> ItemsFRSpecialAddStartNewGame = new List<int>();

	/// <summary>
	/// When non-empty, this list overrides FRCsNotAllowed entirely.
	/// </summary>
	public List<AIFactionManager.FRC_TYPE> FRCsOnlyAllowed = new List<AIFactionManager.FRC_TYPE>();

	public List<AIFactionManager.FRC_TYPE> FRCsNotAllowed = new List<AIFactionManager.FRC_TYPE>();
}

public class AIFactionInfoRadioCalls
{
	public AIFactionInfoRadioCalls()
	{
	}
}
