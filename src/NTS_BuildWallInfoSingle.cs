/*
 * Converts a BuildWallInfoSingle to a wire struct that holds its terrain block index packed by
 * NTS_TerrainBlock, with NTIdentidyID set to -1.
 */
using UnityEngine;

public struct NTS_BuildWallInfoSingle
{
	public int NTIdentidyID;
	public NTS_TerrainBlock TerrainBlockIndex;

	public static NTS_BuildWallInfoSingle ConvertFrom(BuildWallInfoSingle buildWallInfoSingle)
	{
		return new NTS_BuildWallInfoSingle
		{
			TerrainBlockIndex = NTS_TerrainBlock.ConvertFromIndex(buildWallInfoSingle.TerrainBlock.TerrainBlockIndex),
			NTIdentidyID = -1
		};
	}
}
