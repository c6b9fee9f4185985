/*
 * Groups every rock of one rock item type inside one chunk, keyed by the block it sits on. Rocks
 * have no merged mesh, so SetCaveTransparentLayer and SetSharedMaterial change each TerrainRock's
 * own MeshRenderer one by one.
 */
using UnityEngine;
using System.Collections.Generic;

public class TerrainChunkItemTerrainRocks
{
    // -----------------------------------------------------------
    // Fields
    public ItemTerrainRock ItemTerrainRock;
    public int TransparentIndex;
    public Dictionary<TerrainBlock, TerrainRock> TerrainRocks = new Dictionary<TerrainBlock, TerrainRock>(64);

    // -----------------------------------------------------------
    // Utilities
    public void SetCaveTransparentLayer(int layer)
    {
        // Above the cave layer, only rocks on blocks whose CaveTransparentLayer is -1 stay drawn;
        // at or below it, every rock is drawn.
        if (TransparentIndex > layer)
        {
            foreach (KeyValuePair<TerrainBlock, TerrainRock> kvp in TerrainRocks)
            {
                kvp.Value.MeshRenderer.enabled = kvp.Value.TerrainBlock.CaveTransparentLayer == -1;
            }
        }
        else
        {
            foreach (KeyValuePair<TerrainBlock, TerrainRock> kvp in TerrainRocks)
            {
                kvp.Value.MeshRenderer.enabled = true;
            }
        }
    }

    // -----------------------------------------------------------
    // SharedMaterial
    public void SetSharedMaterial(Material material)
    {
        foreach (KeyValuePair<TerrainBlock, TerrainRock> kvp in TerrainRocks)
        {
            kvp.Value.MeshRenderer.sharedMaterial = material;
        }
    }

    // -----------------------------------------------------------
    // Destruct
    public void Destroy()
    {
        // Only empties the dictionary; the renderers are not changed.
        TerrainRocks.Clear();
    }
}
