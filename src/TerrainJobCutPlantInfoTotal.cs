/*
 * Builds the selected rectangle of terrain blocks for plant-cutting jobs. It decides per block
 * whether a job can be created there, or removed while X is held, and sends the matching plants to
 * TerrainJobManager. RecalculateTerrainBlockArea fills the block list, and RecalculateSingles
 * turns that list into the visualize dictionary, the per-block infos and the plant list. Execute,
 * CreateInfoMsg, CreateMesh and IsAnyValid read those results. Init must run before SetVisible,
 * because it assigns the two mesh filters that SetVisible uses.
 */
using System.Collections.Generic;
using UnityEngine;

public class TerrainJobCutPlantInfoTotal
{
    public MeshFilter MeshFilterBlocksValid;

    public MeshFilter MeshFilterInvalid;

    /// <summary>
    /// Filled by TF.RecalculateTerrainBlocksZoneArea and may hold null entries, which every loop
    /// over it skips.
    /// </summary>
    public List<TerrainBlock> TerrainBlockArea = new List<TerrainBlock>(128);

    public Dictionary<TerrainBlock, TerrainBlockVisualize> TerrainBlocksVisualizeDict = new Dictionary<TerrainBlock, TerrainBlockVisualize>();

    public List<TerrainJobCutPlantInfoSingle> TerrainJobCutPlantInfosSingle = new List<TerrainJobCutPlantInfoSingle>();

    /// <summary>
    /// Plants accepted by the latest RecalculateSingles; Execute sends this list and CreateInfoMsg
    /// counts it per item.
    /// </summary>
    private List<TerrainPlant> TerrainPlantsFound = new List<TerrainPlant>();

    /// <summary>
    /// Projected job count from the last CreateInfoMsg call that rebuilt the item lines; an
    /// unchanged value lets later calls skip that rebuild.
    /// </summary>
    private int lastJobsCount;

    public Vector3Int Area = Vector3Int.zero;

    private Dictionary<Item, int> items = new Dictionary<Item, int>();

    private List<string> infoMsgMsgsFound = new List<string>();

    public void Init()
    {
        MeshFilterBlocksValid = MainManager.VisualisationManager.MeshFilterCutPlantsValid;
        MeshFilterInvalid = MainManager.VisualisationManager.MeshFilterCutPlantsInvalid;
        MeshFilterBlocksValid.mesh = new Mesh();
        MeshFilterInvalid.mesh = new Mesh();
    }

    public void Execute()
    {
        // Recalculating first makes the sent list match the current area, the current X state and
        // the current job count, not the state from the last hover.
        RecalculateSingles();
        if (TerrainPlantsFound.Count != 0)
        {
            if (!MainInputManager.IS_X_PRESSED)
            {
                TerrainJobManager.NTSendCreateTerrainJobCutPlantsClient(TerrainPlantsFound);
            }
            else
            {
                TerrainJobManager.NTSendRemoveTerrainJobCutPlantClient(TerrainPlantsFound);
            }
            TerrainPlantsFound.Clear();
        }
    }

    public void RecalculateTerrainBlockArea(TerrainBlock terrainBlockStart, TerrainBlock terrainBlockEnd)
    {
        // With no start block the area stays at 1 x 0 x 1 and the block list stays empty, so
        // RecalculateSingles produces no tiles.
        Area = new Vector3Int(1, 0, 1);
        TerrainBlockArea.Clear();
        if (!(terrainBlockStart == null))
        {
            Area = TF.RecalculateTerrainBlocksZoneArea(TerrainBlockArea, terrainBlockStart, terrainBlockEnd);
        }
    }

