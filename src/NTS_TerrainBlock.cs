/*
 * Converts terrain block coordinates to and from a compact struct that holds them as three shorts,
 * one block at a time or in batches. Blocks go out through their TerrainBlockIndex and come back
 * through TF.GetTerrainBlockAtIndex.
 */
using System.Collections.Generic;
using UnityEngine;

public struct NTS_TerrainBlock
{
	public short X;
	public short Y;
	public short Z;

	/// <summary>
	/// Each coordinate is cast to short, so only values within -32768..32767 come back unchanged.
	/// </summary>
	public static NTS_TerrainBlock ConvertFromIndex(Vector3Int vec) {
		NTS_TerrainBlock nTS_TerrainBlock = new NTS_TerrainBlock()
		{
			X = (short)vec.x,
			Y = (short)vec.y,
			Z = (short)vec.z,
		};
		return nTS_TerrainBlock;
	}

	public static NTS_TerrainBlock ConvertFromBlock(TerrainBlock terrainBlock)
	{
		return ConvertFromIndex(terrainBlock.TerrainBlockIndex);
	}

	public static Vector3Int ConvertToIndex(NTS_TerrainBlock nts)
	{
		Vector3Int vec = new Vector3Int()
		{
			x = nts.X,
			y = nts.Y,
			z = nts.Z,
		};
		return vec;
	}

	public static TerrainBlock ConvertToBlock(NTS_TerrainBlock nts)
	{
		return TF.GetTerrainBlockAtIndex(ConvertToIndex(nts));
	}

	static List<NTS_TerrainBlock> nts_TerrainBlocks = new List<NTS_TerrainBlock>();
	public static NTS_TerrainBlock[] ConvertFromBlocks(List<TerrainBlock> terrainBlocks)
	{
		// The static buffer is cleared on each call and ToArray returns a new array, so arrays
		// from earlier calls stay intact.
		nts_TerrainBlocks.Clear();
		foreach (var item in terrainBlocks)
		{
			nts_TerrainBlocks.Add(ConvertFromBlock(item));
		}
		return nts_TerrainBlocks.ToArray();
	}
	/// <summary>
	/// Appends to the caller's list without clearing it first.
	/// </summary>
	public static void ConvertToBlocks(NTS_TerrainBlock[] nts_TerrainBlocks, List<TerrainBlock> terrainBlocks)
	{
		for (int i = 0; i < nts_TerrainBlocks.Length; i++)
		{
			terrainBlocks.Add(ConvertToBlock(nts_TerrainBlocks[i]));
		}
	}
}
