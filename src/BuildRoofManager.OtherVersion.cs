/*
 * Static roof helpers: a typed roof lookup per terrain block, comparisons of the four side tiles'
 * height offsets, and a fixed offset per roof height type.
 */
using UnityEngine;

public static class BuildRoofManager
{
    public static BuildComponentRoof TryGetBuildComponentRoofTerrainBlock(TerrainBlock terrainBlock)
    {
        // The as-cast yields null unless the entry is a BuildComponentRoof.
        object o = MainManager.TerrainBlockInfoDataBase.GetEntryAsType<BuildComponentRoof>(terrainBlock);

        return o as BuildComponentRoof;
    }

    /// <summary>
    /// A side without a roof side item counts as height 0. Returns whether some side's
    /// ZOffSetModification is at least as large as each of the other three.
    /// </summary>
    public static bool AllRoofSideTilesAreEqualOrMax(BuildComponentRoof buildComponentRoof)
    {
        ItemBuildComponentRoofSide roofSideItemFront = buildComponentRoof.BuildConstructionInfoSingle.RoofSideTileF as ItemBuildComponentRoofSide;
        ItemBuildComponentRoofSide roofSideItemRight = buildComponentRoof.BuildConstructionInfoSingle.RoofSideTileR as ItemBuildComponentRoofSide;
        ItemBuildComponentRoofSide roofSideItemBack = buildComponentRoof.BuildConstructionInfoSingle.RoofSideTileB as ItemBuildComponentRoofSide;
        ItemBuildComponentRoofSide roofSideItemLeft = buildComponentRoof.BuildConstructionInfoSingle.RoofSideTileL as ItemBuildComponentRoofSide;

        float heightF = roofSideItemFront == null ? 0.0f : roofSideItemFront.PSIBuildComponentRoofSide.ZOffSetModification;
        float heightR = roofSideItemRight == null ? 0.0f : roofSideItemRight.PSIBuildComponentRoofSide.ZOffSetModification;
        float heightB = roofSideItemBack == null ? 0.0f : roofSideItemBack.PSIBuildComponentRoofSide.ZOffSetModification;
        float heightL = roofSideItemLeft == null ? 0.0f : roofSideItemLeft.PSIBuildComponentRoofSide.ZOffSetModification;

        return (heightF >= heightR && heightF >= heightB && heightF >= heightL) ||
               (heightR >= heightF && heightR >= heightB && heightR >= heightL) ||
               (heightB >= heightF && heightB >= heightR && heightB >= heightL) ||
               (heightL >= heightF && heightL >= heightR && heightL >= heightB);
    }

    /// <summary>
    /// Returns the largest height among the sides whose global connector count is non-zero. It
    /// starts from 0, so with no connected side, or only negative heights, the result is 0.
    /// Example: F connected at 0.2 and L at 0.5 give 0.5.
    /// </summary>
    public static float CalculateSideConnectorUnderParts(RoofTileSideConnectorInfo roofTileSideConnectorInfo, float heightF, float heightR, float heightB, float heightL)
    {
        float subtractPercentage = 0;

        if (roofTileSideConnectorInfo.IsGlobalConnectedF())
        {
            subtractPercentage = Mathf.Max(heightF, subtractPercentage);
        }
        if (roofTileSideConnectorInfo.IsGlobalConnectedR())
        {
            subtractPercentage = Mathf.Max(heightR, subtractPercentage);
        }
        if (roofTileSideConnectorInfo.IsGlobalConnectedB())
        {
            subtractPercentage = Mathf.Max(heightB, subtractPercentage);
        }
        if (roofTileSideConnectorInfo.IsGlobalConnectedL())
        {
            subtractPercentage = Mathf.Max(heightL, subtractPercentage);
        }
        return subtractPercentage;
    }

    /// <summary>
    /// HIGH raises by 0.8, LOW lowers by 0.2, and any other type gives 0.
    /// </summary>
    public static float GetOffSetOfRoofHeightType(ROOF_HEIGHT_TYPE roofHeightType)
    {
        if (roofHeightType == ROOF_HEIGHT_TYPE.HIGH)
        {
            return 0.8f;
        }
        else if (roofHeightType == ROOF_HEIGHT_TYPE.LOW)
        {
            return -0.2f;
        }
        return 0;
    }
}
