/*
 * Works out connector shapes for power cables and battlements while building, from the neighbours
 * around each piece. For a cable, it looks up preview, placed and build-mode neighbours on each
 * side and merges them into one block per side, preferring preview over placed over build-mode. It
 * then recalculates and closes the cable's connectors and queues "fake" copies of the neighbouring
 * cables in a caller-supplied list, with their connectors reshaped toward the new cable. For
 * battlements, string keys made from a block index plus a rotation name identify pieces on a
 * block. Those keys drive both the batch pass over a whole set and the single-piece pass, which
 * checks six candidate neighbours with a fixed priority per side.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public static partial class BMF
{
    /// <summary>
    /// Recomputes one build-mode cable's connectors and appends fakes for its neighbours to bFakes;
    /// the cable info is updated through ref. There are three neighbour sources per side: preview
    /// cables, placed cables and the build-mode dictionary. They are merged so a preview outranks a
    /// placed cable, which outranks a build-mode entry, and any side taken from a preview or placed
    /// cable is then closed. The wall-slot check comes last, so an IsWallSlotConnector set there is
    /// read by the connector recalculation only on a later call with this info.
    /// </summary>
    private static void RecaluclateBuildPowerCableInfoSingleBuildMode(
        ref BuildPowerCableInfoSingle buildPowerCableInfoSingle,
        List<BuildPowerCableInfoSingle> bFakes)
    {
        // Preview-cable neighbours for the four horizontal sides, filled in the order bCPre,
        // bBPre, bDPre, bU; bU is paired with the placed bLl and the L connector further down.
        BuildComponentPrePowerCable bCPre = null;
        BuildComponentPrePowerCable bBPre = null;
        BuildComponentPrePowerCable bDPre = null;
        BuildComponentPrePowerCable bU = null;

        // Vertical preview neighbours from the wall-up lookup; the first out slot (bDDummy) later
        // feeds bUTb and the second (bUDummy) feeds bDTbDummy.
        BuildComponentPrePowerCable bUDummy = null;
        BuildComponentPrePowerCable bDDummy = null;

        GetRightBuildComponentsPrePowerCableInDirection(
            buildPowerCableInfoSingle.TerrainBlock,
            buildPowerCableInfoSingle.DirectionType,
            ref bCPre,
            ref bBPre,
            ref bDPre,
            ref bU);

        // Uses the preview manager's per-block accessor as the lookup, so only preview cables are
        // found here; the flag tells the lookup whether this cable is a WALLUP type.
        GetRightTerrainBlockPowerCableDataInDirectionWallUp<BuildComponentPrePowerCable>(
            MainManager.BuildingManager.BuildPreManager.GetBuildComponentPrePowerCableAtTerrainBlock,
            buildPowerCableInfoSingle.TerrainBlock,
            buildPowerCableInfoSingle.Type == BuildComponentPowerCable.TYPE.WALLUP,
            ref bDDummy,
            ref bUDummy);

        // Placed-cable neighbours for the same four sides, in the same slot order as the preview
        // ones above.
        BuildComponentPowerCable bC = null;
        BuildComponentPowerCable bB = null;
        BuildComponentPowerCable bD = null;
        BuildComponentPowerCable bLl = null;

        // Placed vertical neighbours; bDd (first out slot) pairs with bDDummy and bUu (second)
        // pairs with bUDummy when the blocks are merged.
        BuildComponentPowerCable bUu = null;
        BuildComponentPowerCable bDd = null;

        GetRightBuildComponentsPowerCableInDirection(
            buildPowerCableInfoSingle.TerrainBlock,
            buildPowerCableInfoSingle.DirectionType,
            ref bC,
            ref bB,
            ref bD,
            ref bLl);

        GetRightBuildComponentsPowerCableInDirectionWallUp(
            buildPowerCableInfoSingle.TerrainBlock,
            buildPowerCableInfoSingle.Type == BuildComponentPowerCable.TYPE.WALLUP,
            ref bDd,
            ref bUu);

        // Blocks of cables in the current build-mode set on each side; they are the
        // lowest-priority fallback in the merge below.
        TerrainBlock bCTb = null;
        TerrainBlock bBTb = null;
        TerrainBlock bDTb = null;
        TerrainBlock bLTb = null;

        TerrainBlock bUTb = null;
        TerrainBlock bDTbDummy = null;

        // Fills the four blocks from dictBuildPowerCableInfoSingle via Thing, so a side is set
        // only when the build-mode set holds a cable there.
        GetRightBuildModeThing(
            buildPowerCableInfoSingle.TerrainBlock,
            buildPowerCableInfoSingle.DirectionType,
            ref bCTb,
            ref bBTb,
            ref bDTb,
            ref bLTb);


        bCTb = bCPre == null ?
            bC == null ?
            bCTb :
            bC.TerrainBlock :
            bCPre.TerrainBlock;
        bBTb = bBPre == null ?
            bB == null ?
            bBTb :
            bB.TerrainBlock :
            bBPre.TerrainBlock;
        bDTb = bDPre == null ?
            bD == null ?
            bDTb :
            bD.TerrainBlock :
            bDPre.TerrainBlock;
        bLTb = bU == null ?
            bLl == null ?
            bLTb :
            bLl.TerrainBlock :
            bU.TerrainBlock;

        // The vertical merge follows the same priority; a null result means no cable on that
        // vertical side.
        bUTb = bDDummy == null ?
            bDd == null ?
            bUTb :
            bDd.TerrainBlock :
            bDDummy.TerrainBlock;
        bDTbDummy = bUDummy == null ?
            bUu == null ?
            bDTbDummy :
            bUu.TerrainBlock :
            bUDummy.TerrainBlock;

        // The 7th argument is also true for a cable already flagged as a wall-slot connector, even
        // with nothing on that vertical side. The last argument is always false here, while
        // CreateBFake passes true as the 6th.
        RecaclulateBuildPowerCableInfoSingleConnectors(
            ref buildPowerCableInfoSingle,
            bCTb,
            bBTb,
            bDTb,
            bLTb,
            bUTb != null || buildPowerCableInfoSingle.IsWallSlotConnector,
            bDTbDummy != null,
            buildPowerCableInfoSingle.Type == BuildComponentPowerCable.TYPE.WALLUP,
            false);

        // Because the merge puts a preview or placed cable's block into bCTb whenever one exists,
        // this closes F whenever either neighbour is present. Only sides filled purely from the
        // build-mode set keep the shape computed above. The same holds for R, B and L below.
        if (bC != null && bCTb == bC.TerrainBlock || bCPre != null && bCTb == bCPre.TerrainBlock)
        {
            SetPCConnectorTypeClosed(ref buildPowerCableInfoSingle.PowerCableConnectorInfo.ConnectorTypeF);
        }
        if (bB != null && bBTb == bB.TerrainBlock || bBPre != null && bBTb == bBPre.TerrainBlock)
        {
            SetPCConnectorTypeClosed(ref buildPowerCableInfoSingle.PowerCableConnectorInfo.ConnectorTypeR);
        }
        if (bD != null && bDTb == bD.TerrainBlock || bDPre != null && bDTb == bDPre.TerrainBlock)
        {
            SetPCConnectorTypeClosed(ref buildPowerCableInfoSingle.PowerCableConnectorInfo.ConnectorTypeB);
        }
        if (bLl != null && bLTb == bLl.TerrainBlock || bU != null && bLTb == bU.TerrainBlock)
        {
            SetPCConnectorTypeClosed(ref buildPowerCableInfoSingle.PowerCableConnectorInfo.ConnectorTypeL);
        }

        // This check compares bUTb against the placed down neighbour, the same way as the preview
        // case.
        if (bDd != null && bUTb == bDd.TerrainBlock || bDDummy != null && bUTb == bDDummy.TerrainBlock)
        {
            SetPCConnectorTypeClosed(ref buildPowerCableInfoSingle.PowerCableConnectorInfo.ConnectorTypeU);
        }
        // This check compares bDTbDummy against the placed up neighbour, the same way as the
        // preview case.
        if (bUu != null && bDTbDummy == bUu.TerrainBlock || bUDummy != null && bDTbDummy == bUDummy.TerrainBlock)
        {
            SetPCConnectorTypeClosed(ref buildPowerCableInfoSingle.PowerCableConnectorInfo.ConnectorTypeD);
        }

        // Queues one fake per preview or placed horizontal neighbour. If a side has both a preview
        // and a placed cable, both get a fake. Each fake takes this cable's IsBuildingValid, not
        // its own.
        if (bCPre != null)
        {
            CreateBFake(bFakes, bCPre.BuildPowerCableInfoSingle, buildPowerCableInfoSingle.TerrainBlock, buildPowerCableInfoSingle.IsBuildingValid);
        }
        if (bBPre != null)
        {
            CreateBFake(bFakes, bBPre.BuildPowerCableInfoSingle, buildPowerCableInfoSingle.TerrainBlock, buildPowerCableInfoSingle.IsBuildingValid);
        }
        if (bDPre != null)
        {
            CreateBFake(bFakes, bDPre.BuildPowerCableInfoSingle, buildPowerCableInfoSingle.TerrainBlock, buildPowerCableInfoSingle.IsBuildingValid);
        }
        if (bU != null)
        {
            CreateBFake(bFakes, bU.BuildPowerCableInfoSingle, buildPowerCableInfoSingle.TerrainBlock, buildPowerCableInfoSingle.IsBuildingValid);
        }

        if (bC != null)
        {
            CreateBFake(bFakes, bC.BuildPowerCableInfoSingle, buildPowerCableInfoSingle.TerrainBlock, buildPowerCableInfoSingle.IsBuildingValid);
        }
        if (bB != null)
        {
            CreateBFake(bFakes, bB.BuildPowerCableInfoSingle, buildPowerCableInfoSingle.TerrainBlock, buildPowerCableInfoSingle.IsBuildingValid);
        }
        if (bD != null)
        {
            CreateBFake(bFakes, bD.BuildPowerCableInfoSingle, buildPowerCableInfoSingle.TerrainBlock, buildPowerCableInfoSingle.IsBuildingValid);
        }
        if (bLl != null)
        {
            CreateBFake(bFakes, bLl.BuildPowerCableInfoSingle, buildPowerCableInfoSingle.TerrainBlock, buildPowerCableInfoSingle.IsBuildingValid);
        }

        // Wall-up cables get fixed closed end caps, overriding whatever the closing steps set for
        // U and D.
        if (buildPowerCableInfoSingle.Type == BuildComponentPowerCable.TYPE.WALLUP)
        {
            buildPowerCableInfoSingle.PowerCableConnectorInfo.ConnectorTypeU = BuildComponentPowerCable.PC_CONNECTOR_TYPE.WALLUP_UP_CLOSED;
            buildPowerCableInfoSingle.PowerCableConnectorInfo.ConnectorTypeD = BuildComponentPowerCable.PC_CONNECTOR_TYPE.WALLUP_DOWN_CLOSED;

            // just for wallup bottom and top
            if (bUTb != null)
            {
                BuildPowerCableInfoSingle buU = CreateBFake(bUTb, BuildingManager.DIRECTION_TYPE.TOP, buildPowerCableInfoSingle.OffSet, buildPowerCableInfoSingle.IsBuildingValid);
                buU.PowerCableConnectorInfo.ConnectorTypeD = BuildComponentPowerCable.PC_CONNECTOR_TYPE.STRAIGHT_WALLDOWN_CLOSED;
                bFakes.Add(buU);
            }
            if (bDTbDummy != null)
            {
                BuildPowerCableInfoSingle buD = CreateBFake(bDTbDummy, BuildingManager.DIRECTION_TYPE.TOP, buildPowerCableInfoSingle.OffSet, buildPowerCableInfoSingle.IsBuildingValid);
                buD.PowerCableConnectorInfo.ConnectorTypeU = BuildComponentPowerCable.PC_CONNECTOR_TYPE.STRAIGHT_WALLUP_CLOSED;
                bFakes.Add(buD);
            }
        }

        // A cable on a TOP face becomes a wall-slot connector when a placed or preview wall-slot
        // component sits two blocks above its block. This flag is never cleared in this method.
        if (buildPowerCableInfoSingle.DirectionType == BuildingManager.DIRECTION_TYPE.TOP)
        {
            BuildComponentWallSlotComponent bComponent = MainManager.
                TerrainBlockInfoDataBase.GetEntryAsType<BuildComponentWallSlotComponent>(TF.TerrainBlockTopBlock(TF.TerrainBlockTopBlock(buildPowerCableInfoSingle.TerrainBlock)));
            BuildComponentPreWallSlotComponent bComponentPre = MainManager.TerrainBlockInfoDataBase.GetEntryAsType<BuildComponentPreWallSlotComponent>(TF.TerrainBlockTopBlock(TF.TerrainBlockTopBlock(buildPowerCableInfoSingle.TerrainBlock)));

            if (bComponent != null || bComponentPre != null)
            {
                buildPowerCableInfoSingle.IsWallSlotConnector = true;
                buildPowerCableInfoSingle.PowerCableConnectorInfo.ConnectorTypeU = BuildComponentPowerCable.PC_CONNECTOR_TYPE.WALL_SLOT;
            }
        }
    }

    /// <summary>
    /// Builds a fake from a neighbour's info: it works on a local, reshapes it toward terrainBlock,
    /// stamps the given validity and appends it to bFakes.
    /// </summary>
    private static void CreateBFake(List<BuildPowerCableInfoSingle> bFakes, BuildPowerCableInfoSingle buildPowerCableInfoSingle, TerrainBlock terrainBlock, bool buildValid)
    {
        BuildPowerCableInfoSingle biF = buildPowerCableInfoSingle;
        CreateBFake(ref biF, terrainBlock);
        biF.IsBuildingValid = buildValid;
        bFakes.Add(biF);
    }

    /// <summary>
    /// Reshapes a neighbour cable so only the side that points back at terrainBlock is connected.
    /// Its other sides are passed as null, and its top connector and mid type are cleared.
    /// </summary>
    private static void CreateBFake(ref BuildPowerCableInfoSingle buildPowerCableInfoSingle, TerrainBlock terrainBlock)
    {
        TerrainBlock tbC = null;
        TerrainBlock tbB = null;
        TerrainBlock tbD = null;
        TerrainBlock tbL = null;

        // Looks up the neighbour's own build-mode neighbours; a side matches only if that lookup
        // returned exactly terrainBlock.
        GetRightBuildModeThing(
            buildPowerCableInfoSingle.TerrainBlock,
            buildPowerCableInfoSingle.DirectionType,
            ref tbC,
            ref tbB,
            ref tbD,
            ref tbL);

        // Example: if the neighbour's second lookup slot (tbB) equals terrainBlock, only that slot
        // is passed and the other three are null. The remaining flags are fixed at true, false,
        // false, false.
        RecaclulateBuildPowerCableInfoSingleConnectors(
            ref buildPowerCableInfoSingle,
            tbC == terrainBlock ? terrainBlock : null,
            tbB == terrainBlock ? terrainBlock : null,
            tbD == terrainBlock ? terrainBlock : null,
            tbL == terrainBlock ? terrainBlock : null,
            true,
            false,
            false,
            false);

        // Set after the recalculation so these NULL values win over anything the recalculation
        // chose.
        buildPowerCableInfoSingle.PowerCableConnectorInfo.ConnectorTypeU = BuildComponentPowerCable.PC_CONNECTOR_TYPE.NULL;
        buildPowerCableInfoSingle.PowerCableConnectorInfo.MidType = BuildComponentPowerCable.PC_MID_TYPE.NULL;
    }

    /// <summary>
    /// Creates a blank cable info at a block with a new PowerCableConnectorInfo; callers then set
    /// the one connector they need.
    /// </summary>
    private static BuildPowerCableInfoSingle CreateBFake(TerrainBlock terrainBlock, BuildingManager.DIRECTION_TYPE directionType, Vector3 offset, bool isBuildValid)
    {
        return new BuildPowerCableInfoSingle()
        {
            TerrainBlock = terrainBlock,
            OffSet = offset,
            DirectionType = directionType,
            IsBuildingValid = isBuildValid,
            PowerCableConnectorInfo = new PowerCableConnectorInfo()
        };
    }


    /// <summary>
    /// Resolves the four horizontal neighbours from the build-mode dictionary by handing Thing to
    /// the generic directional lookup; each out block stays null where no entry exists.
    /// </summary>
    public static void GetRightBuildModeThing(
        TerrainBlock terrainBlock,
        BuildingManager.DIRECTION_TYPE directionType,
        ref TerrainBlock tZP,
        ref TerrainBlock tXP,
        ref TerrainBlock tZM,
        ref TerrainBlock tXM)
    {
        GetRightTerrainBlockPowerCableDataInDirection<TerrainBlock>(
            Thing,
            terrainBlock,
            directionType,
            ref tZP,
            ref tXP,
            ref tZM,
            ref tXM);
    }

    /// <summary>
    /// Returns the block of the build-mode cable stored under this block and direction, or null
    /// when the block is null or no entry exists.
    /// </summary>
    static TerrainBlock Thing(TerrainBlock terrainBlock, BuildingManager.DIRECTION_TYPE directionType)
    {
        string s = GetPCKey(terrainBlock, directionType);
        if (s != null && dictBuildPowerCableInfoSingle.ContainsKey(s))
            return dictBuildPowerCableInfoSingle[s].TerrainBlock;

        return null;
    }

    /// <summary>
    /// Keys join the block index text with the direction name, so the same block with two
    /// directions yields two keys. Example: index (1, 2, 3) with TOP gives "(1, 2, 3)TOP".
    /// </summary>
    public static string GetPCKey(TerrainBlock terrainBlock, BuildingManager.DIRECTION_TYPE directionType)
    {
        if (terrainBlock == null)
            return null;

        return terrainBlock.TerrainBlockIndex + directionType.ToString();
    }

    /// <summary>
    /// Sets both side connectors of every battlement in one batch, using only membership in that
    /// batch. battlementCheckKeys is a shared static collection that is cleared and refilled on
    /// each call, so a neighbour outside bBIT never counts here.
    /// </summary>
    public static void RecalculateBuildBattlementMeshes(BuildBattlementInfoTotal bBIT)
    {
        battlementCheckKeys.Clear();
        foreach (var b in bBIT.BuildBattlementInfosSingle)
            battlementCheckKeys.Add(GetBattlementsKey(b.TerrainBlock, b.RotationType));

        for (int i = 0; i < bBIT.BuildBattlementInfosSingle.Count; i++)
        {
            var b = bBIT.BuildBattlementInfosSingle[i];

            // Candidate neighbours sit one step along the battlement's rotated +X and -X axes.
            Vector3Int tBIA = b.TerrainBlock.TerrainBlockIndex + BuildingManager.GetRotatetTerrainBlockIndex(new Vector3Int(1, 0, 0), b.RotationType);
            Vector3Int tBIB = b.TerrainBlock.TerrainBlockIndex + BuildingManager.GetRotatetTerrainBlockIndex(new Vector3Int(-1, 0, 0), b.RotationType);

            // Both lookups use the same rotation, so a side is open only when the neighbour there
            // faces the same way.
            BuildComponentBase.ROATATION_TYPE tBITA = BuildingManager.GetRotatedRotationType(BuildComponentBase.ROATATION_TYPE.DEG_0, b.RotationType);
            BuildComponentBase.ROATATION_TYPE tBITB = BuildingManager.GetRotatedRotationType(BuildComponentBase.ROATATION_TYPE.DEG_0, b.RotationType);

            string sA = GetBattlementsKey(TF.GetTerrainBlockAtIndex(tBIA), tBITA);
            string sB = GetBattlementsKey(TF.GetTerrainBlockAtIndex(tBIB), tBITB);

            // A null key (no block at the index) or a key absent from the batch leaves that side
            // closed.
            if (sA != null && battlementCheckKeys.Contains(sA))
            {
                b.BattlementConnectorInfo.ConnectorTypeR = BuildComponentBattlement.BATTLEMENT_CONNECTOR_TYPE.STRAIGHT_OPEN;
            }
            else
            {
                b.BattlementConnectorInfo.ConnectorTypeR = BuildComponentBattlement.BATTLEMENT_CONNECTOR_TYPE.STRAIGHT_CLOSED;
            }
            if (sB != null && battlementCheckKeys.Contains(sB))
            {
                b.BattlementConnectorInfo.ConnectorTypeL = BuildComponentBattlement.BATTLEMENT_CONNECTOR_TYPE.STRAIGHT_OPEN;
            }
            else
            {
                b.BattlementConnectorInfo.ConnectorTypeL = BuildComponentBattlement.BATTLEMENT_CONNECTOR_TYPE.STRAIGHT_CLOSED;
            }

            // Writes the updated entry back at index i so the change is stored in the list.
            bBIT.BuildBattlementInfosSingle[i] = b;
        }
    }

    /// <summary>
    /// Initialises a battlement info from a component, with both sides open until a recalculation
    /// decides otherwise.
    /// </summary>
    public static void SetUpBuildModeInfoBattlementSingle(ref BuildBattlementInfoSingle buildBattlementInfoSingle, BuildComponentBase buildComponent)
    {
        buildBattlementInfoSingle.TerrainBlock = buildComponent.TerrainBlock;
        buildBattlementInfoSingle.RotationType = buildComponent.RotationType;
        buildBattlementInfoSingle.OffSet = buildComponent.ItemBuildComponent.PSIBuildGeneral.OffSet;

        buildBattlementInfoSingle.BattlementConnectorInfo.ConnectorTypeR = BuildComponentBattlement.BATTLEMENT_CONNECTOR_TYPE.STRAIGHT_OPEN;
        buildBattlementInfoSingle.BattlementConnectorInfo.ConnectorTypeL = BuildComponentBattlement.BATTLEMENT_CONNECTOR_TYPE.STRAIGHT_OPEN;

        // The as-cast is turned into a bool by the type's implicit conversion, so IsPre holds when
        // the component is a BuildComponentPre.
        buildBattlementInfoSingle.IsPre = buildComponent as BuildComponentPre;
    }

    /// <summary>
    /// Same scheme as GetPCKey but with the rotation name; a null block yields a null key, which
    /// lookups treat as "nothing here".
    /// </summary>
    public static string GetBattlementsKey(TerrainBlock terrainBlock, BuildComponentBase.ROATATION_TYPE rotationType)
    {
        if (terrainBlock == null)
            return null;

        return terrainBlock.TerrainBlockIndex + rotationType.ToString();
    }

    /// <summary>
    /// Asks the six battlements that RecalculateBattlementMesh would inspect from this piece to
    /// rebuild their meshes, and queues their mesh chunks for recreation. Both placed and preview
    /// pieces are included.
    /// </summary>
    public static void RecalculateBattlementNeighbourHoodMeshes(BuildBattlementInfoSingle buildBattlementInfoSingle)
    {
        // Offsets per side: one straight step along rotated X, and one step along X plus one along
        // Z. The corner pieces on this block itself are the third case.
        Vector3Int tBIA = buildBattlementInfoSingle.TerrainBlock.TerrainBlockIndex + BuildingManager.GetRotatetTerrainBlockIndex(new Vector3Int(1, 0, 0), buildBattlementInfoSingle.RotationType);
        Vector3Int tBIB = buildBattlementInfoSingle.TerrainBlock.TerrainBlockIndex + BuildingManager.GetRotatetTerrainBlockIndex(new Vector3Int(1, 0, 1), buildBattlementInfoSingle.RotationType);

        Vector3Int tBIC = buildBattlementInfoSingle.TerrainBlock.TerrainBlockIndex + BuildingManager.GetRotatetTerrainBlockIndex(new Vector3Int(-1, 0, 0), buildBattlementInfoSingle.RotationType);
        Vector3Int tBID = buildBattlementInfoSingle.TerrainBlock.TerrainBlockIndex + BuildingManager.GetRotatetTerrainBlockIndex(new Vector3Int(-1, 0, 1), buildBattlementInfoSingle.RotationType);

        // Rotations searched per candidate: A and D use the same rotation as this piece, B uses
        // DEG_270 and E uses DEG_90 (both rotated by this piece). C and F are on this block at
        // DEG_90 and DEG_270.
        BuildComponentBase.ROATATION_TYPE tBITA = BuildingManager.GetRotatedRotationType(BuildComponentBase.ROATATION_TYPE.DEG_0, buildBattlementInfoSingle.RotationType);
        BuildComponentBase.ROATATION_TYPE tBITB = BuildingManager.GetRotatedRotationType(BuildComponentBase.ROATATION_TYPE.DEG_0, buildBattlementInfoSingle.RotationType);

        BuildComponentBase.ROATATION_TYPE tBITC = BuildingManager.GetRotatedRotationType(BuildComponentBase.ROATATION_TYPE.DEG_270, buildBattlementInfoSingle.RotationType);
        BuildComponentBase.ROATATION_TYPE tBITD = BuildingManager.GetRotatedRotationType(BuildComponentBase.ROATATION_TYPE.DEG_90, buildBattlementInfoSingle.RotationType);

        BuildComponentBase.ROATATION_TYPE tBITE = BuildingManager.GetRotatedRotationType(BuildComponentBase.ROATATION_TYPE.DEG_90, buildBattlementInfoSingle.RotationType);

        BuildComponentBase.ROATATION_TYPE tBITF = BuildingManager.GetRotatedRotationType(BuildComponentBase.ROATATION_TYPE.DEG_270, buildBattlementInfoSingle.RotationType);

        BuildComponentBase bA = GetBuildComponentBaseBattlementAt(TF.GetTerrainBlockAtIndex(tBIA), tBITA);
        BuildComponentBase bB = GetBuildComponentBaseBattlementAt(TF.GetTerrainBlockAtIndex(tBIB), tBITC);

        BuildComponentBase bC = GetBuildComponentBaseBattlementAt(buildBattlementInfoSingle.TerrainBlock, tBITE);

        BuildComponentBase bD = GetBuildComponentBaseBattlementAt(TF.GetTerrainBlockAtIndex(tBIC), tBITB);
        BuildComponentBase bE = GetBuildComponentBaseBattlementAt(TF.GetTerrainBlockAtIndex(tBID), tBITD);

        BuildComponentBase bF = GetBuildComponentBaseBattlementAt(buildBattlementInfoSingle.TerrainBlock, tBITF);

        if (bA != null)
        {
            TryRecaluclateBuildComponentBaseBattlementMesh(bA);
            TerrainMeshChunkRecreator.TryAddMeshChunkToRecreate(bA);
        }
        if (bB != null)
        {
            TryRecaluclateBuildComponentBaseBattlementMesh(bB);
            TerrainMeshChunkRecreator.TryAddMeshChunkToRecreate(bB);
        }
        if (bC != null)
        {
            TryRecaluclateBuildComponentBaseBattlementMesh(bC);
            TerrainMeshChunkRecreator.TryAddMeshChunkToRecreate(bC);
        }
        if (bD != null)
        {
            TryRecaluclateBuildComponentBaseBattlementMesh(bD);
            TerrainMeshChunkRecreator.TryAddMeshChunkToRecreate(bD);
        }
        if (bE != null)
        {
            TryRecaluclateBuildComponentBaseBattlementMesh(bE);
            TerrainMeshChunkRecreator.TryAddMeshChunkToRecreate(bE);
        }
        if (bF != null)
        {
            TryRecaluclateBuildComponentBaseBattlementMesh(bF);
            TerrainMeshChunkRecreator.TryAddMeshChunkToRecreate(bF);
        }
    }

    /// <summary>
    /// Sets this battlement's R and L connectors from its neighbours. Each side starts closed and
    /// tries three candidates in priority order: a straight neighbour, a diagonal one and a corner
    /// piece on the same block. The first one found decides the side.
    /// </summary>
    public static void RecalculateBattlementMesh(ref BuildBattlementInfoSingle buildBattlementInfoSingle, ItemBuildComponent item)
    {
        buildBattlementInfoSingle.BattlementConnectorInfo.ConnectorTypeR = BuildComponentBattlement.BATTLEMENT_CONNECTOR_TYPE.STRAIGHT_CLOSED;
        buildBattlementInfoSingle.BattlementConnectorInfo.ConnectorTypeL = BuildComponentBattlement.BATTLEMENT_CONNECTOR_TYPE.STRAIGHT_CLOSED;

        Vector3Int tBIA = buildBattlementInfoSingle.TerrainBlock.TerrainBlockIndex + BuildingManager.GetRotatetTerrainBlockIndex(new Vector3Int(1, 0, 0), buildBattlementInfoSingle.RotationType);
        Vector3Int tBIB = buildBattlementInfoSingle.TerrainBlock.TerrainBlockIndex + BuildingManager.GetRotatetTerrainBlockIndex(new Vector3Int(1, 0, 1), buildBattlementInfoSingle.RotationType);

        Vector3Int tBIC = buildBattlementInfoSingle.TerrainBlock.TerrainBlockIndex + BuildingManager.GetRotatetTerrainBlockIndex(new Vector3Int(-1, 0, 0), buildBattlementInfoSingle.RotationType);
        Vector3Int tBID = buildBattlementInfoSingle.TerrainBlock.TerrainBlockIndex + BuildingManager.GetRotatetTerrainBlockIndex(new Vector3Int(-1, 0, 1), buildBattlementInfoSingle.RotationType);

        BuildComponentBase.ROATATION_TYPE tBITA = BuildingManager.GetRotatedRotationType(BuildComponentBase.ROATATION_TYPE.DEG_0, buildBattlementInfoSingle.RotationType);
        BuildComponentBase.ROATATION_TYPE tBITB = BuildingManager.GetRotatedRotationType(BuildComponentBase.ROATATION_TYPE.DEG_0, buildBattlementInfoSingle.RotationType);

        BuildComponentBase.ROATATION_TYPE tBITC = BuildingManager.GetRotatedRotationType(BuildComponentBase.ROATATION_TYPE.DEG_270, buildBattlementInfoSingle.RotationType);
        BuildComponentBase.ROATATION_TYPE tBITD = BuildingManager.GetRotatedRotationType(BuildComponentBase.ROATATION_TYPE.DEG_90, buildBattlementInfoSingle.RotationType);

        BuildComponentBase.ROATATION_TYPE tBITE = BuildingManager.GetRotatedRotationType(BuildComponentBase.ROATATION_TYPE.DEG_90, buildBattlementInfoSingle.RotationType);

        BuildComponentBase.ROATATION_TYPE tBITF = BuildingManager.GetRotatedRotationType(BuildComponentBase.ROATATION_TYPE.DEG_270, buildBattlementInfoSingle.RotationType);

        BuildComponentBase bA = GetBuildComponentBaseBattlementAt(TF.GetTerrainBlockAtIndex(tBIA), tBITA);
        BuildComponentBase bB = GetBuildComponentBaseBattlementAt(TF.GetTerrainBlockAtIndex(tBIB), tBITC);

        BuildComponentBase bC = GetBuildComponentBaseBattlementAt(buildBattlementInfoSingle.TerrainBlock, tBITE);

        BuildComponentBase bD = GetBuildComponentBaseBattlementAt(TF.GetTerrainBlockAtIndex(tBIC), tBITB);
        BuildComponentBase bE = GetBuildComponentBaseBattlementAt(TF.GetTerrainBlockAtIndex(tBID), tBITD);

        BuildComponentBase bF = GetBuildComponentBaseBattlementAt(buildBattlementInfoSingle.TerrainBlock, tBITF);

        // The else-if chain stops at the first candidate found. Example: if A exists but is not
        // connected, R is STRAIGHT_CLOSED even when a connectable B exists.
        if (bA != null)
        {
            bool b = IsConnected(buildBattlementInfoSingle, item, bA);
            buildBattlementInfoSingle.BattlementConnectorInfo.ConnectorTypeR = b ?
                BuildComponentBattlement.BATTLEMENT_CONNECTOR_TYPE.STRAIGHT_OPEN :
                BuildComponentBattlement.BATTLEMENT_CONNECTOR_TYPE.STRAIGHT_CLOSED;

        }
        else if (bB != null)
        {
            bool b = IsConnected(buildBattlementInfoSingle, item, bB);
            buildBattlementInfoSingle.BattlementConnectorInfo.ConnectorTypeR = b ?
                BuildComponentBattlement.BATTLEMENT_CONNECTOR_TYPE.STRAIGHT_OPEN_W_WALL_P :
                BuildComponentBattlement.BATTLEMENT_CONNECTOR_TYPE.STRAIGHT_CLOSED_W_WALL_P;
        }
        else if (bC != null)
        {
            bool b = IsConnected(buildBattlementInfoSingle, item, bC);
            buildBattlementInfoSingle.BattlementConnectorInfo.ConnectorTypeR = b ?
                BuildComponentBattlement.BATTLEMENT_CONNECTOR_TYPE.STRAIGHT_OPEN_CONNECTOR :
                BuildComponentBattlement.BATTLEMENT_CONNECTOR_TYPE.STRAIGHT_CLOSED_CONNECTOR;
        }

        // other

        if (bD != null)
        {
            bool b = IsConnected(buildBattlementInfoSingle, item, bD);
            buildBattlementInfoSingle.BattlementConnectorInfo.ConnectorTypeL = b ?
                BuildComponentBattlement.BATTLEMENT_CONNECTOR_TYPE.STRAIGHT_OPEN :
                BuildComponentBattlement.BATTLEMENT_CONNECTOR_TYPE.STRAIGHT_CLOSED;

        }
        else if (bE != null)
        {
            bool b = IsConnected(buildBattlementInfoSingle, item, bE);
            buildBattlementInfoSingle.BattlementConnectorInfo.ConnectorTypeL = b ?
                BuildComponentBattlement.BATTLEMENT_CONNECTOR_TYPE.STRAIGHT_OPEN_W_WALL_P :
                BuildComponentBattlement.BATTLEMENT_CONNECTOR_TYPE.STRAIGHT_CLOSED_W_WALL_P;
        }
        else if (bF != null)
        {
            bool b = IsConnected(buildBattlementInfoSingle, item, bF);
            buildBattlementInfoSingle.BattlementConnectorInfo.ConnectorTypeL = b ?
                BuildComponentBattlement.BATTLEMENT_CONNECTOR_TYPE.STRAIGHT_OPEN_CONNECTOR :
                BuildComponentBattlement.BATTLEMENT_CONNECTOR_TYPE.STRAIGHT_CLOSED_CONNECTOR;
        }
    }

    /// <summary>
    /// Two battlements connect only when they share a fence material and their linked blocks do not
    /// differ in IsActive. Both must also be previews, or both placed components; a preview next to
    /// a placed piece never connects.
    /// </summary>
    private static bool IsConnected(BuildBattlementInfoSingle buildBattlementInfoSingle, ItemBuildComponent itemBuildComponent, BuildComponentBase b)
    {
        if (itemBuildComponent.PSIBuildGeneral.FenceMaterial != b.ItemBuildComponent.PSIBuildGeneral.FenceMaterial)
            return false;

        TerrainBlock tBA = GetBuildBattlementTerrainBlockLinked(buildBattlementInfoSingle.TerrainBlock, buildBattlementInfoSingle.RotationType);

        TerrainBlock tBB = GetBuildBattlementTerrainBlockLinked(b.TerrainBlock, b.RotationType);

        // The IsActive check is skipped when either linked block is null.
        if (tBA != null && tBB != null && tBA.IsActive != tBB.IsActive)
            return false;

        return (buildBattlementInfoSingle.IsPre && b as BuildComponentPre) ||
            (!buildBattlementInfoSingle.IsPre && b as BuildComponent);
    }

    /// <summary>
    /// Finds the battlement on a block at a rotation, checking placed battlements before previews,
    /// so a placed one wins when both exist. A null block gives null.
    /// </summary>
    public static BuildComponentBase GetBuildComponentBaseBattlementAt(TerrainBlock terrainBlock, BuildComponentBase.ROATATION_TYPE rotationType)
    {
        string s = GetBattlementsKey(terrainBlock, rotationType);

        if (s == null)
            return null;

        BuildComponentBattlement bNormal = BuildBattlementsManager.CheckIfBuildComponentBattlementExists(s);
        if (bNormal != null)
            return bNormal;

        BuildComponentPreBattlement bPre = MainManager.BuildingManager.BuildPreManager.IsContainBuildComponentsPreBattlement(s);
        if (bPre != null)
            return bPre;

        return null;
    }

    /// <summary>
    /// Returns the info of a placed or preview battlement, or the default value for any other
    /// component.
    /// </summary>
    static BuildBattlementInfoSingle GetBuildBattlementInfoSingleOfBuildComponentBase(BuildComponentBase b)
    {
        if (b is BuildComponentBattlement)
            return ((BuildComponentBattlement)b).BuildBattlementInfoSingle;

        if (b is BuildComponentPreBattlement)
            return ((BuildComponentPreBattlement)b).BuildBattlementInfoSingle;

        return default(BuildBattlementInfoSingle);
    }

    /// <summary>
    /// Rebuilds the mesh of a placed or preview battlement; any other component type is ignored.
    /// </summary>
    static void TryRecaluclateBuildComponentBaseBattlementMesh(BuildComponentBase b)
    {
        if (b is BuildComponentBattlement)
            ((BuildComponentBattlement)b).RecalculateMesh();

        if (b is BuildComponentPreBattlement)
            ((BuildComponentPreBattlement)b).RecalculateMesh();
    }

    /// <summary>
    /// Returns the block below the block in front of this one along the rotation, for example the
    /// block below the right block at DEG_90. Any other rotation value returns the block itself.
    /// </summary>
    public static TerrainBlock GetBuildBattlementTerrainBlockLinked(TerrainBlock terrainBlock, BuildComponentBase.ROATATION_TYPE rotationType)
    {
        if (rotationType == BuildComponentBase.ROATATION_TYPE.DEG_0)
            return TF.TerrainBlockBottomBlock(TF.TerrainBlockFrontBlock(terrainBlock));

        if (rotationType == BuildComponentBase.ROATATION_TYPE.DEG_90)
            return TF.TerrainBlockBottomBlock(TF.TerrainBlockRightBlock(terrainBlock));

        if (rotationType == BuildComponentBase.ROATATION_TYPE.DEG_180)
            return TF.TerrainBlockBottomBlock(TF.TerrainBlockBackBlock(terrainBlock));

        if (rotationType == BuildComponentBase.ROATATION_TYPE.DEG_270)
            return TF.TerrainBlockBottomBlock(TF.TerrainBlockLeftBlock(terrainBlock));

        return terrainBlock;
    }
}
