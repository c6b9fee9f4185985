/*
 * Reads the AI configuration JSON (mental breakdown infos, herds, animal groups, carrions,
 * attacks, defends, quest animal infos, nests and NPC group infos), turns each deserialized Json
 * object into its runtime counterpart and hands it to AIPlayerManager, AIAnimalManager or
 * AINpcCreateManager. Each Load method follows the same path: CreatePath builds a location from a
 * constant, LoadT deserializes it into a main container, and a loop converts and registers one
 * entry at a time, logging its key. The compiler picks among the Convert overloads by parameter
 * type, and they call each other to walk nested lists and sub-objects, building new runtime
 * objects field by field. The herd loader also resolves creature IDs through ItemDataBase, so its
 * result depends on what that database holds at load time. The nest reward conversion is the only
 * step here that checks data and throws.
 */
using System;
using System.Text;
using UnityEngine;
using System.Linq;

public static partial class ItemLoader
{
	/// <summary>
	/// Registers each converted AIPlayerMentalBreakDownInfoFull with AIPlayerManager. Entries are
	/// registered one by one, so an exception on a later entry leaves the earlier ones already
	/// registered.
	/// </summary>
	static void LoadJsonAIPlayerContainers()
    {
		string loc = CreatePath(LOC_AIPLAYER_BREAKDOWNINFOS);
		JsonAIPlayerMentalBreakDownInfoContainer container = LoadT<JsonAIPlayerMentalBreakDownInfoContainer>(loc);

        // None of the Convert overloads check for null. A null list here or inside any entry makes
        // its foreach throw a NullReferenceException, and a null sub-object throws when its fields
        // are read.
        foreach (var j in container.AIPlayerMentalBreakDownInfoFull)
        {
			// Conversion finishes before registration, so the manager only receives an object
			// whose nested infos have all been added.
			AIPlayerMentalBreakDownInfoFull breakFull = Convert(j);
			AIPlayerManager.LoadFromItemLoader(breakFull);

			Log.Writeln("Loaded AIPlayer BreakDownInfo: " + breakFull.KeyThis);
		}
	}

	/// <summary>
	/// Copies the key and converts every nested breakdown info in JSON order.
	/// </summary>
	public static AIPlayerMentalBreakDownInfoFull Convert(JsonAIPlayerMentalBreakDownInfoFull j)
    {
		AIPlayerMentalBreakDownInfoFull result = new AIPlayerMentalBreakDownInfoFull();
		result.KeyThis = j.KeyThis;
		foreach (var a in j.AIPlayerMentalBreakDownInfos)
        {
			result.AIPlayerMentalBreakDownInfos.Add(Convert(a));
        }
		return result;
	}

	/// <summary>
	/// Copies only KeyInfo. No other member of the JSON object is read.
	/// </summary>
	public static AIPlayerMentalBreakDownInfoKS Convert(JsonAIPlayerMentalBreakDownInfoKS j)
    {
		AIPlayerMentalBreakDownInfoKS result = new AIPlayerMentalBreakDownInfoKS();
		result.KeyInfo = j.KeyInfo;
		return result;
	}

	public static AIPlayerMentalBreakDownInfo Convert(JsonAIPlayerMentalBreakDownInfo j)
    {
		AIPlayerMentalBreakDownInfo result = new AIPlayerMentalBreakDownInfo();
		result.AITechKey = j.AITechKey;
		foreach (var a in j.AIPlayerMentalBreakDownProbabilitys)
        {
			// The probability entries are converted by a static Convert on the JSON type itself,
			// not by an overload of this class, so changes to that mapping belong there.
			result.AIPlayerMentalBreakDownProbabilitys.Add(JsonAIPlayerMentalBreakDownInfo.Convert(a));
		}
		return result;
	}

	/// <summary>
	/// Herds come in three kinds, held in separate lists of one main container. They are processed
	/// predator first, then default, then nest, and every kind is registered through the same
	/// AIAnimalManager.LoadAIHerdSpawnInfo call.
	/// </summary>
	static void LoadJsonAIHerds()
	{
		string loc = CreatePath(LOC_AIHERDS);
		JsonAIHerdCreateInfoMainContainer mainContainer = LoadT<JsonAIHerdCreateInfoMainContainer>(loc);

		foreach (var jc in mainContainer.AIHerdSpawnInfoContainersPredator)
		{
			AIHerdSpawnInfoContainerPredator spawnInfo = new AIHerdSpawnInfoContainerPredator();
			// ConvertBase fills the fields shared by all herd containers, then the kind-specific
			// Convert appends the spawn infos. Both finish before the container is registered.
			ConvertBase(spawnInfo, jc);
			Convert(spawnInfo, jc);
			AIAnimalManager.LoadAIHerdSpawnInfo(spawnInfo);

			Log.Writeln("Loaded AIHerd: " + spawnInfo.KeyThis);
		}
		foreach (var jc in mainContainer.AIHerdSpawnInfoContainersDefault)
		{
			AIHerdSpawnInfoContainerDefault spawnInfo = new AIHerdSpawnInfoContainerDefault();
			ConvertBase(spawnInfo, jc);
			Convert(spawnInfo, jc);
			AIAnimalManager.LoadAIHerdSpawnInfo(spawnInfo);

			Log.Writeln("Loaded AIHerd: " + spawnInfo.KeyThis);
		}
		foreach (var jc in mainContainer.AIHerdSpawnInfoContainersNest)
		{
			AIHerdSpawnInfoContainerNest spawnInfo = new AIHerdSpawnInfoContainerNest();
			ConvertBase(spawnInfo, jc);
			Convert(spawnInfo, jc);
			AIAnimalManager.LoadAIHerdSpawnInfo(spawnInfo);

			Log.Writeln("Loaded AIHerd: " + spawnInfo.KeyThis);
		}
	}

