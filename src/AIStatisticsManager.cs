/*
 * Counts gameplay events per owner: creatures killed or butchered, trees cut, plants seeded or
 * harvested, items bartered, batteries charged by lightning strikes, and achievements met. Each
 * count is kept per item ID inside AIPlayerStatistic, whose nested types mirror their save
 * records. AIStatisticsManager holds one AIPlayerStatistic per owner plus AIPlayerStatisticTotal,
 * which only the local owner's events feed. Each public Add method updates the total and flags
 * statistics for saving when the owner is MAIN_OWNER_ID, then updates that owner's own record,
 * creating the per-item entry on first use. Save here writes only the per-owner records.
 */
using System.Collections.Generic;
using UnityEngine;

public class AIPlayerStatistic
{
    /// <summary>
    /// Counts for one creature item ID. The Add helpers key these by that same ItemID.
    /// </summary>
    public class CreatureStatistic
    {
        public int ItemID;
        public int KilledCount;
        public int ButcheredCount;

        public CreatureStatistic()
        {
        }

        public void Load(SaveAIPlayerStatistic.SaveCreatureStatistic save)
        {
            ItemID = save.ItemID;
            KilledCount = save.KilledCount;
            ButcheredCount = save.ButcheredCount;
        }

        public SaveAIPlayerStatistic.SaveCreatureStatistic Save()
        {
            return new SaveAIPlayerStatistic.SaveCreatureStatistic()
            {
                ItemID = ItemID,
                ButcheredCount = ButcheredCount,
                KilledCount = KilledCount
            };
        }
    }

    public class TerrainTreeStatistic
    {
        public int ItemID;
        public int CutCount;

        public TerrainTreeStatistic()
        {
        }

        public void Load(SaveAIPlayerStatistic.SaveTerrainTreeStatistic save)
        {
            ItemID = save.ItemID;
            CutCount = save.CutCount;
        }

        public SaveAIPlayerStatistic.SaveTerrainTreeStatistic Save()
        {
            return new SaveAIPlayerStatistic.SaveTerrainTreeStatistic()
            {
                ItemID = ItemID,
                CutCount = CutCount
            };
        }
    }
    public class TerrainPlantStatistic
    {
        public int ItemID;
        public int SeededCount;
        public int HarvestedCount;

        public TerrainPlantStatistic()
        {
        }

        public void Load(SaveAIPlayerStatistic.SaveTerrainPlantStatistic save)
        {
            ItemID = save.ItemID;
            SeededCount = save.SeededCount;
            HarvestedCount = save.HarvestedCount;
        }

        public SaveAIPlayerStatistic.SaveTerrainPlantStatistic Save()
        {
            return new SaveAIPlayerStatistic.SaveTerrainPlantStatistic()
            {
                ItemID = ItemID,
                SeededCount = SeededCount,
                HarvestedCount = HarvestedCount
            };
        }
    }
    public class ItemTradeStatistic
    {
        public int ItemID;
        public int BarterGot;
        public int BarterSold;

        public ItemTradeStatistic()
        {
        }

        public void Load(SaveAIPlayerStatistic.SaveItemTradeStatistic save)
        {
            ItemID = save.ItemID;
            BarterGot = save.BarterGot;
            BarterSold = save.BarterSold;
        }

        public SaveAIPlayerStatistic.SaveItemTradeStatistic Save()
        {
            return new SaveAIPlayerStatistic.SaveItemTradeStatistic()
            {
                ItemID = ItemID,
                BarterGot = BarterGot,
                BarterSold = BarterSold
            };
        }
    }

    public class OtherStatistic
    {
        public int BatteriesChargedByLightingStrike;
        public List<string> AchievementsMet = new List<string>();

        public OtherStatistic()
        {
        }

