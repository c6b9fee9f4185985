/*
 * Keeps a coarse danger map of the terrain for AI use. The map is cut into sections of 16 by 16
 * cells, and each build component other than a power cable raises the danger of its own section
 * and, less strongly, of sections up to two rings away. Adding or removing a component only
 * records a pending delta and queues its section. On a timer tick, or at once from InitAfterLoad,
 * the deltas are spread over a block of up to 7 by 7 sections, danger values are recomputed, and
 * the touched sections move between a good list and a bad list at the 35 threshold. Animal
 * spawning draws from those lists, and the search methods filter or sort the grid into shared
 * lists that each call refills.
 */
using System.Collections.Generic;
using UnityEngine;

public static partial class AIMapManager
{
    public partial class AIMapComparer : IComparer<AIMapSection>
    {
        int StepCounter;
        bool IsAddHighestDangerValueFirst;
        Vector2 RelationPoint;

        public AIMapComparer(int stepCounter, Vector2 relationPoint, bool isAddHighestDangerValueFirst)
        {
            this.StepCounter = stepCounter;
            this.RelationPoint = relationPoint;
            this.IsAddHighestDangerValueFirst = isAddHighestDangerValueFirst;
        }

        /// <summary>
        /// Orders sections first by danger bucket, which is the truncated DangerValue
        /// integer-divided by StepCounter, and then by squared distance of PositionXZ to
        /// RelationPoint, nearer first. Example with StepCounter 10: dangers 23.7 and 29 both give
        /// bucket 2, so distance decides between them. A danger of 31 gives bucket 3 and sorts
        /// after them, or before them when IsAddHighestDangerValueFirst is set. A StepCounter of 0
        /// throws DivideByZeroException.
        /// </summary>
        public int Compare(AIMapSection first, AIMapSection second)
        {
            int firstIntValue = (int)first.DangerValue / StepCounter;
            int secondIntValue = (int)second.DangerValue / StepCounter;
            if (firstIntValue < secondIntValue)
                return IsAddHighestDangerValueFirst ? 1 : -1;
            if (secondIntValue < firstIntValue)
                return IsAddHighestDangerValueFirst ? -1 : 1;

            //else sort by distance
            float distFirst = (first.PositionXZ - this.RelationPoint).sqrMagnitude;
            float seconds = (second.PositionXZ - this.RelationPoint).sqrMagnitude;
            if (distFirst < seconds)
                return -1;
            if (seconds < distFirst)
                return 1;
            return 0;
        }
    }

    public partial class AIMapSection
    {      
        public Vector2Int Index;
        public Vector2 PositionXZ;
        /// <summary>
        /// Build components counted by ring distance in sections from their own section, the ring
        /// being the larger of the two axis offsets: R0 is this section, R1 the 8 sections around
        /// it, and so on up to R3. SetBuildComponentValueInRadius fills these.
        /// </summary>
        public int BuildComponentsCountR0;
        public int BuildComponentsCountR1;
        public int BuildComponentsCountR2;
        public int BuildComponentsCountR3;
        /// <summary>
        /// Nests in this section itself. The add and remove methods change it at once, and it is
        /// not spread to neighbours; AddMapSectionsNest groups sections by it.
        /// </summary>
        public int BuildComponentsNest;
        /// <summary>
        /// Net adds minus removes of build components in this section that are not yet spread.
        /// SetBuildComponentMain changes it, and SetBuildComponentValueInRadius consumes it and
        /// resets it to 0.
        /// </summary>
        public int BuildComponentToUpdateValue = 0;

        /// <summary>
        /// Weighted ring sum, set only by RecalculateDangerValue; compared with DANGER_VALUE_GOOD
        /// and with the search thresholds.
        /// </summary>
        public float DangerValue;
        public UIIconDebugPanelScript UIIconDebugPanelScript;

        public AIMapSection()
        {
            this.PositionXZ = Vector2.zero;
        }  
        
