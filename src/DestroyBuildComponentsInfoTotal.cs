/*
 * Marks built components in an area, or power cables along a line, for destruction, or marks
 * components for material replacement, and keeps the preview data that shows which picks are
 * valid. A caller sets TYPE and MODE, turns a raycast hit into a block with GetRightTerrainBlock,
 * and fills TerrainBlockArea through RecalculateTerrainBlockArea. RecalculateInfos then sorts the
 * found components into per-category infos with an IsBuildingValid flag, and CreateMesh hands the
 * whole object to TerrainMeshCreator. Execute recalculates again and sends BuildComponetsFound as
 * terrain jobs, create or remove by MainInputManager.IS_X_PRESSED. Init must run before
 * SetVisible, which dereferences every mesh filter field.
 */
using UnityEngine;
using System.Collections.Generic;

public class DestroyBuildComponentsInfoTotal
{
    /// <summary>
    /// BLOCK gathers a zone with TF.RecalculateTerrainBlocksZoneArea and sorts every build
    /// component found there. POWERCABLE gathers with TF.RecalculateTerrainBlocksZoneLine and looks
    /// only for cables lying in DirectionType. Mode is read only when Type is DESTROY.
    /// </summary>
    public enum MODE
    {
        BLOCK,
        POWERCABLE
    }

    /// <summary>
    /// DESTROY sends destroy jobs. REPLACE sends replace jobs and gathers the area as BLOCK does,
    /// whatever the Mode. When IS_X_PRESSED is off, a REPLACE pick is valid only if the component
    /// accepts BuildWallManager's current replace materials and colours.
    /// </summary>
    public enum TYPE
    {
        DESTROY,
        REPLACE
    }

    /// <summary>
    /// Every preview category owns a Valid and an Invalid filter, and all of them stay null until
    /// Init copies the references from MainManager.VisualisationManager.
    /// </summary>
    public MeshFilter MeshFilterDestroyBuildComponentsValid;
    public MeshFilter MeshFilterDestroyBuildComponentsInvalid;
    
    public MeshFilter MeshFilterDestroyPowerCablesValid;
    public MeshFilter MeshFilterDestroyPowerCablesInvalid;

    public MeshFilter MeshFilterDestroyRoofRoofValid;
    public MeshFilter MeshFilterDestroyRoofRoofInvalid;
    public MeshFilter MeshFilterDestroyRoofBaseValid;
    public MeshFilter MeshFilterDestroyRoofBaseInvalid;

    public MeshFilter MeshFilterDestroyFloorValid;
    public MeshFilter MeshFilterDestroyFloorInvalid;

    public MeshFilter MeshFilterDestroyWallValid;
    public MeshFilter MeshFilterDestroyWallInvalid;

    public MeshFilter MeshFilterDestroyWindowFrameValid;
    public MeshFilter MeshFilterDestroyWindowFrameInvalid;

    public MeshFilter MeshFilterDestroyDoorFrameValid;
    public MeshFilter MeshFilterDestroyDoorFrameInvalid;

    public MeshFilter MeshFilterDestroyConstructionInnerValid;
    public MeshFilter MeshFilterDestroyConstructionInnerInvalid;

    public MeshFilter MeshFilterDestroyFenceValid;
    public MeshFilter MeshFilterDestroyFenceInvalid;

    public MeshFilter MeshFilterDestroyBattlementValid;
    public MeshFilter MeshFilterDestroyBattlementInvalid;
    
    /// <summary>
    /// This owner is compared with each component's NTIdentity.OwnerID through AIPlayerManager
    /// before a destroy or replace pick is marked valid. Init sets it to NTSettings.MAIN_OWNER_ID,
    /// and placeholder cable infos carry it too.
    /// </summary>
    public int OwnerID;

    public MODE Mode;
    public TYPE Type;

    /// <summary>
    /// Cable direction for POWERCABLE selection. GetRightTerrainBlock writes it from the hit, and
    /// both RecalculateTerrainBlockArea and RecalculateDestroyPowerCablesInfosSingle read it, so
    /// the hit has to be resolved before the area and infos are recalculated if they are to agree
    /// with the aim.
    /// </summary>
    public BuildingManager.DIRECTION_TYPE DirectionType;
    /// <summary>
    /// Blocks of the current selection. RecalculateTerrainBlockArea clears and refills it, and
    /// every Recalculate...InfosSingle method walks it; an empty list yields no found components
    /// and nothing to send.
    /// </summary>
    public List<TerrainBlock> TerrainBlockArea;
    /// <summary>
    /// POWERCABLE preview with one entry per area block, including IsNullObject placeholders for
    /// blocks that hold no cable.
    /// </summary>
    public List<BuildPowerCableInfoSingle> BuildPowerCableInfosSingle;
    /// <summary>
    /// Per-block preview for empty blocks, which are always invalid, and for blocks covered by
    /// components outside the named categories. Keys must be unique because entries are added with
    /// Dictionary.Add, which throws on an existing key.
    /// </summary>
    public Dictionary<TerrainBlock, TerrainBlockVisualize> TerrainBlocksVisualizeDict;

    /// <summary>
    /// Category infos filled by BLOCK and REPLACE recalculation. The three wall dictionaries are
    /// keyed by the info's own TerrainBlock, which lets RecheckVisibilityWall find neighbours by
    /// block; adding two infos with the same block throws.
    /// </summary>
    public List<BuildConstructionInfoSingle> BuildConstructionInfosRoof;
    public List<BuildConstructionInfoSingle> BuildConstructionInfosFloor;
    public Dictionary<TerrainBlock, BuildWallInfoSingle> BuildWallInfosWall;
    public Dictionary<TerrainBlock, BuildWallInfoSingle> BuildWallInfosWindowFrame;
    public Dictionary<TerrainBlock, BuildWallInfoSingle> BuildWallInfosDoorFrame;
    public List<BuildConstructionInnerInfoSingle> BuildConstructionInnnerInfos;
    public List<BuildFenceInfoSingle> BuildFenceInfos;
    public List<BuildBattlementInfoSingle> BuildBattlementInfos;

    /// <summary>
    /// Extent returned by the TF zone call; it is (1, 0, 1) after a reset, after a null start
    /// block, or after Clear.
    /// </summary>
    public Vector3Int Area;
    /// <summary>
    /// Blocks placed into TerrainBlocksVisualizeDict during one recalculation, kept so that
    /// visibility is recalculated only after the whole dictionary has been filled.
    /// </summary>
    private List<TerrainBlock> terrainBlocksCheck;
    /// <summary>
    /// Distinct components found by the last recalculation, in area order. The Execute methods send
    /// this list and then clear it, and IsAnyValid reports whether it holds anything.
    /// </summary>
    private List<BuildComponentBase> BuildComponetsFound;

    /// <summary>
    /// Assigned by the caller. If it is a BuildComponentBattlement or BuildComponentPreBattlement,
    /// BLOCK recalculation replaces each block's own component with the battlement base found for
    /// that block at this hit's RotationType. When that lookup returns null, the block counts as
    /// empty.
    /// </summary>
    public BuildComponentBase BuildComponentHit;


    /// <summary>
    /// Allocates every collection up front, most with room for 128 entries, so the Recalculate and
    /// Clear methods can clear and reuse them. The mesh filters and OwnerID are left for Init.
    /// </summary>
    public DestroyBuildComponentsInfoTotal()
    {
        this.TerrainBlockArea = new List<TerrainBlock>(128);
        this.BuildPowerCableInfosSingle = new List<BuildPowerCableInfoSingle>(128);
        this.TerrainBlocksVisualizeDict = new Dictionary<TerrainBlock, TerrainBlockVisualize>();

        this.BuildConstructionInfosRoof = new List<BuildConstructionInfoSingle>(128);
        this.BuildConstructionInfosFloor = new List<BuildConstructionInfoSingle>(128);
        this.BuildWallInfosWall = new Dictionary<TerrainBlock, BuildWallInfoSingle>(128);
        this.BuildWallInfosWindowFrame = new Dictionary<TerrainBlock, BuildWallInfoSingle>(128);
        this.BuildWallInfosDoorFrame = new Dictionary<TerrainBlock, BuildWallInfoSingle>(128);
        this.BuildConstructionInnnerInfos = new List<BuildConstructionInnerInfoSingle>(128);
        this.BuildFenceInfos = new List<BuildFenceInfoSingle>();
        this.BuildBattlementInfos = new List<BuildBattlementInfoSingle>();

        this.Area = Vector3Int.zero;
        this.terrainBlocksCheck = new List<TerrainBlock>();
        this.BuildComponetsFound = new List<BuildComponentBase>();

        this.bsCheck = new List<BuildWallInfoSingle>();
    }

