/*
 * Keeps, per terrain chunk, the meshes of built roofs and of pre-placement roofs, each chunk drawn
 * by a roof-surface renderer and a base renderer. A roof is routed to a chunk by the chunk of its
 * TerrainBlock, and the chunk's objects, meshes and materials are created on first use and reused
 * afterwards. TerrainMeshCreator produces the geometry, either per chunk through RecreateMesh or
 * for every chunk through coroutines that spread work over frames. Visibility follows each chunk's
 * transparency mode, and built roof chunks can have their materials replaced and restored.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BuildComponentChunkRoofTotal : BuildComponentChunkTotal
{
    /// <summary>
    /// Built roof chunks. This is the only dictionary that SetSharedMaterial, ResetMaterial and the
    /// environment material override act on.
    /// </summary>
    public Dictionary<TerrainChunk3Y, BuildComponentChunkRoof> BuildComponentChunksRoof = new Dictionary<TerrainChunk3Y, BuildComponentChunkRoof>();
    public Dictionary<TerrainChunk3Y, BuildComponentChunkPreRoof> BuildComponentChunksPreRoof = new Dictionary<TerrainChunk3Y, BuildComponentChunkPreRoof>();

    public override int GetCount()
    {
        // Counts chunk entries in both dictionaries, including chunks whose roof list
        // RemoveBuildComponent has emptied.
        return BuildComponentChunksRoof.Count + BuildComponentChunksPreRoof.Count;
    }

    /// <summary>
    /// Rebuilds built roof chunks before pre roof chunks. It yields after a chunk only when
    /// BuildMeshManager.LoadCheck() returns true, plus one final frame, so it yields even when both
    /// dictionaries are empty.
    /// </summary>
    public override IEnumerator RecreateAllMeshes()
    {
        foreach (var entry in BuildComponentChunksRoof)
        {
            TerrainMeshCreator.CreateBuildComponentRoofMeshes(entry.Value);
            if (BuildMeshManager.LoadCheck()) { yield return null; }
        }
        foreach (var entry in BuildComponentChunksPreRoof)
        {
            TerrainMeshCreator.CreateBuildComponentRoofMeshesPre(entry.Value);
            if (BuildMeshManager.LoadCheck()) { yield return null; }
        }
        yield return null;
    }

    /// <summary>
    /// Rebuilds only the pre roof chunks, with the same frame-spreading rule.
    /// </summary>
    public override IEnumerator RecreateAllMeshesPre()
    {
        foreach (var entry in BuildComponentChunksPreRoof)
        {
            TerrainMeshCreator.CreateBuildComponentRoofMeshesPre(entry.Value);
            if (BuildMeshManager.LoadCheck()) { yield return null; }
        }
        yield return null;
    }

    /// <summary>
    /// Exact type test: only BuildComponentRoof goes to built roofs. Anything else is cast to
    /// BuildComponentPreRoof, which throws InvalidCastException if it is not one. The roof is
    /// appended without a duplicate check, and no mesh is rebuilt here.
    /// </summary>
    public override void AddBuildComponent(object buildComponent, Transform parent)
    {
        if (buildComponent.GetType() == typeof(BuildComponentRoof))
        {
            BuildComponentChunkRoof buildComponentChunkRoof = InitNewBuildComponentChunkRoof((BuildComponentRoof)buildComponent, parent);
            buildComponentChunkRoof.BuildComponentsRoof.Add((BuildComponentRoof)buildComponent);
        }
        else
        {
            BuildComponentChunkPreRoof buildComponentChunkPreRoof = InitNewBuildComponentChunkPreRoof((BuildComponentPreRoof)buildComponent, parent);
            buildComponentChunkPreRoof.BuildComponentsPreRoof.Add((BuildComponentPreRoof)buildComponent);
        }
    }

    /// <summary>
    /// The roof's chunk must already be in the matching dictionary, or the indexer throws
    /// KeyNotFoundException. The chunk and its objects remain after its last roof is removed.
    /// </summary>
    public override void RemoveBuildComponent(object buildComponent)
    {
        if (buildComponent.GetType() == typeof(BuildComponentRoof))
        {
            BuildComponentChunkRoof buildComponentChunkRoof = BuildComponentChunksRoof[((BuildComponentRoof)buildComponent).TerrainBlock.TerrainChunk3Y];
            buildComponentChunkRoof.BuildComponentsRoof.Remove((BuildComponentRoof)buildComponent);
        }
        else
        {
            BuildComponentChunkPreRoof buildComponentChunkPreRoof = BuildComponentChunksPreRoof[((BuildComponentPreRoof)buildComponent).TerrainBlock.TerrainChunk3Y];
            buildComponentChunkPreRoof.BuildComponentsPreRoof.Remove((BuildComponentPreRoof)buildComponent);
        }
    }
    /// <summary>
    /// Maps a roof to its terrain chunk and to the isPre flag with the same exact type test as
    /// AddBuildComponent, then rebuilds that chunk.
    /// </summary>
    public override void RecreateMesh(object buildComponent)
    {
        if (buildComponent.GetType() == typeof(BuildComponentRoof))
        {
            RecreateMesh(((BuildComponentRoof)buildComponent).TerrainBlock.TerrainChunk3Y, false);
        }
        else
        {
            RecreateMesh(((BuildComponentPreRoof)buildComponent).TerrainBlock.TerrainChunk3Y, true);
        }
    }

    /// <summary>
    /// The isPre flag picks the dictionary: false rebuilds the built roof chunk, true the pre roof
    /// chunk. The chunk must exist in that dictionary.
    /// </summary>
    public override void RecreateMesh(TerrainChunk3Y terrainChunk, bool isPre)
    {
        if (!isPre)
        {
            BuildComponentChunkRoof buildComponentChunkRoof = BuildComponentChunksRoof[terrainChunk];
            TerrainMeshCreator.CreateBuildComponentRoofMeshes(buildComponentChunkRoof);
        }
        else
        {
            BuildComponentChunkPreRoof buildComponentChunkPreRoof = BuildComponentChunksPreRoof[terrainChunk];
            TerrainMeshCreator.CreateBuildComponentRoofMeshesPre(buildComponentChunkPreRoof);
        }
    }

    /// <summary>
    /// Returns the existing chunk or builds one. It creates two objects under parent, one for the
    /// roof surface and one for the base, each with a fresh empty Mesh and a material from the set
    /// BuildWallManager returns for the item. The chunk is stored before visibility is set, and
    /// both renderers get the same mode.
    /// </summary>
    private BuildComponentChunkRoof InitNewBuildComponentChunkRoof(BuildComponentRoof buildComponent, Transform parent)
    {
        if (BuildComponentChunksRoof.ContainsKey(buildComponent.TerrainBlock.TerrainChunk3Y))
        {
            return BuildComponentChunksRoof[buildComponent.TerrainBlock.TerrainChunk3Y];
        }

        BuildWallManager.MaterialRoofSet matSet = BuildWallManager.GetRoofMaterial(buildComponent.ItemBuildComponent);

        GameObject goMeshRoof = CreateGo(parent, "RoofMesh " + buildComponent.ItemBuildComponent.PSIItem.Title + " | " + buildComponent.TerrainBlock.TerrainChunk3Y.TerrainChunkIndex);
        BuildComponentChunkRoof buildComponentChunk = new BuildComponentChunkRoof();
        buildComponentChunk.MeshFilterRoof = goMeshRoof.AddComponent<MeshFilter>();
        buildComponentChunk.MeshRendererRoof = goMeshRoof.AddComponent<MeshRenderer>();
        buildComponentChunk.MeshFilterRoof.sharedMesh = new Mesh();
        buildComponentChunk.MeshRendererRoof.sharedMaterial = matSet.MatRoof;

        GameObject goMeshRoofBase = CreateGo(parent, "RoofBaseMesh " + buildComponent.ItemBuildComponent.PSIItem.Title + " | " + buildComponent.TerrainBlock.TerrainChunk3Y.TerrainChunkIndex);
        buildComponentChunk.MeshFilterBase = goMeshRoofBase.AddComponent<MeshFilter>();
        buildComponentChunk.MeshRendererBase = goMeshRoofBase.AddComponent<MeshRenderer>();
        buildComponentChunk.MeshFilterBase.sharedMesh = new Mesh();
        buildComponentChunk.MeshRendererBase.sharedMaterial = matSet.MatBase;

        // An environment override for this chunk and item replaces both materials: MaterialN goes
        // to the base and MaterialT to the roof surface, the same pairing SetSharedMaterial uses.
        EnvironmentManager.EnvironmentBuildComponentMaterialInfo info = EnvironmentManager.TryGetEnvironmentBuildComponentMaterialInfo(buildComponent.TerrainBlock.TerrainChunk3Y, buildComponent.ItemBuildComponent);
        if (info != null)
        {
            buildComponentChunk.MeshRendererBase.sharedMaterial = info.MaterialN;
            buildComponentChunk.MeshRendererRoof.sharedMaterial = info.MaterialT;
        }

        BuildComponentChunksRoof[buildComponent.TerrainBlock.TerrainChunk3Y] = buildComponentChunk;
        BUILD_TRANSPARENT_MODE t = TransparentLayerManager.GetBuildTransparentMode(buildComponent.TerrainBlock.TerrainChunk3Y);
        SetMeshRendererEnabled(buildComponentChunk.MeshRendererRoof, t);
        SetMeshRendererEnabled(buildComponentChunk.MeshRendererBase, t);

        return buildComponentChunk;
    }

    /// <summary>
    /// Pre roof version. Its materials come from BuildWallManager.GetRoofMaterialPre, which takes
    /// no item, and no environment override is applied.
    /// </summary>
    private BuildComponentChunkPreRoof InitNewBuildComponentChunkPreRoof(BuildComponentPreRoof buildComponent, Transform parent)
    {
        if (BuildComponentChunksPreRoof.ContainsKey(buildComponent.TerrainBlock.TerrainChunk3Y))
        {
            return BuildComponentChunksPreRoof[buildComponent.TerrainBlock.TerrainChunk3Y];
        }

        BuildWallManager.MaterialRoofSet matSet = BuildWallManager.GetRoofMaterialPre();

        GameObject goMeshRoof = CreateGo(parent, "RoofMeshPre " + buildComponent.ItemBuildComponent.PSIItem.Title + " | " + buildComponent.TerrainBlock.TerrainChunk3Y.TerrainChunkIndex);
        BuildComponentChunkPreRoof buildComponentChunk = new BuildComponentChunkPreRoof();
        buildComponentChunk.MeshFilterRoof = goMeshRoof.AddComponent<MeshFilter>();
        buildComponentChunk.MeshRendererRoof = goMeshRoof.AddComponent<MeshRenderer>();
        buildComponentChunk.MeshFilterRoof.sharedMesh = new Mesh();
        buildComponentChunk.MeshRendererRoof.sharedMaterial = matSet.MatRoof;

        GameObject goMeshRoofBase = CreateGo(parent, "RoofBaseMeshPre " + buildComponent.ItemBuildComponent.PSIItem.Title + " | " + buildComponent.TerrainBlock.TerrainChunk3Y.TerrainChunkIndex);
        buildComponentChunk.MeshFilterBase = goMeshRoofBase.AddComponent<MeshFilter>();
        buildComponentChunk.MeshRendererBase = goMeshRoofBase.AddComponent<MeshRenderer>();
        buildComponentChunk.MeshFilterBase.sharedMesh = new Mesh();
        buildComponentChunk.MeshRendererBase.sharedMaterial = matSet.MatBase;

        BuildComponentChunksPreRoof[buildComponent.TerrainBlock.TerrainChunk3Y] = buildComponentChunk;
        BUILD_TRANSPARENT_MODE t = TransparentLayerManager.GetBuildTransparentMode(buildComponent.TerrainBlock.TerrainChunk3Y);
        SetMeshRendererEnabled(buildComponentChunk.MeshRendererRoof, t);
        SetMeshRendererEnabled(buildComponentChunk.MeshRendererBase, t);
        return buildComponentChunk;
    }

    /// <summary>
    /// Sets both renderers of every built and pre roof chunk from the current mode of its key, so a
    /// chunk's roof and base always get the same value.
    /// </summary>
    public void ResetTransparenMode()
    {
        foreach (var item in BuildComponentChunksRoof)
        {
            BUILD_TRANSPARENT_MODE t = TransparentLayerManager.GetBuildTransparentMode(item.Key);
            SetMeshRendererEnabled(item.Value.MeshRendererRoof, t);
            SetMeshRendererEnabled(item.Value.MeshRendererBase, t);
        }
        foreach (var item in BuildComponentChunksPreRoof)
        {
            BUILD_TRANSPARENT_MODE t = TransparentLayerManager.GetBuildTransparentMode(item.Key);
            SetMeshRendererEnabled(item.Value.MeshRendererRoof, t);
            SetMeshRendererEnabled(item.Value.MeshRendererBase, t);
        }
    }

    /// <summary>
    /// A renderer is on exactly when IsRoofVisible(t) is true, for built and pre roofs alike.
    /// </summary>
    private void SetMeshRendererEnabled(MeshRenderer m, BUILD_TRANSPARENT_MODE t)
    {
        m.enabled = TransparentLayerManager.IsRoofVisible(t);
    }

    /// <summary>
    /// Destroys every chunk's objects before clearing the dictionaries, because clearing first
    /// would drop the references needed to reach them.
    /// </summary>
    public override void DestroyAll()
    {
        foreach (var item in BuildComponentChunksRoof)
        {
            item.Value.DestroyAll();
        }
        foreach (var item in BuildComponentChunksPreRoof)
        {
            item.Value.DestroyAll();
        }
        BuildComponentChunksRoof.Clear();
        BuildComponentChunksPreRoof.Clear();
    }

    /// <summary>
    /// Replaces the built roof chunk's materials: matN goes to the base and matT to the roof. An
    /// unknown chunk and pre roof chunks are left alone. ResetTransparenMode then sets visibility
    /// again for every chunk, not just this one.
    /// </summary>
    public override void SetSharedMaterial(TerrainChunk3Y terrainChunk, Material matN, Material matT)
    {
        if (BuildComponentChunksRoof.ContainsKey(terrainChunk))
        {
            BuildComponentChunksRoof[terrainChunk].MeshRendererBase.sharedMaterial = matN;
            BuildComponentChunksRoof[terrainChunk].MeshRendererRoof.sharedMaterial = matT;
        }
        ResetTransparenMode();
    }

    /// <summary>
    /// Puts back the BuildWallManager material set, chosen by the ItemBuildComponent member rather
    /// than by a roof in the chunk. Like SetSharedMaterial, it ignores unknown chunks and then sets
    /// visibility again for all chunks.
    /// </summary>
    public override void ResetMaterial(TerrainChunk3Y terrainChunk)
    {
        if (BuildComponentChunksRoof.ContainsKey(terrainChunk))
        {
            BuildWallManager.MaterialRoofSet matSet = BuildWallManager.GetRoofMaterial(ItemBuildComponent);
            BuildComponentChunksRoof[terrainChunk].MeshRendererBase.sharedMaterial = matSet.MatBase;
            BuildComponentChunksRoof[terrainChunk].MeshRendererRoof.sharedMaterial = matSet.MatRoof;
        }
        ResetTransparenMode();
    }

}

/// <summary>
/// Objects of one built roof chunk: the roof-surface and base renderers with their filters, plus
/// the roofs that belong to the chunk.
/// </summary>
public class BuildComponentChunkRoof
{
    public MeshFilter MeshFilterRoof;
    public MeshRenderer MeshRendererRoof;
    public MeshFilter MeshFilterBase;
    public MeshRenderer MeshRendererBase;
    /// <summary>
    /// Can become empty after removals while the renderers and meshes above stay alive.
    /// </summary>
    public List<BuildComponentRoof> BuildComponentsRoof = new List<BuildComponentRoof>();

    /// <summary>
    /// Clears the list before destroying the objects. Destroys sharedMesh, then mesh (read first,
    /// mesh would copy the shared one and leave it alive), as well as the game object, because the
    /// Mesh assets are not destroyed along with the game object.
    /// </summary>
    public void DestroyAll()
    {
        BuildComponentsRoof.Clear();

        // Each filter is checked on its own, so a chunk missing one filter still has the other
        // pair destroyed. DestroyImmediate removes each object as soon as the call returns rather
        // than at the end of the frame.
        if (MeshFilterRoof != null)
        {
            UnityEngine.Object.DestroyImmediate(MeshFilterRoof.sharedMesh);
            UnityEngine.Object.DestroyImmediate(MeshFilterRoof.mesh);
            UnityEngine.Object.DestroyImmediate(MeshFilterRoof.gameObject);
        }
        if (MeshFilterBase != null)
        {
            UnityEngine.Object.DestroyImmediate(MeshFilterBase.sharedMesh);
            UnityEngine.Object.DestroyImmediate(MeshFilterBase.mesh);
            UnityEngine.Object.DestroyImmediate(MeshFilterBase.gameObject);
        }
    }

}

/// <summary>
/// Same layout as BuildComponentChunkRoof, holding pre roofs instead.
/// </summary>
public class BuildComponentChunkPreRoof {
    public MeshFilter MeshFilterRoof;
    public MeshRenderer MeshRendererRoof;
    public MeshFilter MeshFilterBase;
    public MeshRenderer MeshRendererBase;
    public List<BuildComponentPreRoof> BuildComponentsPreRoof = new List<BuildComponentPreRoof>();

    /// <summary>
    /// Same teardown as BuildComponentChunkRoof.DestroyAll, with each filter checked independently
    /// and destroyed immediately.
    /// </summary>
    public void DestroyAll() {
        BuildComponentsPreRoof.Clear();

        if (MeshFilterRoof != null)
        {
            UnityEngine.Object.DestroyImmediate(MeshFilterRoof.sharedMesh);
            UnityEngine.Object.DestroyImmediate(MeshFilterRoof.mesh);
            UnityEngine.Object.DestroyImmediate(MeshFilterRoof.gameObject);
        }
        if (MeshFilterBase != null)
        {
            UnityEngine.Object.DestroyImmediate(MeshFilterBase.sharedMesh);
            UnityEngine.Object.DestroyImmediate(MeshFilterBase.mesh);
            UnityEngine.Object.DestroyImmediate(MeshFilterBase.gameObject);
        }
    }
}
