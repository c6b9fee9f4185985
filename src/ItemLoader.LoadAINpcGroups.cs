/*
 * Turns deserialized AI JSON data into runtime objects and hands each one to its manager. The data
 * covers factions, NPC group create infos and their component infos, dialogs, and quest create
 * infos. Each Load method builds a path with CreatePath, reads it through LoadT, and converts
 * every container with the Convert overload picked by its JSON type. It then registers the result
 * through a LoadFromItemLoader or LoadAIDialogContainer call and logs its key. Converters mostly
 * copy fields, map string keys to typed values through manager lookups, and recurse into nested
 * lists. Group conversion checks equip and schedule keys against AINpcCreateManager, so those must
 * already be known there.
 */
using System;
using UnityEngine.Networking;
using UnityEngine;
using System.Security.Cryptography;
using System.Security.Claims;
using System.Security.Policy;
using System.Runtime.CompilerServices;
using System.Text;
using UnityEngine.UI;
using TMPro;
using UnityEngine.EventSystems;

public static partial class ItemLoader
{
    /// <summary>
    /// Registers one group load container's component infos in ten loops with a fixed order: equip,
    /// attack, supply bag, schedule, clothes, group spawn, animal spawn, behavior, appearance,
    /// interaction. Each entry is converted, passed to the LoadFromItemLoader overload for its
    /// type, then logged by key. Nothing here catches exceptions. A throwing conversion or
    /// registration stops the remaining entries and categories, and entries already registered stay
    /// registered.
    /// </summary>
    private static void LoadJsonAIGroupContainersAll(JsonAINpcGroupLoadInfoContainer j)
    {
        foreach (JsonAINpcCreateEquipInfo jsonInfo in j.AINpcCreateEquipInfos)
        {
            // The loop variable's static type selects the Convert overload. Every loop below
            // repeats this convert, register, log sequence with its own types.
            AINpcCreateEquipInfo info = Convert(jsonInfo);
            AINpcCreateManager.LoadFromItemLoader(info);
            // The log line comes only after registration returns, so the last logged key is the
            // entry before any one that failed.
            Log.Writeln("Loaded AIGroup EquipInfo: " + info.KeyThis);
        }

        foreach (JsonAINpcGroupAttackInfo jsonInfo in j.AINpcCreateAttackInfos)
        {
            AINpcGroupAttackInfo info = Convert(jsonInfo);
            AINpcCreateManager.LoadFromItemLoader(info);
            Log.Writeln("Loaded AIGroup AttackInfo: " + info.KeyThis);
        }

        foreach (JsonAINpcCreateSupplyBagInfo jsonInfo in j.AINpcCreateSupplyBagInfos)
        {
            AINpcCreateSupplyBagInfo info = Convert(jsonInfo);
            AINpcCreateManager.LoadFromItemLoader(info);
            Log.Writeln("Loaded AIGroup SupplyInfo: " + info.KeyThis);
        }

        foreach (JsonAINpcCreateScheduleInfo jsonInfo in j.AINpcCreateScheduleInfos)
        {
            AINpcCreateScheduleInfo info = Convert(jsonInfo);
            AINpcCreateManager.LoadFromItemLoader(info);
            Log.Writeln("Loaded AIGroup ScheduleInfo: " + info.KeyThis);
        }

        foreach (JsonAINpcCreateClothesInfo jsonInfo in j.AINpcCreateClothesInfos)
        {
            AINpcCreateClothesInfo info = Convert(jsonInfo);
            AINpcCreateManager.LoadFromItemLoader(info);
            Log.Writeln("Loaded AIGroup ClothesInfo: " + info.KeyThis);
        }

        foreach (JsonAINpcGroupSpawnInfo jsonInfo in j.AINpcGroupSpawnInfos)
        {
            AINpcGroupSpawnInfo info = Convert(jsonInfo);
            AINpcCreateManager.LoadFromItemLoader(info);
            Log.Writeln("Loaded AIGroup GroupSpawnInfo: " + info.KeyThis);
        }

        foreach (JsonAINpcGroupAnimalSpawnInfo jsonInfo in j.AINpcGroupAnimalSpawnInfos)
        {
            AINpcGroupAnimalSpawnInfo info = Convert(jsonInfo);
            AINpcCreateManager.LoadFromItemLoader(info);
            Log.Writeln("Loaded AIGroup GroupAnimalSpawnInfo: " + info.KeyThis);
        }

        foreach (JsonAINpcGroupBehaviorInfo jsonInfo in j.AINpcGroupBehaviorInfos)
        {
            AINpcGroupBehaviorInfo info = Convert(jsonInfo);
            AINpcCreateManager.LoadFromItemLoader(info);
            Log.Writeln("Loaded AIGroup GroupBehaviorInfo: " + info.KeyThis);
        }

        foreach (JsonAINpcGroupAppearanceInfo jsonInfo in j.AINpcGroupAppearanceInfos)
        {
            AINpcGroupAppearanceInfo info = Convert(jsonInfo);
            AINpcCreateManager.LoadFromItemLoader(info);
            Log.Writeln("Loaded AIGroup GroupAppearanceInfo: " + info.KeyThis);
        }

        foreach (JsonAINpcGroupInteractionInfo jsonInfo in j.AINpcGroupInteractionInfos)
        {
            AINpcGroupInteractionInfo info = Convert(jsonInfo);
            AINpcCreateManager.LoadFromItemLoader(info);
            Log.Writeln("Loaded AIGroup InteractionInfo : " + info.KeyThis);
        }
    }