    /// <summary>
    /// Copies the twenty-two mesh filter references from MainManager.VisualisationManager and
    /// resets OwnerID. The filters are assigned by reference, so SetVisible toggles the same
    /// GameObjects that manager holds.
    /// </summary>
    public void Init()
    {
        this.MeshFilterDestroyBuildComponentsValid = MainManager.VisualisationManager.MeshFilterDestroyBuildComponentsValid;
        this.MeshFilterDestroyBuildComponentsInvalid = MainManager.VisualisationManager.MeshFilterDestroyBuildComponentsInvalid;

        this.MeshFilterDestroyPowerCablesValid = MainManager.VisualisationManager.MeshFilterDestroyPowerCablesValid;
        this.MeshFilterDestroyPowerCablesInvalid = MainManager.VisualisationManager.MeshFilterDestroyPowerCablesInvalid;

        this.MeshFilterDestroyRoofRoofValid = MainManager.VisualisationManager.MeshFilterDestroyRoofRoofValid;
        this.MeshFilterDestroyRoofRoofInvalid = MainManager.VisualisationManager.MeshFilterDestroyRoofRoofInvalid;
        this.MeshFilterDestroyRoofBaseValid = MainManager.VisualisationManager.MeshFilterDestroyRoofBaseValid;
        this.MeshFilterDestroyRoofBaseInvalid = MainManager.VisualisationManager.MeshFilterDestroyRoofBaseInvalid;

        this.MeshFilterDestroyFloorValid = MainManager.VisualisationManager.MeshFilterDestroyFloorValid;
        this.MeshFilterDestroyFloorInvalid = MainManager.VisualisationManager.MeshFilterDestroyFloorInvalid;

        this.MeshFilterDestroyWallValid = MainManager.VisualisationManager.MeshFilterDestroyWallValid;
        this.MeshFilterDestroyWallInvalid = MainManager.VisualisationManager.MeshFilterDestroyWallInvalid;

        this.MeshFilterDestroyWindowFrameValid = MainManager.VisualisationManager.MeshFilterDestroyWindowFrameValid;
        this.MeshFilterDestroyWindowFrameInvalid = MainManager.VisualisationManager.MeshFilterDestroyWindowFrameInvalid;

        this.MeshFilterDestroyDoorFrameValid = MainManager.VisualisationManager.MeshFilterDestroyDoorFrameValid;
        this.MeshFilterDestroyDoorFrameInvalid = MainManager.VisualisationManager.MeshFilterDestroyDoorFrameInvalid;

        this.MeshFilterDestroyConstructionInnerValid = MainManager.VisualisationManager.MeshFilterDestroyConstructionInnerValid;
        this.MeshFilterDestroyConstructionInnerInvalid = MainManager.VisualisationManager.MeshFilterDestroyConstructionInnerInvalid;

        this.MeshFilterDestroyFenceValid = MainManager.VisualisationManager.MeshFilterDestroyFenceValid;
        this.MeshFilterDestroyFenceInvalid = MainManager.VisualisationManager.MeshFilterDestroyFenceInvalid;

        this.MeshFilterDestroyBattlementValid = MainManager.VisualisationManager.MeshFilterDestroyBattlementValid;
        this.MeshFilterDestroyBattlementInvalid = MainManager.VisualisationManager.MeshFilterDestroyBattlementInvalid;

        this.OwnerID = NTSettings.MAIN_OWNER_ID;
    }

    public void SetMode(MODE mode)
    {
        this.Mode = mode;
    }

    public void SetType(TYPE type)
    {
        this.Type = type;
    }

    /// <summary>
    /// Picks one of six cursors from Type, Mode and IS_X_PRESSED. Each pair has a plain cursor and
    /// a Remove cursor shown while IS_X_PRESSED is set, matching the remove jobs that Execute sends
    /// in that state. REPLACE ignores Mode.
    /// </summary>
    public void SetCursor()
    {
        if (this.Type == TYPE.DESTROY)
        {
            if (this.Mode == MODE.BLOCK)
            {
                if (MainInputManager.IS_X_PRESSED)
                {
                    ModeChangeManager.SetCursor(MainManager.ModeChangeManager.CursorInfoTerrainJobDestroyBuildComponentRemove);
                }
                else
                {
                    ModeChangeManager.SetCursor(MainManager.ModeChangeManager.CursorInfoTerrainJobDestroyBuildComponent);
                }
            }
            else if (this.Mode == MODE.POWERCABLE)
            {
                if (MainInputManager.IS_X_PRESSED)
                {
                    ModeChangeManager.SetCursor(MainManager.ModeChangeManager.CursorInfoTerrainJobDestroyPowerCableRemove);
                }
                else
                {
                    ModeChangeManager.SetCursor(MainManager.ModeChangeManager.CursorInfoTerrainJobDestroyPowerCable);
                }
            }
        }
        else if (this.Type == TYPE.REPLACE)
        {
            if (MainInputManager.IS_X_PRESSED)
            {
                ModeChangeManager.SetCursor(MainManager.ModeChangeManager.CursorInfoTerrainJobReplaceMaterialRemove);
            }
            else
            {
                ModeChangeManager.SetCursor(MainManager.ModeChangeManager.CursorInfoTerrainJobReplaceMaterial);
            }
        }
    }

    /// <summary>
    /// Resets Area and empties TerrainBlockArea before anything else, so a null start block leaves
    /// an empty selection rather than the previous one. The TF call receives the cleared list and
    /// both end blocks. DESTROY with BLOCK, and REPLACE, use the area call with arguments 10 and
    /// 10; POWERCABLE uses the line call with 25 and 25 and the current DirectionType.
    /// </summary>
    public void RecalculateTerrainBlockArea(TerrainBlock terrainBlockStart, TerrainBlock terrainBlockEnd)
    {
        this.Area = new Vector3Int(1, 0, 1); 
        this.TerrainBlockArea.Clear();

        if (terrainBlockStart == null)
        {
            return;
        }

        if (this.Type == TYPE.DESTROY)
        {
            if (this.Mode == MODE.BLOCK)
            {
                this.Area = TF.RecalculateTerrainBlocksZoneArea(this.TerrainBlockArea, terrainBlockStart, terrainBlockEnd, 10, 10, null);
            }
            else if (this.Mode == MODE.POWERCABLE)
            {
                this.Area = TF.RecalculateTerrainBlocksZoneLine(this.TerrainBlockArea, terrainBlockStart, terrainBlockEnd, 25, 25, this.DirectionType);
            }
        }
        else if (this.Type == TYPE.REPLACE)
        {
            this.Area = TF.RecalculateTerrainBlocksZoneArea(this.TerrainBlockArea, terrainBlockStart, terrainBlockEnd, 10, 10, null);
        }
    }

    /// <summary>
    /// Resolves a raycast hit to the block the tool treats as aimed at. The terrain block comes
    /// from the chunk hit, falling back to the collider hit, and a hit build component then
    /// overrides it depending on Type and Mode. The result is null when neither terrain nor a
    /// usable component was hit. In POWERCABLE mode the call also updates DirectionType as a side
    /// effect.
    /// </summary>
    public TerrainBlock GetRightTerrainBlock(RaycastHit hit)
    {
        TerrainBlock tb = MainManager.TerrainManager.IsHitTerrainBlockOnChunk(hit);

        if (tb == null)
        {
            tb = MainManager.TerrainManager.IsHitTerrainBlockInCollider(hit);
        }

        BuildComponentBase bcb = StatusController.IsHitBuildComponentBase(hit);

        if (this.Type == DestroyBuildComponentsInfoTotal.TYPE.DESTROY)
        {
            if (this.Mode == DestroyBuildComponentsInfoTotal.MODE.BLOCK)
            {
                // The hit terrain block is raised to the block above it, and a hit component below
                // can still replace this result.
                if (tb != null)
                {
                    tb = tb.TerrainBlockTopBlock();
                }

                // Cables, door frames, on-wall items, windows and wall-slot components map to the
                // block above their own block, like the terrain hit, while any other component
                // keeps its own block. For example, a window on block B yields B's top block, but
                // a foundation on B yields B.
                if (bcb != null)
                {
                    if (bcb.GetType() == typeof(BuildComponentPrePowerCable) || bcb.GetType() == typeof(BuildComponentPowerCable))
                    {
                        tb = bcb.TerrainBlock.TerrainBlockTopBlock();
                    }
                    else if (bcb.GetType() == typeof(BuildComponentDoorFrame) || bcb.GetType() == typeof(BuildComponentPreDoorFrame))
                    {
                        tb = bcb.TerrainBlock.TerrainBlockTopBlock();
                    }
                    else if (bcb.GetType() == typeof(BuildComponentOnWall) || bcb.GetType() == typeof(BuildComponentPreOnWall))
                    {
                        tb = bcb.TerrainBlock.TerrainBlockTopBlock();
                    }
                    else if (bcb.GetType() == typeof(BuildComponentWindow) || bcb.GetType() == typeof(BuildComponentPreWindow))
                    {
                        tb = bcb.TerrainBlock.TerrainBlockTopBlock();
                    }
                    else if (bcb as BuildComponentWallSlotComponent || bcb as BuildComponentPreWallSlotComponent)
                    {
                        tb = bcb.TerrainBlock.TerrainBlockTopBlock();
                    }
                    else
                    {
                        tb = bcb.TerrainBlock;
                    }
                }
            }

            // POWERCABLE keeps the terrain block as it was hit, without raising it, and takes the
            // direction from the hit normal through PlayerBuildController. Hitting a placed or
            // pre-placed cable instead copies that cable's own direction and block, so the
            // selection follows that cable's orientation.
            if (this.Mode == DestroyBuildComponentsInfoTotal.MODE.POWERCABLE)
            {
                this.DirectionType = MainManager.MainPlayer.PlayerBuildController.GetRightDirectionType(hit.normal);

                if (bcb != null && bcb.GetType() == typeof(BuildComponentPowerCable))
                {
                    this.DirectionType = ((BuildComponentPowerCable)bcb).BuildPowerCableInfoSingle.DirectionType;
                    tb = ((BuildComponentPowerCable)bcb).TerrainBlock;
                }

                if (bcb != null && bcb.GetType() == typeof(BuildComponentPrePowerCable))
                {
                    this.DirectionType = ((BuildComponentPrePowerCable)bcb).BuildPowerCableInfoSingle.DirectionType;
                    tb = ((BuildComponentPrePowerCable)bcb).TerrainBlock;
                }
            }
        }
        else if (this.Type == DestroyBuildComponentsInfoTotal.TYPE.REPLACE)
        {
            // REPLACE resolves the block exactly as DESTROY with BLOCK does, including the same
            // per-type mapping of hit components.
            if (tb != null)
            {
                tb = tb.TerrainBlockTopBlock();
            }

            if (bcb != null)
            {
                if (bcb.GetType() == typeof(BuildComponentPrePowerCable) || bcb.GetType() == typeof(BuildComponentPowerCable))
                {
                    tb = bcb.TerrainBlock.TerrainBlockTopBlock();
                }
                else if (bcb.GetType() == typeof(BuildComponentDoorFrame) || bcb.GetType() == typeof(BuildComponentPreDoorFrame))
                {
                    tb = bcb.TerrainBlock.TerrainBlockTopBlock();
                }
                else if (bcb.GetType() == typeof(BuildComponentOnWall) || bcb.GetType() == typeof(BuildComponentPreOnWall))
                {
                    tb = bcb.TerrainBlock.TerrainBlockTopBlock();
                }
                else if (bcb.GetType() == typeof(BuildComponentWindow) || bcb.GetType() == typeof(BuildComponentPreWindow))
                {
                    tb = bcb.TerrainBlock.TerrainBlockTopBlock();
                }
                else if (bcb as BuildComponentWallSlotComponent || bcb as BuildComponentPreWallSlotComponent)
                {
                    tb = bcb.TerrainBlock.TerrainBlockTopBlock();
                }
                else
                {
                    tb = bcb.TerrainBlock;
                }
            }
        }

        // Null when nothing usable was hit; RecalculateTerrainBlockArea accepts a null start and
        // then leaves the selection empty.
        return tb;
    }