        public void Init(Vector2Int index)
        {
            this.Index = index;
            // Centre of the section in cells: index 2 gives 2 * 16 + 8 = 40 on that axis.
            this.PositionXZ = new Vector2((index.x * AIMapManager.CHUNK_SIZE_MAP_SECTION) + (AIMapManager.CHUNK_SIZE_MAP_SECTION / 2), (index.y * AIMapManager.CHUNK_SIZE_MAP_SECTION) + (AIMapManager.CHUNK_SIZE_MAP_SECTION / 2));

            // Each section gets its own debug panel, floating at height 21 over its centre.
            // RecalculateDangerValue writes into this panel, so the panel must exist before that
            // call.
            this.UIIconDebugPanelScript = MainManager.UIManager.UIIconsOverviewPanel.CreateUIDebugPanel();
            this.UIIconDebugPanelScript.LinkedPosition = new Vector3((index.x * AIMapManager.CHUNK_SIZE_MAP_SECTION) + (AIMapManager.CHUNK_SIZE_MAP_SECTION / 2), 21f, (index.y * AIMapManager.CHUNK_SIZE_MAP_SECTION) + (AIMapManager.CHUNK_SIZE_MAP_SECTION / 2));
            this.UIIconDebugPanelScript.ID = 0;

            RecalculateDangerValue();
        }

        public void SetBuildComponentMain(bool value)
        {
            if (value)
                BuildComponentToUpdateValue++;
            else
                BuildComponentToUpdateValue--;
        }

        public void RecalculateDangerValue()
        {
            // R3 is counted but does not enter the danger value. Example: R0 2, R1 3 and R2 4 give
            // 2 + 1.5 + 1 = 4.5.
            this.DangerValue = this.BuildComponentsCountR0 + this.BuildComponentsCountR1 * 0.5f + this.BuildComponentsCountR2 * 0.25f;

            string txt = this.BuildComponentsCountR0.ToString() + "/" + this.BuildComponentsCountR1.ToString() + "/" + this.BuildComponentsCountR2.ToString() + "\n";

            txt += "D: " + this.DangerValue.ToString("0.##") + " | " + this.BuildComponentsNest;

            this.UIIconDebugPanelScript.Texts[0].text = txt;
            // The colour runs along the gradient as danger goes from 0 to 130, and is clamped
            // beyond that.
            this.UIIconDebugPanelScript.Texts[0].color = MainManager.Constants.GRADIENT_INJURIES_STATUS.Evaluate(Mathf.Clamp01(this.DangerValue / 130f));
        }
    }

    public const int CHUNK_SIZE_MAP_SECTION = 16;

    /// <summary>
    /// x and y hold the number of sections on each axis of the grid; z stores the chunk size.
    /// </summary>
    public static Vector3Int AIMapSectionSize;

    public static AIMapSection[,] AIMapSections = null;

    /// <summary>
    /// Every section starts in the good list. RecaluclateMapSectionsAnimals moves sections between
    /// the two lists at DANGER_VALUE_GOOD; below that value a section counts as good.
    /// </summary>
    public static List<AIMapSection> AIMapSectionsForAnimalsGood = new List<AIMapSection>();
    public static List<AIMapSection> AIMapSectionsForAnimalsBad = new List<AIMapSection>();
    public const float DANGER_VALUE_GOOD = 35f;

    /// <summary>
    /// Batches section work: queued changes are applied together when this timer's check passes,
    /// not on each add or remove.
    /// </summary>
    static SyncTimerCoolDown ntTimerUpdate = new SyncTimerCoolDown(2.5f);
    /// <summary>
    /// Sections that hold an unspread delta.
    /// </summary>
    static HashSet<AIMapSection> aiMapSectionsToUpdate = new HashSet<AIMapSection>();
    /// <summary>
    /// Sections whose danger was recomputed and that still await good/bad reclassification.
    /// </summary>
    static HashSet<AIMapSection> aiMapSectionsToChange = new HashSet<AIMapSection>();

    public static void Load(SaveAIMapManager save)
    {

    }

    public static void LoadBeforeBuildComponentCreation(SaveAIMapManager save)
    {
        AIMapPointStructureManager.LoadBeforeBuildComponentCreation(save.AIMapPointStructureManager);
    }

    /// <summary>
    /// Only the point-structure state is saved; section counts and the good and bad lists are not
    /// stored.
    /// </summary>
    public static SaveAIMapManager Save()
    {
        return new SaveAIMapManager()
        {
            AIMapPointStructureManager = AIMapPointStructureManager.Save()
        };
    }

    public static void ReInitStartNewGame(TerrainMap terrainMap)
    {
        AIMapPointStructureManager.CreateMapPointsStart(terrainMap);
    }

