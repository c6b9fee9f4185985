/*
 * Keeps, per terrain chunk, the meshes that draw power cables and their pre-placement versions,
 * each in two variants: a normal one shown while roofs are visible, and a T one shown under the
 * cave transparency layer while roofs are hidden. AddBuildComponent and RemoveBuildComponent route
 * a cable to a chunk by the chunk of its TerrainBlockMesh, create chunk entries on first use and
 * update both variants together. RecreateMesh rebuilds one chunk's pair through
 * TerrainMeshCreator, and the coroutines rebuild every chunk while spreading the work over frames.
 * ResetTransparenMode applies the current transparency modes again, and DestroyAll tears
 * everything down.
 */
using System.Collections.Generic;
using System.Collections;
using UnityEngine;

public class BuildComponentChunkPowerCableTotal : BuildComponentChunkTotal
{
    /// <summary>
    /// Normal-variant cable chunks, keyed by terrain chunk. In this class only DestroyAll removes
    /// entries, so a chunk stays here after its last cable is removed.
    /// </summary>
    public Dictionary<TerrainChunk3Y, BuildComponentChunkPowerCable> BuildComponentChunksPowerCable = new Dictionary<TerrainChunk3Y, BuildComponentChunkPowerCable>();
    public Dictionary<TerrainChunk3Y, BuildComponentChunkPrePowerCable> BuildComponentChunksPrePowerCable = new Dictionary<TerrainChunk3Y, BuildComponentChunkPrePowerCable>();
    /// <summary>
    /// T-variant counterparts, keyed the same way. AddBuildComponent puts each cable into both the
    /// normal and the T dictionary, so a chunk that receives a cable gets an entry in each.
    /// </summary>
    public Dictionary<TerrainChunk3Y, BuildComponentChunkPowerCable> BuildComponentChunksPowerCableT = new Dictionary<TerrainChunk3Y, BuildComponentChunkPowerCable>();
    public Dictionary<TerrainChunk3Y, BuildComponentChunkPrePowerCable> BuildComponentChunksPrePowerCableT = new Dictionary<TerrainChunk3Y, BuildComponentChunkPrePowerCable>();


    /// <summary>
    /// Holds the material of the most recently created normal or T cable chunk. It is overwritten
    /// only when a new chunk is built, not when an existing one is reused.
    /// </summary>
    public Material MaterialN;
    /// <summary>
    /// Same as MaterialN, but for pre-cable chunks, and taken from the pre cable's MaterialN.
    /// </summary>
    public Material MaterialPreN;
    public override int GetCount()
    {
        // Counts chunk entries, not cables. For example, one cable in one chunk yields 2 (normal
        // plus T), and a chunk whose cables were all removed still counts.
        return BuildComponentChunksPowerCable.Count + BuildComponentChunksPowerCableT.Count + BuildComponentChunksPrePowerCable.Count + BuildComponentChunksPrePowerCableT.Count;
    }

    /// <summary>
    /// Coroutine that rebuilds every chunk in all four dictionaries: normal before T, and built
    /// cables before pre cables. After a chunk it yields a frame only when
    /// BuildMeshManager.LoadCheck() returns true. The final yield makes the coroutine take at least
    /// one frame even when every dictionary is empty.
    /// </summary>
    public override IEnumerator RecreateAllMeshes()
    {
        foreach (var entry in BuildComponentChunksPowerCable)
        {
            TerrainMeshCreator.CreateBuildComponentPowerCableMeshes(entry.Value);
            if (BuildMeshManager.LoadCheck()) { yield return null; }
        }
        foreach (var entry in BuildComponentChunksPowerCableT)
        {
            TerrainMeshCreator.CreateBuildComponentPowerCableMeshesT(entry.Value);
            if (BuildMeshManager.LoadCheck()) { yield return null; }
        }
        foreach (var entry in BuildComponentChunksPrePowerCable)
        {
            TerrainMeshCreator.CreateBuildComponentPrePowerCableMeshes(entry.Value);
            if (BuildMeshManager.LoadCheck()) { yield return null; }
        }
        foreach (var entry in BuildComponentChunksPrePowerCableT)
        {
            TerrainMeshCreator.CreateBuildComponentPrePowerCableMeshesT(entry.Value);
            if (BuildMeshManager.LoadCheck()) { yield return null; }
        }
        yield return null;
    }

