/*
 * Holds one chunk's foundation components together with the MeshFilter and MeshRenderer of the
 * GameObject that draws them.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class BuildComponentChunkFoundation
{
    public MeshFilter MeshFilter;
    public MeshRenderer MeshRenderer;
    public List<BuildComponentFoundation> BuildComponentsFoundation = new List<BuildComponentFoundation>();

    public void DestroyAll()
    {
        this.BuildComponentsFoundation.Clear();
        if (this.MeshFilter != null)
        {
            // Captured before reading .mesh, because in Unity that read can swap sharedMesh for an
            // instance copy; both the copy and the original are then destroyed.
            Mesh sharedMesh = this.MeshFilter.sharedMesh;
            UnityEngine.Object.DestroyImmediate(this.MeshFilter.mesh);
            UnityEngine.Object.DestroyImmediate(sharedMesh);
            UnityEngine.Object.DestroyImmediate(this.MeshFilter.gameObject);
        }
    }
}
