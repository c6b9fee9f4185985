/*
 * Converts lists of terrain blocks to arrays of their indices and back, keeping their order.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class SaveTerrainBlocks
{
	public Vector3Int[] TerrainBlockIndices;

	public static void CopyTo(SaveTerrainBlocks save, List<TerrainBlock> terrainBlocks)
	{
		// Cleared before the null check, so a null save leaves the list empty.
		terrainBlocks.Clear();
		if (save == null)
		{
			return;
		}
		for (int i = 0; i < save.TerrainBlockIndices.Length; i++)
		{
			terrainBlocks.Add(TF.GetTerrainBlockAtIndex(save.TerrainBlockIndices[i]));
		}
	}

	public static SaveTerrainBlocks ConvertFromBlocks(List<TerrainBlock> terrainBlocks)
	{
		if (terrainBlocks == null)
		{
			return null;
		}
		// The array is sized to the list count, so an empty list gives an empty array rather than
		// null.
		SaveTerrainBlocks save = new SaveTerrainBlocks
		{
			TerrainBlockIndices = new Vector3Int[terrainBlocks.Count]
		};
		for (int i = 0; i < terrainBlocks.Count; i++)
		{
			save.TerrainBlockIndices[i] = terrainBlocks[i].TerrainBlockIndex;
		}
		return save;
	}
}