        /// <summary>
        /// The saved achievements list is assigned by reference, and Save hands the same list back,
        /// so the live object and the save record share one list.
        /// </summary>
        public void Load(SaveAIPlayerStatistic.SaveOtherStatistic save)
        {
            AchievementsMet = save.AchievementsMet;
            BatteriesChargedByLightingStrike = save.BatteriesChargedByLightingStrike;
        }

        public SaveAIPlayerStatistic.SaveOtherStatistic Save()
        {
            return new SaveAIPlayerStatistic.SaveOtherStatistic()
            {
                AchievementsMet = AchievementsMet,
                BatteriesChargedByLightingStrike = BatteriesChargedByLightingStrike
            };
        }
    }

    /// <summary>
    /// Owner this record belongs to, remapped to the current game's owner ID when loaded.
    /// </summary>
    public int AIPlayerID;
    public Dictionary<int, CreatureStatistic> CreatureStatistics = new Dictionary<int, CreatureStatistic>();
    public Dictionary<int, TerrainTreeStatistic> TerrainTreeStatistics = new Dictionary<int, TerrainTreeStatistic>();
    public Dictionary<int, TerrainPlantStatistic> TerrainPlantStatistics = new Dictionary<int, TerrainPlantStatistic>();
    public Dictionary<int, ItemTradeStatistic> ItemTradeStatistics = new Dictionary<int, ItemTradeStatistic>();
    public OtherStatistic OtherStatistics = new OtherStatistic();

    public AIPlayerStatistic()
    {
    }

    /// <summary>
    /// Expects a fresh object. Dictionary.Add throws if the save repeats an ItemID within a
    /// category. AIPlayerID is recomputed from the save here, so it overrides any value set before
    /// the call.
    /// </summary>
    public void Load(SaveAIPlayerStatistic save)
    {
        AIPlayerID = NTSettings.GetLoadMappedOwnerID(save.AIPlayerID);
        foreach(SaveAIPlayerStatistic.SaveCreatureStatistic s in save.SaveCreatureStatistics)
        {
            CreatureStatistic c = new CreatureStatistic();
            c.Load(s);
            CreatureStatistics.Add(c.ItemID, c);
        }
        foreach (SaveAIPlayerStatistic.SaveTerrainTreeStatistic s in save.SaveTerrainTreeStatistics)
        {
            TerrainTreeStatistic c = new TerrainTreeStatistic();
            c.Load(s);
            TerrainTreeStatistics.Add(c.ItemID, c);
        }
        foreach (SaveAIPlayerStatistic.SaveTerrainPlantStatistic s in save.SaveTerrainPlantStatistics)
        {
            TerrainPlantStatistic c = new TerrainPlantStatistic();
            c.Load(s);
            TerrainPlantStatistics.Add(c.ItemID, c);
        }
        foreach (SaveAIPlayerStatistic.SaveItemTradeStatistic s in save.SaveItemTradeStatistics)
        {
            ItemTradeStatistic c = new ItemTradeStatistic();
            c.Load(s);
            ItemTradeStatistics.Add(c.ItemID, c);
        }
        OtherStatistics.Load(save.SaveOtherStatistics);
    }

    public SaveAIPlayerStatistic Save()
    {
        SaveAIPlayerStatistic a = new SaveAIPlayerStatistic()
        {
            AIPlayerID = AIPlayerID
        };
        foreach (KeyValuePair<int, CreatureStatistic> c in CreatureStatistics)
        {
            a.SaveCreatureStatistics.Add(c.Value.Save());
        }
        foreach (KeyValuePair<int, TerrainTreeStatistic> t in TerrainTreeStatistics)
        {
            a.SaveTerrainTreeStatistics.Add(t.Value.Save());
        }
        foreach (KeyValuePair<int, TerrainPlantStatistic> t in TerrainPlantStatistics)
        {
            a.SaveTerrainPlantStatistics.Add(t.Value.Save());
        }
        foreach (KeyValuePair<int, ItemTradeStatistic> t in ItemTradeStatistics)
        {
            a.SaveItemTradeStatistics.Add(t.Value.Save());
        }
        a.SaveOtherStatistics = OtherStatistics.Save();
        return a;
    }
}