    /// <summary>
    /// Rebuilds the section grid with every count at zero.
    /// </summary>
    public static void ReInitAlways(TerrainMap terrainMap)
    {
        CreateFromTerrainMap(terrainMap);
    }

    static void CreateFromTerrainMap(TerrainMap terrainMap)
    {
        // Integer division: a map 100 cells wide gives 6 sections, and the last 4 cells belong to
        // none of them.
        AIMapManager.AIMapSectionSize = new Vector3Int(terrainMap.Width / AIMapManager.CHUNK_SIZE_MAP_SECTION, terrainMap.Height / AIMapManager.CHUNK_SIZE_MAP_SECTION, AIMapManager.CHUNK_SIZE_MAP_SECTION);
        AIMapManager.AIMapSections = new AIMapSection[AIMapManager.AIMapSectionSize.x, AIMapManager.AIMapSectionSize.y];
        for (int x = 0; x < AIMapManager.AIMapSectionSize.x; x++)
        {
            for (int y = 0; y < AIMapManager.AIMapSectionSize.y; y++)
            {
                var sec = new AIMapSection();
                sec.Init(new Vector2Int(x, y));
                AIMapManager.AIMapSections[x, y] = sec;
                // All sections start good because their danger is 0. The list is not cleared here,
                // so unless DestroyAll ran first, sections from an earlier grid stay in it.
                AIMapManager.AIMapSectionsForAnimalsGood.Add(sec);
            }
        }
        MainManager.UIManager.UIIconsOverviewPanel.SetDebugPanelsEnabled(0, DebugSettings.IS_SHOW_AISECTIONMAP);
    }

    public static void InitAfterLoad()
    {
        // Flushes the queued deltas at once instead of waiting for the timer.
        AIMapManager.Recalcualte();
    }

    public static void DestroyAll()
    {
        AIMapManager.AIMapSections = null;
        AIMapManager.AIMapSectionsForAnimalsGood.Clear();
        AIMapManager.AIMapSectionsForAnimalsBad.Clear();
        aiMapSectionsToUpdate.Clear();
        aiMapSectionsToChange.Clear();
        AIMapPointStructureManager.DestroyAll();
    }

    public static void UpdateServer()
    {
        UpdateAIMapSections();
    }

    public static void UpdateClient()
    {
        UpdateAIMapSections();
    }

    /// <summary>
    /// Shared by UpdateServer and UpdateClient. It advances the timer on each call and does nothing
    /// until the timer check passes and at least one section is queued.
    /// </summary>
    static void UpdateAIMapSections()
    {
        ntTimerUpdate.UpdateAsync();
        if (ntTimerUpdate.CheckWithReset() == false)
            return;

        bool isEmpty = aiMapSectionsToUpdate.Count == 0;
        if (isEmpty)
            return;

        Recalcualte();
    }

    static void Recalcualte()
    {
        foreach (var s in aiMapSectionsToUpdate)
        {
            SetBuildComponentValueInRadius(s);
        }
        RecaluclateMapSectionsAnimals();
        // Cleared only after the loop, because changing a HashSet inside its own foreach throws.
        // The spread adds only to aiMapSectionsToChange, never to the set being iterated.
        aiMapSectionsToUpdate.Clear();
    }

    /// <summary>
    /// A section below DANGER_VALUE_GOOD belongs to the good list, and any other section to the bad
    /// list. A section moves only if it currently sits in the other list, so sections that stay on
    /// the same side are left untouched. The two counters count the moves for the log.
    /// </summary>
    static void RecaluclateMapSectionsAnimals()
    {
        int tooGood = 0;
        int tooBad = 0;
        foreach (var section in aiMapSectionsToChange)
        {
            if (section.DangerValue < DANGER_VALUE_GOOD)
            {
                if (AIMapManager.AIMapSectionsForAnimalsBad.Contains(section))
                {
                    AIMapManager.AIMapSectionsForAnimalsBad.Remove(section);
                    AIMapManager.AIMapSectionsForAnimalsGood.Add(section);
                    tooGood++;
                }
            }
            else
            {
                if (AIMapManager.AIMapSectionsForAnimalsGood.Contains(section))
                {
                    AIMapManager.AIMapSectionsForAnimalsGood.Remove(section);
                    AIMapManager.AIMapSectionsForAnimalsBad.Add(section);
                    tooBad++;
                }
            }
        }
        aiMapSectionsToChange.Clear();
        // The bad list is resorted by ascending danger only when some section moved into it, so
        // index 0 holds the lowest danger as of that sort. GetValidTerrainBlockForAnimalSpawn
        // falls back to that entry.
        if(tooBad != 0)
            AIMapManager.AIMapSectionsForAnimalsBad.Sort((x,y) => x.DangerValue.CompareTo(y.DangerValue));

        Log.Writeln("AIMM: ToGood: " + tooGood + " ToBad: " + tooBad + " Counts: " + AIMapManager.AIMapSectionsForAnimalsGood.Count + " | " + AIMapManager.AIMapSectionsForAnimalsBad.Count + " " + (AIMapManager.AIMapSectionsForAnimalsBad.Count != 0 ? AIMapManager.AIMapSectionsForAnimalsBad[0].DangerValue.ToString() : string.Empty));
    }

