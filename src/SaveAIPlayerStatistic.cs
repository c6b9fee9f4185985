/*
 * Saved statistics for one AI player, grouped into per-item lists for creatures, trees, plants and
 * trades, plus one object for other counters. Each per-item entry pairs an item ID with its
 * counters: killed and butchered, cut, seeded and harvested, or barter got and sold. A CheckSum
 * string and a default Comment text are stored with the record; nothing in this class computes or
 * checks the checksum.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class SaveAIPlayerStatistic
{
    public int AIPlayerID;
    public string CheckSum;
    public string Comment = "Caution! Modifying this file can lead to a deletion...";

    public List<SaveCreatureStatistic> SaveCreatureStatistics = new List<SaveCreatureStatistic>();
    public List<SaveTerrainTreeStatistic> SaveTerrainTreeStatistics = new List<SaveTerrainTreeStatistic>();
    public List<SaveTerrainPlantStatistic> SaveTerrainPlantStatistics = new List<SaveTerrainPlantStatistic>();
    public List<SaveItemTradeStatistic> SaveItemTradeStatistics = new List<SaveItemTradeStatistic>();
    public SaveOtherStatistic SaveOtherStatistics = new SaveOtherStatistic();

    [System.Serializable]
    public class SaveCreatureStatistic
    {
        public int ItemID;
        public int KilledCount;
        public int ButcheredCount;
    }

    [System.Serializable]
    public class SaveTerrainTreeStatistic
    {
        public int ItemID;
        public int CutCount;
    }

    [System.Serializable]
    public class SaveTerrainPlantStatistic
    {
        public int ItemID;
        public int SeededCount;
        public int HarvestedCount;
    }

    [System.Serializable]
    public class SaveItemTradeStatistic
    {
        public int ItemID;
        public int BarterGot;
        public int BarterSold;
    }

    [System.Serializable]
    public class SaveOtherStatistic
    {
        public int BatteriesChargedByLightingStrike;
        /// <summary>
        /// Achievements are kept as a list of strings, empty on a fresh record.
        /// </summary>
        public List<string> AchievementsMet = new List<string>();
    }
}