	/// <summary>
	/// Copies the container-level settings common to the three herd kinds and builds a new evolve
	/// info from the nested JSON object.
	/// </summary>
	public static void ConvertBase(AIHerdSpawnInfoContainer a, JsonAIHerdSpawnInfoContainer j)
    {
		a.IsLockedByDemo = j.IsLockedByDemo;
		a.KeyThis = j.KeyThis;
		a.SpawnValue = j.SpawnValue;
		// The creature ID is turned into an ItemCreature object here rather than kept as an ID, so
		// this line depends on what ItemDataBase holds when herds load. What happens for an
		// unknown ID is decided by GetItemByID.
		a.ItemCreature = ItemDataBase.GetItemByID<ItemCreature>(j.ItemCreatureID);
		a.AIEvolveInfo = Convert(j.AIEvolveInfo);
		a.TimeCheckSpecialJob = j.TimeCheckSpecialJob;
		a.IsAnimalAttackPlantsEventMemeber = j.IsAnimalAttackPlantsEventMemeber;
		a.StartBCMProductionsFactor = j.StartBCMProductionsFactor;
	}

	/// <summary>
	/// Shared by the predator, default and nest spawn-info conversions. It copies the tech key,
	/// respawn time, the three ranges and the five job wait times, and builds a new herd attack
	/// event info.
	/// </summary>
	static void ConvertBase(AIHerdSpawnInfo a, JsonAIHerdSpawnInfo j)
	{
		a.AITechKey = j.AITechKey;
		a.RespawnTime = j.RespawnTime;

		a.RangeAlpha = j.RangeAlpha;
        a.RangeBetas = j.RangeBetas;
        a.RangePredators = j.RangePredators;

        a.WaitTimeJobAttack = j.WaitTimeJobAttack;
		a.WaitTimeJobDefend = j.WaitTimeJobDefend;
		a.WaitTimeJobJump = j.WaitTimeJobJump;
		a.WaitTimeJobJumpDefend = j.WaitTimeJobJumpDefend;
		a.WaitTimeJobJumpAttack = j.WaitTimeJobJumpAttack;

		a.AIAnimalHerdAttackEventInfo = Convert(j.AIAnimalHerdAttackEventInfo);
	}

	/// <summary>
	/// Appends to the existing list without clearing it, so converting into the same container
	/// twice would leave every spawn info in it twice.
	/// </summary>
	public static void Convert(AIHerdSpawnInfoContainerPredator a, JsonAIHerdSpawnInfoContainerPredator jc)
	{
		foreach (var j in jc.AIHerdSpawnInfoPredators)
		{
			a.AIHerdSpawnInfoPredators.Add(Convert(j));
		}
	}

	/// <summary>
	/// Copies the spawn range, the unit cap and the three predator timing values, then lets
	/// ConvertBase add the fields shared with the other herd spawn infos.
	/// </summary>
	public static AIHerdSpawnInfoPredator Convert(JsonAIHerdSpawnInfoPredator jc)
	{
		AIHerdSpawnInfoPredator result = new AIHerdSpawnInfoPredator();
		result.SpawnRangeStart = jc.SpawnRangeStart;
		result.MaxUnits = jc.MaxUnits;
		result.PredatorAttackTime = jc.PredatorAttackTime;
		result.PredatorAttackRetryTime = jc.PredatorAttackRetryTime;
		result.PredatorInModeTime = jc.PredatorInModeTime;
		ConvertBase(result, jc);
		return result;
	}

	public static void Convert(AIHerdSpawnInfoContainerDefault a, JsonAIHerdSpawnInfoContainerDefault jc)
	{
		foreach (var j in jc.AIHerdSpawnInfoDefaults)
		{
			a.AIHerdSpawnInfoDefaults.Add(Convert(j));
		}
	}