public static class AIStatisticsManager
{
    /// <summary>
    /// Running total fed only by events of MAIN_OWNER_ID. Each such event is also counted in that
    /// owner's own record.
    /// </summary>
    public static AIPlayerStatistic AIPlayerStatisticTotal = new AIPlayerStatistic();
    // For player and each player
    public static Dictionary<int, AIPlayerStatistic> AIPlayerStatistics = new Dictionary<int, AIPlayerStatistic>();

    /// <summary>
    /// Dictionary.Add throws if the owner already has a record, so DestroyAll or
    /// RemoveFromAIPlayerNewGame must run before an owner is re-added.
    /// </summary>
    public static void CreateFromAIPlayerNewGame(AIPlayer aiPlayer)
    {
        AIPlayerStatistic a = new AIPlayerStatistic();
        a.AIPlayerID = aiPlayer.OwnerID;
        AIPlayerStatistics.Add(a.AIPlayerID, a);
    }

    public static void DestroyAll()
    {
        AIPlayerStatistics.Clear();
    }

    public static void RemoveFromAIPlayerNewGame(AIPlayer aiPlayer)
    {
        AIPlayerStatistics.Remove(aiPlayer.OwnerID);
    }

    /// <summary>
    /// A loaded record replaces any record already held for the same remapped owner, such as one
    /// created at new-game time. Records for owners missing from the save are kept.
    /// </summary>
    public static void Load(SaveAIStatisticsManager save)
    {
        foreach(SaveAIPlayerStatistic s in save.SaveAIPlayerStatistics)
        {
            AIPlayerStatistic a = new AIPlayerStatistic();
            a.AIPlayerID = NTSettings.GetLoadMappedOwnerID(s.AIPlayerID);
            a.Load(s);
            if (AIPlayerStatistics.ContainsKey(a.AIPlayerID))
            {
                AIPlayerStatistics[a.AIPlayerID] = a;
            }
            else
            {
                AIPlayerStatistics.Add(a.AIPlayerID, a);
            }
        }
    }

    public static SaveAIStatisticsManager Save()
    {
        SaveAIStatisticsManager a = new SaveAIStatisticsManager();
        foreach (KeyValuePair<int, AIPlayerStatistic> kv in AIPlayerStatistics)
        {
            a.SaveAIPlayerStatistics.Add(kv.Value.Save());
        }
        return a;
    }

    /// <summary>
    /// Returns null for an owner without a record. The Add helpers skip null, so such an event
    /// still reaches the total when it is the local owner's and is otherwise dropped.
    /// </summary>
    public static AIPlayerStatistic GetAIPlayerStatistic(int aiPlayerID)
    {
        if (!AIPlayerStatistics.ContainsKey(aiPlayerID))
            return null;
        return AIPlayerStatistics[aiPlayerID];
    }

    #region Statistic Set

    /// <summary>
    /// The owner is taken from the object's network identity.
    /// </summary>
    public static void AddAIPlayerStatisticCreatureFromObject(object referencedObject, int itemID, int butchered, int killed)
    {
        AddAIPlayerStatisticCreature(NTIdentityManager.GetOwnerIDOfObject(referencedObject), itemID, butchered, killed);
    }

    /// <summary>
    /// For the local owner the event is counted twice, once in the total and once in the owner's
    /// record. For example, killed = 1 for item 5 raises KilledCount for item 5 by 1 in both.
    /// </summary>
    public static void AddAIPlayerStatisticCreature(int aiPlayerID, int itemID, int butchered, int killed)
    {
        if (aiPlayerID == NTSettings.MAIN_OWNER_ID)
        {
            AddAIPlayerStatisticCreature(AIPlayerStatisticTotal, itemID, butchered, killed);
            SaveAndLoadManager.SetSaveStatisticsToDo();
        }
        AddAIPlayerStatisticCreature(GetAIPlayerStatistic(aiPlayerID), itemID, butchered, killed);
    }

