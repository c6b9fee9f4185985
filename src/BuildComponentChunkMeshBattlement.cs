/*
 * One mesh slice of a chunk: a MeshFilter and MeshRenderer on their own GameObject, drawing the
 * battlements whose indices fall in the StartIndex to EndIndex range.
 */
using UnityEngine;

public class BuildComponentChunkMeshBattlement
{
    public MeshFilter MeshFilter;
    public MeshRenderer MeshRenderer;
    public int StartIndex;
    public int EndIndex;

    // Destroy
    // ---------- START REGION ----------
    public void DestroyAll()
    {
        if (MeshFilter != null)
        {
            // The Mesh was created separately, so it is destroyed first; destroying the GameObject
            // alone would not free it.
            UnityEngine.Object.DestroyImmediate(MeshFilter.sharedMesh);
            UnityEngine.Object.DestroyImmediate(MeshFilter.gameObject);
        }
    }
    // ---------- END REGION ---------- 
}
