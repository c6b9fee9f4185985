/*
 * Reads a set of JSON data files and turns each record into a runtime info object that it hands to
 * the matching manager. The data covers traits, trusts, expectations, AI radio messages,
 * environment events, animal face and colour sets, colonist hair sets, achievements, wall pictures
 * and the tutorial. Every loader follows the same path: CreatePath builds the location, LoadT
 * deserializes a container, and a Convert overload or inline initializer maps each entry. Along
 * the way, text keys are localized through LanguageManager, enum keys are resolved through each
 * manager's lookup, and assets come from LoadSprite, LoadTexture2D and LoadMaterial. Two loaders
 * are iterators that yield between records, and the file also holds init counters and serializable
 * init and statistics classes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public static partial class ItemLoader
{
	/// <summary>
	/// Trait records are registered with NpcTraitManager before either conflict list is read, so
	/// every trait in traits.json has already been passed to the manager when its conflict pairs
	/// arrive.
	/// </summary>
	private static void LoadJsonTraits()
	{
		string path = ItemLoader.CreatePath("attributes/traits/traits.json");
		ItemLoader.JsonNpcTraitInfoContainer o = ItemLoader.LoadT<ItemLoader.JsonNpcTraitInfoContainer>(path);
		foreach (ItemLoader.JsonNpcTraitInfo jn in o.JsonNpcTraitInfos)
		{
			// Title and Description are localized now, and their raw keys are kept in TitleKey and
			// DescriptionKey as well. EffectPoints is localized only when it has text; a null or
			// empty value is stored unchanged instead of being looked up. EffectPointsKey always
			// keeps the raw value.
			NpcTraitInfo npcTraitInfo = new NpcTraitInfo
			{
				IsLockedByDemo = jn.IsLockedByDemo,
				ID = jn.ID,
				SortIndex = jn.SortIndex,
				Key = jn.Key,
				TraitType = NpcTraitManager.GetTraitTypeOfKey(jn.TraitType),
				Title = LanguageManager.GetEntry(jn.Title),
				Description = LanguageManager.GetEntry(jn.Description),
				EffectPoints = ((string.IsNullOrEmpty(jn.EffectPoints)) ? jn.EffectPoints : LanguageManager.GetEntry(jn.EffectPoints)),
				NewGameValue = jn.NewGameValue,
				SpawnValue = jn.SpawnValue,
				Price = jn.Price,
				IsValueInfluencedByAIMelee = jn.IsValueInfluencedByAIMelee,
				IsValueInfluencedByAIRange = jn.IsValueInfluencedByAIRange,
				IsValueInfluencedByAIFire = jn.IsValueInfluencedByAIFire,
				DiscardedMoodIDs = jn.DiscardedMoodIDs,
				TitleKey = jn.Title,
				DescriptionKey = jn.Description,
				EffectPointsKey = jn.EffectPoints
			};
			// Each job-section key is mapped through NpcJobManager and appended to the list the
			// new info already owns. A null DisabledJobSection list would make this foreach throw
			// NullReferenceException and stop the whole trait load.
			foreach (string key in jn.DisabledJobSection)
			{
				npcTraitInfo.DisabledJobSections.Add(NpcJobManager.GetNpcJobSectionByKey(key));
			}
			// Skill keys are resolved one by one through NpcAttributeManager, so the list keeps
			// the order they have in the JSON.
			foreach (string skillKey in jn.DisabledSkills)
			{
				npcTraitInfo.DisabledSkills.Add(NpcAttributeManager.GetSkillTypeByKey(skillKey));
			}
			// The JSON list SupportJobSection fills the runtime list BoostJobSections; the names
			// differ, so a search for one name will not find the other.
			foreach (string sectionKey in jn.SupportJobSection)
			{
				npcTraitInfo.BoostJobSections.Add(NpcJobManager.GetNpcJobSectionByKey(sectionKey));
			}
			// Attribute modifiers are converted by the shared helper with cause TRAIT, and the
			// trait's ID is passed along with them. ID was set in the initializer above, which is
			// why this call comes after it.
			npcTraitInfo.NpcAttributeInfos = ItemLoader.GetNpcAttributeInfosList(jn.NpcAttributeInfos, NpcAttributeManager.ATT_MOD_CAUSE.TRAIT, npcTraitInfo.ID);
			// From here on, each behaviour group is copied field by field into sub-objects that
			// the new NpcTraitInfo already holds (kill, weapon, supplies, science, status, mood,
			// construction, farmer, day/night, room, trade, cannibal). None of them are replaced,
			// so each JSON group object must be non-null or the access throws.
			npcTraitInfo.NpcTraitInfoKill.SMIDsWhenKillEnemyColonist = jn.NpcTraitKillInfo.SMIDsWhenKillEnemyColonist;
			npcTraitInfo.NpcTraitInfoKill.SMIDsWhenKillOwnColonist = jn.NpcTraitKillInfo.SMIDsWhenKillOwnColonist;
			npcTraitInfo.NpcTraitInfoKill.SMIDsWhenKillAnimal = jn.NpcTraitKillInfo.SMIDsWhenKillAnimal;
			npcTraitInfo.NpcTraitWeaponInfo.SMIDsWhenArmWeapon = jn.NpcTraitWeaponInfo.SMIDsWhenArmWeapon;
			npcTraitInfo.NpcTraitWeaponInfo.SMIDsWhenUnarmWeapon = jn.NpcTraitWeaponInfo.SMIDsWhenUnarmWeapon;
			npcTraitInfo.NpcTraitWeaponInfo.SMIDsWhenArmWeaponFire = jn.NpcTraitWeaponInfo.SMIDsWhenArmWeaponFire;
			npcTraitInfo.NpcTraitWeaponInfo.SMIDsWhenUnarmWeaponFire = jn.NpcTraitWeaponInfo.SMIDsWhenUnarmWeaponFire;
			npcTraitInfo.NpcTraitSuppliesInfo.IsWantMedicalSupplies = jn.NpcTraitSuppliesInfo.IsWantMedicalSupplies;
			npcTraitInfo.NpcTraitSuppliesInfo.ColonistMuliplier = jn.NpcTraitSuppliesInfo.ColonistMuliplier;
			npcTraitInfo.NpcTraitSuppliesInfo.RangePositive = jn.NpcTraitSuppliesInfo.RangePositive;
			npcTraitInfo.NpcTraitSuppliesInfo.RangeNegative = jn.NpcTraitSuppliesInfo.RangeNegative;
			npcTraitInfo.NpcTraitSuppliesInfo.RangeDefault = jn.NpcTraitSuppliesInfo.RangeDefault;
			npcTraitInfo.NpcTraitSuppliesInfo.SMIDsPositive = jn.NpcTraitSuppliesInfo.SMIDsPositive;
			npcTraitInfo.NpcTraitSuppliesInfo.SMIDsNegative = jn.NpcTraitSuppliesInfo.SMIDsNegative;
			npcTraitInfo.NpcTraitScienceInfo.SMIDsWhenResearchedPoint = jn.NpcTraitScienceInfo.SMIDsWhenResearchedPoint;
			npcTraitInfo.NpcTraitScienceInfo.SMIDsWhenResearchedPointFailed = jn.NpcTraitScienceInfo.SMIDsWhenResearchedPointFailed;
			npcTraitInfo.NpcTraitScienceInfo.SMIDsWhenResearchedTechnology = jn.NpcTraitScienceInfo.SMIDsWhenResearchedTechnology;
			npcTraitInfo.NpcTraitScienceInfo.SMIDsWhenNotResearchedSince = jn.NpcTraitScienceInfo.SMIDsWhenNotResearchedSince;
			npcTraitInfo.NpcTraitScienceInfo.SMIDsWhenAllResearched = jn.NpcTraitScienceInfo.SMIDsWhenAllResearched;
			npcTraitInfo.NpcTraitScienceInfo.NotResearchedTime = jn.NpcTraitScienceInfo.NotResearchedTime;
			npcTraitInfo.NpcTraitStatusInfo.HealthAdditon = jn.NpcTraitStatusInfo.HealthAdditon;
			npcTraitInfo.NpcTraitStatusInfo.Schedules = jn.NpcTraitStatusInfo.Schedules;
			npcTraitInfo.NpcTraitStatusInfo.ViewRangeModifierWithGlasses = jn.NpcTraitStatusInfo.ViewRangeModifierWithGlasses;
			npcTraitInfo.NpcTraitStatusInfo.ViewRangeModifierWithoutGlasses = jn.NpcTraitStatusInfo.ViewRangeModifierWithoutGlasses;
			npcTraitInfo.NpcTraitMoodInfo.MoodInfluenceModifierUp = jn.NpcTraitMoodInfo.MoodInfluenceModifierUp;
			npcTraitInfo.NpcTraitMoodInfo.MoodInfluenceModifierDown = jn.NpcTraitMoodInfo.MoodInfluenceModifierDown;
			npcTraitInfo.NpcTraitConstructionInfo.MultiFRValue = jn.NpcTraitConstructionInfo.MultiFRValue;
			npcTraitInfo.NpcTraitFarmerInfo.PlantGrowTimeMultiplier = jn.NpcTraitFarmerInfo.PlantGrowTimeMultiplier;
			npcTraitInfo.NpcTraitDayNightInfo.DayWorkSpeedValue = jn.NpcTraitDayNightInfo.DayWorkSpeedValue;
			npcTraitInfo.NpcTraitDayNightInfo.NightWorkSpeedValue = jn.NpcTraitDayNightInfo.NightWorkSpeedValue;
			npcTraitInfo.NpcTraitDayNightInfo.RainOnWorkSpeedValue = jn.NpcTraitDayNightInfo.RainOnWorkSpeedValue;
			npcTraitInfo.NpcTraitDayNightInfo.RainOffWorkSpeedValue = jn.NpcTraitDayNightInfo.RainOffWorkSpeedValue;
			npcTraitInfo.NpcTraitDayNightInfo.SMIDsWhenRainTrue = jn.NpcTraitDayNightInfo.SMIDsWhenRainTrue;
			npcTraitInfo.NpcTraitRoomInfo.WantedSize = jn.NpcTraitRoomInfo.WantedSize;
			npcTraitInfo.NpcTraitRoomInfo.WantedBeautyFactor = jn.NpcTraitRoomInfo.WantedBeautyFactor;
			npcTraitInfo.NpcTraitRoomInfo.WantedWindows = jn.NpcTraitRoomInfo.WantedWindows;
			npcTraitInfo.NpcTraitRoomInfo.SMIDsWhenWantedWindowsFalse = jn.NpcTraitRoomInfo.SMIDsWhenWantedWindowsFalse;
			npcTraitInfo.NpcTraitRoomInfo.SMIDsWhenWantedWindowsTrue = jn.NpcTraitRoomInfo.SMIDsWhenWantedWindowsTrue;
			npcTraitInfo.NpcTraitRoomInfo.IsOnlyWood = jn.NpcTraitRoomInfo.IsOnlyWood;
			npcTraitInfo.NpcTraitRoomInfo.SMIDsOnlyWoodFalse = jn.NpcTraitRoomInfo.SMIDsOnlyWoodFalse;
			npcTraitInfo.NpcTraitRoomInfo.SMIDsOnlyWoodTrue = jn.NpcTraitRoomInfo.SMIDsOnlyWoodTrue;
			npcTraitInfo.NpcTraitTradeInfo.PriceInfluence = jn.NpcTraitTradeInfo.PriceInfluence;
			npcTraitInfo.NpcTraitCannibalInfo.TimeWantsHumanMeat = jn.NpcTraitCannibalInfo.TimeWantsHumanMeat;
			npcTraitInfo.NpcTraitCannibalInfo.TimeLeftTrigger = jn.NpcTraitCannibalInfo.TimeLeftTrigger;
			// Unlike the groups above, these three sub-infos are replaced whole by the result of
			// their JSON type's own Convert method. The animal info comes from the member named
			// NpcAnimalInfoX.
			npcTraitInfo.NpcTraitRelationShipInfo = jn.NpcTraitRelationShipInfo.Convert();
			npcTraitInfo.NpcPrisonerInfo = jn.NpcPrisonerInfo.Convert();
			npcTraitInfo.NpcAnimalInfo = jn.NpcAnimalInfoX.Convert();
			npcTraitInfo.NpcAIEventInfo.IsCustomBeakDownEnabled = jn.NpcAIEventInfo.IsCustomBeakDownEnabled;
			npcTraitInfo.NpcAIEventInfo.CostomAIEventBreakDownID = jn.NpcAIEventInfo.CostomAIEventBreakDownID;
			// Registration happens only after every field is filled, so the manager never receives
			// a half-built trait. The log line uses the localized title, not the key.
			NpcTraitManager.LoadTraitInfo(npcTraitInfo);
			Log.Writeln("Trait Loaded " + npcTraitInfo.Title + " | " + npcTraitInfo.TraitType);
		}
		// Conflicts are pairs of trait keys. The plain list and the RS list go to two separate
		// manager methods, and the two lists are never merged.
		foreach (ItemLoader.JsonNpcTraitConflictInfo conflictInfo in o.JsonNpcTraitConflictInfos)
		{
			NpcTraitManager.LoadTraitConflictInfo(conflictInfo.Key0, conflictInfo.Key1);
			Log.Writeln("TraitConflict Loaded " + conflictInfo.Key0 + " | " + conflictInfo.Key1);
		}
		foreach (ItemLoader.JsonNpcTraitConflictInfo conflictInfo in o.JsonNpcTraitConflictInfosRS)
		{
			NpcTraitManager.LoadTraitConflictInfoRS(conflictInfo.Key0, conflictInfo.Key1);
			Log.Writeln("TraitConflictRS Loaded " + conflictInfo.Key0 + " | " + conflictInfo.Key1);
		}
	}

	/// <summary>
	/// Each trust container goes through the Convert chain: container, then trust levels, then
	/// actions. It is handed to AITameManager and logged by its KeyThis.
	/// </summary>
	private static void LoadJsonTrusts()
	{
		string path = ItemLoader.CreatePath("attributes/trusts/trusts.json");
		ItemLoader.JsonNpcTrustInfoMainContainer o = ItemLoader.LoadT<ItemLoader.JsonNpcTrustInfoMainContainer>(path);
		foreach (ItemLoader.JsonNpcTrustInfoContainer jn in o.JsonNpcTrustInfoContainers)
		{
			NpcTrustInfoContainer npcTrustInfoContainer = ItemLoader.Convert(jn);
			AITameManager.LoadFromItemLoader(npcTrustInfoContainer);
			Log.Writeln("TrustInfoContainer Loaded " + npcTrustInfoContainer.KeyThis);
		}
	}

	/// <summary>
	/// Converts the trust levels in file order, so the index of each level in NpcTrustInfos matches
	/// its position in the JSON array.
	/// </summary>
	public static NpcTrustInfoContainer Convert(ItemLoader.JsonNpcTrustInfoContainer j)
	{
		NpcTrustInfoContainer npcTrustInfoContainer = new NpcTrustInfoContainer
		{
			KeyThis = j.KeyThis
		};
		foreach (ItemLoader.JsonNpcTrustInfo j2 in j.JsonNpcTrustInfos)
		{
			npcTrustInfoContainer.NpcTrustInfos.Add(ItemLoader.Convert(j2));
		}
		return npcTrustInfoContainer;
	}

	/// <summary>
	/// Only Title is localized. The JSON field TrustRequired becomes TrustValueRequired, and the
	/// numeric fields are copied as they are.
	/// </summary>
	public static NpcTrustInfo Convert(ItemLoader.JsonNpcTrustInfo j)
	{
		NpcTrustInfo npcTrustInfo = new NpcTrustInfo
		{
			Title = LanguageManager.GetEntry(j.Title),
			TrustValueRequired = j.TrustRequired,
			EquipmentPoints = j.EquipmentPoints,
			ColonyDefence = j.ColonyDefence,
			CurrencyPlus = j.CurrencyPlus
		};
		// Each action is fully converted, and validated by its own Convert, before it is appended.
		// An invalid action therefore throws out of this method and out of LoadJsonTrusts, and the
		// level is never added.
		foreach (ItemLoader.JsonNpcTrustAction j2 in j.NpcTrustActions)
		{
			NpcTrustAction item = ItemLoader.Convert(j2);
			npcTrustInfo.NpcTrustActions.Add(item);
		}
		return npcTrustInfo;
	}

	/// <summary>
	/// Maps one trust action: it resolves the action type by key, loads four sprites with the flag
	/// false, converts the allowed corpse types and attribute modifiers, and only then checks that
	/// the type was recognised.
	/// </summary>
	public static NpcTrustAction Convert(ItemLoader.JsonNpcTrustAction j)
	{
		NpcTrustAction npcTrustAction = new NpcTrustAction
		{
			TrustActionType = AITameManager.GetTrustActionTypeByKey(j.TrustActionType),
			RequiredActionPoints = j.RequiredActionPoints,
			RangeToColonistsStart = j.RangeToColonistsStart,
			RangeToColonistsEnd = j.RangeToColonistsEnd,
			Time = j.Time,
			CommandMsg = j.CommandMsg,
			DescriptionMsg = j.DescriptionMsg,
			IconCommandValid = ItemLoader.LoadSprite(j.IconCommandValid, false),
			IconCommandInvalid = ItemLoader.LoadSprite(j.IconCommandInvalid, false),
			IconNamePanel = ItemLoader.LoadSprite(j.IconNamePanel, false),
			SpriteIcon = ItemLoader.LoadSprite(j.IconSprite, false),
			IsCreateAnimalAttributeCommandInfo = j.IsCreateAnimalAttributeCommandInfo,
			TimeWaitEatCorpse = j.TimeWaitEatCorpse,
			IsAllowedEatDecompisongCorspe = j.IsAllowedEatDecompisongCorspe
		};
		// Each corpse key becomes a butcher type through ItemFoodManager, in list order.
		for (int i = 0; i < j.CorpsesTypesAllowedToEat.Count; i++)
		{
			npcTrustAction.CorpsesTypesAllowedToEat.Add(ItemFoodManager.GetButcherTypeFromKey(j.CorpsesTypesAllowedToEat[i]));
		}
		for (int k = 0; k < j.NpcAttributeInfos.Count; k++)
		{
			// The modifier cause depends only on the action type, so every entry of one action
			// gets the same cause. For example, a COMBAT_VALUES action with two attribute entries
			// gives both entries TRUST_LEVEL, while any other action type gives ANIMAL_COMMAND.
			NpcAttributeManager.ATT_MOD_CAUSE attr_MOD_CAUSE = NpcAttributeManager.ATT_MOD_CAUSE.ANIMAL_COMMAND;
			if (npcTrustAction.TrustActionType == AITameManager.TRUST_ACTION_TYPE.COMBAT_VALUES)
			{
				attr_MOD_CAUSE = NpcAttributeManager.ATT_MOD_CAUSE.TRUST_LEVEL;
			}
			ItemLoader.JsonNpcAttributeInfo jsonNpcAttributeInfo = j.NpcAttributeInfos[k];
			// Trust modifiers are built inline rather than through GetNpcAttributeInfosList, so
			// only these six fields are set on each NpcAttributeInfo.
			npcTrustAction.NpcAttributeInfos.Add(new NpcAttributeInfo
			{
				ID = jsonNpcAttributeInfo.ID,
				AttrType = NpcAttributeManager.GetAttModFromKey(jsonNpcAttributeInfo.AttrType),
				Type = jsonNpcAttributeInfo.Type,
				Value = jsonNpcAttributeInfo.Value,
				SkillMultiplier = jsonNpcAttributeInfo.SkillMultiplier,
				AttrCause = attr_MOD_CAUSE
			});
		}
		// This check runs after the whole object has been built. An unknown TrustActionType key
		// resolves to NULL and throws with the raw key in the message, and nothing here catches
		// it.
		if (npcTrustAction.TrustActionType == AITameManager.TRUST_ACTION_TYPE.NULL)
		{
			throw new Exception("TrustActionType Null: " + j.TrustActionType);
		}
		return npcTrustAction;
	}

	/// <summary>
	/// Each expectation is built from expectations.json, filled group by group, and registered with
	/// NpcExpectationManager.
	/// </summary>
	private static void LoadJsonExpectations()
	{
		string path = ItemLoader.CreatePath("attributes/expectations/expectations.json");
		ItemLoader.JsonNpcExpectationInfoContainer o = ItemLoader.LoadT<ItemLoader.JsonNpcExpectationInfoContainer>(path);
		foreach (ItemLoader.JsonNpcExpectationInfo jn in o.JsonNpcExpectationInfos)
		{
			// Same localization rule as traits: Title and Description are always looked up,
			// EffectPoints only when it is non-empty, and all three raw keys are kept.
			NpcExpectationInfo npcExpectationInfo = new NpcExpectationInfo
			{
				ID = jn.ID,
				Key = jn.Key,
				Title = LanguageManager.GetEntry(jn.Title),
				Description = LanguageManager.GetEntry(jn.Description),
				EffectPoints = ((string.IsNullOrEmpty(jn.EffectPoints)) ? jn.EffectPoints : LanguageManager.GetEntry(jn.EffectPoints)),
				ExpectationType = NpcExpectationManager.GetExpectationTypeByKey(jn.ExpectationType),
				TitleKey = jn.Title,
				DescriptionKey = jn.Description,
				EffectPointsKey = jn.EffectPoints
			};
			// The general and room groups are copied field by field into sub-objects that the new
			// info already owns, so only the values change.
			npcExpectationInfo.NpcExpectationGeneralInfo.SMIDsWhenNotMet = jn.NpcExpectationGeneralInfo.SMIDsWhenNotMet;
			npcExpectationInfo.NpcExpectationGeneralInfo.SMIDsWhenMet = jn.NpcExpectationGeneralInfo.SMIDsWhenMet;
			npcExpectationInfo.NpcExpectationRoomInfo.WantedSize = jn.NpcExpectationRoomInfo.WantedSize;
			npcExpectationInfo.NpcExpectationRoomInfo.WantedBeautyFactor = jn.NpcExpectationRoomInfo.WantedBeautyFactor;
			npcExpectationInfo.NpcExpectationRoomInfo.SMIDsWhenOpenToNature = jn.NpcExpectationRoomInfo.SMIDsWhenOpenToNature;
			npcExpectationInfo.NpcExpectationRoomInfo.SMIDsWhenNotBedRoom = jn.NpcExpectationRoomInfo.SMIDsWhenNotBedRoom;
			npcExpectationInfo.NpcExpectationRoomInfo.SMIDsWhenOpenConnection = jn.NpcExpectationRoomInfo.SMIDsWhenOpenConnection;
			npcExpectationInfo.NpcExpectationRoomInfo.SMIDsWhenOtherColonistShares = jn.NpcExpectationRoomInfo.SMIDsWhenOtherColonistShares;
			npcExpectationInfo.NpcExpectationRoomInfo.SMIDRoomSizeSmall = jn.NpcExpectationRoomInfo.SMIDRoomSizeSmall;
			npcExpectationInfo.NpcExpectationRoomInfo.SMIDRoomSizeLarge = jn.NpcExpectationRoomInfo.SMIDRoomSizeLarge;
			npcExpectationInfo.NpcExpectationRoomInfo.SMIDRoomBeautyLow = jn.NpcExpectationRoomInfo.SMIDRoomBeautyLow;
			npcExpectationInfo.NpcExpectationRoomInfo.SMIDRoomBeautyHigh = jn.NpcExpectationRoomInfo.SMIDRoomBeautyHigh;
			// The furniture probability lists go through static converters nested in the JSON
			// type. The community and hospital room infos are replaced whole by
			// JsonNpcExpectationInfo.Convert overloads.
			npcExpectationInfo.NpcExpectationRoomFurnitueInfo.IDProbabilityInfos = ItemLoader.JsonNpcExpectationInfo.JsonNpcExpectationIDProbabilityInfoX.Convert(jn.NpcExpectationRoomFurnitueInfo.IDProbabilityInfos);
			npcExpectationInfo.NpcExpectationRoomFurnitueInfo.KeyProbabilityInfos = ItemLoader.JsonNpcExpectationInfo.JsonNpcExpectationKeyProbabilityInfoX.Convert(jn.NpcExpectationRoomFurnitueInfo.KeyProbabilityInfos);
			npcExpectationInfo.NpcExpectationRoomFurnitueInfo.SMIDsWhenMet = jn.NpcExpectationRoomFurnitueInfo.SMIDsWhenMet;
			npcExpectationInfo.NpcExpectationRoomFurnitueInfo.SMIDsWhenNotMet = jn.NpcExpectationRoomFurnitueInfo.SMIDsWhenNotMet;
			npcExpectationInfo.NpcExpectationCommunityRoomInfo = ItemLoader.JsonNpcExpectationInfo.Convert(jn.NpcExpectationCommunityRoomInfo);
			npcExpectationInfo.NpcExpectationHospitalRoomInfo = ItemLoader.JsonNpcExpectationInfo.Convert(jn.NpcExpectationHospitalRoomInfo);
			NpcExpectationManager.LoadNpcExpectationInfo(npcExpectationInfo);
			Log.Writeln("Expectation Loaded " + npcExpectationInfo.Title + " | " + npcExpectationInfo.ExpectationType);
		}
	}

	/// <summary>
	/// Each radio message is converted, added to AIRadioMessageManager and logged by its localized
	/// title.
	/// </summary>
	private static void LoadJsonAIRadioMessages()
	{
		string path = ItemLoader.CreatePath("ai/airadiomessages/airadiomessages.json");
		ItemLoader.JsonAIRadioMessagesContainer o = ItemLoader.LoadT<ItemLoader.JsonAIRadioMessagesContainer>(path);
		foreach (ItemLoader.JsonAIRadioMessageInfo j in o.AIRadioMessageInfos)
		{
			AIRadioMessageInfo airadioMessageInfo = ItemLoader.Convert(j);
			AIRadioMessageManager.AddFromItemLoader(airadioMessageInfo);
			Log.Writeln("Loaded AIRadioMessage: " + airadioMessageInfo.Title);
		}
	}

	/// <summary>
	/// Float prices become decimals and are rounded to two places. The decimal(float) constructor
	/// keeps about seven significant digits, and decimal.Round rounds halves to even. For example,
	/// 1.005f becomes 1.005 and then 1.00, while 1.015f becomes 1.02.
	/// </summary>
	public static AIRadioMessageInfo Convert(ItemLoader.JsonAIRadioMessageInfo j)
	{
		AIRadioMessageInfo airadioMessageInfo = new AIRadioMessageInfo
		{
			KeyThis = j.KeyThis,
			MessageType = AIRadioMessageManager.GetMessageTypeOfKey(j.MessageType),
			Sprite = ItemLoader.LoadSprite(j.Sprite, false),
			SpriteInvalid = ItemLoader.LoadSprite(j.SpriteInvalid, false),
			Title = LanguageManager.GetEntry(j.Title),
			PriceGeneral = decimal.Round(new decimal(j.PriceGeneral), 2),
			Time = j.Time,
			TimeDown = j.TimeDown,
			TimeSteps = j.TimeSteps,
			TimePrice = decimal.Round(new decimal(j.TimePrice), 2),
			TimeCall = j.TimeCall,
			AIEventIDReleated = j.AIEventIDReleated,
			AIEventCoolDownTime = j.AIEventCoolDownTime
		};
		// Each per-slot price gets the same float-to-decimal conversion and two-place rounding,
		// and the list keeps the JSON order.
		foreach (float d in j.PerSlotPrices)
		{
			airadioMessageInfo.PerSlotPrices.Add(decimal.Round(new decimal(d), 2));
		}
		// Option controllers are converted by a static helper nested in the JSON message type and
		// appended in order.
		foreach (ItemLoader.JsonAIRadioMessageInfo.JsonAIRadioMessageOptionController j2 in j.AIRadioMessageOptionControllers)
		{
			airadioMessageInfo.AIRadioMessageOptionControllers.Add(ItemLoader.JsonAIRadioMessageInfo.Convert(j2));
		}
		return airadioMessageInfo;
	}

	/// <summary>
	/// All wildfire events are loaded before any volcano event. Both kinds go to
	/// EnvironmentEventManager.LoadFromItemLoader, and the overload is chosen by the converted
	/// type.
	/// </summary>
	private static void LoadJsonEVEvents()
	{
		string path = ItemLoader.CreatePath("environment/ev_events.json");
		ItemLoader.JsonEVEventsContainer o = ItemLoader.LoadT<ItemLoader.JsonEVEventsContainer>(path);
		foreach (ItemLoader.JsonEVEventWildFireInfo j in o.EVEventWildFireInfos)
		{
			EVEventWildFireInfo evEventWildFireInfo = ItemLoader.Convert(j);
			EnvironmentEventManager.LoadFromItemLoader(evEventWildFireInfo);
			Log.Writeln("Loaded EVEventWildFire: " + evEventWildFireInfo.KeyThis);
		}
		foreach (ItemLoader.JsonEVEventVolcanoInfo j2 in o.EVEventVolcanoInfos)
		{
			EVEventVolcanoInfo evEventVolcanoInfo = ItemLoader.Convert(j2);
			EnvironmentEventManager.LoadFromItemLoader(evEventVolcanoInfo);
			Log.Writeln("Loaded EVEventVolcano: " + evEventVolcanoInfo.KeyThis);
		}
	}

	/// <summary>
	/// A wildfire needs only its key and FirePower, so this is a plain copy.
	/// </summary>
	private static EVEventWildFireInfo Convert(ItemLoader.JsonEVEventWildFireInfo j)
	{
		EVEventWildFireInfo evEventWildFireInfo = new EVEventWildFireInfo
		{
			KeyThis = j.KeyThis,
			FirePower = j.FirePower
		};
		return evEventWildFireInfo;
	}

	/// <summary>
	/// Copies the volcano's scalar settings, then converts each chunk spawn entry with the
	/// converter nested in the JSON type.
	/// </summary>
	private static EVEventVolcanoInfo Convert(ItemLoader.JsonEVEventVolcanoInfo j)
	{
		EVEventVolcanoInfo evEventVolcanoInfo = new EVEventVolcanoInfo
		{
			KeyThis = j.KeyThis,
			KeyAudioVolcanoEruption = j.KeyAudioVolcanoEruption,
			WeatherID = j.WeatherID,
			EventTime = j.EventTime
		};
		foreach (ItemLoader.JsonEVEventVolcanoInfo.JsonVolcanoChunkSpawnInfo j2 in j.VolcanoChunkSpawnInfos)
		{
			evEventVolcanoInfo.VolcanoChunkSpawnInfos.Add(ItemLoader.JsonEVEventVolcanoInfo.Convert(j2));
		}
		return evEventVolcanoInfo;
	}

	/// <summary>
	/// Nothing runs until the enumerator is first advanced; that is when the file is read. It then
	/// yields null after each record, so each advance loads one record. Under Unity's coroutine
	/// runner, that means one record per frame. All face sets come before any colour set, and all
	/// colour sets come before any indexer.
	/// </summary>
	private static IEnumerator LoadAnimalFaceSets()
	{
		string destination = ItemLoader.CreatePath("creatures/animals/animalcreator.json");
		ItemLoader.JsonAnimalFaceSetContainer jc = ItemLoader.LoadT<ItemLoader.JsonAnimalFaceSetContainer>(destination);
		foreach (ItemLoader.JsonAnimalFaceSet j in jc.AnimalFaceSets)
		{
			AnimalFaceSet a = ItemLoader.Convert(j);
			NpcCustomizationManager.LoadFromItemLoader(a);
			yield return null;
		}
		foreach (ItemLoader.JsonAnimalColorSet j2 in jc.AnimalColorSets)
		{
			AnimalColorSet a2 = ItemLoader.Convert(j2);
			NpcCustomizationManager.LoadFromItemLoader(a2);
			yield return null;
		}
		foreach (ItemLoader.JsonAnimalColorSetIndexer j3 in jc.AnimalColorSetIndexers)
		{
			AnimalColorSetIndexer a3 = ItemLoader.Convert(j3);
			NpcCustomizationManager.LoadFromItemLoader(a3);
			yield return null;
		}
		yield break;
	}

	/// <summary>
	/// Loads eight face materials, one per expression and blink state, each with the flags false
	/// and true.
	/// </summary>
	private static AnimalFaceSet Convert(ItemLoader.JsonAnimalFaceSet j)
	{
		AnimalFaceSet result = new AnimalFaceSet
		{
			KeyThis = j.KeyThis,
			MaterialNormal = ItemLoader.LoadMaterial(j.MaterialNormal, false, true),
			MaterialNormalBlink = ItemLoader.LoadMaterial(j.MaterialNormalBlink, false, true),
			MaterialAngry = ItemLoader.LoadMaterial(j.MaterialAngry, false, true),
			MaterialAngryBlink = ItemLoader.LoadMaterial(j.MaterialAngryBlink, false, true),
			MaterialDead = ItemLoader.LoadMaterial(j.MaterialDead, false, true),
			MaterialHurt = ItemLoader.LoadMaterial(j.MaterialHurt, false, true),
			MaterialSleep = ItemLoader.LoadMaterial(j.MaterialSleep, false, true),
			MaterialHappy = ItemLoader.LoadMaterial(j.MaterialHappy, false, true)
		};
		return result;
	}

	/// <summary>
	/// Each colour string is parsed by LoadColor and cast to Color32. The set is rejected unless it
	/// has at least one colour and Valids and SpawnC each have exactly as many entries as Colors.
	/// For example, three colours with three Valids but two SpawnC throws "Cannot load
	/// animalcolorset" and the key.
	/// </summary>
	private static AnimalColorSet Convert(ItemLoader.JsonAnimalColorSet j)
	{
		AnimalColorSet animalColorSet = new AnimalColorSet
		{
			KeyThis = j.KeyThis,
			Valids = j.Valids,
			SpawnC = j.SpawnC
		};
		foreach (string str in j.Colors)
		{
			animalColorSet.Colors.Add((Color32)ItemLoader.LoadColor(str));
		}
		if (animalColorSet.Colors.Count == 0 || animalColorSet.Colors.Count != animalColorSet.Valids.Count || animalColorSet.Colors.Count != animalColorSet.SpawnC.Count)
		{
			throw new Exception("Cannot load animalcolorset " + animalColorSet.KeyThis);
		}
		return animalColorSet;
	}

	/// <summary>
	/// Copies the key, the default flag and the index sets directly, without checking them against
	/// any colour set.
	/// </summary>
	private static AnimalColorSetIndexer Convert(ItemLoader.JsonAnimalColorSetIndexer j)
	{
		AnimalColorSetIndexer result = new AnimalColorSetIndexer
		{
			KeyThis = j.KeyThis,
			IsDefault = j.IsDefault,
			ColorIndexSets = j.ColorIndexSets
		};
		return result;
	}

	/// <summary>
	/// All male and then all female hair sets are converted and registered during the first advance
	/// of the enumerator. The single yield comes only after that, so this coroutine does not spread
	/// its work over frames.
	/// </summary>
	private static IEnumerator LoadColonistCreator()
	{
		string destination = ItemLoader.CreatePath("creatures/colonistcreator/colonistcreator.json");
		ItemLoader.JsonColonistCreatorContainer jc = ItemLoader.LoadT<ItemLoader.JsonColonistCreatorContainer>(destination);
		foreach (ItemLoader.JsonNpcHairSet j in jc.NpcHairSetsMale)
		{
			NpcCustomizationManager.LoadNpcHairSetMale(ItemLoader.Convert(j));
		}
		foreach (ItemLoader.JsonNpcHairSet j2 in jc.NpcHairSetsFemale)
		{
			NpcCustomizationManager.LoadNpcHairSetFemale(ItemLoader.Convert(j2));
		}
		yield return null;
		yield break;
	}

	/// <summary>
	/// The hair set's title is localized. Two sprites and two textures are loaded, each with the
	/// flag false.
	/// </summary>
	private static NpcHairSet Convert(ItemLoader.JsonNpcHairSet j)
	{
		return new NpcHairSet
		{
			ID = j.ID,
			Title = LanguageManager.GetEntry(j.Title),
			ItemSprite = ItemLoader.LoadSprite(j.ItemSprite, false),
			SpriteSprite = ItemLoader.LoadSprite(j.SpriteSprite, false),
			TextureSprite = ItemLoader.LoadTexture2D(j.TextureSprite, false),
			TextureHair = ItemLoader.LoadTexture2D(j.TextureHair, false)
		};
	}

	/// <summary>
	/// Each achievement goal is converted with its goal infos, added to AIAchievementManager and
	/// logged by KeyThis.
	/// </summary>
	private static void LoadJsonAIAchievements()
	{
		string path = ItemLoader.CreatePath("ai/aiachievements/aiachievements.json");
		ItemLoader.JsonAchivementsContainer o = ItemLoader.LoadT<ItemLoader.JsonAchivementsContainer>(path);
		foreach (ItemLoader.JsonAchievementGoal j in o.AchievementGoals)
		{
			AchievementGoal achievementGoal = ItemLoader.Convert(j);
			AIAchievementManager.AddFromItemLoader(achievementGoal);
			Log.Writeln("Loaded AIAchievement: " + achievementGoal.KeyThis);
		}
	}

	/// <summary>
	/// The verify type is resolved by key, and the goal infos are converted in file order.
	/// </summary>
	public static AchievementGoal Convert(ItemLoader.JsonAchievementGoal j)
	{
		AchievementGoal achievementGoal = new AchievementGoal
		{
			KeyThis = j.KeyThis,
			Title = LanguageManager.GetEntry(j.Title),
			AchievementVerifyType = AIAchievementManager.GetAchievementVerifyTypeOfKey(j.AchievementVerifyType)
		};
		foreach (ItemLoader.JsonAchivementGoalInfo j2 in j.AchievementGoalInfos)
		{
			achievementGoal.AchievementGoalInfos.Add(ItemLoader.Convert(j2));
		}
		return achievementGoal;
	}

	/// <summary>
	/// Only the goal kind is resolved by key. The item IDs, counts and values for the default, SE,
	/// build-component and combined variants are copied as they are.
	/// </summary>
	public static AchievementGoalInfo Convert(ItemLoader.JsonAchivementGoalInfo j)
	{
		AchievementGoalInfo achievementGoalInfo = new AchievementGoalInfo
		{
			AchievemenGoal = AIAchievementManager.GetAchievementGoalOfKey(j.AchivemenGoal),
			CountDefault = j.CountDefault,
			ItemIDDefault = j.ItemIDDefault,
			ValueDefault = j.ValueDefault,
			ItemIDSE = j.ItemIDSE,
			ValueSE = j.ValueSE,
			ItemIDBuildComponent = j.ItemIDBuildComponent,
			ItemIDDefaultCombined = j.ItemIDDefaultCombined
		};
		return achievementGoalInfo;
	}

	/// <summary>
	/// Each picture entry from pictureinfos.json is converted, added to BuildPictureManager and
	/// logged with its title and key.
	/// </summary>
	private static void LoadPictureInfos()
	{
		string path = ItemLoader.CreatePath("build/walldecorations/pictureinfos/pictureinfos.json");
		ItemLoader.JsonPictureInfosContainer o = ItemLoader.LoadT<ItemLoader.JsonPictureInfosContainer>(path);
		foreach (ItemLoader.JsonPictureInfo j in o.PictureInfos)
		{
			PictureInfo pictureInfo = ItemLoader.Convert(j);
			BuildPictureManager.AddFromItemLoader(pictureInfo);
			Log.Writeln("PictureInfo Loaded " + pictureInfo.Title + " | " + pictureInfo.Key);
		}
	}

	/// <summary>
	/// The icon, locked icon and picture texture are loaded with the flag false. Type and section
	/// are resolved through BuildPictureManager, and the achievement requirement is copied
	/// unchanged.
	/// </summary>
	public static PictureInfo Convert(ItemLoader.JsonPictureInfo j)
	{
		PictureInfo pictureInfo = new PictureInfo
		{
			Key = j.Key,
			Title = LanguageManager.GetEntry(j.Title),
			SpriteIcon = ItemLoader.LoadSprite(j.SpriteIcon, false),
			SpriteIconLocked = ItemLoader.LoadSprite(j.SpriteIconLocked, false),
			TexturePicture = ItemLoader.LoadTexture2D(j.TexturePicture, false),
			PictureType = BuildPictureManager.GetPictureTypeOfKey(j.PictureType),
			PictureSection = BuildPictureManager.GetPictureSectionOfKey(j.PictureSection),
			IsAchivementRequired = j.IsAchivementRequired,
			AchievementKey = j.AchievementKey
		};
		return pictureInfo;
	}

	/// <summary>
	/// Builds each tutorial section with its page infos and arrows nested inside, then registers it
	/// with TutorialManager. Unlike the other loaders, it writes no log line.
	/// </summary>
	private static void LoadTutorial()
	{
		string path = ItemLoader.CreatePath("tutorial/tutorial.json");
		ItemLoader.JsonTutorialContainer o = ItemLoader.LoadT<ItemLoader.JsonTutorialContainer>(path);
		foreach (ItemLoader.JsonTutorialSection jsonTutorialSection in o.JsonTutorialSections)
		{
			// The flags map one to one, but a few differ in spelling between the JSON and runtime
			// types (the hospital-room and colonist-request triggers), so each side must be edited
			// by its own name.
			TutorialManager.TutorialSection tutorialSection = new TutorialManager.TutorialSection
			{
				Key = jsonTutorialSection.Key,
				Pages = jsonTutorialSection.Pages,
				IsLockedByDemo = jsonTutorialSection.IsLockedByDemo,
				IsTriggeredAlways = jsonTutorialSection.IsTriggeredAlways,
				IsAllowPrevSection = jsonTutorialSection.IsAllowPrevSection,
				IsAllowNextSection = jsonTutorialSection.IsAllowNextSection,
				TriggersScienceField = jsonTutorialSection.TriggersScienceField,
				TriggersBuildComponents = jsonTutorialSection.TriggersBuildComponents,
				TriggersBuildComponentsBuild = jsonTutorialSection.TriggersBuildComponentsBuild,
				IsTriggeredByFirstCombat = jsonTutorialSection.IsTriggeredByFirstCombat,
				IsTriggeredByFirstUpgradedWeapons = jsonTutorialSection.IsTriggeredByFirstUpgradedWeapons,
				IsTriggeredByFirstPet = jsonTutorialSection.IsTriggeredByFirstPet,
				IsTriggeredByFirstSquad = jsonTutorialSection.IsTriggeredByFirstSquad,
				IsTriggeredByFirstPrisoner = jsonTutorialSection.IsTriggeredByFirstPrisoner,
				IsTriggeredByFirstStatus = jsonTutorialSection.IsTriggeredByFirstStatus,
				IsTriggeredByFirstTrader = jsonTutorialSection.IsTriggeredByFirstTrader,
				IsTriggeredByFirstRoomOccupancy = jsonTutorialSection.IsTriggeredByFirstRoomOccupancy,
				IsTriggeredByFirstCommunityRoom = jsonTutorialSection.IsTriggeredByFirstCommunityRoom,
				IsTriggeredByFirsthospitalRoom = jsonTutorialSection.IsTriggeredByFirstHospitalRoom,
				IsTriggeredByFirstColonistRequest = jsonTutorialSection.IsTriggeredByFirstColonistRquest,
				IsVisibleAlways = jsonTutorialSection.IsVisibleAlways,
				IsVisibleByScienceField = jsonTutorialSection.IsVisibleByScienceField
			};
			foreach (ItemLoader.JsonTutorialSection.JsonTutorialPageInfo jsonTutorialPageInfo in jsonTutorialSection.TutorialPageInfos)
			{
				// One page info per JSON page, keyed by PageIndex. Arrows are appended in file
				// order, then the page is added to the section.
				TutorialManager.TutorialSection.TutorialPageInfo tutorialPageInfo = new TutorialManager.TutorialSection.TutorialPageInfo
				{
					PageIndex = jsonTutorialPageInfo.PageIndex
				};
				foreach (ItemLoader.JsonTutorialSection.JsonTutorialSectionArrow jsonTutorialSectionArrow in jsonTutorialPageInfo.TutorialSectionArrows)
				{
					TutorialManager.TutorialSection.TutorialSectionArrow item = new TutorialManager.TutorialSection.TutorialSectionArrow
					{
						Position = jsonTutorialSectionArrow.Position,
						Rotation = jsonTutorialSectionArrow.Rotation,
						Text = jsonTutorialSectionArrow.Text,
						IsMovementOn = jsonTutorialSectionArrow.IsMovementOn,
						IsBoundRight = jsonTutorialSectionArrow.IsBoundRight,
						IsBoundTop = jsonTutorialSectionArrow.IsBoundTop
					};
					tutorialPageInfo.TutorialSectionArrows.Add(item);
				}
				tutorialSection.TutorialPageInfos.Add(tutorialPageInfo);
			}
			TutorialManager.LoadTutorialSection(tutorialSection);
		}
	}

	public static string LOC_RES_FOLDER = string.Empty;

	/// <summary>
	/// Pairs of current and maximum counters, each starting at 1. The maxima are 7 for general
	/// init, 32 for BC and 17 for items.
	/// </summary>
	private static int maxInit = 7;

	private static int currentInit = 1;

	private static int currentInitBC = 1;

	private static int maxInitBC = 32;

	private static int currentInitItems = 1;

	private static int maxInitItems = 17;

	[Serializable]
	public partial class JsonInit
	{
		public JsonInit()
		{
		}

		/// <summary>
		/// The tutorial state is not stored here; it is produced by TutorialManager.Save and
		/// applied back through TutorialManager.Load.
		/// </summary>
		public static ItemLoader.JsonInit.JsonTutorial ConvertTutorial()
		{
			return TutorialManager.Save();
		}

		public static void SetTutorial(ItemLoader.JsonInit.JsonTutorial save)
		{
			TutorialManager.Load(save);
		}

		/// <summary>
		/// The defaults are German as the language, language selection at start switched on, and
		/// fresh settings and tutorial objects.
		/// </summary>
		public string Language = "de";

		/// <summary>
		/// Taken from Settings.LAST_UPDATE each time an instance is constructed.
		/// </summary>
		public string LastUpdate = Settings.LAST_UPDATE;

		public string SaveFileDelete = string.Empty;

		public string SaveFilesAllowed = string.Empty;

		public bool IsLanguageSelectOnStart = true;

		public ItemLoader.JsonInit.JsonSettings SaveSettings = new ItemLoader.JsonInit.JsonSettings();

		public ItemLoader.JsonInit.JsonTutorial SaveTutorial = new ItemLoader.JsonInit.JsonTutorial();
	}

	/// <summary>
	/// Serializable wrapper holding one AI player statistic, with a new instance created for every
	/// wrapper.
	/// </summary>
	[Serializable]
	public class JsonStatistics
	{
		public JsonStatistics()
		{
		}

		public SaveAIPlayerStatistic AIPlayerStatistic = new SaveAIPlayerStatistic();
	}
}
