/*
 * Pre battlement counterpart of the normal chunk holder: it keeps one terrain chunk's pre
 * battlements, their material and the mesh slices drawing them, and DestroyAll empties the list
 * and destroys every slice in both slice lists.
 */
using System.Collections.Generic;
using UnityEngine;

public class BuildComponentChunkPreBattlement
{
    /// <summary>
    /// Taken from the pre battlement that first created this chunk.
    /// </summary>
    public Material MaterialN;
    public List<BuildComponentPreBattlement> BuildComponentsPre = new List<BuildComponentPreBattlement>();
    public List<BuildComponentChunkMeshBattlement> BuildComponentChunkMeshBattlements = new List<BuildComponentChunkMeshBattlement>();
    public List<BuildComponentChunkMeshBattlement> BuildComponentChunkMeshBattlements2 = new List<BuildComponentChunkMeshBattlement>();

    // Destroy
    // ---------- START REGION ----------
    public void DestroyAll()
    {
        BuildComponentsPre.Clear();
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
