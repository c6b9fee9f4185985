/*
 * A chimney is an unfinished floor-type construction piece whose shape is computed like a roof,
 * and neighbouring roof meshes are rebuilt when it is created or destroyed. Loading only sets up
 * the construction info again, without rebuilding meshes or registering.
 */
using UnityEngine;

public class BuildComponentPreChimney : BuildComponentPreConstructionFloor
{
    /// <summary>
    /// Sets up the construction info, rebuilds its own shape, updates the roofs next to it, then
    /// registers with the construction manager.
    /// </summary>
    public void InitBuildComponentPreChimney()
    {
        BMF.SetUpBuildModeInfoConstructionSingle(ref BuildConstructionInfoSingle, this, true, false);
        RecalculateMesh();

        BMF.RecalculateNeighbourRoofsMeshes(TerrainBlock);
        MainManager.BuildingManager.BuildConstructionManager.AddBuildComponent(this); // Contains roof terrain block and furniture static
    }

    public void LoadBuildComponentPreChimney(SaveBuildComponentPreChimney save)
    {
        BMF.SetUpBuildModeInfoConstructionSingle(ref BuildConstructionInfoSingle, this, true, false);
    }

    /// <summary>
    /// Neighbouring roofs are rebuilt after the base destroy so they no longer take this piece into
    /// account.
    /// </summary>
    public override void DestroyBuildComponentPre()
    {
        base.DestroyBuildComponentPre();

        BMF.RecalculateNeighbourRoofsMeshes(TerrainBlock);  // Only needed here and only listen to this one at the moment
    }

    public void RecalculateMesh()
    {
        BMF.RecaluclateBuildRoofInfoSingle(ref BuildConstructionInfoSingle);
    }

    public override TerrainBlock GetValidTerrainBlockForNpcBuild(TerrainBlock terrainBlockStart, uint tpnl, ref Vector3 endRotation, System.Func<TerrainBlock, bool> tfValidFunction, System.Collections.Generic.HashSet<TerrainNavLevel> invalidTerrainNavLevels)
    {
        return BMF.TryGetTerrainBlockBuildConstructionFloor(terrainBlockStart, TerrainBlock, tpnl, ref endRotation, tfValidFunction, invalidTerrainNavLevels);
    }

    public override void ResetTransparency()
    {
        BuildComponentTransparentConroller.ResetTransparencyRoof();
    }
}