    /// <summary>
    /// Dispatches on Type and Mode to the matching Execute method. Each of those recalculates its
    /// infos first, so the send always reflects the current TerrainBlockArea without a prior
    /// RecalculateInfos call.
    /// </summary>
    public void Execute()
    {
        if (Type == TYPE.DESTROY)
        {
            if (this.Mode == MODE.BLOCK)
            {
                ExecuteBlocks();
            }
            else if (this.Mode == MODE.POWERCABLE)
            {
                ExecutePowerCables();
            }
        }
        else if (Type == TYPE.REPLACE)
        {
            ExecuteReplace();
        }
    }

    /// <summary>
    /// Rebuilds the BLOCK infos from the current TerrainBlockArea and sends every found component
    /// as one batch, whatever its IsBuildingValid flag. With IS_X_PRESSED off the batch goes to the
    /// destroy create call, and with it on to the destroy remove call; an empty find sends nothing.
    /// </summary>
    public void ExecuteBlocks()
    {
        RecalculateDestroyBlockInfosSingle();

        if (BuildComponetsFound.Count == 0)
        {
            return;
        }

        if (!MainInputManager.IS_X_PRESSED)
        {
            TerrainJobManager.NTSendTerrainJobDestroyBuildComponentCreateClient(this.BuildComponetsFound);
        }
        else
        {
            TerrainJobManager.NTSendTerrainJobDestroyBuildComponentRemoveClient(this.BuildComponetsFound);
        }
        // Cleared after sending, so IsAnyValid returns false until the next recalculation.
        BuildComponetsFound.Clear();
    }

    /// <summary>
    /// Sends a destroy create job for a single pre-placed component, independent of the area and of
    /// IS_X_PRESSED, and a null argument sends nothing. A fresh list is built, so
    /// BuildComponetsFound is left untouched.
    /// </summary>
    public void ExecuteOnOneBuildComponentPre(BuildComponentPre buildComponentPre)
    {
        if (buildComponentPre == null)
        {
            return;
        }

        List<BuildComponentBase> bcbs = new List<BuildComponentBase>();
        bcbs.Add(buildComponentPre);

        TerrainJobManager.NTSendTerrainJobDestroyBuildComponentCreateClient(bcbs);
    }

    /// <summary>
    /// Sends a replace remove job for the component held by an existing replace job, again through
    /// a fresh one-element list. It expects a non-null job, because the job's BuildComponent is
    /// read directly.
    /// </summary>
    public void ExecuteOnOneTerrainJobReplace(TerrainJobReplaceBuildComponent terrainJob)
    {
        List<BuildComponentBase> bcbs = new List<BuildComponentBase>();
        bcbs.Add(terrainJob.BuildComponent);

        TerrainJobManager.NTSendTerrainJobReplaceBuildComponentRemoveClient(bcbs);
    }

    /// <summary>
    /// Power cable counterpart of ExecuteBlocks, with the same empty check and the same
    /// IS_X_PRESSED choice between the destroy create and remove calls. It also empties
    /// BuildPowerCableInfosSingle afterwards, so the cable preview list stays empty until the infos
    /// are recalculated.
    /// </summary>
    public void ExecutePowerCables()
    {
        RecalculateDestroyPowerCablesInfosSingle();

        if (BuildComponetsFound.Count == 0)
        {
            return;
        }

        if (!MainInputManager.IS_X_PRESSED)
        {
            TerrainJobManager.NTSendTerrainJobDestroyBuildComponentCreateClient(this.BuildComponetsFound);
        }
        else
        {
            TerrainJobManager.NTSendTerrainJobDestroyBuildComponentRemoveClient(this.BuildComponetsFound);
        }
        BuildComponetsFound.Clear();
        BuildPowerCableInfosSingle.Clear();
    }

    /// <summary>
    /// Replace counterpart: recalculates the replace infos, then sends the found components to the
    /// replace create call, or to the replace remove call while IS_X_PRESSED is set.
    /// </summary>
    public void ExecuteReplace()
    {
        RecalculateReplaceInfosSingle();

        if (BuildComponetsFound.Count == 0)
        {
            return;
        }

        if (!MainInputManager.IS_X_PRESSED)
        {
            TerrainJobManager.NTSendTerrainJobReplaceBuildComponentCreateClient(this.BuildComponetsFound);
        }
        else
        {
            TerrainJobManager.NTSendTerrainJobReplaceBuildComponentRemoveClient(this.BuildComponetsFound);
        }
        BuildComponetsFound.Clear();
    }

    /// <summary>
    /// Refreshes the preview infos for the current Type and Mode without sending anything. As a
    /// side effect it fills BuildComponetsFound, which is what IsAnyValid reads.
    /// </summary>
    public void RecalculateInfos()
    {
        if (Type == TYPE.DESTROY)
        {
            if (this.Mode == MODE.BLOCK)
            {
                this.RecalculateDestroyBlockInfosSingle();
            }
            else if (this.Mode == MODE.POWERCABLE)
            {
                this.RecalculateDestroyPowerCablesInfosSingle();
            }
        }
        else if (Type == TYPE.REPLACE)
        {
            this.RecalculateReplaceInfosSingle();
        }
    }

