/*
 * Converts a BuildBattlementInfoSingle into a wire form that holds the terrain block's network id
 * from NTIdentityManager, with NTIdentidyID fixed at -1.
 */
using UnityEngine;

public struct NTS_BuildBattlementInfoSingle
{
    public int NTIdentidyID;
    public int TerrainBlock;

    public static NTS_BuildBattlementInfoSingle ConvertFrom(BuildBattlementInfoSingle b)
    {
        return new NTS_BuildBattlementInfoSingle()
        {
            TerrainBlock = NTIdentityManager.GetTerrainBlockNTID(b.TerrainBlock),
            NTIdentidyID = -1
        };
    }
}
