using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One planned-foundation mesh for one terrain chunk plus the planned components that feed it.
/// </summary>
public class BuildComponentChunkPreFoundation
{
    public MeshFilter MeshFilter;
    public MeshRenderer MeshRenderer;
    public List<BuildComponentPreFoundation> BuildComponentsPreFoundation = new List<BuildComponentPreFoundation>();

    /// <summary>
    /// MeshFilter.mesh would create an instance copy, so only sharedMesh is destroyed before the
    /// GameObject. A repeat call does nothing, since the destroyed MeshFilter compares equal to
    /// null.
    /// </summary>
    public void DestroyAll()
    {
        this.BuildComponentsPreFoundation.Clear();
        if (this.MeshFilter != null)
        {
            UnityEngine.Object.DestroyImmediate(this.MeshFilter.sharedMesh);
            UnityEngine.Object.DestroyImmediate(this.MeshFilter.gameObject);
        }
    }
}