    /// <summary>
    /// Reads the faction file named relative to CreatePath and converts each faction container in
    /// the order the file lists them. Each container goes to AIFactionManager, then its KeyThis is
    /// logged. A failure in any conversion leaves the factions before it registered and skips the
    /// rest.
    /// </summary>
    private static void LoadJsonAIFactions()
    {
        string path = ItemLoader.CreatePath("ai/aifactions/aifactions.json");
        JsonAIFactionInfoMainContainer jsonAIFactionInfoMainContainer = ItemLoader.LoadT<JsonAIFactionInfoMainContainer>(path);
        foreach (JsonAIFactionInfoContainer j in jsonAIFactionInfoMainContainer.AIFactionInfoContainers)
        {
            AIFactionInfoContainer aifactionInfoContainer = Convert(j);
            AIFactionManager.LoadFromItemLoader(aifactionInfoContainer);
            Log.Writeln("Loaded AIFaction: " + aifactionInfoContainer.KeyThis);
        }
    }

    /// <summary>
    /// Builds a faction container from three parts, each through its own overload. KeyThis is
    /// copied unchanged and is the key LoadJsonAIFactions logs.
    /// </summary>
    public static AIFactionInfoContainer Convert(JsonAIFactionInfoContainer j)
    {
        AIFactionInfoContainer result = new AIFactionInfoContainer
        {
            KeyThis = j.KeyThis,
            AIFactionInfoGeneral = Convert(j.AIFactionInfoGeneral),
            AIFactionInfoFR = Convert(j.AIFactionInfoFR),
            AIFactionInfoRadioCalls = Convert(j.AIFactionInfoRadioCalls)
        };
        return result;
    }

    /// <summary>
    /// Title and Description go through LanguageManager.GetEntry, so the JSON holds language entry
    /// keys rather than display text. The sprite is loaded at conversion time, not on first use.
    /// </summary>
    public static AIFactionInfoGeneral Convert(JsonAIFactionInfoGeneral j)
    {
        AIFactionInfoGeneral result = new AIFactionInfoGeneral
        {
            Title = LanguageManager.GetEntry(j.Title),
            Description = LanguageManager.GetEntry(j.Description),
            SpriteFaction = ItemLoader.LoadSprite(j.SpriteFaction, false),
            SortID = j.SortID,
            IsLockedByDemo = j.IsLockedByDemo
        };
        return result;
    }

    /// <summary>
    /// The six ID lists are assigned straight across. The two FRC lists are filled entry by entry,
    /// so the code depends on a new AIFactionInfoFR already having FRCsOnlyAllowed and
    /// FRCsNotAllowed created.
    /// </summary>
    public static AIFactionInfoFR Convert(JsonAIFactionInfoFR j)
    {
        AIFactionInfoFR aifactionInfoFR = new AIFactionInfoFR
        {
            ItemFRIDsAttackGroup = j.ItemFRIDsAttackGroup,
            ItemFRIDsQuestCompleted = j.ItemFRIDsQuestCompleted,
            ItemFRIDsQuestFailed = j.ItemFRIDsQuestFailed,
            ItemFRIDsSendWay = j.ItemFRIDsSendWay,
            ItemFRIDsSoldColonistGlobal = j.ItemFRIDsSoldColonistGlobal,
            ItemsFRSpecialAddStartNewGame = j.ItemsFRSpecialAddStartNewGame
        };
        // Each string key becomes a typed value through AIFactionManager.GetFCRTypeByKey, in JSON
        // order. An empty key list leaves the typed list empty.
        foreach (string key in j.FRCsOnlyAllowed)
        {
            aifactionInfoFR.FRCsOnlyAllowed.Add(AIFactionManager.GetFCRTypeByKey(key));
        }

        foreach (string key in j.FRCsNotAllowed)
        {
            aifactionInfoFR.FRCsNotAllowed.Add(AIFactionManager.GetFCRTypeByKey(key));
        }

        return aifactionInfoFR;
    }

    public static AIFactionInfoRadioCalls Convert(JsonAIFactionInfoRadioCalls j)
    {
        AIFactionInfoRadioCalls result = new AIFactionInfoRadioCalls();
        return result;
    }
    /// <summary>
    /// Reads the group file and registers each converted group create container. Every group
    /// entry's conversion checks its equip and schedule keys against AINpcCreateManager, so this
    /// has to run once those are known there. Otherwise the first unknown key throws, earlier
    /// containers stay registered and later ones are skipped.
    /// </summary>
    private static void LoadJsonAIGroups()
    {
        string path = ItemLoader.CreatePath("ai/aigroups/aigroups.json");
        JsonAINpcGroupCreateInfoMainContainer jsonAINpcGroupCreateInfoMainContainer = ItemLoader.LoadT<JsonAINpcGroupCreateInfoMainContainer>(path);
        foreach (JsonAINpcGroupCreateInfoContainer j in jsonAINpcGroupCreateInfoMainContainer.AINpcGroupCreateInfoContainers)
        {
            AINpcGroupCreateInfoContainer aINpcGroupCreateInfoContainer = Convert(j);
            AINpcCreateManager.LoadFromItemLoader(aINpcGroupCreateInfoContainer);
            Log.Writeln("Loaded AIGroups: " + aINpcGroupCreateInfoContainer.KeyThis);
        }
    }
    public static AINpcGroupCreateInfoContainer Convert(JsonAINpcGroupCreateInfoContainer j)
    {
        // Only KeyThis is set here; the entries are added one by one below, so the container's
        // list must exist after construction.
        AINpcGroupCreateInfoContainer ainpcGroupCreateInfoContainer = new AINpcGroupCreateInfoContainer
        {
            KeyThis = j.KeyThis
        };
        foreach (JsonAINpcGroupCreateInfo j2 in j.AINpcGroupCreateInfos)
        {
            // The container itself is passed along with each entry, only so a schedule error
            // message can name the container.
            ainpcGroupCreateInfoContainer.AINpcGroupCreateInfos.Add(Convert(j2, j));
        }
        return ainpcGroupCreateInfoContainer;
    }