	/// <summary>
	/// Same as the predator conversion but without the predator timing values.
	/// </summary>
	public static AIHerdSpawnInfoDefault Convert(JsonAIHerdSpawnInfoDefault jc)
	{
		AIHerdSpawnInfoDefault result = new AIHerdSpawnInfoDefault();
		result.SpawnRangeStart = jc.SpawnRangeStart;
		result.MaxUnits = jc.MaxUnits;
		ConvertBase(result, jc);
		return result;
	}

	public static void Convert(AIHerdSpawnInfoContainerNest a, JsonAIHerdSpawnInfoContainerNest jc)
	{
		foreach (var j in jc.AIHerdSpawnInfoNests)
		{
			a.AIHerdSpawnInfoNests.Add(Convert(j));
		}
	}

	/// <summary>
	/// Besides the shared fields, nest spawn infos carry a nest item ID, health, level and spawn
	/// factor, plus their own unit slots and a nest defense event info.
	/// </summary>
	public static AIHerdSpawnInfoNest Convert(JsonAIHerdSpawnInfoNest jc)
	{
		AIHerdSpawnInfoNest result = new AIHerdSpawnInfoNest();
		result.ItemNestID = jc.ItemNestID;
		result.NextMaxHealth = jc.NextMaxHealth;
		result.Level = jc.Level;
		result.StartSpawnFactor = jc.StartSpawnFactor;
		result.MaxUnits = jc.MaxUnits;
		// ConvertBase, called two lines below, also assigns AIAnimalHerdAttackEventInfo through
		// the base type from the same JSON object. Keep both assignments in mind when changing
		// either one.
		result.AIAnimalHerdAttackEventInfo = Convert(jc.AIAnimalHerdAttackEventInfo);
		result.AIAnimalNestDefenseEventInfo = Convert(jc.AIAnimalNestDefenseEventInfo);
		ConvertBase(result, jc);
		// Unit slots use the same JsonAIAnimalNestUnitSlot conversion as the nest create infos
		// further down.
		foreach (var j in jc.AIAnimalNestUnitSlots)
		{
			result.AIAnimalNestUnitSlots.Add(Convert(j));
		}
		return result;
	}

	/// <summary>
	/// Wraps the single leave-map timeout in a new runtime object. Attack create infos use it.
	/// </summary>
	public static AIAnimalLeaveMapInfo Convert(JsonAIAnimalLeaveMapInfo j)
	{
		AIAnimalLeaveMapInfo info = new AIAnimalLeaveMapInfo();
		info.MaxTimeAfterLastAction = j.MaxTimeAfterLastAction;
		return info;
	}

	/// <summary>
	/// Builds the attack event info used by herd spawn infos, copying both quit times and the two
	/// plant-destruction values.
	/// </summary>
	public static AIAnimalHerdAttackEventInfo Convert(JsonAIAnimalHerdAttackEventInfo j)
	{
		AIAnimalHerdAttackEventInfo info = new AIAnimalHerdAttackEventInfo();
		info.TimeQuitEventAttackDirect = j.TimeQuitEventAttackDirect;
		info.TimeQuitEventAttackPlants = j.TimeQuitEventAttackPlants;
		info.MinPlantsToDestroy = j.MinPlantsToDestroy;
		info.PlantsToDestroyFactor = j.PlantsToDestroyFactor;
		return info;
	}

	/// <summary>
	/// Copies the three evolve timers. ConvertBase calls this once per herd container.
	/// </summary>
	public static AIEvolveInfo Convert(JsonAIEvolveInfo jc)
    {
		AIEvolveInfo result = new AIEvolveInfo();
		result.TimeEvolveNext = jc.TimeEvolveNext;
		result.TimeEvolveCheck = jc.TimeEvolveCheck;
		result.TimeEvolveAfterAttack = jc.TimeEvolveAfterAttack;
		return result;
    }

	/// <summary>
	/// Animal groups load with the same load, convert and register pattern.
	/// AINpcCreateManager.LoadFromItemLoader is also given the carrion, attack, defend, quest and
	/// nest containers below.
	/// </summary>
	static void LoadJsonAIAnimalGroups()
	{
		string loc = CreatePath(LOC_AIANIMALGROUPS);
		JsonAIAnimalGroupCreateInfoMainContainer container = LoadT<JsonAIAnimalGroupCreateInfoMainContainer>(loc);

		foreach (var j in container.AIAnimalGroupCreateInfoContainers)
		{
			AIAnimalGroupCreateInfoContainer groupCreateInfo = Convert(j);
			AINpcCreateManager.LoadFromItemLoader(groupCreateInfo);
			Log.Writeln("Loaded AIAnimalGroup: " + groupCreateInfo.KeyThis);
		}
	}

	/// <summary>
	/// Copies the key and converts each group create info in JSON order into a new container.
	/// </summary>
	public static AIAnimalGroupCreateInfoContainer Convert(JsonAIAnimalGroupCreateInfoContainer j)
	{
		AIAnimalGroupCreateInfoContainer container = new AIAnimalGroupCreateInfoContainer();
		container.KeyThis = j.KeyThis;
		foreach (var a in j.AIAnimalGroupCreateInfos)
		{
			container.AIAnimalGroupCreateInfos.Add(Convert(a));
		}
		return container;
	}

