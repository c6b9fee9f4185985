/*
 * Holds static registries of AI NPC group and AI animal creation settings, each keyed by its own
 * KeyThis and filled through the LoadFromItemLoader overloads. Lookups come in two styles: the NPC
 * group info getters log the lookup and fall back to a "default" entry on a miss, while the
 * container getters return null. CHECK_ALL_STUFF_AFTER_LOAD is meant to run once loading is done,
 * to check that interaction and spawn entries are consistent. The reward methods share the static
 * itemUnitsToSpawn list and the static TChance state. They rebuild both for each player, so
 * neither can be shared across overlapping calls.
 */
using System.Collections.Generic;
using UnityEngine;

public static class AINpcCreateManager
{
	/// <summary>
	/// Every registry below maps KeyThis to the loaded object. A key can be registered only once,
	/// because Dictionary.Add throws ArgumentException on a duplicate key.
	/// </summary>
	public static Dictionary<string, AINpcGroupCreateInfoContainer> AINpcGroupCreateInfoContainers = new Dictionary<string, AINpcGroupCreateInfoContainer>();

	public static Dictionary<string, AINpcGroupSpawnInfo> AINpcGroupSpawnInfos = new Dictionary<string, AINpcGroupSpawnInfo>();

	public static Dictionary<string, AINpcGroupAnimalSpawnInfo> AINpcGroupAnimalSpawnInfos = new Dictionary<string, AINpcGroupAnimalSpawnInfo>();

	public static Dictionary<string, AINpcGroupBehaviorInfo> AINpcGroupBehaviorInfos = new Dictionary<string, AINpcGroupBehaviorInfo>();

	public static Dictionary<string, AINpcGroupAppearanceInfo> AINpcGroupAppearanceInfos = new Dictionary<string, AINpcGroupAppearanceInfo>();

	public static Dictionary<string, AINpcGroupInteractionInfo> AINpcGroupInteractionInfos = new Dictionary<string, AINpcGroupInteractionInfo>();

	public static Dictionary<string, AINpcCreateScheduleInfo> AINpcCreateScheduleInfos = new Dictionary<string, AINpcCreateScheduleInfo>();

	public static Dictionary<string, AINpcGroupQuestCreateInfoContainer> AINpcGroupQuestCreateInfos = new Dictionary<string, AINpcGroupQuestCreateInfoContainer>();

	public static Dictionary<string, AINpcCreateEquipInfo> AINpcCreateEquipInfos = new Dictionary<string, AINpcCreateEquipInfo>();

	public static Dictionary<string, AINpcGroupAttackInfo> AINpcGroupAttackInfos = new Dictionary<string, AINpcGroupAttackInfo>();

	public static Dictionary<string, AINpcCreateSupplyBagInfo> AINpcCreateSupplyBagInfos = new Dictionary<string, AINpcCreateSupplyBagInfo>();

	public static Dictionary<string, AINpcCreateClothesInfo> AINpcCreateClothesInfos = new Dictionary<string, AINpcCreateClothesInfo>();

	public static Dictionary<string, AIAnimalDefendCreateInfoContainer> AIAnimalDefendCreateInfoContainers = new Dictionary<string, AIAnimalDefendCreateInfoContainer>();

	public static Dictionary<string, AIAnimalAttackCreateInfoContainer> AIAnimalAttackCreateInfoContainers = new Dictionary<string, AIAnimalAttackCreateInfoContainer>();

	public static Dictionary<string, AIAnimalCarrionCreateInfoContainer> AIAnimalCarrionCreateInfoContainers = new Dictionary<string, AIAnimalCarrionCreateInfoContainer>();

	public static Dictionary<string, AIAnimalGroupCreateInfoContainer> AIAnimalGroupCreateInfoContainers = new Dictionary<string, AIAnimalGroupCreateInfoContainer>();

	public static Dictionary<string, AIAnimalQuestCreateInfoContainer> AIAnimalQuestCreateInfoContainers = new Dictionary<string, AIAnimalQuestCreateInfoContainer>();

	public static Dictionary<string, AIAnimalNestCreateInfoContainer> AIAnimalNestCreateInfoContainers = new Dictionary<string, AIAnimalNestCreateInfoContainer>();

	/// <summary>
	/// Scratch list reused by the reward methods and read by CheckItemValidAsReward. It holds only
	/// the current player's pending items, so it is cleared before each player.
	/// </summary>
	private static List<ItemUnitResource> itemUnitsToSpawn = new List<ItemUnitResource>();

