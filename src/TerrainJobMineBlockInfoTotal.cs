/// <summary>
/// Builds and submits mine-block job requests for a dragged rectangle of terrain blocks.
/// RecalculateTerrainBlockArea fills TerrainBlockArea from a start and an end block.
/// RecalculateSingles marks each area block as a valid new job, or with X held a removable own job,
/// and collects those in TerrainBlocksFound. It also tints the block and up to two blocks above it
/// in the visualisation dictionary that CreateMesh draws from. CreateInfoMsg reports the projected
/// job total against the limit, and Execute recalculates and sends the found blocks. Init must run
/// first to bind the mesh filters.
/// </summary>
public class TerrainJobMineBlockInfoTotal {
    public UnityEngine.MeshFilter MeshFilterValid;
    public UnityEngine.MeshFilter MeshFilterInvalid;
    /// <summary>
    /// The projected total from the previous CreateInfoMsg. It lets an unchanged frame skip
    /// rebuilding the warning line.
    /// </summary>
    private int lastJobsCount;
    public System.Collections.Generic.List<TerrainBlock> TerrainBlockArea = new System.Collections.Generic.List<TerrainBlock>(128);
    public System.Collections.Generic.List<TerrainBlock> TerrainBlocksFound = new System.Collections.Generic.List<TerrainBlock>(128);
    public System.Collections.Generic.Dictionary<TerrainBlock, TerrainBlockVisualize> TerrainBlocksVisualizeDict = new System.Collections.Generic.Dictionary<TerrainBlock, TerrainBlockVisualize>();
    public System.Collections.Generic.List<TerrainJobMineBlockInfoSingle> TerrainJobMineBlockInfosSingle = new System.Collections.Generic.List<TerrainJobMineBlockInfoSingle>();
    public UnityEngine.Vector3Int Area = UnityEngine.Vector3Int.zero;
    /// <summary>
    /// Records every visualised block in insertion order for the visibility pass.
    /// </summary>
    private System.Collections.Generic.List<TerrainBlock> terrainBlockToCheck = new System.Collections.Generic.List<TerrainBlock>();
    private System.Collections.Generic.List<string> infoMsgMsgsFound = new System.Collections.Generic.List<string>();
    public TerrainJobMineBlockInfoTotal() {
    }
    /// <summary>
    /// Gives each filter a fresh mesh. SetVisible, CreateMesh and Clear all rely on these filters
    /// being set.
    /// </summary>
    public void Init() {
        this.MeshFilterValid = MainManager.VisualisationManager.MeshFilterMineTerrainBlocksValid;
        this.MeshFilterInvalid = MainManager.VisualisationManager.MeshFilterMineTerrainBlocksInvalid;
        this.MeshFilterValid.mesh = new UnityEngine.Mesh();
        this.MeshFilterInvalid.mesh = new UnityEngine.Mesh();
    }
    /// <summary>
    /// Recalculates first, so the sent list matches the current area and X state. An empty result
    /// sends nothing, and the list is emptied after sending.
    /// </summary>
    public void Execute() {
        this.RecalculateSingles();
        if (this.TerrainBlocksFound.Count == 0) {
            return;
        }
        if (!MainInputManager.IS_X_PRESSED) {
            TerrainJobManager.NTSendTerrainJobMineBlocksCreateClient(this.TerrainBlocksFound);
        } else {
            TerrainJobManager.NTSendTerrainJobMineBlocksRemoveClient(this.TerrainBlocksFound);
        }
        this.TerrainBlocksFound.Clear();
    }
    public void RecalculateTerrainBlockArea(TerrainBlock terrainBlockStart, TerrainBlock terrainBlockEnd) {
        // With no start block the area falls back to (1,0,1) and the block list stays empty.
        this.Area = new UnityEngine.Vector3Int(1, 0, 1);
        this.TerrainBlockArea.Clear();
        if (terrainBlockStart == null) {
            return;
        }
        this.Area = TF.RecalculateTerrainBlocksZoneArea(this.TerrainBlockArea, terrainBlockStart, terrainBlockEnd, 10, 10, null);
    }
    public void RecalculateSingles() {
        this.TerrainBlocksVisualizeDict.Clear();
        this.terrainBlockToCheck.Clear();
        this.TerrainJobMineBlockInfosSingle.Clear();
        this.TerrainBlocksFound.Clear();
        // Existing jobs are counted once before the loop. newJobsCount grows per accepted block,
        // so the cap applies across the whole area. With a cap of 100 and 98 existing jobs over
        // five minable blocks, only the first two are accepted; the third sees 100 >= 100.
        int jobsCount = TerrainJobManager.GetTerrainJobsMineBlockCount(NTSettings.MAIN_OWNER_ID);
        int newJobsCount = 0;
        foreach (TerrainBlock areaBlock in this.TerrainBlockArea) {
            TerrainBlock teBlock = areaBlock;
            TerrainBlock teBlockTop = TF.TerrainBlockTopBlock(teBlock);
            TerrainBlock teBlockTopTop = TF.TerrainBlockTopBlock(teBlockTop);
            bool isCaveValid = false;
            bool isRockValid = false;
            TF.IsTerrainBlockValidMineCave(teBlock, ref isCaveValid);
            TerrainRockManager.IsTerrainRockMineValid(teBlock, ref isRockValid);
            // A block qualifies if either the cave check or the rock check passes.
            if (isCaveValid || isRockValid) {
                TerrainJobMineBlock terrainJobMineBlock = TerrainJobManager.CheckIfTerrainJobMineBlockAlreadyExists(teBlock);
                // When creating, a block is rejected if a job already exists there, the cap is
                // reached, or it fails the under-construction check. Clearing both flags makes it
                // show as invalid.
                if (!MainInputManager.IS_X_PRESSED) {
                    if (terrainJobMineBlock != null || (jobsCount + newJobsCount >= Settings.MAX_JOBS_MINEBLOCKS || !TerrainJobManager.CheckIfBlockIsValidUnderConstruction(areaBlock))) {
                        isCaveValid = false;
                        isRockValid = false;
                    } else {
                        this.TerrainBlocksFound.Add(areaBlock);
                        newJobsCount++;
                    }
                } else if (terrainJobMineBlock == null || terrainJobMineBlock.NTIdentity.OwnerID != NTSettings.MAIN_OWNER_ID) {
                    isCaveValid = false;
                    isRockValid = false;
                } else {
                    this.TerrainBlocksFound.Add(areaBlock);
                }
            }
            // The block and up to two blocks above it get the same validity, so the whole column
            // is tinted together. Only the area block itself gets an info entry.
            if (teBlock != null) {
                this.terrainBlockToCheck.Add(teBlock);
                this.TerrainBlocksVisualizeDict.Add(teBlock, new TerrainBlockVisualize {
                    TerrainBlock = teBlock, 
                    IsValid = (isCaveValid || isRockValid), 
                    Color = UnityEngine.Color.white
                });
                this.TerrainJobMineBlockInfosSingle.Add(new TerrainJobMineBlockInfoSingle {
                    TerrainBlock = teBlock, 
                    IsValid = (isCaveValid || isRockValid)
                });
            }
            if (teBlockTop != null) {
                this.terrainBlockToCheck.Add(teBlockTop);
                this.TerrainBlocksVisualizeDict.Add(teBlockTop, new TerrainBlockVisualize {
                    TerrainBlock = teBlockTop, 
                    IsValid = (isCaveValid || isRockValid), 
                    Color = UnityEngine.Color.white
                });
            }
            if (teBlockTopTop != null) {
                this.terrainBlockToCheck.Add(teBlockTopTop);
                this.TerrainBlocksVisualizeDict.Add(teBlockTopTop, new TerrainBlockVisualize {
                    TerrainBlock = teBlockTopTop, 
                    IsValid = (isCaveValid || isRockValid), 
                    Color = UnityEngine.Color.white
                });
            }
        }
        // A second pass, run after the dictionary is complete, because RecalculateVisibility reads
        // the other entries. The updated value is written back under the same key.
        foreach (TerrainBlock terrainBlock in this.terrainBlockToCheck) {
            TerrainBlockVisualize visualize = this.TerrainBlocksVisualizeDict[terrainBlock];
            MainManager.TerrainManager.TerrainBlockVisManager.RecalculateVisibility(ref visualize, this.TerrainBlocksVisualizeDict);
            this.TerrainBlocksVisualizeDict[terrainBlock] = visualize;
        }
    }
    public void CreateInfoMsg(bool isAlwaysCreating = false) {
        this.infoMsgMsgsFound.Clear();
        // Fixed hint lines come first; TryCreateMapBorderMsg may insert a reason ahead of them.
        this.infoMsgMsgsFound.Add(TKeySpriteDecoder.X_TO_DELETE);
        this.infoMsgMsgsFound.Add(TKeySpriteDecoder.Q_TO_SWITCH_MINEMODE);
        this.TryCreateMapBorderMsg();
        // New valid jobs are added normally and subtracted with X held. With 40 existing jobs and
        // 6 valid blocks the total is 46, or 34 while X is held.
        int jobsDelta = (!MainInputManager.IS_X_PRESSED) ? 1 : -1;
        jobsDelta *= this.GetNewJobsCount();
        int jobsTotal = TerrainJobManager.GetTerrainJobsMineBlockCount(NTSettings.MAIN_OWNER_ID) + jobsDelta;
        // When the total is unchanged and not above the warning threshold only the title is
        // refreshed; above it the warning line is added again to the cleared list.
        if (this.lastJobsCount == jobsTotal && !isAlwaysCreating && (float)jobsTotal <= (float)Settings.MAX_JOBS_MINEBLOCKS * Settings.MAX_JOBS_SHOW_MODIFIER) {
            MainManager.UIManager.UIContructionInfoPanelScript.ReInitTitle(LanguageManager.GetEntry("ui_main_action_terrainjobs_mineblocks_button_title"), UIManager.POSITION_CONSTRUCTION_INFO_ZONES, this.infoMsgMsgsFound);
            return;
        }
        this.lastJobsCount = jobsTotal;
        // The warning colour goes from 0 at the threshold to 1 at the cap. With a cap of 100 and a
        // modifier of 0.8, the threshold is 80, and a total of 90 gives (90-80)/(100-80) = 0.5.
        float showThreshold = (float)Settings.MAX_JOBS_MINEBLOCKS * Settings.MAX_JOBS_SHOW_MODIFIER;
        if ((float)jobsTotal > showThreshold) {
            UnityEngine.Color color = MainManager.Constants.GETTEXTGRADINVALID(((float)jobsTotal - showThreshold) / ((float)Settings.MAX_JOBS_MINEBLOCKS - showThreshold));
            // The warning is wrapped in a rich-text colour tag and carries the count as
            // "total/cap", for example "90/100".
            this.infoMsgMsgsFound.Add(string.Concat(new string[]
            {
                "<color=#",
                UnityEngine.ColorUtility.ToHtmlStringRGBA(color),
                ">",
                LanguageManager.GetEntryAndReplaceValues("ui_main_action_terrainjobs_warn_max_count", new string[]
                {
                    string.Concat(new object[]
                    {
                        jobsTotal,
                        "/",
                        Settings.MAX_JOBS_MINEBLOCKS
                    })
                })
            }));
        }
        MainManager.UIManager.UIContructionInfoPanelScript.ReInitTitle(LanguageManager.GetEntry("ui_main_action_terrainjobs_mineblocks_button_title"), UIManager.POSITION_CONSTRUCTION_INFO_ZONES, this.infoMsgMsgsFound);
    }
    /// <summary>
    /// Checks every area block, including null ones, for reasons. Only the entry at index 0 becomes
    /// a message, and it is placed first in the list.
    /// </summary>
    private void TryCreateMapBorderMsg() {
        foreach (TerrainBlock terrainBlock in this.TerrainBlockArea) {
            if (terrainBlock == null || TF.IsOutSideBorder(terrainBlock.TerrainBlockIndex)) {
                BIC.Add(BIC.BUILD_INVALID_REASON.MAP_BORDER);
            }
            if (!TerrainJobManager.CheckIfBlockIsValidUnderConstruction(terrainBlock)) {
                BIC.Add(BIC.BUILD_INVALID_REASON.MINEJOB_OVER);
            }
        }
        if (BIC.BICS.Count != 0) {
            this.infoMsgMsgsFound.Insert(0, PlayerBuildController.CreateBuildInvalidMsg(BIC.BICS[0]));
        }
    }
    /// <summary>
    /// Counts valid info entries. Only area blocks have entries, so each column counts once.
    /// </summary>
    private int GetNewJobsCount() {
        int count = 0;
        foreach (TerrainJobMineBlockInfoSingle info in this.TerrainJobMineBlockInfosSingle) {
            if (info.IsValid) {
                count++;
            }
        }
        return count;
    }
    /// <summary>
    /// Chooses the remove cursor while X is held and the create cursor otherwise.
    /// </summary>
    public void SetCursor() {
        if (MainInputManager.IS_X_PRESSED) {
            ModeChangeManager.SetCursor(MainManager.ModeChangeManager.CursorInfoTerrainJobMineBlocksRemove);
        } else {
            ModeChangeManager.SetCursor(MainManager.ModeChangeManager.CursorInfoTerrainJobMineBlocks);
        }
    }
    public void CreateMesh() {
        TerrainMeshCreator.CreateTerrainBlockVisualizeMesh(this);
    }
    /// <summary>
    /// Empties the area and the dictionary, then rebuilds the mesh so the preview disappears.
    /// TerrainBlocksFound and the info entries are left as they were.
    /// </summary>
    public void Clear() {
        this.TerrainBlockArea.Clear();
        this.TerrainBlocksVisualizeDict.Clear();
        TerrainMeshCreator.CreateTerrainBlockVisualizeMesh(this);
    }
    public void SetVisible(bool isVisisble) {
        this.MeshFilterValid.gameObject.SetActive(isVisisble);
        this.MeshFilterInvalid.gameObject.SetActive(isVisisble);
    }
    /// <summary>
    /// Reflects the last RecalculateSingles run, since Clear does not reset the info entries.
    /// </summary>
    public bool IsAnyValid() {
        foreach (TerrainJobMineBlockInfoSingle info in this.TerrainJobMineBlockInfosSingle) {
            if (info.IsValid) {
                return true;
            }
        }
        return false;
    }
}