    /// <summary>
    /// Uses the same frame-spread rebuild, limited to the two pre-cable dictionaries, so built
    /// cable meshes are left untouched.
    /// </summary>
    public override IEnumerator RecreateAllMeshesPre()
    {
        foreach (var entry in BuildComponentChunksPrePowerCable)
        {
            TerrainMeshCreator.CreateBuildComponentPrePowerCableMeshes(entry.Value);
            if (BuildMeshManager.LoadCheck()) { yield return null; }
        }
        foreach (var entry in BuildComponentChunksPrePowerCableT)
        {
            TerrainMeshCreator.CreateBuildComponentPrePowerCableMeshesT(entry.Value);
            if (BuildMeshManager.LoadCheck()) { yield return null; }
        }
        yield return null;
    }

    /// <summary>
    /// Dispatch uses the exact runtime type, so only BuildComponentPowerCable goes to the cable
    /// dictionaries. Any other object, even a subclass of it, is cast to
    /// BuildComponentPrePowerCable, and that cast throws InvalidCastException if it is not one.
    /// </summary>
    public override void AddBuildComponent(object buildComponent, Transform parent)
    {
        if (buildComponent.GetType() == typeof(BuildComponentPowerCable))
        {
            // Gets or creates the chunk for the cable's terrain chunk, then appends the cable.
            // List.Add does no duplicate check, so adding the same cable twice lists it twice.
            BuildComponentChunkPowerCable buildComponentChunkPowerCable = InitNewBuildComponentChunkPowerCable((BuildComponentPowerCable)buildComponent, parent);
            buildComponentChunkPowerCable.BuildComponentsPowerCables.Add((BuildComponentPowerCable)buildComponent);
            // The same cable also goes into the T chunk, so both visibility variants hold the same
            // cables when their meshes are rebuilt.
            BuildComponentChunkPowerCable buildComponentChunkPowerCableT = InitNewBuildComponentChunkPowerCableT((BuildComponentPowerCable)buildComponent, parent);
            buildComponentChunkPowerCableT.BuildComponentsPowerCables.Add((BuildComponentPowerCable)buildComponent);
        }
        else
        {
            BuildComponentChunkPrePowerCable buildComponentChunkPrePowerCable = InitNewBuildComponentChunkPrePowerCable((BuildComponentPrePowerCable)buildComponent, parent);
            buildComponentChunkPrePowerCable.BuildComponentsPrePowerCables.Add((BuildComponentPrePowerCable)buildComponent);
            BuildComponentChunkPrePowerCable buildComponentChunkPrePowerCableT = InitNewBuildComponentChunkPrePowerCableT((BuildComponentPrePowerCable)buildComponent, parent);
            buildComponentChunkPrePowerCableT.BuildComponentsPrePowerCables.Add((BuildComponentPrePowerCable)buildComponent);
        }
    }

    /// <summary>
    /// Uses the dictionary indexer, so the cable's terrain chunk must already have entries in both
    /// dictionaries, or KeyNotFoundException is thrown. List.Remove drops only the first match. No
    /// mesh is rebuilt here, and the chunk and its renderer stay even when the list becomes empty.
    /// </summary>
    public override void RemoveBuildComponent(object buildComponent)
    {
        if (buildComponent.GetType() == typeof(BuildComponentPowerCable))
        {
            BuildComponentChunkPowerCable buildComponentChunkPowerCable = BuildComponentChunksPowerCable[((BuildComponentPowerCable)buildComponent).TerrainBlockMesh.TerrainChunk3Y];
            buildComponentChunkPowerCable.BuildComponentsPowerCables.Remove((BuildComponentPowerCable)buildComponent);
            BuildComponentChunkPowerCable buildComponentChunkPowerCableT = BuildComponentChunksPowerCableT[((BuildComponentPowerCable)buildComponent).TerrainBlockMesh.TerrainChunk3Y];
            buildComponentChunkPowerCableT.BuildComponentsPowerCables.Remove((BuildComponentPowerCable)buildComponent);
        }
        else
        {
            BuildComponentChunkPrePowerCable buildComponentChunkPrePowerCable = BuildComponentChunksPrePowerCable[((BuildComponentPrePowerCable)buildComponent).TerrainBlockMesh.TerrainChunk3Y];
            buildComponentChunkPrePowerCable.BuildComponentsPrePowerCables.Remove((BuildComponentPrePowerCable)buildComponent);
            BuildComponentChunkPrePowerCable buildComponentChunkPrePowerCableT = BuildComponentChunksPrePowerCableT[((BuildComponentPrePowerCable)buildComponent).TerrainBlockMesh.TerrainChunk3Y];
            buildComponentChunkPrePowerCableT.BuildComponentsPrePowerCables.Remove((BuildComponentPrePowerCable)buildComponent);
        }
    }