    /// <summary>
    /// Builds one cable info per area block. For each block it looks first for a placed cable in
    /// DirectionType, then for a pre-placed cable under the key from BMF.GetPCKey. Blocks with
    /// neither get a placeholder info.
    /// </summary>
    public void RecalculateDestroyPowerCablesInfosSingle()
    {
        this.BuildPowerCableInfosSingle.Clear();
        BuildComponetsFound.Clear();

        foreach (TerrainBlock tb in this.TerrainBlockArea)
        {
            BuildComponentBase bc = MainManager.BuildingManager.BuildPowerManager.GetBuildComponentPowerCableOfTerrainBlock(tb, this.DirectionType);
            if (bc == null)
            {
                string pcKey = BMF.GetPCKey(tb, DirectionType);
                // ContainsKey comes before the indexer because the Dictionary indexer throws
                // KeyNotFoundException for a missing key.
                if (MainManager.BuildingManager.BuildPreManager.BuildComponentsPrePowerCable.ContainsKey(pcKey))
                {
                    bc = MainManager.BuildingManager.BuildPreManager.BuildComponentsPrePowerCable[pcKey];
                }
            }

            // Placeholder for a block without a cable: it is always invalid, is marked
            // IsNullObject, has an offset of 0.5 on each axis, all four connectors
            // STRAIGHT_CLOSED, and mid type ALL at 0 degrees. It goes only into the preview list
            // and never into BuildComponetsFound, so it is never sent.
            if (bc == null)
            {
                PowerCableConnectorInfo powerCableConnectorInfo = new PowerCableConnectorInfo()
                {
                    ConnectorTypeB = BuildComponentPowerCable.PC_CONNECTOR_TYPE.STRAIGHT_CLOSED,
                    ConnectorTypeF = BuildComponentPowerCable.PC_CONNECTOR_TYPE.STRAIGHT_CLOSED,
                    ConnectorTypeL = BuildComponentPowerCable.PC_CONNECTOR_TYPE.STRAIGHT_CLOSED,
                    ConnectorTypeR = BuildComponentPowerCable.PC_CONNECTOR_TYPE.STRAIGHT_CLOSED,
                    MidRotationType = BuildComponentBase.ROATATION_TYPE.DEG_0,
                    MidType = BuildComponentPowerCable.PC_MID_TYPE.ALL
                };

                this.BuildPowerCableInfosSingle.Add(new BuildPowerCableInfoSingle()
                {
                    TerrainBlock = tb,
                    DirectionType = this.DirectionType,
                    IsBuildingValid = false,
                    OffSet = new UnityEngine.Vector3(0.5f, 0.5f, 0.5f),
                    PowerCableConnectorInfo = powerCableConnectorInfo,
                    OwnerID = this.OwnerID,
                    IsNullObject = true
                });

                continue;
            }

            // A pick is valid when no job exists for the cable and IS_X_PRESSED is off, or when a
            // job exists and IS_X_PRESSED is on. For example, an existing job with IS_X_PRESSED
            // off gives false || false, so the cable is drawn invalid. This uses the general
            // existing-job check, not the destroy-specific one that BLOCK mode uses for removal.
            TerrainJobBase tjb = TerrainJobManager.CheckIfTerrainJobBuildComponentAlreadyExists(bc);
            bool isDestroyValidJob = ((tjb == null) && !MainInputManager.IS_X_PRESSED) || ((tjb != null) && MainInputManager.IS_X_PRESSED);

            // Placed and pre-placed cables are handled alike. Their stored info is taken, its
            // visibility is rechecked by TerrainBlockVisManager, its IsBuildingValid is set from
            // ownership and job state, and it is added to the preview. The component joins
            // BuildComponetsFound whether or not the pick is valid.
            if (bc.GetType() == typeof(BuildComponentPowerCable))
            {
                BuildPowerCableInfoSingle pci = ((BuildComponentPowerCable)bc).BuildPowerCableInfoSingle;
                MainManager.TerrainManager.TerrainBlockVisManager.RecheckVisibilitySingle(ref pci);
                pci.IsBuildingValid = (AIPlayerManager.IsBuildComponentDestroyAllowed(bc.NTIdentity.OwnerID, this.OwnerID) && isDestroyValidJob);

                this.BuildPowerCableInfosSingle.Add(pci);

                BuildComponetsFound.Add(bc);
            }

            if (bc.GetType() == typeof(BuildComponentPrePowerCable))
            {
                BuildPowerCableInfoSingle pci = ((BuildComponentPrePowerCable)bc).BuildPowerCableInfoSingle;
                MainManager.TerrainManager.TerrainBlockVisManager.RecheckVisibilitySingle(ref pci);
                pci.IsBuildingValid = (AIPlayerManager.IsBuildComponentDestroyAllowed(bc.NTIdentity.OwnerID, this.OwnerID) && isDestroyValidJob);

                this.BuildPowerCableInfosSingle.Add(pci);

                BuildComponetsFound.Add(bc);
            }
        }
    }

