/*
 * Builds the selected rectangle of terrain blocks for tree-cutting jobs. It marks each block valid
 * or invalid and sends the trees found there to TerrainJobManager, either to create jobs or, while
 * X is held, to remove them. RecalculateTerrainBlockArea sets the block list, and
 * RecalculateSingles produces the visualize dictionary, the per-block infos and a list of distinct
 * trees. Execute, CreateInfoMsg, CreateMesh and IsAnyValid consume those. Because one tree can
 * span several tiles, tile counts and tree counts can differ.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class TerrainJobCutTreeInfoTotal
{
    public MeshFilter MeshFilterBlocksValid;

    public MeshFilter MeshFilterInvalid;

    /// <summary>
    /// Filled by TF.RecalculateTerrainBlocksZoneArea; null entries are skipped by every loop over
    /// it.
    /// </summary>
    public List<TerrainBlock> TerrainBlockArea = new List<TerrainBlock>(128);

    public Dictionary<TerrainBlock, TerrainBlockVisualize> TerrainBlocksVisualizeDict = new Dictionary<TerrainBlock, TerrainBlockVisualize>();

    public List<TerrainJobCutTreeInfoSingle> TerrainJobCutTreeInfosSingle = new List<TerrainJobCutTreeInfoSingle>();

    /// <summary>
    /// Distinct trees accepted by the latest RecalculateSingles; each tree appears once, even when
    /// several tiles lead to it.
    /// </summary>
    private List<TerrainTree> TerrainTreesFound = new List<TerrainTree>();

    /// <summary>
    /// Projected job count from the last CreateInfoMsg call that rebuilt the item lines, used to
    /// skip an unchanged rebuild.
    /// </summary>
    private int lastJobsCount;

    public Vector3Int Area = Vector3Int.zero;

    private Dictionary<Item, int> items = new Dictionary<Item, int>();

    private List<string> infoMsgMsgsFound = new List<string>();

    public void Init()
    {
        MeshFilterBlocksValid = MainManager.VisualisationManager.MeshFilterCutTreesValid;
        MeshFilterInvalid = MainManager.VisualisationManager.MeshFilterCutTreesInvalid;
        MeshFilterBlocksValid.mesh = new Mesh();
        MeshFilterInvalid.mesh = new Mesh();
    }

    public void Execute()
    {
        // Recalculating first ties the sent trees to the current area, X state and job count.
        RecalculateSingles();
        if (TerrainTreesFound.Count != 0)
        {
            if (!MainInputManager.IS_X_PRESSED)
            {
                TerrainJobManager.NTSendCreateTerrainJobCutTreesClient(TerrainTreesFound);
            }
            else
            {
                TerrainJobManager.NTSendRemoveTerrainJobCutTreesClient(TerrainTreesFound);
            }
            TerrainTreesFound.Clear();
        }
    }

    public void RecalculateTerrainBlockArea(TerrainBlock terrainBlockStart, TerrainBlock terrainBlockEnd)
    {
        // A null start block leaves the list empty and the area at 1 x 0 x 1.
        Area = new Vector3Int(1, 0, 1);
        TerrainBlockArea.Clear();
        if (!(terrainBlockStart == null))
        {
            Area = TF.RecalculateTerrainBlocksZoneArea(TerrainBlockArea, terrainBlockStart, terrainBlockEnd);
        }
    }

    public void RecalculateSingles()
    {
        // The dictionary, the infos and the tree list are all rebuilt on each call.
        TerrainBlocksVisualizeDict.Clear();
        TerrainJobCutTreeInfosSingle.Clear();
        TerrainTreesFound.Clear();
        // Read once per pass and combined with acceptedCount to check the limit.
        int terrainJobsCutTreeCount = TerrainJobManager.GetTerrainJobsCutTreeCount(NTSettings.MAIN_OWNER_ID);
        int acceptedCount = 0;
        foreach (TerrainBlock areaBlock in TerrainBlockArea)
        {
            if (areaBlock == null)
            {
                continue;
            }
            // The tree is looked up at the bottom block returned for the area block; if that block
            // is null, the tile is invalid.
            TerrainBlock terrainBlock = TF.TerrainBlockBottomBlock(areaBlock);
            TerrainTree terrainTree = null;
            if (terrainBlock != null)
            {
                terrainTree = terrainBlock.TerrainChunk3Y.GetTerrainTreeAtTerrainBlock(terrainBlock);
            }
            // Valid to start with only when a tree is found and its block's CaveTransparentLayer
            // is not -1. Unlike the plant selection, creating a job here checks no zone owner.
            bool isValid = terrainTree != null && terrainTree.TerrainBlock.CaveTransparentLayer != -1;
            if (isValid)
            {
                TerrainJobCutTree terrainJobCutTree = TerrainJobManager.CheckIfTerrainJobsCutTreeAlreadyExists(terrainTree);
                if (!MainInputManager.IS_X_PRESSED)
                {
                    // acceptedCount counts jobs already accepted in this pass, so the limit check covers
                    // jobs being added now, not just existing ones; with 3 existing and a limit of
                    // 5, only two more tiles can turn valid.
                    if (terrainJobCutTree != null || terrainJobsCutTreeCount + acceptedCount >= Settings.MAX_JOBS_CUTTREE)
                    {
                        isValid = false;
                    }
                    else
                    {
                        // Several tiles can resolve to the same tree, so it is sent once; acceptedCount
                        // still grows per tile, so a shared tree uses up more than one slot of the
                        // limit.
                        if (!TerrainTreesFound.Contains(terrainTree))
                        {
                            TerrainTreesFound.Add(terrainTree);
                        }
                        acceptedCount++;
                    }
                }
                else if (terrainJobCutTree == null || !terrainJobCutTree.NTIdentity.IsMainOwner())
                {
                    isValid = false;
                }
                else if (!TerrainTreesFound.Contains(terrainTree))
                {
                    TerrainTreesFound.Add(terrainTree);
                }
            }
            // Dictionary.Add throws on a duplicate key, so the area list must not list the same
            // block twice.
            TerrainBlocksVisualizeDict.Add(areaBlock, new TerrainBlockVisualize
            {
                TerrainBlock = areaBlock,
                IsValid = isValid,
                Color = Color.white
            });
            // There is one info per non-null block, so GetNewJobsCount counts tiles. A tree
            // reached from 3 valid tiles adds 3 to the projected count but appears once in
            // TerrainTreesFound.
            TerrainJobCutTreeInfosSingle.Add(new TerrainJobCutTreeInfoSingle
            {
                TerrainBlock = areaBlock,
                IsValid = isValid
            });
        }
        // A second pass, so that RecalculateVisibility receives a dictionary holding the whole
        // area; the changed copy is stored back under its key.
        foreach (TerrainBlock areaBlock in TerrainBlockArea)
        {
            if (areaBlock != null)
            {
                TerrainBlockVisualize tbv = TerrainBlocksVisualizeDict[areaBlock];
                MainManager.TerrainManager.TerrainBlockVisManager.RecalculateVisibility(ref tbv, TerrainBlocksVisualizeDict);
                TerrainBlocksVisualizeDict[areaBlock] = tbv;
            }
        }
    }

    public void CreateInfoMsg(bool isAlwaysCreating = false)
    {
        infoMsgMsgsFound.Clear();
        // The X hint is added first; a border message, if any, is inserted before it.
        infoMsgMsgsFound.Add(TKeySpriteDecoder.X_TO_DELETE);
        TryCreateMapBorderMsg();
        // Adds the valid tile count when creating and subtracts it while X is held. For example, 5
        // existing jobs and 2 valid tiles give 7 or 3.
        int jobsCountChange = ((!MainInputManager.IS_X_PRESSED) ? 1 : (-1)) * GetNewJobsCount();
        int terrainJobsCutTreeCount = TerrainJobManager.GetTerrainJobsCutTreeCount(NTSettings.MAIN_OWNER_ID);
        int projectedJobsCount = terrainJobsCutTreeCount + jobsCountChange;
        // Rebuilds only on a changed projected count or when forced. Otherwise the panel gets just
        // the hint and any border message.
        if (lastJobsCount != projectedJobsCount || isAlwaysCreating)
        {
            lastJobsCount = projectedJobsCount;
            // Example: a limit of 50 with a modifier of 0.8 gives a threshold of 40. A projected
            // count of 45 sends (45-40)/(50-40) = 0.5 to the gradient.
            float warnThreshold = (float)Settings.MAX_JOBS_CUTTREE * Settings.MAX_JOBS_SHOW_MODIFIER;
            if ((float)projectedJobsCount > warnThreshold)
            {
                Color color = MainManager.Constants.GETTEXTGRADINVALID(((float)projectedJobsCount - warnThreshold) / ((float)Settings.MAX_JOBS_CUTTREE - warnThreshold));
                infoMsgMsgsFound.Add("<color=#" + ColorUtility.ToHtmlStringRGBA(color) + ">" + LanguageManager.GetEntryAndReplaceValues("ui_main_action_terrainjobs_warn_max_count", projectedJobsCount + "/" + Settings.MAX_JOBS_CUTTREE) + "</color>");
            }
            items.Clear();
            // The list is deduplicated, so each item line counts distinct trees of that item, not
            // tiles.
            foreach (TerrainTree terrainTree in TerrainTreesFound)
            {
                if (items.ContainsKey(terrainTree.ItemTerrainTree))
                {
                    items[terrainTree.ItemTerrainTree] = items[terrainTree.ItemTerrainTree] + 1;
                    continue;
                }
                items.Add(terrainTree.ItemTerrainTree, 1);
            }
            foreach (KeyValuePair<Item, int> itemCount in items)
            {
                infoMsgMsgsFound.Add(itemCount.Key.PSIItem.Title + " (x" + itemCount.Value + ")");
            }
            MainManager.UIManager.UIContructionInfoPanelScript.ReInitTitle(LanguageManager.GetEntry("ui_main_action_terrainjobs_cuttree_button_title"), UIManager.POSITION_CONSTRUCTION_INFO_ZONES, infoMsgMsgsFound);
        }
        else
        {
            MainManager.UIManager.UIContructionInfoPanelScript.ReInitTitle(LanguageManager.GetEntry("ui_main_action_terrainjobs_cuttree_button_title"), UIManager.POSITION_CONSTRUCTION_INFO_ZONES, infoMsgMsgsFound);
        }
    }

    private void TryCreateMapBorderMsg()
    {
        // Each null or outside-border block adds a MAP_BORDER reason. Only the first entry in
        // BIC.BICS is shown, at the top of the list.
        foreach (TerrainBlock areaBlock in TerrainBlockArea)
        {
            if (areaBlock == null || TF.IsOutSideBorder(areaBlock.TerrainBlockIndex))
            {
                BIC.Add(BIC.BUILD_INVALID_REASON.MAP_BORDER);
            }
        }
        if (BIC.BICS.Count != 0)
        {
            infoMsgMsgsFound.Insert(0, PlayerBuildController.CreateBuildInvalidMsg(BIC.BICS[0]));
        }
    }

    /// <summary>
    /// Counts valid tiles from the last pass; this sets the size of the job change in
    /// CreateInfoMsg.
    /// </summary>
    private int GetNewJobsCount()
    {
        int newJobsCount = 0;
        foreach (TerrainJobCutTreeInfoSingle terrainJobCutTreeInfosSingle in TerrainJobCutTreeInfosSingle)
        {
            if (terrainJobCutTreeInfosSingle.IsValid)
            {
                newJobsCount++;
            }
        }
        return newJobsCount;
    }

    /// <summary>
    /// The cursor reflects the mode Execute will use: the remove cursor while X is held, the create
    /// cursor otherwise.
    /// </summary>
    public void SetCursor()
    {
        if (MainInputManager.IS_X_PRESSED)
        {
            ModeChangeManager.SetCursor(MainManager.ModeChangeManager.CursorInfoSTerrainJobCutTreeRemove);
        }
        else
        {
            ModeChangeManager.SetCursor(MainManager.ModeChangeManager.CursorInfoSTerrainJobCutTree);
        }
    }

    public void CreateMesh()
    {
        TerrainMeshCreator.CreateTerrainBlockVisualizeMesh(this);
    }

    /// <summary>
    /// Clears the area and the visualize data, then rebuilds the mesh from that empty state. The
    /// infos and the tree list stay as the last pass left them.
    /// </summary>
    public void Clear()
    {
        TerrainBlockArea.Clear();
        TerrainBlocksVisualizeDict.Clear();
        TerrainMeshCreator.CreateTerrainBlockVisualizeMesh(this);
    }

    public void SetVisible(bool isVisisble)
    {
        MeshFilterBlocksValid.gameObject.SetActive(isVisisble);
        MeshFilterInvalid.gameObject.SetActive(isVisisble);
    }

    /// <summary>
    /// Reports whether any tile passed in the last RecalculateSingles.
    /// </summary>
    public bool IsAnyValid()
    {
        foreach (TerrainJobCutTreeInfoSingle terrainJobCutTreeInfosSingle in TerrainJobCutTreeInfosSingle)
        {
            if (terrainJobCutTreeInfosSingle.IsValid)
            {
                return true;
            }
        }
        return false;
    }
}
