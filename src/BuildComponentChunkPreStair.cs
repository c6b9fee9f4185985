/*
 * Holds one chunk's pre stair pieces and the renderer that draws them. DestroyAll empties the list
 * and, when a MeshFilter is set, destroys its mesh before its GameObject.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class BuildComponentChunkPreStair
{
    public Material MaterialN;
    public Material MaterialT;
    public MeshFilter MeshFilter;
    public MeshRenderer MeshRenderer;
    public List<BuildComponentPreStair> BuildComponentsPre = new List<BuildComponentPreStair>();

    public void DestroyAll()
    {
        this.BuildComponentsPre.Clear();
        if (this.MeshFilter != null)
        {
            UnityEngine.Object.DestroyImmediate(this.MeshFilter.sharedMesh);
            UnityEngine.Object.DestroyImmediate(this.MeshFilter.gameObject);
        }
    }
}
