/*
 * Holds the zone tiles of one terrain chunk and the mesh objects that draw them. Init creates a
 * child GameObject with a shadowless renderer under the given parent; RecreateMesh rebuilds the
 * mesh from the tiles; SetVisible toggles only the renderer.
 */
using System.Collections.Generic;
using UnityEngine;

public class TerrainMineralResourceZoneChunk
{
    public MeshFilter MeshFilter;
    public MeshRenderer MeshRenderer;

    /// <summary>
    /// Tiles of this chunk, kept in step with the manager's global zone tile index.
    /// </summary>
    public Dictionary<TerrainBlock, TerrainMineralResourceZoneTile> TerrainMineralResourceZoneTiles = new Dictionary<TerrainBlock, TerrainMineralResourceZoneTile>();

    public void Init(TerrainChunk3Y terrainChunk, Transform parent, Material material, bool isVisible)
    {
        // Created at the parent's origin, so the mesh follows the manager's transform and height.
        GameObject tmp_render = new GameObject() { };
        tmp_render.transform.SetParent(parent);
        tmp_render.transform.localPosition = Vector3.zero;
        tmp_render.name = "TerrainMineralResourceMesh" + terrainChunk.TerrainChunkIndex;

        MeshFilter = tmp_render.AddComponent<MeshFilter>();
        MeshRenderer = tmp_render.AddComponent<MeshRenderer>();
        MeshRenderer.sharedMaterial = material;
        MeshRenderer.shadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.Off;
        MeshRenderer.receiveShadows = false;

        SetVisible(isVisible);
    }
    public void RecreateMesh()
    {
        // The mesh is built by TerrainMeshCreator from this chunk's tiles using the roof manager's
        // zone tile plane info.
        TerrainMeshCreator.CreateTerrainMineralResourceZoneChunkMesh(this, MainManager.BuildingManager.BuildRoofManager.MeshPlanesInfoRoofZoneTile);
    }
    public void SetVisible(bool isVisible)
    {
        MeshRenderer.enabled = isVisible;
    }
    public void DestroyAll()
    {
        // Both the mesh and sharedMesh properties are destroyed; the GameObject itself stays.
        Object.DestroyImmediate(MeshFilter.mesh);
        Object.DestroyImmediate(MeshFilter.sharedMesh);
    }
}