	/// <summary>
	/// Throws on the first inconsistency found, so a bad entry stops loading instead of surfacing
	/// later at spawn time.
	/// </summary>
	public static void CHECK_ALL_STUFF_AFTER_LOAD()
	{
		foreach (KeyValuePair<string, AINpcGroupCreateInfoContainer> containerPair in AINpcGroupCreateInfoContainers)
		{
			foreach (AINpcGroupCreateInfo createInfo in containerPair.Value.AINpcGroupCreateInfos)
			{
				AINpcGroupInteractionInfo interactionInfo = GetAINpcGroupInteractionInfo(createInfo.AINpcGroupInteractionInfoKS);
				// The lookup already falls back to "default", so a key written literally as "null"
				// has to be rejected by a separate string comparison.
				if (interactionInfo == null || createInfo.AINpcGroupInteractionInfoKS.KeyInfo == "null")
				{
					throw new System.Exception("InteractInfo null - " + containerPair.Value.KeyThis);
				}
				foreach (AINpcGroupInteractionInfo.AINpcGroupTraderInfo traderInfo in interactionInfo.AINpcGroupTraderInfos)
				{
					AITradeDirect.AITradeDirectInfo tradeDirectInfo = AITradeManager.GetAITradeDirectInfo(traderInfo.TradeKey);
					// A missing trade key is only logged as FALSE and does not stop the check.
					Log.Writeln("TradeKey! " + traderInfo.TradeKey + " - found: " + (tradeDirectInfo != null).ToString().ToUpper());
				}
				Log.Writeln("InteractInfoChecked! " + containerPair.Value.KeyThis + " | " + createInfo.AITechKey + " | " + interactionInfo.KeyThis);
			}
		}
		foreach (KeyValuePair<string, AINpcGroupSpawnInfo> spawnInfoPair in AINpcGroupSpawnInfos)
		{
			int count = spawnInfoPair.Value.TV_AIPlayerNpcCount.Count;
			// The three TV_ lists are read in parallel, so they must have equal lengths. For
			// example, counts of 3, 3 and 2 throw.
			if (count != spawnInfoPair.Value.TV_TradersCount.Count || count != spawnInfoPair.Value.TV_MembersCount.Count)
			{
				throw new System.Exception("AINpcGroupSpawnInfo wrong tv counts - " + spawnInfoPair.Value.KeyThis);
			}
		}
	}

	/// <summary>
	/// The same Add rule applies to every overload below: loading two objects with the same KeyThis
	/// throws.
	/// </summary>
	public static void LoadFromItemLoader(AINpcGroupCreateInfoContainer info)
	{
		AINpcGroupCreateInfoContainers.Add(info.KeyThis, info);
	}

	/// <summary>
	/// Returns null on a miss, with no "default" fallback and no log.
	/// </summary>
	public static AINpcGroupCreateInfoContainer GetAINpcGroupCreateInfoContainerByKey(string key)
	{
		if (AINpcGroupCreateInfoContainers.ContainsKey(key))
		{
			return AINpcGroupCreateInfoContainers[key];
		}
		return null;
	}

	/// <summary>
	/// Starts from entry 0 as the fallback, whether or not its tech key is valid. It then keeps the
	/// last later entry whose tech key is valid for the owner. With entries [A, B, C] where B and C
	/// are valid, the result is C. If only A exists, or none of B and C are valid, the result is A.
	/// An empty list throws ArgumentOutOfRangeException.
	/// </summary>
	public static AINpcGroupCreateInfo TryGetAINpcGroupCreateInfo(AINpcGroupCreateInfoContainer container, int ownerID)
	{
		AINpcGroupCreateInfo result = container.AINpcGroupCreateInfos[0];
		for (int i = 1; i < container.AINpcGroupCreateInfos.Count; i++)
		{
			if (AIPlayerManager.IsAITechKeyValid(ownerID, container.AINpcGroupCreateInfos[i].AITechKey))
			{
				result = container.AINpcGroupCreateInfos[i];
			}
		}
		return result;
	}

	/// <summary>
	/// The index is not checked here, so the list's own range check applies.
	/// </summary>
	public static AINpcGroupCreateInfo TryGetAINpcGroupCreateInfoAt(AINpcGroupCreateInfoContainer container, int index)
	{
		return container.AINpcGroupCreateInfos[index];
	}

	public static void LoadFromItemLoader(AINpcGroupSpawnInfo info)
	{
		AINpcGroupSpawnInfos.Add(info.KeyThis, info);
	}

