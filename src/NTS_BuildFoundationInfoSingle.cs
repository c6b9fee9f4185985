/*
 * Converts a BuildConstructionInfoSingle into the foundation wire struct. It keeps only the
 * terrain block index, packed through NTS_TerrainBlock, and sets NTIdentidyID to -1.
 */
using UnityEngine;

public struct NTS_BuildFoundationInfoSingle
{
    public int NTIdentidyID;
    public NTS_TerrainBlock TerrainBlockIndex;

    public static NTS_BuildFoundationInfoSingle ConvertFrom(BuildConstructionInfoSingle buildFoundationInfoSingle)
    {
        return new NTS_BuildFoundationInfoSingle
        {
            TerrainBlockIndex = NTS_TerrainBlock.ConvertFromIndex(buildFoundationInfoSingle.TerrainBlock.TerrainBlockIndex),
            NTIdentidyID = -1
        };
    }
}
