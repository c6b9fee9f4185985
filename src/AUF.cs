/*
 * Returns the straight-line distance from a point to the nearest terrain tree by scanning a block
 * of terrain chunks around the chunk that holds the point.
 */
using System.Collections.Generic;
using UnityEngine;

public static class AUF
{
	public static float TryCaluclateNearestForest(Vector3 position)
	{
		// The chunk index divides by 16 on x and z and by 3 on y, e.g. (40, 7, 5) gives chunk (2,
		// 2, 0).
		Vector3Int chunkIndexOfPositon = new Vector3Int((int)position.x / 16, (int)position.y / 3, (int)position.z / 16);
		float nearestSqrDistance = float.MaxValue;
		// Searches 5 by 25 by 5 chunks, reaching much farther vertically, and skips chunks that do
		// not exist.
		for (int i = -2; i <= 2; i++)
		{
			for (int j = -12; j <= 12; j++)
			{
				for (int k = -2; k <= 2; k++)
				{
					TerrainChunk3Y terrainChunkAtIndex = TF.GetTerrainChunkAtIndex(new Vector3Int(chunkIndexOfPositon.x + i, chunkIndexOfPositon.y + j, chunkIndexOfPositon.z + k));
					if (!(terrainChunkAtIndex == null))
					{
						if (terrainChunkAtIndex.TerrainChunkTreesDict.Count != 0)
						{
							foreach (KeyValuePair<ItemTerrainTree, TerrainChunkItemTerrainTrees> treesOfKind in terrainChunkAtIndex.TerrainChunkTreesDict)
							{
								foreach (KeyValuePair<TerrainBlock, TerrainTree> tree in treesOfKind.Value.TerrainTrees)
								{
									float sqrDistance = Vector3.SqrMagnitude(position - tree.Value.transform.position);
									if (sqrDistance < nearestSqrDistance)
									{
										nearestSqrDistance = sqrDistance;
									}
								}
							}
						}
					}
				}
			}
		}
		// If no tree is found the result is the square root of float.MaxValue, a huge value rather
		// than an error.
		return Mathf.Sqrt(nearestSqrDistance);
	}
}