    /// <summary>
    /// Sorts each distinct component in the area into a preview category with a validity flag, then
    /// recalculates visibility. Empty blocks, and components outside the named categories, feed
    /// TerrainBlocksVisualizeDict. Roofs, foundations, walls, frames, doors, windows and
    /// battlements feed their own collections. BuildPowerCableInfosSingle is not touched here.
    /// </summary>
    public void RecalculateDestroyBlockInfosSingle()
    {
        this.TerrainBlocksVisualizeDict.Clear();

        this.BuildConstructionInfosRoof.Clear();
        this.BuildConstructionInfosFloor.Clear();
        this.BuildWallInfosWall.Clear();
        this.BuildWallInfosWindowFrame.Clear();
        this.BuildWallInfosDoorFrame.Clear();
        this.BuildConstructionInnnerInfos.Clear();
        this.BuildFenceInfos.Clear();
        this.BuildBattlementInfos.Clear();

        this.terrainBlocksCheck.Clear();
        BuildComponetsFound.Clear();

        foreach (TerrainBlock tb in this.TerrainBlockArea)
        {
            // Each block's component comes from TerrainBlockInfoDataBase as BuildComponentBase;
            // null means the block holds none.
            BuildComponentBase bc = MainManager.TerrainBlockInfoDataBase.GetEntryAsType<BuildComponentBase>(tb);

            // This value depends only on BuildComponentHit, so it is the same for every block in
            // the pass.
            bool isBattlementBaseDummy = (BuildComponentHit is BuildComponentBattlement || BuildComponentHit is BuildComponentPreBattlement);
            if (isBattlementBaseDummy)
            {
                bc = BuildBattlementsManager.CheckIfBuildComponentBattlementBaseExists(tb, BuildComponentHit.RotationType);
            }

            // An empty block is previewed as invalid and queued for the visibility pass.
            if (bc == null)
            {
                this.terrainBlocksCheck.Add(tb);
                this.TerrainBlocksVisualizeDict.Add(tb, new TerrainBlockVisualize() { TerrainBlock = tb, IsValid = false, Color = UnityEngine.Color.white });
            }
            else
            {
                // A component covering several blocks is met once per block, and the Contains
                // check keeps only the first meeting, so the component is sent once and its info
                // is added once. Contains is a linear scan, so the cost grows with the number of
                // components found.
                if (BuildComponetsFound.Contains(bc))
                {
                    continue;
                }
                BuildComponetsFound.Add(bc);

                // Two job checks are made: tjb, any existing job on the component, prevents a new
                // destroy, and tjbd, an existing destroy job, is what IS_X_PRESSED can remove. For
                // example, a pending destroy job with IS_X_PRESSED on gives valid through the
                // second term. With IS_X_PRESSED off, a pick is valid only when tjb is null.
                TerrainJobBase tjb = TerrainJobManager.CheckIfTerrainJobBuildComponentAlreadyExists(bc);
                TerrainJobBase tjbd = TerrainJobManager.CheckIfTerrainJobDestroyBuildComponentAlreadyExists(bc);
                bool isDestroyValidJob = ((tjb == null) && !MainInputManager.IS_X_PRESSED) || ((tjbd != null) && MainInputManager.IS_X_PRESSED);

                // Three extra checks run on the component cast as BuildComponent. Only the heat
                // check, and a blocked bed, report reasons through BIC.Add. The category branches
                // below set IsBuildingValid from ownership and job state alone, while the fallback
                // branch folds all three flags into IsValid.
                bool isHot = TerrainJobManager.IsBuildComponentTooHotToForDestroyJob(bc as BuildComponent);
                bool isDestroyForbidden = TerrainJobManager.IsBuildComponentDestroyForbidden(bc as BuildComponent);
                bool isDestroyBlocked = TerrainJobManager.IsBuildComponentDestroyJobBlocked(bc as BuildComponent);
                if (isHot)
                {
                    BIC.Add(BIC.BUILD_INVALID_REASON.CONSTRUCTION_TOO_HOT);
                }
                // The bed reason is reported only when the destroy job is blocked and the
                // component is a bed; a blocked destroy on any other component reports nothing
                // here.
                if (isDestroyBlocked && bc as BuildComponentBed)
                {
                    BIC.Add(BIC.BUILD_INVALID_REASON.PRISON_BED_DESTROY_INVALID);
                }

                // Branch order matters because `as` also matches derived types, so the first
                // matching class decides which collection an info lands in. Infos stored on the
                // component are taken from it, while door and window infos are created fresh from
                // the component's block and rotation.
                if (bc as BuildComponentRoof)
                {
                    BuildConstructionInfoSingle bi = ((BuildComponentRoof)bc).BuildConstructionInfoSingle;
                    bi.IsBuildingValid = (AIPlayerManager.IsBuildComponentDestroyAllowed(bc.NTIdentity.OwnerID, this.OwnerID) && isDestroyValidJob);
                    this.BuildConstructionInfosRoof.Add(bi);
                }
                else if (bc as BuildComponentPreRoof)
                {
                    BuildConstructionInfoSingle bi = ((BuildComponentPreRoof)bc).BuildConstructionInfoSingle;
                    bi.IsBuildingValid = (AIPlayerManager.IsBuildComponentDestroyAllowed(bc.NTIdentity.OwnerID, this.OwnerID) && isDestroyValidJob);
                    this.BuildConstructionInfosRoof.Add(bi);
                }
                else if (bc as BuildComponentFoundation)
                {
                    BuildConstructionInfoSingle bi = ((BuildComponentFoundation)bc).BuildConstructionInfoSingle;
                    bi.IsBuildingValid = (AIPlayerManager.IsBuildComponentDestroyAllowed(bc.NTIdentity.OwnerID, this.OwnerID) && isDestroyValidJob);
                    this.BuildConstructionInfosFloor.Add(bi);
                }
                else if (bc as BuildComponentPreFoundation)
                {
                    BuildConstructionInfoSingle bi = ((BuildComponentPreFoundation)bc).BuildConstructionInfoSingle;
                    bi.IsBuildingValid = (AIPlayerManager.IsBuildComponentDestroyAllowed(bc.NTIdentity.OwnerID, this.OwnerID) && isDestroyValidJob);
                    this.BuildConstructionInfosFloor.Add(bi);
                }
                else if (bc as BuildComponentWall)
                {
                    BuildWallInfoSingle bw = ((BuildComponentWall)bc).BuildWallInfoSingle;
                    bw.IsBuildingValid = (AIPlayerManager.IsBuildComponentDestroyAllowed(bc.NTIdentity.OwnerID, this.OwnerID) && isDestroyValidJob);
                    this.BuildWallInfosWall.Add(bw.TerrainBlock, bw);
                }
                else if (bc as BuildComponentPreWall)
                {
                    BuildWallInfoSingle bw = ((BuildComponentPreWall)bc).BuildWallInfoSingle;
                    bw.IsBuildingValid = (AIPlayerManager.IsBuildComponentDestroyAllowed(bc.NTIdentity.OwnerID, this.OwnerID) && isDestroyValidJob);
                    this.BuildWallInfosWall.Add(bw.TerrainBlock, bw);
                }
                else if (bc as BuildComponentPreWindowFrame)
                {
                    BuildWallInfoSingle bw = ((BuildComponentPreWindowFrame)bc).BuildWallInfoSingle;
                    bw.IsBuildingValid = (AIPlayerManager.IsBuildComponentDestroyAllowed(bc.NTIdentity.OwnerID, this.OwnerID) && isDestroyValidJob);
                    this.BuildWallInfosWindowFrame.Add(bw.TerrainBlock, bw);
                }
                else if (bc as BuildComponentWindowFrame)
                {
                    BuildWallInfoSingle bw = ((BuildComponentWindowFrame)bc).BuildWallInfoSingle;
                    bw.IsBuildingValid = (AIPlayerManager.IsBuildComponentDestroyAllowed(bc.NTIdentity.OwnerID, this.OwnerID) && isDestroyValidJob);
                    this.BuildWallInfosWindowFrame.Add(bw.TerrainBlock, bw);
                }
                else if (bc as BuildComponentDoorFrame)
                {
                    BuildWallInfoSingle bw = ((BuildComponentDoorFrame)bc).BuildWallInfoSingle;
                    bw.IsBuildingValid = (AIPlayerManager.IsBuildComponentDestroyAllowed(bc.NTIdentity.OwnerID, this.OwnerID) && isDestroyValidJob);
                    this.BuildWallInfosDoorFrame.Add(bw.TerrainBlock, bw);
                }
                else if (bc as BuildComponentPreDoorFrame)
                {
                    BuildWallInfoSingle bw = ((BuildComponentPreDoorFrame)bc).BuildWallInfoSingle;
                    bw.IsBuildingValid = (AIPlayerManager.IsBuildComponentDestroyAllowed(bc.NTIdentity.OwnerID, this.OwnerID) && isDestroyValidJob);
                    this.BuildWallInfosDoorFrame.Add(bw.TerrainBlock, bw);
                }
                else if (bc as BuildComponentDoor)
                {
                    BuildConstructionInnerInfoSingle bw = BuildConstructionInnerInfoSingle.CreateInfo(BuildConstructionInnerInfoSingle.TYPE.DOOR, bc.TerrainBlock, bc.RotationType);
                    bw.IsBuildingValid = (AIPlayerManager.IsBuildComponentDestroyAllowed(bc.NTIdentity.OwnerID, this.OwnerID) && isDestroyValidJob);
                    this.BuildConstructionInnnerInfos.Add(bw);
                }
                else if (bc as BuildComponentPreDoor)
                {
                    BuildConstructionInnerInfoSingle bw = BuildConstructionInnerInfoSingle.CreateInfo(BuildConstructionInnerInfoSingle.TYPE.DOOR, bc.TerrainBlock, bc.RotationType);
                    bw.IsBuildingValid = (AIPlayerManager.IsBuildComponentDestroyAllowed(bc.NTIdentity.OwnerID, this.OwnerID) && isDestroyValidJob);
                    this.BuildConstructionInnnerInfos.Add(bw);
                }
                else if (bc as BuildComponentWindow)
                {
                    BuildConstructionInnerInfoSingle bw = BuildConstructionInnerInfoSingle.CreateInfo(BuildConstructionInnerInfoSingle.TYPE.WINDOW, bc.TerrainBlock, bc.RotationType);
                    bw.IsBuildingValid = (AIPlayerManager.IsBuildComponentDestroyAllowed(bc.NTIdentity.OwnerID, this.OwnerID) && isDestroyValidJob);
                    this.BuildConstructionInnnerInfos.Add(bw);
                }
                else if (bc as BuildComponentPreWindow)
                {
                    BuildConstructionInnerInfoSingle bw = BuildConstructionInnerInfoSingle.CreateInfo(BuildConstructionInnerInfoSingle.TYPE.WINDOW, bc.TerrainBlock, bc.RotationType);
                    bw.IsBuildingValid = (AIPlayerManager.IsBuildComponentDestroyAllowed(bc.NTIdentity.OwnerID, this.OwnerID) && isDestroyValidJob);
                    this.BuildConstructionInnnerInfos.Add(bw);
                }
                else if (bc as BuildComponentBattlement)
                {
                    BuildBattlementInfoSingle bi = ((BuildComponentBattlement)bc).BuildBattlementInfoSingle;
                    bi.IsBuildingValid = (AIPlayerManager.IsBuildComponentDestroyAllowed(bc.NTIdentity.OwnerID, this.OwnerID) && isDestroyValidJob);
                    this.BuildBattlementInfos.Add(bi);
                }
                else if (bc as BuildComponentPreBattlement)
                {
                    BuildBattlementInfoSingle bi = ((BuildComponentPreBattlement)bc).BuildBattlementInfoSingle;
                    bi.IsBuildingValid = (AIPlayerManager.IsBuildComponentDestroyAllowed(bc.NTIdentity.OwnerID, this.OwnerID) && isDestroyValidJob);
                    this.BuildBattlementInfos.Add(bi);
                }
                else
                {
                    foreach (TerrainBlock tbd in bc.TerrainBlockBuildResultInfo.TerrainBlocksAffected)
                    {
                        this.terrainBlocksCheck.Add(tbd);
                        this.TerrainBlocksVisualizeDict.Add(tbd, new TerrainBlockVisualize() { TerrainBlock = tbd, IsValid = (AIPlayerManager.IsBuildComponentDestroyAllowed(bc.NTIdentity.OwnerID, this.OwnerID) && tjb == null && !isHot && !isDestroyForbidden && !isDestroyBlocked), Color = UnityEngine.Color.white });
                    }
                }
            }
        }

        // Runs only after every entry exists, because RecalculateVisibility receives the whole
        // dictionary along with the entry. The updated value is stored back under the same key.
        foreach (TerrainBlock tb in this.terrainBlocksCheck)
        {
            TerrainBlockVisualize tbv = this.TerrainBlocksVisualizeDict[tb];
            MainManager.TerrainManager.TerrainBlockVisManager.RecalculateVisibility(ref tbv, this.TerrainBlocksVisualizeDict);
            this.TerrainBlocksVisualizeDict[tb] = tbv;
        }

        // Rechecks every wall-like info with RecheckVisibilityWall. Results are gathered in
        // bsCheck and written back after the loop, so the dictionary is not modified while it is
        // being enumerated. Each recheck reads the neighbour entries as they stood before any
        // write. The same two-step pattern repeats for window frames and door frames, and every
        // call passes WALL_TYPE.WALL.
        this.bsCheck.Clear();
        foreach (KeyValuePair<TerrainBlock, BuildWallInfoSingle> b in this.BuildWallInfosWall)
        {
            BuildWallInfoSingle buildWallInfoSingle = b.Value;
            RecheckVisibilityWall(ref buildWallInfoSingle, BMF.WALL_TYPE.WALL);
            this.bsCheck.Add(buildWallInfoSingle);
        }
        for (int i = 0; i < this.bsCheck.Count; i++)
        {
            this.BuildWallInfosWall[this.bsCheck[i].TerrainBlock] = this.bsCheck[i];
        }
        this.bsCheck.Clear();
        foreach (KeyValuePair<TerrainBlock, BuildWallInfoSingle> b in this.BuildWallInfosWindowFrame)
        {
            BuildWallInfoSingle buildWallInfoSingle = b.Value;
            RecheckVisibilityWall(ref buildWallInfoSingle, BMF.WALL_TYPE.WALL);
            this.bsCheck.Add(buildWallInfoSingle);
        }
        for (int i = 0; i < this.bsCheck.Count; i++)
        {
            this.BuildWallInfosWindowFrame[this.bsCheck[i].TerrainBlock] = this.bsCheck[i];
        }
        this.bsCheck.Clear();
        foreach (KeyValuePair<TerrainBlock, BuildWallInfoSingle> b in this.BuildWallInfosDoorFrame)
        {
            BuildWallInfoSingle buildWallInfoSingle = b.Value;
            RecheckVisibilityWall(ref buildWallInfoSingle, BMF.WALL_TYPE.WALL);
            this.bsCheck.Add(buildWallInfoSingle);
        }
        for (int i = 0; i < this.bsCheck.Count; i++)
        {
            this.BuildWallInfosDoorFrame[this.bsCheck[i].TerrainBlock] = this.bsCheck[i];
        }
    }