	/// <summary>
	/// Carrion create infos follow the same pattern as the animal groups, with their own log
	/// prefix.
	/// </summary>
	static void LoadJsonAICarrions()
	{
		string loc = CreatePath(LOC_AICARRIONS);
		JsonAIAnimalCarrionCreateInfoMainContainer container = LoadT<JsonAIAnimalCarrionCreateInfoMainContainer>(loc);

		foreach (var j in container.AIAnimalCarrionCreateInfoContainers)
		{
			AIAnimalCarrionCreateInfoContainer groupCreateInfo = Convert(j);
			AINpcCreateManager.LoadFromItemLoader(groupCreateInfo);
			Log.Writeln("Loaded AIAnimalCarrion: " + groupCreateInfo.KeyThis);
		}
	}

	public static AIAnimalCarrionCreateInfoContainer Convert(JsonAIAnimalCarrionCreateInfoContainer j)
	{
		AIAnimalCarrionCreateInfoContainer container = new AIAnimalCarrionCreateInfoContainer();
		container.KeyThis = j.KeyThis;
		foreach (var a in j.AIAnimalCarrionCreateInfos)
		{
			container.AIAnimalCarrionCreateInfos.Add(Convert(a));
		}
		return container;
	}

	/// <summary>
	/// Attack create infos follow the same pattern. Their conversion has the deepest chain in this
	/// class, reaching spawn slots and then their kill item infos.
	/// </summary>
	static void LoadJsonAIAttacks()
	{
		string loc = CreatePath(LOC_AIATTACKS);
		JsonAIAnimalAttackCreateInfoMainContainer container = LoadT<JsonAIAnimalAttackCreateInfoMainContainer>(loc);
		
		foreach (var j in container.AIAnimalAttackCreateInfoContainers)
		{
			AIAnimalAttackCreateInfoContainer groupCreateInfo = Convert(j);
			AINpcCreateManager.LoadFromItemLoader(groupCreateInfo);
			Log.Writeln("Loaded AIAnimalAttack: " + groupCreateInfo.KeyThis);
		}
	}

	public static AIAnimalAttackCreateInfoContainer Convert(JsonAIAnimalAttackCreateInfoContainer j)
	{
		AIAnimalAttackCreateInfoContainer container = new AIAnimalAttackCreateInfoContainer();
		container.KeyThis = j.KeyThis;
		foreach (var a in j.AIAnimalAttackCreateInfos)
		{
			container.AIAnimalAttackCreateInfos.Add(Convert(a));
		}
		return container;
	}

	/// <summary>
	/// Copies every job wait time and distance pair, the equipment point settings and the
	/// eat-corpse values, then builds the spawn slots, the carrion attack event info and the
	/// leave-map info.
	/// </summary>
	public static AIAnimalAttackCreateInfo Convert(JsonAIAnimalAttackCreateInfo j)
	{
		AIAnimalAttackCreateInfo attack = new AIAnimalAttackCreateInfo();
		attack.AITechKey = j.AITechKey;
		attack.ItemCreatureID = j.ItemCreatureID;
		attack.Level = j.Level;
		attack.JobWaitTimeStart = j.JobWaitTimeStart;
		attack.JobDistanceStart = j.JobDistanceStart;
		attack.JobWaitTimeNormal = j.JobWaitTimeNormal;
		attack.JobDistanceNormal = j.JobDistanceNormal;
		attack.JobWaitTimeAttack = j.JobWaitTimeAttack;
		attack.JobDistanceAttack = j.JobDistanceAttack;
		attack.JobWaitTimeDefend = j.JobWaitTimeDefend;
		attack.JobDistanceDefend = j.JobDistanceDefend;
		attack.JobWaitTimeLeaveMap = j.JobWaitTimeLeaveMap;
		attack.JobDistanceLeaveMap = j.JobDistanceLeaveMap;
		attack.JobWaitTimeJobJumpDefend = j.JobWaitTimeJobJumpDefend;
		attack.JobDistanceJumpDefend = j.JobDistanceJumpDefend;
		attack.JobWaitTimeJobJumpAttack = j.JobWaitTimeJobJumpAttack;
		attack.JobDistanceJumpAttack = j.JobDistanceJumpAttack;
		attack.MinEquipmentPointsRequired = j.MinEquipmentPointsRequired;
		attack.StartSpawnFactor = j.StartSpawnFactor;
		attack.IsUseCustomEquipmentPoints = j.IsUseCustomEquipmentPoints;
		attack.EquipmentPointsLimitMin = j.EquipmentPointsLimitMin;
		attack.EquipmentPointsLimitMax = j.EquipmentPointsLimitMax;
		attack.EatCorpseJobRange = j.EatCorpseJobRange;
		attack.EatCorpseWaitTime = j.EatCorpseWaitTime;
		foreach (var s in j.AIAnimalAttackSpawnSlots)
		{
			attack.AIAnimalAttackSpawnSlots.Add(Convert(s));
		}
		attack.AIAnimalCarrionAttackEventInfo = Convert(j.AIAnimalCarrionAttackEventInfo);
		attack.AIAnimalLeaveMapInfo = Convert(j.AIAnimalLeaveMapInfo);
		return attack;
	}