    /// <summary>
    /// Takes the section's pending delta and zeroes it so it is applied only once. It then adds the
    /// delta to the ring counter of every section within 3 on both axes. Example: for index (1,5)
    /// on a 10 by 10 grid, x runs from 0 to 4 and y from 2 to 8; section (0,8) is 1 and 3 away, so
    /// it counts as ring 3.
    /// </summary>
    static void SetBuildComponentValueInRadius(AIMapManager.AIMapSection a)
    {
        Vector2Int a0 = a.Index;
        int changeValue = a.BuildComponentToUpdateValue;
        a.BuildComponentToUpdateValue = 0;

        // The clamps keep the loop inside the grid. The end bounds are exclusive, which is why 1
        // is added to them.
        int startX = Mathf.Clamp(a0.x - 3, 0, AIMapSectionSize.x);
        int startY = Mathf.Clamp(a0.y - 3, 0, AIMapSectionSize.y);

        int endX = Mathf.Clamp(a0.x + 3 + 1, 0, AIMapSectionSize.x);
        int endY = Mathf.Clamp(a0.y + 3 + 1, 0, AIMapSectionSize.y);

        for (int x = startX; x < endX; x++)
        {
            for (int y = startY; y < endY; y++)
            {
                var s = AIMapSections[x, y];
                int xx = Mathf.Abs(x - a0.x);
                int yy = Mathf.Abs(y - a0.y);


                int max = Mathf.Max(xx, yy);

                if (max == 0)
                    s.BuildComponentsCountR0 += changeValue;
                if (max == 1)
                    s.BuildComponentsCountR1 += changeValue;
                if (max == 2)
                    s.BuildComponentsCountR2 += changeValue;
                if (max == 3)
                    s.BuildComponentsCountR3 += changeValue;
                // Every section in the block is recomputed and queued for reclassification, even
                // when the delta is zero.
                s.RecalculateDangerValue();
                if (aiMapSectionsToChange.Contains(s) == false)
                    aiMapSectionsToChange.Add(s);
            }
        }
    }

    /// <summary>
    /// Picks a random good section, or, when no good section is left, the bad section at index 0.
    /// If both lists are empty, the index throws ArgumentOutOfRangeException. It then tries up to
    /// 30 random columns inside that section. Each try starts at layer 35 and walks down one block
    /// at a time. tpnl is passed through to the nav search.
    /// </summary>
    public static TerrainBlock GetValidTerrainBlockForAnimalSpawn(uint tpnl)
    {
        AIMapSection selectedSection = null;

        if (AIMapManager.AIMapSectionsForAnimalsGood.Count != 0)
            selectedSection = TRandom.GetRandomValueOfList(AIMapManager.AIMapSectionsForAnimalsGood);
        else
            selectedSection = AIMapManager.AIMapSectionsForAnimalsBad[0];


        int xMin = TF.MapOutSideX(selectedSection.Index.x * CHUNK_SIZE_MAP_SECTION);
        int yMin = TF.MapOutSideZ(selectedSection.Index.y * CHUNK_SIZE_MAP_SECTION);

        int xMax = TF.MapOutSideX((selectedSection.Index.x * CHUNK_SIZE_MAP_SECTION) + CHUNK_SIZE_MAP_SECTION);
        int yMax = TF.MapOutSideZ((selectedSection.Index.y * CHUNK_SIZE_MAP_SECTION) + CHUNK_SIZE_MAP_SECTION);

        int searchCount = 30;
        int indexY = 35;
        for (int i = 0; i < searchCount; i++)
        {
            // Random.Range with int arguments excludes xMax and yMax.
            int x = UnityEngine.Random.Range(xMin, xMax);
            int y = UnityEngine.Random.Range(yMin, yMax);

            var tb = MainManager.TerrainManager.TerrainBlocks[x, indexY, y];

            while (CheckTerrainBlockValidForAnimalPlacement(tb, tpnl, 5, 10) == false)
            {
                if (tb.TerrainBlockIndex.y == 0)
                    break;
                tb = TF.TerrainBlockBottomBlock(tb);
            }
            // The downward walk stops on a valid block or on the bottom layer, which is never
            // valid, so reaching the bottom layer is rejected. After 30 misses the result is null.
            if (tb.TerrainBlockIndex.y == 0)
                continue;
            Log.Writeln("T found for animal: " + selectedSection.Index + " " + selectedSection.DangerValue + " " + tb.TerrainBlockIndex );
            return tb;
        }
        return null;
    }

