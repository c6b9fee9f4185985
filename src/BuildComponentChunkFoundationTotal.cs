/*
 * Groups foundation and pre-foundation build components by terrain chunk. Each chunk gets two
 * holders: a normal one, shown while the roof is visible, and a T one, shown for chunks at or
 * below the cave transparent layer while the roof is hidden. AddBuildComponent creates holders
 * through the Init methods on first use and adds the component to both. AddBuildComponent and
 * RemoveBuildComponent only edit the lists, so meshes change only after RecreateMesh hands the
 * holders to TerrainMeshCreator. Each new holder triggers ResetTransparenMode over all four maps.
 * Entries leave the maps only in DestroyAll, which also destroys their meshes and GameObjects.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Overrides every hook of BuildComponentChunkTotal for items built as foundations or
/// pre-foundations.
/// </summary>
public class BuildComponentChunkFoundationTotal : BuildComponentChunkTotal
{
    /// <summary>
    /// Normal foundation holders keyed by chunk; their renderers follow the roof-visible rule in
    /// SetMeshRendererEnabled.
    /// </summary>
    public Dictionary<TerrainChunk3Y, BuildComponentChunkFoundation> BuildComponentChunksFoundation = new Dictionary<TerrainChunk3Y, BuildComponentChunkFoundation>();
    /// <summary>
    /// Pre-foundation holders keyed by chunk; they use the Pre floor material and the same
    /// roof-visible rule.
    /// </summary>
    public Dictionary<TerrainChunk3Y, BuildComponentChunkPreFoundation> BuildComponentChunksPreFoundation = new Dictionary<TerrainChunk3Y, BuildComponentChunkPreFoundation>();
    /// <summary>
    /// T counterparts of the foundation holders. AddBuildComponent fills this map and
    /// BuildComponentChunksFoundation under the same key, so RecreateMesh and RemoveBuildComponent
    /// can index both together.
    /// </summary>
    public Dictionary<TerrainChunk3Y, BuildComponentChunkFoundation> BuildComponentChunksFoundationT = new Dictionary<TerrainChunk3Y, BuildComponentChunkFoundation>();
    /// <summary>
    /// T counterparts of the pre-foundation holders, filled alongside
    /// BuildComponentChunksPreFoundation.
    /// </summary>
    public Dictionary<TerrainChunk3Y, BuildComponentChunkPreFoundation> BuildComponentChunksPreFoundationT = new Dictionary<TerrainChunk3Y, BuildComponentChunkPreFoundation>();

    /// <summary>
    /// Counts holders, not components. The first foundation placed in a new chunk adds an entry to
    /// two maps, so it raises the result by 2.
    /// </summary>
    public override int GetCount()
    {
        return BuildComponentChunksFoundation.Count + BuildComponentChunksPreFoundation.Count + BuildComponentChunksFoundationT.Count + BuildComponentChunksPreFoundationT.Count;
    }

    /// <summary>
    /// Rebuilds the mesh of every holder in this order: normal, T, pre, pre T. After each mesh, if
    /// BuildMeshManager.LoadCheck returns true, the iterator yields, so a Unity coroutine running
    /// it spreads the work over frames.
    /// </summary>
    public override IEnumerator RecreateAllMeshes()
    {
        foreach (KeyValuePair<TerrainChunk3Y, BuildComponentChunkFoundation> entry in BuildComponentChunksFoundation)
        {
            TerrainMeshCreator.CreateBuildComponentFoundationMeshes(entry.Value);
            if (BuildMeshManager.LoadCheck())
            {
                // The maps must not change while the iterator is paused here. A foreach over a
                // Dictionary throws InvalidOperationException on the next step if the Dictionary
                // was modified in between.
                yield return null;
            }
        }

        foreach (KeyValuePair<TerrainChunk3Y, BuildComponentChunkFoundation> entry in BuildComponentChunksFoundationT)
        {
            TerrainMeshCreator.CreateBuildComponentFoundationMeshesT(entry.Value);
            if (BuildMeshManager.LoadCheck())
            {
                yield return null;
            }
        }

        foreach (KeyValuePair<TerrainChunk3Y, BuildComponentChunkPreFoundation> entry in BuildComponentChunksPreFoundation)
        {
            TerrainMeshCreator.CreateBuildComponentFoundationMeshesPre(entry.Value);
            if (BuildMeshManager.LoadCheck())
            {
                yield return null;
            }
        }

        foreach (KeyValuePair<TerrainChunk3Y, BuildComponentChunkPreFoundation> entry in BuildComponentChunksPreFoundationT)
        {
            TerrainMeshCreator.CreateBuildComponentFoundationMeshesPreT(entry.Value);
            if (BuildMeshManager.LoadCheck())
            {
                yield return null;
            }
        }


        // This trailing yield makes the iterator yield at least once, even when all four maps are
        // empty.
        yield return null;
    }

    /// <summary>
    /// Does the same work as the pre half of RecreateAllMeshes. It has no trailing yield, so with
    /// both maps empty it finishes on its first MoveNext.
    /// </summary>
    public override IEnumerator RecreateAllMeshesPre()
    {
        foreach (KeyValuePair<TerrainChunk3Y, BuildComponentChunkPreFoundation> entry in BuildComponentChunksPreFoundation)
        {
            TerrainMeshCreator.CreateBuildComponentFoundationMeshesPre(entry.Value);
            if (BuildMeshManager.LoadCheck())
            {
                yield return null;
            }
        }

        foreach (KeyValuePair<TerrainChunk3Y, BuildComponentChunkPreFoundation> entry in BuildComponentChunksPreFoundationT)
        {
            TerrainMeshCreator.CreateBuildComponentFoundationMeshesPreT(entry.Value);
            if (BuildMeshManager.LoadCheck())
            {
                yield return null;
            }
        }
    }

    /// <summary>
    /// Adds the component to the normal and T holders of its chunk, creating them if needed. It
    /// does not rebuild meshes, so callers follow it with RecreateMesh.
    /// </summary>
    public override void AddBuildComponent(object buildComponent, Transform parent)
    {
        // This is an exact type comparison. Any object whose type is not exactly
        // BuildComponentFoundation takes the else branch and is cast to
        // BuildComponentPreFoundation, and that cast throws InvalidCastException if the object is
        // neither type.
        if (buildComponent.GetType() == typeof(BuildComponentFoundation))
        {
            BuildComponentChunkFoundation buildComponentChunkFoundation = this.InitNewBuildComponentChunkFoundation((BuildComponentFoundation)buildComponent, parent);
            buildComponentChunkFoundation.BuildComponentsFoundation.Add((BuildComponentFoundation)buildComponent);
            BuildComponentChunkFoundation buildComponentChunkFoundationT = this.InitNewBuildComponentChunkFoundationT((BuildComponentFoundation)buildComponent, parent);
            buildComponentChunkFoundationT.BuildComponentsFoundation.Add((BuildComponentFoundation)buildComponent);
        }
        else
        {
            BuildComponentChunkPreFoundation buildComponentChunkPreFoundation = this.InitNewBuildComponentChunkPreFoundation((BuildComponentPreFoundation)buildComponent, parent);
            buildComponentChunkPreFoundation.BuildComponentsPreFoundation.Add((BuildComponentPreFoundation)buildComponent);
            BuildComponentChunkPreFoundation buildComponentChunkPreFoundationT = this.InitNewBuildComponentChunkPreFoundationT((BuildComponentPreFoundation)buildComponent, parent);
            buildComponentChunkPreFoundationT.BuildComponentsPreFoundation.Add((BuildComponentPreFoundation)buildComponent);
        }
    }

    /// <summary>
    /// Removes the component from both holders of its chunk. The indexer throws
    /// KeyNotFoundException if the chunk has no holder. A holder stays in its map with its
    /// GameObject even after its list becomes empty.
    /// </summary>
    public override void RemoveBuildComponent(object buildComponent)
    {
        if (buildComponent.GetType() == typeof(BuildComponentFoundation))
        {
            BuildComponentChunkFoundation buildComponentChunkFoundation = BuildComponentChunksFoundation[((BuildComponentFoundation)buildComponent).TerrainBlock.TerrainChunk3Y];
            buildComponentChunkFoundation.BuildComponentsFoundation.Remove((BuildComponentFoundation)buildComponent);
            BuildComponentChunkFoundation buildComponentChunkFoundationT = BuildComponentChunksFoundationT[((BuildComponentFoundation)buildComponent).TerrainBlock.TerrainChunk3Y];
            buildComponentChunkFoundationT.BuildComponentsFoundation.Remove((BuildComponentFoundation)buildComponent);
        }
        else
        {
            BuildComponentChunkPreFoundation buildComponentChunkPreFoundation = BuildComponentChunksPreFoundation[((BuildComponentPreFoundation)buildComponent).TerrainBlock.TerrainChunk3Y];
            buildComponentChunkPreFoundation.BuildComponentsPreFoundation.Remove((BuildComponentPreFoundation)buildComponent);
            BuildComponentChunkPreFoundation buildComponentChunkPreFoundationT = BuildComponentChunksPreFoundationT[((BuildComponentPreFoundation)buildComponent).TerrainBlock.TerrainChunk3Y];
            buildComponentChunkPreFoundationT.BuildComponentsPreFoundation.Remove((BuildComponentPreFoundation)buildComponent);
        }
    }

    /// <summary>
    /// Chooses isPre with the same exact-type test as AddBuildComponent, then rebuilds both meshes
    /// of the component's chunk.
    /// </summary>
    public override void RecreateMesh(object buildComponent)
    {
        if (buildComponent.GetType() == typeof(BuildComponentFoundation))
        {
            this.RecreateMesh(((BuildComponentFoundation)buildComponent).TerrainBlock.TerrainChunk3Y, false);
        }
        else
        {
            this.RecreateMesh(((BuildComponentPreFoundation)buildComponent).TerrainBlock.TerrainChunk3Y, true);
        }
    }

    /// <summary>
    /// Both maps must hold the chunk. For example, if the normal holder exists but the T one does
    /// not, the normal mesh is rebuilt and the T lookup then throws KeyNotFoundException.
    /// </summary>
    public override void RecreateMesh(TerrainChunk3Y terrainChunk, bool isPre)
    {
        if (!isPre)
        {
            BuildComponentChunkFoundation buildComponentChunkFoundation = BuildComponentChunksFoundation[terrainChunk];
            TerrainMeshCreator.CreateBuildComponentFoundationMeshes(buildComponentChunkFoundation);
            BuildComponentChunkFoundation buildComponentChunkFoundationT = BuildComponentChunksFoundationT[terrainChunk];
            TerrainMeshCreator.CreateBuildComponentFoundationMeshesT(buildComponentChunkFoundationT);
        }
        else
        {
            BuildComponentChunkPreFoundation buildComponentChunkPreFoundation = BuildComponentChunksPreFoundation[terrainChunk];
            TerrainMeshCreator.CreateBuildComponentFoundationMeshesPre(buildComponentChunkPreFoundation);
            BuildComponentChunkPreFoundation buildComponentChunkPreFoundationT = BuildComponentChunksPreFoundationT[terrainChunk];
            TerrainMeshCreator.CreateBuildComponentFoundationMeshesPreT(buildComponentChunkPreFoundationT);
        }
    }

    /// <summary>
    /// Returns the chunk's existing normal holder, or creates one. A new holder is a child
    /// GameObject with a MeshFilter, a MeshRenderer, an empty Mesh and the floor material, named
    /// with the item title and the chunk index.
    /// </summary>
    private BuildComponentChunkFoundation InitNewBuildComponentChunkFoundation(BuildComponentFoundation buildComponentFoundation, Transform parent)
    {
        if (BuildComponentChunksFoundation.ContainsKey(buildComponentFoundation.TerrainBlock.TerrainChunk3Y))
        {
            return BuildComponentChunksFoundation[buildComponentFoundation.TerrainBlock.TerrainChunk3Y];
        }

        GameObject @object = this.CreateGo(parent, "FoundationMesh " + buildComponentFoundation.ItemBuildComponent.PSIItem.Title + " | " + buildComponentFoundation.TerrainBlock.TerrainChunk3Y.TerrainChunkIndex);
        BuildComponentChunkFoundation data = new BuildComponentChunkFoundation();
        data.MeshFilter = @object.AddComponent<MeshFilter>();
        data.MeshRenderer = @object.AddComponent<MeshRenderer>();
        data.MeshFilter.sharedMesh = new Mesh();
        // This is only the fallback: an environment material found for the chunk and item replaces
        // it below.
        data.MeshRenderer.sharedMaterial = BuildWallManager.GetFloorMaterial(buildComponentFoundation.ItemBuildComponent);
        // This setting is provisional. ResetTransparenMode below sets this renderer again using
        // the chunk-keyed GetBuildTransparentMode, and that result is what remains.
        this.SetMeshRendererEnabled(data.MeshRenderer, TransparentLayerManager.GetBuildTransparentMode(buildComponentFoundation.TerrainBlock));

        EnvironmentManager.EnvironmentBuildComponentMaterialInfo findEnvironmentBuildComponentMaterialInfo = EnvironmentManager.TryGetEnvironmentBuildComponentMaterialInfo(buildComponentFoundation.TerrainBlock.TerrainChunk3Y, buildComponentFoundation.ItemBuildComponent);
        if (findEnvironmentBuildComponentMaterialInfo != null)
        {
            data.MeshRenderer.sharedMaterial = findEnvironmentBuildComponentMaterialInfo.MaterialN;
        }

        // The holder is registered before ResetTransparenMode so that pass includes it.
        BuildComponentChunksFoundation[buildComponentFoundation.TerrainBlock.TerrainChunk3Y] = data;
        // Reapplies visibility to every holder in all four maps, so each new chunk costs a pass
        // proportional to the total number of holders.
        ResetTransparenMode();
        return data;
    }

    /// <summary>
    /// T variant of InitNewBuildComponentChunkFoundation. It uses the same lookup and material
    /// choice, the "FoundationMeshT" name prefix, and visibility from SetMeshRendererTEnabled.
    /// </summary>
    private BuildComponentChunkFoundation InitNewBuildComponentChunkFoundationT(BuildComponentFoundation buildComponentFoundation, Transform parent)
    {
        if (BuildComponentChunksFoundationT.ContainsKey(buildComponentFoundation.TerrainBlock.TerrainChunk3Y))
        {
            return BuildComponentChunksFoundationT[buildComponentFoundation.TerrainBlock.TerrainChunk3Y];
        }

        GameObject @object = this.CreateGo(parent, "FoundationMeshT " + buildComponentFoundation.ItemBuildComponent.PSIItem.Title + " | " + buildComponentFoundation.TerrainBlock.TerrainChunk3Y.TerrainChunkIndex);
        BuildComponentChunkFoundation data = new BuildComponentChunkFoundation();
        data.MeshFilter = @object.AddComponent<MeshFilter>();
        data.MeshRenderer = @object.AddComponent<MeshRenderer>();
        data.MeshFilter.sharedMesh = new Mesh();
        data.MeshRenderer.sharedMaterial = BuildWallManager.GetFloorMaterial(buildComponentFoundation.ItemBuildComponent);

        EnvironmentManager.EnvironmentBuildComponentMaterialInfo findEnvironmentBuildComponentMaterialInfo = EnvironmentManager.TryGetEnvironmentBuildComponentMaterialInfo(buildComponentFoundation.TerrainBlock.TerrainChunk3Y, buildComponentFoundation.ItemBuildComponent);
        if (findEnvironmentBuildComponentMaterialInfo != null)
        {
            data.MeshRenderer.sharedMaterial = findEnvironmentBuildComponentMaterialInfo.MaterialN;
        }

        // Whether this T renderer shows depends on the chunk's y index, CAVE_TRANSPARENT_LAYER and
        // roof visibility.
        SetMeshRendererTEnabled(data.MeshRenderer, TransparentLayerManager.GetBuildTransparentMode(buildComponentFoundation.TerrainBlock), buildComponentFoundation.TerrainBlock.TerrainChunk3Y.TerrainChunkIndex.y, TransparentLayerManager.CAVE_TRANSPARENT_LAYER);

        BuildComponentChunksFoundationT[buildComponentFoundation.TerrainBlock.TerrainChunk3Y] = data;
        ResetTransparenMode();
        return data;
    }

    /// <summary>
    /// Pre variant. It uses GetFloorMaterialPre and skips the environment material lookup, so
    /// pre-foundation holders never receive an environment material here.
    /// </summary>
    private BuildComponentChunkPreFoundation InitNewBuildComponentChunkPreFoundation(BuildComponentPreFoundation buildComponentPreFoundation, Transform parent)
    {
        if (BuildComponentChunksPreFoundation.ContainsKey(buildComponentPreFoundation.TerrainBlock.TerrainChunk3Y))
        {
            return BuildComponentChunksPreFoundation[buildComponentPreFoundation.TerrainBlock.TerrainChunk3Y];
        }

        GameObject @object = this.CreateGo(parent, "FoundationMeshPre " + buildComponentPreFoundation.ItemBuildComponent.PSIItem.Title + " | " + buildComponentPreFoundation.TerrainBlock.TerrainChunk3Y.TerrainChunkIndex);
        BuildComponentChunkPreFoundation data = new BuildComponentChunkPreFoundation();
        data.MeshFilter = @object.AddComponent<MeshFilter>();
        data.MeshRenderer = @object.AddComponent<MeshRenderer>();
        data.MeshFilter.sharedMesh = new Mesh();
        data.MeshRenderer.sharedMaterial = BuildWallManager.GetFloorMaterialPre(buildComponentPreFoundation.ItemBuildComponent);
        // The transparent mode here is looked up by chunk, the same overload ResetTransparenMode
        // uses.
        this.SetMeshRendererEnabled(data.MeshRenderer, TransparentLayerManager.GetBuildTransparentMode(buildComponentPreFoundation.TerrainBlock.TerrainChunk3Y));

        BuildComponentChunksPreFoundation[buildComponentPreFoundation.TerrainBlock.TerrainChunk3Y] = data;
        ResetTransparenMode();
        return data;
    }

    /// <summary>
    /// Pre T variant: it uses the Pre floor material, has no environment lookup, and takes
    /// visibility from SetMeshRendererTEnabled.
    /// </summary>
    private BuildComponentChunkPreFoundation InitNewBuildComponentChunkPreFoundationT(BuildComponentPreFoundation buildComponentPreFoundation, Transform parent)
    {
        if (BuildComponentChunksPreFoundationT.ContainsKey(buildComponentPreFoundation.TerrainBlock.TerrainChunk3Y))
        {
            return BuildComponentChunksPreFoundationT[buildComponentPreFoundation.TerrainBlock.TerrainChunk3Y];
        }

        GameObject @object = this.CreateGo(parent, "FoundationMeshPreT " + buildComponentPreFoundation.ItemBuildComponent.PSIItem.Title + " | " + buildComponentPreFoundation.TerrainBlock.TerrainChunk3Y.TerrainChunkIndex);
        BuildComponentChunkPreFoundation data = new BuildComponentChunkPreFoundation();
        data.MeshFilter = @object.AddComponent<MeshFilter>();
        data.MeshRenderer = @object.AddComponent<MeshRenderer>();
        data.MeshFilter.sharedMesh = new Mesh();
        data.MeshRenderer.sharedMaterial = BuildWallManager.GetFloorMaterialPre(buildComponentPreFoundation.ItemBuildComponent);

        SetMeshRendererTEnabled(data.MeshRenderer, TransparentLayerManager.GetBuildTransparentMode(buildComponentPreFoundation.TerrainBlock), buildComponentPreFoundation.TerrainBlock.TerrainChunk3Y.TerrainChunkIndex.y, TransparentLayerManager.CAVE_TRANSPARENT_LAYER);
        BuildComponentChunksPreFoundationT[buildComponentPreFoundation.TerrainBlock.TerrainChunk3Y] = data;
        ResetTransparenMode();
        return data;
    }

    /// <summary>
    /// Returns only the normal holder, and throws KeyNotFoundException if the component's chunk has
    /// none.
    /// </summary>
    public BuildComponentChunkFoundation GetBuildComponentChunkFoundation(BuildComponentFoundation buildComponentFoundation)
    {
        return BuildComponentChunksFoundation[buildComponentFoundation.TerrainBlock.TerrainChunk3Y];
    }

    /// <summary>
    /// Recomputes every renderer's enabled flag from its chunk's current transparent mode. Normal
    /// and pre holders use the roof rule; the T maps use the cave-layer rule.
    /// </summary>
    public void ResetTransparenMode()
    {
        foreach (KeyValuePair<TerrainChunk3Y, BuildComponentChunkFoundation> entry in BuildComponentChunksFoundation)
        {
            SetMeshRendererEnabled(entry.Value.MeshRenderer, TransparentLayerManager.GetBuildTransparentMode(entry.Key));
        }

        foreach (KeyValuePair<TerrainChunk3Y, BuildComponentChunkFoundation> entry in BuildComponentChunksFoundationT)
        {
            SetMeshRendererTEnabled(entry.Value.MeshRenderer, TransparentLayerManager.GetBuildTransparentMode(entry.Key), entry.Key.TerrainChunkIndex.y, TransparentLayerManager.CAVE_TRANSPARENT_LAYER);
        }

        foreach (KeyValuePair<TerrainChunk3Y, BuildComponentChunkPreFoundation> entry in BuildComponentChunksPreFoundation)
        {
            SetMeshRendererEnabled(entry.Value.MeshRenderer, TransparentLayerManager.GetBuildTransparentMode(entry.Key));
        }

        foreach (KeyValuePair<TerrainChunk3Y, BuildComponentChunkPreFoundation> entry in BuildComponentChunksPreFoundationT)
        {
            SetMeshRendererTEnabled(entry.Value.MeshRenderer, TransparentLayerManager.GetBuildTransparentMode(entry.Key), entry.Key.TerrainChunkIndex.y, TransparentLayerManager.CAVE_TRANSPARENT_LAYER);
        }
    }

    /// <summary>
    /// The renderer is on exactly when IsRoofVisible(t) is true.
    /// </summary>
    private void SetMeshRendererEnabled(MeshRenderer m, BUILD_TRANSPARENT_MODE t)
    {
        if (TransparentLayerManager.IsRoofVisible(t))
        {
            m.enabled = true;
        }
        else
        {
            m.enabled = false;
        }
    }

    /// <summary>
    /// The renderer is on only when the roof is hidden and the chunk's y is at or below the cave
    /// layer. With the layer at 3: y 2 with the roof hidden gives true, y 4 gives false, and any y
    /// with the roof visible gives false. So with the roof visible only normal meshes show; with it
    /// hidden, only T meshes at y at most 3 show, and above that layer neither mesh shows.
    /// </summary>
    private void SetMeshRendererTEnabled(MeshRenderer m, BUILD_TRANSPARENT_MODE t, int chunkY, int caveTransparentLayer)
    {
        bool transparent = caveTransparentLayer >= chunkY && !TransparentLayerManager.IsRoofVisible(t);
        m.enabled = transparent;
    }

    /// <summary>
    /// Each holder's mesh and GameObject are destroyed before the maps are cleared. Clearing first
    /// would drop the only references and leave those GameObjects alive.
    /// </summary>
    public override void DestroyAll()
    {
        foreach (KeyValuePair<TerrainChunk3Y, BuildComponentChunkFoundation> entry in BuildComponentChunksFoundation)
        {
            entry.Value.DestroyAll();
        }

        foreach (KeyValuePair<TerrainChunk3Y, BuildComponentChunkFoundation> entry in BuildComponentChunksFoundationT)
        {
            entry.Value.DestroyAll();
        }

        foreach (KeyValuePair<TerrainChunk3Y, BuildComponentChunkPreFoundation> entry in BuildComponentChunksPreFoundation)
        {
            entry.Value.DestroyAll();
        }

        foreach (KeyValuePair<TerrainChunk3Y, BuildComponentChunkPreFoundation> entry in BuildComponentChunksPreFoundationT)
        {
            entry.Value.DestroyAll();
        }

        BuildComponentChunksFoundation.Clear();
        BuildComponentChunksFoundationT.Clear();
        BuildComponentChunksPreFoundation.Clear();
        BuildComponentChunksPreFoundationT.Clear();
    }

    /// <summary>
    /// Puts matN on the chunk's normal and T foundation renderers, skipping any map that lacks the
    /// chunk. Pre-foundation holders keep their material.
    /// </summary>
    public override void SetSharedMaterial(TerrainChunk3Y terrainChunk, Material matN, Material matT)
    {
        if (BuildComponentChunksFoundation.ContainsKey(terrainChunk))
        {
            BuildComponentChunksFoundation[terrainChunk].MeshRenderer.sharedMaterial = matN;
        }

        if (BuildComponentChunksFoundationT.ContainsKey(terrainChunk))
        {
            BuildComponentChunksFoundationT[terrainChunk].MeshRenderer.sharedMaterial = matN;
        }
    }

    /// <summary>
    /// Restores the floor material from this total's ItemBuildComponent field, not from each stored
    /// component. It does not reapply any environment material, and it leaves pre-foundation
    /// holders untouched.
    /// </summary>
    public override void ResetMaterial(TerrainChunk3Y terrainChunk)
    {
        if (BuildComponentChunksFoundation.ContainsKey(terrainChunk))
        {
            BuildComponentChunksFoundation[terrainChunk].MeshRenderer.sharedMaterial = BuildWallManager.GetFloorMaterial(this.ItemBuildComponent);
        }

        if (BuildComponentChunksFoundationT.ContainsKey(terrainChunk))
        {
            BuildComponentChunksFoundationT[terrainChunk].MeshRenderer.sharedMaterial = BuildWallManager.GetFloorMaterial(this.ItemBuildComponent);
        }
    }
}
