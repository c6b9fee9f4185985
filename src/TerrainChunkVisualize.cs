/*
 * Holds the rendering objects for one terrain chunk's overlays and built structures: one child
 * GameObject per category carrying a MeshFilter and MeshRenderer, plus a list or dictionary per
 * category whose entry count decides whether that category is drawn. Init has to run first; it
 * creates seventeen child objects, each with an empty Mesh and a disabled renderer. Each
 * RecreateMesh method passes this object to static TerrainMeshCreator builders and then calls
 * ResetTransparentMode. ResetTransparentMode turns each renderer on or off from the chunk's
 * transparent layer and whether its collection is empty. DestroyAll removes the child objects and
 * their meshes and empties most of the collections.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
/// <summary>
/// A plain C# class rather than a MonoBehaviour, so it is created with new and has no Unity
/// lifecycle of its own; the child GameObjects made in Init are the scene objects it owns.
/// </summary>
public class TerrainChunkVisualize
{
    /// <summary>
    /// Chunk whose TransparentIndex and build transparent mode drive ResetTransparentMode, which
    /// dereferences it directly. Init takes a chunk as an argument but does not store it here, so
    /// this field has to be assigned before any RecreateMesh or ResetTransparentMode call.
    /// </summary>
    public TerrainChunk3Y TerrainChunk3Y;

    /// <summary>
    /// Mine overlay: filter and renderer on the MineMesh child, plus the blocks whose count gates
    /// that renderer.
    /// </summary>
    public MeshFilter MeshFilterBlocksMine = null;
    public MeshRenderer MeshRendererBlocksMine = null;
    public List<TerrainBlock> TerrainBlocksMine = new List<TerrainBlock>();

    /// <summary>
    /// First of two DestroyBC layers; its renderer is shown only while walls are visible and its
    /// own list is non-empty.
    /// </summary>
    public MeshFilter MeshFilterBlocksDestroyBC = null;
    public MeshRenderer MeshRendererBlocksDestroyBC = null;
    public List<TerrainBlock> TerrainBlocksDestroyBC = new List<TerrainBlock>();

    /// <summary>
    /// Second DestroyBC layer, drawn with the same material as the first but with its own list and
    /// a looser visibility rule: it also shows when only the layer under the mine is visible.
    /// </summary>
    public MeshFilter MeshFilterBlocksDestroyBCT = null;
    public MeshRenderer MeshRendererBlocksDestroyBCT = null;
    public List<TerrainBlock> TerrainBlocksDestroyBCT = new List<TerrainBlock>();

    /// <summary>
    /// Power cable pair used while the roof layer is visible.
    /// </summary>
    public MeshFilter MeshFilterPowerCables = null;
    public MeshRenderer MeshRendererPowerCables = null;

    /// <summary>
    /// Power cable pair used instead when the roof is hidden but the mine layer is visible, so at
    /// most one of the two cable renderers is ever on.
    /// </summary>
    public MeshFilter MeshFilterPowerCablesT = null;
    public MeshRenderer MeshRendererPowerCablesT = null;
    /// <summary>
    /// Keyed by string; in this class only its Count is read, and that count gates both power cable
    /// renderers.
    /// </summary>
    public Dictionary<string, TerrainBlockVisualizePC> TerrainBlocksVisualizePCs = new Dictionary<string, TerrainBlockVisualizePC>();

    /// <summary>
    /// The roof is drawn from two meshes with separate materials, one for the roof surface and one
    /// for its base; both renderers are gated by the count of TerrainBlocksRoof.
    /// </summary>
    public MeshFilter MeshFilterRoofRoof = null;
    public MeshFilter MeshFilterRoofBase = null;
    public MeshRenderer MeshRendererRoofRoof = null;
    public MeshRenderer MeshRendererRoofBase = null;
    public List<TerrainBlockVisualizeRoof> TerrainBlocksRoof = new List<TerrainBlockVisualizeRoof>();

    /// <summary>
    /// Floor pair shown while the roof layer is visible.
    /// </summary>
    public MeshFilter MeshFilterFloor = null;
    public MeshRenderer MeshRendererFloor = null;
    /// <summary>
    /// Floor pair shown when the roof is hidden and the mine layer is visible; it uses the same
    /// material as the normal floor.
    /// </summary>
    public MeshFilter MeshFilterFloorT = null;
    public MeshRenderer MeshRendererFloorT = null;
    /// <summary>
    /// Holds TerrainBlockVisualizeRoof entries, the same element type as the roof list; its count
    /// gates both floor renderers.
    /// </summary>
    public List<TerrainBlockVisualizeRoof> TerrainBlocksFloor = new List<TerrainBlockVisualizeRoof>();

    /// <summary>
    /// Wall, door frame, window frame and construction inner meshes each have a single renderer,
    /// shown only when walls are visible and the matching list is non-empty.
    /// </summary>
    public MeshFilter MeshFilterWall = null;
    public MeshRenderer MeshRendererWall = null;
    public List<TerrainBlockVisualizeWall> TerrainBlocksWall = new List<TerrainBlockVisualizeWall>();

    public MeshFilter MeshFilterDoorFrame = null;
    public MeshRenderer MeshRendererDoorFrame = null;
    public List<TerrainBlockVisualizeWall> TerrainBlocksDoorFrame = new List<TerrainBlockVisualizeWall>();

    public MeshFilter MeshFilterWindowFrame = null;
    public MeshRenderer MeshRendererWindowFrame = null;
    public List<TerrainBlockVisualizeWall> TerrainBlocksWindowFrame = new List<TerrainBlockVisualizeWall>();

    public MeshFilter MeshFilterConstructionInner = null;
    public MeshRenderer MeshRendererConstructionInner = null;
    public List<TerrainBlockVisualizeConstructionInner> TerrainBlocksConstructionInner = new List<TerrainBlockVisualizeConstructionInner>();

    /// <summary>
    /// Fence pair; the normal one follows wall visibility and the T one replaces it when walls are
    /// hidden but the mine layer is visible.
    /// </summary>
    public MeshFilter MeshFilterFence = null;
    public MeshRenderer MeshRendererFence = null;
    public MeshFilter MeshFilterFenceT = null;
    public MeshRenderer MeshRendererFenceT = null;
    public List<TerrainBlockVisualizeFence> TerrainBlocksFence = new List<TerrainBlockVisualizeFence>();

    /// <summary>
    /// Battlement pair, switched with the same rule as the fence pair.
    /// </summary>
    public MeshFilter MeshFilterBattlement = null;
    public MeshRenderer MeshRendererBattlement = null;
    public MeshFilter MeshFilterBattlementT = null;
    public MeshRenderer MeshRendererBattlementT = null;
    /// <summary>
    /// Keyed by string; only its Count is read here, gating both battlement renderers.
    /// </summary>
    public Dictionary<string, TerrainBlockVisualizeBattlement> TerrainBlocksVisualizeBattlement = new Dictionary<string, TerrainBlockVisualizeBattlement>();


    /// <summary>
    /// Tears down every child object that Init created. For each filter it destroys the mesh
    /// objects and then the GameObject. Unity does not free a Mesh when the GameObject using it is
    /// destroyed, so the meshes are destroyed explicitly. DestroyImmediate removes them at once
    /// instead of at the end of the frame.
    /// </summary>
    public void DestroyAll()
    {
        // The fields are not reset to null afterwards, but Unity's overloaded == reports destroyed
        // objects as null, so these checks skip already destroyed filters on a repeated call. They
        // also skip filters that were never created because Init was not called.
        if (MeshFilterBlocksMine != null)
        {
            UnityEngine.Object.DestroyImmediate(MeshFilterBlocksMine.sharedMesh);
            UnityEngine.Object.DestroyImmediate(MeshFilterBlocksMine.mesh);
            UnityEngine.Object.DestroyImmediate(MeshFilterBlocksMine.gameObject);
        }

        if (MeshFilterBlocksDestroyBC != null)
        {
            UnityEngine.Object.DestroyImmediate(MeshFilterBlocksDestroyBC.sharedMesh);
            UnityEngine.Object.DestroyImmediate(MeshFilterBlocksDestroyBC.mesh);
            UnityEngine.Object.DestroyImmediate(MeshFilterBlocksDestroyBC.gameObject);
        }

        if (MeshFilterBlocksDestroyBCT != null)
        {
            UnityEngine.Object.DestroyImmediate(MeshFilterBlocksDestroyBCT.sharedMesh);
            UnityEngine.Object.DestroyImmediate(MeshFilterBlocksDestroyBCT.mesh);
            UnityEngine.Object.DestroyImmediate(MeshFilterBlocksDestroyBCT.gameObject);
        }


        if (MeshFilterPowerCables != null)
        {
            UnityEngine.Object.DestroyImmediate(MeshFilterPowerCables.sharedMesh);
            UnityEngine.Object.DestroyImmediate(MeshFilterPowerCables.mesh);
            UnityEngine.Object.DestroyImmediate(MeshFilterPowerCables.gameObject);
        }

        if (MeshFilterPowerCablesT != null)
        {
            UnityEngine.Object.DestroyImmediate(MeshFilterPowerCablesT.sharedMesh);
            UnityEngine.Object.DestroyImmediate(MeshFilterPowerCablesT.mesh);
            UnityEngine.Object.DestroyImmediate(MeshFilterPowerCablesT.gameObject);
        }

        if (MeshFilterRoofRoof != null)
        {
            UnityEngine.Object.DestroyImmediate(MeshFilterRoofRoof.sharedMesh);
            UnityEngine.Object.DestroyImmediate(MeshFilterRoofRoof.mesh);
            UnityEngine.Object.DestroyImmediate(MeshFilterRoofRoof.gameObject);
        }

        if (MeshFilterRoofBase != null)
        {
            UnityEngine.Object.DestroyImmediate(MeshFilterRoofBase.sharedMesh);
            UnityEngine.Object.DestroyImmediate(MeshFilterRoofBase.mesh);
            UnityEngine.Object.DestroyImmediate(MeshFilterRoofBase.gameObject);
        }

        if (MeshFilterFloor != null)
        {
            UnityEngine.Object.DestroyImmediate(MeshFilterFloor.sharedMesh);
            UnityEngine.Object.DestroyImmediate(MeshFilterFloor.mesh);
            UnityEngine.Object.DestroyImmediate(MeshFilterFloor.gameObject);
        }

        if (MeshFilterFloorT != null)
        {
            UnityEngine.Object.DestroyImmediate(MeshFilterFloorT.sharedMesh);
            UnityEngine.Object.DestroyImmediate(MeshFilterFloorT.mesh);
            UnityEngine.Object.DestroyImmediate(MeshFilterFloorT.gameObject);
        }


        if (MeshFilterWall != null)
        {
            UnityEngine.Object.DestroyImmediate(MeshFilterWall.sharedMesh);
            UnityEngine.Object.DestroyImmediate(MeshFilterWall.mesh);
            UnityEngine.Object.DestroyImmediate(MeshFilterWall.gameObject);
        }

        if (MeshFilterDoorFrame != null)
        {
            UnityEngine.Object.DestroyImmediate(MeshFilterDoorFrame.sharedMesh);
            UnityEngine.Object.DestroyImmediate(MeshFilterDoorFrame.mesh);
            UnityEngine.Object.DestroyImmediate(MeshFilterDoorFrame.gameObject);
        }

        if (MeshFilterWindowFrame != null)
        {
            UnityEngine.Object.DestroyImmediate(MeshFilterWindowFrame.sharedMesh);
            UnityEngine.Object.DestroyImmediate(MeshFilterWindowFrame.mesh);
            UnityEngine.Object.DestroyImmediate(MeshFilterWindowFrame.gameObject);
        }

        if (MeshFilterConstructionInner != null)
        {
            UnityEngine.Object.DestroyImmediate(MeshFilterConstructionInner.sharedMesh);
            UnityEngine.Object.DestroyImmediate(MeshFilterConstructionInner.mesh);
            UnityEngine.Object.DestroyImmediate(MeshFilterConstructionInner.gameObject);
        }

        if (MeshFilterFence != null)
        {
            UnityEngine.Object.DestroyImmediate(MeshFilterFence.sharedMesh);
            UnityEngine.Object.DestroyImmediate(MeshFilterFence.mesh);
            UnityEngine.Object.DestroyImmediate(MeshFilterFence.gameObject);
        }

        if (MeshFilterFenceT != null)
        {
            UnityEngine.Object.DestroyImmediate(MeshFilterFenceT.sharedMesh);
            UnityEngine.Object.DestroyImmediate(MeshFilterFenceT.mesh);
            UnityEngine.Object.DestroyImmediate(MeshFilterFenceT.gameObject);
        }


        if (MeshFilterBattlement != null)
        {
            UnityEngine.Object.DestroyImmediate(MeshFilterBattlement.sharedMesh);
            UnityEngine.Object.DestroyImmediate(MeshFilterBattlement.mesh);
            UnityEngine.Object.DestroyImmediate(MeshFilterBattlement.gameObject);
        }

        if (MeshFilterBattlementT != null)
        {
            UnityEngine.Object.DestroyImmediate(MeshFilterBattlementT.sharedMesh);
            UnityEngine.Object.DestroyImmediate(MeshFilterBattlementT.mesh);
            UnityEngine.Object.DestroyImmediate(MeshFilterBattlementT.gameObject);
        }

        // Emptying these collections drops their counts to zero, so a later ResetTransparentMode
        // would keep the matching renderers disabled.
        TerrainBlocksMine.Clear();
        TerrainBlocksDestroyBC.Clear();
        TerrainBlocksVisualizePCs.Clear();
        TerrainBlocksRoof.Clear();
        TerrainBlocksFloor.Clear();
        TerrainBlocksWall.Clear();
        TerrainBlocksDoorFrame.Clear();
        TerrainBlocksWindowFrame.Clear();
        TerrainBlocksConstructionInner.Clear();
        TerrainBlocksFence.Clear();
        TerrainBlocksVisualizeBattlement.Clear();
    }

    /// <summary>
    /// Creates an empty child under parent with the given name. SetParent keeps the world position,
    /// so localPosition is reset afterwards to put the child exactly at the parent's origin. Mesh
    /// vertices are then interpreted in the parent's local space.
    /// </summary>
    protected GameObject CreateGo(Transform parent, string name)
    {
        GameObject go = new GameObject();
        go.transform.SetParent(parent);
        go.transform.localPosition = Vector3.zero;
        go.name = name;
        return go;
    }

    /// <summary>
    /// Builds the child objects and render components for the chunk. It must be called once before
    /// any RecreateMesh method, because those methods and ResetTransparentMode dereference the
    /// filters and renderers set here. Calling it again would create a second set of children and
    /// orphan the first.
    /// </summary>
    public void Init(TerrainChunk3Y terrainChunk, Transform parent)
    {
        // Each name gets the chunk index appended, so children of different chunks stay
        // distinguishable when they share one parent.
        GameObject goMineMesh = CreateGo(parent, "MineMesh" + terrainChunk.TerrainChunkIndex);
        GameObject goDestroyBC = CreateGo(parent, "DestroyBC" + terrainChunk.TerrainChunkIndex);
        GameObject goDestroyBCT = CreateGo(parent, "DestroyBCT" + terrainChunk.TerrainChunkIndex);

        GameObject goBlockVisPC = CreateGo(parent, "BlockVisPC" + terrainChunk.TerrainChunkIndex);
        GameObject goBlockVisPCT = CreateGo(parent, "BlockVisPCT" + terrainChunk.TerrainChunkIndex);

        GameObject goRoofRoof = CreateGo(parent, "RoofRoof" + terrainChunk.TerrainChunkIndex);
        GameObject goRoofBase = CreateGo(parent, "RoofBase" + terrainChunk.TerrainChunkIndex);
        GameObject goFloor = CreateGo(parent, "Floor" + terrainChunk.TerrainChunkIndex);
        GameObject goFloorT = CreateGo(parent, "FloorT" + terrainChunk.TerrainChunkIndex);
        GameObject goWall = CreateGo(parent, "Wall" + terrainChunk.TerrainChunkIndex);
        GameObject goDoorFrame = CreateGo(parent, "DoorFrame" + terrainChunk.TerrainChunkIndex);
        GameObject goWindowFrame = CreateGo(parent, "WindowFrame" + terrainChunk.TerrainChunkIndex);
        GameObject goConstructionInner = CreateGo(parent, "ConstructionInner" + terrainChunk.TerrainChunkIndex);
        GameObject goFence = CreateGo(parent, "Fence" + terrainChunk.TerrainChunkIndex);
        GameObject goFenceT = CreateGo(parent, "FenceT" + terrainChunk.TerrainChunkIndex);
        GameObject goBattlement = CreateGo(parent, "Battlement" + terrainChunk.TerrainChunkIndex);
        GameObject goBattlementT = CreateGo(parent, "BattlementT" + terrainChunk.TerrainChunkIndex);


        // Every category below follows the same steps. It adds a MeshFilter holding a fresh empty
        // Mesh, then a MeshRenderer with a shared material from TerrainBlockVisManager. It
        // switches off shadow casting and receiving. It starts the renderer disabled so nothing
        // draws until ResetTransparentMode has run.
        MeshFilterBlocksMine = goMineMesh.AddComponent<MeshFilter>();
        MeshFilterBlocksMine.mesh = new Mesh();
        MeshRendererBlocksMine = goMineMesh.AddComponent<MeshRenderer>();
        // sharedMaterial assigns the manager's material itself rather than a per-renderer copy, so
        // all chunks draw with the same material instance.
        MeshRendererBlocksMine.sharedMaterial = MainManager.TerrainManager.TerrainBlockVisManager.MaterialTerrainMineJob;
        MeshRendererBlocksMine.shadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.Off;
        MeshRendererBlocksMine.receiveShadows = false;
        MeshRendererBlocksMine.enabled = false;

        MeshFilterBlocksDestroyBC = goDestroyBC.AddComponent<MeshFilter>();
        MeshFilterBlocksDestroyBC.mesh = new Mesh();
        MeshRendererBlocksDestroyBC = goDestroyBC.AddComponent<MeshRenderer>();
        MeshRendererBlocksDestroyBC.sharedMaterial = MainManager.TerrainManager.TerrainBlockVisManager.MaterialTerrainDestroyBCJob;
        MeshRendererBlocksDestroyBC.shadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.Off;
        MeshRendererBlocksDestroyBC.receiveShadows = false;
        MeshRendererBlocksDestroyBC.enabled = false;

        // The T variant reuses the DestroyBC material; it differs only in its mesh and its
        // visibility rule.
        MeshFilterBlocksDestroyBCT = goDestroyBCT.AddComponent<MeshFilter>();
        MeshFilterBlocksDestroyBCT.mesh = new Mesh();
        MeshRendererBlocksDestroyBCT = goDestroyBCT.AddComponent<MeshRenderer>();
        MeshRendererBlocksDestroyBCT.sharedMaterial = MainManager.TerrainManager.TerrainBlockVisManager.MaterialTerrainDestroyBCJob;
        MeshRendererBlocksDestroyBCT.shadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.Off;
        MeshRendererBlocksDestroyBCT.receiveShadows = false;
        MeshRendererBlocksDestroyBCT.enabled = false;


        MeshFilterPowerCables = goBlockVisPC.AddComponent<MeshFilter>();
        MeshFilterPowerCables.mesh = new Mesh();
        MeshRendererPowerCables = goBlockVisPC.AddComponent<MeshRenderer>();
        MeshRendererPowerCables.sharedMaterial = MainManager.TerrainManager.TerrainBlockVisManager.MaterialTerrainBlockVisualizePC;
        MeshRendererPowerCables.shadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.Off;
        MeshRendererPowerCables.receiveShadows = false;
        MeshRendererPowerCables.enabled = false;

        // The T cable renderer shares the normal cable material.
        MeshFilterPowerCablesT = goBlockVisPCT.AddComponent<MeshFilter>();
        MeshFilterPowerCablesT.mesh = new Mesh();
        MeshRendererPowerCablesT = goBlockVisPCT.AddComponent<MeshRenderer>();
        MeshRendererPowerCablesT.sharedMaterial = MainManager.TerrainManager.TerrainBlockVisManager.MaterialTerrainBlockVisualizePC;
        MeshRendererPowerCablesT.shadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.Off;
        MeshRendererPowerCablesT.receiveShadows = false;
        MeshRendererPowerCablesT.enabled = false;


        // The roof and its base get different materials, hence two separate child objects.
        MeshFilterRoofRoof = goRoofRoof.AddComponent<MeshFilter>();
        MeshFilterRoofRoof.mesh = new Mesh();
        MeshRendererRoofRoof = goRoofRoof.AddComponent<MeshRenderer>();
        MeshRendererRoofRoof.sharedMaterial = MainManager.TerrainManager.TerrainBlockVisManager.MaterialTerrainBlockRoofRoof;
        MeshRendererRoofRoof.shadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.Off;
        MeshRendererRoofRoof.receiveShadows = false;
        MeshRendererRoofRoof.enabled = false;

        MeshFilterRoofBase = goRoofBase.AddComponent<MeshFilter>();
        MeshFilterRoofBase.mesh = new Mesh();
        MeshRendererRoofBase = goRoofBase.AddComponent<MeshRenderer>();
        MeshRendererRoofBase.sharedMaterial = MainManager.TerrainManager.TerrainBlockVisManager.MaterialTerrainBlockRoofBase;
        MeshRendererRoofBase.shadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.Off;
        MeshRendererRoofBase.receiveShadows = false;
        MeshRendererRoofBase.enabled = false;

        MeshFilterFloor = goFloor.AddComponent<MeshFilter>();
        MeshFilterFloor.mesh = new Mesh();
        MeshRendererFloor = goFloor.AddComponent<MeshRenderer>();
        MeshRendererFloor.sharedMaterial = MainManager.TerrainManager.TerrainBlockVisManager.MaterialTerrainBlockFloor;
        MeshRendererFloor.shadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.Off;
        MeshRendererFloor.receiveShadows = false;
        MeshRendererFloor.enabled = false;

        // Like the other T variants, FloorT reuses the normal floor material.
        MeshFilterFloorT = goFloorT.AddComponent<MeshFilter>();
        MeshFilterFloorT.mesh = new Mesh();
        MeshRendererFloorT = goFloorT.AddComponent<MeshRenderer>();
        MeshRendererFloorT.sharedMaterial = MainManager.TerrainManager.TerrainBlockVisManager.MaterialTerrainBlockFloor;
        MeshRendererFloorT.shadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.Off;
        MeshRendererFloorT.receiveShadows = false;
        MeshRendererFloorT.enabled = false;

        MeshFilterWall = goWall.AddComponent<MeshFilter>();
        MeshFilterWall.mesh = new Mesh();
        MeshRendererWall = goWall.AddComponent<MeshRenderer>();
        MeshRendererWall.sharedMaterial = MainManager.TerrainManager.TerrainBlockVisManager.MaterialTerrainBlockWall;
        MeshRendererWall.shadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.Off;
        MeshRendererWall.receiveShadows = false;
        MeshRendererWall.enabled = false;

        MeshFilterDoorFrame = goDoorFrame.AddComponent<MeshFilter>();
        MeshFilterDoorFrame.mesh = new Mesh();
        MeshRendererDoorFrame = goDoorFrame.AddComponent<MeshRenderer>();
        MeshRendererDoorFrame.sharedMaterial = MainManager.TerrainManager.TerrainBlockVisManager.MaterialTerrainBlockDoorFrame;
        MeshRendererDoorFrame.shadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.Off;
        MeshRendererDoorFrame.receiveShadows = false;
        MeshRendererDoorFrame.enabled = false;

        MeshFilterWindowFrame = goWindowFrame.AddComponent<MeshFilter>();
        MeshFilterWindowFrame.mesh = new Mesh();
        MeshRendererWindowFrame = goWindowFrame.AddComponent<MeshRenderer>();
        MeshRendererWindowFrame.sharedMaterial = MainManager.TerrainManager.TerrainBlockVisManager.MaterialTerrainBlockWindowFrame;
        MeshRendererWindowFrame.shadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.Off;
        MeshRendererWindowFrame.receiveShadows = false;
        MeshRendererWindowFrame.enabled = false;

        MeshFilterConstructionInner = goConstructionInner.AddComponent<MeshFilter>();
        MeshFilterConstructionInner.mesh = new Mesh();
        MeshRendererConstructionInner = goConstructionInner.AddComponent<MeshRenderer>();
        MeshRendererConstructionInner.sharedMaterial = MainManager.TerrainManager.TerrainBlockVisManager.MaterialTerrainBlockConstructionInner;
        MeshRendererConstructionInner.shadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.Off;
        MeshRendererConstructionInner.receiveShadows = false;
        MeshRendererConstructionInner.enabled = false;

        MeshFilterFence = goFence.AddComponent<MeshFilter>();
        MeshFilterFence.mesh = new Mesh();
        MeshRendererFence = goFence.AddComponent<MeshRenderer>();
        MeshRendererFence.sharedMaterial = MainManager.TerrainManager.TerrainBlockVisManager.MaterialTerrainBlockFence;
        MeshRendererFence.shadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.Off;
        MeshRendererFence.receiveShadows = false;
        MeshRendererFence.enabled = false;

        // FenceT reuses the fence material.
        MeshFilterFenceT = goFenceT.AddComponent<MeshFilter>();
        MeshFilterFenceT.mesh = new Mesh();
        MeshRendererFenceT = goFenceT.AddComponent<MeshRenderer>();
        MeshRendererFenceT.sharedMaterial = MainManager.TerrainManager.TerrainBlockVisManager.MaterialTerrainBlockFence;
        MeshRendererFenceT.shadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.Off;
        MeshRendererFenceT.receiveShadows = false;
        MeshRendererFenceT.enabled = false;

        MeshFilterBattlement = goBattlement.AddComponent<MeshFilter>();
        MeshFilterBattlement.mesh = new Mesh();
        MeshRendererBattlement = goBattlement.AddComponent<MeshRenderer>();
        MeshRendererBattlement.sharedMaterial = MainManager.TerrainManager.TerrainBlockVisManager.MaterialTerrainBlockBattlement;
        MeshRendererBattlement.shadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.Off;
        MeshRendererBattlement.receiveShadows = false;
        MeshRendererBattlement.enabled = false;

        // BattlementT reuses the battlement material.
        MeshFilterBattlementT = goBattlementT.AddComponent<MeshFilter>();
        MeshFilterBattlementT.mesh = new Mesh();
        MeshRendererBattlementT = goBattlementT.AddComponent<MeshRenderer>();
        MeshRendererBattlementT.sharedMaterial = MainManager.TerrainManager.TerrainBlockVisManager.MaterialTerrainBlockBattlement;
        MeshRendererBattlementT.shadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.Off;
        MeshRendererBattlementT.receiveShadows = false;
        MeshRendererBattlementT.enabled = false;
    }

    /// <summary>
    /// Rebuilds the mine-related meshes for the given mine manager type; which of the mine and
    /// DestroyBC meshes are rebuilt is decided inside CreateMineTerrainBlocksMesh.
    /// </summary>
    public void RecreateMeshBlocks(TerrainMineManager.TYPE type)
    {
        TerrainMeshCreator.CreateMineTerrainBlocksMesh(this, type);

        // Renderer visibility depends on the collection counts, so it is recomputed after every
        // rebuild; skipping this would leave renderers in the state they had before.
        ResetTransparentMode();
    }

    /// <summary>
    /// Rebuilds both power cable meshes, the normal one and the T one, before updating visibility.
    /// </summary>
    public void RecreateMeshPCs()
    {
        TerrainMeshCreator.CreateTerrainChunkVisualizePCMesh(this);
        TerrainMeshCreator.CreateTerrainChunkVisualizePCMeshT(this);

        ResetTransparentMode();
    }

    /// <summary>
    /// Rebuilds the roof meshes and then refreshes which renderers are on.
    /// </summary>
    public void RecreateMeshRoof()
    {
        TerrainMeshCreator.CreateTerrainChunkVisualizeRoofMesh(this);
        ResetTransparentMode();
    }
    /// <summary>
    /// Floor visuals come from the foundation mesh builders, normal and T, followed by a visibility
    /// refresh.
    /// </summary>
    public void RecreateMeshFloor()
    {
        TerrainMeshCreator.CreateBuildComponentFoundationVisualizeMeshes(this);
        TerrainMeshCreator.CreateBuildComponentFoundationVisualizeMeshesT(this);
        ResetTransparentMode();
    }
    /// <summary>
    /// Rebuilds the wall mesh and refreshes visibility.
    /// </summary>
    public void RecreateMeshWall()
    {
        TerrainMeshCreator.CreateBuildComponentVisualizeWallMesh(this);
        ResetTransparentMode();
    }
    /// <summary>
    /// Rebuilds the door frame mesh and refreshes visibility.
    /// </summary>
    public void RecreateMeshDoorFrame()
    {
        TerrainMeshCreator.CreateBuildComponentVisualizeDoorFrameMesh(this);
        ResetTransparentMode();
    }
    /// <summary>
    /// Rebuilds the window frame mesh and refreshes visibility.
    /// </summary>
    public void RecreateMeshWindowFrame()
    {
        TerrainMeshCreator.CreateBuildComponentVisualizeWindowFrameMesh(this);
        ResetTransparentMode();
    }
    /// <summary>
    /// Rebuilds the construction inner mesh and refreshes visibility.
    /// </summary>
    public void RecreateMeshConstructionInner()
    {
        TerrainMeshCreator.CreateBuildComponentVisualizeConstructionInnerMesh(this);
        ResetTransparentMode();
    }
    /// <summary>
    /// Rebuilds both fence meshes, normal and T, then refreshes visibility.
    /// </summary>
    public void RecreateMeshFence()
    {
        TerrainMeshCreator.CreateBuildComponentFenceVisualizeMeshes(this);
        TerrainMeshCreator.CreateBuildComponentFenceVisualizeMeshesT(this);
        ResetTransparentMode();
    }
    /// <summary>
    /// Rebuilds both battlement meshes, normal and T, then refreshes visibility.
    /// </summary>
    public void RecreateMeshBattlement()
    {
        TerrainMeshCreator.CreateBuildComponentBattlementVisualizeMeshes(this);
        TerrainMeshCreator.CreateBuildComponentBattlementVisualizeMeshesT(this);
        ResetTransparentMode();
    }

    ///////////////////////////////////////////////////////////////////// TransparentMode

    public void ResetTransparentMode()
    {
        // Sets every renderer's enabled flag from two inputs: the build transparent mode that
        // TransparentLayerManager reports for the chunk, and the chunk's TransparentIndex. A
        // renderer whose collection is empty always ends up disabled, whatever the mode.
        var buildTransparentMode = TransparentLayerManager.GetBuildTransparentMode(this.TerrainChunk3Y);

        bool isRoofVisible = TransparentLayerManager.IsRoofVisible(buildTransparentMode);
        // Walls count as visible when either the normal or the T wall check passes for this mode.
        bool isWallVisible = TransparentLayerManager.IsWallVisible(buildTransparentMode) || TransparentLayerManager.IsWallTVisible(buildTransparentMode);

        // Compares against the layer one step above the chunk. With TransparentIndex equal to
        // CAVE_TRANSPARENT_LAYER + 1, isMineUnderVisible is true while isMineVisible is false. At
        // CAVE_TRANSPARENT_LAYER or below, both are true. isMineVisible therefore implies
        // isMineUnderVisible.
        bool isMineUnderVisible = this.TerrainChunk3Y.TransparentIndex - 1 <= TransparentLayerManager.CAVE_TRANSPARENT_LAYER;
        // True when the chunk's own index is at or below the cave layer; this gates every T
        // variant below.
        bool isMineVisible = this.TerrainChunk3Y.TransparentIndex <= TransparentLayerManager.CAVE_TRANSPARENT_LAYER;

        /// MINE///
        MeshRendererBlocksMine.enabled = isMineUnderVisible && TerrainBlocksMine.Count != 0;
        // The first DestroyBC layer follows wall visibility only.
        MeshRendererBlocksDestroyBC.enabled = isWallVisible && TerrainBlocksDestroyBC.Count != 0;
        // The T layer shows under either condition and is checked against its own list. It is the
        // only pair in which both renderers can be on at the same time.
        MeshRendererBlocksDestroyBCT.enabled = (isWallVisible || isMineUnderVisible) && TerrainBlocksDestroyBCT.Count != 0;

        /// ROOF ///
        MeshRendererRoofBase.enabled = isRoofVisible && TerrainBlocksRoof.Count != 0;
        // Roof surface and roof base always switch together, since both use the same flag and the
        // same list count.
        MeshRendererRoofRoof.enabled = isRoofVisible && TerrainBlocksRoof.Count != 0;

        /// FLOOR ///
        MeshRendererFloor.enabled = isRoofVisible && TerrainBlocksFloor.Count != 0;
        // The T floor is used only where the normal floor is hidden. With the roof hidden and
        // isMineVisible true, Floor is off and FloorT is on; with the roof visible, only Floor can
        // be on.
        MeshRendererFloorT.enabled = !isRoofVisible && isMineVisible && TerrainBlocksFloor.Count != 0;

        /// WALL ///
        MeshRendererWall.enabled = isWallVisible && TerrainBlocksWall.Count != 0;

        /// DOORFRAME ///
        MeshRendererDoorFrame.enabled = isWallVisible && TerrainBlocksDoorFrame.Count != 0;

        /// WINDOWFRAME ///
        MeshRendererWindowFrame.enabled = isWallVisible && TerrainBlocksWindowFrame.Count != 0;

        /// CONS INNER ///
        MeshRendererConstructionInner.enabled = isWallVisible && TerrainBlocksConstructionInner.Count != 0;

        /// FENCE ///
        MeshRendererFence.enabled = isWallVisible && TerrainBlocksFence.Count != 0;
        // Same exclusive pattern as the floor, but keyed on wall visibility: the T fence can only
        // be on while the normal fence is off.
        MeshRendererFenceT.enabled = !isWallVisible && isMineVisible && TerrainBlocksFence.Count != 0;

        /// BATTLEMENT ///
        MeshRendererBattlement.enabled = isWallVisible && TerrainBlocksVisualizeBattlement.Count != 0;
        // Battlements use the fence rule and are gated by the dictionary's entry count.
        MeshRendererBattlementT.enabled = !isWallVisible && isMineVisible && TerrainBlocksVisualizeBattlement.Count != 0;

        /// POWER CABLE ///
        MeshRendererPowerCables.enabled = isRoofVisible && TerrainBlocksVisualizePCs.Count != 0;
        // Cables follow roof visibility like the floor, with the T renderer taking over only when
        // the roof is hidden and the mine layer is visible.
        MeshRendererPowerCablesT.enabled = !isRoofVisible && isMineVisible && TerrainBlocksVisualizePCs.Count != 0;
    }
}
