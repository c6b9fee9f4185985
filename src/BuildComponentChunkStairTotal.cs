/*
 * Groups stair build components by terrain chunk into four maps: placed stairs and pre stairs,
 * each kept once in a normal set and once in a T set with its own GameObject and renderer.
 * AddBuildComponent puts each component into both the normal and the T chunk for its
 * TerrainChunk3Y, creating chunk objects on first use, and RemoveBuildComponent and RecreateMesh
 * later look those chunks up by the same key. Mesh rebuilding passes the item's Mesh to normal
 * chunks and MeshT to T chunks. Renderer visibility and the T material swap follow each terrain
 * chunk's BUILD_TRANSPARENT_MODE through ResetTransparenMode.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BuildComponentChunkStairTotal : BuildComponentChunkTotal
{
    /// <summary>
    /// Every component added here also goes into the same key of BuildComponentChunksStairT, so
    /// both maps gain matching keys and hold the same components, each with its own renderer.
    /// </summary>
    public Dictionary<TerrainChunk3Y, BuildComponentChunkStair> BuildComponentChunksStair = new Dictionary<TerrainChunk3Y, BuildComponentChunkStair>();
    public Dictionary<TerrainChunk3Y, BuildComponentChunkStair> BuildComponentChunksStairT = new Dictionary<TerrainChunk3Y, BuildComponentChunkStair>();
    /// <summary>
    /// The pre stair maps pair up the same way: a normal chunk and a T chunk for each terrain
    /// chunk.
    /// </summary>
    public Dictionary<TerrainChunk3Y, BuildComponentChunkPreStair> BuildComponentChunksPreStair = new Dictionary<TerrainChunk3Y, BuildComponentChunkPreStair>();
    public Dictionary<TerrainChunk3Y, BuildComponentChunkPreStair> BuildComponentChunksPreStairT = new Dictionary<TerrainChunk3Y, BuildComponentChunkPreStair>();

    /// <summary>
    /// Counts chunk entries, not components. For example, two stairs in one terrain chunk give 2,
    /// one normal and one T entry, and one more pre stair there raises it to 4.
    /// </summary>
    public override int GetCount()
    {
        return this.BuildComponentChunksStair.Count + this.BuildComponentChunksStairT.Count + this.BuildComponentChunksPreStair.Count + this.BuildComponentChunksPreStairT.Count;
    }

    /// <summary>
    /// Rebuilds every chunk mesh in the order stair, stair T, pre, pre T. After each chunk it
    /// yields a frame whenever LoadCheck is true. The dictionaries are enumerated across those
    /// yields, so adding a new terrain chunk while the coroutine is suspended makes the next step
    /// of its enumerator throw InvalidOperationException.
    /// </summary>
    public override IEnumerator RecreateAllMeshes()
    {
        Mesh mesh = ((ItemBuildComponentStair)this.ItemBuildComponent).PropertyStructItemBuildComponentStair.Mesh;
        Mesh meshT = ((ItemBuildComponentStair)this.ItemBuildComponent).PropertyStructItemBuildComponentStair.MeshT;
        foreach (KeyValuePair<TerrainChunk3Y, BuildComponentChunkStair> kvp in this.BuildComponentChunksStair)
        {
            TerrainMeshCreator.CreateBuildComponentStairMeshes(kvp.Value, mesh);
            if (BuildMeshManager.LoadCheck())
            {
                yield return null;
            }
        }
        foreach (KeyValuePair<TerrainChunk3Y, BuildComponentChunkStair> kvp in this.BuildComponentChunksStairT)
        {
            TerrainMeshCreator.CreateBuildComponentStairMeshes(kvp.Value, meshT);
            if (BuildMeshManager.LoadCheck())
            {
                yield return null;
            }
        }
        foreach (KeyValuePair<TerrainChunk3Y, BuildComponentChunkPreStair> kvp in this.BuildComponentChunksPreStair)
        {
            TerrainMeshCreator.CreateBuildComponentStairPreMeshes(kvp.Value, mesh);
            if (BuildMeshManager.LoadCheck())
            {
                yield return null;
            }
        }
        foreach (KeyValuePair<TerrainChunk3Y, BuildComponentChunkPreStair> kvp in this.BuildComponentChunksPreStairT)
        {
            TerrainMeshCreator.CreateBuildComponentStairPreMeshes(kvp.Value, meshT);
            if (BuildMeshManager.LoadCheck())
            {
                yield return null;
            }
        }
        yield break;
    }

    /// <summary>
    /// Same as RecreateAllMeshes but limited to the two pre stair maps, again using Mesh for normal
    /// chunks and MeshT for T chunks.
    /// </summary>
    public override IEnumerator RecreateAllMeshesPre()
    {
        Mesh mesh = ((ItemBuildComponentStair)this.ItemBuildComponent).PropertyStructItemBuildComponentStair.Mesh;
        Mesh meshT = ((ItemBuildComponentStair)this.ItemBuildComponent).PropertyStructItemBuildComponentStair.MeshT;
        foreach (KeyValuePair<TerrainChunk3Y, BuildComponentChunkPreStair> kvp in this.BuildComponentChunksPreStair)
        {
            TerrainMeshCreator.CreateBuildComponentStairPreMeshes(kvp.Value, mesh);
            if (BuildMeshManager.LoadCheck())
            {
                yield return null;
            }
        }
        foreach (KeyValuePair<TerrainChunk3Y, BuildComponentChunkPreStair> kvp in this.BuildComponentChunksPreStairT)
        {
            TerrainMeshCreator.CreateBuildComponentStairPreMeshes(kvp.Value, meshT);
            if (BuildMeshManager.LoadCheck())
            {
                yield return null;
            }
        }
        yield break;
    }

    /// <summary>
    /// Branches on the exact runtime type. Only a BuildComponentStair goes to the stair maps, and
    /// any other object is cast to BuildComponentPreStair. No geometry is built here: the chunk
    /// meshes change only when RecreateMesh or RecreateAllMeshes runs.
    /// </summary>
    public override void AddBuildComponent(object buildComponent, Transform parent)
    {
        if (buildComponent.GetType() == typeof(BuildComponentStair))
        {
            // The normal chunk is fetched or created first, then the T chunk. Each creation ends
            // with ResetTransparenMode, so the second call also refreshes the first chunk.
            BuildComponentChunkStair bcStair = this.InitNewBuildComponentChunk(this.BuildComponentChunksStair, (BuildComponentStair)
                buildComponent, parent, false);
            bcStair.BuildComponents.Add((BuildComponentStair)buildComponent);
            BuildComponentChunkStair bcStairT = this.InitNewBuildComponentChunk(this.BuildComponentChunksStairT, (BuildComponentStair)
                buildComponent, parent, true);
            bcStairT.BuildComponents.Add((BuildComponentStair)buildComponent);
        }
        else
        {
            BuildComponentChunkPreStair bcPreStair = this.InitNewBuildComponentChunkPre(this.BuildComponentChunksPreStair, (
                BuildComponentPreStair)buildComponent, parent, false);
            bcPreStair.BuildComponentsPre.Add((BuildComponentPreStair)buildComponent);
            BuildComponentChunkPreStair bcPreStairT = this.InitNewBuildComponentChunkPre(this.BuildComponentChunksPreStairT, (
                BuildComponentPreStair)buildComponent, parent, true);
            bcPreStairT.BuildComponentsPre.Add((BuildComponentPreStair)buildComponent);
        }
    }

    /// <summary>
    /// The dictionary indexers throw KeyNotFoundException if the component's terrain chunk was
    /// never added. Chunk entries and their GameObjects stay even when their lists become empty,
    /// and the mesh keeps showing the removed piece until RecreateMesh runs.
    /// </summary>
    public override void RemoveBuildComponent(object buildComponent)
    {
        if (buildComponent.GetType() == typeof(BuildComponentStair))
        {
            BuildComponentChunkStair bcStair = this.BuildComponentChunksStair[((BuildComponentStair)buildComponent).TerrainBlock.TerrainChunk3Y];
            bcStair.BuildComponents.Remove((BuildComponentStair)buildComponent);
            BuildComponentChunkStair bcStairT = this.BuildComponentChunksStairT[((BuildComponentStair)buildComponent).TerrainBlock.TerrainChunk3Y];
            bcStairT.BuildComponents.Remove((BuildComponentStair)buildComponent);
        }
        else
        {
            BuildComponentChunkPreStair bcPreStair = this.BuildComponentChunksPreStair[((BuildComponentPreStair)buildComponent).TerrainBlock.TerrainChunk3Y];
            bcPreStair.BuildComponentsPre.Remove((BuildComponentPreStair)buildComponent);
            BuildComponentChunkPreStair bcPreStairT = this.BuildComponentChunksPreStairT[((BuildComponentPreStair)buildComponent).TerrainBlock.TerrainChunk3Y];
            bcPreStairT.BuildComponentsPre.Remove((BuildComponentPreStair)buildComponent);
        }
    }

    /// <summary>
    /// Turns the component's type into the isPre flag: a BuildComponentStair gives false, and
    /// anything else is treated as a BuildComponentPreStair and gives true.
    /// </summary>
    public override void RecreateMesh(object buildComponent)
    {
        if (buildComponent.GetType() == typeof(BuildComponentStair))
        {
            this.RecreateMesh(((BuildComponentStair)buildComponent).TerrainBlock.TerrainChunk3Y, false);
        }
        else
        {
            this.RecreateMesh(((BuildComponentPreStair)buildComponent).TerrainBlock.TerrainChunk3Y, true);
        }
    }

    /// <summary>
    /// Rebuilds the normal and the T mesh of one terrain chunk for the chosen kind. Both entries
    /// must exist, or the indexer throws KeyNotFoundException.
    /// </summary>
    public override void RecreateMesh(TerrainChunk3Y terrainChunk, bool isPre)
    {
        Mesh mesh = ((ItemBuildComponentStair)this.ItemBuildComponent).PropertyStructItemBuildComponentStair.Mesh;
        Mesh meshT = ((ItemBuildComponentStair)this.ItemBuildComponent).PropertyStructItemBuildComponentStair.MeshT;
        if (!isPre)
        {
            BuildComponentChunkStair bcStair = this.BuildComponentChunksStair[terrainChunk];
            TerrainMeshCreator.CreateBuildComponentStairMeshes(bcStair, mesh);
            BuildComponentChunkStair bcStairT = this.BuildComponentChunksStairT[terrainChunk];
            TerrainMeshCreator.CreateBuildComponentStairMeshes(bcStairT, meshT);
        }
        else
        {
            BuildComponentChunkPreStair bcStairPre = this.BuildComponentChunksPreStair[terrainChunk];
            TerrainMeshCreator.CreateBuildComponentStairPreMeshes(bcStairPre, mesh);
            BuildComponentChunkPreStair bcStairTPre = this.BuildComponentChunksPreStairT[terrainChunk];
            TerrainMeshCreator.CreateBuildComponentStairPreMeshes(bcStairTPre, meshT);
        }
    }

    /// <summary>
    /// Returns the existing chunk for the component's terrain chunk if there is one, so repeated
    /// adds share one GameObject and mesh per key. Otherwise it builds a new one, for example one
    /// named "StairsMesh T" followed by the item title and " | 7" for a T chunk at chunk index 7.
    /// </summary>
    private BuildComponentChunkStair InitNewBuildComponentChunk(Dictionary<TerrainChunk3Y, BuildComponentChunkStair> dict, 
        BuildComponentStair buildComponent, Transform parent, bool isT)
    {
        if (dict.ContainsKey(buildComponent.TerrainBlock.TerrainChunk3Y))
        {
            return dict[buildComponent.TerrainBlock.TerrainChunk3Y];
        }
        GameObject gameObject = this.CreateGo(parent, "StairsMesh " + (isT ? "T" : string.Empty) + 
            buildComponent.ItemBuildComponent.PSIItem.Title + " | " + buildComponent.TerrainBlock.TerrainChunk3Y.TerrainChunkIndex);
        BuildComponentChunkStair buildComponentChunkStair = new BuildComponentChunkStair();
        buildComponentChunkStair.MeshFilter = gameObject.AddComponent<MeshFilter>();
        buildComponentChunkStair.MeshRenderer = gameObject.AddComponent<MeshRenderer>();
        // Starts as an empty mesh until a rebuild fills it. DestroyAll later destroys this mesh
        // through sharedMesh.
        buildComponentChunkStair.MeshFilter.sharedMesh = new Mesh();
        BuildWallManager.MaterialTSet materialT = BuildWallManager.GetStairMaterial((ItemBuildComponentStair)buildComponent.ItemBuildComponent);
        buildComponentChunkStair.MaterialN = materialT.MatN;
        buildComponentChunkStair.MaterialT = materialT.MatT;
        // When an environment material entry exists for this terrain chunk and item, it replaces
        // both default stair materials.
        EnvironmentManager.EnvironmentBuildComponentMaterialInfo environmentBuildComponentMaterialInfo =
            EnvironmentManager.TryGetEnvironmentBuildComponentMaterialInfo(buildComponent.TerrainBlock.TerrainChunk3Y, buildComponent.ItemBuildComponent);
        if (environmentBuildComponentMaterialInfo != null)
        {
            buildComponentChunkStair.MaterialN = environmentBuildComponentMaterialInfo.MaterialN;
            buildComponentChunkStair.MaterialT = environmentBuildComponentMaterialInfo.MaterialT;
        }
        buildComponentChunkStair.MeshRenderer.sharedMaterial = buildComponentChunkStair.MaterialN;
        this.SetMeshRendererEnabled(buildComponentChunkStair.MaterialT, buildComponentChunkStair.MaterialT, buildComponentChunkStair.MeshRenderer, TransparentLayerManager.GetBuildTransparentMode(buildComponent.TerrainBlock.TerrainChunk3Y), isT);
        // The chunk is stored before ResetTransparenMode runs, so that pass includes it and sets
        // its visibility and material from the current mode.
        dict[buildComponent.TerrainBlock.TerrainChunk3Y] = buildComponentChunkStair;
        this.ResetTransparenMode();
        return buildComponentChunkStair;
    }

    /// <summary>
    /// Works like InitNewBuildComponentChunk for pre stairs. Its names start with "StairsMeshPre ",
    /// its materials come from GetStairMaterialPre without any item, and no environment override is
    /// applied.
    /// </summary>
    private BuildComponentChunkPreStair InitNewBuildComponentChunkPre(
        Dictionary<TerrainChunk3Y, BuildComponentChunkPreStair> dict, BuildComponentPreStair buildComponentPre, Transform parent, bool isT)
    {
        if (dict.ContainsKey(buildComponentPre.TerrainBlock.TerrainChunk3Y))
        {
            return dict[buildComponentPre.TerrainBlock.TerrainChunk3Y];
        }
        GameObject gameObject = this.CreateGo(parent, "StairsMeshPre " + (isT ? "T" : string.Empty) +
            buildComponentPre.ItemBuildComponent.PSIItem.Title + " | " + buildComponentPre.TerrainBlock.TerrainChunk3Y.TerrainChunkIndex);
        BuildComponentChunkPreStair buildComponentChunkPreStair = new BuildComponentChunkPreStair();
        buildComponentChunkPreStair.MeshFilter = gameObject.AddComponent<MeshFilter>();
        buildComponentChunkPreStair.MeshRenderer = gameObject.AddComponent<MeshRenderer>();
        buildComponentChunkPreStair.MeshFilter.sharedMesh = new Mesh();
        BuildWallManager.MaterialTSet materialT = BuildWallManager.GetStairMaterialPre();
        buildComponentChunkPreStair.MaterialN = materialT.MatN;
        buildComponentChunkPreStair.MaterialT = materialT.MatT;
        buildComponentChunkPreStair.MeshRenderer.sharedMaterial = buildComponentChunkPreStair.MaterialN;
        this.SetMeshRendererEnabled(buildComponentChunkPreStair.MaterialN, buildComponentChunkPreStair.MaterialT, buildComponentChunkPreStair.MeshRenderer, TransparentLayerManager.GetBuildTransparentMode(buildComponentPre.TerrainBlock.TerrainChunk3Y), isT);
        dict[buildComponentPre.TerrainBlock.TerrainChunk3Y] = buildComponentChunkPreStair;
        this.ResetTransparenMode();
        return buildComponentChunkPreStair;
    }

    /// <summary>
    /// Reapplies the visibility rule to every renderer in all four maps using each key's current
    /// mode. Normal chunks pass null materials because the non T branch of SetMeshRendererEnabled
    /// never touches sharedMaterial. T chunks pass their own pair so their material can switch. Its
    /// cost grows with the total number of chunks, and it runs on every chunk creation and material
    /// change.
    /// </summary>
    public void ResetTransparenMode()
    {
        foreach (KeyValuePair<TerrainChunk3Y, BuildComponentChunkStair> kvp in this.BuildComponentChunksStair)
        {
            this.SetMeshRendererEnabled(null, null, kvp.Value.MeshRenderer, TransparentLayerManager.GetBuildTransparentMode(kvp.Key), false);
        }
        foreach (KeyValuePair<TerrainChunk3Y, BuildComponentChunkStair> kvp in this.BuildComponentChunksStairT)
        {
            this.SetMeshRendererEnabled(kvp.Value.MaterialN, kvp.Value.MaterialT, kvp.Value.MeshRenderer, TransparentLayerManager.GetBuildTransparentMode(kvp.Key), true);
        }
        foreach (KeyValuePair<TerrainChunk3Y, BuildComponentChunkPreStair> kvp in this.BuildComponentChunksPreStair)
        {
            this.SetMeshRendererEnabled(null, null, kvp.Value.MeshRenderer, TransparentLayerManager.GetBuildTransparentMode(kvp.Key), false);
        }
        foreach (KeyValuePair<TerrainChunk3Y, BuildComponentChunkPreStair> kvp in this.BuildComponentChunksPreStairT)
        {
            this.SetMeshRendererEnabled(kvp.Value.MaterialN, kvp.Value.MaterialT, kvp.Value.MeshRenderer,
                TransparentLayerManager.GetBuildTransparentMode(kvp.Key), true);
        }
    }

    /// <summary>
    /// For T renderers, enabled comes from IsWallTVisible, and the material is mT only when the
    /// mode is HALF_WALLS_T, otherwise mN. Other renderers take enabled from IsWallVisible and keep
    /// their material. For example, a T chunk in HALF_WALLS_T mode shows mT when IsWallTVisible
    /// allows it.
    /// </summary>
    private void SetMeshRendererEnabled(Material mN, Material mT, MeshRenderer m, BUILD_TRANSPARENT_MODE t, bool isT)
    {
        m.enabled = t != BUILD_TRANSPARENT_MODE.HALF_WALLS_T;
        if (isT)
        {
            m.enabled = TransparentLayerManager.IsWallTVisible(t);
            m.sharedMaterial = (t == BUILD_TRANSPARENT_MODE.HALF_WALLS_T) ? mT : mN;
        }
        else
        {
            m.enabled = TransparentLayerManager.IsWallVisible(t);
        }
    }

    /// <summary>
    /// Destroys each chunk's mesh and GameObject in all four maps, then clears the maps so a later
    /// AddBuildComponent creates fresh chunks. Clearing happens after the loops because changing a
    /// dictionary during foreach throws.
    /// </summary>
    public override void DestroyAll()
    {
        foreach (KeyValuePair<TerrainChunk3Y, BuildComponentChunkStair> kvp in this.BuildComponentChunksStair)
        {
            kvp.Value.DestroyAll();
        }
        foreach (KeyValuePair<TerrainChunk3Y, BuildComponentChunkStair> kvp in this.BuildComponentChunksStairT)
        {
            kvp.Value.DestroyAll();
        }
        foreach (KeyValuePair<TerrainChunk3Y, BuildComponentChunkPreStair> kvp in this.BuildComponentChunksPreStair)
        {
            kvp.Value.DestroyAll();
        }
        foreach (KeyValuePair<TerrainChunk3Y, BuildComponentChunkPreStair> kvp in this.BuildComponentChunksPreStairT)
        {
            kvp.Value.DestroyAll();
        }
        this.BuildComponentChunksStair.Clear();
        this.BuildComponentChunksStairT.Clear();
        this.BuildComponentChunksPreStair.Clear();
        this.BuildComponentChunksPreStairT.Clear();
    }

    /// <summary>
    /// Affects only the two placed stair maps; pre stair chunks keep their materials, and a terrain
    /// chunk with no entry is skipped. Both renderers first get matN, and the following
    /// ResetTransparenMode switches the T renderer to matT when that chunk's mode is HALF_WALLS_T.
    /// </summary>
    public override void SetSharedMaterial(TerrainChunk3Y terrainChunk, Material matN, Material matT)
    {
        if (this.BuildComponentChunksStair.ContainsKey(terrainChunk))
        {
            this.BuildComponentChunksStair[terrainChunk].MaterialN = matN;
            this.BuildComponentChunksStair[terrainChunk].MaterialT = matT;
            this.BuildComponentChunksStair[terrainChunk].MeshRenderer.sharedMaterial = matN;
        }
        if (this.BuildComponentChunksStairT.ContainsKey(terrainChunk))
        {
            this.BuildComponentChunksStairT[terrainChunk].MaterialN = matN;
            this.BuildComponentChunksStairT[terrainChunk].MaterialT = matT;
            this.BuildComponentChunksStairT[terrainChunk].MeshRenderer.sharedMaterial = matN;
        }
        this.ResetTransparenMode();
    }

    /// <summary>
    /// Restores the item's default stair materials for one terrain chunk, replacing any environment
    /// or SetSharedMaterial choice. Pre stair maps are left as they are. ResetTransparenMode then
    /// applies the T material swap again.
    /// </summary>
    public override void ResetMaterial(TerrainChunk3Y terrainChunk)
    {
        if (this.BuildComponentChunksStair.ContainsKey(terrainChunk))
        {
            BuildWallManager.MaterialTSet materialT = BuildWallManager.GetStairMaterial(this.ItemBuildComponent as ItemBuildComponentStair);
            this.BuildComponentChunksStair[terrainChunk].MaterialN = materialT.MatN;
            this.BuildComponentChunksStair[terrainChunk].MaterialT = materialT.MatT;
            this.BuildComponentChunksStair[terrainChunk].MeshRenderer.sharedMaterial = materialT.MatN;
        }
        if (this.BuildComponentChunksStairT.ContainsKey(terrainChunk))
        {
            BuildWallManager.MaterialTSet materialT2 = BuildWallManager.GetStairMaterial(this.ItemBuildComponent as ItemBuildComponentStair);
            this.BuildComponentChunksStairT[terrainChunk].MaterialN = materialT2.MatN;
            this.BuildComponentChunksStairT[terrainChunk].MaterialT = materialT2.MatT;
            this.BuildComponentChunksStairT[terrainChunk].MeshRenderer.sharedMaterial = materialT2.MatN;
        }
        this.ResetTransparenMode();
    }
}
