/*
 * Holds the battlements of one terrain chunk together with its normal material and the mesh slices
 * that draw them; DestroyAll empties the battlement list and destroys every slice in both slice
 * lists.
 */
using System.Collections.Generic;
using UnityEngine;

public class BuildComponentChunkBattlement
{
    public Material MaterialN;
    public List<BuildComponentBattlement> BuildComponents = new List<BuildComponentBattlement>();
    public List<BuildComponentChunkMeshBattlement> BuildComponentChunkMeshBattlements = new List<BuildComponentChunkMeshBattlement>();
    /// <summary>
    /// Filled only when the item sets IsUsingMesh2, with one slice for each slice in the first
    /// list.
    /// </summary>
    public List<BuildComponentChunkMeshBattlement> BuildComponentChunkMeshBattlements2 = new List<BuildComponentChunkMeshBattlement>();

    // Destroy
    // ---------- START REGION ----------
    public void DestroyAll()
    {
        BuildComponents.Clear();
        foreach (BuildComponentChunkMeshBattlement m in BuildComponentChunkMeshBattlements)
        {
            m.DestroyAll();
        }
        foreach (BuildComponentChunkMeshBattlement m in BuildComponentChunkMeshBattlements2)
        {
            m.DestroyAll();
        }
    }
    // ---------- END REGION ---------- 
}