    /// <summary>
    /// The isPre flag picks which pair to rebuild: false rebuilds the normal and T cable meshes,
    /// true the normal and T pre-cable meshes. Both dictionaries of the chosen pair must contain
    /// terrainChunk3Y, or the indexer throws.
    /// </summary>
    public override void RecreateMesh(TerrainChunk3Y terrainChunk3Y, bool isPre)
    {
        if (!isPre)
        {
            BuildComponentChunkPowerCable buildComponentChunkPowerCable = BuildComponentChunksPowerCable[terrainChunk3Y];
            TerrainMeshCreator.CreateBuildComponentPowerCableMeshes(buildComponentChunkPowerCable);

            BuildComponentChunkPowerCable buildComponentChunkPowerCableT = BuildComponentChunksPowerCableT[terrainChunk3Y];
            TerrainMeshCreator.CreateBuildComponentPowerCableMeshesT(buildComponentChunkPowerCableT);
        }
        else
        {
            BuildComponentChunkPrePowerCable buildComponentChunkPrePowerCable = BuildComponentChunksPrePowerCable[terrainChunk3Y];
            TerrainMeshCreator.CreateBuildComponentPrePowerCableMeshes(buildComponentChunkPrePowerCable);

            BuildComponentChunkPrePowerCable buildComponentChunkPrePowerCableT = BuildComponentChunksPrePowerCableT[terrainChunk3Y];
            TerrainMeshCreator.CreateBuildComponentPrePowerCableMeshesT(buildComponentChunkPrePowerCableT);
        }
    }


    /// <summary>
    /// Returns the existing chunk for the cable's terrain chunk, or builds one. It creates a new
    /// BuildComponentPowerCableMesh and initialises it under parent with the cable's material and a
    /// name made from the item title and chunk index. The chunk is stored first, and then its
    /// renderer is enabled or disabled from the chunk's current transparency mode.
    /// </summary>
    private BuildComponentChunkPowerCable InitNewBuildComponentChunkPowerCable(BuildComponentPowerCable buildComponentPowerCable, Transform parent)
    {
        if (BuildComponentChunksPowerCable.ContainsKey(buildComponentPowerCable.TerrainBlockMesh.TerrainChunk3Y))
        {
            return BuildComponentChunksPowerCable[buildComponentPowerCable.TerrainBlockMesh.TerrainChunk3Y];
        }

        MaterialN = buildComponentPowerCable.MaterialBuildComponentPowerCable;
        BuildComponentChunkPowerCable buildComponentChunkPowerCable = new BuildComponentChunkPowerCable();
        buildComponentChunkPowerCable.RoofZoneMeshes = new BuildComponentPowerCableMesh();
        buildComponentChunkPowerCable.RoofZoneMeshes.Init(parent, MaterialN, "PowerCableMesh " + buildComponentPowerCable.ItemBuildComponent.PSIItem.Title + " | " + buildComponentPowerCable.TerrainBlockMesh.TerrainChunk3Y.TerrainChunkIndex);
        BuildComponentChunksPowerCable[buildComponentPowerCable.TerrainBlockMesh.TerrainChunk3Y] = buildComponentChunkPowerCable;
        SetMeshRendererEnabled(buildComponentChunkPowerCable.RoofZoneMeshes.MeshRenderer, TransparentLayerManager.GetBuildTransparentMode(buildComponentPowerCable.TerrainBlockMesh.TerrainChunk3Y));
        return buildComponentChunkPowerCable;
    }


