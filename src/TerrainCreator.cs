/*
 * Builds the block terrain held by MainManager.TerrainManager in one of two ways: by restoring it
 * from SaveData or by generating it from a TerrainMap. To restore, LoadTerrainBlocks fills the
 * block grid, LoadChunks creates chunk objects over it, and LoadPlantsAndTrees reattaches the
 * saved plants, rocks and trees; two Finish coroutines then rebuild meshes and run checks across
 * all chunks. To generate, CreateTerrainBlocksFromHeightMap fills the grid and
 * CoroutineCreateChunks3Y creates the chunks and scatters vegetation through the static TChance
 * table, while static helpers place the border shadow casters and the tree border meshes. All
 * coroutines drive one loading screen, each claiming a slice of its bar and yielding a frame
 * whenever TLoadCheck or a step counter fires.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Derives from MonoBehaviour, which lets the static helpers call Instantiate unqualified. The
/// class keeps no instance fields; every method reads and writes the shared grids and sizes on
/// MainManager.TerrainManager.
/// </summary>
public class TerrainCreator : MonoBehaviour
{
    /// <summary>
    /// Rebuilds the block grid from a save, using the first tenth of the loading bar. It must run
    /// before LoadChunks, because the chunk grid is sized from the TerrainBlocksSize set here. Each
    /// block's cave layer is computed against TerrainMapManager.TerrainMap, so that map has to be
    /// assigned first.
    /// </summary>
    public IEnumerator LoadTerrainBlocks(SaveData saveData)
    {
        MainManager.UIManager.UILoadingScreenPanelScript.SetUpLoadBorders(0.0f, 0.1f);
        MainManager.UIManager.UILoadingScreenPanelScript.UpdateTextt("Load TerrainBlocks...", 0f);
        // One yield lets the loading text show before the long block loop begins.
        yield return null;
        Vector3Int terrainBlockSize = saveData.SaveTerrain.TerrainBlocksSize;
        // Create Blocks
        MainManager.TerrainManager.TerrainBlocks = new TerrainBlock[terrainBlockSize.x, terrainBlockSize.y, terrainBlockSize.z];
        // The allocation and the stored size both come from the same saved vector, so the loops
        // below and later readers agree on the bounds.
        MainManager.TerrainManager.TerrainBlocksSize = terrainBlockSize;
        // Progress is counted per x slice rather than per block: Check is called once after each
        // full y–z plane.
        TLoadCheck tLoadCheck = new TLoadCheck(MainManager.TerrainManager.TerrainBlocksSize.x);
        for (int x = 0; x < MainManager.TerrainManager.TerrainBlocksSize.x; x++)
        {
            for (int y = 0; y < MainManager.TerrainManager.TerrainBlocksSize.y; y++)
            {
                for (int z = 0; z < MainManager.TerrainManager.TerrainBlocksSize.z; z++)
                {
                    MainManager.TerrainManager.TerrainBlocks[x, y, z] = new TerrainBlock();
                    MainManager.TerrainManager.TerrainBlocks[x, y, z].TerrainBlockIndex = new Vector3Int(x, y, z);
                    // Saved arrays are flat with x varying fastest: index = x + y*sizeX +
                    // z*sizeX*sizeY. In a 128×64×128 grid, block (2,3,1) is at 2 + 384 + 8192 =
                    // 8578. The same index is used for the active flags on the next line.
                    MainManager.TerrainManager.TerrainBlocks[x, y, z].ReInit(TerrainBlockManager.GetTerrainBlockTypeInfoByID(saveData.SaveTerrain.TerrainBlockInfos[x + y * MainManager.TerrainManager.TerrainBlocksSize.x + z * MainManager.TerrainManager.TerrainBlocksSize.x * MainManager.TerrainManager.TerrainBlocksSize.y]));
                    // Only a stored value of exactly 1 makes the block active; any other byte
                    // leaves it inactive.
                    MainManager.TerrainManager.TerrainBlocks[x, y, z].IsActive = saveData.SaveTerrain.TerrainBlockInfosActive[x + y * MainManager.TerrainManager.TerrainBlocksSize.x + z * MainManager.TerrainManager.TerrainBlocksSize.x * MainManager.TerrainManager.TerrainBlocksSize.y] == 1 ? true : false;
                    // The cave layer comes from the global TerrainMapManager.TerrainMap, not from
                    // anything in the save.
                    MainManager.TerrainManager.TerrainBlocks[x, y, z].CaveTransparentLayer = TransparentLayerManager.GetCaveTransparentLayerOfBlock(MainManager.TerrainManager.TerrainBlocks[x, y, z], TerrainMapManager.TerrainMap);
                    MainManager.TerrainManager.TerrainBlocks[x, y, z].GlobalTopMiddlePosition = TF.GetTerrainBlockGlobalTopMiddlePositionInstant(MainManager.TerrainManager.TerrainBlocks[x, y, z]);
                    MainManager.TerrainManager.TerrainBlocks[x, y, z].LocalTopMiddlePosition = TF.GetLocalTerrainBlockTopMiddlePositionInstant(MainManager.TerrainManager.TerrainBlocks[x, y, z]);
                }
            }
            if (tLoadCheck.Check())
            {
                // zs is the number of blocks in one x slice and turns slice counts into block
                // counts for the label. With y = 64 and z = 128, each slice is 8192 blocks.
                int zs = MainManager.TerrainManager.TerrainBlocksSize.y * MainManager.TerrainManager.TerrainBlocksSize.z;
                MainManager.UIManager.UILoadingScreenPanelScript.UpdateTextt("Load: TerrainBlocks [" + tLoadCheck.CurrentCount * zs + "/" + tLoadCheck.MaxCount * zs + "]", tLoadCheck.CurrentPercent);
                yield return null;
            }
        }
    }

    /// <summary>
    /// Creates one GameObject with a TerrainChunk3Y for every chunk cell, registers it in the
    /// shared grid, parents it under parent and builds its grass, using 0.1–0.6 of the loading bar.
    /// No plants, rocks or trees are created here; LoadPlantsAndTrees adds them from the save
    /// afterward.
    /// </summary>
    public IEnumerator LoadChunks(Transform parent)
    {
        // Chunks span 16 blocks in x and z and 3 in y. Integer division drops any remainder, so
        // 128×64×128 blocks give 8×21×8 chunks.
        MainManager.TerrainManager.TerrainChunks3YSize = new Vector3Int(MainManager.TerrainManager.TerrainBlocksSize.x / 16, MainManager.TerrainManager.TerrainBlocksSize.y / 3, MainManager.TerrainManager.TerrainBlocksSize.z / 16);
        MainManager.TerrainManager.TerrainChunks3Y = new TerrainChunk3Y[MainManager.TerrainManager.TerrainChunks3YSize.x, MainManager.TerrainManager.TerrainChunks3YSize.y, MainManager.TerrainManager.TerrainChunks3YSize.z];
        // Here Check is called once per chunk, so the counter is sized to the total chunk count.
        TLoadCheck tLoadCheck = new TLoadCheck(MainManager.TerrainManager.TerrainChunks3YSize.x * MainManager.TerrainManager.TerrainChunks3YSize.y * MainManager.TerrainManager.TerrainChunks3YSize.z);
        MainManager.UIManager.UILoadingScreenPanelScript.SetUpLoadBorders(0.1f, 0.6f);
        MainManager.UIManager.UILoadingScreenPanelScript.UpdateTextt("Load TerrainChunks3Y...", 0f);
        yield return null;
        for (int x = 0; x < MainManager.TerrainManager.TerrainChunks3YSize.x; x++)
        {
            for (int y = 0; y < MainManager.TerrainManager.TerrainChunks3YSize.y; y++)
            {
                for (int z = 0; z < MainManager.TerrainManager.TerrainChunks3YSize.z; z++)
                {
                    GameObject chunk = new GameObject();
                    TerrainChunk3Y terrainChunk = chunk.AddComponent<TerrainChunk3Y>();
                    terrainChunk.Init(new Vector3Int(x, y, z));
                    MainManager.TerrainManager.TerrainChunks3Y[x, y, z] = terrainChunk;
                    terrainChunk.RecalculateFullTerrainBlockProperties();
                    terrainChunk.transform.SetParent(parent);
                    TerrainGrassManager.CreateTerrainGrassForTerrainChunk(terrainChunk);
                    // Each time Check fires, the loop yields a frame and then waits on
                    // CheckBackGroundChange. Unity runs a yielded IEnumerator as a nested
                    // coroutine, so chunk creation resumes only after it completes.
                    if (tLoadCheck.Check())
                    {
                        MainManager.UIManager.UILoadingScreenPanelScript.UpdateTextt("Load: TerrainChunk3Y[" + x.ToString("00") + "|" + y.ToString("00") + "|" + z.ToString("00") + "]", tLoadCheck.CurrentPercent);
                        yield return null;
                        yield return MainManager.UIManager.UILoadingScreenPanelScript.CheckBackGroundChange();
                    }
                }
            }
        }
    }
    /// <summary>
    /// Restores saved plants, then rocks, then trees, each over its own slice of the bar: 0.6–0.63,
    /// 0.63–0.67 and 0.67–0.7. Every saved entry names its block by NTIdentity ID, so those blocks
    /// must already be registered with NTIdentityManager. The block's TerrainChunk3Y is used
    /// without a null check, so chunks must exist before this runs.
    /// </summary>
    public IEnumerator LoadPlantsAndTrees(SaveData saveData)
    {
        TLoadCheck tLoadCheck;
        // Planzen
        tLoadCheck = new TLoadCheck(saveData.SaveTerrain.SaveTerrainPlants.Length);
        MainManager.UIManager.UILoadingScreenPanelScript.SetUpLoadBorders(0.6f, 0.63f);
        MainManager.UIManager.UILoadingScreenPanelScript.UpdateTextt("Load: Plants & Trees...", 0f);
        yield return null;
        SaveTerrainPlant[] terrainPlants = saveData.SaveTerrain.SaveTerrainPlants;
        for (int i = 0; i < terrainPlants.Length; i++)
        {
            SaveTerrainPlant saveTerrainPlant = terrainPlants[i];
            // The saved identity ID resolves to the block, and the block's TerrainChunk3Y decides
            // which chunk receives the new plant.
            TerrainBlock terrainBlock = NTIdentityManager.GetObjectAs<TerrainBlock>(saveTerrainPlant.NTIdentityIDTerrainBlock);
            TerrainChunk3Y terrainChunk = terrainBlock.TerrainChunk3Y;
            ItemTerrainPlant itemTerrainPlant = ItemDataBase.TryGetItemOfTypeWithID<ItemTerrainPlant>(saveTerrainPlant.ItemID);
            // The prefab is instantiated under the chunk's plant parent and then moved to the
            // block's top-middle position.
            GameObject genGO = Instantiate(MainManager.TerrainManager.TerrainPlantManager.PrefabTerrainPlant, terrainChunk.GOPlantControllerParent.transform);
            genGO.transform.position = TF.GetTerrainBlockGlobalTopMiddlePosition(terrainBlock);
            TerrainPlant terrainPlant = genGO.GetComponent<TerrainPlant>();
            // Load applies the saved state before AddTerrainPlant, so the chunk receives a plant
            // that already carries its saved values together with its item.
            terrainPlant.Load(saveTerrainPlant);
            terrainBlock.TerrainChunk3Y.AddTerrainPlant(terrainPlant, itemTerrainPlant);
            if (terrainChunk.TerrainChunkIndex == new Vector3Int(3, 5, 8))
                Log.Writeln(terrainBlock.TerrainChunk3Y.TerrainChunkPlantsDict.Count + " MUCH");
            // Any grass on the plant's block is flagged with IsPlant, as during generation. Blocks
            // without grass return null and are skipped.
            TerrainGrass terrainGrass = TerrainGrassManager.GetTerrainGrassOnTerrainBlock(terrainPlant.TerrainBlock);
            if (terrainGrass != null)
                terrainGrass.IsPlant = true;
            if (tLoadCheck.Check())
            {
                // For plants, rocks and trees the label counts saved entries directly, with no
                // scaling.
                MainManager.UIManager.UILoadingScreenPanelScript.UpdateTextt("Load: Plants [" + tLoadCheck.CurrentCount + "/" + tLoadCheck.MaxCount + "]", tLoadCheck.CurrentPercent);
                yield return null;
            }
        }

        // Steine
        tLoadCheck = new TLoadCheck(saveData.SaveTerrain.SaveTerrainRocks.Length);
        // Rocks get their own progress range but no opening text or yield; the label first changes
        // when Check first fires.
        MainManager.UIManager.UILoadingScreenPanelScript.SetUpLoadBorders(0.63f, 0.67f);
        SaveTerrainRock[] terrainRocks = saveData.SaveTerrain.SaveTerrainRocks;
        for (int i = 0; i < terrainRocks.Length; i++)
        {
            SaveTerrainRock saveTerrainRock = terrainRocks[i];
            // Same lookup chain as for plants: saved identity ID to block, block to chunk, item ID
            // to ItemTerrainRock.
            TerrainBlock terrainBlock = NTIdentityManager.GetObjectAs<TerrainBlock>(saveTerrainRock.NTIdentityIDTerrainBlock);
            TerrainChunk3Y terrainChunk = terrainBlock.TerrainChunk3Y;
            ItemTerrainRock itemTerrainRock = ItemDataBase.TryGetItemOfTypeWithID<ItemTerrainRock>(saveTerrainRock.ItemID);
            GameObject genGO = Instantiate(MainManager.TerrainManager.TerrainRockManager.PrefabTerrainRock, terrainChunk.GORockControllerParent.transform);
            genGO.transform.position = TF.GetTerrainBlockGlobalTopMiddlePosition(terrainBlock);
            TerrainRock terrainRock = genGO.GetComponent<TerrainRock>();
            terrainRock.Load(saveTerrainRock);
            terrainBlock.TerrainChunk3Y.AddTerrainRock(terrainRock, itemTerrainRock);
            if (tLoadCheck.Check())
            {
                MainManager.UIManager.UILoadingScreenPanelScript.UpdateTextt("Load: Rocks [" + tLoadCheck.CurrentCount + "/" + tLoadCheck.MaxCount + "]", tLoadCheck.CurrentPercent);
                yield return null;
            }
            // A rock whose progress already reads 1.0 or more after loading is written to the log
            // with its block index. Loading still continues.
            if (terrainRock.NTProgressController.GetProgressValue01() >= 1.0f)
                Log.Writeln("TERRAINROCK LOAD ERROR " + terrainBlock.TerrainBlockIndex);
        }

        // Bäume
        tLoadCheck = new TLoadCheck(saveData.SaveTerrain.SaveTerrainTrees.Length);
        // Trees follow the same pattern, placed under the chunk's tree parent and registered
        // through AddTerrainTree.
        MainManager.UIManager.UILoadingScreenPanelScript.SetUpLoadBorders(0.67f, 0.7f);
        SaveTerrainTree[] terrainTrees = saveData.SaveTerrain.SaveTerrainTrees;
        for (int i = 0; i < terrainTrees.Length; i++)
        {
            SaveTerrainTree saveTerrainTree = terrainTrees[i];
            TerrainBlock terrainBlock = NTIdentityManager.GetObjectAs<TerrainBlock>(saveTerrainTree.NTIdentityIDTerrainBlock);
            TerrainChunk3Y terrainChunk = terrainBlock.TerrainChunk3Y;
            ItemTerrainTree itemTerrainTree = ItemDataBase.TryGetItemOfTypeWithID<ItemTerrainTree>(saveTerrainTree.ItemID);
            GameObject genGO = Instantiate(MainManager.TerrainManager.TerrainTreeManager.PrefabTerrainTree, terrainChunk.GOTreeControllerParent.transform);
            genGO.transform.position = TF.GetTerrainBlockGlobalTopMiddlePosition(terrainBlock);
            TerrainTree terrainTree = genGO.GetComponent<TerrainTree>();
            terrainTree.Load(saveTerrainTree);
            terrainBlock.TerrainChunk3Y.AddTerrainTree(terrainTree, itemTerrainTree);
            if (tLoadCheck.Check())
            {
                MainManager.UIManager.UILoadingScreenPanelScript.UpdateTextt("Load: Trees [" + tLoadCheck.CurrentCount + "/" + tLoadCheck.MaxCount + "]", tLoadCheck.CurrentPercent);
                yield return null;
            }
        }
    }

    /// <summary>
    /// Runs CheckGrassZero and CheckPlantsZero on every chunk within a single frame, with no
    /// loading-bar update. The trailing yield break only makes the method an iterator so it can be
    /// run as a coroutine step. TerrainChunks3Y must be fully populated, or the calls meet null
    /// entries.
    /// </summary>
    public IEnumerator FinishTerrainChunksGrassPlantsZero()
    {
        for (int x = 0; x < MainManager.TerrainManager.TerrainChunks3YSize.x; x++)
        {
            for (int y = 0; y < MainManager.TerrainManager.TerrainChunks3YSize.y; y++)
            {
                for (int z = 0; z < MainManager.TerrainManager.TerrainChunks3YSize.z; z++)
                {
                    MainManager.TerrainManager.TerrainChunks3Y[x, y, z].CheckGrassZero();
                    MainManager.TerrainManager.TerrainChunks3Y[x, y, z].CheckPlantsZero();
                }
            }
        }
        yield break;
    }

    /// <summary>
    /// Rebuilds every chunk's meshes and recalculates its block properties over 0.9–0.98 of the
    /// loading bar. A second pass then calls ReCreateOutChunks on the chunks that
    /// TF.IsOutChunkWithY selects.
    /// </summary>
    public IEnumerator FinishTerrainChunks()
    {
        TLoadCheck tLoadCheck = new TLoadCheck(MainManager.TerrainManager.TerrainChunks3YSize.x * MainManager.TerrainManager.TerrainChunks3YSize.y * MainManager.TerrainManager.TerrainChunks3YSize.z);
        MainManager.UIManager.UILoadingScreenPanelScript.SetUpLoadBorders(0.9f, 0.98f);
        yield return null;
        for (int x = 0; x < MainManager.TerrainManager.TerrainChunks3YSize.x; x++)
        {
            for (int y = 0; y < MainManager.TerrainManager.TerrainChunks3YSize.y; y++)
            {
                for (int z = 0; z < MainManager.TerrainManager.TerrainChunks3YSize.z; z++)
                {
                    // For each chunk, meshes are rebuilt first and the full block properties are
                    // recalculated after.
                    MainManager.TerrainManager.TerrainChunks3Y[x, y, z].ReCreateAllMeshes();
                    MainManager.TerrainManager.TerrainChunks3Y[x, y, z].RecalculateFullTerrainBlockProperties();

                    if (tLoadCheck.Check())
                    {
                        MainManager.UIManager.UILoadingScreenPanelScript.UpdateTextt("Finish: TerrainChunk[" + x.ToString("00") + "|" + y.ToString("00") + "|" + z.ToString("00") + "]", tLoadCheck.CurrentPercent);
                        yield return null;
                    }
                }
            }
        }

        // This pass starts only once the first loop has rebuilt every chunk, so any chunk
        // ReCreateOutChunks reaches is already finished. It does not yield, so it completes within
        // one frame.
        for (int x = 0; x < MainManager.TerrainManager.TerrainChunks3YSize.x; x++)
        {
            for (int y = 0; y < MainManager.TerrainManager.TerrainChunks3YSize.y; y++)
            {
                for (int z = 0; z < MainManager.TerrainManager.TerrainChunks3YSize.z; z++)
                {
                    if (TF.IsOutChunkWithY(MainManager.TerrainManager.TerrainChunks3Y[x, y, z]))
                    {
                        MainManager.TerrainManager.TerrainChunks3Y[x, y, z].ReCreateOutChunks();
                    }
                }
            }
        }
    }







    public static int PERCENT = 0;
    /// <summary>
    /// The generation counterpart of LoadChunks. Instead of reading vegetation from a save, it
    /// places trees, rocks, fallen trees, grass and plants in each chunk and then rebuilds that
    /// chunk's meshes. It uses 0.2–0.8 of the loading bar and needs the block grid from
    /// CreateTerrainBlocksFromHeightMap.
    /// </summary>
    public IEnumerator CoroutineCreateChunks3Y(Transform parent)
    {
        // Same sizing rule as LoadChunks: 16 × 3 × 16 blocks per chunk, with remainders dropped.
        MainManager.TerrainManager.TerrainChunks3YSize = new Vector3Int(MainManager.TerrainManager.TerrainBlocksSize.x / 16, MainManager.TerrainManager.TerrainBlocksSize.y / 3, MainManager.TerrainManager.TerrainBlocksSize.z / 16);
        MainManager.TerrainManager.TerrainChunks3Y = new TerrainChunk3Y[MainManager.TerrainManager.TerrainChunks3YSize.x, MainManager.TerrainManager.TerrainChunks3YSize.y, MainManager.TerrainManager.TerrainChunks3YSize.z];

        TLoadCheck tLoadCheck = new TLoadCheck(MainManager.TerrainManager.TerrainChunks3YSize.x * MainManager.TerrainManager.TerrainChunks3YSize.y * MainManager.TerrainManager.TerrainChunks3YSize.z);
        // No opening text or yield here; the label first changes when Check first succeeds.
        MainManager.UIManager.UILoadingScreenPanelScript.SetUpLoadBorders(0.2f, 0.8f);

        for (int x = 0; x < MainManager.TerrainManager.TerrainChunks3YSize.x; x++)
        {
            for (int y = 0; y < MainManager.TerrainManager.TerrainChunks3YSize.y; y++)
            {
                for (int z = 0; z < MainManager.TerrainManager.TerrainChunks3YSize.z; z++)
                {
                    GameObject chunk = new GameObject();
                    TerrainChunk3Y terrainChunk = chunk.AddComponent<TerrainChunk3Y>();
                    terrainChunk.Init(new Vector3Int(x, y, z));
                    MainManager.TerrainManager.TerrainChunks3Y[x, y, z] = terrainChunk;
                    terrainChunk.RecalculateFullTerrainBlockProperties();
                    // Trees are placed before plants because plant placement skips any block that
                    // already has a tree. Swapping these calls would let plants land on tree
                    // blocks.
                    CreateTerrainTreesForTerrainChunk(terrainChunk);
                    CreateTerrainRocksForTerrainChunk(terrainChunk);
                    CreateTerrainTreesFallenForTerrainChunk(terrainChunk);
                    CreateTerrainGrassForTerrainChunk(terrainChunk);
                    // After all objects are placed, the chunk's meshes are rebuilt and its
                    // properties recalculated a second time, before it is parented.
                    terrainChunk.ReCreateAllMeshes();
                    terrainChunk.RecalculateFullTerrainBlockProperties();
                    terrainChunk.transform.SetParent(parent);

                    if (tLoadCheck.Check())
                    {
                        MainManager.UIManager.UILoadingScreenPanelScript.UpdateTextt("Init: TerrainChunk3Y[" + x.ToString("00") + "|" + y.ToString("00") + "|" + z.ToString("00") + "]", tLoadCheck.CurrentPercent);
                        yield return null;
                        yield return MainManager.UIManager.UILoadingScreenPanelScript.CheckBackGroundChange();
                    }
                }
            }
        }

        // As in FinishTerrainChunks, out-chunks are rebuilt only after every chunk in the grid
        // exists.
        for (int x = 0; x < MainManager.TerrainManager.TerrainChunks3YSize.x; x++)
        {
            for (int y = 0; y < MainManager.TerrainManager.TerrainChunks3YSize.y; y++)
            {
                for (int z = 0; z < MainManager.TerrainManager.TerrainChunks3YSize.z; z++)
                {
                    if (TF.IsOutChunkWithY(MainManager.TerrainManager.TerrainChunks3Y[x, y, z]))
                    {
                        MainManager.TerrainManager.TerrainChunks3Y[x, y, z].ReCreateOutChunks();
                    }
                }
            }
        }
        yield return null;
    }

    /// <summary>
    /// Pairs one plant item, looked up by ID, with the plants spawned for it in the current chunk.
    /// Instances are the entries handed to TChance, and their lists are later passed to the chunk.
    /// </summary>
    private class PlantCreator
    {
        public ItemTerrainPlant itemTerrainPlant;
        public List<TerrainPlant> terrainPlants = new List<TerrainPlant>();
        public PlantCreator(int itemID)
        {
            itemTerrainPlant = ItemDataBase.GetItemByID<ItemTerrainPlant>(itemID);
        }
    }
    /// <summary>
    /// Same role as PlantCreator for a tree item and the trees spawned for it.
    /// </summary>
    private class TreeCreator
    {
        public ItemTerrainTree ItemTerrainTree;
        public List<TerrainTree> terrainTrees = new List<TerrainTree>();
        public TreeCreator(int itemID)
        {
            ItemTerrainTree = ItemDataBase.GetItemByID<ItemTerrainTree>(itemID);
        }
    }
    /// <summary>
    /// Same role as PlantCreator for a rock item and the rocks spawned for it.
    /// </summary>
    private class RockCreator
    {
        public ItemTerrainRock ItemTerrainRock;
        public List<TerrainRock> terrainRocks = new List<TerrainRock>();
        public RockCreator(int itemID)
        {
            ItemTerrainRock = ItemDataBase.GetItemByID<ItemTerrainRock>(itemID);
        }
    }

    /// <summary>
    /// Generates the block grid from a TerrainMap in three passes. First, each block gets a type
    /// from its column's hill height, cliff flag and resource layers. Second, exposed blocks inside
    /// the border become grass or dirt. Third, the two blocks above columns with a resource block
    /// become rock. The grid is Width × 64 × Height; the first pass uses 0–0.1 of the bar and the
    /// second 0.1–0.2.
    /// </summary>
    public IEnumerator CreateTerrainBlocksFromHeightMap(TerrainMap terrainMap)
    {
        MainManager.UIManager.UILoadingScreenPanelScript.SetUpLoadBorders(0.0f, 0.1f);
        MainManager.UIManager.UILoadingScreenPanelScript.UpdateTextt("Create TerrainBlocks...", 0f);
        yield return null;

        // Create Blocks
        int yHeight = 64;
        // Block height is fixed at 64 layers whatever the map is; only the width and height come
        // from terrainMap.
        MainManager.TerrainManager.TerrainBlocks = new TerrainBlock[terrainMap.Width, yHeight, terrainMap.Height];
        MainManager.TerrainManager.TerrainBlocksSize = new Vector3Int(terrainMap.Width, yHeight, terrainMap.Height);
        // Gives about 30 yields per pass, since onePercent is a thirtieth of the column count. A
        // 256×256 map gives 65536/30 = 2184, so the bar updates after columns 2185, 4369 and so
        // on. With fewer than 30 columns onePercent is 0 and every column yields.
        int onePercent = (terrainMap.Width * terrainMap.Height) / 30;
        int percent = onePercent;
        int percentage = 0;
        for (int x = 0; x < terrainMap.Width; x++)
        {
            for (int z = 0; z < terrainMap.Height; z++)
            {
                // The column's surface layer is HillHeight rounded by Mathf.RoundToInt, which
                // sends halves to the even integer: 20.5 gives 20.
                int currentYHeight = Mathf.RoundToInt(terrainMap.TerrainMapPixels[x, z].HillHeight);
                for (int y = 0; y < MainManager.TerrainManager.TerrainBlocksSize.y; y++)
                {
                    // Create and prepare
                    TerrainBlock terrainBlock = new TerrainBlock();
                    // Each block starts as an inactive grass block with its cave layer and cached
                    // positions. The type chosen below replaces it by a further ReInit; blocks
                    // that match no branch keep this initial grass type.
                    MainManager.TerrainManager.TerrainBlocks[x, y, z] = terrainBlock;
                    terrainBlock.TerrainBlockIndex = new Vector3Int(x, y, z);
                    terrainBlock.ReInit(TerrainBlockManager.GetTerrainBlockTypeInfoGrass());
                    terrainBlock.IsActive = false;
                    terrainBlock.CaveTransparentLayer = TransparentLayerManager.GetCaveTransparentLayerOfBlock(terrainBlock, terrainMap);
                    terrainBlock.GlobalTopMiddlePosition = TF.GetTerrainBlockGlobalTopMiddlePositionInstant(terrainBlock);
                    terrainBlock.LocalTopMiddlePosition = TF.GetLocalTerrainBlockTopMiddlePositionInstant(terrainBlock);

                    // Set block type of this block
                    if (y == 0)
                        terrainBlock.ReInit(TerrainBlockManager.GetTerrainBlockTypeInfoRock());
                    else if (TF.IsOutSideBorder(terrainBlock.TerrainBlockIndex))
                    {
                        // For blocks where TF.IsOutSideBorder is true: cliff columns are rock up
                        // to the surface. Other columns are rock below h-1, dirt at h-1, grass at
                        // h, and keep the initial type above. With h = 10, y 1–8 are rock, 9 is
                        // dirt and 10 is grass.
                        int dirtThickness = 1;
                        if (terrainMap.TerrainMapPixels[x, z].IsCliff != 0 && y <= currentYHeight)
                            terrainBlock.ReInit(TerrainBlockManager.GetTerrainBlockTypeInfoRock());
                        else if (y < (currentYHeight - dirtThickness))
                            terrainBlock.ReInit(TerrainBlockManager.GetTerrainBlockTypeInfoRock());
                        else if (y < currentYHeight)
                            terrainBlock.ReInit(TerrainBlockManager.GetTerrainBlockTypeInfoDirt());
                        else if (y == currentYHeight)
                            terrainBlock.ReInit(TerrainBlockManager.GetTerrainBlockTypeInfoGrass());
                    }
                    else
                    {
                        // Resource layers are three blocks thick starting at y = 3, clamped to
                        // 0–6: y 3–5 give 0, 6–8 give 1, and 21 and above give 6. For y 1 and 2,
                        // (y-3)/3 truncates to 0, but those layers become rock anyway.
                        int layerIndex = Mathf.Clamp((y - 3) / 3, 0, 6);
                        if (y <= currentYHeight)
                        {
                            // At or below the surface, a layer value of 255 or a y below 3 gives
                            // rock; any other value is used directly as a block type ID. Above the
                            // surface, the block keeps its initial type.
                            if (terrainMap.TerrainMapPixels[x, z].ResourceLayers[layerIndex] == 255 || y < 3)
                                terrainBlock.ReInit(TerrainBlockManager.GetTerrainBlockTypeInfoRock());
                            else
                                terrainBlock.ReInit(TerrainBlockManager.GetTerrainBlockTypeInfoByID(terrainMap.TerrainMapPixels[x, z].ResourceLayers[layerIndex]));
                        }
                    }
                }
                // percentage counts (x, z) columns, not single blocks.
                percentage++;
                if (percentage > percent)
                {
                    percent += onePercent;
                    MainManager.UIManager.UILoadingScreenPanelScript.UpdateValue(((float)percentage) / (terrainMap.Width * terrainMap.Height));
                    yield return null;
                }
            }
        }

        // Place Grass
        MainManager.UIManager.UILoadingScreenPanelScript.SetUpLoadBorders(0.1f, 0.2f);
        MainManager.UIManager.UILoadingScreenPanelScript.UpdateTextt("Place Grass...", 0f);
        yield return null;
        // The second pass counts (x, y) rows of z blocks, so its thirtieth is taken of sizeX ×
        // sizeY.
        onePercent = (MainManager.TerrainManager.TerrainBlocksSize.x * MainManager.TerrainManager.TerrainBlocksSize.y) / 30;
        percent = onePercent;
        percentage = 0;
        for (int x = 0; x < MainManager.TerrainManager.TerrainBlocksSize.x; x++)
        {
            for (int y = 0; y < MainManager.TerrainManager.TerrainBlocksSize.y; y++)
            {
                for (int z = 0; z < MainManager.TerrainManager.TerrainBlocksSize.z; z++)
                {
                    TerrainBlock terrainBlock = MainManager.TerrainManager.TerrainBlocks[x, y, z];
                    TerrainMap.TerrainMapPixel mapPixel = terrainMap.TerrainMapPixels[x, z];
                    // Only active blocks in non-cliff columns for which TF.IsOutSideBorder is
                    // false are restyled in this pass.
                    if (terrainBlock.IsActive == false || mapPixel.IsCliff != 0)
                        continue;
                    if (TF.IsOutSideBorder(terrainBlock.TerrainBlockIndex))
                        continue;

                    // Exposure to sun
                    TerrainBlock topTerrainBlock = TF.TerrainBlockTopBlock(terrainBlock);
                    TerrainBlock twoTopTerrainBlock = TF.TerrainBlockTopBlock(topTerrainBlock);
                    List<TerrainBlock> surroundingBlocks = TF.GetTerrainBlocksInCubicBorder(terrainBlock, 1);

                    // Check for a cave
                    if (topTerrainBlock != null && topTerrainBlock.IsActive == false)
                    {
                        terrainBlock.ReInit(TerrainBlockManager.GetTerrainBlockTypeInfoGrass());
                    }
                    else if (twoTopTerrainBlock != null && twoTopTerrainBlock.IsActive == false)
                    {
                        terrainBlock.ReInit(TerrainBlockManager.GetTerrainBlockTypeInfoDirt());
                    }
                    else
                    {
                        foreach (TerrainBlock currentTerrainBlock in surroundingBlocks)
                        {
                            if (currentTerrainBlock.IsActive == false)
                            {
                                terrainBlock.ReInit(TerrainBlockManager.GetTerrainBlockTypeInfoDirt());
                            }
                        }
                    }
                }
                percentage++;
                if (percentage > percent)
                {
                    percent += onePercent;
                    MainManager.UIManager.UILoadingScreenPanelScript.UpdateValue(((float)percentage) / (MainManager.TerrainManager.TerrainBlocksSize.x * MainManager.TerrainManager.TerrainBlocksSize.y));
                    yield return null;
                }
            }
        }
        yield return null;




        // Third pass: for each column whose ResourceBlock00 is not 255, the two blocks directly
        // above the rounded surface become rock. A HillHeight of 20.4 sets the blocks at y = 21
        // and y = 22.
        int xi = MainManager.TerrainManager.TerrainBlocksSize.x;
        int zi = MainManager.TerrainManager.TerrainBlocksSize.z;
        for (int xxxx = 0; xxxx < xi; xxxx++)
        {
            for (int zzzz = 0; zzzz < zi; zzzz++)
            {
                if (terrainMap.TerrainMapPixels[xxxx, zzzz].ResourceBlock00 != 255)
                {
                    int terrainHeight = Mathf.RoundToInt(terrainMap.TerrainMapPixels[xxxx, zzzz].HillHeight);
                    TerrainBlock terrainBlock = MainManager.TerrainManager.TerrainBlocks[xxxx, terrainHeight, zzzz];
                    TerrainBlock topBlock = TF.TerrainBlockTopBlock(terrainBlock);
                    topBlock.ReInit(TerrainBlockManager.GetTerrainBlockTypeInfoRock());
                    TerrainBlock blockAboveTop = TF.TerrainBlockTopBlock(topBlock);
                    blockAboveTop.ReInit(TerrainBlockManager.GetTerrainBlockTypeInfoRock());
                }
            }
        }
        yield return null;
    }


    /// <summary>
    /// Positions the four edge shadow casters and the ground plane from the map size. The casters
    /// sit at the middle of the edges z = 0, z = Height, x = 0 and x = Width, centred at half the
    /// border height. With a hill border on a 256×256 map, the first caster is at (128, 24, 0) with
    /// scale (128, 24, 1); without one, both height and y scale are 0.
    /// </summary>
    public static void CreateTerrainBorderShadowCastersFromHeightMap(TerrainMap terrainMap)
    {
        float borderHeight = TerrainMapManager.IS_HILL_BORDER ? 48 : 0;
        MainManager.TerrainManager.TerrainShadowCasters[0].transform.position = new Vector3(terrainMap.Width / 2.0f, borderHeight / 2.0f, 0);
        MainManager.TerrainManager.TerrainShadowCasters[1].transform.position = new Vector3(terrainMap.Width / 2.0f, borderHeight / 2.0f, terrainMap.Height);
        MainManager.TerrainManager.TerrainShadowCasters[2].transform.position = new Vector3(0, borderHeight / 2.0f, terrainMap.Height / 2.0f);
        MainManager.TerrainManager.TerrainShadowCasters[3].transform.position = new Vector3(terrainMap.Width, borderHeight / 2.0f, terrainMap.Height / 2.0f);

        MainManager.TerrainManager.TerrainShadowCasters[0].transform.localScale = new Vector3(terrainMap.Width / 2.0f, borderHeight / 2.0f, 1.0f);
        MainManager.TerrainManager.TerrainShadowCasters[1].transform.localScale = new Vector3(terrainMap.Width / 2.0f, borderHeight / 2.0f, 1.0f);
        MainManager.TerrainManager.TerrainShadowCasters[2].transform.localScale = new Vector3(terrainMap.Width / 2.0f, borderHeight / 2.0f, 1.0f);
        MainManager.TerrainManager.TerrainShadowCasters[3].transform.localScale = new Vector3(terrainMap.Width / 2.0f, borderHeight / 2.0f, 1.0f);

        // The ground plane is centred on the map at y = 0 and scaled by half the width and height
        // in its local x and y.
        MainManager.TerrainManager.TerrainZeroGround.transform.position = new Vector3(terrainMap.Width / 2.0f, 0, terrainMap.Height / 2.0f);
        MainManager.TerrainManager.TerrainZeroGround.transform.localScale = new Vector3(terrainMap.Width / 2.0f, terrainMap.Height / 2.0f, 1.0f);
    }
    /// <summary>
    /// Places tree border meshes around the map, but only when IS_HILL_BORDER is set. Each mesh
    /// stands 2 blocks outside an edge at y = 47, one every 16 blocks, running from one chunk
    /// before the map to one chunk past it.
    /// </summary>
    public static void CreateTerrainTreeBorderMeshes(TerrainMap terrainMap)
    {
        if (TerrainMapManager.IS_HILL_BORDER == false)
            return;

        // The global UnityEngine.Random state is saved and reseeded with
        // TerrainMapManager.RANDOMSEED, so random draws made during this method repeat for the
        // same seed. The saved state is restored at the end, so the caller's random sequence
        // continues unaffected.
        UnityEngine.Random.State randomState = UnityEngine.Random.state;
        UnityEngine.Random.InitState(TerrainMapManager.RANDOMSEED);

        // z runs from -1 to TerrainChunks3YSize.x inclusive, giving that count plus two meshes
        // centred at 8 + 16z. With 8 chunks the centres are -8, 8, …, 136, one beyond each end of
        // a 128-block edge.
        for (int z = -1; z < MainManager.TerrainManager.TerrainChunks3YSize.x + 1; z++)
        {
            Transform terrainTreeBorderMesh = CreateTerrainTreeBorderMesh();
            // West side at x = -2, rotated 180°; the next loop mirrors it at sizeX + 2 with no
            // rotation.
            terrainTreeBorderMesh.position = new Vector3(-2.0f, 47, 8 + z * 16);
            terrainTreeBorderMesh.rotation = Quaternion.Euler(0, 180, 0);
        }
        for (int z = -1; z < MainManager.TerrainManager.TerrainChunks3YSize.x + 1; z++)
        {
            Transform terrainTreeBorderMesh = CreateTerrainTreeBorderMesh();
            terrainTreeBorderMesh.position = new Vector3(MainManager.TerrainManager.TerrainBlocksSize.x + 2, 47, 8 + z * 16);
            terrainTreeBorderMesh.rotation = Quaternion.Euler(0, 0, 0);
        }
        for (int z = -1; z < MainManager.TerrainManager.TerrainChunks3YSize.z + 1; z++)
        {
            Transform terrainTreeBorderMesh = CreateTerrainTreeBorderMesh();
            // The two loops along x take their count from TerrainChunks3YSize.z and face 90° at z
            // = -2 and -90° at sizeZ + 2.
            terrainTreeBorderMesh.position = new Vector3(8 + z * 16, 47, -2.0f);
            terrainTreeBorderMesh.rotation = Quaternion.Euler(0, 90, 0);
        }
        for (int z = -1; z < MainManager.TerrainManager.TerrainChunks3YSize.z + 1; z++)
        {
            Transform terrainTreeBorderMesh = CreateTerrainTreeBorderMesh();
            terrainTreeBorderMesh.position = new Vector3(8 + z * 16, 47, MainManager.TerrainManager.TerrainBlocksSize.z + 2);
            terrainTreeBorderMesh.rotation = Quaternion.Euler(0, -90, 0);
        }

        UnityEngine.Random.state = randomState;
    }
    /// <summary>
    /// Each mesh is parented to the TerrainManager, added to TerrainTreeBorderMeshes and
    /// initialised as a SIDE mesh. Its transform is then returned so the caller can place it.
    /// </summary>
    private static Transform CreateTerrainTreeBorderMesh()
    {
        GameObject genGO = Instantiate(MainManager.TerrainManager.PrefabTerrainTreeBorderMesh);
        genGO.transform.SetParent(MainManager.TerrainManager.transform);
        MainManager.TerrainManager.TerrainTreeBorderMeshes.Add(genGO.GetComponent<TerrainTreeBorderMesh>());
        genGO.GetComponent<TerrainTreeBorderMesh>().Init(TerrainTreeBorderMesh.TYPE.SIDE);
        return genGO.transform;
    }
    /// <summary>
    /// Creates the chunk's grass through TerrainGrassManager, then scatters free-growing plants on
    /// qualifying blocks, with every plant item added at the same weight. TChance is static and
    /// shared: it is cleared, filled and calculated here and cleared again at the end, so no other
    /// placement can use it between these calls.
    /// </summary>
    private static void CreateTerrainGrassForTerrainChunk(TerrainChunk3Y terrainChunk)
    {
        TerrainGrassManager.CreateTerrainGrassForTerrainChunk(terrainChunk);
        List<PlantCreator> plantCreators = new List<PlantCreator>();
        foreach (ItemTerrainPlant itemTerrainPlant in TerrainPlantManager.ItemTerrainPlantsFreeGrowing)
        {
            plantCreators.Add(new PlantCreator(itemTerrainPlant.PSIItem.ID));
        }
        TChance.Clear();
        foreach (PlantCreator plantCreator in plantCreators)
        {
            TChance.AddTProbability(plantCreator, 1.0f);
        }
        TChance.Calculate();
        // The loops cover the chunk's XBounds, YBounds and ZBounds; each upper bound is exclusive.
        for (int x = terrainChunk.XBounds.x; x < terrainChunk.XBounds.y; x += 1)
        {
            for (int y = terrainChunk.YBounds.x; y < terrainChunk.YBounds.y; y += 1)
            {
                for (int z = terrainChunk.ZBounds.x; z < terrainChunk.ZBounds.y; z += 1)
                {
                    TerrainBlock terrainBlock = MainManager.TerrainManager.TerrainBlocks[x, y, z];
                    // A block takes a plant only if it is active, visible from above, a grow
                    // block, free of trees, at y ≤ 45, listed in TerrainPlantPlaces and accepted
                    // by IsTerrainPlantValidOnTerrainBlock.
                    if (terrainBlock.IsActive == false)
                        continue;
                    if (terrainBlock.VisibleTop == false)
                        continue;
                    if (terrainBlock.TerrainBlockTypeInfo.IsGrowBlock == false)
                        continue;
                    if (terrainBlock.TerrainChunk3Y.GetTerrainTreeAtTerrainBlock(terrainBlock) != null)
                        continue;
                    if (y > 45)
                        continue;

                    Vector2Int terrainBlockPos = new Vector2Int(x, z);
                    if (TerrainVegetationMap.TerrainPlantPlaces.Contains(terrainBlockPos) == false)
                        continue;

                    if (TerrainPlant.IsTerrainPlantValidOnTerrainBlock(terrainBlock) == false)
                        continue;

                    // A creator is drawn from the shared TChance table, where each free-growing
                    // plant item was added with weight 1.0.
                    PlantCreator creatableTerrainPlant = (PlantCreator)TChance.GetWithProbability();

                    GameObject genGO = Instantiate(MainManager.TerrainManager.TerrainPlantManager.PrefabTerrainPlant, terrainChunk.GOPlantControllerParent.transform);
                    genGO.transform.position = TF.GetTerrainBlockGlobalTopMiddlePosition(terrainBlock);
                    TerrainPlant terrainPlant = genGO.GetComponent<TerrainPlant>();
                    // The index picks one of the item's PSITerrainPlantObjects. The int overload
                    // of Range excludes its upper bound, so for a non-empty list the result is a
                    // valid index.
                    int treeStageIndex = UnityEngine.Random.Range(0, creatableTerrainPlant.itemTerrainPlant.PSITerrainPlant.PSITerrainPlantObjects.Count);
                    // Scale is the item's MeshMultiplier varied by up to ±5%; the float overload
                    // of Range includes both ends.
                    terrainPlant.ScaleFactor = creatableTerrainPlant.itemTerrainPlant.PSITerrainPlant.MeshMultiplier * UnityEngine.Random.Range(0.95f, 1.05f);
                    terrainPlant.NTIdentity = NTIdentityManager.CreateNEWNTIdentity(terrainPlant, -1);
                    terrainPlant.YRotation = UnityEngine.Random.Range(-180.0f, 180.0f);
                    // The start time is set back from NTTimeGame by TimeGrow × 1000 plus another
                    // 10 000. With TimeGrow 60, that is 70 000 before the current game time.
                    terrainPlant.Init(creatableTerrainPlant.itemTerrainPlant, terrainBlock, false, treeStageIndex, NTTimeManager.NTTimeGame - (long)(creatableTerrainPlant.itemTerrainPlant.PSITerrainPlant.TimeGrow * 1000) - 1000 * 10, -1);
                    creatableTerrainPlant.terrainPlants.Add(terrainPlant);
                    TerrainGrass CurrentTerrainGrass = TerrainGrassManager.GetTerrainGrassOnTerrainBlock(terrainPlant.TerrainBlock);
                    if (CurrentTerrainGrass != null)
                        CurrentTerrainGrass.IsPlant = true;
                }
            }
        }
        // Only items that received at least one plant pass their list to the chunk; items with
        // none are skipped.
        foreach (PlantCreator plantCreator in plantCreators)
        {
            if (plantCreator.terrainPlants.Count != 0)
            {
                terrainChunk.SetTerrainPlantList(plantCreator.terrainPlants, plantCreator.itemTerrainPlant);
            }
        }
        TChance.Clear();
    }
    /// <summary>
    /// Places standing trees of item 2200. A block qualifies if TerrainTree accepts it, its column
    /// is in TerrainTreePlaces, the map pixel's first TreeAllowedLayers entry is non-zero, and no
    /// client start position lies within 10 blocks in the x–z plane.
    /// </summary>
    private static void CreateTerrainTreesForTerrainChunk(TerrainChunk3Y terrainChunk)
    {
        List<TreeCreator> terrainTreeCreators = new List<TreeCreator>();
        terrainTreeCreators.Add(new TreeCreator(2200));
        TChance.Clear();
        // With a single entry in the table, every draw returns this creator.
        TChance.AddTProbability(terrainTreeCreators[0], 1.0f);
        TChance.Calculate();
        for (int x = terrainChunk.XBounds.x; x < terrainChunk.XBounds.y; x += 1)
        {
            for (int y = terrainChunk.YBounds.x; y < terrainChunk.YBounds.y; y += 1)
            {
                for (int z = terrainChunk.ZBounds.x; z < terrainChunk.ZBounds.y; z += 1)
                {
                    // Columns on the outer ring of the map, where x or z is 0 or the last index,
                    // never receive trees.
                    if (x == 0 || z == 0 || x == MainManager.TerrainManager.TerrainBlocksSize.x - 1 || z == MainManager.TerrainManager.TerrainBlocksSize.z - 1)
                        continue;
                    TerrainBlock terrainBlock = MainManager.TerrainManager.TerrainBlocks[x, y, z];
                    if (TerrainTree.IsTerrainTreeValidOnTerrainBlock(terrainBlock) == false)
                        continue;
                    Vector2Int terrainBlockPos = new Vector2Int(x, z);
                    if (TerrainVegetationMap.TerrainTreePlaces.Contains(terrainBlockPos) == false)
                        continue;
                    TerrainMap.TerrainMapPixel terrainMap = TerrainMapManager.TerrainMap.TerrainMapPixels[x, z];
                    if (terrainMap.TreeAllowedLayers[0] == 0)
                        continue;
                    bool spawnAreaNearby = false;
                    foreach (KeyValuePair<int, NpcMainManager.ClientStartInfo> keyValuePair in NpcMainManager.ClientStartInfos)
                    {
                        // Distance is measured in the x–z plane to each StartPosition and must be
                        // at least 10. A start at (50, 50) blocks (57, 56), about 9.2 away, but
                        // allows (58, 56), exactly 10 away.
                        float distance = Vector2.Distance(new Vector2(terrainBlock.TerrainBlockIndex.x, terrainBlock.TerrainBlockIndex.z), keyValuePair.Value.StartPosition);
                        if (distance < 10)
                        {
                            spawnAreaNearby = true;
                            break;
                        }
                    }
                    if (spawnAreaNearby) continue;

                    TreeCreator creatableTerrainTree = (TreeCreator)TChance.GetWithProbability();

                    TerrainTree terrainTree = CreateTree(creatableTerrainTree.ItemTerrainTree, terrainBlock, terrainChunk);
                    creatableTerrainTree.terrainTrees.Add(terrainTree);
                }
            }
        }
        foreach (TreeCreator terrainTreeCreator in terrainTreeCreators)
        {
            if (terrainTreeCreator.terrainTrees.Count != 0)
            {
                terrainChunk.SetTerrainTreesList(terrainTreeCreator.terrainTrees, terrainTreeCreator.ItemTerrainTree);
            }
        }
        TChance.Clear();
    }
    /// <summary>
    /// Same scan as for standing trees, but with item 2201, candidate positions from
    /// TerrainTreeFallenPlaces, and validity from IsTerrainTreeFallenValidOnTerrainBlock. That
    /// check also writes the rotation the fallen tree uses.
    /// </summary>
    private static void CreateTerrainTreesFallenForTerrainChunk(TerrainChunk3Y terrainChunk)
    {
        List<TreeCreator> terrainTreeCreators = new List<TreeCreator>();
        terrainTreeCreators.Add(new TreeCreator(2201));
        TChance.Clear();
        TChance.AddTProbability(terrainTreeCreators[0], 1.0f);
        TChance.Calculate();
        for (int x = terrainChunk.XBounds.x; x < terrainChunk.XBounds.y; x += 1)
        {
            for (int y = terrainChunk.YBounds.x; y < terrainChunk.YBounds.y; y += 1)
            {
                for (int z = terrainChunk.ZBounds.x; z < terrainChunk.ZBounds.y; z += 1)
                {
                    if (x == 0 || z == 0 || x == MainManager.TerrainManager.TerrainBlocksSize.x - 1 || z == MainManager.TerrainManager.TerrainBlocksSize.z - 1)
                        continue;
                    TerrainBlock terrainBlock = MainManager.TerrainManager.TerrainBlocks[x, y, z];
                    // Reset to DEG_0 for every block before the validity check can overwrite it
                    // through ref.
                    BuildComponentBase.ROATATION_TYPE fallenRotation = BuildComponentBase.ROATATION_TYPE.DEG_0;
                    if (TerrainTree.IsTerrainTreeFallenValidOnTerrainBlock(terrainBlock, ref fallenRotation) == false)
                        continue;
                    Vector2Int terrainBlockPos = new Vector2Int(x, z);
                    if (TerrainVegetationMap.TerrainTreeFallenPlaces.Contains(terrainBlockPos) == false)
                        continue;
                    TerrainMap.TerrainMapPixel terrainMap = TerrainMapManager.TerrainMap.TerrainMapPixels[x, z];
                    if (terrainMap.TreeAllowedLayers[0] == 0)
                        continue;
                    bool spawnAreaNearby = false;
                    foreach (KeyValuePair<int, NpcMainManager.ClientStartInfo> keyValuePair in NpcMainManager.ClientStartInfos)
                    {
                        float distance = Vector2.Distance(new Vector2(terrainBlock.TerrainBlockIndex.x, terrainBlock.TerrainBlockIndex.z), keyValuePair.Value.StartPosition);
                        if (distance < 10)
                        {
                            spawnAreaNearby = true;
                            break;
                        }
                    }
                    if (spawnAreaNearby) continue;

                    TreeCreator creatableTerrainTree = (TreeCreator)TChance.GetWithProbability();

                    TerrainTree terrainTree = CreateTree(creatableTerrainTree.ItemTerrainTree, terrainBlock, terrainChunk, fallenRotation);
                    creatableTerrainTree.terrainTrees.Add(terrainTree);
                }
            }
        }
        foreach (TreeCreator terrainTreeCreator in terrainTreeCreators)
        {
            if (terrainTreeCreator.terrainTrees.Count != 0)
            {
                terrainChunk.SetTerrainTreesList(terrainTreeCreator.terrainTrees, terrainTreeCreator.ItemTerrainTree);
            }
        }
        TChance.Clear();
    }
    /// <summary>
    /// Spawns one tree under the chunk's tree parent on top of the block and gives it a new
    /// NTIdentity. It is initialised as a random variant in that variant's last grow stage, with a
    /// random yaw and a uniform scale of 0.93–1.07. rotationType is used only for fallen types.
    /// </summary>
    private static TerrainTree CreateTree(ItemTerrainTree itemTerrainTree, TerrainBlock terrainBlock, TerrainChunk3Y terrainChunk, BuildComponentBase.ROATATION_TYPE rotationType = BuildComponentBase.ROATATION_TYPE.DEG_0)
    {
        GameObject genGO = Instantiate(MainManager.TerrainManager.TerrainTreeManager.PrefabTerrainTree, terrainChunk.GOTreeControllerParent.transform);
        genGO.transform.position = TF.GetTerrainBlockGlobalTopMiddlePosition(terrainBlock);
        TerrainTree terrainTree = genGO.GetComponent<TerrainTree>();
        terrainTree.NTIdentity = NTIdentityManager.CreateNEWNTIdentity(terrainTree, -1);
        int treeStageIndex = UnityEngine.Random.Range(0, itemTerrainTree.PSITerrainTree.PSITerrainTreeObjects.Count);
        // growingStageIndex is the last entry of the chosen variant's grow stages: a Count of 4
        // gives index 3.
        int growingStageIndex = itemTerrainTree.PSITerrainTree.PSITerrainTreeObjects[treeStageIndex].PSITerrainTreeObjectObjectGrowStages.Count - 1;
        // Both arguments are ints, so the int overload returns a whole angle from 0 to 359.
        float yRotation = UnityEngine.Random.Range(0, 360);
        float sizeFloat = UnityEngine.Random.Range(0.93f, 1.07f);
        Vector3 scaleFactor = new Vector3(sizeFloat, sizeFloat, sizeFloat);

        // For FALLEN and FALLEN_BURNED trees, the rotation enum's numeric value replaces the
        // random angle, keeping the direction chosen by the fallen validity check.
        if (itemTerrainTree.PSITerrainTree.Type == TerrainTree.TREE_TYPE.FALLEN || itemTerrainTree.PSITerrainTree.Type == TerrainTree.TREE_TYPE.FALLEN_BURNED)
            yRotation = (float)rotationType;

        // The build time is set back from NTTimeGame by the variant's GrowTime × 1000 plus 10 000.
        // A GrowTime of 120 gives 130 000 before now.
        long buildTime = NTTimeManager.NTTimeGame - (long)(itemTerrainTree.PSITerrainTree.PSITerrainTreeObjects[treeStageIndex].GrowTime * 1000) - 1000 * 10;

        terrainTree.Init(itemTerrainTree, terrainBlock, scaleFactor, yRotation, treeStageIndex, growingStageIndex, buildTime);
        return terrainTree;
    }
    /// <summary>
    /// Places rocks of item 2300 with the same ring, spawn-distance and TreeAllowedLayers[0]
    /// filters as trees. Candidate positions come from TerrainRockPlaces and validity from
    /// IsTerrainRockValidOnTerrainBlock.
    /// </summary>
    private static void CreateTerrainRocksForTerrainChunk(TerrainChunk3Y terrainChunk)
    {
        List<RockCreator> terrainRockCreators = new List<RockCreator>();
        terrainRockCreators.Add(new RockCreator(2300));
        TChance.Clear();
        TChance.AddTProbability(terrainRockCreators[0], 1.0f);
        TChance.Calculate();
        for (int x = terrainChunk.XBounds.x; x < terrainChunk.XBounds.y; x += 1)
        {
            for (int y = terrainChunk.YBounds.x; y < terrainChunk.YBounds.y; y += 1)
            {
                for (int z = terrainChunk.ZBounds.x; z < terrainChunk.ZBounds.y; z += 1)
                {
                    if (x == 0 || z == 0 || x == MainManager.TerrainManager.TerrainBlocksSize.x - 1 || z == MainManager.TerrainManager.TerrainBlocksSize.z - 1)
                        continue;
                    TerrainBlock terrainBlock = MainManager.TerrainManager.TerrainBlocks[x, y, z];
                    if (TerrainRock.IsTerrainRockValidOnTerrainBlock(terrainBlock) == false)
                        continue;
                    Vector2Int terrainBlockPos = new Vector2Int(x, z);
                    if (TerrainVegetationMap.TerrainRockPlaces.Contains(terrainBlockPos) == false)
                        continue;
                    TerrainMap.TerrainMapPixel terrainMap = TerrainMapManager.TerrainMap.TerrainMapPixels[x, z];
                    if (terrainMap.TreeAllowedLayers[0] == 0)
                        continue;
                    bool spawnAreaNearby = false;
                    foreach (KeyValuePair<int, NpcMainManager.ClientStartInfo> keyValuePair in NpcMainManager.ClientStartInfos)
                    {
                        float distance = Vector2.Distance(new Vector2(terrainBlock.TerrainBlockIndex.x, terrainBlock.TerrainBlockIndex.z), keyValuePair.Value.StartPosition);
                        if (distance < 10)
                        {
                            spawnAreaNearby = true;
                            break;
                        }
                    }
                    if (spawnAreaNearby) continue;

                    RockCreator creatableTerrainTree = (RockCreator)TChance.GetWithProbability();

                    TerrainRock terrainRock = CreateRock(creatableTerrainTree.ItemTerrainRock, terrainBlock, terrainChunk);
                    creatableTerrainTree.terrainRocks.Add(terrainRock);
                }
            }
        }
        foreach (RockCreator terrainRockCreator in terrainRockCreators)
        {
            if (terrainRockCreator.terrainRocks.Count != 0)
            {
                terrainChunk.SetTerrainRocksList(terrainRockCreator.terrainRocks, terrainRockCreator.ItemTerrainRock);
            }
        }
        TChance.Clear();
    }
    /// <summary>
    /// Creates one rock under the chunk's rock parent with a random mesh index, a yaw equal to a
    /// random ROATATION_TYPE value's integer, and a uniform scale of 0.95–1.0. Init takes rotation
    /// before scale, the reverse of the order TerrainTree.Init uses.
    /// </summary>
    private static TerrainRock CreateRock(ItemTerrainRock itemTerrainTree, TerrainBlock terrainBlock, TerrainChunk3Y terrainChunk)
    {
        GameObject genGO = Instantiate(MainManager.TerrainManager.TerrainRockManager.PrefabTerrainRock, terrainChunk.GORockControllerParent.transform);
        genGO.transform.position = TF.GetTerrainBlockGlobalTopMiddlePosition(terrainBlock);
        TerrainRock terrainTree = genGO.GetComponent<TerrainRock>();
        terrainTree.NTIdentity = NTIdentityManager.CreateNEWNTIdentity(terrainTree, -1);
        int rockStageIndex = UnityEngine.Random.Range(0, itemTerrainTree.PSITerrainRock.Meshes.Count);
        float yRotation = (int)TRandom.GetRandomValueOfEnum<BuildComponentBase.ROATATION_TYPE>();
        float sizeFloat = UnityEngine.Random.Range(0.95f, 1.0f);
        Vector3 scaleFactor = new Vector3(sizeFloat, sizeFloat, sizeFloat);

        terrainTree.Init(itemTerrainTree, terrainBlock, yRotation, scaleFactor, rockStageIndex);
        return terrainTree;
    }
}