	public static AINpcGroupSpawnInfo GetAINpcGroupSpawnInfo(AINpcGroupSpawnInfoKS ks)
	{
		return GetAINpcGroupSpawnInfo(ks.KeyInfo);
	}

	/// <summary>
	/// On a miss this logs an error and returns the "default" entry. A registry without "default"
	/// then throws KeyNotFoundException. The getters for animal spawn, behavior, appearance,
	/// interaction, schedule, equip, attack, supply bag and clothes follow the same pattern.
	/// </summary>
	public static AINpcGroupSpawnInfo GetAINpcGroupSpawnInfo(string key)
	{
		if (AINpcGroupSpawnInfos.ContainsKey(key))
		{
			Log.Writeln("KS AINpcGrouSpawnInfo taken: " + key);
			return AINpcGroupSpawnInfos[key];
		}
		Log.Writeln(Log.ERROR, "KS AINpcGroupSpawnInfo NOT found: " + key);
		return AINpcGroupSpawnInfos["default"];
	}

	public static void LoadFromItemLoader(AINpcGroupAnimalSpawnInfo info)
	{
		AINpcGroupAnimalSpawnInfos.Add(info.KeyThis, info);
	}

	public static AINpcGroupAnimalSpawnInfo GetAINpcGroupAnimalSpawnInfo(AINpcGroupAnimalSpawnInfoKS ks)
	{
		return GetAINpcGroupAnimalSpawnInfo(ks.KeyInfo);
	}

	public static AINpcGroupAnimalSpawnInfo GetAINpcGroupAnimalSpawnInfo(string key)
	{
		if (AINpcGroupAnimalSpawnInfos.ContainsKey(key))
		{
			Log.Writeln("KS AINpcAnimalGrouSpawnInfo taken: " + key);
			return AINpcGroupAnimalSpawnInfos[key];
		}
		Log.Writeln(Log.ERROR, "KS AINpcAnimalGroupSpawnInfo NOT found: " + key);
		return AINpcGroupAnimalSpawnInfos["default"];
	}

	public static void LoadFromItemLoader(AINpcGroupBehaviorInfo info)
	{
		AINpcGroupBehaviorInfos.Add(info.KeyThis, info);
	}

	/// <summary>
	/// Returns null when the npc, its AIController or its group create info is null. Otherwise it
	/// resolves through the behavior key, with the usual "default" fallback.
	/// </summary>
	public static AINpcGroupBehaviorInfo GetAINpcGroupBehaviorInfoOfNpc(Npc npc)
	{
		if (npc == null || npc.AIController == null)
		{
			return null;
		}
		AINpcGroupCreateInfo groupCreateInfo = npc.AIController.GetAIGroupCreateInfo();
		if (groupCreateInfo == null)
		{
			return null;
		}
		return GetAINpcGroupBehaviorInfo(groupCreateInfo.AINpcGroupBehaviorInfoKS.KeyInfo);
	}

	public static AINpcGroupBehaviorInfo GetAINpcGroupBehaviorInfo(AINpcGroupBehaviorInfoKS ks)
	{
		return GetAINpcGroupBehaviorInfo(ks.KeyInfo);
	}

	public static AINpcGroupBehaviorInfo GetAINpcGroupBehaviorInfo(string key)
	{
		if (AINpcGroupBehaviorInfos.ContainsKey(key))
		{
			Log.Writeln("KS GroupBehaviorInfo taken: " + key);
			return AINpcGroupBehaviorInfos[key];
		}
		Log.Writeln(Log.ERROR, "KS GroupBehaviorInfo NOT found: " + key);
		return AINpcGroupBehaviorInfos["default"];
	}

	public static void LoadFromItemLoader(AINpcGroupAppearanceInfo info)
	{
		AINpcGroupAppearanceInfos.Add(info.KeyThis, info);
	}

	public static AINpcGroupAppearanceInfo GetAINpcGroupAppearanceInfo(AINpcGroupAppearanceInfoKS ks)
	{
		return GetAINpcGroupAppearanceInfo(ks.KeyInfo);
	}

	public static AINpcGroupAppearanceInfo GetAINpcGroupAppearanceInfo(string key)
	{
		if (AINpcGroupAppearanceInfos.ContainsKey(key))
		{
			Log.Writeln("KS GroupAppearanceInfo taken: " + key);
			return AINpcGroupAppearanceInfos[key];
		}
		Log.Writeln(Log.ERROR, "KS GroupAppearanceInfo NOT found: " + key);
		return AINpcGroupAppearanceInfos["default"];
	}