	/// <summary>
	/// Attack slots carry EquipmentPointsCustom and kill item infos. The defend slot below has kill
	/// items but no custom points, and the quest slot has neither.
	/// </summary>
	public static AIAnimalAttackSpawnSlot Convert(JsonAIAnimalAttackSpawnSlot j)
	{
		AIAnimalAttackSpawnSlot spawn = new AIAnimalAttackSpawnSlot();
		spawn.ItemCreatureID = j.ItemCreatureID;
		spawn.Probability = j.Probability;
		spawn.StayTimeAfterSpawn = j.StayTimeAfterSpawn;
		spawn.MaxUnits = j.MaxUnits;
		spawn.EquipmentPointsCustom = j.EquipmentPointsCustom;
		foreach (var a in j.AIAnimalKillItemInfos)
        {
			spawn.AIAnimalKillItemInfos.Add(Convert(a));
        }
		return spawn;
	}

	/// <summary>
	/// Defend create infos load like the others and are logged with the AIDefend prefix.
	/// </summary>
	static void LoadJsonAIDefends()
	{
		string loc = CreatePath(LOC_AIDEFENDS);
		JsonAIDefendCreateInfoMainContainer container = LoadT<JsonAIDefendCreateInfoMainContainer>(loc);

		foreach (var j in container.AIAnimalDefendCreateInfoContainers)
		{
			AIAnimalDefendCreateInfoContainer groupCreateInfo = Convert(j);
			AINpcCreateManager.LoadFromItemLoader(groupCreateInfo);
			Log.Writeln("Loaded AIDefend: " + groupCreateInfo.KeyThis);
		}
	}

	public static AIAnimalDefendCreateInfoContainer Convert(JsonAIAnimalDefendCreateInfoContainer j)
	{
		AIAnimalDefendCreateInfoContainer container = new AIAnimalDefendCreateInfoContainer();
		container.KeyThis = j.KeyThis;
		// This line joins the JSON list AIAnimalAnimalDefendCreateInfos to the runtime list
		// AIAnimalDefendCreateInfos. The two names differ, so renaming either side means updating
		// it here.
		foreach (var a in j.AIAnimalAnimalDefendCreateInfos)
		{
			container.AIAnimalDefendCreateInfos.Add(Convert(a));
		}
		return container;
	}

	/// <summary>
	/// Mirrors the attack conversion but has no normal-job pair and no equipment point limits, and
	/// adds TriggerRangeCutTree.
	/// </summary>
	public static AIAnimalDefendCreateInfo Convert(JsonAIAnimalDefendCreateInfo j)
	{
		AIAnimalDefendCreateInfo defend = new AIAnimalDefendCreateInfo();
		defend.AITechKey = j.AITechKey;
		defend.ItemCreatureID = j.ItemCreatureID;
		defend.Level = j.Level;
		defend.JobWaitTimeStart = j.JobWaitTimeStart;
		defend.JobDistanceStart = j.JobDistanceStart;
		defend.JobWaitTimeAttack = j.JobWaitTimeAttack;
		defend.JobDistanceAttack = j.JobDistanceAttack;
		defend.JobWaitTimeDefend = j.JobWaitTimeDefend;
		defend.JobDistanceDefend = j.JobDistanceDefend;
		defend.JobWaitTimeLeaveMap = j.JobWaitTimeLeaveMap;
		defend.JobDistanceLeaveMap = j.JobDistanceLeaveMap;
		defend.JobWaitTimeJobJumpDefend = j.JobWaitTimeJobJumpDefend;
		defend.JobDistanceJumpDefend = j.JobDistanceJumpDefend;
		defend.JobWaitTimeJobJumpAttack = j.JobWaitTimeJobJumpAttack;
		defend.JobDistanceJumpAttack = j.JobDistanceJumpAttack;
		defend.MinEquipmentPointsRequired = j.MinEquipmentPointsRequired;
		defend.StartSpawnFactor = j.StartSpawnFactor;
		defend.TriggerRangeCutTree = j.TriggerRangeCutTree;
		// Reads the JSON list AIAnimalDefenSpawnSlots into the runtime list
		// AIAnimalDefendSpawnSlots.
		foreach (var s in j.AIAnimalDefenSpawnSlots)
		{
			defend.AIAnimalDefendSpawnSlots.Add(Convert(s));
		}
		return defend;
	}