    /// <summary>
    /// Converts one group create entry. The KS parts only carry keys, while status and SE chance
    /// info are converted in full. The object initializer runs in written order, so the equip key
    /// check inside the AINpcCreateEquipInfoKS overload fires before the schedule check below. For
    /// an entry whose equip and schedule keys are both unknown, only the equip error is raised.
    /// </summary>
    public static AINpcGroupCreateInfo Convert(JsonAINpcGroupCreateInfo j, JsonAINpcGroupCreateInfoContainer jMain) {
        AINpcGroupCreateInfo ainpcGroupCreateInfo = new AINpcGroupCreateInfo
        {
            AITechKey = j.AITechKey,
            WaitTimes = j.WaitTimes,
            WaitTimesCaptive = j.WaitTimesCaptive,
            AINpcGroupSpawnInfoKS = Convert(j.AINpcGroupSpawnInfoKS),
            AINpcGroupAnimalSpawnInfoKS = Convert(j.AINpcGroupAnimalSpawnInfoKS), 
            AINpcGroupBehaviorInfoKS = Convert(j.AINpcGroupBehaviorInfoKS),
            AINpcGroupAppearanceInfoKS = Convert(j.AINpcGroupAppearanceInfoKS),
            AINpcGroupStatusInfo = Convert(j.AINpcGroupStatusInfo),
            AINpcGroupInteractionInfoKS = Convert(j.AINpcGroupInteractionInfoKS),
            AINpcCreateEquipInfoKS = Convert(j.AINpcCreateEquipInfoKS),
            AINpcCreateSEChanceInfo = Convert(j.AINpcCreateSEChanceInfo),
            AINpcCreateScheduleInfoKS = Convert(j.AINpcCreateScheduleInfoKS),
            AINpcCreateSupplyBagInfoKS = Convert(j.AINpcCreateSupplyBagInfoKS),
            AINpcCreateAttackInfoKS = Convert(j.AINpcCreateAttackInfoKS),
            AINpcCreateClothesInfoKS = Convert(j.AINpcCreateClothesInfoKS), 

        };

        // The schedule check runs after the whole object is built. Its message names both keys:
        // schedule key "s1" in container "g1" gives a message ending "s1 | g1". The equip error
        // names neither key.
        if (!AINpcCreateManager.CheckIfAINpcScheduleInfoExists(ainpcGroupCreateInfo.AINpcCreateScheduleInfoKS.KeyInfo))
        {
            throw new System.Exception("Schedule info not existing - " + ainpcGroupCreateInfo.AINpcCreateScheduleInfoKS.KeyInfo + " | " + jMain.KeyThis);
        }

        return ainpcGroupCreateInfo;
    }
    /// <summary>
    /// Like the other KS overloads except the equip one, this copies KeyInfo with no existence
    /// check, so a wrong key passes conversion unnoticed.
    /// </summary>
    public static AINpcGroupSpawnInfoKS Convert(JsonAINpcGroupSpawnInfoKS j)
    {
        AINpcGroupSpawnInfoKS result = new AINpcGroupSpawnInfoKS
        {
            KeyInfo = j.KeyInfo
        };
        return result;
    }
    /// <summary>
    /// Copies the count ranges and TV fields as given. The default and captive single create infos
    /// both go through the same overload, so both get their trait key mapping.
    /// </summary>
    public static AINpcGroupSpawnInfo Convert(JsonAINpcGroupSpawnInfo j)
    {
        AINpcGroupSpawnInfo result = new AINpcGroupSpawnInfo
        {
            KeyThis = j.KeyThis,
            MembersRangeDefault = j.MembersRangeDefault,
            TradersRangeDefault = j.TradersRangeDefault,
            IsUseTVForCount = j.IsUseTVForCount,
            IsStackTVForCount = j.IsStackTVForCount,
            TV_AIPlayerNpcCount = j.TV_AIPlayerNpcCount,
            TV_MembersCount = j.TV_MembersCount,
            TV_TradersCount = j.TV_TradersCount,
            AINpcSingleCreateInfoDefault = ItemLoader.Convert(j.AINpcSingleCreateInfoDefault),
            AINpcSingleCreateInfoCaptive = ItemLoader.Convert(j.AINpcSingleCreateInfoCaptive)
        };
        return result;
    }
    /// <summary>
    /// Key holder only; the key is not checked against the registered animal spawn infos.
    /// </summary>
    private static AINpcGroupAnimalSpawnInfoKS Convert(JsonAINpcGroupAnimalSpawnInfoKS j)
    {
        AINpcGroupAnimalSpawnInfoKS result = new AINpcGroupAnimalSpawnInfoKS
        {
            KeyInfo = j.KeyInfo
        };
        return result;
    }
    /// <summary>
    /// Builds the animal spawn info from its KeyThis and one converted single per JSON entry,
    /// keeping the file's order.
    /// </summary>
    private static AINpcGroupAnimalSpawnInfo Convert(JsonAINpcGroupAnimalSpawnInfo j)
    {
        AINpcGroupAnimalSpawnInfo ainpcGroupAnimalSpawnInfo = new AINpcGroupAnimalSpawnInfo
        {
            KeyThis = j.KeyThis
        };
        foreach (JsonAINpcGroupAnimalSpawnInfoSingle j2 in j.AINpcGroupAnimalSpawnInfoSingles)
        {
            ainpcGroupAnimalSpawnInfo.AINpcGroupAnimalSpawnInfoSingles.Add(Convert(j2));
        }
        return ainpcGroupAnimalSpawnInfo;
    }
    /// <summary>
    /// Probability, creature ID and PR lists and the min and max counts are taken as given, with no
    /// range or length checks. Each color set is converted below and appended in order.
    /// </summary>
    private static AINpcGroupAnimalSpawnInfoSingle Convert(JsonAINpcGroupAnimalSpawnInfoSingle j)
    {
        AINpcGroupAnimalSpawnInfoSingle ainpcGroupAnimalSpawnInfoSingle = new AINpcGroupAnimalSpawnInfoSingle
        {
            ProbabilityThis = j.ProbabilityThis,
            CreatureIDs = j.CreatureIDs,
            CreaturePRs = j.CreaturePRs,
            MaxCount = j.MaxCount,
            MinCount = j.MinCount
        };
        foreach (JsonAIAnimalCreateColorSetInfo j2 in j.ColorSets)
        {
            ainpcGroupAnimalSpawnInfoSingle.ColorSets.Add(Convert(j2));
        }
        return ainpcGroupAnimalSpawnInfoSingle;
    }

