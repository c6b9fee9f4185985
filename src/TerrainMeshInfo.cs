/*
 * Bundles a chunk mesh's filter, renderer and collider. Destroy immediately frees the mesh assets
 * they reference but leaves the components themselves in place.
 */
using System;
using UnityEngine;

public class TerrainMeshInfo 
{
    public MeshFilter MeshFilter;
    public MeshRenderer MeshRenderer;
    public MeshCollider MeshCollider;
    

    public void Destroy()
    {
        if(MeshFilter != null)
        {
            // DestroyImmediate frees the mesh at once rather than at the end of the frame.
            UnityEngine.Object.DestroyImmediate(MeshFilter.sharedMesh);
            UnityEngine.Object.DestroyImmediate(MeshFilter.mesh);
        }
        if(MeshCollider != null)
        {
            UnityEngine.Object.DestroyImmediate(MeshCollider.sharedMesh);
        }
    }
}