	public static AIAnimalDefendSpawnSlot Convert(JsonAIAnimalDefenSpawnSlot j)
	{
		AIAnimalDefendSpawnSlot spawn = new AIAnimalDefendSpawnSlot();
		spawn.ItemCreatureID = j.ItemCreatureID;
		spawn.Probability = j.Probability;
		spawn.StayTimeAfterSpawn = j.StayTimeAfterSpawn;
		spawn.MaxUnits = j.MaxUnits;
		foreach (var a in j.AIAnimalKillItemInfos)
        {
			spawn.AIAnimalKillItemInfos.Add(Convert(a));
        }
		return spawn;
	}

	/// <summary>
	/// Shared by attack and defend spawn slots. It copies one drop entry: probability, item ID and
	/// count.
	/// </summary>
	public static AIAnimalKillItemInfo Convert(JsonAIAnimalKillItemInfo j)
    {
		AIAnimalKillItemInfo ki = new AIAnimalKillItemInfo();
		ki.Probability = j.Probability;
		ki.ItemID = j.ItemID;
		ki.ItemCount = j.ItemCount;
		return ki;
    }

	/// <summary>
	/// Quest animal infos load like the others. The log line also prints how many quest create
	/// infos each container holds, so an empty list shows up as a count of 0.
	/// </summary>
	static void LoadJsonAIQuestsAnimalInfos()
	{
		string loc = CreatePath(LOC_AIQUESTS_ANIMALINFOS);
		JsonAIQuestCreateInfoMainContainer container = LoadT<JsonAIQuestCreateInfoMainContainer>(loc);

		foreach (var j in container.AIAnimalQuestCreateInfoContainers)
		{
			AIAnimalQuestCreateInfoContainer groupCreateInfo = Convert(j);
			AINpcCreateManager.LoadFromItemLoader(groupCreateInfo);
			Log.Writeln("Loaded AIAnimalQuest: " + groupCreateInfo.KeyThis + " " + groupCreateInfo.AIAnimalQuestCreateInfos.Count);
		}
	}

	public static AIAnimalQuestCreateInfoContainer Convert(JsonAIAnimalQuestCreateInfoContainer j)
	{
			AIAnimalQuestCreateInfoContainer container = new AIAnimalQuestCreateInfoContainer();
			container.KeyThis = j.KeyThis;
			foreach (var a in j.AIAnimalQuestCreateInfos)
			{
				container.AIAnimalQuestCreateInfos.Add(Convert(a));
			}
			return container;
	}

	/// <summary>
	/// Quest infos hold a fixed EquipmentPoints value and a nest ID. They reuse the nest defense
	/// event conversion shared with nests and nest herds.
	/// </summary>
	public static AIAnimalQuestCreateInfo Convert(JsonAIAnimalQuestCreateInfo j)
	{
		AIAnimalQuestCreateInfo quest = new AIAnimalQuestCreateInfo();
		quest.AITechKey = j.AITechKey;
		quest.ItemCreatureID = j.ItemCreatureID;
		quest.Level = j.Level;
		quest.ItemNestID = j.ItemNestID;
		quest.EquipmentPoints = j.EquipmentPoints;
		quest.JobWaitTimeStart = j.JobWaitTimeStart;
		quest.JobDistanceStart = j.JobDistanceStart;
		quest.JobWaitTimeAttack = j.JobWaitTimeAttack;
		quest.JobDistanceAttack = j.JobDistanceAttack;
		quest.JobWaitTimeDefend = j.JobWaitTimeDefend;
		quest.JobDistanceDefend = j.JobDistanceDefend;
		quest.JobWaitTimeLeaveMap = j.JobWaitTimeLeaveMap;
		quest.JobDistanceLeaveMap = j.JobDistanceLeaveMap;
		quest.JobWaitTimeJobJumpDefend = j.JobWaitTimeJobJumpDefend;
		quest.JobDistanceJumpDefend = j.JobDistanceJumpDefend;
		quest.JobWaitTimeJobJumpAttack = j.JobWaitTimeJobJumpAttack;
		quest.JobDistanceJumpAttack = j.JobDistanceJumpAttack;
		quest.AIAnimalNestDefenseEventInfo = Convert(j.AIAnimalNestDefenseEventInfo);
		foreach (var s in j.AIAnimalQuestSpawnSlots)
		{
			quest.AIAnimalQuestSpawnSlots.Add(Convert(s));
		}
		return quest;
	}

	/// <summary>
	/// Copies only the creature ID, probability and stay time.
	/// </summary>
	public static AIAnimalQuestSpawnSlot Convert(JsonAIAnimalQuestSpawnSlot j)
	{
		AIAnimalQuestSpawnSlot spawn = new AIAnimalQuestSpawnSlot();
		spawn.ItemCreatureID = j.ItemCreatureID;
		spawn.Probability = j.Probability;
		spawn.StayTimeAfterSpawn = j.StayTimeAfterSpawn;
		return spawn;
	}

