/*
 * Keeps the game's AI trade state and rules in one static hub. It holds the save-persisted
 * multiplayer trade list, short-lived per-AI-player wait cooldowns, and lookup tables for prices,
 * direct trades and barter setups, which the item loaders fill. Other code uses it to pick barter
 * offers with a seed, to add up price discounts, to format currency, and to choose which traders
 * and animals a caravan group brings. Init is called first and Load restores saved state.
 * UpdateServer or UpdateClient then runs each tick, and DestroyAll resets the runtime state,
 * though the loader-filled tables are kept.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public static class AITradeManager {
    /// <summary>
    /// One animal to spawn with a group. IsSellItem is true for animals made from a trader's stock
    /// and false for the group's fixed animals, and only the fixed animals may carry a color set.
    /// </summary>
    public class AITradeNpcGroupAnimalSpawnInfo {
        public int AnimalID;
        public bool IsSellItem;
        public AIAnimalCreateColorSetInfo AIAnimalCreateColorSetInfo;
    }

    public static AIPlayerTradeController AIPlayerTradeControllerNpcTrader = new AIPlayerTradeController();
    public static AIPlayerTradeController AIPlayerTradeControllerNTSCheck = new AIPlayerTradeController();
    /// <summary>
    /// Only this list is written out by Save and read back by Load; the wait list is rebuilt at
    /// runtime.
    /// </summary>
    public static List<AIPlayerMPTradeInfo> AIPlayerMPTradeInfos = new List<AIPlayerMPTradeInfo>();
    /// <summary>
    /// Entries are dropped by UpdateAIPlayerTradeTimes once their cooldown reports done, so this
    /// list is never saved.
    /// </summary>
    public static List<AIPlayerTradeWaitInfo> AIPlayerTradeWaitInfos = new List<AIPlayerTradeWaitInfo>();
    /// <summary>
    /// Starts at 1024, is saved and restored, and goes back to 1024 in ReInitStartBeforeNewGame and
    /// DestroyAll.
    /// </summary>
    public static int AITRADE_PLAYER_ID = 1024;

    public static void Init() {
        AITF.Init();
    }

    /// <summary>
    /// Loads this object from its save data
    /// </summary>
    public static void Load(SaveAITradeManager save) {
        AITRADE_PLAYER_ID = save.AITRADE_PLAYER_ID;
        // Loaded entries are appended to whatever the list already holds, so it must be emptied
        // (for example by DestroyAll) before loading to avoid duplicates.
        foreach (SaveAIPlayerMPTradeInfo s in save.SaveAIPlayerMPTradeInfos) {
            AIPlayerMPTradeInfo a = new AIPlayerMPTradeInfo();
            a.Load(s);
            AIPlayerMPTradeInfos.Add(a);
        }
    }

    /// <summary>
    /// Saves this Object 
    /// </summary>
    public static SaveAITradeManager Save() {
        SaveAITradeManager save = new SaveAITradeManager();
        save.AITRADE_PLAYER_ID = AITRADE_PLAYER_ID;
        foreach (AIPlayerMPTradeInfo a in AIPlayerMPTradeInfos) {
            save.SaveAIPlayerMPTradeInfos.Add(a.Save());
        }
        return save;
    }

    public static void UpdateServer() {
        // The wait timers tick first, then the shared update runs. Only the server goes on to
        // process multiplayer trade offers; UpdateClient leaves that step out.
        UpdateAIPlayerTradeTimes();
        AITF.Update();
        AITF.UpdateAIPlayerMPTradeOffersServer();
    }

    public static void UpdateClient() {
        UpdateAIPlayerTradeTimes();
        AITF.Update();
    }

    public static void ReInitStartBeforeNewGame() {
        AITRADE_PLAYER_ID = 1024;
    }

    public static void DestroyAll() {
        // The loader-filled dictionaries (prices, direct infos, barter infos) are left untouched
        // here, so item data survives a reset.
        AIPlayerTradeControllerNpcTrader.Clear();
        AIPlayerTradeControllerNTSCheck.Clear();
        AIPlayerMPTradeInfos.Clear();
        AIPlayerTradeWaitInfos.Clear();
        AITF.DestroyAll();
        AITRADE_PLAYER_ID = 1024;
    }

    #region Predefined AITradeObjects

    /// <summary>
    /// ItemPrice
    /// </summary>
    public static Dictionary<int, AITradePriceInfo> AITradePriceInfos = new Dictionary<int, AITradePriceInfo>();
    public static void LoadFromItemLoader(AITradePriceInfo a) {
        // Dictionary.Add throws on a second entry with the same ItemID.
        AITradePriceInfos.Add(a.ItemID, a);
    }
    public static AITradePriceInfo GetAITradePriceInfo(int id) {
        if (AITradePriceInfos.ContainsKey(id)) {
            return AITradePriceInfos[id];
        }
        return null;
    }

    /// <summary>
    /// includes quality settings check
    /// </summary>
    public static float GetAITradePriceInfoQualityPrice(ItemResource item, byte quality) {
        // A null item and an item with no price entry both fall back to a flat 100.
        if (item == null) {
            return 100;
        }
        AITradePriceInfo aiTradePriceInfo = GetAITradePriceInfo(item.PSIItem.ID);
        if (aiTradePriceInfo == null) {
            return 100;
        }
        // With no quality table the flat Price is used. Otherwise quality indexes PriceBQ directly
        // and must be below its count: with three entries, quality 2 returns the third and quality
        // 3 throws.
        if (aiTradePriceInfo.PriceBQ.Count == 0) {
            return aiTradePriceInfo.Price;
        }
        return aiTradePriceInfo.PriceBQ[quality];
    }

    /// <summary>
    /// ItemDirect
    /// </summary>
    public static Dictionary<string, AITradeDirect.AITradeDirectInfo> AITradeDirectInfos = new Dictionary<string, AITradeDirect.AITradeDirectInfo>();
    public static void LoadFromItemLoader(AITradeDirect.AITradeDirectInfo a) {
        // The entry is registered first and checked afterwards. ItemIDs, MinCount, MaxCount,
        // Allowed and Probabilities are parallel lists indexed by position, so all must have the
        // same length.
        AITradeDirectInfos.Add(a.KeyThis, a);
        int count = a.ItemIDs.Count;
        if (count != a.MinCount.Count || count != a.MaxCount.Count || count != a.Allowed.Count || count != a.Probabilities.Count) {
            throw new Exception("AITRADE ITEMS - WRONG COUNTS - " + a.KeyThis);
        }
        foreach (int id in a.ItemIDs) {
            // Each listed id must resolve to an ItemResource in the item database, or loading
            // stops with an exception.
            ItemResource item = ItemDataBase.GetItemByID<ItemResource>(id);
            if (item == null) {
                throw new Exception("AITRADE ITEMS - ITEM NULL - " + a.KeyThis + " | " + id);
            }
            AITradeDirect.AITradeDirectInfo.AITradeQualityInfo aiTradeQualityInfo = a.GetAITradeQualityInfoByID(id);
            if (aiTradeQualityInfo != null) {
                // Quality info is optional per item. When present, QL and QP must pair up one to
                // one, and CMM must hold exactly two values.
                if (aiTradeQualityInfo.QL.Count != aiTradeQualityInfo.QP.Count || aiTradeQualityInfo.CMM.Count != 2) {
                    throw new Exception("AITRADE ITEMS - QUALITY COUNTS WRONG - " + a.KeyThis + " | " + id);
                }
            }
        }
    }
    public static AITradeDirect.AITradeDirectInfo GetAITradeDirectInfo(string key) {
        if (AITradeDirectInfos.ContainsKey(key)) {
            // Every successful lookup writes a log line; misses return null silently.
            Log.Writeln("KS AITradeDirectInfo taken: " + key);
            return AITradeDirectInfos[key];
        }
        return null;
    }

    /// <summary>
    /// ItemBarter
    /// </summary>
    public static Dictionary<string, AITradeBarter.AITradeBarterInfoContainer> AITradeBarterInfos = new Dictionary<string, AITradeBarter.AITradeBarterInfoContainer>();
    public static AITradeBarter.AITradeBarterInfoContainer GetAITradeBarterInfo(string key) {
        // A null key returns null here instead of reaching ContainsKey, which would throw on null.
        if (key != null) {
            if (AITradeBarterInfos.ContainsKey(key)) {
                return AITradeBarterInfos[key];
            }
        }
        return null;
    }

    public static void LoadBarterInfo(AITradeBarter.AITradeBarterInfoContainer a) {
        AITradeBarterInfos.Add(a.KeyThis, a);
    }

    public static AITradeBarter.AITradeBarterInfo GetTradeBarterInfoByTec(string key, int aiPlayerID) {
        AITradeBarter.AITradeBarterInfoContainer a_Cont = GetAITradeBarterInfo(key);
        if (a_Cont == null) {
            return null;
        }
        return GetTradeBarterInfoByTec(a_Cont, aiPlayerID);
    }

    /// <summary>
    /// The loop overwrites a on each pass, so the result is the last element of AITradeBarterInfos;
    /// an empty list yields null.
    /// </summary>
    public static AITradeBarter.AITradeBarterInfo GetTradeBarterInfoByTec(AITradeBarter.AITradeBarterInfoContainer a_Cont, int aiPlayerID) {
        if (a_Cont.AITradeBarterInfos.Count == 0) {
            return null;
        }
        AITradeBarter.AITradeBarterInfo a = a_Cont.AITradeBarterInfos[0];
        foreach (AITradeBarter.AITradeBarterInfo b in a_Cont.AITradeBarterInfos) {
            a = b;
        }
        return a;
    }

    /// <summary>
    /// Shared scratch lists. The barter methods below return these same instances, so the next call
    /// clears and refills a list a caller may still hold; callers must copy the result to keep it.
    /// </summary>
    static List<AITradeBarter.AITradeBarterAction> itemMainList = new List<AITradeBarter.AITradeBarterAction>();
    static List<AITradeBarter.AITradeBarterAction> itemRealList = new List<AITradeBarter.AITradeBarterAction>();
    /// <summary>
    /// Using seed to create a gap between different players
    /// </summary>
    public static List<AITradeBarter.AITradeBarterAction> GetBarterActionsList(string key, List<int> fixedOptions, int count, int seed, int aiPlayerID) {
        itemMainList.Clear();
        itemRealList.Clear();
        // The fixed options take slots out of the requested total: count 5 with two fixed ids
        // leaves 3 random slots.
        count -= fixedOptions.Count;
        AITradeBarter.AITradeBarterInfo aiInfo = GetTradeBarterInfoByTec(key, aiPlayerID);
        if (aiInfo == null) {
            return itemRealList;
        }
        foreach (KeyValuePair<int, AITradeBarter.AITradeBarterAction> ac in aiInfo.AITradeBarterActions) {
            // The random pool excludes fixed ids and any action whose tech keys the AI player does
            // not meet.
            if (fixedOptions.Contains(ac.Value.ID) == false) {
                if (AIPlayerManager.IsAITechKeyValid(AIPlayerManager.GetAIPlayer(aiPlayerID), ac.Value.AITechKeys)) {
                    itemMainList.Add(ac.Value);
                }
            }
        }
        // Seeding and then restoring TRandom makes the pick repeatable for the same seed without
        // disturbing the shared random sequence.
        TRandom.InitState(seed);
        TRandom.GetRandomValuesOfList(itemMainList, itemRealList, count);
        TRandom.RestoreState();
        int insertIndex = 0;
        // Valid fixed actions go to the front in their given order. With fixed [3,7] both valid
        // and picks r1..r3, the result is [3,7,r1,r2,r3]. Fixed ids are used as dictionary keys
        // here, so each must exist as a key.
        for (int i = 0; i < fixedOptions.Count; i++) {
            if (AIPlayerManager.IsAITechKeyValid(AIPlayerManager.GetAIPlayer(aiPlayerID), aiInfo.AITradeBarterActions[fixedOptions[i]].AITechKeys)) {
                itemRealList.Insert(insertIndex++, aiInfo.AITradeBarterActions[fixedOptions[i]]);
            }
        }
        return itemRealList;
    }
    /// <summary>
    /// Returns every action the AI player's tech allows, with no randomness and no count limit.
    /// </summary>
    public static List<AITradeBarter.AITradeBarterAction> GetBarterRandomActionsList(string key, int aiPlayerID) {
        itemRealList.Clear();
        AITradeBarter.AITradeBarterInfo aiInfo = GetTradeBarterInfoByTec(key, aiPlayerID);
        if (aiInfo == null) {
            return itemRealList;
        }
        foreach (KeyValuePair<int, AITradeBarter.AITradeBarterAction> ac in aiInfo.AITradeBarterActions) {
            if (AIPlayerManager.IsAITechKeyValid(AIPlayerManager.GetAIPlayer(aiPlayerID), ac.Value.AITechKeys)) {
                itemRealList.Add(ac.Value);
            }
        }
        return itemRealList;
    }
    /// <summary>
    /// Same seeded pick as GetBarterActionsList but with no fixed options. When the info is
    /// missing, the cleared itemMainList is returned, which is also empty.
    /// </summary>
    public static List<AITradeBarter.AITradeBarterAction> GetBarterSkillActionsList(string key, int count, int seed, int aiPlayerID) {
        itemMainList.Clear();
        itemRealList.Clear();
        AITradeBarter.AITradeBarterInfo aiInfo = GetTradeBarterInfoByTec(key, aiPlayerID);
        if (aiInfo == null) {
            return itemMainList;
        }
        foreach (KeyValuePair<int, AITradeBarter.AITradeBarterAction> ac in aiInfo.AITradeBarterActions) {
            if (AIPlayerManager.IsAITechKeyValid(AIPlayerManager.GetAIPlayer(aiPlayerID), ac.Value.AITechKeys)) {
                itemMainList.Add(ac.Value);
            }
        }
        TRandom.InitState(seed);
        TRandom.GetRandomValuesOfList(itemMainList, itemRealList, count);
        TRandom.RestoreState();
        return itemRealList;
    }

    public static int GetBarterCountByCharismAndFaction(Npc npc, Npc npcTrader, int count) {
        float aiFactionInfluence = (float)AIFactionManager.GetBarterInfluencesDicountMod(npc, npcTrader.NTIdentity.OwnerID, 1f);
        // Faction influence is read as a percentage and added to the charisma multiplier. Modifier
        // 1.1 plus influence 10 gives 1.2, so count 4 becomes floor(4.8) = 4, and the result is
        // never below 1.
        float charism = npc.NpcAttributeController.AttributeCharismModifier + aiFactionInfluence / 100f;
        return Mathf.Max(1, Mathf.FloorToInt(charism * count));
    }
    public static int GetCostOfTrainSkill(Npc npc, NpcAttributeManager.SKILL_TYPE skillType) {
        int a = npc.NpcAttributeController.GetSkill(skillType).Level;
        // A skill at max level is priced at 1000.
        if (a >= NpcAttributeManager.MAX_SKILL_LEVEL) {
            return 1000;
        }
        // Otherwise cost is (level + 1) / 3 with integer division, raised to at least 1: level 0
        // costs 1, level 5 costs 2 and level 8 costs 3.
        a++;
        int b = a / 3;
        if (b <= 0) {
            b = 1;
        }
        return b;
    }

    static List<ItemUnitResource> itemUnitsResource = new List<ItemUnitResource>();
    public static ItemUnitResource GetAITradeBarterItemStructByDrunkenWanderer(AITradeBarter.AITradeBarterInfo ai, int aiPlayerID, float charism, int additionalTier) {
        // Charisma becomes an integer percent clamped at 0. Each 5 points adds one tier on top of
        // additionalTier, capped at MaxTiers - 1: charism 0.37 gives 37, then tier 7, plus
        // additionalTier 1 gives 8.
        int charismInt = Mathf.RoundToInt(charism * 100);
        if (charismInt < 0) {
            charismInt = 0;
        }
        int tier = charismInt / 5 + additionalTier;
        if (tier >= ai.MaxTiers) {
            tier = ai.MaxTiers - 1;
        }
        itemUnitsResource.Clear();
        //Item
        foreach (AITradeBarter.AITradeBarterRandomItemInfo a in ai.AITradeBarterRandomItemInfos) {
            // An item is skipped when the tech keys fail, when its Counts list has no entry for
            // this tier, or when that tier's count is zero.
            if (AIPlayerManager.IsAITechKeyValid(AIPlayerManager.GetAIPlayer(aiPlayerID), a.AITechKeys) == false) {
                continue;
            }
            if (tier >= a.Counts.Count) {
                continue;
            }
            int count = a.Counts[tier];
            if (count == 0) {
                continue;
            }
            itemUnitsResource.Add(ItemUnitResource.NewItemUnitResource(ItemDataBase.GetItemByID<ItemResource>(a.ItemID), count, null, new ItemUnitResource.StatusX()));
        }
        Log.Writeln("Created by Tier: [" + tier + "] " + itemUnitsResource.Count);
        // One candidate is drawn with TRandom's current state; no seed is set in this method.
        return TRandom.GetRandomValueOfList(itemUnitsResource);
    }

    #endregion

    #region Trading

    public static decimal GetCharismaDiscountMod(Npc npcYou, float influence) {
        // Charisma above 1 gives a positive percentage, scaled by half and by influence and
        // rounded to 2 places: modifier 1.2 with influence 1 gives 10.00, and modifier 0.8 gives
        // -10.00.
        return decimal.Round((decimal)((npcYou.NpcAttributeController.AttributeCharismModifier - 1f) * 0.5f * influence * 100), 2);
    }

    public static decimal GetTraitDiscountMod(Npc npcYou, float influence) {
        float trait = 0;
        foreach (NpcTraitInfo n in npcYou.NpcAttributeController.NpcTraitInfos) {
            // Every trait adds its price influence as a percentage, so traits stack by summing.
            trait += n.NpcTraitTradeInfo.PriceInfluence * influence * 100;
        }
        return decimal.Round((decimal)trait, 2);
    }

    public static decimal GetBuildComponentDiscountMod(Npc npcTrader, float influence) {
        // A bonus applies only while the trader is in an interact job as a market-table trader, in
        // the INTERACT state, with a bound build component; every other case gives 0.
        if (npcTrader != null) {
            if (npcTrader.NpcJobController.CurrentJob is CreatureJobInteract) {
                CreatureJobInteract b = (CreatureJobInteract)npcTrader.NpcJobController.CurrentJob;
                if (b.Type == CreatureJobInteract.TYPE.MARKETTABLE_TRADER) {
                    if (b.ProgressState == CreatureJobInteract.PROGESSSTATE.INTERACT) {
                        if (b.BuildComponentInteraction != null) {
                            return decimal.Round((decimal)(((ItemBuildComponentInteraction)b.BuildComponentInteraction.ItemBuildComponent).PSIBuildInteractionInfo.PriceInfluence * influence * 100), 2);
                        }
                    }
                }
            }
        }
        return 0;
    }

    public static int CreateTraderCurrencyCount(int aiPlayerIDThis, int aiPlayerIDTrader, AITradeDirect.AITradeDirectInfo aiInfo) {
        float factionMod = AIFactionManager.GetTradeInfluenceOnStartCurrency(aiPlayerIDThis, aiPlayerIDTrader);
        return CreateCurrencyCount(aiInfo.CurrencyCount_Start_Step_Steps, factionMod);
    }

    private static int CreateCurrencyCount(Vector3Int value, float factor) {
        // Start amount plus step times a roll in [0, steps] inclusive, then scaled by the faction
        // factor and truncated. For (100, 20, 3) a roll of 2 gives 140, and factor 0.5 turns that
        // into 70.
        int count = value.x + (value.y * TRandom.Range(0, value.z + 1));
        return (int)(count * factor);
    }

    public static decimal GetFinalDiscountMod(Npc npcYou, Npc npcTrader, float influence) {
        // All four parts are percentages scaled by the same influence, and the total is their
        // plain sum.
        decimal a = GetCharismaDiscountMod(npcYou, influence);
        decimal b = GetBuildComponentDiscountMod(npcTrader, influence);
        decimal c = AIFactionManager.GetTradeInfluencesDicountMod(npcYou, npcTrader.NTIdentity.OwnerID, influence);
        decimal d = GetTraitDiscountMod(npcYou, influence);
        return a + b + c + d;
    }

    public static string ConvertToCurrencyString(decimal currencyCount) {
        return currencyCount.ToString("0.00") + CURRENCY_SIGN();
    }

    /// <summary>
    /// Input Value should be "/100"
    /// </summary>
    public static string ConvertToCurrencyString(int currencyCount) {
        // The int is in hundredths: 1234 shows as 12.34 before the sign.
        return ((decimal)(currencyCount / 100f)).ToString("0.00") + CURRENCY_SIGN();
    }
    /// <summary>
    /// Input Value should be "/100"
    /// </summary>
    public static string ConvertToCurrencyStringResourceOverview(int currencyCount) {
        decimal f = (decimal)(currencyCount / 100f);
        // Values of 10 or more show whole units with the fraction cut off, so 1234 shows as 12.
        if (f >= 10m) {
            return ((int)f) + CURRENCY_SIGN();
        } else if (f >= 1m) {
            // Between 1 and 10 the hundredths digit is dropped before formatting: 567 becomes 560,
            // which shows as 5.6. Below 1 both decimals are kept, so 45 shows as 0.45.
            return ((decimal)(((currencyCount / 10) * 10) / 100f)).ToString("0.0") + CURRENCY_SIGN();
        }
        return f.ToString("0.00") + CURRENCY_SIGN();
    }

    /// <summary>
    /// Input Value should be "/100"
    /// </summary>
    public static string ConvertToCurrencyStringItemPanel(int currencyCount) {
        // Same three-band formatting as ConvertToCurrencyStringResourceOverview.
        decimal f = (decimal)(currencyCount / 100f);
        if (f >= 10m) {
            return ((int)f) + CURRENCY_SIGN();
        } else if (f >= 1m) {
            return ((decimal)(((currencyCount / 10) * 10) / 100f)).ToString("0.0") + CURRENCY_SIGN();
        }
        return f.ToString("0.00") + CURRENCY_SIGN();
    }

    public static string CURRENCY_SIGN() {
        // Any currency mode not matched below falls back to the dollar sign.
        if (Settings.CURRENCY_MODE == Settings.CURRENCYMODE.DOLLAR) {
            return "$";
        } else if (Settings.CURRENCY_MODE == Settings.CURRENCYMODE.EURO) {
            return "€";
        } else if (Settings.CURRENCY_MODE == Settings.CURRENCYMODE.POUND) {
            return "£";
        } else if (Settings.CURRENCY_MODE == Settings.CURRENCYMODE.RUBLE) {
            return "руб";
        } else {
            return "$";
        }
    }

    #endregion

    #region HordeCreatures

    static List<AITradeNpcGroupAnimalSpawnInfo> tradeAnimalInfosReturn = new List<AITradeNpcGroupAnimalSpawnInfo>();
    /// <summary>
    /// Builds one shared list, which later calls clear and reuse, from two sources. First come the
    /// stock animals of every trader that generates animals. Then comes one weighted pick among the
    /// group's fixed animal sets. Only the trimming step is seeded; the rolls for each item use
    /// TRandom's running state.
    /// </summary>
    public static List<AITradeNpcGroupAnimalSpawnInfo> CreateAINpcGroupAnimalSpawnInfos(AINpcGroupAnimalSpawnInfo aiAnimalInfo, List<AINpcGroupFullInteractInfo> aiInfos, int seed) {
        tradeAnimalInfosReturn.Clear();


        //From Trader
        {
            foreach (AINpcGroupFullInteractInfo a in aiInfos) {
                AITradeDirect.AITradeDirectInfo info = AITradeManager.GetAITradeDirectInfo(a.AINpcTradeInfo.TradeKey);
                if (info != null) {
                    if (info.IsGenerateAnimals) {
                        for (int i = 0; i < info.ItemIDs.Count; i++) {
                            // Each item index passes three gates: it must be allowed, win its
                            // probability roll, and roll a nonzero count in [min, max] inclusive.
                            bool isAllowed = info.Allowed[i];
                            int minCount = info.MinCount[i];
                            int maxCount = info.MaxCount[i];
                            float probability = info.Probabilities[i];
                            int realCount = 0;
                            if (isAllowed == false) {
                                continue;
                            }
                            bool sucess = TRandom.GetRandomCheck01(probability);
                            if (sucess == false) {
                                continue;
                            }
                            realCount = TRandom.Range(minCount, maxCount + 1);
                            if (realCount == 0) {
                                continue;
                            }
                            for (int j = 0; j < realCount; j++) {
                                AITradeNpcGroupAnimalSpawnInfo t = new AITradeNpcGroupAnimalSpawnInfo() {
                                    AnimalID = info.ItemIDs[i],
                                    IsSellItem = true,
                                };
                                tradeAnimalInfosReturn.Add(t);
                            }
                        }
                        // The cap is checked against the whole list, including animals added for
                        // earlier traders in this loop.
                        if (tradeAnimalInfosReturn.Count > info.MaxAnimalsAllowed) {
                            TRandom.InitState(seed);
                            for (int k = 0; k < 10; k++) {//Wird einfach maximal 10 mal versucht
                                // Random entries are removed one at a time. After ten removals the
                                // loop stops even if the list still exceeds MaxAnimalsAllowed.
                                tradeAnimalInfosReturn.RemoveAt(TRandom.Range(0, tradeAnimalInfosReturn.Count));
                                if (tradeAnimalInfosReturn.Count <= info.MaxAnimalsAllowed) {
                                    break;
                                }
                            }
                            TRandom.RestoreState();
                        }
                    }
                }
            }
        }
        //From Fixed additional Animals
        if (aiAnimalInfo != null && aiAnimalInfo.AINpcGroupAnimalSpawnInfoSingles.Count > 0) {
            //From Spawn Animals
            TChance.Clear();
            foreach (AINpcGroupAnimalSpawnInfoSingle a in aiAnimalInfo.AINpcGroupAnimalSpawnInfoSingles) {
                TChance.AddTProbability(a, a.ProbabilityThis);
            }
            TChance.Calculate();
            if (!TChance.IsEmpty()) {
                AINpcGroupAnimalSpawnInfoSingle aiInfoS = TChance.GetWithProbability() as AINpcGroupAnimalSpawnInfoSingle;
                // TChance is shared state, so it is cleared right after the pick so the next user
                // starts empty.
                TChance.Clear();
                if (aiInfoS != null) {
                    for (int i = 0; i < aiInfoS.CreatureIDs.Count; i++) {
                        int min = aiInfoS.MinCount[i];
                        int max = aiInfoS.MaxCount[i];
                        float pr = aiInfoS.CreaturePRs[i];
                        int countReal = 0;
                        bool isSuccess = TRandom.GetRandomCheck01(pr);
                        if (isSuccess == false) {
                            continue;
                        }
                        countReal = TRandom.Range(min, max + 1);
                        if (countReal == 0) {
                            continue;
                        }
                        for (int k = 0; k < countReal; k++) {
                            AITradeNpcGroupAnimalSpawnInfo t = new AITradeNpcGroupAnimalSpawnInfo() {
                                AnimalID = aiInfoS.CreatureIDs[i],
                                IsSellItem = false,
                                AIAnimalCreateColorSetInfo = (aiInfoS.ColorSets[i].IsUseColorSet) ? aiInfoS.ColorSets[i] : null,
                            };
                            tradeAnimalInfosReturn.Add(t);
                        }
                    }
                }
            }

        }
        return tradeAnimalInfosReturn;
    }

    #endregion

    #region AINpcTrade

    /// <summary>
    /// One trader chosen for a group, with its rolled captive count and whether its direct info
    /// generates animals.
    /// </summary>
    public struct AINpcGroupFullInteractInfo {
        public AINpcGroupInteractionInfo.AINpcGroupTraderInfo AINpcTradeInfo;
        public int CountCaptives;
        public bool IsAnimalTrader;
    }

    static List<AINpcGroupFullInteractInfo> tradeInfosReturn = new List<AINpcGroupFullInteractInfo>();
    static List<object> tradeObjects = new List<object>();
    /// <summary>
    /// Traders named by a trading-caravan radio call come first in the list. Then, under the seed,
    /// forced traders are appended and all others go into a weighted draw. The first maxCount
    /// entries are kept and each one rolls its captives.
    /// </summary>
    public static List<AINpcGroupFullInteractInfo> CreateAINpcGroupInteractionInfos(AINpcGroupCreateInfo aiInfo, int maxCount, int seed, AIRadioMessageManager.AIPlayerRadioMessageInfo aiInfoRadioMessage) {
        tradeInfosReturn.Clear();
        tradeObjects.Clear();
        AINpcGroupInteractionInfo aiGroupInfo = AINpcCreateManager.GetAINpcGroupInteractionInfo(aiInfo.AINpcGroupInteractionInfoKS);
        //From RadioMessage
        if (aiInfoRadioMessage != null) {
            if (aiInfoRadioMessage.AIRadioMessageInfo.MessageType == AIRadioMessageManager.MESSAGE_TYPE.TRADING_CARAVAN) {
                foreach (AINpcGroupInteractionInfo.AINpcGroupTraderInfo a in aiGroupInfo.AINpcGroupTraderInfos) {
                    foreach (int B in aiInfoRadioMessage.SlotsSelected) {
                        // A trader is added once for each selected slot whose option icon matches
                        // its TradeIcon.
                        if (a.TradeIcon == aiInfoRadioMessage.AIRadioMessageInfo.AIRadioMessageOptionControllers[aiInfoRadioMessage.FactionIndex].AIRadioMessageOptions[B].TradeIcon) {
                            Log.Writeln("----- trader from radio call added " + a.TradeIcon);
                            tradeObjects.Add(a);
                        }
                    }
                }
            }
        }
        TRandom.InitState(seed);
        TChance.Clear();
        foreach (AINpcGroupInteractionInfo.AINpcGroupTraderInfo a in aiGroupInfo.AINpcGroupTraderInfos) {
            // Demo-locked traders are skipped only in this seeded pass, not in the radio-call pass
            // above.
            if (Settings.IS_DEMOMODE) {
                if (a.IsLockedByDemo) {
                    continue;
                }
            }
            if (a.IsForced == true) {
                tradeObjects.Add(a);
            }
            // Traders already listed are kept out of the weighted draw so the draw cannot pick
            // them again.
            if (tradeObjects.Contains(a) == false) {
                TChance.AddTProbability(a, a.SpawnProbability);
            }
        }
        List<object> x = TChance.GetProbabilityList();
        foreach (object a in x) {
            tradeObjects.Add(a);
        }
        for (int i = 0; i < maxCount && i < tradeObjects.Count; i++) {
            AINpcGroupInteractionInfo.AINpcGroupTraderInfo tradePartner = tradeObjects[i] as AINpcGroupInteractionInfo.AINpcGroupTraderInfo;
            int countCaptives = 0;
            AITradeDirect.AITradeDirectInfo directInfo = AITradeManager.GetAITradeDirectInfo(tradePartner.TradeKey);
            if (directInfo != null) {
                if (directInfo.IsGenerateColonists) {
                    // Captives are rolled in [x, y] inclusive, and only for traders whose direct
                    // info generates colonists.
                    countCaptives = TRandom.Range(directInfo.ColonistsCount.x, directInfo.ColonistsCount.y + 1);
                }
            }
            tradeInfosReturn.Add(new AINpcGroupFullInteractInfo() {
                AINpcTradeInfo = tradePartner,
                CountCaptives = countCaptives,
                IsAnimalTrader = (directInfo != null) && directInfo.IsGenerateAnimals,
            });
        }
        TRandom.RestoreState();
        return tradeInfosReturn;
    }

    #endregion

    #region Trader Wait

    private static void UpdateAIPlayerTradeTimes() {
        // After a removal, i is stepped back so the entry that shifts into slot i is not skipped.
        for (int i = 0; i < AIPlayerTradeWaitInfos.Count; i++) {
            AIPlayerTradeWaitInfos[i].SyncTimerCD.UpdateAsync();
            if (AIPlayerTradeWaitInfos[i].SyncTimerCD.Check()) {
                AIPlayerTradeWaitInfos.RemoveAt(i--);
            }
        }
    }
    /// <summary>
    /// Only one wait entry exists per AI player; a repeat call leaves the running cooldown as it
    /// is.
    /// </summary>
    public static void AddAIPlayerTradeTime(int aiPlayerID) {
        foreach (AIPlayerTradeWaitInfo a in AIPlayerTradeWaitInfos) {
            if (a.AIPlayerID == aiPlayerID) {
                return;
            }
        }
        AIPlayerTradeWaitInfos.Add(new AIPlayerTradeWaitInfo() {
            AIPlayerID = aiPlayerID,
            SyncTimerCD = new SyncTimerCoolDown(10f),
        });
    }
    /// <summary>
    /// Returns -1 when the AI player has no active wait entry.
    /// </summary>
    public static float GetAIPlayerTradeTime(int aiPlayerID) {
        foreach (AIPlayerTradeWaitInfo a in AIPlayerTradeWaitInfos) {
            if (a.AIPlayerID == aiPlayerID) {
                return a.SyncTimerCD.GetTimeLeft();
            }
        }
        return -1;
    }
    /// <summary>
    /// Same lookup as GetAIPlayerTradeTime but returns the cooldown's 0-to-1 value, again -1 when
    /// there is no entry.
    /// </summary>
    public static float GetAIPlayerTradeTime01(int aiPlayerID) {
        foreach (AIPlayerTradeWaitInfo a in AIPlayerTradeWaitInfos) {
            if (a.AIPlayerID == aiPlayerID) {
                return a.SyncTimerCD.GetValue01();
            }
        }
        return -1;
    }


    #endregion
}

/// <summary>
/// Pairs an AI player id with its cooldown. The field default is replaced by AddAIPlayerTradeTime,
/// which sets a fresh cooldown of the same length.
/// </summary>
public class AIPlayerTradeWaitInfo {
    public int AIPlayerID;
    public SyncTimerCoolDown SyncTimerCD = new SyncTimerCoolDown(10f);
}
