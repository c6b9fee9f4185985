/*
 * Holds the pre-placed power cables of one chunk with their shared roof-zone mesh, and has no hide
 * or show step.
 */
using System.Collections.Generic;
using UnityEngine;

public class BuildComponentChunkPrePowerCable
{
    public List<BuildComponentPrePowerCable> BuildComponentsPrePowerCables = new List<BuildComponentPrePowerCable>();
    public BuildComponentPowerCableMesh RoofZoneMeshes = new BuildComponentPowerCableMesh();

    public void DestroyAll()
    {
        // Empties the list without destroying the pre cable components.
        this.BuildComponentsPrePowerCables.Clear();
        if (this.RoofZoneMeshes != null)
        {
            Object.DestroyImmediate(this.RoofZoneMeshes.MeshFilter.mesh);
            Object.DestroyImmediate(this.RoofZoneMeshes.MeshFilter.sharedMesh);
            Object.DestroyImmediate(this.RoofZoneMeshes.MeshFilter.gameObject);
        }
        if (this.RoofZoneMeshes.MeshCollider != null)
        {
            // The collider's shared mesh is freed before its game object.
            Object.DestroyImmediate(this.RoofZoneMeshes.MeshCollider.sharedMesh);
            Object.DestroyImmediate(this.RoofZoneMeshes.MeshCollider.gameObject);
        }
    }
}