	/// <summary>
	/// Nest create infos load like the others, then two diagnostic prints run for the key
	/// "ainest_flies".
	/// </summary>
	static void LoadJsonAINests()
	{
		string loc = CreatePath(LOC_AINESTS);
		JsonAINestCreateInfoMainContainer container = LoadT<JsonAINestCreateInfoMainContainer>(loc);
		
		foreach (var j in container.AIAnimalNestCreateInfoContainers)
		{
			AIAnimalNestCreateInfoContainer groupCreateInfo = Convert(j);
			AINpcCreateManager.LoadFromItemLoader(groupCreateInfo);
			Log.Writeln("Loaded AINest: " + groupCreateInfo.KeyThis);
		}

		// These prints come after the loop, so they run once every nest container has been
		// registered. They run unconditionally on every call.
		AINpcCreateManager.PrintNestCreateInfos("ainest_flies");
		AINpcCreateManager.PrintNestRewardInfos("ainest_flies");
	}

	public static AIAnimalNestCreateInfoContainer Convert(JsonAIAnimalNestCreateInfoContainer j)
	{
		AIAnimalNestCreateInfoContainer container = new AIAnimalNestCreateInfoContainer();
		container.KeyThis = j.KeyThis;
		foreach (var a in j.AIAnimalAnimalNestCreateInfos)
		{
			// Converted nest infos are stored in the container's AINpcGroupCreateInfos list.
			container.AINpcGroupCreateInfos.Add(Convert(a));
		}
		return container;
	}

	/// <summary>
	/// Builds one nest create info from the wait time and distance pairs for the start, nest,
	/// attack and defend jobs, then the unit slots and the attack, defense and reward infos. The
	/// reward conversion can throw, which ends the whole nest load at that entry.
	/// </summary>
	public static AIAnimalNestCreateInfo Convert(JsonAIAnimalNestCreateInfo j)
    {
		AIAnimalNestCreateInfo nest = new AIAnimalNestCreateInfo();
		nest.AITechKey = j.AITechKey;
		nest.ItemCreatureID = j.ItemCreatureID;
		nest.ItemNestID = j.ItemNestID;
		nest.NextMaxHealth = j.NextMaxHealth;
		nest.Level = j.Level;
		nest.JobWaitTimeStart = j.JobWaitTimeStart;
		nest.JobDistanceStart = j.JobDistanceStart;
		nest.JobWaitTimeNest = j.JobWaitTimeNest;
		nest.JobDistanceNest = j.JobDistanceNest;
		nest.JobWaitTimeAttack = j.JobWaitTimeAttack;
		nest.JobDistanceAttack = j.JobDistanceAttack;
		nest.JobWaitTimeDefend = j.JobWaitTimeDefend;
		nest.JobDistanceDefend = j.JobDistanceDefend;
		nest.MinEquipmentPointsRequired = j.MinEquipmentPointsRequired;
		nest.StartSpawnFactor = j.StartSpawnFactor;
		foreach (var s in j.AIAnimalNestUnitSlots)
		{
			nest.AIAnimalNestUnitSlots.Add(Convert(s));
		}
		nest.AIAnimalNestAttackEventInfo = Convert(j.AIAnimalNestAttackEventInfo);
		nest.AIAnimalNestDefenseEventInfo = Convert(j.AIAnimalNestDefenseEventInfo);
		nest.AIAnimalNestRewardInfo = Convert(j.AIAnimalNestRewardInfo);
		return nest;
    }

	/// <summary>
	/// Copies the spawn time, the unit caps, the three probability values, the stay time and the
	/// evolve level for one unit slot.
	/// </summary>
	public static AIAnimalNestUnitSlot Convert(JsonAIAnimalNestUnitSlot j)
    {
		AIAnimalNestUnitSlot slot = new AIAnimalNestUnitSlot();
		slot.TimeSpawn = j.TimeSpawn;
		slot.ItemCreatureID = j.ItemCreatureID;
		slot.MaxUnitsAllowed = j.MaxUnitsAllowed;
		slot.Probability = j.Probability;
		slot.ProbabilityDMU = j.ProbabilityDMU;
		slot.ProbabilityDMD = j.ProbabilityDMD;
		slot.StayTimeAfterSpawn = j.StayTimeAfterSpawn;
		slot.MinUnits = j.MinUnits;
		slot.EvolveLevel = j.EvolveLevel;
		return slot;
    }

	/// <summary>
	/// Copies the respawn timing and the unit factors that size a nest attack, plus the chance of
	/// attacking the default target.
	/// </summary>
	public static AIAnimalNestAttackEventInfo Convert(JsonAIAnimalNestAttackEventInfo j)
    {
		AIAnimalNestAttackEventInfo info = new AIAnimalNestAttackEventInfo();
		info.TimeRespawn = j.TimeRespawn;
		info.FirstRespawnFactor = j.FirstRespawnFactor;
		info.RequiredUnitsFactor = j.RequiredUnitsFactor;
		info.AttackUnitsFactor = j.AttackUnitsFactor;
		info.MinUnits = j.MinUnits;
		info.ProbabilityAttackDefaultTarget = j.ProbabilityAttackDefaultTarget;
		return info;
    }