    /// <summary>
    /// Scratch list reused by both recalculation passes to hold rechecked wall infos between
    /// enumeration and write-back.
    /// </summary>
    List<BuildWallInfoSingle> bsCheck;
    /// <summary>
    /// Updates one wall-like info from its four horizontal neighbours. A neighbour counts only when
    /// it is in BuildWallInfosWall or, failing that, in BuildWallInfosWindowFrame, so walls outside
    /// the current selection, and door frames, are treated as absent. For neighbours that count,
    /// the placed BuildComponentWall and BuildComponentWindowFrame are fetched and passed through
    /// BMF.RotateByRotationType with the info's RotationType. They then go to the BMF check for the
    /// requested wall type.
    /// </summary>
    public void RecheckVisibilityWall(ref BuildWallInfoSingle b, BMF.WALL_TYPE wallType)
    {
        TerrainBlock frontBlock = b.TerrainBlock.TerrainBlockFrontBlock();
        TerrainBlock rightBlock = b.TerrainBlock.TerrainBlockRightBlock();
        TerrainBlock backBlock = b.TerrainBlock.TerrainBlockBackBlock();
        TerrainBlock leftBlock = b.TerrainBlock.TerrainBlockLeftBlock();

        BuildWallInfoSingle bsigFront = (this.BuildWallInfosWall.ContainsKey(frontBlock)) ? this.BuildWallInfosWall[frontBlock] : (this.BuildWallInfosWindowFrame.ContainsKey(frontBlock)) ? this.BuildWallInfosWindowFrame[frontBlock] : BuildWallInfoSingle.Null();
        BuildWallInfoSingle bsigRight = (this.BuildWallInfosWall.ContainsKey(rightBlock)) ? this.BuildWallInfosWall[rightBlock] : (this.BuildWallInfosWindowFrame.ContainsKey(rightBlock)) ? this.BuildWallInfosWindowFrame[rightBlock] : BuildWallInfoSingle.Null();
        BuildWallInfoSingle bsigBack = (this.BuildWallInfosWall.ContainsKey(backBlock)) ? this.BuildWallInfosWall[backBlock] : (this.BuildWallInfosWindowFrame.ContainsKey(backBlock)) ? this.BuildWallInfosWindowFrame[backBlock] : BuildWallInfoSingle.Null();
        BuildWallInfoSingle bsigLeft = (this.BuildWallInfosWall.ContainsKey(leftBlock)) ? this.BuildWallInfosWall[leftBlock] : (this.BuildWallInfosWindowFrame.ContainsKey(leftBlock)) ? this.BuildWallInfosWindowFrame[leftBlock] : BuildWallInfoSingle.Null();

        BuildComponentBase bcFrontWall = null;
        BuildComponentBase bcRightWall = null;
        BuildComponentBase bcBackWall = null;
        BuildComponentBase bcLeftWall = null;

        BuildComponentBase bcFrontWindow = null;
        BuildComponentBase bcRightWindow = null;
        BuildComponentBase bcBackWindow = null;
        BuildComponentBase bcLeftWindow = null;

        // Passed by ref into the unused slots of each BMF.RotateByRotationType call.
        BuildComponentBase bcNull = null;

        // Components are fetched only for neighbours found in the selection dictionaries, and all
        // other neighbour references stay null.
        if (!bsigFront.IsNull)
        {
            bcFrontWall = MainManager.TerrainBlockInfoDataBase.GetEntryOfType<BuildComponentWall>(frontBlock);
        }
        if (!bsigRight.IsNull)
        {
            bcRightWall = MainManager.TerrainBlockInfoDataBase.GetEntryOfType<BuildComponentWall>(rightBlock);
        }
        if (!bsigBack.IsNull)
        {
            bcBackWall = MainManager.TerrainBlockInfoDataBase.GetEntryOfType<BuildComponentWall>(backBlock);
        }
        if (!bsigLeft.IsNull)
        {
            bcLeftWall = MainManager.TerrainBlockInfoDataBase.GetEntryOfType<BuildComponentWall>(leftBlock);
        }

        if (!bsigFront.IsNull)
        {
            bcFrontWindow = MainManager.TerrainBlockInfoDataBase.GetEntryOfType<BuildComponentWindowFrame>(frontBlock);
        }
        if (!bsigRight.IsNull)
        {
            bcRightWindow = MainManager.TerrainBlockInfoDataBase.GetEntryOfType<BuildComponentWindowFrame>(rightBlock);
        }
        if (!bsigBack.IsNull)
        {
            bcBackWindow = MainManager.TerrainBlockInfoDataBase.GetEntryOfType<BuildComponentWindowFrame>(backBlock);
        }
        if (!bsigLeft.IsNull)
        {
            bcLeftWindow = MainManager.TerrainBlockInfoDataBase.GetEntryOfType<BuildComponentWindowFrame>(leftBlock);
        }

        BMF.RotateByRotationType(b.RotationType, ref bcFrontWall, ref bcNull, ref bcRightWall, ref bcNull, ref bcBackWall, ref bcNull, ref bcLeftWall, ref bcNull);
        BMF.RotateByRotationType(b.RotationType, ref bcFrontWindow, ref bcNull, ref bcRightWindow, ref bcNull, ref bcBackWindow, ref bcNull, ref bcLeftWindow, ref bcNull);

        // WALL and DOOR pass all eight neighbour references, while WIN passes only the right and
        // left walls and windows. Any other WALL_TYPE leaves b unchanged.
        if (wallType == BMF.WALL_TYPE.WALL)
        {
            BMF.CheckWallVisibility(ref b, bcFrontWall, bcRightWall, bcBackWall, bcLeftWall, bcFrontWindow, bcRightWindow, bcBackWindow, bcLeftWindow);
        }
        else if (wallType == BMF.WALL_TYPE.WIN)
        {
            BMF.CheckWindowVisibility(ref b, bcRightWall, bcLeftWall, bcRightWindow, bcLeftWindow);
        }
        if (wallType == BMF.WALL_TYPE.DOOR)
        {
            BMF.CheckDoorFrameVisibility(ref b, bcFrontWall, bcRightWall, bcBackWall, bcLeftWall, bcFrontWindow, bcRightWindow, bcBackWindow, bcLeftWindow);
        }
    }

