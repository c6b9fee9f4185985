/*
 * A roof side piece that sets up its side construction info and, like construction floors, lets
 * NPC builders pick a target block starting from its own block.
 */
using UnityEngine;
using System;

public class BuildComponentRoofSide : BuildComponentConstructionSide
{
    /// <summary>
    /// Fresh placement also restarts repair timing at the current game time and queues its mesh
    /// chunk; loading only rebuilds the info.
    /// </summary>
    public void InitBuildComponentRC()
    {
        BMF.SetUpBuildModeInfoConstructionSide(ref BuildConstructionInfoSide, this);
        BCR.ReInitReplaceItem(ItemBuildComponent.PSIBuildRepairInfo.RepairInvalidTime, NTTimeManager.NTTimeGame);
        TerrainMeshChunkRecreator.TryAddMeshChunkToRecreate((BuildComponentBase)this);
    }

    public void LoadBuildComponentRC()
    {
        BMF.SetUpBuildModeInfoConstructionSide(ref BuildConstructionInfoSide, this);
    }

    public override TerrainBlock GetValidTerrainBlockForNpcBuild(TerrainBlock terrainBlockStart, uint tpnl, ref Vector3 endRotation, Func<TerrainBlock, bool> tfValidFunction, System.Collections.Generic.HashSet<TerrainNavLevel> invalidTerrainNavLevels)
    {
        return BMF.TryGetTerrainBlockBuildConstructionFloor(terrainBlockStart, TerrainBlock, tpnl, ref endRotation, tfValidFunction, invalidTerrainNavLevels);
    }
}