	public static void LoadFromItemLoader(AINpcGroupInteractionInfo info)
	{
		AINpcGroupInteractionInfos.Add(info.KeyThis, info);
	}

	public static AINpcGroupInteractionInfo GetAINpcGroupInteractionInfo(AINpcGroupInteractionInfoKS ks)
	{
		return GetAINpcGroupInteractionInfo(ks.KeyInfo);
	}

	public static AINpcGroupInteractionInfo GetAINpcGroupInteractionInfo(string key)
	{
		if (AINpcGroupInteractionInfos.ContainsKey(key))
		{
			Log.Writeln("KS AINpcGroupInteractionInfo taken: " + key);
			return AINpcGroupInteractionInfos[key];
		}
		Log.Writeln(Log.ERROR, "KS AINpcGroupInteractionInfo NOT found: " + key);
		return AINpcGroupInteractionInfos["default"];
	}

	public static void LoadFromItemLoader(AINpcCreateScheduleInfo info)
	{
		AINpcCreateScheduleInfos.Add(info.KeyThis, info);
	}

	public static AINpcCreateScheduleInfo GetAINpcCreateScheduleInfo(AINpcCreateScheduleInfoKS ks)
	{
		return GetAINpcCreateScheduleInfo(ks.KeyInfo);
	}

	public static AINpcCreateScheduleInfo GetAINpcCreateScheduleInfo(string key)
	{
		if (AINpcCreateScheduleInfos.ContainsKey(key))
		{
			Log.Writeln("KS AINpcGroupInteractionInfo taken: " + key);
			return AINpcCreateScheduleInfos[key];
		}
		Log.Writeln(Log.ERROR, "KS AINpcGroupInteractionInfo NOT found: " + key);
		return AINpcCreateScheduleInfos["default"];
	}

	/// <summary>
	/// Lets callers test for a schedule key without triggering the error log and the "default"
	/// fallback of GetAINpcCreateScheduleInfo.
	/// </summary>
	public static bool CheckIfAINpcScheduleInfoExists(string key)
	{
		return AINpcCreateScheduleInfos.ContainsKey(key);
	}

	public static void LoadFromItemLoader(AINpcGroupQuestCreateInfoContainer container)
	{
		AINpcGroupQuestCreateInfos.Add(container.KeyThis, container);
	}

	public static AINpcGroupQuestCreateInfoContainer GetAINpcGroupQuestCreateInfo(AINpcGroupQuestCreateInfoKS ks)
	{
		return GetAINpcGroupQuestCreateInfo(ks.KeyInfo);
	}

	public static AINpcGroupQuestCreateInfoContainer GetAINpcGroupQuestCreateInfo(string key)
	{
		// Unlike the other info getters, this accepts a null key and returns null on a miss
		// instead of a default entry.
		if (key != null && AINpcGroupQuestCreateInfos.ContainsKey(key))
		{
			Log.Writeln("KS AINpcGroupInteractionInfo taken: " + key);
			return AINpcGroupQuestCreateInfos[key];
		}
		return null;
	}

	public static void LoadFromItemLoader(AINpcCreateEquipInfo info)
	{
		AINpcCreateEquipInfos.Add(info.KeyThis, info);
	}

	public static AINpcCreateEquipInfo GetAINpcCreateEquipInfo(AINpcCreateEquipInfoKS ks)
	{
		return GetAINpcCreateEquipInfo(ks.KeyInfo);
	}

	public static AINpcCreateEquipInfo GetAINpcCreateEquipInfo(string key)
	{
		if (AINpcCreateEquipInfos.ContainsKey(key))
		{
			Log.Writeln("KS EquipInfo taken: " + key);
			return AINpcCreateEquipInfos[key];
		}
		Log.Writeln(Log.ERROR, "KS EquipInfo NOT found: " + key);
		return AINpcCreateEquipInfos["default"];
	}

	public static void LoadFromItemLoader(AINpcGroupAttackInfo info)
	{
		AINpcGroupAttackInfos.Add(info.KeyThis, info);
	}

	public static AINpcGroupAttackInfo GetAINpcGroupAttackInfo(AINpcGroupAttackInfoKS ks)
	{
		return GetAINpcGroupAttackInfo(ks.KeyInfo);
	}

	public static AINpcGroupAttackInfo GetAINpcGroupAttackInfo(string key)
	{
		if (AINpcGroupAttackInfos.ContainsKey(key))
		{
			Log.Writeln("KS AttackInfo taken: " + key);
			return AINpcGroupAttackInfos[key];
		}
		Log.Writeln(Log.ERROR, "KS AttackInfo NOT found: " + key);
		return AINpcGroupAttackInfos["default"];
	}

