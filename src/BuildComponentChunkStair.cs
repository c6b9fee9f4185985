/*
 * Holds one chunk's placed stair pieces, its normal and T materials, and its renderer. DestroyAll
 * clears the list, then destroys the mesh and afterwards the GameObject.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class BuildComponentChunkStair
{
    public Material MaterialN;
    public Material MaterialT;
    public MeshFilter MeshFilter;
    public MeshRenderer MeshRenderer;
    public List<BuildComponentStair> BuildComponents = new List<BuildComponentStair>();

    public void DestroyAll()
    {
        this.BuildComponents.Clear();
        if (this.MeshFilter != null)
        {
            UnityEngine.Object.DestroyImmediate(this.MeshFilter.sharedMesh);
            UnityEngine.Object.DestroyImmediate(this.MeshFilter.gameObject);
        }
    }
}
