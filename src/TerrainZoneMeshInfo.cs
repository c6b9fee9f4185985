/*
 * Holds the mesh filter and renderer pairs of a terrain zone for the zone, its border and its
 * selected border, and manages their meshes, materials, visibility and destruction. Init gives
 * each filter a fresh mesh, which the border creator later clears and fills.
 */
using System;
using UnityEngine;

[Serializable]
public class TerrainZoneMeshInfo
{
    public MeshFilter MeshFilterZone;
    public MeshRenderer MeshRendererZone;

    public MeshFilter MeshFilterBorder;
    public MeshRenderer MeshRendererBorder;

    public MeshFilter MeshFilterBorderSelected;
    public MeshRenderer MeshRendererBorderSelected;

    /// <summary>
    /// Mirrors the last value passed to SetVisible.
    /// </summary>
    public bool IsVisiblee = true;

    public void Init()
    {
        MeshFilterZone.sharedMesh = new Mesh();
        MeshFilterBorder.sharedMesh = new Mesh();
        MeshFilterBorderSelected.sharedMesh = new Mesh();
    }

    public void SetVisible(bool isVisible)
    {
        MeshRendererZone.enabled = isVisible;
        MeshRendererBorder.enabled = isVisible;
        // The selected-border renderer is only switched off here; making the zone visible leaves
        // it unchanged.
        if (!isVisible) MeshRendererBorderSelected.enabled = isVisible;
        IsVisiblee = isVisible;
    }

    public void SetUpFromTerrainZoneMaterialInfo(TerrainZoneMaterialInfo terrainZoneMaterialInfo)
    {
        MeshRendererZone.sharedMaterial = terrainZoneMaterialInfo.MaterialZone;
        MeshRendererBorder.sharedMaterial = terrainZoneMaterialInfo.MaterialBorder;
        MeshRendererBorderSelected.sharedMaterial = terrainZoneMaterialInfo.MaterialBorderSelected;
    }

    public void DestroyAll()
    {
        // Destroys each filter's shared mesh and the one reached through MeshFilter.mesh at once
        // rather than at frame end.
        UnityEngine.Object.DestroyImmediate(MeshFilterZone.sharedMesh);
        UnityEngine.Object.DestroyImmediate(MeshFilterZone.mesh);
        UnityEngine.Object.DestroyImmediate(MeshFilterBorder.sharedMesh);
        UnityEngine.Object.DestroyImmediate(MeshFilterBorder.mesh);
        UnityEngine.Object.DestroyImmediate(MeshFilterBorderSelected.sharedMesh);
        UnityEngine.Object.DestroyImmediate(MeshFilterBorderSelected.mesh);
    }
}
