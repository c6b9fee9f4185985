/*
 * Holds all trees of one tree item type in one chunk, keyed by block, along with the merged tree
 * mesh for the chunk's layer. Out chunks also get a second mesh at index -1.
 */
using UnityEngine;
using System.Collections.Generic;

public class TerrainChunkItemTerrainTrees
{
    // -----------------------------------------------------------
    // Fields
    public TerrainMeshInfo TerrainMeshInfoTrees;
    public TerrainMeshInfo TerrainMeshInfoTreesOut;
    public ItemTerrainTree ItemTerrainTree;
    public int TransparentIndex;
    public Dictionary<TerrainBlock, TerrainTree> TerrainTrees = new Dictionary<TerrainBlock, TerrainTree>(64);

    // -----------------------------------------------------------
    // Utilities
    public void SetCaveTransparentLayer(int layer)
    {
        // Hides the merged mesh when the chunk is above the cave layer or has no trees; the out
        // mesh is not changed here.
        if (TransparentIndex > layer || TerrainTrees.Count == 0)
        {
            TerrainMeshInfoTrees.MeshRenderer.enabled = false;
        }
        else
        {
            TerrainMeshInfoTrees.MeshRenderer.enabled = true;
        }
    }

    // -----------------------------------------------------------
    // Destruct
    public void Destroy()
    {
        TerrainMeshInfoTrees.Destroy();
        // The out mesh exists only for out chunks, hence the null check.
        if (TerrainMeshInfoTreesOut != null)
        {
            TerrainMeshInfoTreesOut.Destroy();
        }
        TerrainTrees.Clear();
    }
}