    /// <summary>
    /// Each colour channel list goes through LoadColors. IsUseColorSet and PRs are copied
    /// unchanged.
    /// </summary>
    private static AIAnimalCreateColorSetInfo Convert(JsonAIAnimalCreateColorSetInfo j) {

        AIAnimalCreateColorSetInfo AIACSetInfo = new AIAnimalCreateColorSetInfo
        {
            IsUseColorSet = j.IsUseColorSet,
            CR = LoadColors(j.CR),
            CG = LoadColors(j.CG),
            CB = LoadColors(j.CB),
            PRs = j.PRs
        };
        
        return AIACSetInfo;
    }

    /// <summary>
    /// The four numeric limits are copied. Each excluded trait key is mapped through
    /// NpcTraitManager.GetTraitTypeOfKey and appended in JSON order, so an empty list excludes
    /// nothing.
    /// </summary>
    public static AINpcSingleCreateInfo Convert(JsonAINpcSingleCreateInfo j)
    {
        AINpcSingleCreateInfo AINpcSingleCreateInfo = new AINpcSingleCreateInfo
        {
            MaxSkillPoints = j.MaxSkillPoints,
            MaxPerSkill = j.MaxPerSkill,
            MaxTalent = j.MaxTalent,
            PeferCount = j.PeferCount
        };
        foreach (string key in j.TraitsExcluded)
        {
            AINpcSingleCreateInfo.TraitsExcluded.Add(NpcTraitManager.GetTraitTypeOfKey(key));
        }
        return AINpcSingleCreateInfo;
    }
    /// <summary>
    /// Key holder for an interaction info. No check is made that such an info was registered.
    /// </summary>
    public static AINpcGroupInteractionInfoKS Convert(JsonAINpcGroupInteractionInfoKS j)
    {
        AINpcGroupInteractionInfoKS result = new AINpcGroupInteractionInfoKS
        {
            KeyInfo = j.KeyInfo
        };
        return result;
    }
    /// <summary>
    /// The dialog keys are copied as plain strings and are not resolved against loaded dialogs
    /// here. The quest create KS is built by its key-only overload, and trader infos are converted
    /// through the nested type below.
    /// </summary>
    public static AINpcGroupInteractionInfo Convert(JsonAINpcGroupInteractionInfo j)
    {
        AINpcGroupInteractionInfo ainpcGroupInteractionInfo = new AINpcGroupInteractionInfo
        {
            KeyThis = j.KeyThis,
            AIDialogKeysMainPlayer = j.AIDialogKeysMainPlayer,
            AIDialogKeysOtherPlayer = j.AIDialogKeysOtherPlayer,
            AIDialogKeyDefault = j.AIDialogKeyDefault,
            AIDialogKeyCaptive = j.AIDialogKeyCaptive,
            TradeIconCaptive = j.TradeIconCaptive,
            InteractIconCaptive = j.InteractIconCaptive,
            AINpcGroupQuestCreateInfoKS = Convert(j.AINpcGroupQuestCreateInfoKS),

        };
        // Trader entries use the Convert defined on the nested
        // ItemLoader.JsonAINpcGroupInteractionInfo type, not one of this class's overloads.
        foreach (JsonAINpcGroupInteractionInfo.JsonAINpcGroupTraderInfo j2 in j.AINpcGroupTraderInfos)
        {
            ainpcGroupInteractionInfo.AINpcGroupTraderInfos.Add(ItemLoader.JsonAINpcGroupInteractionInfo.Convert(j2));
        }
        return ainpcGroupInteractionInfo;
    }
    /// <summary>
    /// Key holder for a behavior info; the key is copied without a lookup.
    /// </summary>
    public static AINpcGroupBehaviorInfoKS Convert(JsonAINpcGroupBehaviorInfoKS j)
    {
        AINpcGroupBehaviorInfoKS result = new AINpcGroupBehaviorInfoKS
        {
            KeyInfo = j.KeyInfo
        };
        return result;
    }
    /// <summary>
    /// Flags, search radii and the SMID lists are copied as given. Only the mood-excluded trait
    /// keys are mapped to typed values.
    /// </summary>
    public static AINpcGroupBehaviorInfo Convert(JsonAINpcGroupBehaviorInfo j)
    {
        AINpcGroupBehaviorInfo ainpcGroupBehaviorInfo = new AINpcGroupBehaviorInfo
        {
            KeyThis = j.KeyThis,
            IsSleepingInField = j.IsSleepingInField,
            IsSearchGuestBed = j.IsSearchGuestBed,
            SearchRadiusInField = j.SearchRadiusInField,
            SearchRadiusGuestBed = j.SearchRadiusGuestBed,
            SMIDsSleptOnGround = j.SMIDsSleptOnGround,
            SMIDsSleptInCheapBed = j.SMIDsSleptInCheapBed,
            SMIDsCaptiveTemporary = j.SMIDsCaptiveTemporary,
            SMIDsSleptInNormalBed = j.SMIDsSleptInNormalBed
        };
        foreach (string key in j.TraitTypesMoodExcluded)
        {
            // Each key is mapped through NpcTraitManager.GetTraitTypeOfKey in JSON order.
            ainpcGroupBehaviorInfo.TraitTypesMoodExcluded.Add(NpcTraitManager.GetTraitTypeOfKey(key));
        }

        return ainpcGroupBehaviorInfo;
    }
    /// <summary>
    /// Key holder for an appearance info; the key is copied without a lookup.
    /// </summary>
    public static AINpcGroupAppearanceInfoKS Convert(JsonAINpcGroupAppearanceInfoKS j)
    {

        AINpcGroupAppearanceInfoKS result = new AINpcGroupAppearanceInfoKS
        {
            KeyInfo = j.KeyInfo
        };
        return result;
    }
    /// <summary>
    /// The JSON field AINpcGroupAppearanceInfoSingle is a collection despite its singular name.
    /// Each element becomes one runtime single, in order.
    /// </summary>
    public static AINpcGroupAppearanceInfo Convert(JsonAINpcGroupAppearanceInfo j)
    {
        AINpcGroupAppearanceInfo ainpcGroupAppearanceInfo = new AINpcGroupAppearanceInfo
        {
            KeyThis = j.KeyThis
        };
        foreach (JsonAINpcGroupAppearanceInfoSingle j2 in j.AINpcGroupAppearanceInfoSingle)
        {
            ainpcGroupAppearanceInfo.AINpcGroupAppearanceInfoSingle.Add(Convert(j2));
        }
        return ainpcGroupAppearanceInfo;
    }
    /// <summary>
    /// Index, probability and the hair colour and style index lists are copied without range
    /// checks.
    /// </summary>
    public static AINpcGroupAppearanceInfoSingle Convert(JsonAINpcGroupAppearanceInfoSingle j)
    {
        AINpcGroupAppearanceInfoSingle ainpcGroupAppearanceInfoSingle = new AINpcGroupAppearanceInfoSingle
        {
            AppearanceIndex = j.AppearanceIndex,
            Probability = j.Probability,
            HairColorIndices = j.HairColorIndices,
            HairStyleIndices = j.HairStyleIndices
        };

        return ainpcGroupAppearanceInfoSingle;
    }
    /// <summary>
    /// TurnToAction arrives as a string key and is mapped through
    /// AICEventTriggerController.GetTurnToActionOfKey. The remaining flags, time and event item ID
    /// are copied.
    /// </summary>
    public static AINpcGroupStatusInfo Convert(JsonAINpcGroupStatusInfo j)
    {
        AINpcGroupStatusInfo ainpcGroupStatusInfo = new AINpcGroupStatusInfo
        {
            IsTurnToEventActive = j.IsTurnToEventActive,
            IsTurnToActivatedOnTradeAccept = j.IsTurnToActivatedOnTradeAccept,
            TurnToAction = AICEventTriggerController.GetTurnToActionOfKey(j.TurnToAction),
            TurnToTime = j.TurnToTime,
            TurnToAIEventItemID = j.TurnToAIEventItemID,
            IsTriggerHospitableFREnabled = j.IsTriggerHospitableFREnabled,
        };
        foreach (JsonAINpcGroupStatusInfo.JsonAINpcGroupStatusTriggerOption j2 in j.AINpcGroupStatusTriggerOptions)
        {
            // Trigger options use the Convert defined on the nested
            // ItemLoader.JsonAINpcGroupStatusInfo type.
            ainpcGroupStatusInfo.AINpcGroupStatusTriggerOptions.Add(ItemLoader.JsonAINpcGroupStatusInfo.Convert(j2));
        }
        return ainpcGroupStatusInfo;
    }
    /// <summary>
    /// This is the only KS overload that validates its key. It throws when KeyInfo is not in
    /// AINpcCreateManager.AINpcCreateEquipInfos, so equip infos must be present there before any
    /// group create entry is converted.
    /// </summary>
    public static AINpcCreateEquipInfoKS Convert(JsonAINpcCreateEquipInfoKS j) {

        AINpcCreateEquipInfoKS AINpcCreateEquipInfoKS = new AINpcCreateEquipInfoKS
        {
            KeyInfo = j.KeyInfo
        };

        if (!AINpcCreateManager.AINpcCreateEquipInfos.ContainsKey(AINpcCreateEquipInfoKS.KeyInfo)) {

            // The message does not include the missing key, so the last "Loaded AIGroups" log line
            // is the nearest clue to which container failed.
            throw new System.Exception("Cannot load EqiuipInfoKey");
        }

        return AINpcCreateEquipInfoKS;
    }
    /// <summary>
    /// The probabilities and armor type are copied as given. Each equip chance is converted and
    /// appended in JSON order.
    /// </summary>
    public static AINpcCreateEquipInfo Convert(JsonAINpcCreateEquipInfo j)
    {
        AINpcCreateEquipInfo ainpcCreateEquipInfo = new AINpcCreateEquipInfo();
        ainpcCreateEquipInfo.KeyThis = j.KeyThis;

        ainpcCreateEquipInfo.MeleeToRangeProbability = j.MeleeToRangeProbability;
        ainpcCreateEquipInfo.MeleeHasShieldProbability = j.MeleeHasShieldProbability;
        ainpcCreateEquipInfo.BodyArmorProbability = j.BodyArmorProbability;
        ainpcCreateEquipInfo.BodyArmorType = j.BodyArmorType;

        foreach (JsonAINpcCreateEquipChance j2 in j.AIEquipChances)
        {
            ainpcCreateEquipInfo.AIEquipChances.Add(ItemLoader.Convert(j2));
        }
        return ainpcCreateEquipInfo;
    }
    public static AINpcCreateEquipChance Convert(JsonAINpcCreateEquipChance j)
    {
        // The equipment type string is mapped through EquipmentBase.GetAIEquipmentTypeTypeByKey.
        // The JSON field AIEquipmentValue lands in EquipmentValue, and MaxUnits and ItemAmmo are
        // copied.
        AINpcCreateEquipChance ainpcCreateEquipChance = new AINpcCreateEquipChance
        {
            AIEquipmentType = EquipmentBase.GetAIEquipmentTypeTypeByKey(j.AIEquipmentType),
            EquipmentValue = j.AIEquipmentValue,
            MaxUnits = j.MaxUnits,
            ItemAmmo = j.ItemAmmo
        };
        return ainpcCreateEquipChance;
    }
    /// <summary>
    /// Has no key of its own. Its chances come from the nested
    /// ItemLoader.JsonAINpcCreateSEChanceInfo Convert, one per JSON entry, in order.
    /// </summary>
    public static AINpcCreateSEChanceInfo Convert(JsonAINpcCreateSEChanceInfo j)
    {
        AINpcCreateSEChanceInfo ainpcCreateSEChanceInfo = new AINpcCreateSEChanceInfo();
        foreach (JsonAINpcCreateSEChanceInfo.JsonAINpcCreateSEChance j2 in j.AINpcCreateSEChances)
        {
            ainpcCreateSEChanceInfo.AINpcCreateSEChances.Add(ItemLoader.JsonAINpcCreateSEChanceInfo.Convert(j2));
        }
        return ainpcCreateSEChanceInfo;
    }
    /// <summary>
    /// Key holder only. The existence of this schedule key is checked by the group entry
    /// conversion, not here.
    /// </summary>
    public static AINpcCreateScheduleInfoKS Convert(JsonAINpcCreateScheduleInfoKS j)
    {
        AINpcCreateScheduleInfoKS result = new AINpcCreateScheduleInfoKS
        {
            KeyInfo = j.KeyInfo
        };
        return result;
    }
    /// <summary>
    /// Copies KeyThis and both schedule collections as given.
    /// </summary>
    public static AINpcCreateScheduleInfo Convert(JsonAINpcCreateScheduleInfo j)
    {
        AINpcCreateScheduleInfo result = new AINpcCreateScheduleInfo
        {
            KeyThis = j.KeyThis,
            Schedules = j.Schedules,
            SchedulesNW = j.SchedulesNW
        };
        return result;
    }
    /// <summary>
    /// Key holder for a clothes info; the key is copied without a lookup.
    /// </summary>
    public static AINpcCreateClothesInfoKS Convert(JsonAINpcCreateClothesInfoKS j)
    {
        AINpcCreateClothesInfoKS result = new AINpcCreateClothesInfoKS
        {
            KeyInfo = j.KeyInfo
        };
        return result;
    }
    /// <summary>
    /// Each JSON slot becomes one runtime slot, appended in order.
    /// </summary>
    public static AINpcCreateClothesInfo Convert(JsonAINpcCreateClothesInfo j)
    {
        AINpcCreateClothesInfo ainpcCreateClothesInfo = new AINpcCreateClothesInfo();
        ainpcCreateClothesInfo.KeyThis = j.KeyThis;
        foreach (JsonAINpcCreateClothesInfoSlot j2 in j.AINpcCreateClothesInfoSlots)
        {
            ainpcCreateClothesInfo.AINpcCreateClothesInfoSlots.Add(Convert(j2));
        }

        return ainpcCreateClothesInfo;
    }
    /// <summary>
    /// P and BeltOn are copied. The five CS fields each go through the Convert on the nested
    /// ItemLoader.JsonAINpcCreateClothesInfoSlot type.
    /// </summary>
    public static AINpcCreateClothesInfoSlot Convert(JsonAINpcCreateClothesInfoSlot j)
    {
        AINpcCreateClothesInfoSlot ainpcCreateClothesInfoSlot = new AINpcCreateClothesInfoSlot();
        ainpcCreateClothesInfoSlot.P = j.P;
        ainpcCreateClothesInfoSlot.CSH = ItemLoader.JsonAINpcCreateClothesInfoSlot.Convert(j.CSH);
        ainpcCreateClothesInfoSlot.CSS = ItemLoader.JsonAINpcCreateClothesInfoSlot.Convert(j.CSS); 
        ainpcCreateClothesInfoSlot.CS0 = ItemLoader.JsonAINpcCreateClothesInfoSlot.Convert(j.CS0);
        ainpcCreateClothesInfoSlot.CS1 = ItemLoader.JsonAINpcCreateClothesInfoSlot.Convert(j.CS1);
        ainpcCreateClothesInfoSlot.BeltOn = j.BeltOn;
        ainpcCreateClothesInfoSlot.CSSTraitShortSighted = ItemLoader.JsonAINpcCreateClothesInfoSlot.Convert(j.CSSTraitShortSighted);
        return ainpcCreateClothesInfoSlot;
    }
    /// <summary>
    /// Key holder for a supply bag info; the key is copied without a lookup.
    /// </summary>
    public static AINpcCreateSupplyBagInfoKS Convert(JsonAINpcCreateSupplyBagInfoKS j)
    {
        AINpcCreateSupplyBagInfoKS result = new AINpcCreateSupplyBagInfoKS
        {
            KeyInfo = j.KeyInfo
        };
        return result;
    }
    /// <summary>
    /// Food, drink and animal feed each get a units, consume value and consume time field, and
    /// drink also carries ItemSEIDDrink. All values are copied unchanged.
    /// </summary>
    public static AINpcCreateSupplyBagInfo Convert(JsonAINpcCreateSupplyBagInfo j)
    {
        AINpcCreateSupplyBagInfo ainpcCreateSupplyBagInfo = new AINpcCreateSupplyBagInfo();
        ainpcCreateSupplyBagInfo.KeyThis = j.KeyThis;
        ainpcCreateSupplyBagInfo.UnitsFood = j.UnitsFood;
        ainpcCreateSupplyBagInfo.ConsumeValueFood = j.ConsumeValueFood;
        ainpcCreateSupplyBagInfo.ConsumeTimeFood = j.ConsumeTimeFood;
        ainpcCreateSupplyBagInfo.UnitsDrink = j.UnitsDrink;
        ainpcCreateSupplyBagInfo.ConsumeValueDrink = j.ConsumeValueDrink;
        ainpcCreateSupplyBagInfo.ConsumeTimeDrink = j.ConsumeTimeDrink;
        ainpcCreateSupplyBagInfo.ItemSEIDDrink = j.ItemSEIDDrink;
        ainpcCreateSupplyBagInfo.UnitsAnimalFeed = j.UnitsAnimalFeed;
        ainpcCreateSupplyBagInfo.ConsumeValueAnimalFeed = j.ConsumeValueAnimalFeed;
        ainpcCreateSupplyBagInfo.ConsumeTimeAnimalFeed = j.ConsumeTimeAnimalFeed;
        return ainpcCreateSupplyBagInfo;
    }
    /// <summary>
    /// Key holder for an attack info; the key is copied without a lookup.
    /// </summary>
    public static AINpcGroupAttackInfoKS Convert(JsonAINpcGroupAttackInfoKS j)
    {
        AINpcGroupAttackInfoKS result = new AINpcGroupAttackInfoKS
        {
            KeyInfo = j.KeyInfo
        };
        return result;
    }
    /// <summary>
    /// Timing and strategy probability values and the event item IDs are copied as given. The siege
    /// build components are resolved from IDs below.
    /// </summary>
    public static AINpcGroupAttackInfo Convert(JsonAINpcGroupAttackInfo j)
    {
        AINpcGroupAttackInfo ainpcGroupAttackInfo = new AINpcGroupAttackInfo
        {
            KeyThis = j.KeyThis,
            MinEquipmentPoints = j.MinEquipmentPoints,
            EquipmentPointMultiplier = j.EquipmentPointMultiplier,
            PrepareTimeDefault = j.PrepareTimeDefault,
            PrepareTimeSiege = j.PrepareTimeSiege,
            PrepareColonistWaitTime = j.PrepareColonistWaitTime,
            PrepareStrategyProbabilityDefault = j.PrepareStrategyProbabilityDefault,
            PrepareStrategyProbabilitySiege = j.PrepareStrategyProbabilitySiege,
            AttackStrategyProbabilityDefault = j.AttackStrategyProbabilityDefault,
            AttackStrategyProbabilityDestruction = j.AttackStrategyProbabilityDestruction,
            AttackStrategyProbabilityRevenge = j.AttackStrategyProbabilityRevenge,
            AttackStrategyProbabilityBountyHunters = j.AttackStrategyProbabilityBountyHunters,
            ItemAIEventAttack = j.ItemAIEventAttack,
            ItemAIEventRevengeTime = j.ItemAIEventRevengeTime,
            ItemAIEventRevenge = j.ItemAIEventRevenge
        };
        // Each ID is looked up through ItemDataBase.GetItemByID<ItemBuildComponent> at conversion
        // time, so the item database must resolve these IDs before attack infos load.
        foreach (int id in j.ItemsBuildComponentStrategySiege)
        {
            ainpcGroupAttackInfo.ItemsBuildComponentStrategySiege.Add(ItemDataBase.GetItemByID<ItemBuildComponent>(id));
        }
        return ainpcGroupAttackInfo;
    }
    /// <summary>
    /// Builds dialog containers inline rather than through Convert overloads. Each container gets
    /// four collections: fields, answers, actions and conditions, each keyed by the entry's
    /// KeyThis. The start field is set only after all fields exist, then the container goes to
    /// AIDialogManager.LoadAIDialogContainer and is logged.
    /// </summary>
    private static void LoadJsonAIDialogs()
    {
        string path = ItemLoader.CreatePath("ai/aidialogs/aidialogs.json");
        JsonAIDialogMainContainer jsonAIDialogMainContainer = ItemLoader.LoadT<JsonAIDialogMainContainer>(path);
        foreach (JsonAIDialogContainer jsonAIDialogContainer in jsonAIDialogMainContainer.AIDialogContainers)
        {
            AIDialogContainer aidialogContainer = new AIDialogContainer
            {
                KeyThis = jsonAIDialogContainer.KeyThis
            };
            foreach (JsonAIDialogField jsonAIDialogField in jsonAIDialogContainer.AIDialogFields)
            {
                // The field action type is mapped through AIDialogManager.GetFieldActionTypeOfKey,
                // and the text through the nested JsonAIDialogText Convert. AIDialogAnswers is
                // copied from JSON without being matched against the answers built below.
                AIDialogField aidialogField = new AIDialogField
                {
                    KeyThis = jsonAIDialogField.KeyThis,
                    IsTriggerTutorialCharismBarter = jsonAIDialogField.IsTriggerTutorialCharismBarter,
                    IsTriggerTutorialCharismBarterRandom = jsonAIDialogField.IsTriggerTutorialCharismBarterRandom,
                    ActionType = AIDialogManager.GetFieldActionTypeOfKey(jsonAIDialogField.ActionType),
                    ActionValue = jsonAIDialogField.ActionValue,
                    ActionString = jsonAIDialogField.ActionString,
                    AIDialogText = ItemLoader.JsonAIDialogText.Convert(jsonAIDialogField.AIDialogText),
                    AIDialogAnswers = jsonAIDialogField.AIDialogAnswers
                };
                aidialogContainer.AIDialogFields.Add(aidialogField.KeyThis, aidialogField);
            }
            foreach (JsonAIDialogAnswer jsonAIDialogAnswer in jsonAIDialogContainer.AIDialogAnswers)
            {
                // The colour type is mapped through AIDialogManager.GetAnswerColorTypeOfKey. The
                // condition and action references are copied as given and are not checked against
                // this container's collections.
                AIDialogAnswer aidialogAnswer = new AIDialogAnswer
                {
                    KeyThis = jsonAIDialogAnswer.KeyThis,
                    ColorType = AIDialogManager.GetAnswerColorTypeOfKey(jsonAIDialogAnswer.ColorType),
                    AIDialogText = ItemLoader.JsonAIDialogText.Convert(jsonAIDialogAnswer.AIDialogText),
                    AIDialogConditions = jsonAIDialogAnswer.AIDialogConditions,
                    AIDialogActions = jsonAIDialogAnswer.AIDialogActions
                };
                aidialogContainer.AIDialogAnswers.Add(aidialogAnswer.KeyThis, aidialogAnswer);
            }
            foreach (JsonAIDialogAction jsonAIDialogAction in jsonAIDialogContainer.AIDialogActions)
            {
                // The action type is mapped through AIDialogManager.GetActionTypeOfKey. KeyField
                // and the menu flags are copied without checking that the named field exists.
                AIDialogAction aidialogAction = new AIDialogAction
                {
                    ActionType = AIDialogManager.GetActionTypeOfKey(jsonAIDialogAction.ActionType),
                    ActionValue = jsonAIDialogAction.ActionValue,
                    IsCloseMenu = jsonAIDialogAction.IsCloseMenu,
                    IsOpenSkillMenuTarget = jsonAIDialogAction.IsOpenSkillMenuTarget,
                    IsOpenTradeMenu = jsonAIDialogAction.IsOpenTradeMenu,
                    IsOpenQuestMenu = jsonAIDialogAction.IsOpenQuestMenu,
                    IsWFSA = jsonAIDialogAction.IsWFSA,
                    KeyThis = jsonAIDialogAction.KeyThis,
                    KeyField = jsonAIDialogAction.KeyField
                };
                aidialogContainer.AIDialogActions.Add(aidialogAction.KeyThis, aidialogAction);
            }
            foreach (JsonAIDialogCondition jsonAIDialogCondition in jsonAIDialogContainer.AIDialogConditions)
            {
                // The condition type is mapped through
                // AIDialogManager.GetAnswerConditionTypeOfKey. BValue is copied.
                AIDialogCondition aidialogCondition = new AIDialogCondition
                {
                    KeyThis = jsonAIDialogCondition.KeyThis,
                    ConditionType = AIDialogManager.GetAnswerConditionTypeOfKey(jsonAIDialogCondition.ConditionType),
                    BValue = jsonAIDialogCondition.BValue
                };
                aidialogContainer.AIDialogConditions.Add(aidialogCondition.KeyThis, aidialogCondition);
            }
            // Must follow the field loop, because it looks up KeyStartField among the fields just
            // added. The key has to name a field of this same container.
            aidialogContainer.AIDialogFieldStart = aidialogContainer.AIDialogFields[jsonAIDialogContainer.KeyStartField];
            AIDialogManager.LoadAIDialogContainer(aidialogContainer);
            Log.Writeln("Loaded AIDialog: " + aidialogContainer.KeyThis);
        }
    }
    /// <summary>
    /// Reads the quest create info file, converts each container, and registers it with
    /// AINpcCreateManager before logging its key. A failing conversion stops the remaining
    /// containers.
    /// </summary>
    private static void LoadJsonAIQuestsCreateInfos() {

        string path = ItemLoader.CreatePath("ai/aiquests/aiquests_createinfos.json");
        JsonAINpcGroupQuestCreateInfoContainerFinal JsonAINpcGroupQuestCreateInfoContainerFinal = ItemLoader.LoadT<JsonAINpcGroupQuestCreateInfoContainerFinal>(path);

        foreach (JsonAINpcGroupQuestCreateInfoContainer j in JsonAINpcGroupQuestCreateInfoContainerFinal.AINpcGroupQuestCreateInfoContainers)
        {
            AINpcGroupQuestCreateInfoContainer result = Convert(j);
            AINpcCreateManager.LoadFromItemLoader(result);
            Log.Writeln("Loaded AIQuestCreateInfo: "  + result.KeyThis);
        }
    }
    