	public static void LoadFromItemLoader(AINpcCreateSupplyBagInfo info)
	{
		AINpcCreateSupplyBagInfos.Add(info.KeyThis, info);
	}

	public static AINpcCreateSupplyBagInfo GetAINpcCreateSupplyBagInfo(AINpcCreateSupplyBagInfoKS ks)
	{
		return GetAINpcCreateSupplyBagInfo(ks.KeyInfo);
	}

	public static AINpcCreateSupplyBagInfo GetAINpcCreateSupplyBagInfo(string key)
	{
		if (AINpcCreateSupplyBagInfos.ContainsKey(key))
		{
			Log.Writeln("KS SupplyInfo taken: " + key);
			return AINpcCreateSupplyBagInfos[key];
		}
		Log.Writeln(Log.ERROR, "KS SupplyInfo NOT found: " + key);
		return AINpcCreateSupplyBagInfos["default"];
	}

	public static void LoadFromItemLoader(AINpcCreateClothesInfo info)
	{
		AINpcCreateClothesInfos.Add(info.KeyThis, info);
	}

	public static AINpcCreateClothesInfo GetAINpcCreateClothesInfo(AINpcCreateClothesInfoKS ks)
	{
		return GetAINpcCreateClothesInfo(ks.KeyInfo);
	}

	public static AINpcCreateClothesInfo GetAINpcCreateClothesInfo(string key)
	{
		if (AINpcCreateClothesInfos.ContainsKey(key))
		{
			Log.Writeln("KS ClothesInfo taken: " + key);
			return AINpcCreateClothesInfos[key];
		}
		Log.Writeln(Log.ERROR, "KS ClothesInfo NOT found: " + key);
		return AINpcCreateClothesInfos["default"];
	}

	public static void LoadFromItemLoader(AIAnimalDefendCreateInfoContainer info)
	{
		AIAnimalDefendCreateInfoContainers.Add(info.KeyThis, info);
	}

	public static AIAnimalDefendCreateInfoContainer GetAIAnimalDefendCreateInfoContainerByKey(string key)
	{
		if (AIAnimalDefendCreateInfoContainers.ContainsKey(key))
		{
			return AIAnimalDefendCreateInfoContainers[key];
		}
		return null;
	}

	public static void LoadFromItemLoader(AIAnimalAttackCreateInfoContainer info)
	{
		AIAnimalAttackCreateInfoContainers.Add(info.KeyThis, info);
	}

	public static AIAnimalAttackCreateInfoContainer GetAIAnimalAttackdCreateInfoContainerByKey(string key)
	{
		if (AIAnimalAttackCreateInfoContainers.ContainsKey(key))
		{
			return AIAnimalAttackCreateInfoContainers[key];
		}
		return null;
	}

	public static void LoadFromItemLoader(AIAnimalCarrionCreateInfoContainer info)
	{
		AIAnimalCarrionCreateInfoContainers.Add(info.KeyThis, info);
	}

	public static AIAnimalCarrionCreateInfoContainer GetAIAnimalCarrionCreateInfoContainerByKey(string key)
	{
		if (AIAnimalCarrionCreateInfoContainers.ContainsKey(key))
		{
			return AIAnimalCarrionCreateInfoContainers[key];
		}
		return null;
	}

	public static void LoadFromItemLoader(AIAnimalGroupCreateInfoContainer info)
	{
		AIAnimalGroupCreateInfoContainers.Add(info.KeyThis, info);
	}

	public static AIAnimalGroupCreateInfoContainer GetAIAnimalGroupCreateInfoContainerByKey(string key)
	{
		if (AIAnimalGroupCreateInfoContainers.ContainsKey(key))
		{
			return AIAnimalGroupCreateInfoContainers[key];
		}
		return null;
	}

	public static void LoadFromItemLoader(AIAnimalQuestCreateInfoContainer info)
	{
		AIAnimalQuestCreateInfoContainers.Add(info.KeyThis, info);
	}

	public static AIAnimalQuestCreateInfoContainer GetAIAnimalQuestCreateInfoContainerByKey(string key)
	{
		if (AIAnimalQuestCreateInfoContainers.ContainsKey(key))
		{
			return AIAnimalQuestCreateInfoContainers[key];
		}
		return null;
	}

	public static void LoadFromItemLoader(AIAnimalNestCreateInfoContainer info)
	{
		AIAnimalNestCreateInfoContainers.Add(info.KeyThis, info);
	}

