/*
 * Holds the expectation definitions by ID and gives each NPC a growing list of expectation entries
 * as its owner's count of alive NPCs rises. It also re-evaluates whether each entry is met by
 * looking at the NPC's bed room, the owner's tables, and the rooms behind the community and
 * hospital notice boards. Every recheck first removes the SMs tagged with that entry's type and
 * EXPID from the NPC's NpcExpectationController, then adds new ones, so repeated calls replace SMs
 * instead of stacking them. After a recheck, RECHECKALL updates the all-met SM 517 for the NPC.
 * The text helpers fill localized placeholders with the wanted values.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public static class NpcExpectationManager
{
	/// <summary>
	/// Definition IDs; the code below indexes NpcExpectationInfos with the literals 0 through 7,
	/// which match these values.
	/// </summary>
	public const int EXP_ITEMID_OWNROOM = 0;
	public const int EXP_ITEMID_EATINGROOM = 1;
	public const int EXP_ITEMID_FURNITUREROOM = 2;
	public const int EXP_ITEMID_ROOMSIZE0 = 3;
	public const int EXP_ITEMID_ROOMBEAUTY0 = 4;
	public const int EXP_ITEMID_COMMUNITYROOM = 5;
	public const int EXP_ITEMID_COMMUNITYROOMITEMS = 6;
	public const int EXP_ITEMID_HOSPITALROOM = 7;

	/// <summary>
	/// Each border pair is read two ways. For the MIN borders, a ratio below y (1.0) triggers a
	/// penalty SM, and the pair x..y is the range given to Map0To1. For the MAX borders, a ratio
	/// above x (1.2) triggers, with x..y as the range. A ratio from 1.0 to 1.2 adds nothing.
	/// </summary>
	private static Vector2 ROOMSIZE_MIN_BORDER = new Vector2(0.5f, 1f);
	private static Vector2 ROOMSIZE_MAX_BORDER = new Vector2(1.2f, 2f);
	private static Vector2 ROOMBEAUTY_MIN_BORDER = new Vector2(0.5f, 1f);
	private static Vector2 ROOMBEAUTY_MAX_BORDER = new Vector2(1.2f, 2f);
	/// <summary>
	/// The entertainment borders are also used for the hospital beds ratio in
	/// CalculateNpcHospitalRoomExpectations.
	/// </summary>
	private static Vector2 ROOMENTERTAINMENT_MIN_BORDER = new Vector2(0.5f, 1f);
	private static Vector2 ROOMENTERTAINMENT_MAX_BORDER = new Vector2(1.2f, 2f);

	/// <summary>
	/// Its numeric values are one above the matching ID constants because NULL takes 0. The code
	/// only compares members, never numbers. GetExpectationTypeByKey produces members by parsing
	/// names, so renaming a member changes which keys parse.
	/// </summary>
	public enum EXPECTATION_TYPE
	{
		NULL,
		OWNROOM,
		EATINGROOM,
		ROOMFURNITURE,
		ROOMSIZE0,
		ROOMBEAUTY0,
		COMMUNITYROOM,
		COMMUNITYROOMITEMS,
		HOSPITALROOM
	}

	/// <summary>
	/// Keyed by NpcExpectationInfo.ID. Many methods index it directly with [0]..[7], which throws
	/// KeyNotFoundException if that definition was never loaded.
	/// </summary>
	public static Dictionary<int, NpcExpectationInfo> NpcExpectationInfos = new Dictionary<int, NpcExpectationInfo>();

	/// <summary>
	/// Scratch lists reused by every GetSortedNpcExpectationInfos call, so a caller keeping the
	/// returned list sees it overwritten by the next call.
	/// </summary>
	private static List<NpcExpectationInfoContainer> sortedExpectationInfosMet = new List<NpcExpectationInfoContainer>();
	private static List<NpcExpectationInfoContainer> sortedExpectationInfosNotMet = new List<NpcExpectationInfoContainer>();

	public static void LoadNpcExpectationInfo(NpcExpectationInfo n)
	{
		// Dictionary.Add throws on a duplicate ID, so each definition can be loaded only once.
		NpcExpectationInfos.Add(n.ID, n);
	}

	/// <summary>
	/// Returns null for an unknown ID. GetEntertainmentValueByColonistCount and
	/// GetHospitalBedsByColonistCount dereference the result without checking.
	/// </summary>
	public static NpcExpectationInfo GetNpcExpectaionInfoByID(int id)
	{
		if (!NpcExpectationInfos.ContainsKey(id))
		{
			return null;
		}
		return NpcExpectationInfos[id];
	}

	/// <summary>
	/// Counts the NPC's entries whose IsMet is false; an NPC with no entries gives 0.
	/// </summary>
	public static int GetNotMetExpectationsOfNpc(Npc npc)
	{
		int notMetCount = 0;
		foreach (NpcExpectationInfoContainer current in npc.NpcAttributeController.NpcExpectationInfos)
		{
			if (!current.IsMet)
			{
				notMetCount++;
			}
		}
		return notMetCount;
	}

	/// <summary>
	/// Returns not-met entries first, in ascending EXPINDEX, then met entries in descending
	/// EXPINDEX. Example: EXPINDEX 0 met, 1 not met, 2 met, 3 not met gives the order 1, 3, 2, 0.
	/// The result is the static not-met list itself, cleared at the start of the next call.
	/// </summary>
	public static List<NpcExpectationInfoContainer> GetSortedNpcExpectationInfos(Npc npc)
	{
		NpcExpectationManager.sortedExpectationInfosMet.Clear();
		NpcExpectationManager.sortedExpectationInfosNotMet.Clear();
		foreach (NpcExpectationInfoContainer current in npc.NpcAttributeController.NpcExpectationInfos)
		{
			if (current.IsMet)
			{
				NpcExpectationManager.sortedExpectationInfosMet.Add(current);
			}
			else
			{
				NpcExpectationManager.sortedExpectationInfosNotMet.Add(current);
			}
		}
		NpcExpectationManager.sortedExpectationInfosMet.Sort(delegate(NpcExpectationInfoContainer x, NpcExpectationInfoContainer y)
		{
			return y.EXPINDEX.CompareTo(x.EXPINDEX);
		});
		NpcExpectationManager.sortedExpectationInfosNotMet.Sort(delegate(NpcExpectationInfoContainer x, NpcExpectationInfoContainer y)
		{
			return x.EXPINDEX.CompareTo(y.EXPINDEX);
		});
		// The met entries are appended to the not-met list so that one list carries both groups in
		// display order.
		foreach (NpcExpectationInfoContainer current in NpcExpectationManager.sortedExpectationInfosMet)
		{
			NpcExpectationManager.sortedExpectationInfosNotMet.Add(current);
		}
		return NpcExpectationManager.sortedExpectationInfosNotMet;
	}

	/// <summary>
	/// The eating, community and hospital expectations all depend on the owner's alive NPC count
	/// (table slots against NPC count, entertainment and beds per NPC). So this recomputes all
	/// three for every alive NPC of that owner.
	/// </summary>
	public static void MakeNpcExpectationActionOnDieOrSpawn(int ownerID, long timeStamp)
	{
		NpcExpectationManager.CalculateEatingRoomInfos(ownerID, timeStamp);
		NpcExpectationManager.CalculateCommunityRoomInfos(ownerID, timeStamp);
		NpcExpectationManager.CalculateHospitalRoomInfos(ownerID, timeStamp);
	}

	/// <summary>
	/// Runs the per-owner setup for each AIPlayer flagged IsPlayer. checkMsg is false, so no mood
	/// indicators or log message appear for the initial expectations.
	/// </summary>
	public static void SetAllNpcExpectationInfosStartNewGame()
	{
		foreach (KeyValuePair<int, AIPlayer> current in AIPlayerManager.AIPlayers)
		{
			if (current.Value.IsPlayer)
			{
				NpcExpectationManager.NTSetAllNpcExpectationInfos(current.Value.OwnerID, NTTimeManager.NTTimeGame, TRandom.GetRandomSeedNetwork(), false);
			}
		}
	}

	/// <summary>
	/// Seeds TRandom with randomSeed for the whole pass, so the furniture expectations drawn in
	/// CreateNpcExpectationRoomFurniture come from that seed. RestoreState at the end must pair
	/// with this save. The alive list is copied before the loop, and its count is passed as the
	/// level to ReInitNpcExpectations.
	/// </summary>
	public static void NTSetAllNpcExpectationInfos(int ownerID, long timeStamp, int randomSeed, bool checkMsg = true)
	{
		TRandom.SaveStateAndInitNew(ref randomSeed);
		List<Npc> aliveNpcs = new List<Npc>(NpcManager.GetAllAliveNpcsOfOwner(ownerID));
		bool isAnyRaised = false;
		foreach (Npc current in aliveNpcs)
		{
			int count = current.NpcAttributeController.NpcExpectationInfos.Count;
			NpcExpectationManager.ReInitNpcExpectations(current, timeStamp, aliveNpcs.Count);
			// count != 0 skips NPCs getting their very first entries. Only NPCs whose list
			// actually grew get the raised indicator.
			if (checkMsg && count != 0 && count < current.NpcAttributeController.NpcExpectationInfos.Count)
			{
				isAnyRaised = true;
				MoodIndicationManager.TryAddMoodIndicatorToNpc(current, MoodIndicationManager.MI_TYPE.EXPECTATIONS_RAISED, true);
			}
		}
		if (isAnyRaised && ownerID == NTSettings.MAIN_OWNER_ID)
		{
			LogInfo.AddMsg(LanguageManager.CreateMsg("ui_ingame_logmsg_expectations_raised", MainManager.Constants.COLOR_LM_YELLOW, new string[0]));
		}
		// Six alive NPCs is the first level at which ReInitNpcExpectations adds definition 5
		// (level > 5), and eight the first that adds definition 7 (level > 7). These tutorial
		// checks fire at those counts for the main owner.
		if (ownerID == NTSettings.MAIN_OWNER_ID && aliveNpcs.Count == 6)
		{
			TutorialManager.CheckTutorialSectionTriggeredByFirstCommunityRoom();
		}
		if (ownerID == NTSettings.MAIN_OWNER_ID && aliveNpcs.Count == 8)
		{
			TutorialManager.CheckTutorialSectionTriggeredByFirstHospitalRoom();
		}
		TRandom.RestoreState();
	}

	/// <summary>
	/// Creating a furniture entry can fail without adding one, which shifts later entries. So
	/// positions 5 and 7 are checked here for definitions 5 and 7.
	/// </summary>
	public static void RecheckExpectationsAfterLoad(Npc npc, long timeStamp)
	{
		int count = npc.NpcAttributeController.NpcExpectationInfos.Count;
		// If position 5 holds another definition, that entry's SMs are cleared. The entry is then
		// removed, and definition 5 is inserted at index 5, so the list length stays the same and
		// position 7 is still valid to test.
		if (count > 5 && npc.NpcAttributeController.NpcExpectationInfos[5].NpcExpectationInfo.ID != 5)
		{
			NpcExpectationManager.RemoveExpectation(npc, npc.NpcAttributeController.NpcExpectationInfos[5]);
			npc.NpcAttributeController.NpcExpectationInfos.RemoveAt(5);
			NpcExpectationManager.AddNpcExpectation(npc, NpcExpectationManager.NpcExpectationInfos[5], timeStamp, 5);
			if (npc.NTIdentity.OwnerID == NTSettings.MAIN_OWNER_ID)
			{
				TutorialManager.CheckTutorialSectionTriggeredByFirstCommunityRoom();
			}
		}
		if (count > 7 && npc.NpcAttributeController.NpcExpectationInfos[7].NpcExpectationInfo.ID != 7)
		{
			NpcExpectationManager.RemoveExpectation(npc, npc.NpcAttributeController.NpcExpectationInfos[7]);
			npc.NpcAttributeController.NpcExpectationInfos.RemoveAt(7);
			NpcExpectationManager.AddNpcExpectation(npc, NpcExpectationManager.NpcExpectationInfos[7], timeStamp, 7);
			if (npc.NTIdentity.OwnerID == NTSettings.MAIN_OWNER_ID)
			{
				TutorialManager.CheckTutorialSectionTriggeredByFirstHospitalRoom();
			}
		}
		// A full recheck runs whether or not anything was replaced, so loaded entries get their
		// IsMet and SMs recomputed.
		NpcExpectationManager.RecheckAllExpectaions(npc, timeStamp);
	}

	/// <summary>
	/// Undoes part of what an entry contributed before it is dropped. Furniture and community-item
	/// entries lose their tagged SMs, and a ROOMBEAUTY0 entry's beauty factor is subtracted from
	/// the controller total. The other types need no action here.
	/// </summary>
	private static void RemoveExpectation(Npc npc, NpcExpectationInfoContainer n)
	{
		if (n.NpcExpectationInfo.ExpectationType == NpcExpectationManager.EXPECTATION_TYPE.ROOMFURNITURE)
		{
			npc.NpcAttributeController.NpcExpectationController.RemoveAllSMsOfType(NpcExpectationController.TYPE.ROOMFURNITURE, n.EXPID);
		}
		if (n.NpcExpectationInfo.ExpectationType == NpcExpectationManager.EXPECTATION_TYPE.ROOMBEAUTY0)
		{
			NpcExpectationController npcExpectationController = npc.NpcAttributeController.NpcExpectationController;
			npcExpectationController.WantedRoomBeautyFactor -= n.NpcExpectationInfo.NpcExpectationRoomInfo.WantedBeautyFactor;
		}
		if (n.NpcExpectationInfo.ExpectationType == NpcExpectationManager.EXPECTATION_TYPE.COMMUNITYROOMITEMS)
		{
			npc.NpcAttributeController.NpcExpectationController.RemoveAllSMsOfType(NpcExpectationController.TYPE.COMMUNITYROOMITEMS, n.EXPID);
		}
	}

	/// <summary>
	/// level is the owner's alive NPC count, and count is the length of the list before any
	/// addition. Each step k adds the k-th expectation when the list had at most k entries and
	/// level &gt; k, so all missing levels fill in one call. Example: count 3 and level 6 runs
	/// steps 3 and 4 (furniture) and step 5 (definition 5), taking the list toward six entries.
	/// </summary>
	private static void ReInitNpcExpectations(Npc npc, long timeStamp, int level)
	{
		int count = npc.NpcAttributeController.NpcExpectationInfos.Count;
		if (count == 0 && level > 0)
		{
			NpcExpectationManager.AddNpcExpectation(npc, NpcExpectationManager.NpcExpectationInfos[0], timeStamp, -1);
		}
		if (count <= 1 && level > 1)
		{
			NpcExpectationManager.AddNpcExpectation(npc, NpcExpectationManager.NpcExpectationInfos[1], timeStamp, -1);
		}
		if (count <= 2 && level > 2)
		{
			// Furniture steps (2, 3, 4 and 8) each draw a new furniture type and may add nothing
			// if the draw fails.
			NpcExpectationManager.CreateNpcExpectationRoomFurniture(npc, timeStamp);
		}
		if (count <= 3 && level > 3)
		{
			NpcExpectationManager.CreateNpcExpectationRoomFurniture(npc, timeStamp);
		}
		if (count <= 4 && level > 4)
		{
			NpcExpectationManager.CreateNpcExpectationRoomFurniture(npc, timeStamp);
		}
		if (count <= 5 && level > 5)
		{
			NpcExpectationManager.AddNpcExpectation(npc, NpcExpectationManager.NpcExpectationInfos[5], timeStamp, -1);
		}
		if (count <= 6 && level > 6)
		{
			NpcExpectationManager.AddNpcExpectation(npc, NpcExpectationManager.NpcExpectationInfos[6], timeStamp, -1);
		}
		if (count <= 7 && level > 7)
		{
			NpcExpectationManager.AddNpcExpectation(npc, NpcExpectationManager.NpcExpectationInfos[7], timeStamp, -1);
		}
		if (count <= 8 && level > 8)
		{
			NpcExpectationManager.CreateNpcExpectationRoomFurniture(npc, timeStamp);
		}
		// The new entries start with default IsMet, so they are evaluated immediately.
		NpcExpectationManager.RecheckAllExpectaions(npc, timeStamp);
	}

	/// <summary>
	/// Linear scan by definition ID; true if any entry of this NPC uses that definition.
	/// </summary>
	private static bool CheckIfExpectationExists(Npc npc, int id)
	{
		foreach (NpcExpectationInfoContainer current in npc.NpcAttributeController.NpcExpectationInfos)
		{
			if (current.NpcExpectationInfo.ID == id)
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Wraps a shared definition in a new per-NPC container that carries the NPC's trait infos.
	/// GetWantedRoomSize0 and the description helpers read those trait infos through the container.
	/// </summary>
	private static void AddNpcExpectation(Npc npc, NpcExpectationInfo n, long timeStamp, int index = -1)
	{
		NpcExpectationInfoContainer n2 = new NpcExpectationInfoContainer
		{
			NpcExpectationInfo = n,
			npcTraitInfos = npc.NpcAttributeController.NpcTraitInfos
		};
		NpcExpectationManager.AddNpcExpectionContainer(npc, n2, timeStamp, index);
	}

	private static void AddNpcExpectionContainer(Npc npc, NpcExpectationInfoContainer n, long timeStamp, int index = -1)
	{
		// EXPID comes from a per-NPC counter that only increases, so it identifies this entry's
		// SMs even after the list is reordered. EXPINDEX is the list length before insertion, so
		// it records the order of addition rather than the list position when index is used.
		n.EXPID = npc.NpcAttributeController.EXPID++;
		n.EXPINDEX = npc.NpcAttributeController.NpcExpectationInfos.Count;
		// -1 appends; any other value inserts at that position and shifts later entries.
		if (index == -1)
		{
			npc.NpcAttributeController.NpcExpectationInfos.Add(n);
		}
		else
		{
			npc.NpcAttributeController.NpcExpectationInfos.Insert(index, n);
		}
		// Every addition adds the definition's wanted room, community and hospital size and beauty
		// to the controller totals. Those totals are the sums over all entries added. Example:
		// entries with room WantedSize 8 and 4 raise WantedRoomSize by 12.
		NpcExpectationController npcExpectationController = npc.NpcAttributeController.NpcExpectationController;
		npcExpectationController.WantedRoomSize += n.NpcExpectationInfo.NpcExpectationRoomInfo.WantedSize;
		NpcExpectationController npcExpectationController2 = npc.NpcAttributeController.NpcExpectationController;
		npcExpectationController2.WantedRoomBeautyFactor += n.NpcExpectationInfo.NpcExpectationRoomInfo.WantedBeautyFactor;
		NpcExpectationController npcExpectationController3 = npc.NpcAttributeController.NpcExpectationController;
		npcExpectationController3.WantedCommunityRoomSize += n.NpcExpectationInfo.NpcExpectationCommunityRoomInfo.WantedSize;
		NpcExpectationController npcExpectationController4 = npc.NpcAttributeController.NpcExpectationController;
		npcExpectationController4.WantedCommunityRoomBeautyFactor += n.NpcExpectationInfo.NpcExpectationCommunityRoomInfo.WantedBeautyFactor;
		NpcExpectationController npcExpectationController5 = npc.NpcAttributeController.NpcExpectationController;
		npcExpectationController5.WantedHospitalRoomSize += n.NpcExpectationInfo.NpcExpectationHospitalRoomInfo.WantedSize;
		NpcExpectationController npcExpectationController6 = npc.NpcAttributeController.NpcExpectationController;
		npcExpectationController6.WantedHospitalRoomBeautyFactor += n.NpcExpectationInfo.NpcExpectationHospitalRoomInfo.WantedBeautyFactor;
	}


	/// <summary>
	/// Adds definition 3 at most once per NPC and reports whether it did. The container gets no
	/// trait infos, unlike those made by AddNpcExpectation.
	/// </summary>
	private static bool CreateNpcExpectationRoomSize(Npc npc, long timeStamp)
	{
		if (NpcExpectationManager.CheckIfNpcExpectationWithFixIDExists(npc, 3))
		{
			return false;
		}
		NpcExpectationInfo npcExpectationInfo = NpcExpectationManager.NpcExpectationInfos[3];
		NpcExpectationInfoContainer n = new NpcExpectationInfoContainer
		{
			NpcExpectationInfo = npcExpectationInfo
		};
		NpcExpectationManager.AddNpcExpectionContainer(npc, n, timeStamp, -1);
		return true;
	}

	/// <summary>
	/// Same as the room size case for definition 4, returning false when one already exists.
	/// </summary>
	private static bool CreateNpcExpectationRoomBeauty(Npc npc, long timeStamp)
	{
		if (NpcExpectationManager.CheckIfNpcExpectationWithFixIDExists(npc, 4))
		{
			return false;
		}
		NpcExpectationInfo npcExpectationInfo = NpcExpectationManager.NpcExpectationInfos[4];
		NpcExpectationInfoContainer n = new NpcExpectationInfoContainer
		{
			NpcExpectationInfo = npcExpectationInfo
		};
		NpcExpectationManager.AddNpcExpectionContainer(npc, n, timeStamp, -1);
		return true;
	}

	/// <summary>
	/// Builds a weighted draw over definition 2's key and probability entries, then turns the drawn
	/// key into an entry with a furniture type, a required count and a random item ID. It returns
	/// false and adds nothing when every key is filtered out, no item has the drawn type, or the
	/// drawn count is below 1.
	/// </summary>
	private static bool CreateNpcExpectationRoomFurniture(Npc npc, long timeStamp)
	{
		NpcExpectationInfo npcExpectationInfo = NpcExpectationManager.NpcExpectationInfos[2];
		// TChance is shared static state, so it is cleared before filling and again after the
		// draw.
		TChance.Clear();
		foreach (NpcExpectationInfo.NpcExpectationKeyProbabilityInfoX npcExpectationKeyProbabilityInfoX in npcExpectationInfo.NpcExpectationRoomFurnitueInfo.KeyProbabilityInfos)
		{
			BuildingManager.FURNITURE_TYPE buildFurnitureTypeByKey = BuildingManager.GetBuildFurnitureTypeByKey(npcExpectationKeyProbabilityInfoX.Key);
			// Skips furniture types this NPC already expects, so one NPC never gets two entries
			// for the same type.
			if (NpcExpectationManager.CheckIfNpcExpectationWithFurnitureTypeExists(npc, buildFurnitureTypeByKey))
			{
				continue;
			}
			// Keys with required techs stay out of the draw until the owner's techs are valid for
			// them.
			if (npcExpectationKeyProbabilityInfoX.RequiredAITechs.Count != 0 && !AIPlayerManager.IsAITechValid(npc.NTIdentity.OwnerID, npcExpectationKeyProbabilityInfoX.RequiredAITechs))
			{
				Log.Writeln("blocked " + npcExpectationKeyProbabilityInfoX.Key);
				continue;
			}
			TChance.AddTProbability(npcExpectationKeyProbabilityInfoX, npcExpectationKeyProbabilityInfoX.Probablity);
		}
		if (TChance.IsEmpty())
		{
			return false;
		}
		TChance.Calculate();
		NpcExpectationInfo.NpcExpectationKeyProbabilityInfoX drawnKeyProbabilityInfo = (NpcExpectationInfo.NpcExpectationKeyProbabilityInfoX)TChance.GetWithProbability();
		BuildingManager.FURNITURE_TYPE drawnFurnitureType = BuildingManager.GetBuildFurnitureTypeByKey(drawnKeyProbabilityInfo.Key);
		TChance.Clear();
		List<Item> itemsBuildComponentWithFurnitureTypeSL = ItemDataBase.GetItemsBuildComponentWithFurnitureTypeSL(drawnFurnitureType);
		if (itemsBuildComponentWithFurnitureTypeSL.Count == 0)
		{
			return false;
		}
		// The count is drawn between CountRange.x and CountRange.y, with CountRange.y + 1 passed
		// as the upper argument.
		int constructionsCount = TRandom.Range(drawnKeyProbabilityInfo.CountRange.x, drawnKeyProbabilityInfo.CountRange.y + 1);
		if (constructionsCount < 1)
		{
			return false;
		}
		NpcExpectationInfoContainer n = new NpcExpectationInfoContainer
		{
			NpcExpectationInfo = npcExpectationInfo,
			FurnitureType = drawnFurnitureType,
			ConstructionsCount = constructionsCount,
			ConstructionItemID = TRandom.GetRandomValueOfList<Item>(itemsBuildComponentWithFurnitureTypeSL).PSIItem.ID
		};
		NpcExpectationManager.AddNpcExpectionContainer(npc, n, timeStamp, -1);
		return true;
	}

	/// <summary>
	/// True if any entry of the NPC, whatever its type, has this FurnitureType.
	/// </summary>
	private static bool CheckIfNpcExpectationWithFurnitureTypeExists(Npc npc, BuildingManager.FURNITURE_TYPE furnitureType)
	{
		foreach (NpcExpectationInfoContainer current in npc.NpcAttributeController.NpcExpectationInfos)
		{
			if (current.FurnitureType == furnitureType)
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Same scan as CheckIfExpectationExists: true if an entry uses definition id.
	/// </summary>
	private static bool CheckIfNpcExpectationWithFixIDExists(Npc npc, int id)
	{
		foreach (NpcExpectationInfoContainer current in npc.NpcAttributeController.NpcExpectationInfos)
		{
			if (current.NpcExpectationInfo.ID == id)
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Follows every individual recheck. It refreshes the all-met SM first, then calls
	/// PlayerNpcController.TryReInitExistingCreatureS for the NPC.
	/// </summary>
	private static void RECHECKALL(Npc npc, long timeStamp)
	{
		NpcExpectationManager.CheckAllExpectationsMeet(npc, timeStamp);
		PlayerNpcController.TryReInitExistingCreatureS(npc);
	}

	/// <summary>
	/// Does nothing for a null NPC or when IsMoodUpdate is false. Otherwise SM 517 is present
	/// exactly when the NPC has at least one entry and all are met. The ContainsSMByClientID checks
	/// keep it from being added twice or removed when absent.
	/// </summary>
	public static void CheckAllExpectationsMeet(Npc npc, long timeStamp)
	{
		if (npc == null || !npc.NpcStatusController.IsMoodUpdate())
		{
			return;
		}
		bool isAllMet = true;
		foreach (NpcExpectationInfoContainer current in npc.NpcAttributeController.NpcExpectationInfos)
		{
			if (!current.IsMet)
			{
				isAllMet = false;
				break;
			}
		}
		// An empty list would pass the loop as all met, so it is forced to count as not met.
		if (npc.NpcAttributeController.NpcExpectationInfos.Count == 0)
		{
			isAllMet = false;
		}
		if (isAllMet)
		{
			if (!npc.NpcStatusController.ContainsSMByClientID(517))
			{
				MoodManager.NTAddSMTemporarySelfWithID(npc.NpcStatusController, 517, 517, timeStamp, SMBase.CAUSEOBJECTTYPE.NULL, -1, -2147483648);
			}
		}
		else if (npc.NpcStatusController.ContainsSMByClientID(517))
		{
			MoodManager.TryRemoveSMSelf(npc.NpcStatusController, 517);
		}
	}

	/// <summary>
	/// The own-room check runs first because it also computes the bed-room SMs. The eating,
	/// community and hospital rechecks are not limited to this NPC: they run for every alive NPC of
	/// every player owner.
	/// </summary>
	private static void RecheckAllExpectaions(Npc npc, long timeStamp)
	{
		NpcExpectationManager.ReCheckNpcExpectationsOwnRoom(npc, timeStamp);
		NpcExpectationManager.RecheckAllExpectationsEatingRoomFromBuildRoomManager(timeStamp);
		NpcExpectationManager.ReCheckNpcExpectationsRoomFurniture(npc, timeStamp);
		NpcExpectationManager.ReCheckNpcExpectationsRoomSize(npc, timeStamp);
		NpcExpectationManager.ReCheckNpcExpectationsRoomBeauty(npc, timeStamp);
		NpcExpectationManager.RecheckAllExpectationsCommunityRoomFromBuildRoomManager(timeStamp);
		NpcExpectationManager.RecheckAllExpectationsHospitalRoomFromBuildRoomManager(timeStamp);
	}

	/// <summary>
	/// Scratch list of distinct NPCs found in linked rooms, cleared before and after use.
	/// </summary>
	private static List<Npc> npcsOtherRooms = new List<Npc>();

	/// <summary>
	/// Re-evaluates the own-room expectation for every NPC assigned to a bed in any room linked to
	/// this bed's room. Changing one bed can change sharing and room SMs for the others. Each NPC
	/// is checked once even if it holds several slots.
	/// </summary>
	public static void ReCheckNpcExpectationsFromBed(BuildComponentBed bcBed, long timeStamp)
	{
		if (bcBed == null)
		{
			return;
		}
		NpcExpectationManager.npcsOtherRooms.Clear();
		Room referencedRoom = bcBed.ReferencedRoom;
		if (referencedRoom == null)
		{
			return;
		}
		if (referencedRoom.TotalRoomInfo.LinkedRooms != null)
		{
			foreach (Room room in referencedRoom.TotalRoomInfo.LinkedRooms)
			{
				foreach (BuildComponent buildComponent in room.LinkedBuildComponents)
				{
					if (buildComponent is BuildComponentBed)
					{
						foreach (BedNpcSlot bedNpcSlot in ((BuildComponentBed)buildComponent).BedSlots)
						{
							if (bedNpcSlot.ReferencedNpc != null && !NpcExpectationManager.npcsOtherRooms.Contains(bedNpcSlot.ReferencedNpc))
							{
								NpcExpectationManager.npcsOtherRooms.Add(bedNpcSlot.ReferencedNpc);
							}
						}
					}
				}
			}
		}
		foreach (Npc npc in NpcExpectationManager.npcsOtherRooms)
		{
			NpcExpectationManager.ReCheckNpcExpectationsOwnRoom(npc, timeStamp);
		}
		NpcExpectationManager.npcsOtherRooms.Clear();
	}

	/// <summary>
	/// Rechecks only the expectations that depend on the NPC's own bed room.
	/// </summary>
	public static void ReCheckNpcExpectationsBed(Npc npc, long timeStamp)
	{
		NpcExpectationManager.ReCheckNpcExpectationsOwnRoom(npc, timeStamp);
		NpcExpectationManager.ReCheckNpcExpectationsRoomFurniture(npc, timeStamp);
		NpcExpectationManager.ReCheckNpcExpectationsRoomSize(npc, timeStamp);
		NpcExpectationManager.ReCheckNpcExpectationsRoomBeauty(npc, timeStamp);
	}

	/// <summary>
	/// Acts on the first OWNROOM entry only. The entry is met when the NPC has a linked bed slot
	/// whose component references a room. Met and not-met each add their own SM list after the old
	/// OWNROOM SMs are cleared.
	/// </summary>
	public static void ReCheckNpcExpectationsOwnRoom(Npc npc, long timeStamp)
	{
		if (npc == null)
		{
			return;
		}
		foreach (NpcExpectationInfoContainer npcExpectationInfoContainer in npc.NpcAttributeController.NpcExpectationInfos)
		{
			if (npcExpectationInfoContainer.NpcExpectationInfo.ExpectationType == NpcExpectationManager.EXPECTATION_TYPE.OWNROOM)
			{
				npc.NpcAttributeController.NpcExpectationController.RemoveAllSMsOfType(NpcExpectationController.TYPE.OWNROOM, npcExpectationInfoContainer.EXPID);
				if (npc.NpcStatusController.BedNpcSlotLinked == null || npc.NpcStatusController.BedNpcSlotLinked.BuildComponent.ReferencedRoom == null)
				{
					npcExpectationInfoContainer.IsMet = false;
					NpcExpectationManager.AddSMsFromList(npc, npcExpectationInfoContainer.NpcExpectationInfo.NpcExpectationGeneralInfo.SMIDsWhenNotMet, npcExpectationInfoContainer.EXPID, timeStamp, NpcExpectationController.TYPE.OWNROOM, int.MinValue);
				}
				else
				{
					npcExpectationInfoContainer.IsMet = true;
					NpcExpectationManager.AddSMsFromList(npc, npcExpectationInfoContainer.NpcExpectationInfo.NpcExpectationGeneralInfo.SMIDsWhenMet, npcExpectationInfoContainer.EXPID, timeStamp, NpcExpectationController.TYPE.OWNROOM, int.MinValue);
				}
				// Called after IsMet is set, because CalculateNpcRoomExpectations reads the bed
				// room only when IsMet is true.
				NpcExpectationManager.CalculateNpcRoomExpectations(npc, npcExpectationInfoContainer, timeStamp);
				NpcExpectationManager.RECHECKALL(npc, timeStamp);
				// RECHECKALL and the trait action run only when an OWNROOM entry exists, since
				// both sit inside the matching branch.
				NpcTraitManager.TryMakeTraitActionOnRoomFromExpectationManager(npc, timeStamp);
				break;
			}
		}
	}

	/// <summary>
	/// Replaces the ROOMINFO SMs for this entry. When the entry is not met, the old SMs are still
	/// cleared and none are added. The bed-slot chain is read without null checks because IsMet
	/// implies ReCheckNpcExpectationsOwnRoom just verified it.
	/// </summary>
	private static void CalculateNpcRoomExpectations(Npc npc, NpcExpectationInfoContainer n, long timeStamp)
	{
		npc.NpcAttributeController.NpcExpectationController.RemoveAllSMsOfType(NpcExpectationController.TYPE.ROOMINFO, n.EXPID);
		if (!n.IsMet)
		{
			return;
		}
		Room referencedRoom = npc.NpcStatusController.BedNpcSlotLinked.BuildComponent.ReferencedRoom;
		if (referencedRoom.TotalRoomInfo.IsConnectedOutDoors || referencedRoom.TotalRoomInfo.IsOutDoors)
		{
			NpcExpectationManager.AddSMsFromList(npc, n.NpcExpectationInfo.NpcExpectationRoomInfo.SMIDsWhenOpenToNature, n.EXPID, timeStamp, NpcExpectationController.TYPE.ROOMINFO, int.MinValue);
		}
		// A difference between closed linked rooms and all linked rooms means at least one linked
		// room is still open.
		if (referencedRoom.TotalRoomInfo.TotalLinkedRoomsClosed != referencedRoom.TotalRoomInfo.TotalLinkedRooms)
		{
			NpcExpectationManager.AddSMsFromList(npc, n.NpcExpectationInfo.NpcExpectationRoomInfo.SMIDsWhenOpenConnection, n.EXPID, timeStamp, NpcExpectationController.TYPE.ROOMINFO, int.MinValue);
		}
		if (referencedRoom.TotalRoomInfo.RoomType != Room.ROOM_TYPE.BED_ROOM)
		{
			NpcExpectationManager.AddSMsFromList(npc, n.NpcExpectationInfo.NpcExpectationRoomInfo.SMIDsWhenNotBedRoom, n.EXPID, timeStamp, NpcExpectationController.TYPE.ROOMINFO, int.MinValue);
		}
		// Float division: 6 floors against a wanted 10 gives 0.6, below 1.0, so the small-room SM
		// is added, its weight being 1 minus Map0To1 over 0.5..1. 15 against 10 gives 1.5, above
		// 1.2, so the large-room SM is added. A zero wanted size gives infinity, which takes the
		// large branch, or NaN, which takes neither, with no exception thrown.
		float sizeRatio = (float)referencedRoom.TotalRoomInfo.FloorsTotal / (float)npc.NpcAttributeController.NpcExpectationController.GetWantRoomSize();
		if (sizeRatio < NpcExpectationManager.ROOMSIZE_MIN_BORDER.y)
		{
			ItemSMTemporary itemSMByID = ItemDataBase.GetItemSMByID<ItemSMTemporary>(n.NpcExpectationInfo.NpcExpectationRoomInfo.SMIDRoomSizeSmall);
			float mappedWeight = 1f - MathFunctions.Map0To1(sizeRatio, NpcExpectationManager.ROOMSIZE_MIN_BORDER.x, NpcExpectationManager.ROOMSIZE_MIN_BORDER.y);
			// The mood value is interpolated between the SM item's MoodValues[0] and [1] by the
			// weight, so the item must be an ItemSMTemporary with at least two mood values.
			int moodValue = MathFunctions.MapIntsBy(itemSMByID.MoodValues[0], itemSMByID.MoodValues[1], mappedWeight);
			npc.NpcAttributeController.NpcExpectationController.TryAddSMWithType(NpcExpectationController.TYPE.ROOMINFO, n.EXPID, n.NpcExpectationInfo.NpcExpectationRoomInfo.SMIDRoomSizeSmall, timeStamp, moodValue);
		}
		else if (sizeRatio > NpcExpectationManager.ROOMSIZE_MAX_BORDER.x)
		{
			ItemSMTemporary itemSMByID = ItemDataBase.GetItemSMByID<ItemSMTemporary>(n.NpcExpectationInfo.NpcExpectationRoomInfo.SMIDRoomSizeLarge);
			float mappedWeight = MathFunctions.Map0To1(sizeRatio, NpcExpectationManager.ROOMSIZE_MAX_BORDER.x, NpcExpectationManager.ROOMSIZE_MAX_BORDER.y);
			int moodValue = MathFunctions.MapIntsBy(itemSMByID.MoodValues[0], itemSMByID.MoodValues[1], mappedWeight);
			npc.NpcAttributeController.NpcExpectationController.TryAddSMWithType(NpcExpectationController.TYPE.ROOMINFO, n.EXPID, n.NpcExpectationInfo.NpcExpectationRoomInfo.SMIDRoomSizeLarge, timeStamp, moodValue);
		}
		// The same thresholds as size apply, with the low SM for ratios under 1.0 and the high SM
		// for ratios over 1.2.
		float beautyRatio = referencedRoom.TotalRoomInfo.TotalBeatuyValue / npc.NpcAttributeController.NpcExpectationController.GetWantRoomBeauty();
		if (beautyRatio < NpcExpectationManager.ROOMBEAUTY_MIN_BORDER.y)
		{
			ItemSMTemporary itemSMByID = ItemDataBase.GetItemSMByID<ItemSMTemporary>(n.NpcExpectationInfo.NpcExpectationRoomInfo.SMIDRoomBeautyLow);
			float mappedWeight = 1f - MathFunctions.Map0To1(beautyRatio, NpcExpectationManager.ROOMBEAUTY_MIN_BORDER.x, NpcExpectationManager.ROOMBEAUTY_MIN_BORDER.y);
			int moodValue = MathFunctions.MapIntsBy(itemSMByID.MoodValues[0], itemSMByID.MoodValues[1], mappedWeight);
			npc.NpcAttributeController.NpcExpectationController.TryAddSMWithType(NpcExpectationController.TYPE.ROOMINFO, n.EXPID, n.NpcExpectationInfo.NpcExpectationRoomInfo.SMIDRoomBeautyLow, timeStamp, moodValue);
		}
		else if (beautyRatio > NpcExpectationManager.ROOMBEAUTY_MAX_BORDER.x)
		{
			ItemSMTemporary itemSMByID = ItemDataBase.GetItemSMByID<ItemSMTemporary>(n.NpcExpectationInfo.NpcExpectationRoomInfo.SMIDRoomBeautyHigh);
			float mappedWeight = MathFunctions.Map0To1(beautyRatio, NpcExpectationManager.ROOMBEAUTY_MAX_BORDER.x, NpcExpectationManager.ROOMBEAUTY_MAX_BORDER.y);
			int moodValue = MathFunctions.MapIntsBy(itemSMByID.MoodValues[0], itemSMByID.MoodValues[1], mappedWeight);
			npc.NpcAttributeController.NpcExpectationController.TryAddSMWithType(NpcExpectationController.TYPE.ROOMINFO, n.EXPID, n.NpcExpectationInfo.NpcExpectationRoomInfo.SMIDRoomBeautyHigh, timeStamp, moodValue);
		}
		// The SMs for another sharer are added once for each bed slot in the linked rooms held by
		// a different NPC who is not this NPC's love partner.
		if (referencedRoom.TotalRoomInfo.LinkedRooms != null)
		{
			foreach (Room room in referencedRoom.TotalRoomInfo.LinkedRooms)
			{
				foreach (BuildComponent buildComponent in room.LinkedBuildComponents)
				{
					if (buildComponent is BuildComponentBed)
					{
						foreach (BedNpcSlot bedNpcSlot in ((BuildComponentBed)buildComponent).BedSlots)
						{
							if (bedNpcSlot.ReferencedNpc != null && bedNpcSlot.ReferencedNpc != npc && !npc.NpcRelationShipController.NpcRelationShipPartnerController.IsNpcLoveRelationPartner(bedNpcSlot.ReferencedNpc))
							{
								NpcExpectationManager.AddSMsFromList(npc, n.NpcExpectationInfo.NpcExpectationRoomInfo.SMIDsWhenOtherColonistShares, n.EXPID, timeStamp, NpcExpectationController.TYPE.ROOMINFO, int.MinValue);
							}
						}
					}
				}
			}
		}
		// A partnered NPC that does not share a bed with the partner gets SM 538.
		if (npc.NpcRelationShipController.NpcRelationShipPartnerController.IsInLoveReleationShip() && !npc.NpcRelationShipController.NpcRelationShipPartnerController.IsShareBedWithLoveReleationShipPartner())
		{
			NpcExpectationManager.AddSMsFromList(npc, 538, n.EXPID, timeStamp, NpcExpectationController.TYPE.ROOMINFO, int.MinValue);
		}
	}

	/// <summary>
	/// Unlike the single-entry rechecks, this evaluates every COMMUNITYROOMITEMS entry of the NPC.
	/// An entry is met when the owner's community notice board has a room holding at least
	/// MinDifferentConstruction distinct entertainment items. Only not-met entries add SMs.
	/// RECHECKALL runs even when the NPC has no such entries.
	/// </summary>
	public static void RecheckAllExpectationsCommunityRoomItems(Npc npc, long timeStamp)
	{
		if (npc == null)
		{
			return;
		}
		foreach (NpcExpectationInfoContainer npcExpectationInfoContainer in npc.NpcAttributeController.NpcExpectationInfos)
		{
			if (npcExpectationInfoContainer.NpcExpectationInfo.ExpectationType == NpcExpectationManager.EXPECTATION_TYPE.COMMUNITYROOMITEMS)
			{
				npc.NpcAttributeController.NpcExpectationController.RemoveAllSMsOfType(NpcExpectationController.TYPE.COMMUNITYROOMITEMS, npcExpectationInfoContainer.EXPID);
				BuildComponentNoticeBoard noticeBoard = NpcExpectationManager.GetNoticeBoard(npc.NTIdentity.OwnerID, BuildComponentNoticeBoard.DEFINE_TYPE.COMMUNITY_ROOM);
				if (noticeBoard == null || noticeBoard.ReferencedRoom == null)
				{
					npcExpectationInfoContainer.IsMet = false;
					NpcExpectationManager.AddSMsFromList(npc, npcExpectationInfoContainer.NpcExpectationInfo.NpcExpectationGeneralInfo.SMIDsWhenNotMet, npcExpectationInfoContainer.EXPID, timeStamp, NpcExpectationController.TYPE.COMMUNITYROOMITEMS, int.MinValue);
				}
				else
				{
					int differentItemsCount = NpcExpectationManager.CheckRoomEntertainmentDifferentItemsCount(noticeBoard.ReferencedRoom, npc.NTIdentity.OwnerID);
					if (differentItemsCount >= npcExpectationInfoContainer.NpcExpectationInfo.NpcExpectationCommunityRoomInfo.MinDifferentConstruction)
					{
						npcExpectationInfoContainer.IsMet = true;
					}
					else
					{
						npcExpectationInfoContainer.IsMet = false;
						NpcExpectationManager.AddSMsFromList(npc, npcExpectationInfoContainer.NpcExpectationInfo.NpcExpectationGeneralInfo.SMIDsWhenNotMet, npcExpectationInfoContainer.EXPID, timeStamp, NpcExpectationController.TYPE.COMMUNITYROOMITEMS, int.MinValue);
					}
				}
			}
		}
		NpcExpectationManager.RECHECKALL(npc, timeStamp);
	}

	/// <summary>
	/// Returns the first board in the building manager's list matching both owner and type, or
	/// null; any further match is ignored.
	/// </summary>
	public static BuildComponentNoticeBoard GetNoticeBoard(int ownerID, BuildComponentNoticeBoard.DEFINE_TYPE defineType)
	{
		BuildComponentNoticeBoard result = null;
		foreach (BuildComponentNoticeBoard buildComponentNoticeBoard in MainManager.BuildingManager.BuildComponentsNoticeBoard)
		{
			if (buildComponentNoticeBoard.NTIdentity.OwnerID == ownerID && buildComponentNoticeBoard.DefineType == defineType)
			{
				result = buildComponentNoticeBoard;
				break;
			}
		}
		return result;
	}

	/// <summary>
	/// Sums MinDifferentConstruction over all the NPC's community-item entries; 0 when there are
	/// none.
	/// </summary>
	public static int GetWantEntertainmentItems(Npc npc)
	{
		int wantedItemsCount = 0;
		foreach (NpcExpectationInfoContainer npcExpectationInfoContainer in npc.NpcAttributeController.NpcExpectationInfos)
		{
			if (npcExpectationInfoContainer.NpcExpectationInfo.ExpectationType == NpcExpectationManager.EXPECTATION_TYPE.COMMUNITYROOMITEMS)
			{
				wantedItemsCount += npcExpectationInfoContainer.NpcExpectationInfo.NpcExpectationCommunityRoomInfo.MinDifferentConstruction;
			}
		}
		return wantedItemsCount;
	}

	/// <summary>
	/// Scratch list of distinct item definitions, reused by every count.
	/// </summary>
	private static List<ItemBuildComponent> itemsEntertainment = new List<ItemBuildComponent>();

	/// <summary>
	/// Counts distinct item definitions, not components: two entertainment components of item A and
	/// one of item B count as 2. Only entertainment components owned by aiPlayerID are considered,
	/// and a null room counts 0.
	/// </summary>
	public static int CheckRoomEntertainmentDifferentItemsCount(Room room, int aiPlayerID)
	{
		if (room == null)
		{
			return 0;
		}
		NpcExpectationManager.itemsEntertainment.Clear();
		List<BuildComponent> buildComponents = Room.RoomTotalInfo.CreateFullBuildComponentListSL(room.TotalRoomInfo);
		foreach (BuildComponent buildComponent in buildComponents)
		{
			if (buildComponent is BuildComponentEntertainment && buildComponent.NTIdentity.OwnerID == aiPlayerID && !NpcExpectationManager.itemsEntertainment.Contains(buildComponent.ItemBuildComponent))
			{
				NpcExpectationManager.itemsEntertainment.Add(buildComponent.ItemBuildComponent);
			}
		}
		return NpcExpectationManager.itemsEntertainment.Count;
	}

	/// <summary>
	/// Recomputes the community expectations for each AIPlayer flagged IsPlayer.
	/// </summary>
	public static void RecheckAllExpectationsCommunityRoomFromBuildRoomManager(long timeStamp)
	{
		foreach (KeyValuePair<int, AIPlayer> current in AIPlayerManager.AIPlayers)
		{
			if (current.Value.IsPlayer)
			{
				NpcExpectationManager.CalculateCommunityRoomInfos(current.Value.OwnerID, timeStamp);
			}
		}
	}

	/// <summary>
	/// The board and wanted entertainment are computed once per owner and shared by all its NPCs.
	/// Each NPC's room check runs before its item check.
	/// </summary>
	private static void CalculateCommunityRoomInfos(int ownerID, long timeStamp)
	{
		List<Npc> allAliveNpcsOfOwner = NpcManager.GetAllAliveNpcsOfOwner(ownerID);
		BuildComponentNoticeBoard noticeBoard = NpcExpectationManager.GetNoticeBoard(ownerID, BuildComponentNoticeBoard.DEFINE_TYPE.COMMUNITY_ROOM);
		float entertainmentValueByColonistCount = NpcExpectationManager.GetEntertainmentValueByColonistCount(ownerID);
		foreach (Npc current in allAliveNpcsOfOwner)
		{
			NpcExpectationManager.ReCheckNpcExpectationsCommunityRoom(current, noticeBoard, entertainmentValueByColonistCount, timeStamp);
			NpcExpectationManager.RecheckAllExpectationsCommunityRoomItems(current, timeStamp);
		}
	}

	/// <summary>
	/// Uses the first COMMUNITYROOM entry. It is met when the board exists and references a room.
	/// The room-quality SMs are then recomputed from the same board.
	/// </summary>
	private static void ReCheckNpcExpectationsCommunityRoom(Npc npc, BuildComponentNoticeBoard bNoticeBoard, float entertainmentValueWanted, long timeStamp)
	{
		if (npc == null)
		{
			return;
		}
		foreach (NpcExpectationInfoContainer npcExpectationInfoContainer in npc.NpcAttributeController.NpcExpectationInfos)
		{
			if (npcExpectationInfoContainer.NpcExpectationInfo.ExpectationType == NpcExpectationManager.EXPECTATION_TYPE.COMMUNITYROOM)
			{
				npc.NpcAttributeController.NpcExpectationController.RemoveAllSMsOfType(NpcExpectationController.TYPE.COMMINUTYROOM, npcExpectationInfoContainer.EXPID);
				if (bNoticeBoard == null || bNoticeBoard.ReferencedRoom == null)
				{
					npcExpectationInfoContainer.IsMet = false;
					NpcExpectationManager.AddSMsFromList(npc, npcExpectationInfoContainer.NpcExpectationInfo.NpcExpectationGeneralInfo.SMIDsWhenNotMet, npcExpectationInfoContainer.EXPID, timeStamp, NpcExpectationController.TYPE.COMMINUTYROOM, int.MinValue);
				}
				else
				{
					npcExpectationInfoContainer.IsMet = true;
					NpcExpectationManager.AddSMsFromList(npc, npcExpectationInfoContainer.NpcExpectationInfo.NpcExpectationGeneralInfo.SMIDsWhenMet, npcExpectationInfoContainer.EXPID, timeStamp, NpcExpectationController.TYPE.COMMINUTYROOM, int.MinValue);
				}
				NpcExpectationManager.CalculateNpcCommunityRoomExpectations(npc, npcExpectationInfoContainer, bNoticeBoard, entertainmentValueWanted, timeStamp);
				NpcExpectationManager.RECHECKALL(npc, timeStamp);
				break;
			}
		}
	}

	/// <summary>
	/// Called only after IsMet is set; bNoticeBoard and its room are non-null whenever IsMet is
	/// true. Unlike the bed room, there is no large-size or high-beauty SM here, only the
	/// penalties.
	/// </summary>
	private static void CalculateNpcCommunityRoomExpectations(Npc npc, NpcExpectationInfoContainer n, BuildComponentNoticeBoard bNoticeBoard, float entertainmentValueWanted, long timeStamp)
	{
		npc.NpcAttributeController.NpcExpectationController.RemoveAllSMsOfType(NpcExpectationController.TYPE.COMMUNITYROOMINFO, n.EXPID);
		if (!n.IsMet)
		{
			return;
		}
		Room referencedRoom = bNoticeBoard.ReferencedRoom;
		// An outdoor room, one connected outdoors, or one with an open linked room gets the
		// unfinished SM.
		if (referencedRoom.TotalRoomInfo.IsConnectedOutDoors || referencedRoom.TotalRoomInfo.IsOutDoors || referencedRoom.TotalRoomInfo.TotalLinkedRoomsClosed != referencedRoom.TotalRoomInfo.TotalLinkedRooms)
		{
			npc.NpcAttributeController.NpcExpectationController.TryAddSMWithType(NpcExpectationController.TYPE.COMMUNITYROOMINFO, n.EXPID, n.NpcExpectationInfo.NpcExpectationCommunityRoomInfo.SMIDRoomUnfinished, timeStamp, int.MinValue);
		}
		float sizeRatio = (float)referencedRoom.TotalRoomInfo.FloorsTotal / (float)npc.NpcAttributeController.NpcExpectationController.GetWantCommunityRoomSize();
		if (sizeRatio < NpcExpectationManager.ROOMSIZE_MIN_BORDER.y)
		{
			ItemSMTemporary itemSMByID = ItemDataBase.GetItemSMByID<ItemSMTemporary>(n.NpcExpectationInfo.NpcExpectationCommunityRoomInfo.SMIDRoomSizeSmall);
			float mappedWeight = 1f - MathFunctions.Map0To1(sizeRatio, NpcExpectationManager.ROOMSIZE_MIN_BORDER.x, NpcExpectationManager.ROOMSIZE_MIN_BORDER.y);
			int moodValue = MathFunctions.MapIntsBy(itemSMByID.MoodValues[0], itemSMByID.MoodValues[1], mappedWeight);
			npc.NpcAttributeController.NpcExpectationController.TryAddSMWithType(NpcExpectationController.TYPE.COMMUNITYROOMINFO, n.EXPID, n.NpcExpectationInfo.NpcExpectationCommunityRoomInfo.SMIDRoomSizeSmall, timeStamp, moodValue);
		}
		float beautyRatio = referencedRoom.TotalRoomInfo.TotalBeatuyValue / npc.NpcAttributeController.NpcExpectationController.GetWantCommunityRoomBeauty();
		if (beautyRatio < NpcExpectationManager.ROOMBEAUTY_MIN_BORDER.y)
		{
			ItemSMTemporary itemSMByID = ItemDataBase.GetItemSMByID<ItemSMTemporary>(n.NpcExpectationInfo.NpcExpectationCommunityRoomInfo.SMIDRoomBeautyLow);
			float mappedWeight = 1f - MathFunctions.Map0To1(beautyRatio, NpcExpectationManager.ROOMBEAUTY_MIN_BORDER.x, NpcExpectationManager.ROOMBEAUTY_MIN_BORDER.y);
			int moodValue = MathFunctions.MapIntsBy(itemSMByID.MoodValues[0], itemSMByID.MoodValues[1], mappedWeight);
			npc.NpcAttributeController.NpcExpectationController.TryAddSMWithType(NpcExpectationController.TYPE.COMMUNITYROOMINFO, n.EXPID, n.NpcExpectationInfo.NpcExpectationCommunityRoomInfo.SMIDRoomBeautyLow, timeStamp, moodValue);
		}
		// Wanted entertainment is the per-NPC value times the alive count. Example: per-NPC 2 with
		// 5 NPCs wants 10; a room value of 4 gives 0.4, below 1.0, so the low SM is added with
		// weight 1 minus Map0To1(0.4, 0.5, 1).
		float entertainmentRatio = Room.RoomTotalInfo.GetTotalEntertainmentValueAIPlayer(referencedRoom.TotalRoomInfo, npc.NTIdentity.OwnerID) / entertainmentValueWanted;
		if (entertainmentRatio < NpcExpectationManager.ROOMENTERTAINMENT_MIN_BORDER.y)
		{
			ItemSMTemporary itemSMByID = ItemDataBase.GetItemSMByID<ItemSMTemporary>(n.NpcExpectationInfo.NpcExpectationCommunityRoomInfo.SMIDRoomEntertainmentLow);
			float mappedWeight = 1f - MathFunctions.Map0To1(entertainmentRatio, NpcExpectationManager.ROOMENTERTAINMENT_MIN_BORDER.x, NpcExpectationManager.ROOMENTERTAINMENT_MIN_BORDER.y);
			int moodValue = MathFunctions.MapIntsBy(itemSMByID.MoodValues[0], itemSMByID.MoodValues[1], mappedWeight);
			npc.NpcAttributeController.NpcExpectationController.TryAddSMWithType(NpcExpectationController.TYPE.COMMUNITYROOMINFO, n.EXPID, n.NpcExpectationInfo.NpcExpectationCommunityRoomInfo.SMIDRoomEntertainmentLow, timeStamp, moodValue);
		}
	}

	/// <summary>
	/// Reads the per-NPC wanted entertainment from definition 5 and multiplies it by the owner's
	/// alive NPC count; requires definition 5 to be loaded.
	/// </summary>
	public static float GetEntertainmentValueByColonistCount(int ownerID)
	{
		List<Npc> allAliveNpcsOfOwner = NpcManager.GetAllAliveNpcsOfOwner(ownerID);
		return NpcExpectationManager.GetNpcExpectaionInfoByID(5).NpcExpectationCommunityRoomInfo.WantedEntertainmentValuePerColonist * (float)allAliveNpcsOfOwner.Count;
	}

	/// <summary>
	/// The product is truncated by the int cast. Example: 7 NPCs with a factor of 0.5 give 3.5, so
	/// 3 beds are wanted.
	/// </summary>
	public static int GetHospitalBedsByColonistCount(int ownerID)
	{
		List<Npc> allAliveNpcsOfOwner = NpcManager.GetAllAliveNpcsOfOwner(ownerID);
		return (int)((float)allAliveNpcsOfOwner.Count * NpcExpectationManager.GetNpcExpectaionInfoByID(7).NpcExpectationHospitalRoomInfo.BedsPerColonitsFactor);
	}

	/// <summary>
	/// Recomputes the hospital expectations for each AIPlayer flagged IsPlayer.
	/// </summary>
	public static void RecheckAllExpectationsHospitalRoomFromBuildRoomManager(long timeStamp)
	{
		foreach (KeyValuePair<int, AIPlayer> current in AIPlayerManager.AIPlayers)
		{
			if (current.Value.IsPlayer)
			{
				NpcExpectationManager.CalculateHospitalRoomInfos(current.Value.OwnerID, timeStamp);
			}
		}
	}

	/// <summary>
	/// The current and wanted bed counts are computed once per owner and shared by all its NPCs.
	/// </summary>
	private static void CalculateHospitalRoomInfos(int ownerID, long timeStamp)
	{
		List<Npc> allAliveNpcsOfOwner = NpcManager.GetAllAliveNpcsOfOwner(ownerID);
		BuildComponentNoticeBoard noticeBoard = NpcExpectationManager.GetNoticeBoard(ownerID, BuildComponentNoticeBoard.DEFINE_TYPE.HOSPITAL_ROOM);
		int currentHospitalBedsByRoom = NpcExpectationManager.GetCurrentHospitalBedsByRoom(ownerID);
		int hospitalBedsByColonistCount = NpcExpectationManager.GetHospitalBedsByColonistCount(ownerID);
		foreach (Npc current in allAliveNpcsOfOwner)
		{
			NpcExpectationManager.ReCheckNpcExpectationsHospitalRoom(current, noticeBoard, currentHospitalBedsByRoom, hospitalBedsByColonistCount, timeStamp);
		}
	}

	/// <summary>
	/// Uses the first HOSPITALROOM entry, met when the hospital board references a room. It follows
	/// the same clear, mark and add pattern as the community room.
	/// </summary>
	private static void ReCheckNpcExpectationsHospitalRoom(Npc npc, BuildComponentNoticeBoard bNoticeBoard, int currentBeds, int wantedBeds, long timeStamp)
	{
		if (npc == null)
		{
			return;
		}
		foreach (NpcExpectationInfoContainer npcExpectationInfoContainer in npc.NpcAttributeController.NpcExpectationInfos)
		{
			if (npcExpectationInfoContainer.NpcExpectationInfo.ExpectationType == NpcExpectationManager.EXPECTATION_TYPE.HOSPITALROOM)
			{
				npc.NpcAttributeController.NpcExpectationController.RemoveAllSMsOfType(NpcExpectationController.TYPE.HOSPITALROOM, npcExpectationInfoContainer.EXPID);
				if (bNoticeBoard == null || bNoticeBoard.ReferencedRoom == null)
				{
					npcExpectationInfoContainer.IsMet = false;
					NpcExpectationManager.AddSMsFromList(npc, npcExpectationInfoContainer.NpcExpectationInfo.NpcExpectationGeneralInfo.SMIDsWhenNotMet, npcExpectationInfoContainer.EXPID, timeStamp, NpcExpectationController.TYPE.HOSPITALROOM, int.MinValue);
				}
				else
				{
					npcExpectationInfoContainer.IsMet = true;
					NpcExpectationManager.AddSMsFromList(npc, npcExpectationInfoContainer.NpcExpectationInfo.NpcExpectationGeneralInfo.SMIDsWhenMet, npcExpectationInfoContainer.EXPID, timeStamp, NpcExpectationController.TYPE.HOSPITALROOM, int.MinValue);
				}
				NpcExpectationManager.CalculateNpcHospitalRoomExpectations(npc, npcExpectationInfoContainer, bNoticeBoard, currentBeds, wantedBeds, timeStamp);
				NpcExpectationManager.RECHECKALL(npc, timeStamp);
				break;
			}
		}
	}

	/// <summary>
	/// Mirrors the community room penalties, with a beds ratio in place of entertainment, evaluated
	/// against the entertainment borders.
	/// </summary>
	private static void CalculateNpcHospitalRoomExpectations(Npc npc, NpcExpectationInfoContainer n, BuildComponentNoticeBoard bNoticeBoard, int currentBeds, int wantedbeds, long timeStamp)
	{
		npc.NpcAttributeController.NpcExpectationController.RemoveAllSMsOfType(NpcExpectationController.TYPE.HOSPITALROOMINFO, n.EXPID);
		if (!n.IsMet)
		{
			return;
		}
		Room referencedRoom = bNoticeBoard.ReferencedRoom;
		if (referencedRoom.TotalRoomInfo.IsConnectedOutDoors || referencedRoom.TotalRoomInfo.IsOutDoors || referencedRoom.TotalRoomInfo.TotalLinkedRoomsClosed != referencedRoom.TotalRoomInfo.TotalLinkedRooms)
		{
			npc.NpcAttributeController.NpcExpectationController.TryAddSMWithType(NpcExpectationController.TYPE.HOSPITALROOMINFO, n.EXPID, n.NpcExpectationInfo.NpcExpectationHospitalRoomInfo.SMIDRoomUnfinished, timeStamp, int.MinValue);
		}
		float sizeRatio = (float)referencedRoom.TotalRoomInfo.FloorsTotal / (float)npc.NpcAttributeController.NpcExpectationController.GetWantHospitalRoomSize();
		if (sizeRatio < NpcExpectationManager.ROOMSIZE_MIN_BORDER.y)
		{
			ItemSMTemporary itemSMByID = ItemDataBase.GetItemSMByID<ItemSMTemporary>(n.NpcExpectationInfo.NpcExpectationHospitalRoomInfo.SMIDRoomSizeSmall);
			float mappedWeight = 1f - MathFunctions.Map0To1(sizeRatio, NpcExpectationManager.ROOMSIZE_MIN_BORDER.x, NpcExpectationManager.ROOMSIZE_MIN_BORDER.y);
			int moodValue = MathFunctions.MapIntsBy(itemSMByID.MoodValues[0], itemSMByID.MoodValues[1], mappedWeight);
			npc.NpcAttributeController.NpcExpectationController.TryAddSMWithType(NpcExpectationController.TYPE.HOSPITALROOMINFO, n.EXPID, n.NpcExpectationInfo.NpcExpectationHospitalRoomInfo.SMIDRoomSizeSmall, timeStamp, moodValue);
		}
		float beautyRatio = referencedRoom.TotalRoomInfo.TotalBeatuyValue / npc.NpcAttributeController.NpcExpectationController.GetWantHospitalRoomBeauty();
		if (beautyRatio < NpcExpectationManager.ROOMBEAUTY_MIN_BORDER.y)
		{
			ItemSMTemporary itemSMByID = ItemDataBase.GetItemSMByID<ItemSMTemporary>(n.NpcExpectationInfo.NpcExpectationHospitalRoomInfo.SMIDRoomBeautyLow);
			float mappedWeight = 1f - MathFunctions.Map0To1(beautyRatio, NpcExpectationManager.ROOMBEAUTY_MIN_BORDER.x, NpcExpectationManager.ROOMBEAUTY_MIN_BORDER.y);
			int moodValue = MathFunctions.MapIntsBy(itemSMByID.MoodValues[0], itemSMByID.MoodValues[1], mappedWeight);
			npc.NpcAttributeController.NpcExpectationController.TryAddSMWithType(NpcExpectationController.TYPE.HOSPITALROOMINFO, n.EXPID, n.NpcExpectationInfo.NpcExpectationHospitalRoomInfo.SMIDRoomBeautyLow, timeStamp, moodValue);
		}
		// When the wanted beds truncate to 0, the ratio is infinity or NaN, so no low-beds SM is
		// added. Example: 2 current against 4 wanted gives 0.5, below 1.0, so the SM is added.
		float bedsRatio = (float)currentBeds / (float)wantedbeds;
		if (bedsRatio < NpcExpectationManager.ROOMENTERTAINMENT_MIN_BORDER.y)
		{
			ItemSMTemporary itemSMByID = ItemDataBase.GetItemSMByID<ItemSMTemporary>(n.NpcExpectationInfo.NpcExpectationHospitalRoomInfo.SMIDRoomBedsLow);
			float mappedWeight = 1f - MathFunctions.Map0To1(bedsRatio, NpcExpectationManager.ROOMENTERTAINMENT_MIN_BORDER.x, NpcExpectationManager.ROOMENTERTAINMENT_MIN_BORDER.y);
			int moodValue = MathFunctions.MapIntsBy(itemSMByID.MoodValues[0], itemSMByID.MoodValues[1], mappedWeight);
			npc.NpcAttributeController.NpcExpectationController.TryAddSMWithType(NpcExpectationController.TYPE.HOSPITALROOMINFO, n.EXPID, n.NpcExpectationInfo.NpcExpectationHospitalRoomInfo.SMIDRoomBedsLow, timeStamp, moodValue);
		}
	}

	/// <summary>
	/// Counts the owner's hospital beds in the room behind the hospital board; 0 when there is no
	/// board or room.
	/// </summary>
	public static int GetCurrentHospitalBedsByRoom(int ownerID)
	{
		int result = 0;
		BuildComponentNoticeBoard noticeBoard = NpcExpectationManager.GetNoticeBoard(ownerID, BuildComponentNoticeBoard.DEFINE_TYPE.HOSPITAL_ROOM);
		if (noticeBoard != null && noticeBoard.ReferencedRoom != null)
		{
			result = Room.RoomTotalInfo.GetTotalHospitalBedsCountAIPlayer(noticeBoard.ReferencedRoom.TotalRoomInfo, ownerID);
		}
		return result;
	}

	/// <summary>
	/// Recomputes the eating expectation for each AIPlayer flagged IsPlayer.
	/// </summary>
	public static void RecheckAllExpectationsEatingRoomFromBuildRoomManager(long timeStamp)
	{
		foreach (KeyValuePair<int, AIPlayer> current in AIPlayerManager.AIPlayers)
		{
			if (current.Value.IsPlayer)
			{
				NpcExpectationManager.CalculateEatingRoomInfos(current.Value.OwnerID, timeStamp);
			}
		}
	}

	/// <summary>
	/// The met state is the same for every NPC of the owner. Example: 3 tables with 2 valid slots
	/// each give 6, which fails for 7 alive NPCs, so every NPC's eating entry is not met.
	/// </summary>
	private static void CalculateEatingRoomInfos(int ownerID, long timeStamp)
	{
		List<Npc> allAliveNpcsOfOwner = NpcManager.GetAllAliveNpcsOfOwner(ownerID);
		int count = allAliveNpcsOfOwner.Count;
		int validTableSlotsInAllRooms = NpcExpectationManager.GetValidTableSlotsInAllRooms(ownerID);
		foreach (Npc current in allAliveNpcsOfOwner)
		{
			NpcExpectationManager.ReCheckNpcExpectationsEatingRoom(current, validTableSlotsInAllRooms >= count, timeStamp);
		}
	}

	/// <summary>
	/// Only tables owned by ownerID that sit in a room which is neither outdoors nor connected
	/// outdoors contribute their valid slot count.
	/// </summary>
	private static int GetValidTableSlotsInAllRooms(int ownerID)
	{
		int validSlotsCount = 0;
		foreach (BuildComponentTable buildComponentTable in MainManager.BuildingManager.BuildComponentsTable)
		{
			if (buildComponentTable.NTIdentity.OwnerID == ownerID)
			{
				if (buildComponentTable.ReferencedRoom != null)
				{
					if (!buildComponentTable.ReferencedRoom.TotalRoomInfo.IsConnectedOutDoors && !buildComponentTable.ReferencedRoom.TotalRoomInfo.IsOutDoors)
					{
						validSlotsCount += buildComponentTable.TableSlotController.GetValidTableSlotCount();
					}
				}
			}
		}
		return validSlotsCount;
	}

	/// <summary>
	/// Acts on the first EATINGROOM entry only, clearing its SMs and adding the met or not-met list
	/// for the owner-wide result.
	/// </summary>
	private static void ReCheckNpcExpectationsEatingRoom(Npc npc, bool valid, long timeStamp)
	{
		if (npc == null)
		{
			return;
		}
		foreach (NpcExpectationInfoContainer npcExpectationInfoContainer in npc.NpcAttributeController.NpcExpectationInfos)
		{
			if (npcExpectationInfoContainer.NpcExpectationInfo.ExpectationType == NpcExpectationManager.EXPECTATION_TYPE.EATINGROOM)
			{
				npc.NpcAttributeController.NpcExpectationController.RemoveAllSMsOfType(NpcExpectationController.TYPE.EATINGROOM, npcExpectationInfoContainer.EXPID);
				if (!valid)
				{
					npcExpectationInfoContainer.IsMet = false;
					NpcExpectationManager.AddSMsFromList(npc, npcExpectationInfoContainer.NpcExpectationInfo.NpcExpectationGeneralInfo.SMIDsWhenNotMet, npcExpectationInfoContainer.EXPID, timeStamp, NpcExpectationController.TYPE.EATINGROOM, int.MinValue);
				}
				else
				{
					npcExpectationInfoContainer.IsMet = true;
					NpcExpectationManager.AddSMsFromList(npc, npcExpectationInfoContainer.NpcExpectationInfo.NpcExpectationGeneralInfo.SMIDsWhenMet, npcExpectationInfoContainer.EXPID, timeStamp, NpcExpectationController.TYPE.EATINGROOM, int.MinValue);
				}
				NpcExpectationManager.RECHECKALL(npc, timeStamp);
				break;
			}
		}
	}

	/// <summary>
	/// Evaluates every ROOMFURNITURE entry separately, since an NPC can hold several with different
	/// furniture types. RECHECKALL runs once after the loop.
	/// </summary>
	private static void ReCheckNpcExpectationsRoomFurniture(Npc npc, long timeStamp)
	{
		if (npc == null)
		{
			return;
		}
		foreach (NpcExpectationInfoContainer npcExpectationInfoContainer in npc.NpcAttributeController.NpcExpectationInfos)
		{
			if (npcExpectationInfoContainer.NpcExpectationInfo.ExpectationType == NpcExpectationManager.EXPECTATION_TYPE.ROOMFURNITURE)
			{
				npc.NpcAttributeController.NpcExpectationController.RemoveAllSMsOfType(NpcExpectationController.TYPE.ROOMFURNITURE, npcExpectationInfoContainer.EXPID);
				// Without a bed room the entry fails before CheckRoomFurniture is called, which
				// needs the bed room to exist.
				if (npc.NpcStatusController.BedNpcSlotLinked == null || npc.NpcStatusController.BedNpcSlotLinked.BuildComponent.ReferencedRoom == null)
				{
					npcExpectationInfoContainer.IsMet = false;
					NpcExpectationManager.AddSMsFromList(npc, npcExpectationInfoContainer.NpcExpectationInfo.NpcExpectationGeneralInfo.SMIDsWhenNotMet, npcExpectationInfoContainer.EXPID, timeStamp, NpcExpectationController.TYPE.ROOMFURNITURE, int.MinValue);
				}
				else if (!NpcExpectationManager.CheckRoomFurniture(npc, npcExpectationInfoContainer.FurnitureType, npcExpectationInfoContainer.ConstructionsCount))
				{
					npcExpectationInfoContainer.IsMet = false;
					NpcExpectationManager.AddSMsFromList(npc, npcExpectationInfoContainer.NpcExpectationInfo.NpcExpectationGeneralInfo.SMIDsWhenNotMet, npcExpectationInfoContainer.EXPID, timeStamp, NpcExpectationController.TYPE.ROOMFURNITURE, int.MinValue);
				}
				else
				{
					npcExpectationInfoContainer.IsMet = true;
					NpcExpectationManager.AddSMsFromList(npc, npcExpectationInfoContainer.NpcExpectationInfo.NpcExpectationGeneralInfo.SMIDsWhenMet, npcExpectationInfoContainer.EXPID, timeStamp, NpcExpectationController.TYPE.ROOMFURNITURE, int.MinValue);
				}
			}
		}
		NpcExpectationManager.RECHECKALL(npc, timeStamp);
	}

	/// <summary>
	/// Requires a linked bed slot with a room. It stops as soon as the count reaches requiredCount.
	/// The test follows the increment, so an empty component list returns false even for a required
	/// count of 0.
	/// </summary>
	private static bool CheckRoomFurniture(Npc npc, BuildingManager.FURNITURE_TYPE furnitureType, int requiredCount)
	{
		Room referencedRoom = npc.NpcStatusController.BedNpcSlotLinked.BuildComponent.ReferencedRoom;
		List<BuildComponent> buildComponents = Room.RoomTotalInfo.CreateFullBuildComponentListSL(referencedRoom.TotalRoomInfo);
		int furnitureCount = 0;
		foreach (BuildComponent buildComponent in buildComponents)
		{
			if (buildComponent.ItemBuildComponent.PSIBuildGeneral.FurnitureType == furnitureType)
			{
				furnitureCount++;
			}
			if (furnitureCount >= requiredCount)
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Like CheckRoomFurniture but counts every match, and returns 0 instead of failing when any
	/// part of the bed-room chain is null.
	/// </summary>
	public static int GetCurrentRoomFurnitureCount(Npc npc, BuildingManager.FURNITURE_TYPE furnitureType)
	{
		if (npc.NpcStatusController.BedNpcSlotLinked == null || npc.NpcStatusController.BedNpcSlotLinked.BuildComponent == null || npc.NpcStatusController.BedNpcSlotLinked.BuildComponent.ReferencedRoom == null)
		{
			return 0;
		}
		Room referencedRoom = npc.NpcStatusController.BedNpcSlotLinked.BuildComponent.ReferencedRoom;
		List<BuildComponent> buildComponents = Room.RoomTotalInfo.CreateFullBuildComponentListSL(referencedRoom.TotalRoomInfo);
		int furnitureCount = 0;
		foreach (BuildComponent buildComponent in buildComponents)
		{
			if (buildComponent.ItemBuildComponent.PSIBuildGeneral.FurnitureType == furnitureType)
			{
				furnitureCount++;
			}
		}
		return furnitureCount;
	}

	/// <summary>
	/// Only sets IsMet on the first ROOMSIZE0 entry and adds no SMs. It is met when the bed room's
	/// FloorsTotal is at least GetWantedRoomSize0.
	/// </summary>
	private static void ReCheckNpcExpectationsRoomSize(Npc npc, long timeStamp)
	{
		if (npc == null)
		{
			return;
		}
		foreach (NpcExpectationInfoContainer npcExpectationInfoContainer in npc.NpcAttributeController.NpcExpectationInfos)
		{
			if (npcExpectationInfoContainer.NpcExpectationInfo.ExpectationType == NpcExpectationManager.EXPECTATION_TYPE.ROOMSIZE0)
			{
				if (npc.NpcStatusController.BedNpcSlotLinked == null || npc.NpcStatusController.BedNpcSlotLinked.BuildComponent.ReferencedRoom == null)
				{
					npcExpectationInfoContainer.IsMet = false;
				}
				else
				{
					int wantedRoomSize = NpcExpectationManager.GetWantedRoomSize0(npcExpectationInfoContainer);
					if (wantedRoomSize <= npc.NpcStatusController.BedNpcSlotLinked.BuildComponent.ReferencedRoom.TotalRoomInfo.FloorsTotal)
					{
						npcExpectationInfoContainer.IsMet = true;
					}
					else
					{
						npcExpectationInfoContainer.IsMet = false;
					}
				}
				break;
			}
		}
		NpcExpectationManager.RECHECKALL(npc, timeStamp);
	}

	/// <summary>
	/// Only sets IsMet on the first ROOMBEAUTY0 entry and adds no SMs. It is met when the bed
	/// room's TotalBeatuyValue is at least GetWantedRoomBeauty0.
	/// </summary>
	private static void ReCheckNpcExpectationsRoomBeauty(Npc npc, long timeStamp)
	{
		if (npc == null)
		{
			return;
		}
		foreach (NpcExpectationInfoContainer npcExpectationInfoContainer in npc.NpcAttributeController.NpcExpectationInfos)
		{
			if (npcExpectationInfoContainer.NpcExpectationInfo.ExpectationType == NpcExpectationManager.EXPECTATION_TYPE.ROOMBEAUTY0)
			{
				if (npc.NpcStatusController.BedNpcSlotLinked == null || npc.NpcStatusController.BedNpcSlotLinked.BuildComponent.ReferencedRoom == null)
				{
					npcExpectationInfoContainer.IsMet = false;
				}
				else
				{
					float wantedRoomBeauty = NpcExpectationManager.GetWantedRoomBeauty0(npcExpectationInfoContainer);
					if (wantedRoomBeauty <= npc.NpcStatusController.BedNpcSlotLinked.BuildComponent.ReferencedRoom.TotalRoomInfo.TotalBeatuyValue)
					{
						npcExpectationInfoContainer.IsMet = true;
					}
					else
					{
						npcExpectationInfoContainer.IsMet = false;
					}
				}
				break;
			}
		}
		NpcExpectationManager.RECHECKALL(npc, timeStamp);
	}

	/// <summary>
	/// Definition 0's wanted size plus the trait adjustment from the entry's trait infos.
	/// </summary>
	public static int GetWantedRoomSizeOwnRoom(NpcExpectationInfoContainer n)
	{
		return NpcExpectationManager.NpcExpectationInfos[0].NpcExpectationRoomInfo.WantedSize + NpcTraitManager.GetRoomSizeInfluencedValue(n.npcTraitInfos);
	}

	public static float GetWantedRoomBeautyOwnRoom(NpcExpectationInfoContainer n)
	{
		return NpcExpectationManager.NpcExpectationInfos[0].NpcExpectationRoomInfo.WantedBeautyFactor + NpcTraitManager.GetRoomBeautyInfluencedValue(n.npcTraitInfos);
	}

	/// <summary>
	/// Stacks definitions 0 and 3 with the trait adjustment. Example: 8 plus 4 plus a trait value
	/// of 2 gives 14.
	/// </summary>
	public static int GetWantedRoomSize0(NpcExpectationInfoContainer n)
	{
		return NpcExpectationManager.NpcExpectationInfos[0].NpcExpectationRoomInfo.WantedSize + NpcExpectationManager.NpcExpectationInfos[3].NpcExpectationRoomInfo.WantedSize + NpcTraitManager.GetRoomSizeInfluencedValue(n.npcTraitInfos);
	}

	/// <summary>
	/// Stacks the beauty factors of definitions 0 and 4 with the trait adjustment.
	/// </summary>
	public static float GetWantedRoomBeauty0(NpcExpectationInfoContainer n)
	{
		return NpcExpectationManager.NpcExpectationInfos[0].NpcExpectationRoomInfo.WantedBeautyFactor + NpcExpectationManager.NpcExpectationInfos[4].NpcExpectationRoomInfo.WantedBeautyFactor + NpcTraitManager.GetRoomBeautyInfluencedValue(n.npcTraitInfos);
	}

	/// <summary>
	/// Adds each listed SM under the given type and EXPID. moodValue is forwarded unchanged; only
	/// the ratio-based paths pass a computed value.
	/// </summary>
	private static void AddSMsFromList(Npc npc, List<int> itemIds, int expID, long timeStamp, NpcExpectationController.TYPE type, int moodValue = -2147483648)
	{
		foreach (int itemID in itemIds)
		{
			npc.NpcAttributeController.NpcExpectationController.TryAddSMWithType(type, expID, itemID, timeStamp, moodValue);
		}
	}

	/// <summary>
	/// Single-ID form of the list overload above.
	/// </summary>
	private static void AddSMsFromList(Npc npc, int itemID, int expID, long timeStamp, NpcExpectationController.TYPE type, int moodValue = -2147483648)
	{
		npc.NpcAttributeController.NpcExpectationController.TryAddSMWithType(type, expID, itemID, timeStamp, moodValue);
	}

	/// <summary>
	/// Upper-cases the key with the invariant culture, so "ownroom" parses to OWNROOM. Any failure,
	/// including an unknown name or a null key, is caught and returns NULL.
	/// </summary>
	public static NpcExpectationManager.EXPECTATION_TYPE GetExpectationTypeByKey(string key)
	{
		try
		{
			return (NpcExpectationManager.EXPECTATION_TYPE)Enum.Parse(typeof(NpcExpectationManager.EXPECTATION_TYPE), key.ToUpperInvariant());
		}
		catch
		{
		}
		return NpcExpectationManager.EXPECTATION_TYPE.NULL;
	}

	/// <summary>
	/// replaceText, when given, replaces the definition's title. For furniture the placeholder gets
	/// the furniture type's name, and " (x3)" is appended when three constructions are required.
	/// </summary>
	public static string CreateNpcExpectionInfoTitle(NpcExpectationInfoContainer n, string replaceText = null)
	{
		string title = (replaceText == null) ? n.NpcExpectationInfo.Title : replaceText;
		if (n.NpcExpectationInfo.ExpectationType == NpcExpectationManager.EXPECTATION_TYPE.ROOMFURNITURE)
		{
			title = LanguageManager.ReplaceValues(title, new string[]
			{
				BuildingManager.GetNameOfFurnitureType(n.FurnitureType)
			});
			if (n.ConstructionsCount > 1)
			{
				title = title + " (x" + n.ConstructionsCount + ")";
			}
		}
		return title;
	}

	public static string CreateNpcExpectionInfoDescription(NpcExpectationInfoContainer n, string replaceText = null)
	{
		string description = (replaceText == null) ? n.NpcExpectationInfo.Description : replaceText;
		// For the own-room, size and beauty types, a colored note naming only the first
		// influencing trait is appended on a new line.
		if (n.NpcExpectationInfo.ExpectationType == NpcExpectationManager.EXPECTATION_TYPE.OWNROOM || n.NpcExpectationInfo.ExpectationType == NpcExpectationManager.EXPECTATION_TYPE.ROOMSIZE0 || n.NpcExpectationInfo.ExpectationType == NpcExpectationManager.EXPECTATION_TYPE.ROOMBEAUTY0)
		{
			List<NpcTraitInfo> influencingTraits = NpcTraitManager.IsRoomInfluencedByTrait(n.npcTraitInfos);
			if (influencingTraits.Count != 0)
			{
				string colorHex = ColorUtility.ToHtmlStringRGBA(MainManager.Constants.COLOR_KEY_TEXT);
				description = string.Concat(new string[]
				{
					description,
					"\n<color=#",
					colorHex,
					">[",
					LanguageManager.GetEntryAndReplaceValues("ui_ingame_expectationinfo_influenced_trait", new string[]
					{
						"'" + influencingTraits[0].Title + "']</color>"
					})
				});
			}
		}
		if (n.NpcExpectationInfo.ExpectationType == NpcExpectationManager.EXPECTATION_TYPE.ROOMFURNITURE)
		{
			description = LanguageManager.ReplaceValues(description, new string[]
			{
				BuildingManager.GetNameOfFurnitureType(n.FurnitureType)
			});
			if (n.ConstructionsCount > 1)
			{
				description = description + " (x" + n.ConstructionsCount + ")";
			}
		}
		// Hospital descriptions get the fixed text "40%" as their placeholder value.
		if (n.NpcExpectationInfo.ExpectationType == NpcExpectationManager.EXPECTATION_TYPE.HOSPITALROOM)
		{
			description = LanguageManager.ReplaceValues(description, new string[]
			{
				"40%"
			});
		}
		return description;
	}

	/// <summary>
	/// Fills the points text with values in placeholder order, which must match the localized
	/// string. For example, the own-room text takes size then beauty. Beauty is formatted with
	/// "0.#", so 3.0 shows as "3" and 2.5 as "2.5".
	/// </summary>
	public static string CreateNpcExpectionInfoPoints(string text, NpcExpectationInfoContainer n)
	{
		if (n.NpcExpectationInfo.ExpectationType == NpcExpectationManager.EXPECTATION_TYPE.OWNROOM)
		{
			string wantedSize = NpcExpectationManager.GetWantedRoomSizeOwnRoom(n) + "m²";
			string wantedBeauty = NpcExpectationManager.GetWantedRoomBeautyOwnRoom(n).ToString("0.#");
			bool isSizeInfluenced = NpcTraitManager.IsRoomSizeInfluencedByTrait(n.npcTraitInfos).Count != 0;
			bool isBeautyInfluenced = NpcTraitManager.IsRoomBeautyInfluencedByTrait(n.npcTraitInfos).Count != 0;
			// A value affected by a trait is wrapped in the key-text color tag so it stands out.
			if (isSizeInfluenced)
			{
				string colorHex = ColorUtility.ToHtmlStringRGBA(MainManager.Constants.COLOR_KEY_TEXT);
				wantedSize = "<color=#" + colorHex + ">" + wantedSize + "</color>";
			}
			if (isBeautyInfluenced)
			{
				string colorHex = ColorUtility.ToHtmlStringRGBA(MainManager.Constants.COLOR_KEY_TEXT);
				wantedBeauty = "<color=#" + colorHex + ">" + wantedBeauty + "</color>";
			}
			text = LanguageManager.ReplaceValues(text, new string[]
			{
				wantedSize,
				wantedBeauty
			});
		}
		else if (n.NpcExpectationInfo.ExpectationType == NpcExpectationManager.EXPECTATION_TYPE.ROOMSIZE0)
		{
			string wantedSize = NpcExpectationManager.GetWantedRoomSize0(n) + "m²";
			if (NpcTraitManager.IsRoomSizeInfluencedByTrait(n.npcTraitInfos).Count != 0)
			{
				string colorHex = ColorUtility.ToHtmlStringRGBA(MainManager.Constants.COLOR_KEY_TEXT);
				wantedSize = "<color=#" + colorHex + ">" + wantedSize + "</color>";
			}
			text = LanguageManager.ReplaceValues(text, new string[]
			{
				wantedSize
			});
		}
		else if (n.NpcExpectationInfo.ExpectationType == NpcExpectationManager.EXPECTATION_TYPE.ROOMBEAUTY0)
		{
			string wantedBeauty = NpcExpectationManager.GetWantedRoomBeauty0(n).ToString("0.#");
			if (NpcTraitManager.IsRoomBeautyInfluencedByTrait(n.npcTraitInfos).Count != 0)
			{
				string colorHex = ColorUtility.ToHtmlStringRGBA(MainManager.Constants.COLOR_KEY_TEXT);
				wantedBeauty = "<color=#" + colorHex + ">" + wantedBeauty + "</color>";
			}
			text = LanguageManager.ReplaceValues(text, new string[]
			{
				wantedBeauty
			});
		}
		else if (n.NpcExpectationInfo.ExpectationType == NpcExpectationManager.EXPECTATION_TYPE.ROOMFURNITURE)
		{
			text = LanguageManager.ReplaceValues(text, new string[]
			{
				BuildingManager.GetNameOfFurnitureType(n.FurnitureType)
			});
			if (n.ConstructionsCount > 1)
			{
				text = text + " (x" + n.ConstructionsCount + ")";
			}
		}
		else if (n.NpcExpectationInfo.ExpectationType == NpcExpectationManager.EXPECTATION_TYPE.COMMUNITYROOM)
		{
			// The community room shows the definition's raw values, not the per-owner totals used
			// in the checks. Entertainment is shown per NPC with a "+" prefix.
			string wantedSize = n.NpcExpectationInfo.NpcExpectationCommunityRoomInfo.WantedSize + "m²";
			string wantedBeauty = n.NpcExpectationInfo.NpcExpectationCommunityRoomInfo.WantedBeautyFactor.ToString("0.#");
			string wantedEntertainment = "+" + n.NpcExpectationInfo.NpcExpectationCommunityRoomInfo.WantedEntertainmentValuePerColonist.ToString("0.#");
			text = LanguageManager.ReplaceValues(text, new string[]
			{
				wantedSize,
				wantedBeauty,
				wantedEntertainment
			});
		}
		else if (n.NpcExpectationInfo.ExpectationType == NpcExpectationManager.EXPECTATION_TYPE.COMMUNITYROOMITEMS)
		{
			string minDifferentConstructions = n.NpcExpectationInfo.NpcExpectationCommunityRoomInfo.MinDifferentConstruction.ToString();
			text = LanguageManager.ReplaceValues(text, new string[]
			{
				minDifferentConstructions
			});
		}
		else if (n.NpcExpectationInfo.ExpectationType == NpcExpectationManager.EXPECTATION_TYPE.HOSPITALROOM)
		{
			// The hospital text gets the definition's wanted size and the fixed "40%".
			string wantedSize = n.NpcExpectationInfo.NpcExpectationHospitalRoomInfo.WantedSize + "m²";
			text = LanguageManager.ReplaceValues(text, new string[]
			{
				wantedSize,
				"40%"
			});
		}
		return text;
	}
}
