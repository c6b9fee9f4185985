/*
 * Keeps the fence meshes of one fence item across terrain chunks, in four dictionaries keyed by
 * chunk: built fences and preview (Pre) fences, each with a normal set and a T set whose renderers
 * follow the cave transparent layer. AddBuildComponent puts a component into both the normal and T
 * chunk of its kind, creating chunks and their first mesh object lazily, and adds further mesh
 * objects when a chunk's capacity is reached. Geometry is produced by TerrainMeshCreator through
 * RecreateMesh; adding or removing only changes lists and mesh objects. ResetTransparenMode
 * recomputes every renderer's visibility and runs after each new chunk or mesh and after
 * SetSharedMaterial.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BuildComponentChunkFenceTotal : BuildComponentChunkTotal {
    /// <summary>
    /// Normal set for built fences; the T dictionary below holds the same components in separate
    /// chunk objects and mesh objects, gaining keys at the same time as this one.
    /// </summary>
    public Dictionary<TerrainChunk3Y, BuildComponentChunkFence> BuildComponentChunks = new Dictionary<TerrainChunk3Y, BuildComponentChunkFence>();
    public Dictionary<TerrainChunk3Y, BuildComponentChunkFence> BuildComponentChunksT = new Dictionary<TerrainChunk3Y, BuildComponentChunkFence>();
    /// <summary>
    /// Preview counterparts of the two dictionaries above, filled from BuildComponentPreFence
    /// instances.
    /// </summary>
    public Dictionary<TerrainChunk3Y, BuildComponentChunkPreFence> BuildComponentChunksPre = new Dictionary<TerrainChunk3Y, BuildComponentChunkPreFence>();
    public Dictionary<TerrainChunk3Y, BuildComponentChunkPreFence> BuildComponentChunksPreT = new Dictionary<TerrainChunk3Y, BuildComponentChunkPreFence>();

    /// <summary>
    /// Counts chunk entries, not components: a chunk with built fences has an entry in both the
    /// normal and T dictionary, so it adds 2.
    /// </summary>
    public override int GetCount() {
        return BuildComponentChunks.Count + BuildComponentChunksT.Count
            + BuildComponentChunksPre.Count + BuildComponentChunksPreT.Count;
    }

    /// <summary>
    /// Coroutine that rebuilds every chunk, yielding a frame after a chunk whenever
    /// BuildMeshManager.LoadCheck() is true so the work can spread over several frames. The closing
    /// yield makes the coroutine take at least one frame even when every dictionary is empty.
    /// </summary>
    public override IEnumerator RecreateAllMeshes() {
        foreach (KeyValuePair<TerrainChunk3Y, BuildComponentChunkFence> entry in BuildComponentChunks) {
            RecreateMesh(entry.Key, false);
            if (BuildMeshManager.LoadCheck())
                yield return null;
        }

        foreach (KeyValuePair<TerrainChunk3Y, BuildComponentChunkFence> entry in BuildComponentChunksT) {
            // RecreateMesh needs the key in both the normal and T dictionary; AddBuildComponent
            // adds both together, so keys from either dictionary are found.
            RecreateMesh(entry.Key, false);
            if (BuildMeshManager.LoadCheck())
                yield return null;
        }

        foreach (KeyValuePair<TerrainChunk3Y, BuildComponentChunkPreFence> entry in BuildComponentChunksPre) {
            RecreateMesh(entry.Key, true);
            if (BuildMeshManager.LoadCheck())
                yield return null;
        }

        foreach (KeyValuePair<TerrainChunk3Y, BuildComponentChunkPreFence> entry in BuildComponentChunksPreT) {
            RecreateMesh(entry.Key, true);
            if (BuildMeshManager.LoadCheck())
                yield return null;
        }
        yield return null;
    }

    /// <summary>
    /// Coroutine limited to preview chunks; each RecreateMesh(key, true) call rebuilds both the Pre
    /// and PreT entry of that chunk.
    /// </summary>
    public override IEnumerator RecreateAllMeshesPre() {
        foreach (KeyValuePair<TerrainChunk3Y, BuildComponentChunkPreFence> entry in BuildComponentChunksPre) {
            RecreateMesh(entry.Key, true);
            if (BuildMeshManager.LoadCheck())
                yield return null;
        }

        foreach (KeyValuePair<TerrainChunk3Y, BuildComponentChunkPreFence> entry in BuildComponentChunksPre) {
            RecreateMesh(entry.Key, true);
            if (BuildMeshManager.LoadCheck())
                yield return null;
        }
        yield return null;
    }

    /// <summary>
    /// Chooses the branch by exact runtime type, not by inheritance; anything that is not exactly
    /// BuildComponentFence is cast to BuildComponentPreFence, and that cast throws if the object is
    /// not one.
    /// </summary>
    public override void AddBuildComponent(object buildComponent, Transform parent) {
        if (buildComponent.GetType() == typeof(BuildComponentFence)) {
            // A chunk that is created here already holds one mesh object covering 0 to
            // MaxFencesPerChunk.
            BuildComponentChunkFence bc = InitNewBuildComponentChunk((BuildComponentFence)buildComponent, parent);
            bc.BuildComponents.Add((BuildComponentFence)buildComponent);

            BuildComponentChunkFence bct = InitNewBuildComponentChunkT((BuildComponentFence)buildComponent, parent);
            bct.BuildComponents.Add((BuildComponentFence)buildComponent);

            // Only the normal chunk's count is checked; the T chunk gets its new mesh in the same
            // step, so both keep equal mesh counts. With a limit of 10 and one mesh, adding the
            // 10th fence gives 10 >= 10, so a mesh covering 10 to 20 is created before the 11th
            // fence arrives.
            if (ChunkLimitReached(bc)) {
                CreateBuildComponentMesh(bc, buildComponent as BuildComponentFence, parent);
                CreateBuildComponentMeshT(bct, buildComponent as BuildComponentFence, parent);
                // New renderers start enabled, so visibility has to be recomputed to follow the
                // current transparent mode.
                this.ResetTransparenMode();
            }
        } else {
            BuildComponentChunkPreFence bcp = InitNewBuildComponentChunkPre((BuildComponentPreFence)buildComponent, parent);
            bcp.BuildComponentsPre.Add((BuildComponentPreFence)buildComponent);

            BuildComponentChunkPreFence bcpt = InitNewBuildComponentChunkPreT((BuildComponentPreFence)buildComponent, parent);
            bcpt.BuildComponentsPre.Add((BuildComponentPreFence)buildComponent);

            if (ChunkLimitReached(bcp)) {
                CreateBuildComponentPreMesh(bcp, buildComponent as BuildComponentPreFence, parent);
                CreateBuildComponentPreMeshT(bcpt, buildComponent as BuildComponentPreFence, parent);
                this.ResetTransparenMode();
            }
        }
    }

    /// <summary>
    /// The dictionary indexer throws KeyNotFoundException if the component's chunk was never added.
    /// Chunk entries and mesh objects stay even when a list becomes empty, and geometry is not
    /// rebuilt here. List.Remove drops only the first match and does nothing if the component is
    /// absent.
    /// </summary>
    public override void RemoveBuildComponent(object buildComponent) {
        if (buildComponent.GetType() == typeof(BuildComponentFence)) {
            BuildComponentChunkFence bc = BuildComponentChunks[((BuildComponentFence)buildComponent).TerrainBlock.TerrainChunk3Y];
            bc.BuildComponents.Remove((BuildComponentFence)buildComponent);

            BuildComponentChunkFence bct = BuildComponentChunksT[((BuildComponentFence)buildComponent).TerrainBlock.TerrainChunk3Y];
            bct.BuildComponents.Remove((BuildComponentFence)buildComponent);
        } else {
            BuildComponentChunkPreFence bcp = BuildComponentChunksPre[((BuildComponentPreFence)buildComponent).TerrainBlock.TerrainChunk3Y];
            bcp.BuildComponentsPre.Remove((BuildComponentPreFence)buildComponent);

            BuildComponentChunkPreFence bcpT = BuildComponentChunksPreT[((BuildComponentPreFence)buildComponent).TerrainBlock.TerrainChunk3Y];
            bcpT.BuildComponentsPre.Remove((BuildComponentPreFence)buildComponent);
        }
    }

    /// <summary>
    /// Capacity is mesh count times MaxFencesPerChunk; for example 2 meshes with a limit of 10 give
    /// 20 slots, and the check is true at 20 components. A limit of 0 gives 0 slots, so every add
    /// creates another mesh.
    /// </summary>
    private bool ChunkLimitReached(BuildComponentChunkFence b) {
        int freeSlots = b.BuildComponentChunkMeshFences.Count * ((ItemBuildComponentFence)this.ItemBuildComponent).PSIBuildComponentFence.MaxFencesPerChunk;
        return b.BuildComponents.Count >= freeSlots;
    }

    private bool ChunkLimitReached(BuildComponentChunkPreFence b) {
        int freeSlots = b.BuildComponentChunkMeshFences.Count * ((ItemBuildComponentFence)this.ItemBuildComponent).PSIBuildComponentFence.MaxFencesPerChunk;
        return b.BuildComponentsPre.Count >= freeSlots;
    }

    /// <summary>
    /// Dispatches on exact type like AddBuildComponent and rebuilds the whole chunk the component
    /// lies in, normal and T sets together.
    /// </summary>
    public override void RecreateMesh(object buildComponent) {
        if (buildComponent.GetType() == typeof(BuildComponentFence)) {
            RecreateMesh((buildComponent as BuildComponentFence).TerrainBlock.TerrainChunk3Y, false);
        } else {
            RecreateMesh((buildComponent as BuildComponentPreFence).TerrainBlock.TerrainChunk3Y, true);
        }
    }

    /// <summary>
    /// Both dictionaries of the chosen kind must contain the chunk, because the indexer throws
    /// otherwise; the normal and T chunk objects are each passed to their own TerrainMeshCreator
    /// method.
    /// </summary>
    public override void RecreateMesh(TerrainChunk3Y terrainChunk, bool isPre) {
        if (!isPre) {
            var bcc = BuildComponentChunks[terrainChunk];
            TerrainMeshCreator.CreateBuildComponentFenceMeshes(bcc, this.ItemBuildComponent as ItemBuildComponentFence);

            var bccT = BuildComponentChunksT[terrainChunk];
            TerrainMeshCreator.CreateBuildComponentFenceMeshesT(bccT, this.ItemBuildComponent as ItemBuildComponentFence);
        } else {
            var bccPre = BuildComponentChunksPre[terrainChunk];
            TerrainMeshCreator.CreateBuildComponentFencePreMeshes(bccPre, this.ItemBuildComponent as ItemBuildComponentFence);

            var bccPreT = BuildComponentChunksPreT[terrainChunk];
            TerrainMeshCreator.CreateBuildComponentFencePreMeshesT(bccPreT, this.ItemBuildComponent as ItemBuildComponentFence);
        }
    }

    //Buildcomponent
    private BuildComponentChunkFence InitNewBuildComponentChunk(BuildComponentFence buildComponent, Transform parent) {
        // An existing chunk is returned as is; only a new chunk gets a material and its first mesh
        // object here.
        if (this.BuildComponentChunks.ContainsKey(buildComponent.TerrainBlock.TerrainChunk3Y)) {
            return this.BuildComponentChunks[buildComponent.TerrainBlock.TerrainChunk3Y];
        }

        BuildComponentChunkFence bc = new BuildComponentChunkFence();
        // The chunk records the item's default material, while CreateBuildComponentMesh may give
        // the renderer an environment material, so MaterialN and the renderer's sharedMaterial can
        // differ.
        bc.MaterialN = BuildWallManager.FenceMaterialsFence[buildComponent.ItemBuildComponent];
        CreateBuildComponentMesh(bc, buildComponent, parent);
        // The chunk is stored only after its first mesh exists, so ResetTransparenMode on the next
        // line already sees that mesh.
        this.BuildComponentChunks[buildComponent.TerrainBlock.TerrainChunk3Y] = bc;
        this.ResetTransparenMode();
        return bc;
    }

    /// <summary>
    /// Appends one mesh object, and a second one when IsUsingMesh2 is set, whose component range
    /// follows on from the meshes already in the chunk.
    /// </summary>
    private void CreateBuildComponentMesh(BuildComponentChunkFence buildComponentChunk, BuildComponentFence buildComponent, Transform parent) {
        int maxFencesPerChunkMax = ((ItemBuildComponentFence)buildComponent.ItemBuildComponent).PSIBuildComponentFence.MaxFencesPerChunk;
        // Ranges follow from the current mesh count: with 2 meshes and a limit of 10, start is 20
        // and end is 30.
        int startIndex = buildComponentChunk.BuildComponentChunkMeshFences.Count * maxFencesPerChunkMax;
        int endIndex = startIndex + maxFencesPerChunkMax;

        var matN = BuildWallManager.FenceMaterialsFence[buildComponent.ItemBuildComponent];
        // When the environment lookup returns material info for this chunk and item, its MaterialN
        // replaces the default fence material.
        var environmentInfoN = EnvironmentManager.TryGetEnvironmentBuildComponentMaterialInfo(buildComponent.TerrainBlock.TerrainChunk3Y, buildComponent.ItemBuildComponent);
        if (environmentInfoN != null) {
            matN = environmentInfoN.MaterialN;
        }

        // The name holds item title, chunk index and the mesh count taken before the Add below, so
        // mesh objects are numbered from 0.
        GameObject goFoundations = CreateGo(parent, 
            "FenceMesh " + buildComponent.ItemBuildComponent.PSIItem.Title + " | "
            + buildComponent.TerrainBlock.TerrainChunk3Y.TerrainChunkIndex
            + " | " + buildComponentChunk.BuildComponentChunkMeshFences.Count
        );

        buildComponentChunk.BuildComponentChunkMeshFences.Add(CreateBuildComponentChunkMeshFence(goFoundations, matN, startIndex, endIndex));

        // The secondary mesh reuses the primary's range and material but is built with isMesh2,
        // which turns off its shadows.
        if (((ItemBuildComponentFence)buildComponent.ItemBuildComponent).PSIBuildComponentFence.IsUsingMesh2) {
            GameObject goFoundations2 = CreateGo(parent,
                "FenceMesh2 " + buildComponent.ItemBuildComponent.PSIItem.Title + " | "
                + buildComponent.TerrainBlock.TerrainChunk3Y.TerrainChunkIndex
                + " | " + buildComponentChunk.BuildComponentChunkMeshFences2.Count
            );

            buildComponentChunk.BuildComponentChunkMeshFences2.Add(CreateBuildComponentChunkMeshFence(goFoundations2, matN, startIndex, endIndex, true));
        }
    }

    //BuildcomponentT
    private BuildComponentChunkFence InitNewBuildComponentChunkT(BuildComponentFence buildComponent, Transform parent) {
        if (this.BuildComponentChunksT.ContainsKey(buildComponent.TerrainBlock.TerrainChunk3Y)) {
            return this.BuildComponentChunksT[buildComponent.TerrainBlock.TerrainChunk3Y];
        }

        BuildComponentChunkFence bc = new BuildComponentChunkFence();
        bc.MaterialN = BuildWallManager.FenceMaterialsFence[buildComponent.ItemBuildComponent];
        CreateBuildComponentMeshT(bc, buildComponent, parent);
        this.BuildComponentChunksT[buildComponent.TerrainBlock.TerrainChunk3Y] = bc;
        this.ResetTransparenMode();
        return bc;
    }

    /// <summary>
    /// Same range and environment material rules as CreateBuildComponentMesh; only the GameObject
    /// names differ, using the FenceMeshT prefixes.
    /// </summary>
    private void CreateBuildComponentMeshT(BuildComponentChunkFence buildComponentChunk, BuildComponentFence buildComponent, Transform parent) {
        int maxFencesPerChunkMax = ((ItemBuildComponentFence)buildComponent.ItemBuildComponent).PSIBuildComponentFence.MaxFencesPerChunk;
        int startIndex = buildComponentChunk.BuildComponentChunkMeshFences.Count * maxFencesPerChunkMax;
        int endIndex = startIndex + maxFencesPerChunkMax;

        var matN = BuildWallManager.FenceMaterialsFence[buildComponent.ItemBuildComponent];
        var environmentInfoN = EnvironmentManager.TryGetEnvironmentBuildComponentMaterialInfo(buildComponent.TerrainBlock.TerrainChunk3Y, buildComponent.ItemBuildComponent);
        if (environmentInfoN != null) {
            matN = environmentInfoN.MaterialN;
        }

        GameObject goFoundations = CreateGo(parent,
            "FenceMeshT " + buildComponent.ItemBuildComponent.PSIItem.Title + " | "
            + buildComponent.TerrainBlock.TerrainChunk3Y.TerrainChunkIndex
            + " | " + buildComponentChunk.BuildComponentChunkMeshFences.Count
        );

        buildComponentChunk.BuildComponentChunkMeshFences.Add(CreateBuildComponentChunkMeshFence(goFoundations, matN, startIndex, endIndex));

        if (((ItemBuildComponentFence)buildComponent.ItemBuildComponent).PSIBuildComponentFence.IsUsingMesh2) {
            GameObject goFoundations2 = CreateGo(parent,
                "FenceMeshT2 " + buildComponent.ItemBuildComponent.PSIItem.Title + " | "
                + buildComponent.TerrainBlock.TerrainChunk3Y.TerrainChunkIndex
                + " | " + buildComponentChunk.BuildComponentChunkMeshFences2.Count
            );

            buildComponentChunk.BuildComponentChunkMeshFences2.Add(CreateBuildComponentChunkMeshFence(goFoundations2, matN, startIndex, endIndex, true));
        }
    }

    //BuildcomponentPre
    private BuildComponentChunkPreFence InitNewBuildComponentChunkPre(BuildComponentPreFence buildComponentPre, Transform parent) {
        if (this.BuildComponentChunksPre.ContainsKey(buildComponentPre.TerrainBlock.TerrainChunk3Y)) {
            return this.BuildComponentChunksPre[buildComponentPre.TerrainBlock.TerrainChunk3Y];
        }

        BuildComponentChunkPreFence bcp = new BuildComponentChunkPreFence();
        bcp.MaterialN = buildComponentPre.MaterialN;
        CreateBuildComponentPreMesh(bcp, buildComponentPre, parent);
        this.BuildComponentChunksPre[buildComponentPre.TerrainBlock.TerrainChunk3Y] = bcp;
        this.ResetTransparenMode();
        return bcp;
    }

    /// <summary>
    /// Unlike the built-fence version, there is no environment override; every mesh uses the
    /// chunk's stored MaterialN.
    /// </summary>
    private void CreateBuildComponentPreMesh(BuildComponentChunkPreFence buildComponentChunkPre, BuildComponentPreFence buildComponentPre, Transform parent) {
        int maxFencesPerChunkMax = ((ItemBuildComponentFence)buildComponentPre.ItemBuildComponent).PSIBuildComponentFence.MaxFencesPerChunk;
        int startIndex = buildComponentChunkPre.BuildComponentChunkMeshFences.Count * maxFencesPerChunkMax;
        int endIndex = startIndex + maxFencesPerChunkMax;

        GameObject goFoundations = CreateGo(parent,
            "FenceMeshPre " + buildComponentPre.ItemBuildComponent.PSIItem.Title + " | "
            + buildComponentPre.TerrainBlock.TerrainChunk3Y.TerrainChunkIndex
            + " | " + buildComponentChunkPre.BuildComponentChunkMeshFences.Count
        );

        // All later preview meshes of this chunk also use this stored material, whatever material
        // later preview components carry.
        buildComponentChunkPre.BuildComponentChunkMeshFences.Add(CreateBuildComponentChunkMeshFence(goFoundations, buildComponentChunkPre.MaterialN, startIndex, endIndex));

        if (((ItemBuildComponentFence)buildComponentPre.ItemBuildComponent).PSIBuildComponentFence.IsUsingMesh2) {
            GameObject goFoundations2 = CreateGo(parent,
                "FenceMeshPre " + buildComponentPre.ItemBuildComponent.PSIItem.Title + " | "
                + buildComponentPre.TerrainBlock.TerrainChunk3Y.TerrainChunkIndex
                + " | " + buildComponentChunkPre.BuildComponentChunkMeshFences2.Count
            );

            buildComponentChunkPre.BuildComponentChunkMeshFences2.Add(CreateBuildComponentChunkMeshFence(goFoundations2, buildComponentChunkPre.MaterialN, startIndex, endIndex, true));
        }
    }

    //BuildcomponentPreT
    private BuildComponentChunkPreFence InitNewBuildComponentChunkPreT(BuildComponentPreFence buildComponentPre, Transform parent) {
        if (this.BuildComponentChunksPreT.ContainsKey(buildComponentPre.TerrainBlock.TerrainChunk3Y)) {
            return this.BuildComponentChunksPreT[buildComponentPre.TerrainBlock.TerrainChunk3Y];
        }

        BuildComponentChunkPreFence bcp = new BuildComponentChunkPreFence();
        bcp.MaterialN = buildComponentPre.MaterialN;
        CreateBuildComponentPreMeshT(bcp, buildComponentPre, parent);
        this.BuildComponentChunksPreT[buildComponentPre.TerrainBlock.TerrainChunk3Y] = bcp;
        this.ResetTransparenMode();
        return bcp;
    }

    /// <summary>
    /// Same range rule as CreateBuildComponentPreMesh, e.g. a third mesh with a limit of 8 covers
    /// 16 to 24; names use the FenceMeshPreT prefix.
    /// </summary>
    private void CreateBuildComponentPreMeshT(BuildComponentChunkPreFence buildComponentChunkPre, BuildComponentPreFence buildComponentPre, Transform parent) {
        int maxFencesPerChunkMax = ((ItemBuildComponentFence)buildComponentPre.ItemBuildComponent).PSIBuildComponentFence.MaxFencesPerChunk;
        int startIndex = buildComponentChunkPre.BuildComponentChunkMeshFences.Count * maxFencesPerChunkMax;
        int endIndex = startIndex + maxFencesPerChunkMax;

        GameObject goFoundations = CreateGo(parent,
            "FenceMeshPreT " + buildComponentPre.ItemBuildComponent.PSIItem.Title + " | "
            + buildComponentPre.TerrainBlock.TerrainChunk3Y.TerrainChunkIndex
            + " | " + buildComponentChunkPre.BuildComponentChunkMeshFences.Count
        );

        buildComponentChunkPre.BuildComponentChunkMeshFences.Add(CreateBuildComponentChunkMeshFence(goFoundations, buildComponentChunkPre.MaterialN, startIndex, endIndex));

        if (((ItemBuildComponentFence)buildComponentPre.ItemBuildComponent).PSIBuildComponentFence.IsUsingMesh2) {
            GameObject goFoundations2 = CreateGo(parent,
                "FenceMeshPreT " + buildComponentPre.ItemBuildComponent.PSIItem.Title + " | "
                + buildComponentPre.TerrainBlock.TerrainChunk3Y.TerrainChunkIndex
                + " | " + buildComponentChunkPre.BuildComponentChunkMeshFences2.Count
            );

            buildComponentChunkPre.BuildComponentChunkMeshFences2.Add(CreateBuildComponentChunkMeshFence(goFoundations2, buildComponentChunkPre.MaterialN, startIndex, endIndex, true));
        }
    }

    //全部
    private BuildComponentChunkMeshFence CreateBuildComponentChunkMeshFence(GameObject goFoundations, Material m, int startIndex, int endIndex, bool isMesh2 = false) {
        BuildComponentChunkMeshFence bcm = new BuildComponentChunkMeshFence();
        bcm.MeshFilter = goFoundations.AddComponent<MeshFilter>();
        bcm.MeshFilter.sharedMesh = new Mesh();
        bcm.MeshRenderer = goFoundations.AddComponent<MeshRenderer>();
        bcm.MeshRenderer.sharedMaterial = m;
        bcm.StartIndex = startIndex;
        bcm.EndIndex = endIndex;

        // Secondary meshes are drawn without casting shadows.
        if (isMesh2) {
            bcm.MeshRenderer.shadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.Off;
        }
        return bcm;
    }

    /// <summary>
    /// Visits every mesh object in all four dictionaries, so its cost grows with the total mesh
    /// count, and it runs on every new chunk or capacity step. Normal and Pre meshes go through
    /// SetMeshRendererEnabled; T and PreT meshes also pass the chunk's y index and the cave
    /// transparent layer.
    /// </summary>
    public void ResetTransparenMode() {
        foreach (KeyValuePair<TerrainChunk3Y, BuildComponentChunkFence> entry in BuildComponentChunks) {
            foreach (var m in entry.Value.BuildComponentChunkMeshFences) {
                SetMeshRendererEnabled(entry.Value.MaterialN, m.MeshRenderer, 
                    TransparentLayerManager.GetBuildTransparentMode(entry.Key));
            }

            foreach (var m in entry.Value.BuildComponentChunkMeshFences2) {
                SetMeshRendererEnabled(entry.Value.MaterialN, m.MeshRenderer, 
                    TransparentLayerManager.GetBuildTransparentMode(entry.Key));
            }
        }

        foreach (KeyValuePair<TerrainChunk3Y, BuildComponentChunkFence> entry in BuildComponentChunksT) {
            foreach (var m in entry.Value.BuildComponentChunkMeshFences) {
                SetMeshRendererEnabledT(entry.Value.MaterialN, m.MeshRenderer, 
                    TransparentLayerManager.GetBuildTransparentMode(entry.Key), 
                    entry.Key.TerrainChunkIndex.y, TransparentLayerManager.CAVE_TRANSPARENT_LAYER);
            }

            foreach (var m in entry.Value.BuildComponentChunkMeshFences2) {
                SetMeshRendererEnabledT(entry.Value.MaterialN, m.MeshRenderer, 
                    TransparentLayerManager.GetBuildTransparentMode(entry.Key), 
                    entry.Key.TerrainChunkIndex.y, TransparentLayerManager.CAVE_TRANSPARENT_LAYER);
            }
        }

        foreach (KeyValuePair<TerrainChunk3Y, BuildComponentChunkPreFence> entry in BuildComponentChunksPre) {
            foreach (var m in entry.Value.BuildComponentChunkMeshFences) {
                SetMeshRendererEnabled(entry.Value.MaterialN, m.MeshRenderer, 
                    TransparentLayerManager.GetBuildTransparentMode(entry.Key));
            }

            foreach (var m in entry.Value.BuildComponentChunkMeshFences2) {
                SetMeshRendererEnabled(entry.Value.MaterialN, m.MeshRenderer, 
                    TransparentLayerManager.GetBuildTransparentMode(entry.Key));
            }
        }

        foreach (KeyValuePair<TerrainChunk3Y, BuildComponentChunkPreFence> entry in BuildComponentChunksPreT) {
            foreach (var m in entry.Value.BuildComponentChunkMeshFences) {
                SetMeshRendererEnabledT(entry.Value.MaterialN, m.MeshRenderer, 
                    TransparentLayerManager.GetBuildTransparentMode(entry.Key), 
                    entry.Key.TerrainChunkIndex.y, TransparentLayerManager.CAVE_TRANSPARENT_LAYER);
            }

            foreach (var m in entry.Value.BuildComponentChunkMeshFences2) {
                SetMeshRendererEnabledT(entry.Value.MaterialN, m.MeshRenderer, 
                    TransparentLayerManager.GetBuildTransparentMode(entry.Key), 
                    entry.Key.TerrainChunkIndex.y, TransparentLayerManager.CAVE_TRANSPARENT_LAYER);
            }
        }
    }

    /// <summary>
    /// A normal renderer shows in every mode except INVISIBLE.
    /// </summary>
    private void SetMeshRendererEnabled(Material mN, MeshRenderer m, BUILD_TRANSPARENT_MODE t) {
        m.enabled = t != BUILD_TRANSPARENT_MODE.INVISIBLE;
    }

    /// <summary>
    /// A T renderer shows only in INVISIBLE mode and only when the chunk's y index is at or below
    /// the cave layer: with layer 3, chunk y 2 is shown and chunk y 4 is hidden. Together with
    /// SetMeshRendererEnabled, at most one of a chunk's normal and T renderers is enabled.
    /// </summary>
    private void SetMeshRendererEnabledT(Material mN, MeshRenderer m, BUILD_TRANSPARENT_MODE t, int chunkY, int caveTransparentLayer) {
        m.enabled = caveTransparentLayer >= chunkY && t == BUILD_TRANSPARENT_MODE.INVISIBLE;
    }

    /// <summary>
    /// Each chunk destroys its mesh objects first, and the dictionaries are cleared only after the
    /// loops, because changing a Dictionary while enumerating it throws.
    /// </summary>
    public override void DestroyAll() {
        foreach (KeyValuePair<TerrainChunk3Y, BuildComponentChunkFence> entry in BuildComponentChunks) {
            entry.Value.DestroyAll();
        }

        foreach (KeyValuePair<TerrainChunk3Y, BuildComponentChunkFence> entry in BuildComponentChunksT) {
            entry.Value.DestroyAll();
        }

        foreach (KeyValuePair<TerrainChunk3Y, BuildComponentChunkPreFence> entry in BuildComponentChunksPre) {
            entry.Value.DestroyAll();
        }

        foreach (KeyValuePair<TerrainChunk3Y, BuildComponentChunkPreFence> entry in BuildComponentChunksPreT) {
            entry.Value.DestroyAll();
        }

        BuildComponentChunks.Clear();
        BuildComponentChunksT.Clear();
        BuildComponentChunksPre.Clear();
        BuildComponentChunksPreT.Clear();
    }

    /// <summary>
    /// Missing keys are skipped, so chunks without fences are fine; preview dictionaries are not
    /// touched. Primary and secondary meshes of the normal and T chunk all get the same material.
    /// </summary>
    public override void SetSharedMaterial(TerrainChunk3Y terrainChunk, Material matN, Material matT) {
        if (this.BuildComponentChunks.ContainsKey(terrainChunk)) {
            this.BuildComponentChunks[terrainChunk].MaterialN = matN;

            foreach (var m in this.BuildComponentChunks[terrainChunk].BuildComponentChunkMeshFences) {
                m.MeshRenderer.sharedMaterial = matN;
            }

            foreach (var m in this.BuildComponentChunks[terrainChunk].BuildComponentChunkMeshFences2) {
                m.MeshRenderer.sharedMaterial = matN;
            }
        }

        if (this.BuildComponentChunksT.ContainsKey(terrainChunk)) {
            this.BuildComponentChunksT[terrainChunk].MaterialN = matN;

            foreach (var m in this.BuildComponentChunksT[terrainChunk].BuildComponentChunkMeshFences) {
                m.MeshRenderer.sharedMaterial = matN;
            }

            foreach (var m in this.BuildComponentChunksT[terrainChunk].BuildComponentChunkMeshFences2) {
                m.MeshRenderer.sharedMaterial = matN;
            }
        }

        // Visibility is recomputed for every chunk, not only the one whose material changed.
        this.ResetTransparenMode();
    }

    /// <summary>
    /// Restores the item's default fence material on the normal and T chunks, replacing any
    /// environment material set at creation or by SetSharedMaterial; preview chunks are left as
    /// they are.
    /// </summary>
    public override void ResetMaterial(TerrainChunk3Y terrainChunk) {
        if (this.BuildComponentChunks.ContainsKey(terrainChunk)) {
            var matN = BuildWallManager.FenceMaterialsFence[this.ItemBuildComponent];
            this.BuildComponentChunks[terrainChunk].MaterialN = matN;

            foreach (var m in this.BuildComponentChunks[terrainChunk].BuildComponentChunkMeshFences) {
                m.MeshRenderer.sharedMaterial = matN;
            }

            foreach (var m in this.BuildComponentChunks[terrainChunk].BuildComponentChunkMeshFences2) {
                m.MeshRenderer.sharedMaterial = matN;
            }
        }

        if (this.BuildComponentChunksT.ContainsKey(terrainChunk)) {
            var matT = BuildWallManager.FenceMaterialsFence[this.ItemBuildComponent];
            this.BuildComponentChunksT[terrainChunk].MaterialN = matT;

            foreach (var m in this.BuildComponentChunksT[terrainChunk].BuildComponentChunkMeshFences) {
                m.MeshRenderer.sharedMaterial = matT;
            }

            foreach (var m in this.BuildComponentChunksT[terrainChunk].BuildComponentChunkMeshFences2) {
                m.MeshRenderer.sharedMaterial = matT;
            }
        }
    }
}