	public static AIAnimalNestCreateInfoContainer GetAIAnimalNestCreateInfoContainerByKey(string key)
	{
		if (AIAnimalNestCreateInfoContainers.ContainsKey(key))
		{
			return AIAnimalNestCreateInfoContainers[key];
		}
		return null;
	}

	/// <summary>
	/// Logs the unit slot distribution of every tech variant in the named nest container. An
	/// unknown name throws KeyNotFoundException from the indexer.
	/// </summary>
	public static void PrintNestCreateInfos(string name)
	{
		Log.Writeln("--------------------- UNIT SLOT INFOS ---------------------");
		foreach (AIAnimalNestCreateInfo nestCreateInfo in AIAnimalNestCreateInfoContainers[name].AINpcGroupCreateInfos)
		{
			Log.Writeln("-- " + nestCreateInfo.AITechKey + " --");
			// Each entry of DR_ANIMALNESTS_UNITS_PROBABILITY gives one printed table. The slot
			// probabilities are adjusted through GetDMProbability, with that entry passed as the
			// difficulty value.
			for (int i = 0; i < AIDifficultyManager.DR_ANIMALNESTS_UNITS_PROBABILITY.Length; i++)
			{
				TChance.Clear();
				foreach (AIAnimalNestUnitSlot unitSlot in nestCreateInfo.AIAnimalNestUnitSlots)
				{
					TChance.AddTProbability(unitSlot, AIDifficultyManager.GetDMProbability(unitSlot.Probability, unitSlot.ProbabilityDMU, unitSlot.ProbabilityDMD, AIDifficultyManager.DR_ANIMALNESTS_UNITS_PROBABILITY[i]));
				}
				TChance.Calculate();
				TChance.PrintResults();
			}
		}
	}

	public static void PrintNestRewardInfos(string name)
	{
		Log.Writeln("---------------------  REWARD INFOS ---------------------");
		// ItemIDs, ItemProbabilites and ItemCounts are read as parallel lists indexed the same
		// way.
		foreach (AIAnimalNestCreateInfo nestCreateInfo in AIAnimalNestCreateInfoContainers[name].AINpcGroupCreateInfos)
		{
			Log.Writeln("-- " + nestCreateInfo.AITechKey + " --");
			TChance.Clear();
			for (int i = 0; i < nestCreateInfo.AIAnimalNestRewardInfo.ItemIDs.Count; i++)
			{
				// The list index is stored as the chance member's object, so it can be cast back
				// to an int when reading the calculated results.
				TChance.AddTProbability(i, nestCreateInfo.AIAnimalNestRewardInfo.ItemProbabilites[i]);
			}
			TChance.Calculate();
			List<TChance.TChanceMember> chanceMembers = TChance.GetChanceMembers();
			foreach (TChance.TChanceMember member in chanceMembers)
			{
				int itemIndex = (int)member.ReferencedObject;
				Log.Writeln(ItemDataBase.GetItemByID<ItemResource>(nestCreateInfo.AIAnimalNestRewardInfo.ItemIDs[itemIndex]).PSIItem.Title + " | " + nestCreateInfo.AIAnimalNestRewardInfo.ItemCounts[itemIndex] + " | " + member.TPReal);
			}
		}
	}

	/// <summary>
	/// Returns the last variant whose tech key is valid for the player. Unlike
	/// TryGetAINpcGroupCreateInfo, it returns null when no variant is valid instead of falling back
	/// to the first one.
	/// </summary>
	public static AINpcGroupQuestCreateInfo TryGetAIQuestCreateInfoByPlayer(string key, int aiPlayerID)
	{
		AINpcGroupQuestCreateInfoContainer container = GetAINpcGroupQuestCreateInfo(key);
		if (container == null)
		{
			return null;
		}
		AINpcGroupQuestCreateInfo result = null;
		foreach (AINpcGroupQuestCreateInfo questCreateInfo in container.AINpcGroupQuestCreateInfos)
		{
			if (AIPlayerManager.IsAITechKeyValid(aiPlayerID, questCreateInfo.AITechKey))
			{
				result = questCreateInfo;
			}
		}
		if (result != null)
		{
			Log.Writeln("KS AIQuestInfo tech taken: " + result.AITechKey);
		}
		return result;
	}