    /// <summary>
    /// Rejects a block that is on the bottom layer, has no nav level, or already has a
    /// BuildComponent entry. It also rejects a block with fewer than navCountRequired nav levels
    /// within navSearchRange. The cheap checks run first, so the radius search runs only on blocks
    /// that pass them.
    /// </summary>
    public static bool CheckTerrainBlockValidForAnimalPlacement(TerrainBlock t, uint tpnl, int navSearchRange, int navCountRequired)
    {
        if (t.TerrainBlockIndex.y == 0)
            return false;
        if (t.TerrainNavLevel == null)
            return false;
        if (MainManager.TerrainBlockInfoDataBase.GetEntryAsType<BuildComponent>(t) != null)
            return false;

        var navs = AIPathManager.GetTerrainNavLevelsInRadius(t, tpnl, navSearchRange, navCountRequired);
        if (navs.Count < navCountRequired)
            return false;

        return true;
    }

    #region DangerValue

    /// <summary>
    /// Always forwards the component to AIMapPointStructureManager, and power cables stop there,
    /// leaving no mark on the section map. For other components, only the section's pending delta
    /// is adjusted and the section is queued, so danger changes at the next Recalcualte. The nest
    /// count changes at once.
    /// </summary>
    public static void AddBuildComponent(BuildComponent buildComponent)
    {
        AIMapPointStructureManager.AddBuildComponent(buildComponent);
        if (buildComponent is BuildComponentPowerCable)
            return;

        Vector2Int index = AIMapManager.GetIndexFromTerrainBlock(buildComponent.TerrainBlock);

        AIMapSection s = AIMapSections[index.x, index.y];
        s.SetBuildComponentMain(true);
        if (aiMapSectionsToUpdate.Contains(s) == false)
            aiMapSectionsToUpdate.Add(s);

        if(buildComponent is BuildComponentNest)
            s.BuildComponentsNest++;
    }

    /// <summary>
    /// Mirror of AddBuildComponent: it undoes the same counts for the same component type.
    /// </summary>
    public static void RemoveBuildComponent(BuildComponent buildComponent)
    {
        AIMapPointStructureManager.RemoveBuildComponent(buildComponent);
        if (buildComponent is BuildComponentPowerCable)
            return;

        Vector2Int index = AIMapManager.GetIndexFromTerrainBlock(buildComponent.TerrainBlock);

        AIMapSection s = AIMapSections[index.x, index.y];
        s.SetBuildComponentMain(false);
        if (aiMapSectionsToUpdate.Contains(s) == false)
            aiMapSectionsToUpdate.Add(s);

        if (buildComponent is BuildComponentNest)
            s.BuildComponentsNest--;
    }

    /// <summary>
    /// Only nest pre-components count, and they raise the nest tally at once. The pending delta is
    /// untouched, so the queued spread adds zero but still refreshes the debug text and
    /// reclassifies the block.
    /// </summary>
    public static void AddBuildComponentPre(BuildComponentPre buildComponent)
    {
        if (!(buildComponent is BuildComponentPreNest))
            return;
        Vector2Int index = AIMapManager.GetIndexFromTerrainBlock(buildComponent.TerrainBlock);

        AIMapSection s = AIMapSections[index.x, index.y];
        s.BuildComponentsNest++;
        if (aiMapSectionsToUpdate.Contains(s) == false)
            aiMapSectionsToUpdate.Add(s);
    }