    /// <summary>
    /// REPLACE counterpart of RecalculateDestroyBlockInfosSingle, using the same sorting and
    /// visibility steps. It differs in three ways: it prefers a door frame on the block above, it
    /// adds replaceability and IsBuildComponentReplaceItem to every validity test, and it leaves
    /// fence and battlement infos as they were.
    /// </summary>
    public void RecalculateReplaceInfosSingle()
    {
        this.TerrainBlocksVisualizeDict.Clear();

        this.BuildConstructionInfosRoof.Clear();
        this.BuildConstructionInfosFloor.Clear();
        this.BuildWallInfosWall.Clear();
        this.BuildWallInfosWindowFrame.Clear();
        this.BuildWallInfosDoorFrame.Clear();
        this.BuildConstructionInnnerInfos.Clear();

        this.terrainBlocksCheck.Clear();
        BuildComponetsFound.Clear();

        foreach (TerrainBlock tb in this.TerrainBlockArea)
        {
            TerrainBlock nTb = tb;

            BuildComponentBase bc = MainManager.TerrainBlockInfoDataBase.GetEntryAsType<BuildComponentBase>(nTb);

            TerrainBlock topTB = nTb.TerrainBlockTopBlock();
            BuildComponentBase bcTop = MainManager.TerrainBlockInfoDataBase.GetEntryAsType<BuildComponentBase>(topTB);

            // A door frame standing on the block above takes the place of whatever is on this
            // block, and the block above becomes the recorded block. For example, selecting block
            // B whose top block holds a door frame picks that frame and records B's top block.
            if (bcTop as BuildComponentDoorFrame || bcTop as BuildComponentPreDoorFrame)
            {
                nTb = topTB;
                bc = bcTop;
            }

            if (bc == null)
            {
                this.terrainBlocksCheck.Add(nTb);
                this.TerrainBlocksVisualizeDict.Add(nTb, new TerrainBlockVisualize() { TerrainBlock = nTb, IsValid = false, Color = UnityEngine.Color.white });
            }
            else
            {
                if (BuildComponetsFound.Contains(bc))
                {
                    continue;
                }

                BuildComponetsFound.Add(bc);

                TerrainJobBase tjb = TerrainJobManager.CheckIfTerrainJobBuildComponentAlreadyExists(bc);
                TerrainJobBase tjbd = TerrainJobManager.CheckIfTerrainJobReplaceBuildComponentAlreadyExists(bc);
                // Same truth table as destroy, with tjbd now the existing replace job. With
                // IS_X_PRESSED off, a pick needs no job at all; with it on, a pick needs a replace
                // job to remove.
                bool isReplaceValidJob = ((tjb == null) && !MainInputManager.IS_X_PRESSED) || ((tjbd != null) && MainInputManager.IS_X_PRESSED);

                // Checks the component against BuildWallManager's current two materials and
                // colours. When the check fails and IS_X_PRESSED is off, the pick is invalid. With
                // IS_X_PRESSED on, removing a replace job does not depend on this check.
                bool isReplacable = TerrainJobManager.IsBuildComponentReplaceAllowed(bc, BuildWallManager.CurrentReplaceMat0, BuildWallManager.CurrentReplaceColor0, BuildWallManager.CurrentReplaceMat1, BuildWallManager.CurrentReplaceColor1);
                if (!isReplacable && !MainInputManager.IS_X_PRESSED)
                {
                    isReplaceValidJob = false;
                }

                if (bc as BuildComponentRoof)
                {
                    BuildConstructionInfoSingle bi = ((BuildComponentRoof)bc).BuildConstructionInfoSingle;
                    bi.IsBuildingValid = (AIPlayerManager.IsBuildComponentReplaceyAllowed(bc.NTIdentity.OwnerID, this.OwnerID) && TerrainJobManager.IsBuildComponentReplaceItem(bc) && isReplaceValidJob);
                    this.BuildConstructionInfosRoof.Add(bi);
                }
                else if (bc as BuildComponentPreRoof)
                {
                    BuildConstructionInfoSingle bi = ((BuildComponentPreRoof)bc).BuildConstructionInfoSingle;
                    bi.IsBuildingValid = (AIPlayerManager.IsBuildComponentReplaceyAllowed(bc.NTIdentity.OwnerID, this.OwnerID) && TerrainJobManager.IsBuildComponentReplaceItem(bc) && isReplaceValidJob);
                    this.BuildConstructionInfosRoof.Add(bi);
                }
                else if (bc as BuildComponentFoundation)
                {
                    BuildConstructionInfoSingle bi = ((BuildComponentFoundation)bc).BuildConstructionInfoSingle;
                    bi.IsBuildingValid = (AIPlayerManager.IsBuildComponentReplaceyAllowed(bc.NTIdentity.OwnerID, this.OwnerID) && TerrainJobManager.IsBuildComponentReplaceItem(bc) && isReplaceValidJob);
                    this.BuildConstructionInfosFloor.Add(bi);
                }
                else if (bc as BuildComponentPreFoundation)
                {
                    BuildConstructionInfoSingle bi = ((BuildComponentPreFoundation)bc).BuildConstructionInfoSingle;
                    bi.IsBuildingValid = (AIPlayerManager.IsBuildComponentReplaceyAllowed(bc.NTIdentity.OwnerID, this.OwnerID) && TerrainJobManager.IsBuildComponentReplaceItem(bc) && isReplaceValidJob);
                    this.BuildConstructionInfosFloor.Add(bi);
                }
                else if (bc as BuildComponentWall)
                {
                    BuildWallInfoSingle bw = ((BuildComponentWall)bc).BuildWallInfoSingle;
                    bw.IsBuildingValid = (AIPlayerManager.IsBuildComponentReplaceyAllowed(bc.NTIdentity.OwnerID, this.OwnerID) && TerrainJobManager.IsBuildComponentReplaceItem(bc) && isReplaceValidJob);
                    this.BuildWallInfosWall.Add(bw.TerrainBlock, bw);
                }
                else if (bc as BuildComponentPreWall)
                {
                    BuildWallInfoSingle bw = ((BuildComponentPreWall)bc).BuildWallInfoSingle;
                    bw.IsBuildingValid = (AIPlayerManager.IsBuildComponentReplaceyAllowed(bc.NTIdentity.OwnerID, this.OwnerID) && TerrainJobManager.IsBuildComponentReplaceItem(bc) && isReplaceValidJob);
                    this.BuildWallInfosWall.Add(bw.TerrainBlock, bw);
                }
                else if (bc as BuildComponentPreWindowFrame)
                {
                    BuildWallInfoSingle bw = ((BuildComponentPreWindowFrame)bc).BuildWallInfoSingle;
                    bw.IsBuildingValid = (AIPlayerManager.IsBuildComponentReplaceyAllowed(bc.NTIdentity.OwnerID, this.OwnerID) && TerrainJobManager.IsBuildComponentReplaceItem(bc) && isReplaceValidJob);
                    this.BuildWallInfosWindowFrame.Add(bw.TerrainBlock, bw);
                }
                else if (bc as BuildComponentWindowFrame)
                {
                    BuildWallInfoSingle bw = ((BuildComponentWindowFrame)bc).BuildWallInfoSingle;
                    bw.IsBuildingValid = (AIPlayerManager.IsBuildComponentReplaceyAllowed(bc.NTIdentity.OwnerID, this.OwnerID) && TerrainJobManager.IsBuildComponentReplaceItem(bc) && isReplaceValidJob);
                    this.BuildWallInfosWindowFrame.Add(bw.TerrainBlock, bw);
                }
                else if (bc as BuildComponentDoorFrame)
                {
                    BuildWallInfoSingle bw = ((BuildComponentDoorFrame)bc).BuildWallInfoSingle;
                    bw.IsBuildingValid = (AIPlayerManager.IsBuildComponentReplaceyAllowed(bc.NTIdentity.OwnerID, this.OwnerID) && TerrainJobManager.IsBuildComponentReplaceItem(bc) && isReplaceValidJob);
                    this.BuildWallInfosDoorFrame.Add(bw.TerrainBlock, bw);
                }
                else if (bc as BuildComponentPreDoorFrame)
                {
                    BuildWallInfoSingle bw = ((BuildComponentPreDoorFrame)bc).BuildWallInfoSingle;
                    bw.IsBuildingValid = (AIPlayerManager.IsBuildComponentReplaceyAllowed(bc.NTIdentity.OwnerID, this.OwnerID) && TerrainJobManager.IsBuildComponentReplaceItem(bc) && isReplaceValidJob);
                    this.BuildWallInfosDoorFrame.Add(bw.TerrainBlock, bw);
                }
                else if (bc as BuildComponentDoor)
                {
                    BuildConstructionInnerInfoSingle bw = BuildConstructionInnerInfoSingle.CreateInfo(BuildConstructionInnerInfoSingle.TYPE.DOOR, bc.TerrainBlock, bc.RotationType);
                    bw.IsBuildingValid = (AIPlayerManager.IsBuildComponentReplaceyAllowed(bc.NTIdentity.OwnerID, this.OwnerID) && TerrainJobManager.IsBuildComponentReplaceItem(bc) && isReplaceValidJob);
                    this.BuildConstructionInnnerInfos.Add(bw);
                }
                else if (bc as BuildComponentPreDoor)
                {
                    BuildConstructionInnerInfoSingle bw = BuildConstructionInnerInfoSingle.CreateInfo(BuildConstructionInnerInfoSingle.TYPE.DOOR, bc.TerrainBlock, bc.RotationType);
                    bw.IsBuildingValid = (AIPlayerManager.IsBuildComponentReplaceyAllowed(bc.NTIdentity.OwnerID, this.OwnerID) && TerrainJobManager.IsBuildComponentReplaceItem(bc) && isReplaceValidJob);
                    this.BuildConstructionInnnerInfos.Add(bw);
                }
                else if (bc as BuildComponentWindow)
                {
                    BuildConstructionInnerInfoSingle bw = BuildConstructionInnerInfoSingle.CreateInfo(BuildConstructionInnerInfoSingle.TYPE.WINDOW, bc.TerrainBlock, bc.RotationType);
                    bw.IsBuildingValid = (AIPlayerManager.IsBuildComponentReplaceyAllowed(bc.NTIdentity.OwnerID, this.OwnerID) && TerrainJobManager.IsBuildComponentReplaceItem(bc) && isReplaceValidJob);
                    this.BuildConstructionInnnerInfos.Add(bw);
                }
                else if (bc as BuildComponentPreWindow)
                {
                    BuildConstructionInnerInfoSingle bw = BuildConstructionInnerInfoSingle.CreateInfo(BuildConstructionInnerInfoSingle.TYPE.WINDOW, bc.TerrainBlock, bc.RotationType);
                    bw.IsBuildingValid = (AIPlayerManager.IsBuildComponentReplaceyAllowed(bc.NTIdentity.OwnerID, this.OwnerID) && TerrainJobManager.IsBuildComponentReplaceItem(bc) && isReplaceValidJob);
                    this.BuildConstructionInnnerInfos.Add(bw);
                }
                else
                {
                    // Fallback blocks are valid when replacing is allowed for the owner, the
                    // component is a replace item, and no job of any kind exists. Neither
                    // replaceability against the current materials nor IS_X_PRESSED enters this
                    // test.
                    foreach (TerrainBlock tbd in bc.TerrainBlockBuildResultInfo.TerrainBlocksAffected)
                    {
                        this.terrainBlocksCheck.Add(tbd);
                        this.TerrainBlocksVisualizeDict.Add(tbd, new TerrainBlockVisualize() { TerrainBlock = tbd, IsValid = (AIPlayerManager.IsBuildComponentReplaceyAllowed(bc.NTIdentity.OwnerID, this.OwnerID) && TerrainJobManager.IsBuildComponentReplaceItem(bc) && tjb == null), Color = UnityEngine.Color.white });
                    }
                }
            }
        }

        // The dictionary is filled first and visibility is recalculated second, as in the destroy
        // pass.
        foreach (TerrainBlock tb in this.terrainBlocksCheck)
        {
            TerrainBlockVisualize tbv = this.TerrainBlocksVisualizeDict[tb];
            MainManager.TerrainManager.TerrainBlockVisManager.RecalculateVisibility(ref tbv, this.TerrainBlocksVisualizeDict);
            this.TerrainBlocksVisualizeDict[tb] = tbv;
        }


        // Wall, window-frame and door-frame infos are rechecked with the same
        // gather-then-write-back pattern as the destroy pass.
        this.bsCheck.Clear();
        foreach (KeyValuePair<TerrainBlock, BuildWallInfoSingle> b in this.BuildWallInfosWall)
        {
            BuildWallInfoSingle buildWallInfoSingle = b.Value;
            RecheckVisibilityWall(ref buildWallInfoSingle, BMF.WALL_TYPE.WALL);
            this.bsCheck.Add(buildWallInfoSingle);
        }
        for (int i = 0; i < this.bsCheck.Count; i++)
        {
            this.BuildWallInfosWall[this.bsCheck[i].TerrainBlock] = this.bsCheck[i];
        }
        this.bsCheck.Clear();
        foreach (KeyValuePair<TerrainBlock, BuildWallInfoSingle> b in this.BuildWallInfosWindowFrame)
        {
            BuildWallInfoSingle buildWallInfoSingle = b.Value;
            RecheckVisibilityWall(ref buildWallInfoSingle, BMF.WALL_TYPE.WALL);
            this.bsCheck.Add(buildWallInfoSingle);
        }
        for (int i = 0; i < this.bsCheck.Count; i++)
        {
            this.BuildWallInfosWindowFrame[this.bsCheck[i].TerrainBlock] = this.bsCheck[i];
        }

        this.bsCheck.Clear();
        foreach (KeyValuePair<TerrainBlock, BuildWallInfoSingle> b in this.BuildWallInfosDoorFrame)
        {
            BuildWallInfoSingle buildWallInfoSingle = b.Value;
            RecheckVisibilityWall(ref buildWallInfoSingle, BMF.WALL_TYPE.WALL);
            this.bsCheck.Add(buildWallInfoSingle);
        }
        for (int i = 0; i < this.bsCheck.Count; i++)
        {
            this.BuildWallInfosDoorFrame[this.bsCheck[i].TerrainBlock] = this.bsCheck[i];
        }
    }