    /// <summary>
    /// T counterpart of InitNewBuildComponentChunkPowerCable with the same reuse rule. Its object
    /// name carries a T suffix, and its visibility also depends on the chunk's y index compared
    /// with TransparentLayerManager.CAVE_TRANSPARENT_LAYER.
    /// </summary>
    private BuildComponentChunkPowerCable InitNewBuildComponentChunkPowerCableT(BuildComponentPowerCable buildComponentPowerCable, Transform parent)
    {
        if (BuildComponentChunksPowerCableT.ContainsKey(buildComponentPowerCable.TerrainBlockMesh.TerrainChunk3Y))
        {
            return BuildComponentChunksPowerCableT[buildComponentPowerCable.TerrainBlockMesh.TerrainChunk3Y];
        }

        MaterialN = buildComponentPowerCable.MaterialBuildComponentPowerCable;
        BuildComponentChunkPowerCable buildComponentChunkPowerCableT = new BuildComponentChunkPowerCable();
        buildComponentChunkPowerCableT.RoofZoneMeshes = new BuildComponentPowerCableMesh();
        buildComponentChunkPowerCableT.RoofZoneMeshes.Init(parent, MaterialN, "PowerCableMeshT " + buildComponentPowerCable.ItemBuildComponent.PSIItem.Title + " | " + buildComponentPowerCable.TerrainBlockMesh.TerrainChunk3Y.TerrainChunkIndex);
        BuildComponentChunksPowerCableT[buildComponentPowerCable.TerrainBlockMesh.TerrainChunk3Y] = buildComponentChunkPowerCableT;
        SetMeshRendererTEnabled(buildComponentChunkPowerCableT.RoofZoneMeshes.MeshRenderer, TransparentLayerManager.GetBuildTransparentMode(buildComponentPowerCable.TerrainBlockMesh), buildComponentPowerCable.TerrainBlockMesh.TerrainChunk3Y.TerrainChunkIndex.y, TransparentLayerManager.CAVE_TRANSPARENT_LAYER);
        return buildComponentChunkPowerCableT;
    }


    /// <summary>
    /// Pre-cable version. Unlike the cable path it does not create RoofZoneMeshes, so InitPre runs
    /// on the instance the new BuildComponentChunkPrePowerCable already holds.
    /// </summary>
    private BuildComponentChunkPrePowerCable InitNewBuildComponentChunkPrePowerCable(BuildComponentPrePowerCable buildComponentPrePowerCable, Transform parent)
    {
        if (BuildComponentChunksPrePowerCable.ContainsKey(buildComponentPrePowerCable.TerrainBlockMesh.TerrainChunk3Y))
        {
            return BuildComponentChunksPrePowerCable[buildComponentPrePowerCable.TerrainBlockMesh.TerrainChunk3Y];
        }

        MaterialPreN = buildComponentPrePowerCable.MaterialN;
        BuildComponentChunkPrePowerCable buildComponentChunkPrePowerCable = new BuildComponentChunkPrePowerCable();
        buildComponentChunkPrePowerCable.RoofZoneMeshes.InitPre(parent, MaterialPreN, "PowerCableMeshPre " + buildComponentPrePowerCable.ItemBuildComponent.PSIItem.Title + " | " + buildComponentPrePowerCable.TerrainBlockMesh.TerrainChunk3Y.TerrainChunkIndex);
        BuildComponentChunksPrePowerCable[buildComponentPrePowerCable.TerrainBlockMesh.TerrainChunk3Y] = buildComponentChunkPrePowerCable;
        SetMeshRendererEnabled(buildComponentChunkPrePowerCable.RoofZoneMeshes.MeshRenderer, TransparentLayerManager.GetBuildTransparentMode(buildComponentPrePowerCable.TerrainBlockMesh.TerrainChunk3Y));
        return buildComponentChunkPrePowerCable;
    }