    public static void RemoveBuildComponentPre(BuildComponentPre buildComponent)
    {
        if (!(buildComponent is BuildComponentPreNest))
            return;
        Vector2Int index = AIMapManager.GetIndexFromTerrainBlock(buildComponent.TerrainBlock);

        AIMapSection s = AIMapSections[index.x, index.y];
        s.BuildComponentsNest--;
        if (aiMapSectionsToUpdate.Contains(s) == false)
            aiMapSectionsToUpdate.Add(s);
    }
    #endregion

    #region Helper

    /// <summary>
    /// A null block maps to section (0,0). Any other block maps to its top-middle world position
    /// divided by 16 and truncated: x 40.5 gives 2.
    /// </summary>
    static Vector2Int GetIndexFromTerrainBlock(TerrainBlock t)
    {
        if (t == null)
            return Vector2Int.zero;

        Vector3 pos = TF.GetTerrainBlockGlobalTopMiddlePosition(t);
        pos /= AIMapManager.CHUNK_SIZE_MAP_SECTION;

        return new Vector2Int((int)pos.x, (int)pos.z);
    }

    /// <summary>
    /// True for any section in the first or last row or column.
    /// </summary>
    static bool IsAIMapSectionBorder(AIMapSection aiMapSection)
    {
        return aiMapSection.Index.x == 0 || aiMapSection.Index.y == 0 || aiMapSection.Index.x == AIMapSections.GetLength(0) - 1 || aiMapSection.Index.y == AIMapSections.GetLength(1) - 1;
    }

    static List<AIMapSection> aiMapSectionsNeighbour = new List<AIMapSection>();

    /// <summary>
    /// Returns the shared aiMapSectionsNeighbour list, refilled on each call with the section
    /// itself and its neighbours that lie inside the grid: 9 sections inside the grid, 4 at a
    /// corner. Read the result before calling again.
    /// </summary>
    static List<AIMapSection> GetNeighBourMapSections(AIMapSection aiMapSection)
    {
        aiMapSectionsNeighbour.Clear();
        for (int xi = -1; xi <= 1; xi++)
        {
            for (int yi = -1; yi <= 1; yi++)
            {
                int x = aiMapSection.Index.x + xi;
                int y = aiMapSection.Index.y + yi;
                if (x < 0 || y < 0 || x >= AIMapSections.GetLength(0) || y >= AIMapSections.GetLength(1))
                    continue;
                aiMapSectionsNeighbour.Add(AIMapSections[x, y]);
            }
        }
        return aiMapSectionsNeighbour;
    }
    #endregion

    #region Search

    public enum SORT_MODE
    {
        NEIGHBOUR1,
        START_NEST,
        ALL_NO_MAPBORDER
    }

    public enum SORT_MODE2
    {
        NEST,
        NULL
    }

    static List<AIMapSection> aiMapSectionsSearch = new List<AIMapSection>();
    /// <summary>
    /// Buckets filled by the sort helpers and appended to the result in this order.
    /// </summary>
    static List<AIMapSection> aiMapSectionsSearchNM = new List<AIMapSection>();
    static List<AIMapSection> aiMapSectionsSearchNE = new List<AIMapSection>();
    static List<AIMapSection> aiMapSectionsSearchUT = new List<AIMapSection>();
    static List<AIMapSection> aiMapSectionsSearchMB = new List<AIMapSection>();
    static List<AIMapSection> aiMapSectionsSearchOT = new List<AIMapSection>();

