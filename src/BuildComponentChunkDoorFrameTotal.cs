/*
 * Groups door-frame build components by terrain chunk, keeping placed frames and pre frames in two
 * separate dictionaries. Each chunk group owns one GameObject with a MeshFilter and MeshRenderer.
 * Adding a component creates its chunk's group, object and material on first use, then appends the
 * component to that group's list. RecreateMesh rebuilds one chunk's mesh from its whole list
 * through TerrainMeshCreator. Renderer visibility follows each chunk's transparent build mode and
 * is reapplied across all groups after a new group or a material change. DestroyAll tears down
 * every group's mesh and object and empties both dictionaries.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BuildComponentChunkDoorFrameTotal : BuildComponentChunkTotal
{
    /// <summary>
    /// At most one group per chunk, because InitNewBuildComponentChunkDoorFrame returns the
    /// existing entry when the key is present.
    /// </summary>
    public Dictionary<TerrainChunk3Y, BuildComponentChunkDoorFrame> BuildComponentChunksDoorFrame = new Dictionary<TerrainChunk3Y, BuildComponentChunkDoorFrame>();
    /// <summary>
    /// Pre frames stay apart from placed ones, so they are built with the pre mesh creator and the
    /// pre wall material.
    /// </summary>
    public Dictionary<TerrainChunk3Y, BuildComponentChunkPreDoorFrame> BuildComponentChunksPreDoorFrame = new Dictionary<TerrainChunk3Y, BuildComponentChunkPreDoorFrame>();

    /// <summary>
    /// Counts chunk groups, not components: three placed frames in one chunk plus one pre frame in
    /// another chunk gives 2.
    /// </summary>
    public override int GetCount()
    {
        return this.BuildComponentChunksDoorFrame.Count + this.BuildComponentChunksPreDoorFrame.Count;
    }

    /// <summary>
    /// Coroutine that rebuilds placed meshes first, then pre meshes. After each chunk it yields one
    /// frame when BuildMeshManager.LoadCheck returns true, spreading the work across frames. The
    /// final yield makes it yield at least once even when both dictionaries are empty.
    /// </summary>
    public override IEnumerator RecreateAllMeshes()
    {
        foreach (KeyValuePair<TerrainChunk3Y, BuildComponentChunkDoorFrame> entry in this.BuildComponentChunksDoorFrame)
        {
            TerrainMeshCreator.CreateBuildComponentDoorFrameMeshes(entry.Value, MainManager.BuildingManager.BuildMeshManager.MeshPlanesInfoDoorFrame);
            if (BuildMeshManager.LoadCheck())
            {
                yield return null;
            }
        }

        foreach (KeyValuePair<TerrainChunk3Y, BuildComponentChunkPreDoorFrame> entry in this.BuildComponentChunksPreDoorFrame)
        {
            TerrainMeshCreator.CreateBuildComponentDoorFramePreMeshes(entry.Value, MainManager.BuildingManager.BuildMeshManager.MeshPlanesInfoDoorFrame);
            if (BuildMeshManager.LoadCheck())
            {
                yield return null;
            }
        }

        yield return null;
    }

    /// <summary>
    /// Only pre groups are rebuilt here. Placed groups keep their current meshes.
    /// </summary>
    public override IEnumerator RecreateAllMeshesPre()
    {
        foreach (KeyValuePair<TerrainChunk3Y, BuildComponentChunkPreDoorFrame> entry in this.BuildComponentChunksPreDoorFrame)
        {
            TerrainMeshCreator.CreateBuildComponentDoorFramePreMeshes(entry.Value, MainManager.BuildingManager.BuildMeshManager.MeshPlanesInfoDoorFrame);
            if (BuildMeshManager.LoadCheck())
            {
                yield return null;
            }
        }

        yield return null;
    }

    /// <summary>
    /// Dispatches on exact runtime type: only BuildComponentDoorFrame takes the first branch. Any
    /// other object is cast to BuildComponentPreDoorFrame, so an unrelated type throws
    /// InvalidCastException and null throws at GetType. The mesh is not rebuilt here; that happens
    /// through RecreateMesh.
    /// </summary>
    public override void AddBuildComponent(System.Object buildComponent, Transform parent)
    {
        if (buildComponent.GetType() == typeof(BuildComponentDoorFrame))
        {
            // Either reuses the chunk's existing group or creates and registers a new one.
            BuildComponentChunkDoorFrame buildComponentChunk = this.InitNewBuildComponentChunkDoorFrame((BuildComponentDoorFrame)buildComponent, parent);
            buildComponentChunk.BuildComponentsDoorFrame.Add((BuildComponentDoorFrame)buildComponent);
        }
        else
        {
            BuildComponentChunkPreDoorFrame buildComponentChunk = this.InitNewBuildComponentChunkPreDoorFrame((BuildComponentPreDoorFrame)buildComponent, parent);
            buildComponentChunk.BuildComponentsPreDoorFrame.Add((BuildComponentPreDoorFrame)buildComponent);
        }
    }

    /// <summary>
    /// The chunk's group is fetched with the indexer, so a component whose chunk has no group
    /// throws KeyNotFoundException. The group stays in the dictionary even when its list becomes
    /// empty, and its object and mesh remain until DestroyAll.
    /// </summary>
    public override void RemoveBuildComponent(System.Object buildComponent)
    {
        if (buildComponent.GetType() == typeof(BuildComponentDoorFrame))
        {
            BuildComponentChunkDoorFrame buildComponentChunk = this.BuildComponentChunksDoorFrame[((BuildComponentDoorFrame)buildComponent).TerrainBlock.TerrainChunk3Y];
            buildComponentChunk.BuildComponentsDoorFrame.Remove((BuildComponentDoorFrame)buildComponent);
        }
        else
        {
            BuildComponentChunkPreDoorFrame buildComponentChunk = this.BuildComponentChunksPreDoorFrame[((BuildComponentPreDoorFrame)buildComponent).TerrainBlock.TerrainChunk3Y];
            buildComponentChunk.BuildComponentsPreDoorFrame.Remove((BuildComponentPreDoorFrame)buildComponent);
        }
    }

    /// <summary>
    /// Maps type to the flag: a BuildComponentDoorFrame gives false, and anything else gives true.
    /// </summary>
    public override void RecreateMesh(System.Object buildComponent)
    {
        if (buildComponent.GetType() == typeof(BuildComponentDoorFrame))
        {
            this.RecreateMesh(((BuildComponentDoorFrame)buildComponent).TerrainBlock.TerrainChunk3Y, false);
        }
        else
        {
            this.RecreateMesh(((BuildComponentPreDoorFrame)buildComponent).TerrainBlock.TerrainChunk3Y, true);
        }
    }

    /// <summary>
    /// Rebuilds the chunk's whole mesh from every component in its group. The indexer throws if the
    /// chosen dictionary has no group for the chunk.
    /// </summary>
    public override void RecreateMesh(TerrainChunk3Y terrainChunk, bool isPre)
    {
        if (isPre == false)
        {
            BuildComponentChunkDoorFrame buildComponentChunk = this.BuildComponentChunksDoorFrame[terrainChunk];
            TerrainMeshCreator.CreateBuildComponentDoorFrameMeshes(buildComponentChunk, MainManager.BuildingManager.BuildMeshManager.MeshPlanesInfoDoorFrame);
        }
        else
        {
            BuildComponentChunkPreDoorFrame buildComponentChunk = this.BuildComponentChunksPreDoorFrame[terrainChunk];
            TerrainMeshCreator.CreateBuildComponentDoorFramePreMeshes(buildComponentChunk, MainManager.BuildingManager.BuildMeshManager.MeshPlanesInfoDoorFrame);
        }
    }

    private BuildComponentChunkDoorFrame InitNewBuildComponentChunkDoorFrame(BuildComponentDoorFrame buildComponent, Transform parent)
    {
        if (this.BuildComponentChunksDoorFrame.ContainsKey(buildComponent.TerrainBlock.TerrainChunk3Y))
        {
            return this.BuildComponentChunksDoorFrame[buildComponent.TerrainBlock.TerrainChunk3Y];
        }
        // The object name joins the item title and the chunk index, for example "DoorFrameMesh Oak
        // | 12".
        GameObject buildComponentChunkGo = this.CreateGo(parent, "DoorFrameMesh " + buildComponent.ItemBuildComponent.PSIItem.Title + " | " + buildComponent.TerrainBlock.TerrainChunk3Y.TerrainChunkIndex);

        BuildComponentChunkDoorFrame buildComponentChunk = new BuildComponentChunkDoorFrame();
        buildComponentChunk.MeshFilter = buildComponentChunkGo.AddComponent<MeshFilter>();
        buildComponentChunk.MeshRenderer = buildComponentChunkGo.AddComponent<MeshRenderer>();
        // Each group gets its own new Mesh as sharedMesh, which the mesh creator fills and
        // DestroyAll later destroys.
        buildComponentChunk.MeshFilter.sharedMesh = new Mesh();
        // The default wall material's MatN is applied first. The environment lookup below replaces
        // it only when it returns non-null info for this chunk and item.
        BuildWallManager.MaterialTSet mat = BuildWallManager.GetWallMaterial(buildComponent.ItemBuildComponent);
        buildComponentChunk.MeshRenderer.sharedMaterial = mat.MatN;
        EnvironmentManager.EnvironmentBuildComponentMaterialInfo environmentBuildComponentMaterialInfo = EnvironmentManager.TryGetEnvironmentBuildComponentMaterialInfo(buildComponent.TerrainBlock.TerrainChunk3Y, buildComponent.ItemBuildComponent);
        if (environmentBuildComponentMaterialInfo != null)
        {
            buildComponentChunk.MeshRenderer.sharedMaterial = environmentBuildComponentMaterialInfo.MaterialN;
        }
        // Initial visibility comes from this chunk's transparent mode.
        this.SetMeshRendererEnabled(buildComponentChunk.MeshRenderer, TransparentLayerManager.GetBuildTransparentMode(buildComponent.TerrainBlock.TerrainChunk3Y));
        // The group is registered before ResetTransparenMode, so the sweep that follows includes
        // it.
        this.BuildComponentChunksDoorFrame[buildComponent.TerrainBlock.TerrainChunk3Y] = buildComponentChunk;
        // Recomputes visibility for every group in both dictionaries, not just the new one.
        this.ResetTransparenMode();
        return buildComponentChunk;
    }

    /// <summary>
    /// Pre counterpart of the group creation above. It uses GetWallMaterialPre and has no
    /// environment material override.
    /// </summary>
    private BuildComponentChunkPreDoorFrame InitNewBuildComponentChunkPreDoorFrame(BuildComponentPreDoorFrame buildComponent, Transform parent)
    {
        if (this.BuildComponentChunksPreDoorFrame.ContainsKey(buildComponent.TerrainBlock.TerrainChunk3Y))
        {
            return this.BuildComponentChunksPreDoorFrame[buildComponent.TerrainBlock.TerrainChunk3Y];
        }
        GameObject buildComponentChunkGo = this.CreateGo(parent, "DoorFramePreMesh " + buildComponent.ItemBuildComponent.PSIItem.Title + " | " + buildComponent.TerrainBlock.TerrainChunk3Y.TerrainChunkIndex);

        BuildComponentChunkPreDoorFrame buildComponentChunk = new BuildComponentChunkPreDoorFrame();
        buildComponentChunk.MeshFilter = buildComponentChunkGo.AddComponent<MeshFilter>();
        buildComponentChunk.MeshRenderer = buildComponentChunkGo.AddComponent<MeshRenderer>();
        buildComponentChunk.MeshFilter.sharedMesh = new Mesh();
        BuildWallManager.MaterialTSet mat = BuildWallManager.GetWallMaterialPre(buildComponent.ItemBuildComponent);
        buildComponentChunk.MeshRenderer.sharedMaterial = mat.MatN;
        this.SetMeshRendererEnabled(buildComponentChunk.MeshRenderer, TransparentLayerManager.GetBuildTransparentMode(buildComponent.TerrainBlock.TerrainChunk3Y));
        this.BuildComponentChunksPreDoorFrame[buildComponent.TerrainBlock.TerrainChunk3Y] = buildComponentChunk;
        this.ResetTransparenMode();
        return buildComponentChunk;
    }

    /// <summary>
    /// Re-evaluates each renderer against the current mode of its own chunk, so the cost grows with
    /// the number of groups.
    /// </summary>
    public void ResetTransparenMode()
    {
        foreach (KeyValuePair<TerrainChunk3Y, BuildComponentChunkDoorFrame> entry in this.BuildComponentChunksDoorFrame)
        {
            this.SetMeshRendererEnabled(entry.Value.MeshRenderer, TransparentLayerManager.GetBuildTransparentMode(entry.Key));
        }
        foreach (KeyValuePair<TerrainChunk3Y, BuildComponentChunkPreDoorFrame> entry in this.BuildComponentChunksPreDoorFrame)
        {
            this.SetMeshRendererEnabled(entry.Value.MeshRenderer, TransparentLayerManager.GetBuildTransparentMode(entry.Key));
        }
    }

    /// <summary>
    /// The renderer is enabled only when IsWallVisible accepts the mode. A disabled renderer keeps
    /// its mesh and material.
    /// </summary>
    private void SetMeshRendererEnabled(MeshRenderer m, BUILD_TRANSPARENT_MODE t)
    {
        m.enabled = TransparentLayerManager.IsWallVisible(t);
    }

    /// <summary>
    /// The dictionaries are cleared after teardown, so later AddBuildComponent calls create fresh
    /// groups and objects.
    /// </summary>
    public override void DestroyAll()
    {
        foreach (KeyValuePair<TerrainChunk3Y, BuildComponentChunkDoorFrame> entry in this.BuildComponentChunksDoorFrame)
        {
            entry.Value.DestroyAll();
        }
        foreach (KeyValuePair<TerrainChunk3Y, BuildComponentChunkPreDoorFrame> entry in this.BuildComponentChunksPreDoorFrame)
        {
            entry.Value.DestroyAll();
        }
        this.BuildComponentChunksDoorFrame.Clear();
        this.BuildComponentChunksPreDoorFrame.Clear();
    }

    /// <summary>
    /// Only a placed group receives matN. Pre groups and matT are left untouched, and visibility is
    /// reapplied even when the chunk has no group.
    /// </summary>
    public override void SetSharedMaterial(TerrainChunk3Y terrainChunk, Material matN, Material matT)
    {
        if (this.BuildComponentChunksDoorFrame.ContainsKey(terrainChunk))
        {
            this.BuildComponentChunksDoorFrame[terrainChunk].MeshRenderer.sharedMaterial = matN;
        }
        this.ResetTransparenMode();
    }

    /// <summary>
    /// Restores MatN from the ItemBuildComponent of this total object, not from the item of a
    /// component in the chunk, then reapplies visibility.
    /// </summary>
    public override void ResetMaterial(TerrainChunk3Y terrainChunk)
    {
        if (this.BuildComponentChunksDoorFrame.ContainsKey(terrainChunk))
        {
            BuildWallManager.MaterialTSet mat = BuildWallManager.GetWallMaterial(this.ItemBuildComponent);
            this.BuildComponentChunksDoorFrame[terrainChunk].MeshRenderer.sharedMaterial = mat.MatN;
        }
        this.ResetTransparenMode();
    }
}

/// <summary>
/// One placed group per chunk: a single renderer whose mesh covers every component in the list.
/// </summary>
public class BuildComponentChunkDoorFrame
{
    public MeshFilter MeshFilter;
    public MeshRenderer MeshRenderer;
    /// <summary>
    /// The full set handed to the mesh creator when this chunk's mesh is rebuilt.
    /// </summary>
    public List<BuildComponentDoorFrame> BuildComponentsDoorFrame = new List<BuildComponentDoorFrame>();

    /// <summary>
    /// Reading MeshFilter.mesh would make a per-filter copy of the shared mesh, so only
    /// sharedMesh is destroyed before the object to avoid leaving mesh assets in memory.
    /// </summary>
    public void DestroyAll()
    {
        this.BuildComponentsDoorFrame.Clear();
        // The list is cleared either way. Destruction is skipped when the group never received a
        // MeshFilter.
        if (this.MeshFilter != null)
        {
            GameObject.DestroyImmediate(this.MeshFilter.sharedMesh);
            GameObject.DestroyImmediate(this.MeshFilter.gameObject);
        }
    }
}

/// <summary>
/// One pre group per chunk, mirroring the placed group but holding pre components.
/// </summary>
public class BuildComponentChunkPreDoorFrame
{
    public MeshFilter MeshFilter;
    public MeshRenderer MeshRenderer;
    /// <summary>
    /// The full set handed to the pre mesh creator when this chunk's pre mesh is rebuilt.
    /// </summary>
    public List<BuildComponentPreDoorFrame> BuildComponentsPreDoorFrame = new List<BuildComponentPreDoorFrame>();

    /// <summary>
    /// Same teardown as the placed group: shared mesh, then the object itself.
    /// </summary>
    public void DestroyAll()
    {
        this.BuildComponentsPreDoorFrame.Clear();
        if (this.MeshFilter != null)
        {
            GameObject.DestroyImmediate(this.MeshFilter.sharedMesh);
            GameObject.DestroyImmediate(this.MeshFilter.gameObject);
        }
    }
}
