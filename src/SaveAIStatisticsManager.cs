/*
 * Saved statistics state, holding a list of per-player statistics records.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class SaveAIStatisticsManager
{
    public List<SaveAIPlayerStatistic> SaveAIPlayerStatistics = new List<SaveAIPlayerStatistic>();
}