    /// <summary>
    /// Fills the buckets for the chosen mode, shuffles each bucket, and then appends the buckets in
    /// the order NM, NE, UT, MB, OT. With NEST, each bucket is also grouped by nest count.
    /// ALL_NO_MAPBORDER instead returns every interior section sorted by ascending danger and
    /// ignores sortMode2. treshHoldNeighbour is used only in NEIGHBOUR1 mode. The result is the
    /// shared aiMapSectionsSearch, which GetAIMapSectionsUnder and GetAIMapSectionsBorder also
    /// clear and refill.
    /// </summary>
    public static List<AIMapSection> GetAIMapSectionsSorted(float treshHoldNeighbour, AIPlayer aiPlayerTarget, SORT_MODE sortMode, SORT_MODE2 sortMode2)
    {
        aiMapSectionsSearch.Clear();
        aiMapSectionsSearchNM.Clear();
        aiMapSectionsSearchNE.Clear();
        aiMapSectionsSearchUT.Clear();
        aiMapSectionsSearchMB.Clear();
        aiMapSectionsSearchOT.Clear();  
      

        if (sortMode == SORT_MODE.START_NEST)
        {
            CaluclateSortStartNest();
        }
        else
        {
            if(sortMode == SORT_MODE.ALL_NO_MAPBORDER)
            {
                CalculateSortNoMapBorder();
                aiMapSectionsSearch.Sort((x,y) => x.DangerValue.CompareTo(y.DangerValue));
                return aiMapSectionsSearch;
            }//else search with neighbouts

            CaluclateSortNeigbourNest(treshHoldNeighbour); 
        }

        TRandom.ShuffleListRandom(aiMapSectionsSearchNM);
        TRandom.ShuffleListRandom(aiMapSectionsSearchNE);
        TRandom.ShuffleListRandom(aiMapSectionsSearchUT);
        TRandom.ShuffleListRandom(aiMapSectionsSearchMB);
        TRandom.ShuffleListRandom(aiMapSectionsSearchOT);

        if(sortMode2 == SORT_MODE2.NEST)
        {
            int nestCount = 3;
            AddMapSectionsNest(aiMapSectionsSearchNM, nestCount);
            AddMapSectionsNest(aiMapSectionsSearchNE, nestCount);
            AddMapSectionsNest(aiMapSectionsSearchUT, nestCount);
            AddMapSectionsNest(aiMapSectionsSearchMB, nestCount);
            AddMapSectionsNest(aiMapSectionsSearchOT, nestCount);
        }else
        {
            foreach (var a in aiMapSectionsSearchNM)
                aiMapSectionsSearch.Add(a);
            foreach (var a in aiMapSectionsSearchNE)
                aiMapSectionsSearch.Add(a);
            foreach (var a in aiMapSectionsSearchUT)
                aiMapSectionsSearch.Add(a);
            foreach (var a in aiMapSectionsSearchMB)
                aiMapSectionsSearch.Add(a);
            foreach (var a in aiMapSectionsSearchOT)
                aiMapSectionsSearch.Add(a);
        }

        return aiMapSectionsSearch;
    }

    /// <summary>
    /// Makes nestCount passes over one bucket, keeping the bucket's shuffled order within each
    /// pass. Pass 0 adds sections with no nest, pass 1 those with one nest, and the last pass adds
    /// every section. With 3 passes, a section with one nest is added in passes 1 and 2, and a
    /// section with five nests only in pass 2.
    /// </summary>
    static void AddMapSectionsNest(List<AIMapSection> sections, int nestCount)
    {
        for (int i = 0; i < nestCount; i++)
        {
            foreach (var s in sections)
            {
                if(s.BuildComponentsNest == i || i == nestCount - 1)
                    aiMapSectionsSearch.Add(s);
            }
        }
    }

    /// <summary>
    /// Collects every section that is not on the map border.
    /// </summary>
    static void CalculateSortNoMapBorder()
    {
        for (int xi = 0; xi < AIMapSections.GetLength(0); xi++)
        {
            for (int yi = 0; yi < AIMapSections.GetLength(1); yi++)
            {
                AIMapSection mapSection = AIMapSections[xi, yi];

                if (IsAIMapSectionBorder(mapSection) == false)
                    aiMapSectionsSearch.Add(mapSection);
            }
        }
    }

    /// <summary>
    /// Puts each section into one bucket by teshHoldNeighbour. An interior section below the
    /// threshold goes to NE if some neighbour is strictly above it, and otherwise to UT. Border
    /// sections go to MB, and interior sections at or above the threshold go to OT. Example with
    /// threshold 10: an interior section with danger 4 next to one with 12 goes to NE; if all its
    /// neighbours are at most 10, it goes to UT.
    /// </summary>
    static void CaluclateSortNeigbourNest(float teshHoldNeighbour )
    {
        for (int xi = 0; xi < AIMapSections.GetLength(0); xi++)
        {
            for (int yi = 0; yi < AIMapSections.GetLength(1); yi++)
            {
                AIMapSection mapSection = AIMapSections[xi, yi];

                if (mapSection.DangerValue < teshHoldNeighbour && IsAIMapSectionBorder(mapSection) == false)
                {
                    bool hasAdded = false;

                    List<AIMapSection> neigbours = GetNeighBourMapSections(mapSection);
                    foreach (var neigbour in neigbours)
                    {                      
                        if (neigbour.DangerValue > teshHoldNeighbour)
                        {
                            hasAdded = true;
                            aiMapSectionsSearchNE.Add(mapSection);
                            break;
                        }
                    }
                    if (hasAdded)
                        continue;

                    aiMapSectionsSearchUT.Add(mapSection);//good section without neigbour
                }
                else
                {
                    if (IsAIMapSectionBorder(mapSection))
                        aiMapSectionsSearchMB.Add(mapSection);
                    else
                        aiMapSectionsSearchOT.Add(mapSection);
                }
            }
        }
    }

