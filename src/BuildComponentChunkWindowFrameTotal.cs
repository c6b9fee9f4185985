/*
 * Groups window-frame build components by terrain chunk so that each chunk gets one combined mesh
 * on its own GameObject. Four dictionaries are kept: placed frames and pre frames, each with a
 * normal copy and a T copy. Adding a component puts it in both the normal and the T chunk of its
 * kind, so every chunk has two renderers. RecreateMesh and RecreateAllMeshes rebuild geometry
 * through TerrainMeshCreator, and the plane info they pass depends on the item's wall type.
 * Renderer visibility and material follow TransparentLayerManager's mode for each chunk, and
 * ResetTransparenMode reapplies that mode after a chunk is created or its materials change.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Implements the BuildComponentChunkTotal overrides for a single window-frame or wall-slot-frame
/// item, held in the inherited ItemBuildComponent.
/// </summary>
public class BuildComponentChunkWindowFrameTotal : BuildComponentChunkTotal
{
    /// <summary>
    /// Normal chunks of placed frames, keyed by the TerrainChunk3Y of each component's
    /// TerrainBlock.
    /// </summary>
    public Dictionary<TerrainChunk3Y, BuildComponentChunkWindowFrame> BuildComponentChunksWindowFrame =
        new Dictionary<TerrainChunk3Y, BuildComponentChunkWindowFrame>();

    /// <summary>
    /// T counterparts of the placed-frame chunks, with the same keys and component lists; they
    /// differ in plane info and in having their renderer set up with isT true.
    /// </summary>
    public Dictionary<TerrainChunk3Y, BuildComponentChunkWindowFrame> BuildComponentChunksWindowFrameT =
        new Dictionary<TerrainChunk3Y, BuildComponentChunkWindowFrame>();

    /// <summary>
    /// Normal chunks of pre frames, keyed like the placed-frame dictionaries.
    /// </summary>
    public Dictionary<TerrainChunk3Y, BuildComponentChunkPreWindowFrame> BuildComponentChunksPreWindowFrame =
        new Dictionary<TerrainChunk3Y, BuildComponentChunkPreWindowFrame>();

    /// <summary>
    /// T counterparts of the pre-frame chunks.
    /// </summary>
    public Dictionary<TerrainChunk3Y, BuildComponentChunkPreWindowFrame> BuildComponentChunksPreWindowFrameT =
        new Dictionary<TerrainChunk3Y, BuildComponentChunkPreWindowFrame>();

    public override int GetCount()
    {
        // Counts chunks, not components, and each chunk exists twice. For example, three frames in
        // one chunk plus one pre frame in another give 1 + 1 + 1 + 1 = 4.
        return BuildComponentChunksWindowFrame.Count + BuildComponentChunksWindowFrameT.Count +
               BuildComponentChunksPreWindowFrame.Count + BuildComponentChunksPreWindowFrameT.Count;
    }

    public override IEnumerator RecreateAllMeshes()
    {
        // The cast throws InvalidCastException unless ItemBuildComponent is an
        // ItemBuildComponentWall. WINDOWFRAME selects the window-frame plane info, and every other
        // wall type uses the wall-slot-frame plane info.
        var isWindow = ((ItemBuildComponentWall) ItemBuildComponent).PropertyStructItemBuildComponentWall.WallType ==
                       BuildingManager.WALL_TYPE.WINDOWFRAME;
        foreach (var e in BuildComponentChunksWindowFrame)
        {
            TerrainMeshCreator.CreateBuildComponentWindowFrameMeshes(e.Value,
                isWindow
                    ? MainManager.BuildingManager.BuildMeshManager.MeshPlanesInfoWindowFrame
                    : MainManager.BuildingManager.BuildMeshManager.MeshPlanesInfoWallSlotFrame);
            // When BuildMeshManager.LoadCheck() returns true the coroutine pauses until a later
            // frame; otherwise the next chunk is built in the same frame.
            if (BuildMeshManager.LoadCheck()) yield return null;
        }

        // T chunks are built from the T variant of the same plane-info choice.
        foreach (var e in BuildComponentChunksWindowFrameT)
        {
            TerrainMeshCreator.CreateBuildComponentWindowFrameMeshes(e.Value,
                isWindow
                    ? MainManager.BuildingManager.BuildMeshManager.MeshPlanesInfoWindowFrameT
                    : MainManager.BuildingManager.BuildMeshManager.MeshPlanesInfoWallSlotFrameT);
            if (BuildMeshManager.LoadCheck()) yield return null;
        }

        // Pre chunks use the Pre creator method with the same plane-info sets as placed frames.
        foreach (var e in BuildComponentChunksPreWindowFrame)
        {
            TerrainMeshCreator.CreateBuildComponentWindowFrameMeshesPre(e.Value,
                isWindow
                    ? MainManager.BuildingManager.BuildMeshManager.MeshPlanesInfoWindowFrame
                    : MainManager.BuildingManager.BuildMeshManager.MeshPlanesInfoWallSlotFrame);
            if (BuildMeshManager.LoadCheck()) yield return null;
        }

        foreach (var e in BuildComponentChunksPreWindowFrameT)
        {
            TerrainMeshCreator.CreateBuildComponentWindowFrameMeshesPre(e.Value,
                isWindow
                    ? MainManager.BuildingManager.BuildMeshManager.MeshPlanesInfoWindowFrameT
                    : MainManager.BuildingManager.BuildMeshManager.MeshPlanesInfoWallSlotFrameT);
            if (BuildMeshManager.LoadCheck()) yield return null;
        }

        // Makes the enumerator yield at least once, even when all four dictionaries are empty.
        yield return null;
    }

    /// <summary>
    /// Rebuilds only the two pre-frame dictionaries and leaves placed-frame meshes as they are.
    /// </summary>
    public override IEnumerator RecreateAllMeshesPre()
    {
        var isWindow = ((ItemBuildComponentWall) ItemBuildComponent).PropertyStructItemBuildComponentWall.WallType ==
                       BuildingManager.WALL_TYPE.WINDOWFRAME;
        foreach (var e in BuildComponentChunksPreWindowFrame)
        {
            TerrainMeshCreator.CreateBuildComponentWindowFrameMeshesPre(e.Value,
                isWindow
                    ? MainManager.BuildingManager.BuildMeshManager.MeshPlanesInfoWindowFrame
                    : MainManager.BuildingManager.BuildMeshManager.MeshPlanesInfoWallSlotFrame);
            if (BuildMeshManager.LoadCheck()) yield return null;
        }

        foreach (var e in BuildComponentChunksPreWindowFrameT)
        {
            TerrainMeshCreator.CreateBuildComponentWindowFrameMeshesPre(e.Value,
                isWindow
                    ? MainManager.BuildingManager.BuildMeshManager.MeshPlanesInfoWindowFrameT
                    : MainManager.BuildingManager.BuildMeshManager.MeshPlanesInfoWallSlotFrameT);
            if (BuildMeshManager.LoadCheck()) yield return null;
        }

        yield return null;
    }

    public override void AddBuildComponent(object buildComponent, Transform parent)
    {
        // The runtime type is compared exactly. Anything other than BuildComponentWindowFrame goes
        // to the pre branch, and the cast there throws if the object is not a
        // BuildComponentPreWindowFrame.
        if (buildComponent.GetType() == typeof(BuildComponentWindowFrame))
        {
            // Gets or creates the normal chunk, then the T chunk, so the same component object
            // ends up in two lists. List.Add does not check for duplicates, so adding it again
            // would list it twice.
            var dicetn = InitNewBuildComponentChunkWindowFrame(BuildComponentChunksWindowFrame,
                (BuildComponentWindowFrame) buildComponent, parent, false);
            dicetn.BuildComponentsWindowFrames.Add((BuildComponentWindowFrame) buildComponent);
            var dicetnT = InitNewBuildComponentChunkWindowFrame(BuildComponentChunksWindowFrameT,
                (BuildComponentWindowFrame) buildComponent, parent, true);
            dicetnT.BuildComponentsWindowFrames.Add((BuildComponentWindowFrame) buildComponent);
        }
        else
        {
            var dicetn = InitNewBuildComponentChunkPreWindowFrame(BuildComponentChunksPreWindowFrame,
                (BuildComponentPreWindowFrame) buildComponent, parent, false);
            dicetn.BuildComponentsPreWindowFrames.Add((BuildComponentPreWindowFrame) buildComponent);
            var dicetnT = InitNewBuildComponentChunkPreWindowFrame(BuildComponentChunksPreWindowFrameT,
                (BuildComponentPreWindowFrame) buildComponent, parent, true);
            dicetnT.BuildComponentsPreWindowFrames.Add((BuildComponentPreWindowFrame) buildComponent);
        }
    }

    /// <summary>
    /// The dictionary indexers throw KeyNotFoundException if no chunk exists for the component's
    /// chunk. A chunk left empty stays in its dictionary with its GameObject, so GetCount does not
    /// drop.
    /// </summary>
    public override void RemoveBuildComponent(object buildComponent)
    {
        if (buildComponent.GetType() == typeof(BuildComponentWindowFrame))
        {
            var bcc = BuildComponentChunksWindowFrame[((BuildComponentWindowFrame) buildComponent).TerrainBlock
                .TerrainChunk3Y];
            // List.Remove takes out only the first matching entry and does nothing if the
            // component is absent.
            bcc.BuildComponentsWindowFrames.Remove((BuildComponentWindowFrame) buildComponent);
            var bccT = BuildComponentChunksWindowFrameT[((BuildComponentWindowFrame) buildComponent).TerrainBlock
                .TerrainChunk3Y];
            bccT.BuildComponentsWindowFrames.Remove((BuildComponentWindowFrame) buildComponent);
        }
        else
        {
            var bcc = BuildComponentChunksPreWindowFrame[((BuildComponentPreWindowFrame) buildComponent).TerrainBlock
                .TerrainChunk3Y];
            bcc.BuildComponentsPreWindowFrames.Remove((BuildComponentPreWindowFrame) buildComponent);
            var bccT = BuildComponentChunksPreWindowFrameT[((BuildComponentPreWindowFrame) buildComponent).TerrainBlock
                .TerrainChunk3Y];
            bccT.BuildComponentsPreWindowFrames.Remove((BuildComponentPreWindowFrame) buildComponent);
        }
    }

    public override void RecreateMesh(object buildComponent)
    {
        // Maps placed frames to isPre false and everything else to isPre true, then rebuilds that
        // component's whole chunk.
        if (buildComponent.GetType() == typeof(BuildComponentWindowFrame))
            RecreateMesh(((BuildComponentWindowFrame) buildComponent).TerrainBlock.TerrainChunk3Y, false);
        else
            RecreateMesh(((BuildComponentPreWindowFrame) buildComponent).TerrainBlock.TerrainChunk3Y, true);
    }

    /// <summary>
    /// Rebuilds both the normal and T mesh of one chunk. It throws KeyNotFoundException if the
    /// chunk is missing from the selected pair, and it does not call ResetTransparenMode.
    /// </summary>
    public override void RecreateMesh(TerrainChunk3Y terrainChunk, bool isPre)
    {
        var isWindow = ((ItemBuildComponentWall) ItemBuildComponent).PropertyStructItemBuildComponentWall.WallType ==
                       BuildingManager.WALL_TYPE.WINDOWFRAME;
        if (!isPre)
        {
            var bcc = BuildComponentChunksWindowFrame[terrainChunk];
            TerrainMeshCreator.CreateBuildComponentWindowFrameMeshes(bcc,
                isWindow
                    ? MainManager.BuildingManager.BuildMeshManager.MeshPlanesInfoWindowFrame
                    : MainManager.BuildingManager.BuildMeshManager.MeshPlanesInfoWallSlotFrame);
            var bccT = BuildComponentChunksWindowFrameT[terrainChunk];
            TerrainMeshCreator.CreateBuildComponentWindowFrameMeshes(bccT,
                isWindow
                    ? MainManager.BuildingManager.BuildMeshManager.MeshPlanesInfoWindowFrameT
                    : MainManager.BuildingManager.BuildMeshManager.MeshPlanesInfoWallSlotFrameT);
        }
        else
        {
            var bcc = BuildComponentChunksPreWindowFrame[terrainChunk];
            TerrainMeshCreator.CreateBuildComponentWindowFrameMeshesPre(bcc,
                isWindow
                    ? MainManager.BuildingManager.BuildMeshManager.MeshPlanesInfoWindowFrame
                    : MainManager.BuildingManager.BuildMeshManager.MeshPlanesInfoWallSlotFrame);
            var bccT = BuildComponentChunksPreWindowFrameT[terrainChunk];
            TerrainMeshCreator.CreateBuildComponentWindowFrameMeshesPre(bccT,
                isWindow
                    ? MainManager.BuildingManager.BuildMeshManager.MeshPlanesInfoWindowFrameT
                    : MainManager.BuildingManager.BuildMeshManager.MeshPlanesInfoWallSlotFrameT);
        }
    }

    /// <summary>
    /// Get-or-create: an existing chunk is returned unchanged. Otherwise a GameObject named from
    /// the T marker, item title and chunk index is created under parent, for example
    /// "WindowFramesMesh T" + title + " | " + index, with an empty mesh that stays empty until
    /// RecreateMesh fills it.
    /// </summary>
    BuildComponentChunkWindowFrame InitNewBuildComponentChunkWindowFrame(
        Dictionary<TerrainChunk3Y, BuildComponentChunkWindowFrame> dict,
        BuildComponentWindowFrame buildComponent, Transform parent, bool isT)
    {
        if (dict.ContainsKey(buildComponent.TerrainBlock.TerrainChunk3Y)) return dict[buildComponent.TerrainBlock
            .TerrainChunk3Y];
        var go = CreateGo(parent,
            "WindowFramesMesh " + (isT ? "T" : string.Empty) +
            buildComponent.ItemBuildComponent.PSIItem.Title + " | " +
            buildComponent.TerrainBlock.TerrainChunk3Y.TerrainChunkIndex);
        var bcc = new BuildComponentChunkWindowFrame();
        bcc.MeshFilter = go.AddComponent<MeshFilter>();
        bcc.MeshRenderer = go.AddComponent<MeshRenderer>();
        bcc.MeshFilter.sharedMesh = new Mesh();
        // Starts from the item's wall materials, and then an environment entry for this chunk and
        // item replaces both materials when one is returned.
        var matSet = BuildWallManager.GetWallMaterial(buildComponent.ItemBuildComponent);
        bcc.MaterialN = matSet.MatN;
        bcc.MaterialT = matSet.MatT;
        var envBcMatInfo = EnvironmentManager.TryGetEnvironmentBuildComponentMaterialInfo(
            buildComponent.TerrainBlock.TerrainChunk3Y, buildComponent.ItemBuildComponent);
        if (envBcMatInfo != null)
        {
            bcc.MaterialN = envBcMatInfo.MaterialN;
            bcc.MaterialT = envBcMatInfo.MaterialT;
        }

        // The normal material is assigned first; SetMeshRendererEnabled may then swap a T
        // renderer's material for the current mode.
        bcc.MeshRenderer.sharedMaterial = bcc.MaterialN;
        SetMeshRendererEnabled(bcc.MaterialT, bcc.MaterialT, bcc.MeshRenderer,
            TransparentLayerManager.GetBuildTransparentMode(buildComponent.TerrainBlock.TerrainChunk3Y), isT);
        // The chunk is stored before ResetTransparenMode runs, so the new renderer is included
        // when visibility is reapplied across all four dictionaries.
        dict[buildComponent.TerrainBlock.TerrainChunk3Y] = bcc;
        ResetTransparenMode();
        return bcc;
    }

    /// <summary>
    /// Same get-or-create steps for pre frames, but the materials come from GetWallMaterialPre and
    /// there is no environment override.
    /// </summary>
    BuildComponentChunkPreWindowFrame InitNewBuildComponentChunkPreWindowFrame(
        Dictionary<TerrainChunk3Y, BuildComponentChunkPreWindowFrame> dict, BuildComponentPreWindowFrame buildComponent,
        Transform parent, bool isT)
    {
        if (dict.ContainsKey(buildComponent.TerrainBlock.TerrainChunk3Y)) return dict[buildComponent.TerrainBlock
            .TerrainChunk3Y];
        var go = CreateGo(parent,
            "WindowFramesMeshPre " + (isT ? "T" : string.Empty) + buildComponent.ItemBuildComponent.PSIItem.Title +
            " | " +
            buildComponent.TerrainBlock.TerrainChunk3Y.TerrainChunkIndex);
        var bcc = new BuildComponentChunkPreWindowFrame();
        bcc.MeshFilter = go.AddComponent<MeshFilter>();
        bcc.MeshRenderer = go.AddComponent<MeshRenderer>();
        bcc.MeshFilter.sharedMesh = new Mesh();
        var matSet = BuildWallManager.GetWallMaterialPre(buildComponent.ItemBuildComponent);
        bcc.MaterialN = matSet.MatN;
        bcc.MaterialT = matSet.MatT;
        bcc.MeshRenderer.sharedMaterial = bcc.MaterialN;
        SetMeshRendererEnabled(bcc.MaterialN, bcc.MaterialT, bcc.MeshRenderer,
            TransparentLayerManager.GetBuildTransparentMode(buildComponent.TerrainBlock.TerrainChunk3Y), isT);
        dict[buildComponent.TerrainBlock.TerrainChunk3Y] = bcc;
        ResetTransparenMode();
        return bcc;
    }

    /// <summary>
    /// Reapplies visibility to every chunk from the current mode of its key. Normal chunks pass
    /// null materials, which are unused because isT is false and no material is assigned.
    /// </summary>
    public void ResetTransparenMode()
    {
        foreach (var e in BuildComponentChunksWindowFrame)
            SetMeshRendererEnabled(null, null, e.Value.MeshRenderer,
                TransparentLayerManager.GetBuildTransparentMode(e.Key), false);
        // Placed-frame T chunks pass MaterialT for both material arguments, so their renderer gets
        // MaterialT in every mode.
        foreach (var e in BuildComponentChunksWindowFrameT)
            SetMeshRendererEnabled(e.Value.MaterialT, e.Value.MaterialT, e.Value.MeshRenderer,
                TransparentLayerManager.GetBuildTransparentMode(e.Key), true);
        foreach (var e in BuildComponentChunksPreWindowFrame)
            SetMeshRendererEnabled(null, null, e.Value.MeshRenderer,
                TransparentLayerManager.GetBuildTransparentMode(e.Key), false);
        // Pre-frame T chunks get MaterialT only in HALF_WALLS_T and MaterialN in any other mode.
        foreach (var e in BuildComponentChunksPreWindowFrameT)
            SetMeshRendererEnabled(e.Value.MaterialN, e.Value.MaterialT, e.Value.MeshRenderer,
                TransparentLayerManager.GetBuildTransparentMode(e.Key), true);
    }

    void SetMeshRendererEnabled(Material mN, Material mT, MeshRenderer m, BUILD_TRANSPARENT_MODE t, bool isT)
    {
        m.enabled = t != BUILD_TRANSPARENT_MODE.HALF_WALLS_T;
        // T renderers take their visibility from IsWallTVisible and swap material by mode. For
        // example, in HALF_WALLS_T they get mT, and in any other mode they get mN.
        if (isT)
        {
            m.enabled = TransparentLayerManager.IsWallTVisible(t);
            m.sharedMaterial = t == BUILD_TRANSPARENT_MODE.HALF_WALLS_T ? mT : mN;
        }
        else
        {
            // Normal renderers only change visibility and keep whatever material they already
            // have.
            m.enabled = TransparentLayerManager.IsWallVisible(t);
        }
    }

    /// <summary>
    /// Each chunk is destroyed before the dictionaries are cleared; clearing first would drop the
    /// only references to the GameObjects and meshes.
    /// </summary>
    public override void DestroyAll()
    {
        foreach (var e in BuildComponentChunksWindowFrame) e.Value.DestroyAll();
        foreach (var e in BuildComponentChunksWindowFrameT) e.Value.DestroyAll();
        foreach (var e in BuildComponentChunksPreWindowFrame) e.Value.DestroyAll();
        foreach (var e in BuildComponentChunksPreWindowFrameT) e.Value.DestroyAll();
        BuildComponentChunksWindowFrame.Clear();
        BuildComponentChunksWindowFrameT.Clear();
        BuildComponentChunksPreWindowFrame.Clear();
        BuildComponentChunksPreWindowFrameT.Clear();
    }

    /// <summary>
    /// Only the placed-frame chunks are updated, and a chunk missing from either dictionary is
    /// skipped. The renderer gets matN here, and ResetTransparenMode then decides whether a T
    /// renderer shows matT.
    /// </summary>
    public override void SetSharedMaterial(TerrainChunk3Y terrainChunk, Material matN, Material matT)
    {
        if (BuildComponentChunksWindowFrame.ContainsKey(terrainChunk))
        {
            BuildComponentChunksWindowFrame[terrainChunk].MaterialN = matN;
            BuildComponentChunksWindowFrame[terrainChunk].MaterialT = matT;
            BuildComponentChunksWindowFrame[terrainChunk].MeshRenderer.sharedMaterial = matN;
        }

        if (BuildComponentChunksWindowFrameT.ContainsKey(terrainChunk))
        {
            BuildComponentChunksWindowFrameT[terrainChunk].MaterialN = matN;
            BuildComponentChunksWindowFrameT[terrainChunk].MaterialT = matT;
            BuildComponentChunksWindowFrameT[terrainChunk].MeshRenderer.sharedMaterial = matN;
        }

        ResetTransparenMode();
    }

    /// <summary>
    /// Restores the item's default wall materials for this chunk, which drops any environment
    /// override applied at creation. Pre-frame chunks are not touched.
    /// </summary>
    public override void ResetMaterial(TerrainChunk3Y terrainChunk)
    {
        if (BuildComponentChunksWindowFrame.ContainsKey(terrainChunk))
        {
            var matSet = BuildWallManager.GetWallMaterial(ItemBuildComponent);
            BuildComponentChunksWindowFrame[terrainChunk].MaterialN = matSet.MatN;
            BuildComponentChunksWindowFrame[terrainChunk].MaterialT = matSet.MatT;
            BuildComponentChunksWindowFrame[terrainChunk].MeshRenderer.sharedMaterial = matSet.MatN;
        }

        if (BuildComponentChunksWindowFrameT.ContainsKey(terrainChunk))
        {
            var matSet = BuildWallManager.GetWallMaterial(ItemBuildComponent);
            BuildComponentChunksWindowFrameT[terrainChunk].MaterialN = matSet.MatN;
            BuildComponentChunksWindowFrameT[terrainChunk].MaterialT = matSet.MatT;
            BuildComponentChunksWindowFrameT[terrainChunk].MeshRenderer.sharedMaterial = matSet.MatN;
        }

        ResetTransparenMode();
    }
}

/// <summary>
/// Holds one chunk's renderer, mesh, material pair and components; TerrainMeshCreator receives the
/// whole holder when it builds the mesh.
/// </summary>
public class BuildComponentChunkWindowFrame
{
    /// <summary>
    /// MaterialN is the material for the normal state and MaterialT the one used for the
    /// HALF_WALLS_T mode.
    /// </summary>
    public Material MaterialN;
    public Material MaterialT;
    public MeshFilter MeshFilter;
    public MeshRenderer MeshRenderer;
    /// <summary>
    /// Components assigned to this chunk; AddBuildComponent and RemoveBuildComponent keep this list
    /// current.
    /// </summary>
    public List<BuildComponentWindowFrame> BuildComponentsWindowFrames = new List<BuildComponentWindowFrame>();

    /// <summary>
    /// Clears the list, then destroys the mesh and GameObject in the same call. The MeshRenderer
    /// goes with its GameObject, and a null MeshFilter skips destruction.
    /// </summary>
    public void DestroyAll()
    {
        BuildComponentsWindowFrames.Clear();
        if (MeshFilter != null)
        {
            // .mesh is not read: reading it would make an instance copy and leave the shared
            // mesh behind. The shared mesh is destroyed so it does not outlive the GameObject.
            Object.DestroyImmediate(MeshFilter.sharedMesh);
            Object.DestroyImmediate(MeshFilter.gameObject);
        }
    }
}

/// <summary>
/// Pre-frame counterpart of BuildComponentChunkWindowFrame, with the same fields and teardown.
/// </summary>
public class BuildComponentChunkPreWindowFrame
{
    public Material MaterialN;
    public Material MaterialT;
    public MeshFilter MeshFilter;
    public MeshRenderer MeshRenderer;
    public List<BuildComponentPreWindowFrame> BuildComponentsPreWindowFrames = new List<BuildComponentPreWindowFrame>();

    /// <summary>
    /// Same teardown order as the placed-frame holder: empty the list, then destroy the shared mesh
    /// before its GameObject.
    /// </summary>
    public void DestroyAll()
    {
        BuildComponentsPreWindowFrames.Clear();
        if (MeshFilter != null)
        {
            Object.DestroyImmediate(MeshFilter.sharedMesh);
            Object.DestroyImmediate(MeshFilter.gameObject);
        }
    }
}
