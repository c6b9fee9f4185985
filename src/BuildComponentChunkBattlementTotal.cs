/*
 * Keeps battlement meshes per terrain chunk in four dictionaries: built and pre battlements, each
 * in a normal set and a transparent set that mirror each other key for key. Adding a component
 * finds or creates its chunk in both sets and, once the components fill every slice, appends a new
 * mesh slice to each. Rebuilding hands a chunk to TerrainMeshCreator for both sets at once. After
 * any change to slices or materials, ResetTransparenMode walks all four dictionaries, so normal
 * slices show unless the chunk's mode is INVISIBLE and transparent slices show only then.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BuildComponentChunkBattlementTotal : BuildComponentChunkTotal
{
    // Normal
    public Dictionary<TerrainChunk3Y, BuildComponentChunkBattlement> BuildComponentChunks = new Dictionary<TerrainChunk3Y, BuildComponentChunkBattlement>();
    // Transparent
    public Dictionary<TerrainChunk3Y, BuildComponentChunkBattlement> BuildComponentChunksT = new Dictionary<TerrainChunk3Y, BuildComponentChunkBattlement>();
    // Normal
    public Dictionary<TerrainChunk3Y, BuildComponentChunkPreBattlement> BuildComponentChunksPre = new Dictionary<TerrainChunk3Y, BuildComponentChunkPreBattlement>();
    // Transparent
    public Dictionary<TerrainChunk3Y, BuildComponentChunkPreBattlement> BuildComponentChunksPreT = new Dictionary<TerrainChunk3Y, BuildComponentChunkPreBattlement>();

    /// <summary>
    /// Counts chunk entries across the four dictionaries, not battlements: a chunk with both built
    /// and pre battlements counts 4, because each kind is stored in a normal and a transparent set.
    /// </summary>
    public override int GetCount()
    {
        return BuildComponentChunks.Count + BuildComponentChunksT.Count
            + BuildComponentChunksPre.Count + BuildComponentChunksPreT.Count;
    }

    // Loading
    // ---------- START REGION ----------
    public override IEnumerator RecreateAllMeshes()
    {
        // Coroutine that rebuilds every chunk, yielding a frame whenever
        // BuildMeshManager.LoadCheck() returns true so the work spreads over frames.
        // RecreateMesh(key, false) rebuilds both the normal and the transparent set and indexes
        // both dictionaries, so every key here must also be in BuildComponentChunksT.
        foreach (KeyValuePair<TerrainChunk3Y, BuildComponentChunkBattlement> entry in BuildComponentChunks)
        {
            RecreateMesh(entry.Key, false);

            if (BuildMeshManager.LoadCheck())
            {
                yield return null;
            }
        }

        foreach (KeyValuePair<TerrainChunk3Y, BuildComponentChunkBattlement> entry in BuildComponentChunksT)
        {
            RecreateMesh(entry.Key, false);

            if (BuildMeshManager.LoadCheck())
            {
                yield return null;
            }
        }

        // Pre chunks go through the pre branch, which likewise needs the key in both
        // BuildComponentChunksPre and BuildComponentChunksPreT.
        foreach (KeyValuePair<TerrainChunk3Y, BuildComponentChunkPreBattlement> entry in BuildComponentChunksPre)
        {
            RecreateMesh(entry.Key, true);

            if (BuildMeshManager.LoadCheck())
            {
                yield return null;
            }
        }

        foreach (KeyValuePair<TerrainChunk3Y, BuildComponentChunkPreBattlement> entry in BuildComponentChunksPreT)
        {
            RecreateMesh(entry.Key, true);

            if (BuildMeshManager.LoadCheck())
            {
                yield return null;
            }
        }

        // Final yield, so the coroutine takes at least one frame even when every dictionary is
        // empty.
        yield return null;
    }

    /// <summary>
    /// Rebuilds pre battlement chunks only, with the same frame yielding as RecreateAllMeshes.
    /// </summary>
    public override IEnumerator RecreateAllMeshesPre()
    {
        foreach (KeyValuePair<TerrainChunk3Y, BuildComponentChunkPreBattlement> entry in BuildComponentChunksPre)
        {
            RecreateMesh(entry.Key, true);

            if (BuildMeshManager.LoadCheck())
            {
                yield return null;
            }
        }

        foreach (KeyValuePair<TerrainChunk3Y, BuildComponentChunkPreBattlement> entry in BuildComponentChunksPre)
        {
            RecreateMesh(entry.Key, true);

            if (BuildMeshManager.LoadCheck())
            {
                yield return null;
            }
        }

        yield return null;
    }
    // ---------- END REGION ----------

    // Edit
    // ---------- START REGION ----------
    // This method should only be called for adding new build component
    public override void AddBuildComponent(object buildComponent, Transform parent)
    {
        // Exact type match: any object that is not exactly BuildComponentBattlement, subclasses
        // included, goes to the pre branch and is cast to BuildComponentPreBattlement, which
        // throws InvalidCastException for any other type.
        if (buildComponent.GetType() == typeof(BuildComponentBattlement))
        {
            // Finds or creates the chunk for the battlement's terrain chunk. A new chunk already
            // has one slice covering indices 0 to MaxBattlementsPerChunk, so the component is
            // added after the lookup.
            BuildComponentChunkBattlement buildComponentChunk = InitNewBuildComponentChunk((BuildComponentBattlement)buildComponent, parent);
            buildComponentChunk.BuildComponents.Add((BuildComponentBattlement)buildComponent);

            BuildComponentChunkBattlement buildComponentChunkT = InitNewBuildComponentChunkT((BuildComponentBattlement)buildComponent, parent);
            buildComponentChunkT.BuildComponents.Add((BuildComponentBattlement)buildComponent);

            // Only the normal chunk is checked; the transparent chunk receives the same components
            // and slices in lockstep. With MaxBattlementsPerChunk 50 and one slice, the 50th add
            // makes the count 50 >= 1*50, so a second slice covering 50 to 100 is appended to
            // both, ready for the 51st battlement.
            if (ChunkLimitReached(buildComponentChunk))
            {
                CreateBuildComponentMesh(buildComponentChunk, buildComponent as BuildComponentBattlement, parent);
                CreateBuildComponentMeshT(buildComponentChunkT, buildComponent as BuildComponentBattlement, parent);
                // New renderers start enabled, so visibility is reapplied to them.
                ResetTransparenMode();
            }
        }
        else
        {
            BuildComponentChunkPreBattlement buildComponentChunkPre = InitNewBuildComponentChunkPre((BuildComponentPreBattlement)buildComponent, parent);
            buildComponentChunkPre.BuildComponentsPre.Add((BuildComponentPreBattlement)buildComponent);

            BuildComponentChunkPreBattlement buildComponentChunkPreT = InitNewBuildComponentChunkPreT((BuildComponentPreBattlement)buildComponent, parent);
            buildComponentChunkPreT.BuildComponentsPre.Add((BuildComponentPreBattlement)buildComponent);

            // Same slice growth rule for pre battlements, checked on the normal pre chunk and
            // mirrored to the transparent one.
            if (ChunkLimitReached(buildComponentChunkPre))
            {
                CreateBuildComponentPreMesh(buildComponentChunkPre, buildComponent as BuildComponentPreBattlement, parent);
                CreateBuildComponentPreMeshT(buildComponentChunkPreT, buildComponent as BuildComponentPreBattlement, parent);
                ResetTransparenMode();
            }
        }
    }

    /// <summary>
    /// Removes the battlement from both the normal and the transparent list of its chunk; the
    /// dictionary indexer throws KeyNotFoundException if the chunk was never added. Slices and
    /// dictionary entries stay even when a list becomes empty, and meshes are not regenerated here;
    /// RecreateMesh rebuilds them from the updated lists.
    /// </summary>
    public override void RemoveBuildComponent(object buildComponent)
    {
        if (buildComponent.GetType() == typeof(BuildComponentBattlement))
        {
            BuildComponentChunkBattlement buildComponentChunk = BuildComponentChunks[(buildComponent as BuildComponentBattlement).TerrainBlock.TerrainChunk3Y];
            buildComponentChunk.BuildComponents.Remove((BuildComponentBattlement)buildComponent);

            BuildComponentChunkBattlement buildComponentChunkT = BuildComponentChunksT[(buildComponent as BuildComponentBattlement).TerrainBlock.TerrainChunk3Y];
            buildComponentChunkT.BuildComponents.Remove((BuildComponentBattlement)buildComponent);
        }
        else
        {
            BuildComponentChunkPreBattlement buildComponentChunkPre = BuildComponentChunksPre[(buildComponent as BuildComponentPreBattlement).TerrainBlock.TerrainChunk3Y];
            buildComponentChunkPre.BuildComponentsPre.Remove((BuildComponentPreBattlement)buildComponent);

            BuildComponentChunkPreBattlement buildComponentChunkPreT = BuildComponentChunksPreT[(buildComponent as BuildComponentPreBattlement).TerrainBlock.TerrainChunk3Y];
            buildComponentChunkPreT.BuildComponentsPre.Remove((BuildComponentPreBattlement)buildComponent);
        }
    }
    // ---------- END REGION ----------

    // Chunk
    // ---------- START REGION ----------
    private bool ChunkLimitReached(BuildComponentChunkBattlement buildComponentChunk)
    {
        // Reads the per-slice capacity from this total's item, not from the component. The chunk
        // counts as full once its battlements reach slice count times capacity: 2 slices of 50
        // give 100, so the 100th battlement triggers a third slice.
        int maxBattlementsPerChunk = ((ItemBuildComponentBattlement)this.ItemBuildComponent).PSIBuildComponentBattlement.MaxBattlementsPerChunk;
        int assumedChunkCount = (buildComponentChunk.BuildComponentChunkMeshBattlements.Count) * maxBattlementsPerChunk;
        return buildComponentChunk.BuildComponents.Count >= assumedChunkCount;
    }

    private bool ChunkLimitReached(BuildComponentChunkPreBattlement buildComponentChunk)
    {
        // Same rule for pre chunks, counting BuildComponentsPre.
        int maxBattlementsPerChunk = ((ItemBuildComponentBattlement)this.ItemBuildComponent).PSIBuildComponentBattlement.MaxBattlementsPerChunk;
        int assumedChunkCount = (buildComponentChunk.BuildComponentChunkMeshBattlements.Count) * maxBattlementsPerChunk;
        return buildComponentChunk.BuildComponentsPre.Count >= assumedChunkCount;
    }
    // ---------- END REGION ----------  

    // Meshes
    // ---------- START REGION ----------
    public override void RecreateMesh(object buildComponent)
    {
        // Dispatches on the exact runtime type to rebuild the battlement's chunk in either the
        // built sets or the pre sets.
        if (buildComponent.GetType() == typeof(BuildComponentBattlement))
        {
            BuildComponentBattlement b = (BuildComponentBattlement)buildComponent;
            RecreateMesh(b.TerrainBlock.TerrainChunk3Y, false);
        }
        else
        {
            BuildComponentPreBattlement b = (BuildComponentPreBattlement)buildComponent;
            RecreateMesh(b.TerrainBlock.TerrainChunk3Y, true);
        }
    }

    /// <summary>
    /// Regenerates the meshes of one chunk in both the normal and the transparent set through
    /// TerrainMeshCreator, passing this total's item. Both dictionaries are read with the indexer,
    /// so the chunk must exist in both or KeyNotFoundException is thrown.
    /// </summary>
    public override void RecreateMesh(TerrainChunk3Y terrainChunk, bool isPre)
    {
        if (!isPre)
        {
            BuildComponentChunkBattlement buildComponentChunk = BuildComponentChunks[terrainChunk];
            TerrainMeshCreator.CreateBuildComponentBattlementMeshes(buildComponentChunk, this.ItemBuildComponent as ItemBuildComponentBattlement);

            BuildComponentChunkBattlement buildComponentChunkT = BuildComponentChunksT[terrainChunk];
            TerrainMeshCreator.CreateBuildComponentBattlementMeshesT(buildComponentChunkT, this.ItemBuildComponent as ItemBuildComponentBattlement);
        }
        else
        {
            BuildComponentChunkPreBattlement buildComponentChunk = BuildComponentChunksPre[terrainChunk];
            TerrainMeshCreator.CreateBuildComponentBattlementPreMeshes(buildComponentChunk, this.ItemBuildComponent as ItemBuildComponentBattlement);

            BuildComponentChunkPreBattlement buildComponentChunkT = BuildComponentChunksPreT[terrainChunk];
            TerrainMeshCreator.CreateBuildComponentBattlementPreMeshesT(buildComponentChunkT, this.ItemBuildComponent as ItemBuildComponentBattlement);
        }
    }
    // ---------- END REGION ----------     

    // Mesh
    // ---------- START REGION ----------
    // Normal
    private BuildComponentChunkBattlement InitNewBuildComponentChunk(BuildComponentBattlement buildComponent, Transform parent)
    {
        // Returns the existing chunk, so a terrain chunk never gets a second holder or a second
        // first slice.
        if (BuildComponentChunks.ContainsKey(buildComponent.TerrainBlock.TerrainChunk3Y))
        {
            return BuildComponentChunks[buildComponent.TerrainBlock.TerrainChunk3Y];
        }

        BuildComponentChunkBattlement buildComponentChunk = new BuildComponentChunkBattlement();

        // Normal material
        buildComponentChunk.MaterialN = BuildWallManager.BattlementMaterials[buildComponent.ItemBuildComponent];
        // Creates the first slice while the slice list is still empty, so its range starts at 0.
        CreateBuildComponentMesh(buildComponentChunk, buildComponent, parent);

        // Stored only after the slice exists, so ResetTransparenMode below already sees the new
        // renderer.
        BuildComponentChunks[buildComponent.TerrainBlock.TerrainChunk3Y] = buildComponentChunk;

        ResetTransparenMode();

        return buildComponentChunk;
    }

    private void CreateBuildComponentMesh(BuildComponentChunkBattlement buildComponentChunk, BuildComponentBattlement buildComponent, Transform parent)
    {
        // Capacity comes from the component's own item here, while ChunkLimitReached reads the
        // total's item.
        int assumedIndexPerChunk = ((ItemBuildComponentBattlement)buildComponent.ItemBuildComponent).PSIBuildComponentBattlement.MaxBattlementsPerChunk;
        // Slices cover consecutive index ranges: with 50 per slice and 2 existing slices, the new
        // one spans 100 to 150.
        int meshStartCount = buildComponentChunk.BuildComponentChunkMeshBattlements.Count * assumedIndexPerChunk;
        int meshEndCount = meshStartCount + assumedIndexPerChunk;

        Material mat = BuildWallManager.BattlementMaterials[buildComponent.ItemBuildComponent];
        // A per-chunk environment material, when one exists, replaces the item's default material
        // for this slice's renderer.
        EnvironmentManager.EnvironmentBuildComponentMaterialInfo p = EnvironmentManager.TryGetEnvironmentBuildComponentMaterialInfo(buildComponent.TerrainBlock.TerrainChunk3Y, buildComponent.ItemBuildComponent);
        if (p != null)
        {
            mat = p.MaterialN;
        }

        // The GameObject name joins the item title, the chunk index and the slice number, so the
        // third slice's name ends in " | 2".
        GameObject goBattlements = CreateGo(parent, "BattlementMesh " +
            buildComponent.ItemBuildComponent.PSIItem.Title + " | " +
            buildComponent.TerrainBlock.TerrainChunk3Y.TerrainChunkIndex + " | " +
            buildComponentChunk.BuildComponentChunkMeshBattlements.Count);
        buildComponentChunk.BuildComponentChunkMeshBattlements.Add(CreateBuildComponentChunkMeshBattlement(goBattlements, mat, meshStartCount, meshEndCount));

        // A second slice with the same index range is made only when the item sets IsUsingMesh2,
        // and it casts no shadows. Its name counts the second list, while its range comes from the
        // first.
        if (((ItemBuildComponentBattlement)buildComponent.ItemBuildComponent).PSIBuildComponentBattlement.IsUsingMesh2)
        {
            GameObject goBattlements2 = CreateGo(parent, "BattlementMesh2 " +
                buildComponent.ItemBuildComponent.PSIItem.Title + " | " +
                buildComponent.TerrainBlock.TerrainChunk3Y.TerrainChunkIndex + " | " +
                buildComponentChunk.BuildComponentChunkMeshBattlements2.Count);
            buildComponentChunk.BuildComponentChunkMeshBattlements2.Add(CreateBuildComponentChunkMeshBattlement(goBattlements2, mat, meshStartCount, meshEndCount, true));
        }
    }

    // Transparent
    private BuildComponentChunkBattlement InitNewBuildComponentChunkT(BuildComponentBattlement buildComponent, Transform parent)
    {
        // Transparent twin of InitNewBuildComponentChunk, kept in BuildComponentChunksT under the
        // same key.
        if (BuildComponentChunksT.ContainsKey(buildComponent.TerrainBlock.TerrainChunk3Y))
        {
            return BuildComponentChunksT[buildComponent.TerrainBlock.TerrainChunk3Y];
        }

        BuildComponentChunkBattlement buildComponentChunk = new BuildComponentChunkBattlement();
        buildComponentChunk.MaterialN = BuildWallManager.BattlementMaterials[buildComponent.ItemBuildComponent];
        CreateBuildComponentMeshT(buildComponentChunk, buildComponent, parent);
        BuildComponentChunksT[buildComponent.TerrainBlock.TerrainChunk3Y] = buildComponentChunk;

        ResetTransparenMode();

        return buildComponentChunk;
    }

    private void CreateBuildComponentMeshT(BuildComponentChunkBattlement buildComponentChunk, BuildComponentBattlement buildComponent, Transform parent)
    {
        int assumedIndexPerChunk = ((ItemBuildComponentBattlement)buildComponent.ItemBuildComponent).PSIBuildComponentBattlement.MaxBattlementsPerChunk;
        // Same range rule as the normal slice; since both sets grow together, matching slices in
        // the two sets cover the same indices.
        int meshStartCount = buildComponentChunk.BuildComponentChunkMeshBattlements.Count * assumedIndexPerChunk;
        int meshEndCount = meshStartCount + assumedIndexPerChunk;

        Material mat = BuildWallManager.BattlementMaterials[buildComponent.ItemBuildComponent];
        EnvironmentManager.EnvironmentBuildComponentMaterialInfo p = EnvironmentManager.TryGetEnvironmentBuildComponentMaterialInfo(buildComponent.TerrainBlock.TerrainChunk3Y, buildComponent.ItemBuildComponent);
        if (p != null)
        {
            mat = p.MaterialN;
        }
        GameObject goBattlements = CreateGo(parent, "BattlementMeshT " +
            buildComponent.ItemBuildComponent.PSIItem.Title + " | " +
            buildComponent.TerrainBlock.TerrainChunk3Y.TerrainChunkIndex + " | " +
            buildComponentChunk.BuildComponentChunkMeshBattlements.Count);
        buildComponentChunk.BuildComponentChunkMeshBattlements.Add(CreateBuildComponentChunkMeshBattlement(goBattlements, mat, meshStartCount, meshEndCount));

        if (((ItemBuildComponentBattlement)buildComponent.ItemBuildComponent).PSIBuildComponentBattlement.IsUsingMesh2)
        {
            GameObject goBattlements2 = CreateGo(parent, "BattlementMeshT2 " +
                buildComponent.ItemBuildComponent.PSIItem.Title + " | " +
                buildComponent.TerrainBlock.TerrainChunk3Y.TerrainChunkIndex + " | " +
                buildComponentChunk.BuildComponentChunkMeshBattlements2.Count);
            buildComponentChunk.BuildComponentChunkMeshBattlements2.Add(CreateBuildComponentChunkMeshBattlement(goBattlements2, mat, meshStartCount, meshEndCount, true));
        }
    }
    // ---------- END REGION ----------
    // Pre Mesh
    // ---------- START REGION ----------
    // Normal
    private BuildComponentChunkPreBattlement InitNewBuildComponentChunkPre(BuildComponentPreBattlement buildComponentPre, Transform parent)
    {
        // Pre chunks take their material from the pre battlement that first creates the chunk;
        // later pre battlements in the same chunk do not change it.
        if (BuildComponentChunksPre.ContainsKey(buildComponentPre.TerrainBlock.TerrainChunk3Y))
        {
            return BuildComponentChunksPre[buildComponentPre.TerrainBlock.TerrainChunk3Y];
        }

        BuildComponentChunkPreBattlement buildComponentChunkPre = new BuildComponentChunkPreBattlement();
        buildComponentChunkPre.MaterialN = buildComponentPre.MaterialN;
        CreateBuildComponentPreMesh(buildComponentChunkPre, buildComponentPre, parent);
        BuildComponentChunksPre[buildComponentPre.TerrainBlock.TerrainChunk3Y] = buildComponentChunkPre;

        ResetTransparenMode();

        return buildComponentChunkPre;
    }

    private void CreateBuildComponentPreMesh(BuildComponentChunkPreBattlement buildComponentChunkPre, BuildComponentPreBattlement buildComponentPre, Transform parent)
    {
        // Pre slices use the chunk's MaterialN directly, with no environment material lookup, and
        // follow the same rule of slice count times capacity for their ranges.
        int assumedIndexPerChunk = ((ItemBuildComponentBattlement)buildComponentPre.ItemBuildComponent).PSIBuildComponentBattlement.MaxBattlementsPerChunk;
        int meshStartCount = buildComponentChunkPre.BuildComponentChunkMeshBattlements.Count * assumedIndexPerChunk;
        int meshEndCount = meshStartCount + assumedIndexPerChunk;

        GameObject goBattlementsPre = CreateGo(parent, "BattlementMeshPre " +
            buildComponentPre.ItemBuildComponent.PSIItem.Title + " | " +
            buildComponentPre.TerrainBlock.TerrainChunk3Y.TerrainChunkIndex + " | " +
            buildComponentChunkPre.BuildComponentChunkMeshBattlements.Count);
        buildComponentChunkPre.BuildComponentChunkMeshBattlements.Add(CreateBuildComponentChunkMeshBattlement(goBattlementsPre, buildComponentChunkPre.MaterialN, meshStartCount, meshEndCount));

        if (((ItemBuildComponentBattlement)buildComponentPre.ItemBuildComponent).PSIBuildComponentBattlement.IsUsingMesh2)
        {
            GameObject goBattlementsPre2 = CreateGo(parent, "BattlementMeshPre " +
                buildComponentPre.ItemBuildComponent.PSIItem.Title + " | " +
                buildComponentPre.TerrainBlock.TerrainChunk3Y.TerrainChunkIndex + " | " +
                buildComponentChunkPre.BuildComponentChunkMeshBattlements2.Count);
            buildComponentChunkPre.BuildComponentChunkMeshBattlements2.Add(CreateBuildComponentChunkMeshBattlement(goBattlementsPre2, buildComponentChunkPre.MaterialN, meshStartCount, meshEndCount, true));
        }
    }

    // Transparent
    private BuildComponentChunkPreBattlement InitNewBuildComponentChunkPreT(BuildComponentPreBattlement buildComponentPre, Transform parent)
    {
        // Transparent twin of the pre chunk setup, stored in BuildComponentChunksPreT.
        if (BuildComponentChunksPreT.ContainsKey(buildComponentPre.TerrainBlock.TerrainChunk3Y))
        {
            return BuildComponentChunksPreT[buildComponentPre.TerrainBlock.TerrainChunk3Y];
        }

        BuildComponentChunkPreBattlement buildComponentChunkPre = new BuildComponentChunkPreBattlement();
        buildComponentChunkPre.MaterialN = buildComponentPre.MaterialN;
        CreateBuildComponentPreMeshT(buildComponentChunkPre, buildComponentPre, parent);
        BuildComponentChunksPreT[buildComponentPre.TerrainBlock.TerrainChunk3Y] = buildComponentChunkPre;

        ResetTransparenMode();

        return buildComponentChunkPre;
    }

    private void CreateBuildComponentPreMeshT(BuildComponentChunkPreBattlement buildComponentChunkPre, BuildComponentPreBattlement buildComponentPre, Transform parent)
    {
        int assumedIndexPerChunk = ((ItemBuildComponentBattlement)buildComponentPre.ItemBuildComponent).PSIBuildComponentBattlement.MaxBattlementsPerChunk;
        int meshStartCount = buildComponentChunkPre.BuildComponentChunkMeshBattlements.Count * assumedIndexPerChunk;
        int meshEndCount = meshStartCount + assumedIndexPerChunk;

        GameObject goBattlementsPre = CreateGo(parent, "BattlementMeshPreT " +
            buildComponentPre.ItemBuildComponent.PSIItem.Title + " | " +
            buildComponentPre.TerrainBlock.TerrainChunk3Y.TerrainChunkIndex + " | " +
            buildComponentChunkPre.BuildComponentChunkMeshBattlements.Count);
        buildComponentChunkPre.BuildComponentChunkMeshBattlements.Add(CreateBuildComponentChunkMeshBattlement(goBattlementsPre, buildComponentChunkPre.MaterialN, meshStartCount, meshEndCount));

        if (((ItemBuildComponentBattlement)buildComponentPre.ItemBuildComponent).PSIBuildComponentBattlement.IsUsingMesh2)
        {
            GameObject goBattlementsPre2 = CreateGo(parent, "BattlementMeshPreT " +
                buildComponentPre.ItemBuildComponent.PSIItem.Title + " | " +
                buildComponentPre.TerrainBlock.TerrainChunk3Y.TerrainChunkIndex + " | " +
                buildComponentChunkPre.BuildComponentChunkMeshBattlements2.Count);
            buildComponentChunkPre.BuildComponentChunkMeshBattlements2.Add(CreateBuildComponentChunkMeshBattlement(goBattlementsPre2, buildComponentChunkPre.MaterialN, meshStartCount, meshEndCount, true));
        }
    }
    // ---------- END REGION ----------

    private BuildComponentChunkMeshBattlement CreateBuildComponentChunkMeshBattlement(GameObject goFoundations, Material m, int startIndex, int endIndex, bool isMesh2 = false)
    {
        // Adds a MeshFilter and a MeshRenderer to the given GameObject and gives the filter a
        // fresh empty Mesh, so each slice owns its mesh and DestroyAll can destroy it. The
        // material is set as sharedMaterial, so renderers share it instead of getting per-renderer
        // copies.
        BuildComponentChunkMeshBattlement buildComponentChunkMesh = new BuildComponentChunkMeshBattlement();
        buildComponentChunkMesh.MeshFilter = goFoundations.AddComponent<MeshFilter>();
        buildComponentChunkMesh.MeshFilter.sharedMesh = new Mesh();
        buildComponentChunkMesh.MeshRenderer = goFoundations.AddComponent<MeshRenderer>();
        buildComponentChunkMesh.MeshRenderer.sharedMaterial = m;
        buildComponentChunkMesh.StartIndex = startIndex;
        buildComponentChunkMesh.EndIndex = endIndex;

        if (isMesh2)
        {
            // Second-mesh slices never cast shadows.
            buildComponentChunkMesh.MeshRenderer.shadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.Off;
        }

        return buildComponentChunkMesh;
    }

    /// <summary>
    /// Recomputes the enabled flag of every renderer in all four dictionaries from each chunk's
    /// build transparent mode. It covers every chunk, not only the changed one, and runs after each
    /// new chunk, new slice or material change.
    /// </summary>
    public void ResetTransparenMode()
    {
        // Normal
        foreach (KeyValuePair<TerrainChunk3Y, BuildComponentChunkBattlement> kvp in BuildComponentChunks)
        {
            foreach (BuildComponentChunkMeshBattlement m in kvp.Value.BuildComponentChunkMeshBattlements)
            {
                // Normal slices show in every mode except INVISIBLE.
                SetMeshRendererEnabled(kvp.Value.MaterialN, m.MeshRenderer, TransparentLayerManager.GetBuildTransparentMode(kvp.Key));
            }

            foreach (BuildComponentChunkMeshBattlement m in kvp.Value.BuildComponentChunkMeshBattlements2)
            {
                SetMeshRendererEnabled(kvp.Value.MaterialN, m.MeshRenderer, TransparentLayerManager.GetBuildTransparentMode(kvp.Key));
            }
        }

        // Transparent
        foreach (KeyValuePair<TerrainChunk3Y, BuildComponentChunkBattlement> kvp in BuildComponentChunksT)
        {
            foreach (BuildComponentChunkMeshBattlement m in kvp.Value.BuildComponentChunkMeshBattlements)
            {
                // Transparent slices use the stricter rule in SetMeshRendererEnabledT, given the
                // chunk's y index and the cave transparent layer.
                SetMeshRendererEnabledT(kvp.Value.MaterialN, m.MeshRenderer, TransparentLayerManager.GetBuildTransparentMode(kvp.Key), kvp.Key.TerrainChunkIndex.y, TransparentLayerManager.CAVE_TRANSPARENT_LAYER);
            }

            foreach (BuildComponentChunkMeshBattlement m in kvp.Value.BuildComponentChunkMeshBattlements2)
            {
                SetMeshRendererEnabledT(kvp.Value.MaterialN, m.MeshRenderer, TransparentLayerManager.GetBuildTransparentMode(kvp.Key), kvp.Key.TerrainChunkIndex.y, TransparentLayerManager.CAVE_TRANSPARENT_LAYER);
            }
        }

        // Normal
        foreach (KeyValuePair<TerrainChunk3Y, BuildComponentChunkPreBattlement> kvp in BuildComponentChunksPre)
        {
            foreach (BuildComponentChunkMeshBattlement m in kvp.Value.BuildComponentChunkMeshBattlements)
            {
                SetMeshRendererEnabled(kvp.Value.MaterialN, m.MeshRenderer, TransparentLayerManager.GetBuildTransparentMode(kvp.Key));
            }

            foreach (BuildComponentChunkMeshBattlement m in kvp.Value.BuildComponentChunkMeshBattlements2)
            {
                SetMeshRendererEnabled(kvp.Value.MaterialN, m.MeshRenderer, TransparentLayerManager.GetBuildTransparentMode(kvp.Key));
            }
        }

        // Transparent
        foreach (KeyValuePair<TerrainChunk3Y, BuildComponentChunkPreBattlement> kvp in BuildComponentChunksPreT)
        {
            foreach (BuildComponentChunkMeshBattlement m in kvp.Value.BuildComponentChunkMeshBattlements)
            {
                SetMeshRendererEnabledT(kvp.Value.MaterialN, m.MeshRenderer, TransparentLayerManager.GetBuildTransparentMode(kvp.Key), kvp.Key.TerrainChunkIndex.y, TransparentLayerManager.CAVE_TRANSPARENT_LAYER);
            }

            foreach (BuildComponentChunkMeshBattlement m in kvp.Value.BuildComponentChunkMeshBattlements2)
            {
                SetMeshRendererEnabledT(kvp.Value.MaterialN, m.MeshRenderer, TransparentLayerManager.GetBuildTransparentMode(kvp.Key), kvp.Key.TerrainChunkIndex.y, TransparentLayerManager.CAVE_TRANSPARENT_LAYER);
            }
        }
    }

    /// <summary>
    /// Enabled for any mode other than INVISIBLE, so normal slices hide exactly in the mode where
    /// their transparent twins can show.
    /// </summary>
    private void SetMeshRendererEnabled(Material mN, MeshRenderer m, BUILD_TRANSPARENT_MODE t)
    {
        m.enabled = t != BUILD_TRANSPARENT_MODE.INVISIBLE;
    }

    // Transparent
    private void SetMeshRendererEnabledT(Material mN, MeshRenderer m, BUILD_TRANSPARENT_MODE t, int chunkY, int caveTransparentLayer)
    {
        // Enabled only when the mode is INVISIBLE and the chunk's y is at or below the cave layer.
        // With layer 4, chunks at y 4 or lower show and y 5 hides, and any other mode hides all
        // transparent slices.
        m.enabled = caveTransparentLayer >= chunkY && t == BUILD_TRANSPARENT_MODE.INVISIBLE;
    }

    // Destroy
    // ---------- START REGION ----------
    public override void DestroyAll()
    {
        // Destroys the mesh and GameObject of every slice in all four sets, then clears the
        // dictionaries so no key points at destroyed objects.
        foreach (KeyValuePair<TerrainChunk3Y, BuildComponentChunkBattlement> kvp in BuildComponentChunks)
        {
            kvp.Value.DestroyAll();
        }
        foreach (KeyValuePair<TerrainChunk3Y, BuildComponentChunkBattlement> kvp in BuildComponentChunksT)
        {
            kvp.Value.DestroyAll();
        }
        foreach (KeyValuePair<TerrainChunk3Y, BuildComponentChunkPreBattlement> kvp in BuildComponentChunksPre)
        {
            kvp.Value.DestroyAll();
        }
        foreach (KeyValuePair<TerrainChunk3Y, BuildComponentChunkPreBattlement> kvp in BuildComponentChunksPreT)
        {
            kvp.Value.DestroyAll();
        }

        BuildComponentChunks.Clear();
        BuildComponentChunksT.Clear();
        BuildComponentChunksPre.Clear();
        BuildComponentChunksPreT.Clear();
    }
    // ---------- END REGION ---------- 

    public override void SetSharedMaterial(TerrainChunk3Y terrainChunk, Material matN, Material matT)
    {
        // Gives both the normal and the transparent chunk matN, storing it in MaterialN and on
        // every renderer of both slice lists; pre chunks keep their material, and a chunk missing
        // from a dictionary is skipped.
        if (BuildComponentChunks.ContainsKey(terrainChunk))
        {
            BuildComponentChunks[terrainChunk].MaterialN = matN;

            foreach (BuildComponentChunkMeshBattlement m in BuildComponentChunks[terrainChunk].BuildComponentChunkMeshBattlements)
            {
                m.MeshRenderer.sharedMaterial = matN;
            }

            foreach (BuildComponentChunkMeshBattlement m in BuildComponentChunks[terrainChunk].BuildComponentChunkMeshBattlements2)
            {
                m.MeshRenderer.sharedMaterial = matN;
            }
        }

        if (BuildComponentChunksT.ContainsKey(terrainChunk))
        {
            BuildComponentChunksT[terrainChunk].MaterialN = matN;

            foreach (BuildComponentChunkMeshBattlement m in BuildComponentChunksT[terrainChunk].BuildComponentChunkMeshBattlements)
            {
                m.MeshRenderer.sharedMaterial = matN;
            }

            foreach (BuildComponentChunkMeshBattlement m in BuildComponentChunksT[terrainChunk].BuildComponentChunkMeshBattlements2)
            {
                m.MeshRenderer.sharedMaterial = matN;
            }
        }

        ResetTransparenMode();
    }

    public override void ResetMaterial(TerrainChunk3Y terrainChunk)
    {
        // Restores the default material of this total's item on both sets of the chunk, replacing
        // whatever SetSharedMaterial or an environment override set; pre chunks are untouched.
        if (BuildComponentChunks.ContainsKey(terrainChunk))
        {
            Material mat = BuildWallManager.BattlementMaterials[this.ItemBuildComponent];
            BuildComponentChunks[terrainChunk].MaterialN = mat;

            foreach (BuildComponentChunkMeshBattlement m in BuildComponentChunks[terrainChunk].BuildComponentChunkMeshBattlements)
            {
                m.MeshRenderer.sharedMaterial = mat;
            }
            foreach (BuildComponentChunkMeshBattlement m in BuildComponentChunks[terrainChunk].BuildComponentChunkMeshBattlements2)
            {
                m.MeshRenderer.sharedMaterial = mat;
            }
        }

        if (BuildComponentChunksT.ContainsKey(terrainChunk))
        {
            Material mat = BuildWallManager.BattlementMaterials[this.ItemBuildComponent];
            BuildComponentChunksT[terrainChunk].MaterialN = mat;

            foreach (BuildComponentChunkMeshBattlement m in BuildComponentChunksT[terrainChunk].BuildComponentChunkMeshBattlements)
            {
                m.MeshRenderer.sharedMaterial = mat;
            }
            foreach (BuildComponentChunkMeshBattlement m in BuildComponentChunksT[terrainChunk].BuildComponentChunkMeshBattlements2)
            {
                m.MeshRenderer.sharedMaterial = mat;
            }
        }

        ResetTransparenMode();
    }
}