    /// <summary>
    /// Interior sections near any client start point go to OT, the rest of the interior to UT, and
    /// border sections to MB. After the buckets are appended, far interior sections therefore come
    /// first and sections near start points last.
    /// </summary>
    static void CaluclateSortStartNest()
    {
        for (int xi = 0; xi < AIMapSections.GetLength(0); xi++)
        {
            for (int yi = 0; yi < AIMapSections.GetLength(1); yi++)
            {
                AIMapSection mapSection = AIMapSections[xi, yi];

                if (IsAIMapSectionBorder(mapSection) == false)
                {
                    if(IsAIMapSectionNearStartPoint(mapSection))
                        aiMapSectionsSearchOT.Add(mapSection);
                    else
                        aiMapSectionsSearchUT.Add(mapSection);
                }
                else
                {
                    aiMapSectionsSearchMB.Add(mapSection);
                }
            }
        }
    }

    /// <summary>
    /// Compares the squared distance with 1.5 times CLIENT_MODULATEFIELDS_HIDE_SQR_DISTANCE,
    /// without taking a square root. It returns false when there are no start infos.
    /// </summary>
    static bool IsAIMapSectionNearStartPoint(AIMapSection a)
    {
        Vector2 pos = a.PositionXZ;
        float distance = NpcMainManager.CLIENT_MODULATEFIELDS_HIDE_SQR_DISTANCE * 1.5f;

        foreach (var sp in NpcMainManager.ClientStartInfos)
        {
            Vector2 sPoint = sp.Value.StartPosition;
            if (Vector2.SqrMagnitude(sPoint - pos) < distance)
                return true;
        }
        return false;
    }

    /// <summary>
    /// Keeps sections strictly below treshHoldValue, filling the shared aiMapSectionsSearch.
    /// </summary>
    public static List<AIMapSection> GetAIMapSectionsUnder(float treshHoldValue)
    {
        aiMapSectionsSearch.Clear();
        for (int xi = 0; xi < AIMapSections.GetLength(0); xi++)
        {
            for (int yi = 0; yi < AIMapSections.GetLength(1); yi++)
            {
                AIMapSection mapSection = AIMapSections[xi, yi];

                if (mapSection.DangerValue < treshHoldValue)
                    aiMapSectionsSearch.Add(mapSection);
            }
        }
        return aiMapSectionsSearch;
    }

    /// <summary>
    /// Refills the same shared aiMapSectionsSearch list with the border sections.
    /// </summary>
    public static List<AIMapSection> GetAIMapSectionsBorder()
    {
        aiMapSectionsSearch.Clear();
        for (int xi = 0; xi < AIMapSections.GetLength(0); xi++)
        {
            for (int yi = 0; yi < AIMapSections.GetLength(1); yi++)
            {
                AIMapSection mapSection = AIMapSections[xi, yi];

                if (IsAIMapSectionBorder(mapSection))
                    aiMapSectionsSearch.Add(mapSection);
            }
        }
        return aiMapSectionsSearch;
    }

    /// <summary>
    /// Returns the highest DangerValue, not a section. It starts from 0, so an empty grid, or one
    /// where no value is positive, gives 0.
    /// </summary>
    public static float GetMostDangerousSection()
    {
        float danger = 0f;
        for (int xi = 0; xi < AIMapSections.GetLength(0); xi++)
        {
            for (int yi = 0; yi < AIMapSections.GetLength(1); yi++)
            {
                AIMapSection mapSection = AIMapSections[xi, yi];

                if (mapSection.DangerValue > danger)
                    danger = mapSection.DangerValue;
            }
        }
        return danger;
    }
    #endregion
}
