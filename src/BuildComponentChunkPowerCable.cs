/*
 * Holds the power cable components of one chunk together with the single roof-zone mesh object
 * that draws them. Clear and ReInit only switch that mesh's renderer off and on, and DestroyAll
 * frees the meshes and game objects for good.
 */
using System.Collections.Generic;
using UnityEngine;

public class BuildComponentChunkPowerCable
{
    /// <summary>
    /// Only the list is cleared here; the cable components themselves are not destroyed.
    /// </summary>
    public List<BuildComponentPowerCable> BuildComponentsPowerCables = new List<BuildComponentPowerCable>();
    public BuildComponentPowerCableMesh RoofZoneMeshes = new BuildComponentPowerCableMesh();

    public void ReInit()
    {
        // Only the renderer is switched; the collider keeps whatever state it had.
        RoofZoneMeshes.MeshRenderer.enabled = true;
    }

    public void Clear()
    {
        this.BuildComponentsPowerCables.Clear();
        this.RoofZoneMeshes.MeshRenderer.enabled = false;
    }

    public void DestroyAll()
    {
        this.BuildComponentsPowerCables.Clear();
        if (this.RoofZoneMeshes != null)
        {
            // Both the instance mesh and the shared mesh are destroyed, then the child object that
            // carries the filter.
            Object.DestroyImmediate(this.RoofZoneMeshes.MeshFilter.mesh);
            Object.DestroyImmediate(this.RoofZoneMeshes.MeshFilter.sharedMesh);
            Object.DestroyImmediate(this.RoofZoneMeshes.MeshFilter.gameObject);
        }
        if (this.RoofZoneMeshes.MeshCollider != null)
        {
            Object.DestroyImmediate(this.RoofZoneMeshes.MeshCollider.sharedMesh);
            Object.DestroyImmediate(this.RoofZoneMeshes.MeshCollider.gameObject);
        }
    }
}