    /// <summary>
    /// Asks TerrainMeshCreator to rebuild the preview meshes for the current Type and Mode, passing
    /// this object. BLOCK rebuilds the generic block mesh and the seven category meshes, including
    /// battlements. POWERCABLE rebuilds only the cable mesh, and REPLACE rebuilds the same set as
    /// BLOCK without battlements.
    /// </summary>
    public void CreateMesh()
    {
        if (this.Type == TYPE.DESTROY)
        {
            if (this.Mode == MODE.BLOCK)
            {
                TerrainMeshCreator.CreateDestroyBuildComponentsMesh(this);

                TerrainMeshCreator.CreateDestroyBuildComponentsRoofMesh(this);
                TerrainMeshCreator.CreateDestroyBuildComponentsFloorMesh(this);
                TerrainMeshCreator.CreateDestroyBuildComponentsWallMesh(this);
                TerrainMeshCreator.CreateDestroyBuildComponentsWindowFrameMesh(this);
                TerrainMeshCreator.CreateDestroyBuildComponentsDoorFrameMesh(this);
                TerrainMeshCreator.CreateDestroyBuildConstructionInnerMesh(this);
                TerrainMeshCreator.CreateDestroyBuildComponentsBattlementMesh(this);
            }
            else if (this.Mode == MODE.POWERCABLE)
            {
                TerrainMeshCreator.CreateDestroyPowerCablesMesh(this);
            }
        }
        else if (Type == TYPE.REPLACE)
        {

            TerrainMeshCreator.CreateDestroyBuildComponentsMesh(this);

            TerrainMeshCreator.CreateDestroyBuildComponentsRoofMesh(this);
            TerrainMeshCreator.CreateDestroyBuildComponentsFloorMesh(this);
            TerrainMeshCreator.CreateDestroyBuildComponentsWallMesh(this);
            TerrainMeshCreator.CreateDestroyBuildComponentsWindowFrameMesh(this);
            TerrainMeshCreator.CreateDestroyBuildComponentsDoorFrameMesh(this);
            TerrainMeshCreator.CreateDestroyBuildConstructionInnerMesh(this);
        }
    }

    /// <summary>
    /// Resets the selection and every preview collection, then rebuilds all nine preview meshes
    /// from the emptied data. This includes the cable and battlement meshes that CreateMesh skips
    /// in some modes.
    /// </summary>
    public void Clear()
    {
        this.Area = new Vector3Int(1, 0, 1);
        this.TerrainBlockArea.Clear();
        this.TerrainBlocksVisualizeDict.Clear();

        this.BuildPowerCableInfosSingle.Clear();

        this.BuildConstructionInfosRoof.Clear();
        this.BuildConstructionInfosFloor.Clear();
        this.BuildWallInfosWall.Clear();
        this.BuildWallInfosWindowFrame.Clear();
        this.BuildWallInfosDoorFrame.Clear();
        this.BuildConstructionInnnerInfos.Clear();
        this.BuildFenceInfos.Clear();
        this.BuildBattlementInfos.Clear();

        TerrainMeshCreator.CreateDestroyBuildComponentsMesh(this);

        TerrainMeshCreator.CreateDestroyPowerCablesMesh(this);
        TerrainMeshCreator.CreateDestroyBuildComponentsRoofMesh(this);
        TerrainMeshCreator.CreateDestroyBuildComponentsFloorMesh(this);
        TerrainMeshCreator.CreateDestroyBuildComponentsWallMesh(this);
        TerrainMeshCreator.CreateDestroyBuildComponentsWindowFrameMesh(this);
        TerrainMeshCreator.CreateDestroyBuildComponentsDoorFrameMesh(this);
        TerrainMeshCreator.CreateDestroyBuildConstructionInnerMesh(this);
        TerrainMeshCreator.CreateDestroyBuildComponentsBattlementMesh(this);

    }

    /// <summary>
    /// Shows or hides every preview filter's GameObject, fence filters included. Init must have run
    /// first, because each field is dereferenced.
    /// </summary>
    public void SetVisible(bool isVisisble)
    {
        this.MeshFilterDestroyBuildComponentsValid.gameObject.SetActive(isVisisble);
        this.MeshFilterDestroyBuildComponentsInvalid.gameObject.SetActive(isVisisble);

        this.MeshFilterDestroyPowerCablesValid.gameObject.SetActive(isVisisble);
        this.MeshFilterDestroyPowerCablesInvalid.gameObject.SetActive(isVisisble);

        this.MeshFilterDestroyRoofRoofValid.gameObject.SetActive(isVisisble);
        this.MeshFilterDestroyRoofRoofInvalid.gameObject.SetActive(isVisisble);
        this.MeshFilterDestroyRoofBaseValid.gameObject.SetActive(isVisisble);
        this.MeshFilterDestroyRoofBaseInvalid.gameObject.SetActive(isVisisble);

        this.MeshFilterDestroyFloorValid.gameObject.SetActive(isVisisble);
        this.MeshFilterDestroyFloorInvalid.gameObject.SetActive(isVisisble);

        this.MeshFilterDestroyWallValid.gameObject.SetActive(isVisisble);
        this.MeshFilterDestroyWallInvalid.gameObject.SetActive(isVisisble);

        this.MeshFilterDestroyWindowFrameValid.gameObject.SetActive(isVisisble);
        this.MeshFilterDestroyWindowFrameInvalid.gameObject.SetActive(isVisisble);

        this.MeshFilterDestroyDoorFrameValid.gameObject.SetActive(isVisisble);
        this.MeshFilterDestroyDoorFrameInvalid.gameObject.SetActive(isVisisble);

        this.MeshFilterDestroyConstructionInnerValid.gameObject.SetActive(isVisisble);
        this.MeshFilterDestroyConstructionInnerInvalid.gameObject.SetActive(isVisisble);

        this.MeshFilterDestroyFenceValid.gameObject.SetActive(isVisisble);
        this.MeshFilterDestroyFenceInvalid.gameObject.SetActive(isVisisble);

        this.MeshFilterDestroyBattlementValid.gameObject.SetActive(isVisisble);
        this.MeshFilterDestroyBattlementInvalid.gameObject.SetActive(isVisisble);
    }

    /// <summary>
    /// True whenever the last recalculation found at least one component, regardless of their
    /// IsBuildingValid flags. Cable placeholders and empty blocks never count.
    /// </summary>
    public bool IsAnyValid()
    {
        if (this.BuildComponetsFound.Count != 0)
        {
            return true;
        }
        return false;
    }
}