	/// <summary>
	/// Computes and spawns a separate random reward for each human player who damaged the nest,
	/// owned by that player.
	/// </summary>
	public static void CalculateAndSpawnAIAnimalNestReward(AIAnimalNestRewardInfo aiInfo, BuildComponent b)
	{
		// Reward rolls and spawning happen only on the server, so clients return without doing
		// anything.
		if (!NTSettings.IsServer())
		{
			return;
		}
		itemUnitsToSpawn.Clear();
		float totalDamage = 0f;
		// Only entries whose AIPlayer.IsPlayer is true count toward the total, so damage from
		// non-player AIPlayers does not dilute the shares.
		foreach (BCRAIPlayerDamageInfo.AIPlayerDamageInfo damageInfo in b.BCR.BCRAIPlayerDamageInfo.AIPlayerDamageInfos)
		{
			if (damageInfo.AIPlayer.IsPlayer)
			{
				totalDamage += damageInfo.Damage;
			}
		}
		foreach (BCRAIPlayerDamageInfo.AIPlayerDamageInfo playerDamageInfo in b.BCR.BCRAIPlayerDamageInfo.AIPlayerDamageInfos)
		{
			if (!playerDamageInfo.AIPlayer.IsPlayer)
			{
				continue;
			}
			itemUnitsToSpawn.Clear();
			float damageShare = playerDamageInfo.Damage / totalDamage;
			int playersCount = AIPlayerManager.GetAIPlayerPlayersCount();
			// A player whose share is below half of an even split gets 60% rewards. With 4 players
			// the threshold is 1/4/2 = 0.125, so a 10% share gives a 0.6 multiplier and a 20%
			// share gives 1.
			float rewardMultiplier = ((damageShare < 1f / playersCount / 2f) ? 0.6f : 1f);
			// Currency is added only when CurrencyCount has exactly two entries, which are used as
			// the range bounds.
			if (aiInfo.CurrencyCount.Count == 2)
			{
				ItemResource currencyItem = ItemDataBase.GetItemByID<ItemResource>(Settings.ITEMID_CURRENCY);
				int currencyCount = (int)(TRandom.Range(aiInfo.CurrencyCount[0], aiInfo.CurrencyCount[1] + 1) * rewardMultiplier);
				// Truncation after the multiplier can give 0. For example, a draw of 1 times 0.6
				// gives 0.6, which becomes 0, so the count is raised to 1.
				if (currencyCount <= 0)
				{
					currencyCount = 1;
				}
				itemUnitsToSpawn.Add(ItemUnitResource.NewItemUnitResource(currencyItem, currencyCount));
			}
			TChance.Clear();
			// Counts, CountProbabilites and CountMultipliers are parallel. One weighted pick
			// chooses both how many item rolls the player gets and the multiplier applied to each
			// roll.
			for (int i = 0; i < aiInfo.Counts.Count; i++)
			{
				TChance.AddTProbability(i, aiInfo.CountProbabilites[i]);
			}
			TChance.Calculate();
			int countIndex = (int)TChance.GetWithProbability();
			int rewardCount = aiInfo.Counts[countIndex];
			float countMultiplier = aiInfo.CountMultipliers[countIndex];
			// FluctuationValues is indexed by the roll number, so it needs at least as many
			// entries as the largest value in Counts.
			for (int j = 0; j < rewardCount; j++)
			{
				TChance.Clear();
				for (int k = 0; k < aiInfo.ItemIDs.Count; k++)
				{
					// Items already picked for this player, including the currency item, are left
					// out of each roll. This stops the same item ID from appearing twice in one
					// player's reward.
					if (CheckItemValidAsReward(aiInfo.ItemIDs[k]))
					{
						TChance.AddTProbability(k, aiInfo.ItemProbabilites[k]);
					}
				}
				TChance.Calculate();
				// Once every candidate is taken or unknown, the remaining rolls are skipped.
				if (TChance.IsEmpty())
				{
					break;
				}
				int itemIndex = (int)TChance.GetWithProbability();
				ItemResource rewardItem = ItemDataBase.GetItemByID<ItemResource>(aiInfo.ItemIDs[itemIndex]);
				int baseCount = aiInfo.ItemCounts[itemIndex];
				float fluctuation = aiInfo.FluctuationValues[j];
				// Example: a base of 10, multiplier 1, count multiplier 1.5 and fluctuation 0.2
				// with a draw of 0.1 gives 10 × 1 × 1.5 × 1.1 = 16.5. The int cast truncates this
				// to 16.
				int finalCount = (int)(baseCount * rewardMultiplier * countMultiplier * (1f + TRandom.Range(-fluctuation, fluctuation)));
				if (finalCount < 1)
				{
					finalCount = 1;
				}
				ItemUnitResource item = ItemUnitResource.NewItemUnitResource(rewardItem, finalCount);
				itemUnitsToSpawn.Add(item);
			}
			TChance.Clear();
			if (itemUnitsToSpawn.Count == 0)
			{
				// This returns from the whole method rather than continuing, so players later in
				// the damage list get no spawn in that case.
				return;
			}
			// Spawns at the nest's terrain block, with the player's OwnerID as owner.
			ItemCreator.TrySpawnItemUnitServer(itemUnitsToSpawn, b.TerrainBlock, playerDamageInfo.AIPlayer.OwnerID);
		}
	}

