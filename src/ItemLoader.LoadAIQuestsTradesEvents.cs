/*
 * Reads the JSON data files for AI quests, AI trade prices, direct and barter trades, end events,
 * event triggers, AI events, UI sprites, weathers and effects, and turns each JSON object into its
 * runtime type. Each loader follows the same path: CreatePath builds the file location from a
 * location constant, LoadT returns a typed container for it, a loop converts each entry, and the
 * result is handed to the matching manager and logged. The many Convert overloads are chosen by C#
 * overload resolution on the JSON parameter type, so a nested JSON object is converted simply by
 * calling Convert on it. Some conversions check the data and throw Exception, which stops the rest
 * of that file from loading while earlier entries stay registered. The effects loaders are
 * iterators that yield nested enumerators in a fixed order.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;

public static partial class ItemLoader
{
    #region AIQUEST

    /// <summary>
    /// Copies every override field across, then checks the result before returning it, so a caller
    /// never receives an object with mismatched lists or unknown task or reward items.
    /// </summary>
    public static AINpcGroupQuestOverrideValues Convert(ItemLoader.JsonAINpcGroupQuestOverrideValues j)
    {
        AINpcGroupQuestOverrideValues res = new AINpcGroupQuestOverrideValues()
        {
            Difficulty          = j.Difficulty,
            Time                = j.Time, 
            CurrencyCount       = j.CurrencyCount,
            CurrencyCountOptional  = j.CurrencyCountOptional,
            QuestItemIDs        = j.QuestItemIDs,
            QuestItemCounts     = j.QuestItemCounts,
            TaskItemIDs         = j.TaskItemIDs,
            TaskItemCounts      = j.TaskItemCounts,
            RewardItemIDs       = j.RewardItemIDs,
            RewardItemCounts    = j.RewardItemCounts,
            AIQuestNestEquipmentPoints = j.AIQuestNestEquipmentPoints,
            AIQuestNestHealth   = j.AIQuestNestHealth,
            AIQuestProvideProtectionTimeAttackEventsStart = j.AIQuestProvideProtectionTimeAttackEventsStart,
            AIQuestProvideProtectionItemIDsAttackEvents = j.AIQuestProvideProtectionItemIDsAttackEvents,
            AIQuestProvideProtectionEquipmentPointsAttackEvents = j.AIQuestProvideProtectionEquipmentPointsAttackEvents
        };
        // ID and count lists are paired by index, so their lengths must match; for example
        // QuestItemIDs [5, 7] with QuestItemCounts [3] throws here and nothing is returned.
        if (res.QuestItemIDs.Count != res.QuestItemCounts.Count) throw new Exception("AIQuestItems: QuestItemIDs != QuestItemCounts");
        if (res.TaskItemIDs.Count != res.TaskItemCounts.Count) throw new Exception("AIQuestItems: TaskItemIDs != TaskItemCounts");
        if (res.RewardItemIDs.Count != res.RewardItemCounts.Count) throw new Exception("AIQuestItems: RewardItemIDs != RewardItemCounts");

        // Only task and reward IDs are looked up; each must resolve to an ItemResource in
        // ItemDataBase, and the first ID that does not is named in the exception. Quest item IDs
        // are not looked up here.
        foreach (int id in res.TaskItemIDs) if (ItemDataBase.GetItemByID<ItemResource>(id) == null) throw new Exception("AIQuestItems: TaskItemInvalid " + id);
        foreach (int id in res.RewardItemIDs) if (ItemDataBase.GetItemByID<ItemResource>(id) == null) throw new Exception("AIQuestItems: RewardItemInvalid " + id);

        return res;
    } 
    /// <summary>
    /// Loads every quest from the AI quest file in file order; each quest is converted fully before
    /// AIQuestManager sees it, so an exception thrown during conversion leaves earlier quests
    /// registered and skips the rest.
    /// </summary>
    private static void LoadJsonAIQuests()
    {
        string destination = CreatePath(LOC_AIQUESTS);
        JsonAIQuestInfoContainer jc = LoadT<JsonAIQuestInfoContainer>(destination);

        foreach (JsonAIQuestInfo jq in jc.AIQuestInfos)
        {
            AIQuestInfo q = Convert(jq);
            AIQuestManager.LoadFromItemLoader(q);
            Log.Writeln("Loaded AIQuestInfo: " + q.KeyThis);
        }
    }
    /// <summary>
    /// Builds an AIQuestInfo from its JSON form: plain values are copied, QuestType and RewardType
    /// are resolved from their string keys through AIQuestManager, and every type-specific section
    /// is converted whatever the quest type is.
    /// </summary>
    public static AIQuestInfo Convert(JsonAIQuestInfo j)
    {
        AIQuestInfo res = new AIQuestInfo()
        {
            KeyThis                     = j.KeyThis,
            TitleKey                    = j.TitleKey,
            HintKey                     = j.HintKey,
            DescriptionKeys             = j.DescriptionKeys,
            Difficulty                  = j.Difficulty,
            Time                        = j.Time,
            AIQuestMPInfo               = Convert(j.AIQuestMPInfo),
            QuestType                   = AIQuestManager.GetQuestTypeOfKey(j.QuestType),
            ItemRange                   = j.ItemRange,
            AIQuestInfoTypeQuestItemNest = Convert(j.AIQuestInfoTypeQuestItemNest),
            AIQuestInfoTypeGiveCreatureCorpse = Convert(j.AIQuestInfoTypeGiveCreatureCorpse),
            AIQuestInfoTypeTriggerEvent  = Convert(j.AIQuestInfoTypeTriggerEvent),
            AIQuestInfoTypeTerrainJob  = Convert(j.AIQuestInfoTypeTerrainJob),
            AIQuestInfoTypeProvideProtection = Convert(j.AIQuestInfoTypeProvideProtection),
            RewardType                  = AIQuestManager.GetRewardTypeOfKey(j.RewardType),
        
            CurrencyCount               = j.CurrencyCount,
            CurrencyCountOptional          = j.CurrencyCountOptional,
        };

        // The item and reward lists are not set in the initializer, so these loops add to
        // collections that a new AIQuestInfo must already hold; each JSON entry becomes one entry,
        // in the same order.
        foreach (JsonAIQuestInfoTypeItem jitem in j.AIQuestInfoTypeItems) res.AIQuestInfoTypeItems.Add(Convert(jitem));
        foreach (JsonAIQuestInfoRewardItem jrewardItem in j.AIQuestInfoRewardItems) res.AIQuestInfoRewardItems.Add(Convert(jrewardItem));

        return res;
    }
    /// <summary>
    /// Copies the multiplayer flag and its two factor collections one-to-one.
    /// </summary>
    public static AIQuestMPInfo Convert(JsonAIQuestMPInfo j)
    {
        AIQuestMPInfo res = new AIQuestMPInfo()
        {
            IsMPQuest               = j.IsMPQuest,
            EquipmentPointFactors   = j.EquipmentPointFactors,
            RewardCurrencyFactors   = j.RewardCurrencyFactors
        };
        return res;
    }
    /// <summary>
    /// Copies one quest item entry: its ID, count and probability.
    /// </summary>
    public static AIQuestInfoTypeItem Convert(JsonAIQuestInfoTypeItem j)
    {
        AIQuestInfoTypeItem res = new AIQuestInfoTypeItem
        {
            ItemID         = j.ItemID,
            Count          = j.Count,
            Probability    = j.Probability
        };
        return res;
    }
    /// <summary>
    /// Copies the item-nest section field for field, including the spawn creature IDs, their
    /// probabilities, start wait times and unit limit.
    /// </summary>
    public static AIQuestInfoTypeQuestItemNest Convert(JsonAIQuestInfoTypeQuestItemNest j)
    {
        AIQuestInfoTypeQuestItemNest res = new AIQuestInfoTypeQuestItemNest
        {
            QuestItemID                 = j.QuestItemID,
            QuestItemCount              = j.QuestItemCount,
            AnimalQuestKey              = j.AnimalQuestKey,
            EquipmentPoints             = j.EquipmentPoints,
            MaxHealthNest               = j.MaxHealthNest,
            ItemNestID                  = j.ItemNestID,
            ItemCreatureID              = j.ItemCreatureID,
            ItemCreatureIDsSpawn        = j.ItemCreatureIDsSpawn,
            AIEventItemIDRageAttack     = j.AIEventItemIDRageAttack,
            ItemCreaturesProbabilities  = j.ItemCreaturesProbabilities,
            ItemCreaturesStartWaitTimes = j.ItemCreaturesStartWaitTimes,
            ItemCreatureMaxUnits        = j.ItemCreatureMaxUnits,
        };
        return res;
    }
    /// <summary>
    /// Copies the attack event start time, item IDs and equipment points for a protection quest.
    /// </summary>
    public static AIQuestInfoTypeProvideProtection Convert(JsonAIQuestInfoTypeProvideProtection j)
    {
        AIQuestInfoTypeProvideProtection res = new AIQuestInfoTypeProvideProtection
        {
            TimeAttackEventsStart = j.TimeAttackEventsStart,
            ItemIDsAttackEvents = j.ItemIDsAttackEvents,
            EquipmentPointsAttackEvents = j.EquipmentPointsAttackEvents,
        };
        return res;
    }
    /// <summary>
    /// Copies the list of creatures whose corpse the quest accepts.
    /// </summary>
    public static AIQuestInfoTypeGiveCreatureCorpse Convert(JsonAIQuestInfoTypeGiveCreatureCorpse j)
    {
        AIQuestInfoTypeGiveCreatureCorpse res = new AIQuestInfoTypeGiveCreatureCorpse
        {
            AllowedCreatures = j.AllowedCreatures,
        };
        return res;
    }

    /// <summary>
    /// Copies the event item IDs that a trigger-event quest fires.
    /// </summary>
    public static AIQuestInfoTypeTriggerEvent Convert(JsonAIQuestInfoTypeTriggerEvent j)
    {
        AIQuestInfoTypeTriggerEvent res = new AIQuestInfoTypeTriggerEvent
        {
            ItemEventIDs        = j.ItemEventIDs
        };
        return res;
    }
    public static AIQuestInfoTypeTerrainJob Convert(JsonAIQuestInfoTypeTerrainJob j)
    {
        AIQuestInfoTypeTerrainJob res = new AIQuestInfoTypeTerrainJob
        {
        };
        return res;
    }
    /// <summary>
    /// Copies one reward entry: its item ID, count and probability.
    /// </summary>
    public static AIQuestInfoRewardItem Convert(JsonAIQuestInfoRewardItem j)
    {
        AIQuestInfoRewardItem res = new AIQuestInfoRewardItem
        {
            ItemID = j.ItemID,
            Count = j.Count,
            Probability = j.Probability
        };
        return res;
    }
    #endregion

    #region AITRADE
    /// <summary>
    /// Loads the trade price table; each entry is converted, checked against the item database and
    /// only then registered, so a bad entry stops loading after all earlier entries are already in
    /// AITradeManager.
    /// </summary>
    private static void LoadJsonAITradesPrices()
    {
        string destination = CreatePath(LOC_AITRADES_PRICES);
        JsonAITradePriceInfoContainer jc = LoadT<JsonAITradePriceInfoContainer>(destination);

        foreach (JsonAITradePriceInfo jpi in jc.AITradePriceInfos)
        {
            AITradePriceInfo pi = Convert(jpi);
            // The price entry's item ID must name an existing ItemResource, otherwise the load
            // throws with that ID.
            ItemResource item = ItemDataBase.GetItemByID<ItemResource>(pi.ItemID);
            if (item == null) throw new Exception("AI TRADE PRICE:  Item not existing - " + pi.ItemID);
            // Only items whose PSIUpgrade marks them as an upgrade need a PriceBQ list, and it
            // must hold exactly 6 prices; an upgrade item with 5 prices throws, while a
            // non-upgrade item is not checked at all.
            if (item.PSIUpgrade.IsUpgrade) if (pi.PriceBQ.Count != 6) throw new Exception("AI TRADE PRICE:  Quality Range Invalid - " + pi.ItemID);
            AITradeManager.LoadFromItemLoader(pi);
            Log.Writeln("Loaded AITradePriceInfo: " + pi.ItemID);
        }
    }

    /// <summary>
    /// Copies the item ID, base price and the PriceBQ list.
    /// </summary>
    public static AITradePriceInfo Convert(JsonAITradePriceInfo j)
    {
        AITradePriceInfo res = new AITradePriceInfo()
        {
            ItemID          = j.ItemID,
            Price           = j.Price,
            PriceBQ         = j.PriceBQ,
        };
        return res;
    }

    /// <summary>
    /// Loads each direct trade entry, converts it and registers it with AITradeManager under its
    /// KeyThis in the log.
    /// </summary>
    private static void LoadJsonAITradesDirect()
    {
        string destination = CreatePath(LOC_AITRADES_DIRECT);
        JsonAITradeDirectInfoContainer jc = LoadT<JsonAITradeDirectInfoContainer>(destination);

        foreach (JsonAITradeDirectInfo jditi in jc.AITradeDirectInfos)
        {
            AITradeDirect.AITradeDirectInfo ditem = Convert(jditi);
            AITradeManager.LoadFromItemLoader(ditem);
            Log.Writeln("Loaded AITradeDirect: " + ditem.KeyThis);
        }
    }
    /// <summary>
    /// Maps the JSON fields onto the direct trade info; several JSON names differ from the runtime
    /// names (MiCount to MinCount, MaCount to MaxCount, Probabs to Probabilities, GenerateAnimals
    /// and GenerateColonists to the Is-prefixed flags), so a rename on either side has to be kept
    /// in step here.
    /// </summary>
    public static AITradeDirect.AITradeDirectInfo Convert(JsonAITradeDirectInfo j)
    {
        AITradeDirect.AITradeDirectInfo res = new AITradeDirect.AITradeDirectInfo
        {
            KeyThis = j.KeyThis,
            StartPriceModYou = j.StartPriceModYou,
            StartPriceModTrader = j.StartPriceModTrader,
            StartPriceInfluenceYou = j.StartPriceInfluenceYou,
            StartPriceInfluenceTrader = j.StartPriceInfluenceTrader,
            CurrencyCount_Start_Step_Steps = j.CurrencyCount_Start_Step_Steps,

            CurrencyDropWhenKilled = j.CurrencyDropWhenKilled,
            MaxCurrencyWhenKilled = j.MaxCurrencyWhenKilled,

            ItemIDs = j.ItemIDs,
            Allowed = j.Allowed,
            MinCount = j.MiCount,
            MaxCount = j.MaCount,
            Probabilities = j.Probabs,

            IsGenerateAnimals = j.GenerateAnimals,
            MaxAnimalsAllowed = j.MaxAnimalsAllowed,

            IsGenerateColonists = j.GenerateColonists,  
            ColonistsCount = j.ColonistsCount,
        };

        // Quality infos are appended one by one into the list the new info already holds, keeping
        // file order.
        foreach (JsonAITradeDirectInfo.JsonAITradeQualityInfo jqinfo in j.AITradeQualityInfos) res.AITradeQualityInfos.Add(Convert(jqinfo));

        return res;
    }
    /// <summary>
    /// Copies the four fields of one quality entry as they stand, with no checks.
    /// </summary>
    public static AITradeDirect.AITradeDirectInfo.AITradeQualityInfo Convert(JsonAITradeDirectInfo.JsonAITradeQualityInfo j)
    {
        AITradeDirect.AITradeDirectInfo.AITradeQualityInfo res = new AITradeDirect.AITradeDirectInfo.AITradeQualityInfo
        {
            ItemID = j.ItemID,
            QL = j.QL,
            QP = j.QP,
            CMM = j.CMM,
        };
        return res;
    }

    /// <summary>
    /// Loads the barter file; unlike the other trade loaders it registers through
    /// AITradeManager.LoadBarterInfo rather than LoadFromItemLoader.
    /// </summary>
    private static void LoadJsonAITradesBarter()
    {
        string destination = CreatePath(LOC_AITRADES_BARTER);
        JsonAITradeBarterInfoContainers jc = LoadT<JsonAITradeBarterInfoContainers>(destination);

        foreach (JsonAITradeBarterInfoContainer jditi in jc.AITradeBarterInfoContainers)
        {
            AITradeBarter.AITradeBarterInfoContainer ditem = Convert(jditi);
            AITradeManager.LoadBarterInfo(ditem);
            Log.Writeln("Loaded AITradeBarter: " + ditem.KeyThis);
        }
    }
    /// <summary>
    /// Builds a barter container by hand instead of through nested Convert calls: for each barter
    /// info it fills actions, target and interactor item infos and random items, then adds the
    /// finished info to the container.
    /// </summary>
    public static AITradeBarter.AITradeBarterInfoContainer Convert(JsonAITradeBarterInfoContainer j)
    {
        AITradeBarter.AITradeBarterInfoContainer res = new AITradeBarter.AITradeBarterInfoContainer
        {
            KeyThis = j.KeyThis,
        };

        
        foreach (JsonAITradeBarterInfo jbinfo in j.AITradeBarterInfos)
        {
            AITradeBarter.AITradeBarterInfo binfo = new AITradeBarter.AITradeBarterInfo()
            {
                MaxTiers = jbinfo.MaxTiers,
            };
            // Actions are added with a two-argument Add keyed by the action ID, so each ID acts as
            // a key inside one barter info.
            foreach (var ji in jbinfo.AITradeBarterActions)
            {
                AITradeBarter.AITradeBarterAction i = new AITradeBarter.AITradeBarterAction()
                {
                    ID                 = ji.ID,
                    IDAdd              = ji.IDAdd,
                    IDRemove           = ji.IDRemove,
                    CountRange         = ji.CountRange,
                    ActionValue        = ji.ActionValue,
                    AITechKeys         = ji.AITechKeys,
                };
                // Tech keys are checked as each action is read; the context string names the
                // source, for example container "X" with action 3 gives "X 3 barter".
                AIPlayerManager.CheckAITechKeyExisting(i.AITechKeys, res.KeyThis + " " + i.ID + " barter");
                binfo.AITradeBarterActions.Add(i.ID, i);
            }
            // The JSON list names start with AIEventItem but feed the AITradeItem collections;
            // this loop and the next one are the same apart from which collection receives the
            // result.
            foreach (var ji in jbinfo.AIEventItemBarterInfoGetTarget)
            {
                AITradeBarter.AITradeBarterItemInfo i = new AITradeBarter.AITradeBarterItemInfo()
                {
                    ID                      = ji.ID,
                };
                // Each item struct is converted by the StructX overload and appended in file
                // order.
                foreach (var jibsx in ji.AITradeBarterItemStructs)
                {
                    i.AITradeBarterItemStructs.Add(Convert(jibsx));
                }
                binfo.AITradeItemBarterInfoGetTarget.Add(i.ID, i);
            }
            foreach (var ji in jbinfo.AIEventItemBarterInfoGetInteractor)
            {
                AITradeBarter.AITradeBarterItemInfo i = new AITradeBarter.AITradeBarterItemInfo()
                {
                    ID                      = ji.ID,
                };
                foreach (var jibsx in ji.AITradeBarterItemStructs)
                {
                    i.AITradeBarterItemStructs.Add(Convert(jibsx));
                }
                binfo.AITradeItemBarterInfoGetInteractor.Add(i.ID, i);                
            }
            // Random items go into a list with a single-argument Add, so they keep file order and
            // are not keyed; their tech keys are checked with a "barter random" context.
            foreach (var ji in jbinfo.AITradeBarterRandomItemInfos)
            {
                AITradeBarter.AITradeBarterRandomItemInfo i = new AITradeBarter.AITradeBarterRandomItemInfo()
                {
                    ItemID                  = ji.ItemID,
                    Counts                  = ji.Counts,
                    AITechKeys              = ji.AITechKeys
                };
                AIPlayerManager.CheckAITechKeyExisting(i.AITechKeys, res.KeyThis + " " + i.ItemID + " barter random");
                binfo.AITradeBarterRandomItemInfos.Add(i);
            }
            res.AITradeBarterInfos.Add(binfo);
        }

        return res;
    }
    /// <summary>
    /// Copies one barter item struct: ID, probability, skill value, required charsim and item unit.
    /// </summary>
    public static AITradeBarter.AITradeBarterItemStructX Convert(JsonAITradeBarterItemStructX j)
    {
        AITradeBarter.AITradeBarterItemStructX res = new AITradeBarter.AITradeBarterItemStructX
        {
            ID                  = j.ID,
            Probability         = j.Probability,
            SkillValue          = j.SkillValue,
            RequiredCharsim     = j.RequiredCharsim,
            PSIItemUnit         = j.PSIItemUnit
        };
        return res;
    }
    #endregion

    #region AIEnDEvents

    /// <summary>
    /// Loads each end event container and registers it; here the log line comes before
    /// registration, so it is written even if AIEndEventManager then fails on that container.
    /// </summary>
    private static void LoadJsonAIEndEvents()
    {
        string destination = CreatePath(LOC_AIENDEVENTS);
        JsonAIEndEventDefendInfoMainContainer jc = LoadT<JsonAIEndEventDefendInfoMainContainer>(destination);

        foreach (JsonAIEndEventDefendInfoContainer jenddic in jc.AIEndEventDefendInfoContainers)
        {
            var edic = Convert(jenddic);
            Log.Writeln("Loaded AIEndEvent: " + edic.KeyThis);
            AIEndEventManager.LoadFromItemLoader(edic);
        }
    }
    /// <summary>
    /// Builds the container from its key and converts each defend info into its list in file order.
    /// </summary>
    public static AIEndEventManager.AIEndEventDefendInfoContainer Convert(JsonAIEndEventDefendInfoContainer j)
    {
        AIEndEventManager.AIEndEventDefendInfoContainer res = new AIEndEventManager.AIEndEventDefendInfoContainer
        {
            KeyThis = j.KeyThis,
        };
        foreach (JsonAIEndEventDefendInfo jenddi in j.AIEndEventDefendInfos) res.AIEndEventDefendInfos.Add(Convert(jenddi));
        return res;
    }
    /// <summary>
    /// Copies one defend step as it stands: type, target, spawn position type, time offset,
    /// container key and index, count, equipment points and preparation time.
    /// </summary>
    public static AIEndEventManager.AIEndEventDefendInfo Convert(JsonAIEndEventDefendInfo j)
    {
        AIEndEventManager.AIEndEventDefendInfo res = new AIEndEventManager.AIEndEventDefendInfo
        {
            Type = j.Type,
            Target = j.Target,
            SpawnPositionType = j.SpawnPositionType,
            TimeOffSet = j.TimeOffSet,
            AIInfoContainerKey          = j.AIInfoContainerKey,
            AIInfoContainerIndex        = j.AIInfoContainerIndex,
            Count                       = j.Count,
            EquipmentPoints             = j.EquipmentPoints,
            TimePrepare                 = j.TimePrepare
        };
        return res;
    }

    #endregion

    #region AIEvents
    /// <summary>
    /// Both blocks read the same file path, once as a colonist request container and once as a
    /// global container, so that one file feeds both trigger managers; the colonist request part is
    /// loaded first.
    /// </summary>
    private static void LoadJsonAIEventsTrigger()
    {
        string destination = CreatePath(LOC_AIEVENTSTRIGGER_CR);
        {
            JsonAIEventTriggerColonistRequestContainer jc = LoadT<JsonAIEventTriggerColonistRequestContainer>(destination);

            AIEventTriggerColonistRequestContainer c = Convert(jc);
            AIEventTriggerColonistRequestManager.LoadAIEventTriggerColonistRequestContainer(c);
            Log.Writeln("Loaded  AIEventTriggerColonistRequestContainer");
        }
        {
            // Reads the same file again, this time into the global trigger container type.
            JsonAIEventTriggerGlobalContainer jc = LoadT<JsonAIEventTriggerGlobalContainer>(destination);

            AIEventTriggerGlobalContainer c = Convert(jc);
            AIEventTriggerGlobalManager.LoadAIEventTriggerGlobalContainer(c);
            Log.Writeln("Loaded  AIEventTriggerGlobalContainer");
        }
    }
    /// <summary>
    /// The global container holds three trigger lists, animal herd, scavenger and environment, and
    /// all three use the same info conversion.
    /// </summary>
    private static AIEventTriggerGlobalContainer Convert(JsonAIEventTriggerGlobalContainer j)
    {
        AIEventTriggerGlobalContainer c = new AIEventTriggerGlobalContainer();

        foreach (var ji in j.AIEventTriggerGlobalInfosAnimalHerd) c.AIEventTriggerGlobalInfosAnimalHerd.Add(Convert(ji));
        foreach (var ji in j.AIEventTriggerGlobalInfosScavenger) c.AIEventTriggerGlobalInfosScavenger.Add(Convert(ji));
        foreach (var ji in j.AIEventTriggerGlobalInfosEnvironment) c.AIEventTriggerGlobalInfosEnvironment.Add(Convert(ji));
        return c;
    }
    /// <summary>
    /// Each global info is logged while it is converted, so these log lines appear before the
    /// manager receives the finished container.
    /// </summary>
    private static AIEventTriggerGlobalInfo Convert(JsonAIEventTriggerGlobalInfo j)
    {
        AIEventTriggerGlobalInfo info = new AIEventTriggerGlobalInfo();
        info.TechKey            = j.TechKey;
        info.AIEventIDRequest   = j.AIEventIDRequest;
        info.AIEventPrRequest   = j.AIEventPrRequest;
        // Sub infos carry the SP and PR key lists and are appended in file order.
        foreach (var ji in j.AIEventSIRequest) info.AIEventSIRequest.Add(Convert(ji));
        Log.Writeln("Loaded  AIEventTriggerGlobalInfo: " + info.TechKey);
        return info;
    }
    private static AIEventTriggerGlobalSubInfo Convert(JsonAIEventTriggerGlobalSubInfo j)
    {
        AIEventTriggerGlobalSubInfo si = new AIEventTriggerGlobalSubInfo();
        si.KeysSP               = j.KeysSP;
        si.KeysPR               = j.KeysPR;
        return si;
    }


    /// <summary>
    /// Converts each colonist request info into the new container's list, keeping file order.
    /// </summary>
    private static AIEventTriggerColonistRequestContainer Convert(JsonAIEventTriggerColonistRequestContainer j)
    {
        AIEventTriggerColonistRequestContainer c = new AIEventTriggerColonistRequestContainer();
        foreach (var ji in j.AIEventTriggerColonistRequestInfos) c.AIEventTriggerColonistRequestInfos.Add(Convert(ji));
        
        return c;
    }
    /// <summary>
    /// A colonist request info keeps the tech key, event ID request and Pr request, and logs its
    /// tech key as it is built.
    /// </summary>
    private static AIEventTriggerColonistRequestInfo Convert(JsonAIEventTriggerColonistRequestInfo j)
    {
        AIEventTriggerColonistRequestInfo info = new AIEventTriggerColonistRequestInfo();
        info.TechKey            = j.TechKey;
        info.AIEventIDRequest   = j.AIEventIDRequest;
        info.AIEventPrRequest   = j.AIEventPrRequest;
        Log.Writeln("Loaded  AIEventTriggerColonistRequestInfo: "+ info.TechKey);
        return info;
    }
    /// <summary>
    /// Builds each ItemAIEvent directly in the loop: text fields are resolved through
    /// LanguageManager, the sprite and color type are loaded, and then each section is filled on
    /// nested info objects the new event must already hold, before the event is registered.
    /// </summary>
    private static void LoadJsonAIEvents()
    {
        // Aievents.
        string destination = CreatePath(LOC_AIEVENTS);
        JsonAIEventsContainer j = LoadT<JsonAIEventsContainer>(destination);
        foreach (JsonItemAIEvents.JsonItemAIEvent jaie in j.JsonAIEvents)
        {
            // An empty or null Hint stays null and is not sent to LanguageManager; Title,
            // Description and Description2 are always looked up.
            ItemAIEvent i = new ItemAIEvent
            {
                ID = jaie.ID,
                Title = LanguageManager.GetEntry(jaie.Title),
                Description = LanguageManager.GetEntry(jaie.Description),
                Description2 = LanguageManager.GetEntry(jaie.Description2),
                Hint = (string.IsNullOrEmpty(jaie.Hint) ? null : LanguageManager.GetEntry(jaie.Hint)),
                Sprite = LoadSprite(jaie.Sprite, false),
                MinTime = jaie.MinTime,
                ColorType = AIEventManager.GetAIEventColorTypeKey(jaie.ColorType),
                ItemAIEventAnswerOptionSection = JsonItemAIEvents.Convert(jaie.JsonItemAIEventAnswerOptionSection),
                IsStopTimeOnStartSP = jaie.IsStopTimeOnStartSP,
                IsNotOpeningOnClick = jaie.IsNotOpeningOnClick,
            };

            // SPAWN REQUIREMENT
            i.AIEventSpawnRequirementInfo.MinNpcCount        = jaie.AIEventSpawnRequirementInfo.MinNpcCount;

            // TRIGGER
            i.AIEventTriggerInfo.EventType          = AIETAIPlayerController.GetEventTypeOfKey(jaie.AIEventTriggerInfo.EventTypePlayer);
            // The trigger's event type is taken from EventTypePlayer through
            // AIETAIPlayerController; the remaining trigger values are copied as they stand.
            i.AIEventTriggerInfo.Probability        = jaie.AIEventTriggerInfo.Probability;
            i.AIEventTriggerInfo.ProbabilityMultiplier = jaie.AIEventTriggerInfo.ProbabilityMultiplier;
            i.AIEventTriggerInfo.AITechKey          = jaie.AIEventTriggerInfo.AITechKey;
            i.AIEventTriggerInfo.IsTriggerDirectAttack = jaie.AIEventTriggerInfo.IsTriggerDirectAttack;
            i.AIEventTriggerInfo.IsNotUpdatingSchedule = jaie.AIEventTriggerInfo.IsNotUpdatingSchedule;
            i.AIEventTriggerInfo.IsLockedByDemo     = jaie.AIEventTriggerInfo.IsLockedByDemo;

            // COLONIST
            i.AIEventColonistInfo.IsSetColonistsWeaponsArmed = jaie.AIEventColonistInfo.IsSetColonistsWeaponsArmed;
            
            // LIGHTNING
            i.AIEventLightningStrikeInfo = JsonItemAIEvents.JsonItemAIEvent.Convert(jaie.AIEventLightningStrikeInfo);

            // COMBAT GROUP
            i.AIEventCreateGroupInfo.GroupKey = jaie.AIEventCreateGroupInfo.GroupKey;

            // CONSUME
            i.AIEventConsumeInfo.RelatedSE = jaie.AIEventConsumeInfo.RelatedSE;
            // The consume section keeps its related SE key and the threshold value under the field
            // name TreshHold.
            i.AIEventConsumeInfo.TreshHold = jaie.AIEventConsumeInfo.TreshHold;

            // MOOD
            i.AIEventMoodInfo.MoodIDsSuccessPlayer = jaie.AIEventMoodInfo.MoodIDsSuccessPlayer;

            // DIFFICULTY
            i.AIEventDifficultyInfo.IsBlockedByPeaceTime = jaie.AIEventDifficultyInfo.IsBlockedByPeaceTime;

            // END EVENT
            i.AIEventEndEventInfo = JsonItemAIEvents.JsonItemAIEvent.Convert(jaie.AIEventEndEventInfo);

            // ENVIRONMENT EVENT
            i.AIEventEnvironmentEventInfo.EventType = jaie.AIEventEnvironmentEventInfo.EventType;
            // The environment section copies both the event type and its key.
            i.AIEventEnvironmentEventInfo.EventKey = jaie.AIEventEnvironmentEventInfo.EventKey;

            // Registration happens only after every section is filled, so AIEventManager never
            // sees a partly built event.
            AIEventManager.LoadItemAIEventFromLoad(i);
            Log.Writeln("Loaded AIEvent: " + i.Title + " " + i.ID);
        }
    }
    #endregion
    #region UI
    /// <summary>
    /// Loads three lists of key and sprite pairs: food and butcher sprites go to ItemFoodManager,
    /// item type sprites go to ItemFunctions.
    /// </summary>
    private static void LoadJsonUI()
    {
        string destination = CreatePath(LOC_UI);
        JsonUIFoodContainer jc = LoadT<JsonUIFoodContainer>(destination);

        foreach (JsonUITypeSprite c in jc.JsonUIFoodTypeSprites) ItemFoodManager.LoadBackFoodItems(c.Key, LoadSprite(c.Sprite, false));
        foreach (JsonUITypeSprite c in jc.JsonUIButcherTypeSprites) ItemFoodManager.LoadBackButcherItems(c.Key, LoadSprite(c.Sprite, false));
        foreach (JsonUITypeSprite c in jc.JsonUIItemTypeSprites) ItemFunctions.LoadBackItemTypes(c.Key, LoadSprite(c.Sprite, false));
    }
    #endregion

    #region Weathers
    /// <summary>
    /// Reads the weather file and hands its container to LoadWeathersContainer, which does the
    /// conversion and registration.
    /// </summary>
    private static void LoadWeathers()
    {
        string destination = CreatePath(LOC_WEATHER);
        JsonWeathersContainer jc = LoadT<JsonWeathersContainer>(destination);
        LoadWeathersContainer(jc);
    }
    /// <summary>
    /// Converting a container apart from reading the file means the same container can be loaded
    /// without going through CreatePath.
    /// </summary>
    private static void LoadWeathersContainer(JsonWeathersContainer jc)
    {
        // Weathers.
        foreach (JsonWeathersContainer.JsonWeather w in jc.JsonWeathers)
        {
            ItemWeather iw = new ItemWeather
            {
                ID = w.ID,
                Title = LanguageManager.GetEntry(w.Title),
                Sprite = LoadSprite(w.Sprite, false),
                PrefabWeather = LoadPrefab(w.PrefabWeather),
                ColorPanel = LoadColor(w.ColorPanel),
                TimeSpan = w.TimeSpan
            };
            // The Weather component is taken from the loaded prefab after the item is built, so
            // PrefabWeather must be set first; Unity's GetComponent returns null when the prefab
            // has no Weather component.
            iw.Weather = iw.PrefabWeather.GetComponent<Weather>();
            WeatherManager.LoadWeatherFromInit(iw);
            Log.Writeln("Loaded Weather: " + iw.Title + " " + iw.ID);
        }
    }
    #endregion


    #region EFFECTS

        /// <summary>
        /// When run as a Unity coroutine, each yielded enumerator runs to its end before the next
        /// begins, so effects load in the order TMaterials, impacts, projectiles, explosions and
        /// then defaults.
        /// </summary>
        private static IEnumerator LoadEffects()
    {
        yield return LoadEffectsTMaterials();
        yield return LoadEffectsImpacts();
        yield return LoadEffectsProjectiles();
        yield return LoadEffectsExplosions();
        yield return LoadEffectsDefault();
    }
    /// <summary>
    /// Each effect loader follows the same steps: build the path for its file, load a
    /// JsonEffectsContainer and yield LoadEffectsContainer so that loading continues as part of the
    /// same coroutine.
    /// </summary>
    private static IEnumerator LoadEffectsTMaterials()
    {
        string destination = CreatePath(LOC_EFFECTS_TMATERIAL);
        JsonEffectsContainer jc = LoadT<JsonEffectsContainer>(destination);

        yield return LoadEffectsContainer(jc);
    }
    /// <summary>
    /// Same steps as the other effect loaders, for the impacts file.
    /// </summary>
    private static IEnumerator LoadEffectsImpacts()
    {
        string destination = CreatePath(LOC_EFFECTS_IMPACTS);
        JsonEffectsContainer jc = LoadT<JsonEffectsContainer>(destination);

        yield return LoadEffectsContainer(jc);
    }

    /// <summary>
    /// Same steps as the other effect loaders, for the projectiles file.
    /// </summary>
    private static IEnumerator LoadEffectsProjectiles()
    {
        string destination = CreatePath(LOC_EFFECTS_PROJECTILES);
        JsonEffectsContainer jc = LoadT<JsonEffectsContainer>(destination);

        yield return LoadEffectsContainer(jc);
    }
    /// <summary>
    /// Same steps as the other effect loaders, for the explosions file.
    /// </summary>
    private static IEnumerator LoadEffectsExplosions()
    {
        string destination = CreatePath(LOC_EFFECTS_EXPLOSIONS);
        JsonEffectsContainer jc = LoadT<JsonEffectsContainer>(destination);

        yield return LoadEffectsContainer(jc);
    }
    /// <summary>
    /// Same steps as the other effect loaders, for the default effects file; it is the last one in
    /// LoadEffects.
    /// </summary>
    private static IEnumerator LoadEffectsDefault()
    {
        string destination = CreatePath(LOC_EFFECTS_DEFAULT);
        JsonEffectsContainer jc = LoadT<JsonEffectsContainer>(destination);

        yield return LoadEffectsContainer(jc);
    }
    #endregion
}