    /// <summary>
    /// T variant for pre cables. It combines the pre-cable creation above with the cave-layer
    /// visibility rule of the cable T variant.
    /// </summary>
    private BuildComponentChunkPrePowerCable InitNewBuildComponentChunkPrePowerCableT(BuildComponentPrePowerCable buildComponentPrePowerCable, Transform parent)
    {
        if (BuildComponentChunksPrePowerCableT.ContainsKey(buildComponentPrePowerCable.TerrainBlockMesh.TerrainChunk3Y))
        {
            return BuildComponentChunksPrePowerCableT[buildComponentPrePowerCable.TerrainBlockMesh.TerrainChunk3Y];
        }

        MaterialPreN = buildComponentPrePowerCable.MaterialN;
        BuildComponentChunkPrePowerCable buildComponentChunkPrePowerCableT = new BuildComponentChunkPrePowerCable();
        buildComponentChunkPrePowerCableT.RoofZoneMeshes.InitPre(parent, MaterialPreN, "PowerCableMeshPreT " + buildComponentPrePowerCable.ItemBuildComponent.PSIItem.Title + " | " + buildComponentPrePowerCable.TerrainBlockMesh.TerrainChunk3Y.TerrainChunkIndex);
        BuildComponentChunksPrePowerCableT[buildComponentPrePowerCable.TerrainBlockMesh.TerrainChunk3Y] = buildComponentChunkPrePowerCableT;
        SetMeshRendererTEnabled(buildComponentChunkPrePowerCableT.RoofZoneMeshes.MeshRenderer, TransparentLayerManager.GetBuildTransparentMode(buildComponentPrePowerCable.TerrainBlockMesh), buildComponentPrePowerCable.TerrainBlockMesh.TerrainChunk3Y.TerrainChunkIndex.y, TransparentLayerManager.CAVE_TRANSPARENT_LAYER);
        return buildComponentChunkPrePowerCableT;
    }

    /// <summary>
    /// Sets each renderer in all four dictionaries from the current mode of its key, so visibility
    /// follows changed transparency settings. No chunk is created or removed here.
    /// </summary>
    public void ResetTransparenMode()
    {
        foreach (var item in BuildComponentChunksPowerCable)
        {
            SetMeshRendererEnabled(item.Value.RoofZoneMeshes.MeshRenderer, TransparentLayerManager.GetBuildTransparentMode(item.Key));
        }
        foreach (var item in BuildComponentChunksPowerCableT)
        {
            SetMeshRendererTEnabled(item.Value.RoofZoneMeshes.MeshRenderer, TransparentLayerManager.GetBuildTransparentMode(item.Key), item.Key.TerrainChunkIndex.y, TransparentLayerManager.CAVE_TRANSPARENT_LAYER);
        }
        foreach (var item in BuildComponentChunksPrePowerCable)
        {
            SetMeshRendererEnabled(item.Value.RoofZoneMeshes.MeshRenderer, TransparentLayerManager.GetBuildTransparentMode(item.Key));
        }
        foreach (var item in BuildComponentChunksPrePowerCableT)
        {
            SetMeshRendererTEnabled(item.Value.RoofZoneMeshes.MeshRenderer, TransparentLayerManager.GetBuildTransparentMode(item.Key), item.Key.TerrainChunkIndex.y, TransparentLayerManager.CAVE_TRANSPARENT_LAYER);
        }
    }

    /// <summary>
    /// A normal-variant renderer is on exactly when IsRoofVisible(t) is true.
    /// </summary>
    private void SetMeshRendererEnabled(MeshRenderer m, BUILD_TRANSPARENT_MODE t)
    {
        m.enabled = TransparentLayerManager.IsRoofVisible(t);
    }

    private void SetMeshRendererTEnabled(MeshRenderer m, BUILD_TRANSPARENT_MODE t, int chunkY, int caveTransparentLayer)
    {
        // A T-variant renderer is on only when roofs are hidden and the chunk is at or below the
        // cave layer. Example: with caveTransparentLayer 3 and roofs hidden, a chunk at y 2 is
        // shown (3 >= 2) and one at y 5 is not. So for chunks at or below the layer, exactly one
        // of the normal and T renderers is on.
        m.enabled = caveTransparentLayer >= chunkY && !TransparentLayerManager.IsRoofVisible(t);
    }

    /// <summary>
    /// Destroys every chunk's objects before clearing the dictionaries. Clearing inside the loops
    /// would break the enumerators, and clearing first would lose the references needed to reach
    /// the meshes.
    /// </summary>
    public override void DestroyAll()
    {
        foreach (var item in BuildComponentChunksPowerCable)
        {
            item.Value.DestroyAll();
        }
        foreach (var item in BuildComponentChunksPowerCableT)
        {
            item.Value.DestroyAll();
        }
        foreach (var item in BuildComponentChunksPrePowerCable)
        {
            item.Value.DestroyAll();
        }
        foreach (var item in BuildComponentChunksPrePowerCableT)
        {
            item.Value.DestroyAll();
        }
        BuildComponentChunksPowerCable.Clear();
        BuildComponentChunksPowerCableT.Clear();
        BuildComponentChunksPrePowerCable.Clear();
        BuildComponentChunksPrePowerCableT.Clear();
    }

}