    /// <summary>
    /// The first event for an item creates its entry with the given counts, and later events add to
    /// them. A negative argument lowers a count.
    /// </summary>
    public static void AddAIPlayerStatisticCreature(AIPlayerStatistic a, int itemID, int butchered, int killed)
    {
        if (a == null)
            return;

        if (a.CreatureStatistics.ContainsKey(itemID))
        {
            a.CreatureStatistics[itemID].ButcheredCount += butchered;
            a.CreatureStatistics[itemID].KilledCount += killed;
        }
        else
        {
            a.CreatureStatistics.Add(itemID, new AIPlayerStatistic.CreatureStatistic()
            {
                ItemID = itemID,
                ButcheredCount = butchered,
                KilledCount = killed
            });
        }
    }

    /// <summary>
    /// Follows the same routing as creatures: total and save flag for the local owner, then the
    /// owner's record.
    /// </summary>
    public static void AddAIPlayerStatisticTerrainPlant(int aiPlayerID, int itemID, int seeded, int harvested)
    {
        if (aiPlayerID == NTSettings.MAIN_OWNER_ID)
        {
            AddAIPlayerStatisticTerrainPlant(AIPlayerStatisticTotal, itemID, seeded, harvested);
            SaveAndLoadManager.SetSaveStatisticsToDo();
        }
        AddAIPlayerStatisticTerrainPlant(GetAIPlayerStatistic(aiPlayerID), itemID, seeded, harvested);
    }

    private static void AddAIPlayerStatisticTerrainPlant(AIPlayerStatistic a, int itemID, int seeded, int harvested)
    {
        if (a == null)
            return;

        if (a.TerrainPlantStatistics.ContainsKey(itemID))
        {
            a.TerrainPlantStatistics[itemID].SeededCount += seeded;
            a.TerrainPlantStatistics[itemID].HarvestedCount += harvested;
        }
        else
        {
            a.TerrainPlantStatistics.Add(itemID, new AIPlayerStatistic.TerrainPlantStatistic()
            {
                ItemID = itemID,
                SeededCount = seeded,
                HarvestedCount = harvested
            });
        }
    }

    /// <summary>
    /// Follows the same routing as creatures. Only the cut count is stored per tree item.
    /// </summary>
    public static void AddAIPlayerStatisticTerrainTree(int aiPlayerID, int itemID, int seeded, int cut)
    {
        if (aiPlayerID == NTSettings.MAIN_OWNER_ID)
        {
            AddAIPlayerStatisticTerrainTree(AIPlayerStatisticTotal, itemID, seeded, cut);
            SaveAndLoadManager.SetSaveStatisticsToDo();
        }
        AddAIPlayerStatisticTerrainTree(GetAIPlayerStatistic(aiPlayerID), itemID, seeded, cut);
    }

    public static void AddAIPlayerStatisticTerrainTree(AIPlayerStatistic a, int itemID, int seeded, int cut)
    {
        if (a == null)
            return;

        if (a.TerrainTreeStatistics.ContainsKey(itemID))
        {
            a.TerrainTreeStatistics[itemID].CutCount += cut;
        }
        else
        {
            a.TerrainTreeStatistics.Add(itemID, new AIPlayerStatistic.TerrainTreeStatistic()
            {
                ItemID = itemID,
                CutCount = cut
            });
        }
    }