    public void RecalculateSingles()
    {
        // All three outputs are rebuilt from scratch on every call.
        TerrainBlocksVisualizeDict.Clear();
        TerrainJobCutPlantInfosSingle.Clear();
        TerrainPlantsFound.Clear();
        // The existing count is read once; acceptedCount then adds the jobs this pass accepts, so
        // the limit covers both.
        int terrainJobsCutPlantCount = TerrainJobManager.GetTerrainJobsCutPlantCount(NTSettings.MAIN_OWNER_ID);
        int acceptedCount = 0;
        foreach (TerrainBlock areaBlock in TerrainBlockArea)
        {
            if (areaBlock == null)
            {
                continue;
            }
            // The plant is looked up at the bottom block returned for the area block, not at the
            // area block itself; a null bottom block leaves the tile invalid.
            TerrainBlock terrainBlock = TF.TerrainBlockBottomBlock(areaBlock);
            TerrainPlant terrainPlant = null;
            if (terrainBlock != null)
            {
                terrainPlant = terrainBlock.TerrainChunk3Y.GetTerrainPlantAtTerrainBlock(terrainBlock);
            }
            // A tile starts valid only when a plant is found and its block's CaveTransparentLayer
            // is not -1.
            bool isValid = terrainPlant != null && terrainPlant.TerrainBlock.CaveTransparentLayer != -1;
            if (isValid)
            {
                TerrainJobCutPlant terrainJobCutPlant = TerrainJobManager.CheckIfTerrainJobsCutPlantAlreadyExists(terrainPlant);
                if (!MainInputManager.IS_X_PRESSED)
                {
                    // Creating also needs the plant's zone owner to be valid for the local owner;
                    // acceptedCount keeps jobs accepted in this pass within MAX_JOBS_CUTPLANT.
                    if (terrainJobCutPlant != null || terrainJobsCutPlantCount + acceptedCount >= Settings.MAX_JOBS_CUTPLANT || !terrainPlant.CheckTerrainZoneOwnerIDValid(NTSettings.MAIN_OWNER_ID))
                    {
                        isValid = false;
                    }
                    else
                    {
                        TerrainPlantsFound.Add(terrainPlant);
                        acceptedCount++;
                    }
                }
                else if (terrainJobCutPlant == null || !terrainJobCutPlant.NTIdentity.IsMainOwner())
                {
                    isValid = false;
                }
                else
                {
                    TerrainPlantsFound.Add(terrainPlant);
                }
            }
            // Dictionary.Add throws on a duplicate key, so the area list must not contain the same
            // block twice.
            TerrainBlocksVisualizeDict.Add(areaBlock, new TerrainBlockVisualize
            {
                TerrainBlock = areaBlock,
                IsValid = isValid,
                Color = Color.white
            });
            // There is one info per non-null block, in area order; GetNewJobsCount and IsAnyValid
            // count these tiles, not the plants.
            TerrainJobCutPlantInfosSingle.Add(new TerrainJobCutPlantInfoSingle
            {
                TerrainBlock = areaBlock,
                IsValid = isValid
            });
        }
        // This runs as a second pass so that the dictionary handed to RecalculateVisibility
        // already holds every block of the area. The edited copy is written back under the same
        // key.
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
        // The X hint comes first; TryCreateMapBorderMsg may then insert a border message ahead of
        // it at index 0.
        infoMsgMsgsFound.Add(TKeySpriteDecoder.X_TO_DELETE);
        TryCreateMapBorderMsg();
        // The sign follows the mode. With 10 existing jobs and 4 valid tiles, the projected count
        // is 14 when creating and 6 while X is held.
        int jobsCountChange = ((!MainInputManager.IS_X_PRESSED) ? 1 : (-1)) * GetNewJobsCount();
        int terrainJobsCutPlantCount = TerrainJobManager.GetTerrainJobsCutPlantCount(NTSettings.MAIN_OWNER_ID);
        int projectedJobsCount = terrainJobsCutPlantCount + jobsCountChange;
        // The warning and item lines are only rebuilt when the projected count changed or a
        // rebuild is forced. Otherwise the panel is re-initialized with just the hint and any
        // border message.
        if (lastJobsCount != projectedJobsCount || isAlwaysCreating)
        {
            lastJobsCount = projectedJobsCount;
            // Example: with a limit of 100 and a modifier of 0.8, the threshold is 80. A projected
            // count of 90 passes (90-80)/(100-80) = 0.5 to the gradient, and 100 passes 1.
            float warnThreshold = (float)Settings.MAX_JOBS_CUTPLANT * Settings.MAX_JOBS_SHOW_MODIFIER;
            if ((float)projectedJobsCount > warnThreshold)
            {
                Color color = MainManager.Constants.GETTEXTGRADINVALID(((float)projectedJobsCount - warnThreshold) / ((float)Settings.MAX_JOBS_CUTPLANT - warnThreshold));
                infoMsgMsgsFound.Add("<color=#" + ColorUtility.ToHtmlStringRGBA(color) + ">" + LanguageManager.GetEntryAndReplaceValues("ui_main_action_terrainjobs_warn_max_count", projectedJobsCount + "/" + Settings.MAX_JOBS_CUTPLANT) + "</color>");
            }
            items.Clear();
            // Plants are tallied by their item, so the panel shows one "Title (xN)" line per item
            // type.
            foreach (TerrainPlant terrainPlant in TerrainPlantsFound)
            {
                if (items.ContainsKey(terrainPlant.ItemTerrainPlant))
                {
                    items[terrainPlant.ItemTerrainPlant] = items[terrainPlant.ItemTerrainPlant] + 1;
                    continue;
                }
                items.Add(terrainPlant.ItemTerrainPlant, 1);
            }
            foreach (KeyValuePair<Item, int> itemCount in items)
            {
                infoMsgMsgsFound.Add(itemCount.Key.PSIItem.Title + " (x" + itemCount.Value + ")");
            }
            MainManager.UIManager.UIContructionInfoPanelScript.ReInitTitle(LanguageManager.GetEntry("ui_main_action_terrainjobs_cutplant_button_title"), UIManager.POSITION_CONSTRUCTION_INFO_ZONES, infoMsgMsgsFound);
        }
        else
        {
            MainManager.UIManager.UIContructionInfoPanelScript.ReInitTitle(LanguageManager.GetEntry("ui_main_action_terrainjobs_cutplant_button_title"), UIManager.POSITION_CONSTRUCTION_INFO_ZONES, infoMsgMsgsFound);
        }
    }

