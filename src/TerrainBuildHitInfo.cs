/*
 * Pairs a terrain chunk with a block index inside it.
 */
using UnityEngine;

public class TerrainBuildHitInfo
{
    public TerrainChunk3Y TerrainChunk;
    public Vector3Int TerrainBlockIndex;
}
