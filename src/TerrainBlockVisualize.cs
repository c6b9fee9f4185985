/*
 * Carries the per-block data used to draw a terrain block: the block itself, a visibility flag for
 * each of its six faces, null and valid markers, and a colour.
 */
using static BMF;
using UnityEngine;

public struct TerrainBlockVisualize
{
    public TerrainBlock TerrainBlock;
    public bool VisibleTop;
    public bool VisibleBottom;
    public bool VisibleRight;
    public bool VisibleLeft;
    public bool VisibleFront;
    public bool VisibleBack;

    public bool IsNull;
    public bool IsValid;

    public Color Color;

    public TerrainBlockVisualize(TerrainBlock terrainBlock)
    {
        TerrainBlock = terrainBlock;
        VisibleTop = VisibleBottom = VisibleRight = VisibleLeft = VisibleFront = VisibleBack = false;
        IsNull = false;
        IsValid = false;
        Color = Color.white;
    }
    public static TerrainBlockVisualize Null()
    {
        // Starts from the default struct, so TerrainBlock is null, every face flag and IsValid are
        // false, and Color is all zeros; only IsNull is set.
        TerrainBlockVisualize visulize = new TerrainBlockVisualize();

        visulize.IsNull = true;
        return visulize;
    }
}