    /// <summary>
    /// Runs on clients only; it returns on the server. Nothing is recorded without a resolvable NPC
    /// and at least one ID. Only ids[0] is read. Type 6 adds one harvest for that plant's item and
    /// type 8 adds one cut for that tree's item, both credited to the NPC's owner. Other types are
    /// ignored.
    /// </summary>
    public static void TryAddFromSkillInfoDestroy(NTS_NpcSkillSyncInfo nts, int[] ids)
    {
        if (NTSettings.IsServer())
            return;
        Npc npc = NTIdentityManager.GetObjectAs<Npc>(nts.NTIdentityIDNpc);
        if (npc == null || ids == null || ids.Length == 0)
            return;
        switch (nts.Type)
        {
            case 6:
                TerrainPlant tp = NTIdentityManager.GetObjectAs<TerrainPlant>(ids[0]);
                if (tp != null)
                {
                    AddAIPlayerStatisticTerrainPlant(npc.NTIdentity.OwnerID, tp.ItemTerrainPlant.PSIItem.ID, 0, 1);
                }
                break;
            case 8:
                TerrainTree tt = NTIdentityManager.GetObjectAs<TerrainTree>(ids[0]);
                if (tt != null)
                {
                    AddAIPlayerStatisticTerrainTree(npc.NTIdentity.OwnerID, tt.ItemTerrainTree.PSIItem.ID, 0, 1);
                }
                break;
        }
    }
    
    /// <summary>
    /// Sold comes before got in the parameter order, the reverse of the field order in
    /// ItemTradeStatistic.
    /// </summary>
    public static void AddAIPlayerStatisticItemTrade(int aiPlayerID, int itemID, int barterSold, int barterGot)
    {
        if (aiPlayerID == NTSettings.MAIN_OWNER_ID)
        {
            AddAIPlayerStatisticItemTrade(AIPlayerStatisticTotal, itemID, barterSold, barterGot);
            SaveAndLoadManager.SetSaveStatisticsToDo();
        }
        AddAIPlayerStatisticItemTrade(GetAIPlayerStatistic(aiPlayerID), itemID, barterSold, barterGot);
    }

    public static void AddAIPlayerStatisticItemTrade(AIPlayerStatistic a, int itemID, int barterSold, int barterGot)
    {
        if (a == null)
            return;

        if (a.ItemTradeStatistics.ContainsKey(itemID))
        {
            a.ItemTradeStatistics[itemID].BarterSold += barterSold;
            a.ItemTradeStatistics[itemID].BarterGot += barterGot;
        }
        else
        {
            a.ItemTradeStatistics.Add(itemID, new AIPlayerStatistic.ItemTradeStatistic()
            {
                ItemID = itemID,
                BarterSold = barterSold,
                BarterGot = barterGot
            });
        }
    }
    
    /// <summary>
    /// The battery count is a single number per owner, not kept per item.
    /// </summary>
    public static void AddAIPlayerStatisticOthers(int aiPlayerID, int chargedBatteriesByLightingStrike)
    {
        if (aiPlayerID == NTSettings.MAIN_OWNER_ID)
        {
            AddAIPlayerStatisticOthers(AIPlayerStatisticTotal, chargedBatteriesByLightingStrike);
            SaveAndLoadManager.SetSaveStatisticsToDo();
        }
        AddAIPlayerStatisticOthers(GetAIPlayerStatistic(aiPlayerID), chargedBatteriesByLightingStrike);
    }

    /// <summary>
    /// Adds directly to OtherStatistics, which always exists, so no entry has to be created first.
    /// </summary>
    public static void AddAIPlayerStatisticOthers(AIPlayerStatistic a, int batteriesChargedByLightingStrike)
    {
        if (a == null)
            return;

        a.OtherStatistics.BatteriesChargedByLightingStrike += batteriesChargedByLightingStrike;
    }
    #endregion Statistic Set

    /// <summary>
    /// Returns 0 for an unknown owner or for an item that has never been counted.
    /// </summary>
    public static int GetCountCreaturesKilled(int aiPlayerID, int itemID)
    {
        AIPlayerStatistic a = GetAIPlayerStatistic(aiPlayerID);
        if (a == null)
            return 0;
        if (!a.CreatureStatistics.ContainsKey(itemID))
            return 0;
        return a.CreatureStatistics[itemID].KilledCount;
    }
}