    private void TryCreateMapBorderMsg()
    {
        // Each null or out-of-border block adds a MAP_BORDER reason. Only the first entry in
        // BIC.BICS becomes a message.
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
    /// Counts valid tiles from the last RecalculateSingles, which CreateInfoMsg uses as the size of
    /// the job change.
    /// </summary>
    private int GetNewJobsCount()
    {
        int newJobsCount = 0;
        foreach (TerrainJobCutPlantInfoSingle terrainJobCutPlantInfosSingle in TerrainJobCutPlantInfosSingle)
        {
            if (terrainJobCutPlantInfosSingle.IsValid)
            {
                newJobsCount++;
            }
        }
        return newJobsCount;
    }

    /// <summary>
    /// Picks the remove cursor while X is held and the create cursor otherwise, matching the mode
    /// Execute will use.
    /// </summary>
    public void SetCursor()
    {
        if (MainInputManager.IS_X_PRESSED)
        {
            ModeChangeManager.SetCursor(MainManager.ModeChangeManager.CursorInfoSTerrainJobCutPlantRemove);
        }
        else
        {
            ModeChangeManager.SetCursor(MainManager.ModeChangeManager.CursorInfoSTerrainJobCutPlant);
        }
    }

    public void CreateMesh()
    {
        TerrainMeshCreator.CreateTerrainBlockVisualizeMesh(this);
    }

    /// <summary>
    /// Empties the area and the visualize data, then rebuilds the mesh from that empty state. The
    /// infos and the plant list keep their last values until the next RecalculateSingles.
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
    /// True when any tile from the last RecalculateSingles passed its checks.
    /// </summary>
    public bool IsAnyValid()
    {
        foreach (TerrainJobCutPlantInfoSingle terrainJobCutPlantInfosSingle in TerrainJobCutPlantInfosSingle)
        {
            if (terrainJobCutPlantInfosSingle.IsValid)
            {
                return true;
            }
        }
        return false;
    }
}