	/// <summary>
	/// Copies the defense timers, the damage trigger threshold and speed, the influence range and
	/// the unit counts for a nest defense.
	/// </summary>
	public static AIAnimalNestDefenseEventInfo Convert(JsonAIAnimalNestDefenseEventInfo j)
    {
		AIAnimalNestDefenseEventInfo info = new AIAnimalNestDefenseEventInfo();
		info.TimeDefendCheck = j.TimeDefendCheck;
		info.TimeWaitAfterEvent = j.TimeWaitAfterEvent;
		info.TimeQuitEvent = j.TimeQuitEvent;
		info.TimeDamageDealerSave = j.TimeDamageDealerSave;
		info.DamageTriggerThresHoldHealth = j.DamageTriggerThresHoldHealth;
		info.DamageTriggerDownSpeed = j.DamageTriggerDownSpeed;
		info.InfluenceRange = j.InfluenceRange;
		info.MinUnits = j.MinUnits;
		info.StayUnitsFactor = j.StayUnitsFactor;
		return info;
    }

	/// <summary>
	/// Copies the reward lists, then checks that the parallel lists line up. Either mismatch throws
	/// a plain Exception with the same message.
	/// </summary>
	public static AIAnimalNestRewardInfo Convert(JsonAIAnimalNestRewardInfo j)
	{
		AIAnimalNestRewardInfo info = new AIAnimalNestRewardInfo();
		info.CurrencyCount = j.CurrencyCount;
		info.Counts = j.Counts;
		info.CountProbabilites = j.CountProbabilites;
		info.CountMultipliers = j.CountMultipliers;
		info.ItemIDs = j.ItemIDs;
		info.ItemCounts = j.ItemCounts;
		info.ItemProbabilites = j.ItemProbabilites;
		info.FluctuationValues = j.FluctuationValues;

		// Counts, CountMultipliers and CountProbabilites are index-aligned. For example, with 3
		// counts, 3 multipliers and 2 probabilities, the second comparison is true and the nest is
		// rejected. A null list throws on Count instead.
		if (info.Counts.Count != info.CountMultipliers.Count || info.Counts.Count != info.CountProbabilites.Count)
			throw new System.Exception("Cannot load nest reward");
		// Items are four parallel lists. For example, 2 IDs with 2 counts, 2 probabilities and 1
		// fluctuation value fail the last comparison and throw.
		if (info.ItemIDs.Count != info.ItemCounts.Count || info.ItemIDs.Count != info.ItemProbabilites.Count || info.ItemIDs.Count != info.FluctuationValues.Count)
			throw new System.Exception("Cannot load nest reward");
		return info;
	}

	/// <summary>
	/// Loads ten group info locations in a fixed order, each through the same container type and
	/// loader.
	/// </summary>
	static void LoadJsonAIGroupContainers()
    {
		LoadJsonAIGroupContainersKey(LOC_AIGROUP_EQUIPINFOS);
		LoadJsonAIGroupContainersKey(LOC_AIGROUP_ATTACKINFOS);
		LoadJsonAIGroupContainersKey(LOC_AIGROUP_SUPPLYINFOS);
		LoadJsonAIGroupContainersKey(LOC_AIGROUP_SCHEDULESIFNOS);
		LoadJsonAIGroupContainersKey(LOC_AIGROUP_CLOTHESINFOS);
		LoadJsonAIGroupContainersKey(LOC_AIGROUP_GROUPSPAWNINFOS);
		LoadJsonAIGroupContainersKey(LOC_AIGROUP_GROUPANIMALSPAWNINFOS);
		LoadJsonAIGroupContainersKey(LOC_AIGROUP_GROUPBEHAVIORINFOS);
		LoadJsonAIGroupContainersKey(LOC_AIGROUP_APPEARANCEINFOS);
		LoadJsonAIGroupContainersKey(LOC_AIGROUP_GROUPINTERACTIONINFOS);
    }

	/// <summary>
	/// Shared by all ten group locations. It deserializes into JsonAINpcGroupLoadInfoContainer and
	/// passes the whole container to LoadJsonAIGroupContainersAll, which does the conversion and
	/// registration. The locals are named for equipment but hold whichever location loc points at.
	/// </summary>
	static void LoadJsonAIGroupContainersKey(string loc)
    {
		string loc_Equip = CreatePath(loc);
		JsonAINpcGroupLoadInfoContainer equip = LoadT<JsonAINpcGroupLoadInfoContainer>(loc_Equip);
        LoadJsonAIGroupContainersAll(equip);
	}
}
