/*
 * Builds a world statistics panel from live game managers: play times, trees and plants on the
 * terrain, animal herds, a fixed list of internal counters, and tallies for one selected player
 * and for all players. UpdatePanel runs every section and then rebuilds the layout. The tree,
 * plant, animal and player sections share one pattern: a list is cleared, its entry 0 collects the
 * totals, GetTTSByID adds one entry per item ID, and the list is written into a UITextContainer.
 * The player buttons map a button position to an owner ID, using the same ordering in
 * ReInitButtonsOnNewGame and MakeButtonPlayerAction.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System.Linq;
using TMPro;

public class UITopStatisticsWorldPanelScript : MonoBehaviour
{
    [SerializeField]
    private UITextContainer uiTextContainerStart;

    [SerializeField]
    private UITextContainer uiTextContainerTrees;

    [SerializeField]
    private UITextContainer uiTextContainerPlants;

    [SerializeField]
    private UITextContainer uiTextContainerAnimals;

    [SerializeField]
    private UITextContainer uiTextContainerThings;

    [SerializeField]
    private UITextContainer uiTextContainerPlayerCreatures;

    [SerializeField]
    private UITextContainer uiTextContainerPlayerTrees;

    [SerializeField]
    private UITextContainer uiTextContainerPlayerPlants;

    [SerializeField]
    private UITextContainer uiTextContainerPlayerTrade;

    [SerializeField]
    private UITextContainer uiTextContainerPlayerTotalCreatures;

    [SerializeField]
    private UITextContainer uiTextContainerPlayerTotalTrees;

    [SerializeField]
    private UITextContainer uiTextContainerPlayerTotalPlants;

    [SerializeField]
    private UITextContainer uiTextContainerPlayerTotalTrade;

    [SerializeField]
    public RectTransform content;

    [SerializeField]
    public UISwitchButtonsSelect uiSwitchButtonsPlayers;

    /// <summary>
    /// Full play time divided by 1000 at the last refresh of the two play time values below.
    /// Keeping it means those values change only once per step of 1000.
    /// </summary>
    private Int64 lastTimeUpdate;

    private Int64 lastFullPlayTimeValue;

    private Int64 lastCurrentPlayTimeValue;

    /// <summary>
    /// Holds an owner ID taken from the ordered player list, not a button position.
    /// UpdatePlayerStatisticCurrent looks the player up by this value.
    /// </summary>
    public int CurrentPlayerStatisticsIndex;

    /// <summary>
    /// This is a class, so changing a fetched entry such as tts0 or tts1 changes the list's entry
    /// in place. What Value0 and Value1 count depends on the section; the rows show Value1 before
    /// Value0.
    /// </summary>
    private class TerrrainTreeStatisticInfo
    {
        public bool IsMain;

        public int ID;

        public string Name;

        public int Value0;

        public int Value1;
    }

    /// <summary>
    /// Reused for the creature, plant, tree and trade sections in turn. ReInitPlayerStatistics
    /// reads this field directly.
    /// </summary>
    private List<TerrrainTreeStatisticInfo> tssDictPlayerStatistics = new List<TerrrainTreeStatisticInfo>();

    private List<TerrrainTreeStatisticInfo> tssDictAnimals = new List<TerrrainTreeStatisticInfo>();

    private List<TerrrainTreeStatisticInfo> tssDictTrees = new List<TerrrainTreeStatisticInfo>();

    private List<TerrrainTreeStatisticInfo> tssDictPlants = new List<TerrrainTreeStatisticInfo>();

    public void Init()
    {
        // Button i calls the action for position i, so a button's position selects the player at
        // that position in the ordered list.
        uiSwitchButtonsPlayers.Init(new Action[4]
        {
        ButtonActionP0,
        ButtonActionP1,
        ButtonActionP2,
        ButtonActionP3
        });
    }

    //Init on start game
    public void ReInitButtonsOnNewGame()
    {
        CurrentPlayerStatisticsIndex = 0;

        // Puts the main owner first and the other IDs after it in ascending order. For example,
        // IDs {7, 2, 5} with main owner 5 sort to [2, 5, 7], become [2, 7] after Remove and [5, 2,
        // 7] after Insert.
        List<int> AIPlayers = AIPlayerManager.GetAllAIPlayerIDs();

        AIPlayers.Sort(
            delegate (int x, int y)
            {
                return x.CompareTo(y);
            }
        );

        AIPlayers.Remove(NTSettings.MAIN_OWNER_ID);

        AIPlayers.Insert(0, NTSettings.MAIN_OWNER_ID);

        List<UIMainSelectButtonPanelScript> linkedButtons = uiSwitchButtonsPlayers.linkedButtons;

        // Each button that has a player at its position is shown with that player's title, and any
        // button past the end of the list is hidden.
        for (int i = 0; i < linkedButtons.Count; i++)
        {
            if (i < AIPlayers.Count)
            {
                linkedButtons[i].gameObject.SetActive(true);

                linkedButtons[i].SetText(AIPlayerManager.GetAIPlayer(AIPlayers[i]).Title);
            }
            else
            {
                linkedButtons[i].gameObject.SetActive(false);
            }
        }

        // Marks the first button as selected, then loads its statistics directly, without the
        // click sound that ButtonActionP0 plays.
        uiSwitchButtonsPlayers.SetButtonClickedAtIndexWithOutAction(0);

        MakeButtonPlayerAction(0);
    }

    private void ButtonActionP0()
    {
        MakeButtonPlayerAction(0);

        AudioKeys.Play("aui_ui_click00");
    }

    private void ButtonActionP1()
    {
        MakeButtonPlayerAction(1);

        AudioKeys.Play("aui_ui_click00");
    }

    private void ButtonActionP2()
    {
        MakeButtonPlayerAction(2);

        AudioKeys.Play("aui_ui_click00");
    }

    private void ButtonActionP3()
    {
        MakeButtonPlayerAction(3);

        AudioKeys.Play("aui_ui_click00");
    }

    private void MakeButtonPlayerAction(int index)
    {
        // Rebuilds the same ordering as ReInitButtonsOnNewGame so a button position resolves to
        // the same owner ID that supplied its title.
        List<int> AIPlayers = AIPlayerManager.GetAllAIPlayerIDs();

        AIPlayers.Sort(
            delegate (int x, int y)
            {
                return x.CompareTo(y);
            }
        );

        AIPlayers.Remove(NTSettings.MAIN_OWNER_ID);

        AIPlayers.Insert(0, NTSettings.MAIN_OWNER_ID);

        if (index > AIPlayers.Count)
        {
            CurrentPlayerStatisticsIndex = 0;
        }
        else
        {
            CurrentPlayerStatisticsIndex = AIPlayers[index];
        }

        // Only the per-player section is refreshed here. The totals section and the other sections
        // wait for the next UpdatePanel.
        UpdatePlayerStatisticCurrent();
    }

    public void UpdatePanel()
    {
        // Every section changes row counts through ReInitLists. The rebuild at the end applies all
        // of those changes to the outer content in the same call.
        UpdateStart();

        UpdateTrees();

        UpdateAnimals();

        UpdateThings();

        UpdatePlayerStatisticCurrent();

        UpdatePlayerStatisticTotal();

        LayoutRebuilder.ForceRebuildLayoutImmediate(content);
    }

    private void UpdateStart()
    {
        // Example: readings of 12345 and 12900 both give 12, so the second call keeps the values
        // stored at the first. Both shown values refresh only when this quotient changes.
        Int64 fullPlayTime = (NTTimeManager.GetFullPlayTime() / 1000);

        if (lastTimeUpdate != fullPlayTime)
        {
            lastTimeUpdate = fullPlayTime;

            lastFullPlayTimeValue = NTTimeManager.GetFullPlayTime();

            lastCurrentPlayTimeValue = NTTimeManager.GetCurrentPlayTime();
        }

        // Always two rows, full play time then current play time.
        uiTextContainerStart.ReInitLists(2);

        uiTextContainerStart.ReInitTexts(0,
                LanguageManager.GetEntry("ui_statistics_playtime_full_title"),
                NTTimeManager.ConvertToDoublePointMappedValue(lastFullPlayTimeValue));

        uiTextContainerStart.ReInitTexts(1,
                LanguageManager.GetEntry("ui_statistics_playtime_current_title"),
                NTTimeManager.ConvertToDoublePointMappedValue(lastCurrentPlayTimeValue));
    }

    private void UpdateThings()
    {
        // The row count is fixed at 36. Indexes 0 to 35 below must stay within it, so adding a row
        // means raising this number too.
        uiTextContainerThings.ReInitLists(36);

        uiTextContainerThings.ReInitTexts(0, "Events:", AIEventManager.AIEvents.Count.ToString());
        uiTextContainerThings.ReInitTexts(1, "EventsPre:", AIEventManager.AIPreEvents.Count.ToString());
        uiTextContainerThings.ReInitTexts(2, "ColonistAttacks:", AINpcManager.aiControllersAttack.Count.ToString());
        uiTextContainerThings.ReInitTexts(3, "ColonistGroups:", AINpcManager.aiControllersGroup.Count.ToString());
        uiTextContainerThings.ReInitTexts(4, "ColonistBreakDowns:", AINpcManager.aiControllersBreakDown.Count.ToString());
        uiTextContainerThings.ReInitTexts(5, "ColonistPrisoners:", AINpcManager.aiControllersPrisoner.Count.ToString());
        uiTextContainerThings.ReInitTexts(6, "ColonistPGroups:", AINpcManager.aiControllersPlayerGroup.Count.ToString());
        uiTextContainerThings.ReInitTexts(7, "AnimalHerds:", AIAnimalManager.aiControllersAnimalHerd.Count.ToString());
        uiTextContainerThings.ReInitTexts(8, "AnimalNests:", AIAnimalManager.aiControllersAnimalNest.Count.ToString());
        uiTextContainerThings.ReInitTexts(9, "AnimalDefends:", AIAnimalManager.aiControllersAnimalDefend.Count.ToString());
        uiTextContainerThings.ReInitTexts(10, "AnimalQuests:", AIAnimalManager.aiControllersAnimalQuest.Count.ToString());
        uiTextContainerThings.ReInitTexts(11, "AnimalAttacks:", AIAnimalManager.aiControllersAnimalAttack.Count.ToString());
        uiTextContainerThings.ReInitTexts(12, "AnimalPets:", AIAnimalManager.aiControllersAnimalPet.Count.ToString());
        uiTextContainerThings.ReInitTexts(13, "AnimalCage:", AIAnimalManager.aiControllersAnimalCage.Count.ToString());
        uiTextContainerThings.ReInitTexts(14, "AnimalCarrion:", AIAnimalManager.aiControllersAnimalCarrion.Count.ToString());
        uiTextContainerThings.ReInitTexts(15, "AnimalGroup:", AIAnimalManager.aiControllersAnimalGroup.Count.ToString());
        uiTextContainerThings.ReInitTexts(16, "Colonists:", NpcManager.Npcs.Count.ToString());
        // Shows colonists and animals added together.
        uiTextContainerThings.ReInitTexts(17, "Creatures:", (NpcManager.Npcs.Count + NpcManager.Animals.Count).ToString());
        uiTextContainerThings.ReInitTexts(18, "TPNs:", TerrainPathManager.TerrainPathNavigatorPool.CurrentIndex.ToString());
        // Shows used path ends against the total number of ends, as "used / all".
        uiTextContainerThings.ReInitTexts(19, "PEs:", AIPathManager.UsedTerraniPathEnds.Count + " / " + AIPathManager.GetAllEnds());
        uiTextContainerThings.ReInitTexts(20, "BCRs", MainManager.BuildingManager.BuildComponentsToRepair.Count.ToString());
        uiTextContainerThings.ReInitTexts(21, "ICSpecial:", MainManager.ItemContainerManager.ItemContainersSpecial.Count.ToString());
        uiTextContainerThings.ReInitTexts(22, "ICRelated:", MainManager.ItemContainerManager.ItemContainersRelated.Count.ToString());
       
        uiTextContainerThings.ReInitTexts(23, "TechTimeMod:", ScienceManager.SP_VALUE_MODIFIER.ToString("0.00"));
     
        uiTextContainerThings.ReInitTexts(24, "AIQAll:", AIQuestManager.AIQuestControllers.Count.ToString());
        uiTextContainerThings.ReInitTexts(25, "AIQActive:", AIQuestManager.GetActiveAIQuestControllers().ToString());
        uiTextContainerThings.ReInitTexts(26, "AIQILinks:", AIQuestManager.AIQuestItemIconLinks.Count.ToString());
 
        uiTextContainerThings.ReInitTexts(27, "BMIs:", BuildMoveManager.BuildMoveInfos.Count.ToString());

        uiTextContainerThings.ReInitTexts(28, "BMUs:", MainManager.BuildingManager.GetBuildComponentsBCMUpdate().Count.ToString());

        uiTextContainerThings.ReInitTexts(29, "AIPI:", AIPrisonManager.AIInteractionPrisoners.Count.ToString());
        uiTextContainerThings.ReInitTexts(30, "AIAI:", AITameManager.AIInteractionsTame.Count.ToString());

        uiTextContainerThings.ReInitTexts(31, "FBs:", FireManager.FireBlocks.Count.ToString());
        uiTextContainerThings.ReInitTexts(32, "FBsNC:", FireManager.FireBlocksNearness.Count.ToString());
        uiTextContainerThings.ReInitTexts(33, "EVEvents", EnvironmentEventManager.EVEvents.Count.ToString());
        uiTextContainerThings.ReInitTexts(34, "EnvironmentChunksAll:", EnvironmentManager.GetEnvironmentChunksAll().ToString());
        uiTextContainerThings.ReInitTexts(35, "EnvironmentChunksActive:", EnvironmentManager.GetEnvironmentChunksActiveAll().ToString());
    }

    private void UpdatePlayerStatisticTotal()
    {
        // Uses the same routine as the current player section, but feeds it the combined statistic
        // and the four total containers.
        UpdatePlayerStatistics(
            AIStatisticsManager.AIPlayerStatisticTotal,
            uiTextContainerPlayerTotalTrees,
            uiTextContainerPlayerTotalPlants,
            uiTextContainerPlayerTotalCreatures,
            uiTextContainerPlayerTotalTrade
        );
    }

    private void UpdatePlayerStatisticCurrent()
    {
        AIPlayer aiPlayer = AIPlayerManager.GetAIPlayer(CurrentPlayerStatisticsIndex);

        // With no player found for the stored ID, the four player containers keep their earlier
        // text.
        if (aiPlayer == null)
        {
            return;
        }

        // The statistic is fetched by the player's OwnerID.
        UpdatePlayerStatistics(
            AIStatisticsManager.GetAIPlayerStatistic(aiPlayer.OwnerID),
            uiTextContainerPlayerTrees,
            uiTextContainerPlayerPlants,
            uiTextContainerPlayerCreatures,
            uiTextContainerPlayerTrade
        );
    }

    private void UpdatePlayerStatistics(
                            AIPlayerStatistic aiPlayerStatistic,
                            UITextContainer uTrees,
                            UITextContainer uPlants,
                            UITextContainer uCreatures,
                            UITextContainer uTrade)
    {
        // With a null statistic, none of the four containers is updated.
        if (aiPlayerStatistic == null)
        {
            return;
        }

        // Each section clears the shared list, adds a fresh totals entry at index 0 and is written
        // out before the next section clears the list. Reordering these steps would show one
        // section's rows in another's container.
        tssDictPlayerStatistics.Clear();

        tssDictPlayerStatistics.Add(new TerrrainTreeStatisticInfo() { IsMain = true });

        //Creatures
        foreach (var i in aiPlayerStatistic.CreatureStatistics)
        {
            // Entry 0 sums over all items. The entry from GetTTSByID sums for one item ID, so
            // several records with the same ID merge into one row.
            TerrrainTreeStatisticInfo tts0 = tssDictPlayerStatistics[0];

            tts0.Value0 += i.Value.KilledCount;
            tts0.Value1 += i.Value.ButcheredCount;

            TerrrainTreeStatisticInfo tts1 = GetTTSByID(tssDictPlayerStatistics, i.Value.ItemID, ItemDataBase.TryGetName(i.Value.ItemID));

            tts1.Value0 += i.Value.KilledCount;
            tts1.Value1 += i.Value.ButcheredCount;
        }

        ReInitPlayerStatistics(uCreatures);

        //Plants
        tssDictPlayerStatistics.Clear();

        tssDictPlayerStatistics.Add(new TerrrainTreeStatisticInfo() { IsMain = true });

        foreach (var i in aiPlayerStatistic.TerrainPlantStatistics)
        {
            TerrrainTreeStatisticInfo tts0 = tssDictPlayerStatistics[0];

            tts0.Value0 += i.Value.HarvestedCount;
            tts0.Value1 += i.Value.SeededCount;

            TerrrainTreeStatisticInfo tts1 = GetTTSByID(tssDictPlayerStatistics, i.Value.ItemID, ItemDataBase.TryGetName(i.Value.ItemID));

            tts1.Value0 += i.Value.HarvestedCount;
            tts1.Value1 += i.Value.SeededCount;
        }

        ReInitPlayerStatistics(uPlants);

        //Trees
        tssDictPlayerStatistics.Clear();

        tssDictPlayerStatistics.Add(new TerrrainTreeStatisticInfo() { IsMain = true });

        foreach (var i in aiPlayerStatistic.TerrainTreeStatistics)
        {
            TerrrainTreeStatisticInfo tts0 = tssDictPlayerStatistics[0];

            // Both tallies take CutCount, so the tree rows show the same number in both columns.
            tts0.Value0 += i.Value.CutCount;
            tts0.Value1 += i.Value.CutCount;

            TerrrainTreeStatisticInfo tts1 = GetTTSByID(tssDictPlayerStatistics, i.Value.ItemID, ItemDataBase.TryGetName(i.Value.ItemID));

            tts1.Value0 += i.Value.CutCount;
            tts1.Value1 += i.Value.CutCount;
        }

        ReInitPlayerStatistics(uTrees);

        //Trade
        tssDictPlayerStatistics.Clear();

        tssDictPlayerStatistics.Add(new TerrrainTreeStatisticInfo() { IsMain = true });

        foreach (var i in aiPlayerStatistic.ItemTradeStatistics)
        {
            TerrrainTreeStatisticInfo tts0 = tssDictPlayerStatistics[0];

            // Value0 counts what was sold in barter and Value1 what was got, so each row shows got
            // before sold.
            tts0.Value0 += i.Value.BarterSold;
            tts0.Value1 += i.Value.BarterGot;

            TerrrainTreeStatisticInfo tts1 = GetTTSByID(tssDictPlayerStatistics, i.Value.ItemID, ItemDataBase.TryGetName(i.Value.ItemID));

            tts1.Value0 += i.Value.BarterSold;
            tts1.Value1 += i.Value.BarterGot;
        }

        ReInitPlayerStatistics(uTrade);
    }

    private void ReInitPlayerStatistics(UITextContainer ui)
    {
        // One row per item entry, leaving out the totals entry at index 0, which fills the
        // container's title slot instead.
        ui.ReInitLists(tssDictPlayerStatistics.Count - 1);

        //Title Update
        ui.uiTextTitle.Texts[1].text = tssDictPlayerStatistics[0].Value1.ToString();
        ui.uiTextTitle.Texts[2].text = tssDictPlayerStatistics[0].Value0.ToString();

        // List entry i goes to row i - 1 because entry 0 is the totals.
        for (int i = 1; i < tssDictPlayerStatistics.Count; i++)
        {
            ui.ReInitTexts(i - 1,
                    tssDictPlayerStatistics[i].Name,
                    tssDictPlayerStatistics[i].Value1.ToString(),
                    tssDictPlayerStatistics[i].Value0.ToString());
        }
    }

    public void UpdateAnimals()
    {
        tssDictAnimals.Clear();

        // Entry 0 holds the totals: Value0 is the number of creatures and Value1 the number of
        // herds.
        tssDictAnimals.Add(new TerrrainTreeStatisticInfo() { IsMain = true });

        foreach (AIControllerAnimalHerd aiAH in AIAnimalManager.aiControllersAnimalHerd)
        {
            TerrrainTreeStatisticInfo tts0 = tssDictAnimals[0];

            // Each herd adds one to Value1 and its creature count to Value0. Two herds of one kind
            // with 3 and 5 creatures give a row showing 2 and 8.
            tts0.Value0 += aiAH.Creatures.Count;
            tts0.Value1 += 1;

            // Rows are keyed by the item ID of the herd's animal, and the name comes from the
            // combined item name.
            TerrrainTreeStatisticInfo tts1 = GetTTSByID(tssDictAnimals, aiAH.ItemAnimal.PSIItem.ID, ItemDataBase.TryGetItemNameCombined(aiAH.ItemAnimal));

            tts1.Value0 += aiAH.Creatures.Count;
            tts1.Value1 += 1;
        }

        // The counts are written with the same layout as ReInitPlayerStatistics: title Texts[1]
        // and Texts[2] take the totals, and the item rows are shifted down by one.
        uiTextContainerAnimals.ReInitLists(tssDictAnimals.Count - 1);

        uiTextContainerAnimals.uiTextTitle.Texts[1].text = tssDictAnimals[0].Value1.ToString();
        uiTextContainerAnimals.uiTextTitle.Texts[2].text = tssDictAnimals[0].Value0.ToString();

        for (int i = 1; i < tssDictAnimals.Count; i++)
        {
            uiTextContainerAnimals.ReInitTexts(i - 1,
                    tssDictAnimals[i].Name,
                    tssDictAnimals[i].Value1.ToString(),
                    tssDictAnimals[i].Value0.ToString());
        }
    }

    public void UpdateTrees()
    {
        // Trees and plants are gathered in one pass over the chunks, so both lists are reset
        // together before the walk.
        tssDictTrees.Clear();

        tssDictTrees.Add(new TerrrainTreeStatisticInfo() { IsMain = true });

        tssDictPlants.Clear();

        tssDictPlants.Add(new TerrrainTreeStatisticInfo() { IsMain = true });

        // Visits every chunk in the 3D grid whose extent is TerrainChunks3YSize.
        for (int x = 0; x < MainManager.TerrainManager.TerrainChunks3YSize.x; x++)
        {
            for (int y = 0; y < MainManager.TerrainManager.TerrainChunks3YSize.y; y++)
            {
                for (int z = 0; z < MainManager.TerrainManager.TerrainChunks3YSize.z; z++)
                {
                    TerrainChunk3Y item = MainManager.TerrainManager.TerrainChunks3Y[x, y, z];

                    foreach (var tcItemTerrainTree in item.TerrainChunkTreesDict)
                    {
                        TerrrainTreeStatisticInfo tts0 = tssDictTrees[0];

                        // Value0 counts every tree in the group. Value1 below counts only those
                        // whose expiry timer has not finished.
                        tts0.Value0 += tcItemTerrainTree.Value.TerrainTrees.Count;

                        TerrrainTreeStatisticInfo tts1 = GetTTSByID(tssDictTrees, tcItemTerrainTree.Value.ItemTerrainTree.PSIItem.ID, tcItemTerrainTree.Value.ItemTerrainTree.PSIItem.Title);

                        tts1.Value0 += tcItemTerrainTree.Value.TerrainTrees.Count;

                        foreach (var tt in tcItemTerrainTree.Value.TerrainTrees)
                        {
                            //TT alive
                            if (!tt.Value.NTTimerExpire.IsFinished())
                            {
                                tts0.Value1 += 1;

                                tts1.Value1 += 1;
                            }
                        }
                    }

                    foreach (var tcItemTerrainPlant in item.TerrainChunkPlantsDict)
                    {
                        TerrrainTreeStatisticInfo tts0 = tssDictPlants[0];

                        // Same counting as for trees: Value0 is every plant and Value1 the plants
                        // whose expiry timer is still running.
                        tts0.Value0 += tcItemTerrainPlant.Value.TerrainPlants.Count;

                        TerrrainTreeStatisticInfo tts1 = GetTTSByID(tssDictPlants, tcItemTerrainPlant.Value.ItemTerrainPlant.PSIItem.ID, tcItemTerrainPlant.Value.ItemTerrainPlant.PSIItem.Title);

                        tts1.Value0 += tcItemTerrainPlant.Value.TerrainPlants.Count;

                        foreach (var tp in tcItemTerrainPlant.Value.TerrainPlants)
                        {
                            //TP alive
                            if (!tp.Value.NTTimerExpire.IsFinished())
                            {
                                tts0.Value1 += 1;

                                tts1.Value1 += 1;
                            }
                        }
                    }
                }
            }
        }

        // Container output follows the shared layout: the totals go into the title slot and item
        // rows start at index 0.
        uiTextContainerTrees.ReInitLists(tssDictTrees.Count - 1);

        uiTextContainerTrees.uiTextTitle.Texts[1].text = tssDictTrees[0].Value1.ToString();
        uiTextContainerTrees.uiTextTitle.Texts[2].text = tssDictTrees[0].Value0.ToString();

        for (int i = 1; i < tssDictTrees.Count; i++)
        {
            uiTextContainerTrees.ReInitTexts(i - 1,
                    tssDictTrees[i].Name,
                    tssDictTrees[i].Value1.ToString(),
                    tssDictTrees[i].Value0.ToString());
        }

        uiTextContainerPlants.ReInitLists(tssDictPlants.Count - 1);

        uiTextContainerPlants.uiTextTitle.Texts[1].text = tssDictPlants[0].Value1.ToString();
        uiTextContainerPlants.uiTextTitle.Texts[2].text = tssDictPlants[0].Value0.ToString();

        for (int i = 1; i < tssDictPlants.Count; i++)
        {
            uiTextContainerPlants.ReInitTexts(i - 1,
                    tssDictPlants[i].Name,
                    tssDictPlants[i].Value1.ToString(),
                    tssDictPlants[i].Value0.ToString());
        }
    }

    /// <summary>
    /// Linear search by ID that returns the existing entry, so its counts keep adding up. When no
    /// entry matches, it appends one with zero counts, which keeps rows in first-seen order. The
    /// search also covers entry 0.
    /// </summary>
    private TerrrainTreeStatisticInfo GetTTSByID(List<TerrrainTreeStatisticInfo> tssList, int id, string name)
    {
        foreach (TerrrainTreeStatisticInfo tts in tssList)
        {
            if (tts.ID == id)
            {
                return tts;
            }
        }

        TerrrainTreeStatisticInfo tsc = new TerrrainTreeStatisticInfo() { ID = id, Name = name };

        tssList.Add(tsc);

        return tsc;
    }

    /// <summary>
    /// Set up in the inspector: a title slot for the totals, a row prefab with its parent, and the
    /// content rect that is rebuilt when the row count changes.
    /// </summary>
    [Serializable]
    public class UITextContainer
    {
        [SerializeField]
        public UITopStatisticsWorldTextSlotPanelScript uiTextTitle;

        [SerializeField]
        public GameObject prefabUIText;

        [SerializeField]
        public Transform parentUIText;

        [SerializeField]
        public RectTransform contentUITexts;

        public List<UITopStatisticsWorldTextSlotPanelScript> uiTexts = new List<UITopStatisticsWorldTextSlotPanelScript>();

        /// <summary>
        /// Starts at 0, so a first request for zero rows returns early and changes nothing.
        /// </summary>
        private int lastCount;

        public void ReInitLists(int count)
        {
            // Returns early when the count is unchanged, skipping both the slot walk and the
            // layout rebuild on repeated refreshes.
            if (count == lastCount)
            {
                return;
            }

            lastCount = count;

            // The check against uiTexts.Count inside the loop relies on each UITools call
            // extending uiTexts, so only missing slots are created.
            for (int i = 0; i < count; i++)
            {
                if (i >= uiTexts.Count)
                {
                    UITools.CreateAndLinkPanelPrefab(
                        prefabUIText,
                        parentUIText,
                        uiTexts
                    );
                }
            }

            // Slots are never destroyed. Slots past count are hidden and shown again when a later
            // call needs them; with 5 slots and a count of 3, slots 3 and 4 are hidden.
            for (int j = 0; j < uiTexts.Count; j++)
            {
                uiTexts[j].gameObject.SetActive(j < count);
            }

            LayoutRebuilder.ForceRebuildLayoutImmediate(contentUITexts);
        }

        /// <summary>
        /// Message i goes to text field i of row index. The row must already exist through
        /// ReInitLists and must hold at least as many text fields as there are messages.
        /// </summary>
        public void ReInitTexts(int index, params string[] msgs)
        {
            for (int i = 0; i < msgs.Length; i++)
            {
                uiTexts[index].Texts[i].text = msgs[i];
            }
        }
    }

    public void ButtonActionClose()
    {
        // Routes through the top main panel's close-all action rather than hiding only this panel.
        MainManager.UIManager.UITopMainPanelScript.ButtonActionCloseAll();
    }
}
