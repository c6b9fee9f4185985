/*
 * Converts a BuildFenceInfoSingle to a wire struct that stores its terrain block as an index
 * packed by NTS_TerrainBlock.ConvertFromIndex, and ConvertFrom sets NTIdentidyID to -1.
 */
using UnityEngine;
using UnityEngine.Networking;

public struct NTS_BuildFenceInfoSingle
{
    public int NTIdentidyID;
    public NTS_TerrainBlock TerrainBlockIndex;

    public static NTS_BuildFenceInfoSingle ConvertFrom(BuildFenceInfoSingle buildFenceInfoSingle)
    {
        return new NTS_BuildFenceInfoSingle
        {
            TerrainBlockIndex = NTS_TerrainBlock.ConvertFromIndex(buildFenceInfoSingle.TerrainBlock.TerrainBlockIndex),
            NTIdentidyID = -1
        };
    }
}
