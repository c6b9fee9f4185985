/*
 * Manages one terrain chunk as a Unity component: a block of 16 by 3 by 16 cells in the global
 * MainManager.TerrainManager.TerrainBlocks grid, with the child meshes, colliders and vegetation
 * groups that draw it. Init must run first, because it sets the bounds, creates the mesh objects
 * and links every covered block back to this chunk. Plants, trees and rocks are grouped by item
 * type in dictionaries, and each group's entry is created the first time an instance of that type
 * is added. The ReCreate methods hand mesh rebuilding to TerrainMeshCreator and the plant, tree
 * and grass managers. The visibility methods compare the chunk's TransparentIndex with
 * TransparentLayerManager.CAVE_TRANSPARENT_LAYER to switch renderers on or off and to move
 * colliders between layers.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Security.Cryptography;

public partial class TerrainChunk3Y : MonoBehaviour
{
    // ---------------------------------------------------------------
    // Fields
    public Vector2Int XBounds; // TerrainChunk3Y bounds
    /// <summary>
    /// Like XBounds, these are half-open ranges in global block coordinates, with .x inclusive and
    /// .y exclusive, set in Init: 16 cells wide on X and Z and 3 cells high on Y.
    /// </summary>
    public Vector2Int YBounds;
    public Vector2Int ZBounds;
    /// <summary>
    /// Chunk coordinates rather than block coordinates; multiplying by (16, 3, 16) gives the first
    /// block of the chunk.
    /// </summary>
    public Vector3Int TerrainChunkIndex;
    /// <summary>
    /// Cached once at the end of Init and never recomputed here.
    /// </summary>
    public Vector3 MiddlePositionGlobal;

    /// <summary>
    /// One entry per plant item type, and each entry owns its own mesh child objects, created when
    /// the first plant of that type is added.
    /// </summary>
    public Dictionary<ItemTerrainPlant, TerrainChunkItemTerrainPlants> TerrainChunkPlantsDict = new Dictionary<ItemTerrainPlant, TerrainChunkItemTerrainPlants>();
    public Dictionary<ItemTerrainRock, TerrainChunkItemTerrainRocks> TerrainChunkRocksDict = new Dictionary<ItemTerrainRock, TerrainChunkItemTerrainRocks>();
    public Dictionary<ItemTerrainTree, TerrainChunkItemTerrainTrees> TerrainChunkTreesDict = new Dictionary<ItemTerrainTree, TerrainChunkItemTerrainTrees>();
    /// <summary>
    /// Init gives this a mesh only when the chunk is not an out chunk.
    /// </summary>
    public TerrainChunkPlantsPrepared TerrainChunkPlantsPrepared = new TerrainChunkPlantsPrepared();
    /// <summary>
    /// Init replaces this instance with a new one.
    /// </summary>
    public TerrainChunkItemTerrainGrass TerrainChunkItemTerrainGrass = new TerrainChunkItemTerrainGrass();

    /// <summary>
    /// Block mesh with a collider for this chunk's own transparent index; ReCreateTerrainBlocksOnly
    /// rebuilds it.
    /// </summary>
    TerrainMeshInfo TerrainMeshInfoBlocks;
    public TerrainMeshInfo TerrainMeshInfoCavePlane;
    /// <summary>
    /// Created only for out chunks and otherwise left null, which is why SetSharedBlocksMaterial
    /// and DestroyTerrainChunk check for null; ReCreateOutChunks needs it to exist.
    /// </summary>
    TerrainMeshInfo TerrainMeshInfoBlocksOut;

    /// <summary>
    /// Last state applied by SetTerrainPlantsVisible or SetTerrainGrassVisible, used to skip
    /// repeated calls when isVisCheck is true.
    /// </summary>
    public bool IsVisiblePlants;
    public bool IsVisibleGrass;
    /// <summary>
    /// Updated only by CheckPlantsZero and CheckGrassZero, not on every add.
    /// </summary>
    public bool IsPlantsZero;
    public bool IsGrassZero;

    public GameObject GOTreeControllerParent;
    public GameObject GOPlantControllerParent;
    public GameObject GORockControllerParent;
    public GameObject GOItemContainersParent;

    /// <summary>
    /// The chunk GameObject's layer, captured in Init; colliders go back to this layer when
    /// ResetBlockVisibility shows them again.
    /// </summary>
    private int saveLayerMeshColider;

    /// <summary>
    /// Equals the chunk's Y index, so every chunk in one horizontal slice shares a transparent
    /// index.
    /// </summary>
    public int TransparentIndex;
    public bool IsMarkedPathSearch;

    // ---------------------------------------------------------------
    // Init

    public void Init(Vector3Int chunkPosition)
    {
        // Control
        TerrainChunkIndex = chunkPosition;
        // Example: chunkPosition (2, 1, 3) gives XBounds (32, 48), YBounds (3, 6) and ZBounds (48,
        // 64).
        XBounds = new Vector2Int(TerrainChunkIndex.x * 16, TerrainChunkIndex.x * 16 + 16);
        YBounds = new Vector2Int(TerrainChunkIndex.y * 3, TerrainChunkIndex.y * 3 + 3);
        ZBounds = new Vector2Int(TerrainChunkIndex.z * 16, TerrainChunkIndex.z * 16 + 16);
        TransparentIndex = chunkPosition.y;

        TerrainMeshInfoBlocks = new TerrainMeshInfo();
        InitTerrainMeshInfoBlocks(TerrainMeshInfoBlocks, "TerrainBlocksLayer" + TransparentIndex, true);
        // The renderer exists only after InitTerrainMeshInfoBlocks, so the material can be
        // assigned only after that call.
        TerrainMeshInfoBlocks.MeshRenderer.sharedMaterial = MainManager.TerrainManager.TerrainBlockManager.MaterialTerrainBlocks;

        TerrainMeshInfoCavePlane = new TerrainMeshInfo();
        InitTerrainMeshInfoBlocks(TerrainMeshInfoCavePlane, "TerrainBlocksCavePlanesLayer" + TransparentIndex, true);
        TerrainMeshInfoCavePlane.MeshRenderer.sharedMaterial = MainManager.TerrainManager.TerrainBlockManager.MaterialTerrainBlocksCave;
        // The cave plane has its own material and receives no shadows.
        TerrainMeshInfoCavePlane.MeshRenderer.receiveShadows = false;

        // Registers this chunk on each of the 768 covered blocks; TerrainBlocks must already hold
        // a block at every position in the bounds, or the assignment throws.
        for (int i = XBounds.x; i < XBounds.y; i++)
        {
            for (int j = YBounds.x; j < YBounds.y; j++)
            {
                for (int k = ZBounds.x; k < ZBounds.y; k++)
                {
                    TerrainBlock tb = MainManager.TerrainManager.TerrainBlocks[i, j, k];
                    tb.TerrainChunk3Y = this;
                }
            }
        }

        // Each parent is created as a child of this chunk's transform and stored through the ref
        // field.
        InitGOParent(ref GOTreeControllerParent, "TerreinTrees");
        InitGOParent(ref GOPlantControllerParent, "TerreinPlants");
        InitGOParent(ref GORockControllerParent, "TerrainRocks");
        InitGOParent(ref GOItemContainersParent, "TerrainItemContainers");

        // ---------------------------------------------------------------
        // Name
        name = "TerrainChunk3Y[" + TerrainChunkIndex.x + "|" + TerrainChunkIndex.y + "|" + TerrainChunkIndex.z + "]";
        // Index (2, 1, 3) places the chunk at (32, 3, 48), the same as its lower bounds.
        transform.position = TerrainChunkIndex * new Vector3Int(16, 3, 16);

        // ---------------------------------------------------------------
        // MeshColider.Layer
        saveLayerMeshColider = gameObject.layer;

        // ---------------------------------------------------------------
        // OutChunks
        if (TF.IsOutChunkWithY(this))
        {
            TerrainMeshInfoBlocksOut = new TerrainMeshInfo();
            InitTerrainMeshInfoBlocks(TerrainMeshInfoBlocksOut, "TerrainBlocksLayer" + -1, true);
            TerrainMeshInfoBlocksOut.MeshRenderer.sharedMaterial = MainManager.TerrainManager.TerrainBlockManager.MaterialTerrainBlocks;
        }
        else
        {
            TerrainChunkPlantsPrepared.TerrainMeshInfosPlantsPrepared = new TerrainMeshInfo();
            TerrainChunkPlantsPrepared.TransparentIndex = TransparentIndex;
            InitTerrainMeshInfoBlocks(TerrainChunkPlantsPrepared.TerrainMeshInfosPlantsPrepared, "TerrainPlantsPreparedLayer" + TransparentIndex, false);
            TerrainChunkPlantsPrepared.TerrainMeshInfosPlantsPrepared.MeshRenderer.sharedMaterial = MainManager.TerrainManager.TerrainPlantManager.MaterialTerrainZonePlantPrepared;
        }
        TerrainChunkItemTerrainGrass = new TerrainChunkItemTerrainGrass();

        // Computed last, after the index, bounds and transform position are set.
        MiddlePositionGlobal = TF.GetTerrainChunkGlobalMiddlePositionInstant(this);
    }

    /// <summary>
    /// Only the two block meshes take the new material; the cave plane keeps its cave material.
    /// </summary>
    public void SetSharedBlocksMaterial(Material material)
    {
        if (TerrainMeshInfoBlocks != null)
        {
            TerrainMeshInfoBlocks.MeshRenderer.sharedMaterial = material;
        }
        if (TerrainMeshInfoBlocksOut != null)
        {
            TerrainMeshInfoBlocksOut.MeshRenderer.sharedMaterial = material;
        }
    }

    /// <summary>
    /// Does nothing for a rock type that has no entry in this chunk.
    /// </summary>
    public void SetSharedRocksMaterial(ItemTerrainRock item, Material material)
    {
        if (TerrainChunkRocksDict.ContainsKey(item))
        {
            TerrainChunkRocksDict[item].SetSharedMaterial(material);
        }
    }

    /// <summary>
    /// Example with a cave layer of 2: a chunk with index 3 hides its block mesh, while chunks with
    /// index 1 or 2 show theirs if the mesh has vertices. Only the chunk with index 2 shows its
    /// cave plane, so the cut surface is drawn only at the cut.
    /// </summary>
    private void ResetBlockVisibility()
    {
        int transparentLayer = TransparentLayerManager.CAVE_TRANSPARENT_LAYER;
        // A hidden or empty mesh also moves its collider to the transparent layer, so the collider
        // leaves the chunk's normal layer while it is not drawn.
        if (TransparentIndex > transparentLayer || TerrainMeshInfoBlocks.MeshFilter.sharedMesh.vertexCount == 0)
        {
            TerrainMeshInfoBlocks.MeshCollider.gameObject.layer = Settings.LAYER_BUILDCOMPONENT_TRANSPARENT;
            TerrainMeshInfoBlocks.MeshRenderer.enabled = false;
        }
        else
        {
            TerrainMeshInfoBlocks.MeshCollider.gameObject.layer = saveLayerMeshColider;
            TerrainMeshInfoBlocks.MeshRenderer.enabled = true;
        }

        // Cave
        if (TransparentIndex == transparentLayer && TerrainMeshInfoCavePlane.MeshFilter.sharedMesh.vertexCount != 0)
        {
            TerrainMeshInfoCavePlane.MeshCollider.gameObject.layer = saveLayerMeshColider;
            TerrainMeshInfoCavePlane.MeshRenderer.enabled = true;
        }
        else
        {
            TerrainMeshInfoCavePlane.MeshCollider.gameObject.layer = Settings.LAYER_BUILDCOMPONENT_TRANSPARENT;
            TerrainMeshInfoCavePlane.MeshRenderer.enabled = false;
        }
    }

    /// <summary>
    /// Each plant entry and the grass decide for themselves what to show for the current cave
    /// layer.
    /// </summary>
    public void ResetPlantVisibility()
    {
        int layer = TransparentLayerManager.CAVE_TRANSPARENT_LAYER;

        foreach (KeyValuePair<ItemTerrainPlant, TerrainChunkItemTerrainPlants> kvp in TerrainChunkPlantsDict)
        {
            kvp.Value.SetCaveTransparentLayer(layer);
        }
        TerrainChunkItemTerrainGrass.ResetVisibility(layer);
    }

    private void ResetRockVisibility()
    {
        int layer = TransparentLayerManager.CAVE_TRANSPARENT_LAYER;
        foreach (KeyValuePair<ItemTerrainRock, TerrainChunkItemTerrainRocks> kvp in TerrainChunkRocksDict)
        {
            kvp.Value.SetCaveTransparentLayer(layer);
        }
    }

    private void ResetTreeVisibility()
    {
        int layer = TransparentLayerManager.CAVE_TRANSPARENT_LAYER;
        foreach (KeyValuePair<ItemTerrainTree, TerrainChunkItemTerrainTrees> kvp in TerrainChunkTreesDict)
        {
            kvp.Value.SetCaveTransparentLayer(layer);
        }
    }

    public void ResetPreparedVisibility()
    {
        int layer = TransparentLayerManager.CAVE_TRANSPARENT_LAYER;
        TerrainChunkPlantsPrepared.ResetVisibility(layer);
    }

    /// <summary>
    /// Each part reads CAVE_TRANSPARENT_LAYER at call time, so a new cave layer takes effect on
    /// this chunk only when this method runs.
    /// </summary>
    public void ResetAllVisibility()
    {
        ResetBlockVisibility();
        ResetPlantVisibility();
        ResetPreparedVisibility();
        ResetRockVisibility();
        ResetTreeVisibility();
    }

    /// <summary>
    /// Creates a child object at the chunk origin with a filter, a renderer and an optional
    /// collider. The filter gets a new empty Mesh, so its vertexCount reads 0 until a rebuild fills
    /// it.
    /// </summary>
    public void InitTerrainMeshInfoBlocks(TerrainMeshInfo terrainMeshInfo, string name, bool isMeshCollider = false)
    {
        GameObject go = new GameObject();
        go.transform.SetParent(transform);
        go.transform.localPosition = Vector3.zero;
        go.name = name;

        terrainMeshInfo.MeshFilter = go.AddComponent<MeshFilter>();
        terrainMeshInfo.MeshRenderer = go.AddComponent<MeshRenderer>();
        if (isMeshCollider)
        {
            terrainMeshInfo.MeshCollider = go.AddComponent<MeshCollider>();
        }
        terrainMeshInfo.MeshFilter.sharedMesh = new Mesh();
    }

    /// <summary>
    /// Returns the existing entry for the plant type, or creates one with a plants mesh for this
    /// layer. For out chunks it also adds a mesh at index -1 whose shadow casting follows the plant
    /// type's IsCastingShadows.
    /// </summary>
    private TerrainChunkItemTerrainPlants InitNewTerrainChunkPlantaEntry(Dictionary<ItemTerrainPlant, TerrainChunkItemTerrainPlants> TerrainChunkPlantsDict, ItemTerrainPlant itemTerrainPlant, int layer)
    {
        TerrainChunk3Y t3 = this;
        if (TerrainChunkPlantsDict.ContainsKey(itemTerrainPlant))
        {
            return TerrainChunkPlantsDict[itemTerrainPlant];
        }
        TerrainChunkItemTerrainPlants terrainChunkItemTerrainPlants = new TerrainChunkItemTerrainPlants();

        terrainChunkItemTerrainPlants.ItemTerrainPlant = itemTerrainPlant;
        TerrainChunkPlantsDict.Add(itemTerrainPlant, terrainChunkItemTerrainPlants);
        terrainChunkItemTerrainPlants.TransparentIndex = t3.TransparentIndex;

        TerrainMeshInfo terrainMeshInfo = new TerrainMeshInfo();
        t3.InitTerrainMeshInfoBlocks(terrainMeshInfo, "TerrainPlantsLayer" + t3.TransparentIndex, false);
        terrainChunkItemTerrainPlants.TerrainMeshInfosPlants = terrainMeshInfo;

        // TransparentOut
        if (TF.IsOutChunkWithY(this))
        {
            TerrainMeshInfo terrainMeshInfoOut = new TerrainMeshInfo();
            t3.InitTerrainMeshInfoBlocks(terrainMeshInfoOut, "TerrainPlantsLayer" + -1, false);
            terrainMeshInfoOut.MeshRenderer.shadowCastingMode = itemTerrainPlant.PSITerrainPlant.IsCastingShadows ? UnityEngine.Rendering.ShadowCastingMode.On : UnityEngine.Rendering.ShadowCastingMode.Off;
            terrainChunkItemTerrainPlants.TerrainMeshInfosPlantsOut = terrainMeshInfoOut;
        }

        return terrainChunkItemTerrainPlants;
    }


    /// <summary>
    /// Rock entries hold only data and no mesh, because each TerrainRock has its own MeshRenderer.
    /// </summary>
    private TerrainChunkItemTerrainRocks InitNewTerrainChunkRocksEntry(Dictionary<ItemTerrainRock, TerrainChunkItemTerrainRocks> terrainChunkRocksDict, ItemTerrainRock itemTerrainRock, int layer)
    {
        TerrainChunk3Y t3 = this;
        if (TerrainChunkRocksDict.ContainsKey(itemTerrainRock))
        {
            return TerrainChunkRocksDict[itemTerrainRock];
        }
        TerrainChunkItemTerrainRocks terrainChunkItemTerrainRocks = new TerrainChunkItemTerrainRocks();

        terrainChunkItemTerrainRocks.ItemTerrainRock = itemTerrainRock;
        terrainChunkItemTerrainRocks.TransparentIndex = t3.TransparentIndex;
        terrainChunkRocksDict[itemTerrainRock] = terrainChunkItemTerrainRocks;

        if (TF.IsOutChunkWithY(this))
        {
        }

        return terrainChunkItemTerrainRocks;
    }

    /// <summary>
    /// Same pattern as the plant entry: an existing entry is returned, otherwise a new one gets a
    /// trees mesh and, for out chunks, a mesh at index -1.
    /// </summary>
    private TerrainChunkItemTerrainTrees InitNewTerrainChunkTreesEntry(Dictionary<ItemTerrainTree, TerrainChunkItemTerrainTrees> TerrainChunkTreesDict, ItemTerrainTree itemTerrainTree, int layer)
    {
        TerrainChunk3Y t3 = this;
        if (TerrainChunkTreesDict.ContainsKey(itemTerrainTree))
        {
            return TerrainChunkTreesDict[itemTerrainTree];
        }
        TerrainChunkItemTerrainTrees terrainChunkItemTerrainTrees = new TerrainChunkItemTerrainTrees();

        terrainChunkItemTerrainTrees.ItemTerrainTree = itemTerrainTree;
        TerrainChunkTreesDict.Add(itemTerrainTree, terrainChunkItemTerrainTrees);
        terrainChunkItemTerrainTrees.TransparentIndex = t3.TransparentIndex;

        TerrainMeshInfo terrainMeshInfo = new TerrainMeshInfo();
        t3.InitTerrainMeshInfoBlocks(terrainMeshInfo, "TerrainTreesLayer" + t3.TransparentIndex, false);
        terrainChunkItemTerrainTrees.TerrainMeshInfoTrees = terrainMeshInfo;

        // TransparentOut
        if (TF.IsOutChunkWithY(this))
        {
            TerrainMeshInfo terrainMeshInfoOut = new TerrainMeshInfo();
            t3.InitTerrainMeshInfoBlocks(terrainMeshInfoOut, "TerrainTreesLayer" + -1, false);
            terrainChunkItemTerrainTrees.TerrainMeshInfoTreesOut = terrainMeshInfoOut;
        }

        return terrainChunkItemTerrainTrees;
    }

    private void InitGOParent(ref GameObject parent, string name)
    {
        parent = new GameObject();
        parent.transform.SetParent(transform);
        parent.name = name;
    }


    /// <summary>
    /// True when there are no entries or every entry's TerrainPlants is empty; the loop stops at
    /// the first non-empty entry.
    /// </summary>
    public void CheckPlantsZero()
    {
        IsPlantsZero = true;
        foreach (KeyValuePair<ItemTerrainPlant, TerrainChunkItemTerrainPlants> kvp in TerrainChunkPlantsDict)
        {
            if (kvp.Value.TerrainPlants.Count != 0)
            {
                IsPlantsZero = false;
                return;
            }
        }
    }

    public void CheckGrassZero()
    {
        IsGrassZero = TerrainChunkItemTerrainGrass.TerrainGrass.Count == 0;
    }

    /// <summary>
    /// Each plant goes through AddTerrainPlant, so a block that already has a plant of this type
    /// makes Dictionary.Add throw.
    /// </summary>
    public void SetTerrainPlantList(List<TerrainPlant> terrainPlants, ItemTerrainPlant itemTerrainPlant)
    {
        foreach (TerrainPlant tp in terrainPlants)
        {
            AddTerrainPlant(tp, itemTerrainPlant);
        }
    }

    /// <summary>
    /// The group is keyed by item type and the plant by its block, so each block holds at most one
    /// plant of each type.
    /// </summary>
    public void AddTerrainPlant(TerrainPlant terrainPlant, ItemTerrainPlant itemTerrainPlant)
    {
        TerrainChunkItemTerrainPlants terrainChunkItemTerrainPlants = InitNewTerrainChunkPlantaEntry(TerrainChunkPlantsDict, itemTerrainPlant, terrainPlant.TerrainBlock.CaveTransparentLayer);
        terrainChunkItemTerrainPlants.TerrainPlants.Add(terrainPlant.TerrainBlock, terrainPlant);
    }

    public void SetTerrainTreesList(List<TerrainTree> terrainTrees, ItemTerrainTree itemTerrainTree)
    {
        foreach (TerrainTree tp in terrainTrees)
        {
            AddTerrainTree(tp, itemTerrainTree);
        }
    }

    /// <summary>
    /// As with plants, a block can hold only one tree of a given type, and a duplicate makes Add
    /// throw.
    /// </summary>
    public void AddTerrainTree(TerrainTree terrainTree, ItemTerrainTree itemTerrainTree)
    {
        TerrainChunkItemTerrainTrees terrainChunkItemTerrainTrees = InitNewTerrainChunkTreesEntry(TerrainChunkTreesDict, itemTerrainTree, terrainTree.TerrainBlock.CaveTransparentLayer);
        terrainChunkItemTerrainTrees.TerrainTrees.Add(terrainTree.TerrainBlock, terrainTree);
    }

    public void SetTerrainRocksList(List<TerrainRock> terrainRocks, ItemTerrainRock itemTerrainRock)
    {
        foreach (TerrainRock tp in terrainRocks)
        {
            AddTerrainRock(tp, itemTerrainRock);
        }
    }

    /// <summary>
    /// Rocks follow the same keying by item type and block.
    /// </summary>
    public void AddTerrainRock(TerrainRock terrainRock, ItemTerrainRock itemTerrainRock)
    {
        TerrainChunkItemTerrainRocks terrainChunkItemTerrainRocks = InitNewTerrainChunkRocksEntry(TerrainChunkRocksDict, itemTerrainRock, terrainRock.TerrainBlock.CaveTransparentLayer);
        terrainChunkItemTerrainRocks.TerrainRocks.Add(terrainRock.TerrainBlock, terrainRock);
    }

    /// <summary>
    /// Returns the first tree found in any type's entry, or null. terrainBlock must be non-null
    /// whenever tree entries exist, because Dictionary.ContainsKey throws on a null key.
    /// </summary>
    public TerrainTree GetTerrainTreeAtTerrainBlock(TerrainBlock terrainBlock)
    {
        foreach (KeyValuePair<ItemTerrainTree, TerrainChunkItemTerrainTrees> kvp in TerrainChunkTreesDict)
        {
            if (kvp.Value.TerrainTrees.ContainsKey(terrainBlock))
            {
                return kvp.Value.TerrainTrees[terrainBlock];
            }
        }
        return null;
    }

    public TerrainPlant GetTerrainPlantAtTerrainBlock(TerrainBlock terrainBlock)
    {
        // Returns null for a null block before any dictionary is checked.
        if (terrainBlock == null)
        {
            return null;
        }
        foreach (KeyValuePair<ItemTerrainPlant, TerrainChunkItemTerrainPlants> kvp in TerrainChunkPlantsDict)
        {
            if (kvp.Value.TerrainPlants.ContainsKey(terrainBlock))
            {
                return kvp.Value.TerrainPlants[terrainBlock];
            }
        }
        return null;
    }

    /// <summary>
    /// Grass is a single collection keyed by block, with no grouping by item type.
    /// </summary>
    public TerrainGrass GetTerrainGrassAtTerrainBlock(TerrainBlock terrainBlock)
    {
        if (TerrainChunkItemTerrainGrass.TerrainGrass.ContainsKey(terrainBlock))
        {
            return TerrainChunkItemTerrainGrass.TerrainGrass[terrainBlock];
        }
        return null;
    }

    // ---------------------------------------------------------------
    // ReCreate
    /// <summary>
    /// Recreates the mesh(es) for the terrain chunk
    /// </summary>
    public void ReCreateAllMeshes()
    {
        // Blocks are rebuilt first, and that rebuild also resets block visibility. Prepared plants
        // and out meshes are not rebuilt by this method.
        ReCreateTerrainBlocksOnly();
        ReCreateTerrainPlantsOnly();
        RecreateTerrainTreesOnly();
        ReCreateTerrainGrassOnly();
    }

    public void ReCreateTerrainPlantsOnly()
    {
        TerrainPlantManager.ReCreateAllTerrainChunkPlantsMeshes(this);
    }

    public void ReCreateTerrainRocksOnly()
    {
    }

    public void ReCreateTerrainGrassOnly()
    {
        TerrainGrassManager.RecreateGrassMeshOnTerrainChunk(TerrainChunkItemTerrainGrass);
    }


    public void ReCreateTerrainBlocksOnly()
    {
        // Passed by ref, so the creator can replace the mesh info it is given.
        TerrainMeshCreator.ReCreateTerrainBlockMesh(ref TerrainMeshInfoBlocks, XBounds, YBounds, ZBounds, TransparentIndex);
        TerrainMeshCreator.ReCreateTerrainBlockMeshCavePlane(ref TerrainMeshInfoCavePlane, XBounds, YBounds, ZBounds, TransparentIndex);
        // Runs after both rebuilds because visibility depends on the new vertex counts.
        ResetBlockVisibility();
    }

    public void ReCreateTerrainPlantsPreparedOnly()
    {
        TerrainMeshCreator.ReCreateTerrainChunkTerrainPlantsPreparedMesh(this, TransparentIndex);
    }

    /// <summary>
    /// Only for out chunks: rebuilds the block, plant and tree out meshes at transparent index -1,
    /// then the grass out mesh.
    /// </summary>
    public void ReCreateOutChunks()
    {
        TerrainMeshCreator.ReCreateTerrainBlockMesh(ref TerrainMeshInfoBlocksOut, XBounds, YBounds, ZBounds, -1);
        // The out block mesh is drawn only while at least one block in the chunk is active.
        TerrainMeshInfoBlocksOut.MeshRenderer.enabled = IsAnyActiveTerainBlockExisting();

        foreach (KeyValuePair<ItemTerrainPlant, TerrainChunkItemTerrainPlants> kvp in TerrainChunkPlantsDict)
        {
            TerrainChunkItemTerrainPlants tempTerrainPlant = kvp.Value;
            // The foreach value cannot be passed by ref, so it is copied into a local first.
            TerrainMeshCreator.ReCreateTerrainChunkTerrainPlants(ref tempTerrainPlant, tempTerrainPlant.TerrainMeshInfosPlantsOut, -1);
        }

        foreach (KeyValuePair<ItemTerrainTree, TerrainChunkItemTerrainTrees> kvp in TerrainChunkTreesDict)
        {
            TerrainChunkItemTerrainTrees tempTerrainTree = kvp.Value;
            TerrainMeshCreator.ReCreateTerrainChunkTerrainTrees(ref tempTerrainTree, tempTerrainTree.TerrainMeshInfoTreesOut, -1);
        }
        TerrainGrassManager.RecreateGrassMeshOutOnTerrainChunk(TerrainChunkItemTerrainGrass);
    }

    /// <summary>
    /// Scans up to 16 × 3 × 16 = 768 blocks and returns at the first active one.
    /// </summary>
    bool IsAnyActiveTerainBlockExisting()
    {
        for (int i = XBounds.x; i < XBounds.y; i++)
        {
            for (int j = YBounds.x; j < YBounds.y; j++)
            {
                for (int k = ZBounds.x; k < ZBounds.y; k++)
                {
                    if (MainManager.TerrainManager.TerrainBlocks[i, j, k].IsActive)
                    {
                        return true;
                    }
                }
            }
        }
        return false;
    }

    public void RecreateTerrainTreesOnly()
    {
        MainManager.TerrainManager.TerrainTreeManager.ReCreateAllTerrainChunkTreesMeshes(this);
    }

    /// <summary>
    /// Recalculates the properties of all 768 blocks in the bounds.
    /// </summary>
    public void RecalculateFullTerrainBlockProperties()
    {
        for (int i = XBounds.x; i < XBounds.y; i++)
        {
            for (int j = YBounds.x; j < YBounds.y; j++)
            {
                for (int k = ZBounds.x; k < ZBounds.y; k++)
                {
                    TF.RecalculateTerrainBlockProperties(MainManager.TerrainManager.TerrainBlocks[i, j, k]);
                }
            }
        }
    }

    // -----------------------------------------------
    // Plants Visibillity
    public void SetTerrainPlantsVisible(bool isVisible, bool isVisCheck = false)
    {
        // With isVisCheck, an unchanged state returns early; without it, the state is applied
        // again. Prepared plants follow the same flag.
        if (isVisCheck && isVisible == IsVisiblePlants)
        {
            return;
        }
        IsVisiblePlants = isVisible;
        foreach (KeyValuePair<ItemTerrainPlant, TerrainChunkItemTerrainPlants> kvp in TerrainChunkPlantsDict)
        {
            kvp.Value.SetVisible(isVisible);
        }
        TerrainChunkPlantsPrepared.SetVisible(isVisible);
    }

    public void SetTerrainGrassVisible(bool isVisible, bool isVisCheck = false)
    {
        if (isVisCheck && isVisible == IsVisibleGrass)
        {
            return;
        }
        IsVisibleGrass = isVisible;
        TerrainChunkItemTerrainGrass.SetVisible(isVisible);
    }

    public void SetTerrainPlantsVisibleOut(bool isVisible, bool isVisCheck = false)
    {
        // Compares against IsVisiblePlants but does not update it, so the check reflects the last
        // SetTerrainPlantsVisible call.
        if (isVisCheck && isVisible == IsVisiblePlants)
        {
            return;
        }
        foreach (KeyValuePair<ItemTerrainPlant, TerrainChunkItemTerrainPlants> kvp in TerrainChunkPlantsDict)
        {
            kvp.Value.SetVisibleOut(isVisible);
        }
    }

    public void SetTerrainGrassVisibleOut(bool isVisible, bool isVisCheck = false)
    {
        // Likewise compares against IsVisibleGrass without changing it.
        if (isVisCheck && isVisible == IsVisibleGrass)
        {
            return;
        }
        TerrainChunkItemTerrainGrass.SetVisibleOut(isVisible);
    }

    // -----------------------------------------------
    public void DestroyTerrainChunk()
    {
        // Null checks are needed because the out mesh exists only for out chunks.
        if (TerrainMeshInfoBlocks != null)
        {
            TerrainMeshInfoBlocks.Destroy();
        }
        if (TerrainMeshInfoBlocksOut != null)
        {
            TerrainMeshInfoBlocksOut.Destroy();
        }
        if (TerrainMeshInfoCavePlane != null)
        {
            TerrainMeshInfoCavePlane.Destroy();
        }
        // Each plant and tree entry destroys its own meshes.
        foreach (KeyValuePair<ItemTerrainPlant, TerrainChunkItemTerrainPlants> kvp in TerrainChunkPlantsDict)
        {
            kvp.Value.Destroy();
        }
        foreach (KeyValuePair<ItemTerrainTree, TerrainChunkItemTerrainTrees> kvp in TerrainChunkTreesDict)
        {
            kvp.Value.Destroy();
        }
        TerrainChunkPlantsPrepared.Destroy();
        TerrainChunkItemTerrainGrass.Destroy();
    }
}