	/// <summary>
	/// Rejects IDs the item database cannot resolve and IDs already in itemUnitsToSpawn. The result
	/// therefore depends on the shared list holding only the current player's items.
	/// </summary>
	private static bool CheckItemValidAsReward(int id)
	{
		ItemResource item = ItemDataBase.GetItemByID<ItemResource>(id);
		if (item == null)
		{
			return false;
		}
		for (int i = 0; i < itemUnitsToSpawn.Count; i++)
		{
			if (itemUnitsToSpawn[i].Item.PSIItem.ID == id)
			{
				return false;
			}
		}
		return true;
	}

	/// <summary>
	/// Splits what the nest's produce controllers currently hold among human players by damage
	/// share. Unlike CalculateAndSpawnAIAnimalNestReward, it does not check for the server role
	/// itself.
	/// </summary>
	public static void CalculateAndSpawnAIAnimalHerdNestRewardServer(BuildComponent b)
	{
		itemUnitsToSpawn.Clear();
		float totalDamage = 0f;
		foreach (BCRAIPlayerDamageInfo.AIPlayerDamageInfo damageInfo in b.BCR.BCRAIPlayerDamageInfo.AIPlayerDamageInfos)
		{
			if (damageInfo.AIPlayer.IsPlayer)
			{
				totalDamage += damageInfo.Damage;
			}
		}
		// When no human player did any damage, every non-empty produced unit is spawned in one
		// batch with owner -1. This also avoids dividing by a zero total below.
		if (totalDamage == 0f)
		{
			foreach (BCMProduceController produceController in b.BCM.BCMProduceControllers)
			{
				ItemUnitResource itemUnit = produceController.GetItemUnit();
				if (!itemUnit.IsNullOrZero())
				{
					itemUnitsToSpawn.Add(itemUnit);
				}
			}
			ItemCreator.TrySpawnItemUnitServer(itemUnitsToSpawn, b.TerrainBlock, -1);
			return;
		}
		// The item chances are static TChance state, so they are cleared before being filled and
		// cleared again at the end. This keeps them from carrying over into another call.
		TChance.ClearItemChances();
		foreach (BCRAIPlayerDamageInfo.AIPlayerDamageInfo damageInfo in b.BCR.BCRAIPlayerDamageInfo.AIPlayerDamageInfos)
		{
			if (damageInfo.AIPlayer.IsPlayer)
			{
				// Each player's weight is that player's share of total player damage. For example,
				// damage of 30 and 70 gives 0.3 and 0.7.
				float chance = damageInfo.Damage / totalDamage;
				TChance.AddItemChance(damageInfo.AIPlayer, chance);
			}
		}
		foreach (BCRAIPlayerDamageInfo.AIPlayerDamageInfo playerDamageInfo in b.BCR.BCRAIPlayerDamageInfo.AIPlayerDamageInfos)
		{
			if (!playerDamageInfo.AIPlayer.IsPlayer)
			{
				continue;
			}
			// The list is reset per player, so each spawn call carries only that player's portion.
			itemUnitsToSpawn.Clear();
			foreach (BCMProduceController produceController in b.BCM.BCMProduceControllers)
			{
				ItemUnitResource producedUnit = produceController.GetItemUnit();
				if (!producedUnit.IsNullOrZero())
				{
					// Asks TChance for this player's portion of the produced count, based on the
					// damage-share chances registered above. Portions that come out zero are
					// skipped.
					TChance.TChanceItemChance itemChance = TChance.CalculateTItemChanceFor(playerDamageInfo.AIPlayer, producedUnit.Count);
					ItemUnitResource itemUnitResource = ItemUnitResource.NewItemUnitResource(producedUnit.Item, itemChance.Count);
					if (!itemUnitResource.IsNullOrZero())
					{
						itemUnitsToSpawn.Add(itemUnitResource);
					}
				}
			}
			ItemCreator.TrySpawnItemUnitServer(itemUnitsToSpawn, b.TerrainBlock, playerDamageInfo.AIPlayer.OwnerID);
		}
		TChance.ClearItemChances();
	}
}