    /// <summary>
    /// Key holder for a quest create info; the key is copied without checking that the info exists.
    /// </summary>
    public static AINpcGroupQuestCreateInfoKS Convert(JsonAINpcGroupQuestCreateInfoKS j) {
  
        AINpcGroupQuestCreateInfoKS result = new AINpcGroupQuestCreateInfoKS
        {
            KeyInfo = j.KeyInfo
        };

        return result;
    }

    /// <summary>
    /// Copies KeyThis and converts each quest create info, in the file's order.
    /// </summary>
    public static AINpcGroupQuestCreateInfoContainer Convert(JsonAINpcGroupQuestCreateInfoContainer j)
    {
        AINpcGroupQuestCreateInfoContainer AINpcGroupQuestCreateInfoContainer = new AINpcGroupQuestCreateInfoContainer
        {
            KeyThis = j.KeyThis
        };

        foreach (JsonAINpcGroupQuestCreateInfo Single in j.AINpcGroupQuestCreateInfos) {

            AINpcGroupQuestCreateInfoContainer.AINpcGroupQuestCreateInfos.Add(Convert(Single));
        }

        return AINpcGroupQuestCreateInfoContainer;
    }

    /// <summary>
    /// AITechKey, QuestAcceptTime and MaxQuests are copied. The singles are converted one by one
    /// and appended, so an empty JSON list yields an empty list.
    /// </summary>
    public static AINpcGroupQuestCreateInfo Convert(JsonAINpcGroupQuestCreateInfo j) {

        AINpcGroupQuestCreateInfo AINpcGroupQuestCreateInfo = new AINpcGroupQuestCreateInfo 
        { 
            AITechKey = j.AITechKey,
            QuestAcceptTime = j.QuestAcceptTime,
            MaxQuests = j.MaxQuests,
        };

        foreach (JsonAINpcGroupQuestCreateInfoSingle Single in j.AINpcGroupQuestCreateInfosSingle)
        {
            AINpcGroupQuestCreateInfo.AINpcGroupQuestCreateInfosSingle.Add(Convert(Single));
        }

        return AINpcGroupQuestCreateInfo;
    }

    /// <summary>
    /// KeyQuest and Probability are copied, and the override values are converted through their own
    /// overload.
    /// </summary>
    public static AINpcGroupQuestCreateInfoSingle Convert(JsonAINpcGroupQuestCreateInfoSingle j) {

        AINpcGroupQuestCreateInfoSingle AINpcGroupQuestCreateInfoSingle = new AINpcGroupQuestCreateInfoSingle
        {
            KeyQuest = j.KeyQuest,
            Probability = j.Probability,

            AINpcGroupQuestOverrideValues = Convert(j.AINpcGroupQuestOverrideValues),
        };

        return AINpcGroupQuestCreateInfoSingle;
    }
}
