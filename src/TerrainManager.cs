/*
 * Builds, restores, updates and tears down the voxel terrain by running its subsystem managers in
 * a fixed order. CreateWorld generates a new world from the terrain map, and LoadWorld rebuilds
 * one from the current save data. Both are coroutines that yield to the loading screen between
 * steps. The block grid and chunk grid held here are read by the other managers. The rest of the
 * class forwards per-frame updates, turns raycast hits into blocks, and shows or hides each
 * chunk's plants and grass by its horizontal distance from the main player.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;

public class TerrainManager : MonoBehaviour
{ 

    [SerializeField] public Mesh MeshGrass;

    /// <summary>
    /// A chunk spans 16 blocks in x and z; with BLOCK_SIZE 1 that makes TERRAIN_UNIT_CHUNK_SCALE 16
    /// world units.
    /// </summary>
    public const int CHUNK_SIZE = 16;
    public const int CHUNK_SIZE3Y = 3; 
    public const int BLOCK_SIZE = 1;
    /// <summary>
    /// World units across one chunk in x and z.
    /// </summary>
    public const int TERRAIN_UNIT_CHUNK_SCALE = CHUNK_SIZE * BLOCK_SIZE;
    public const int YHEIGHT = 64; 
    public const int VIS_BLOCK_HEIGHT = 48;
    /// <summary>
    /// Highest zero-based visible row index: 48 - 1 = 47.
    /// </summary>
    public const int MAX_Y = VIS_BLOCK_HEIGHT - 1;

    [SerializeField] public TerrainCreator TerrainCreator = null;
    [SerializeField] public TerrainPlantManager TerrainPlantManager = null;
    [SerializeField] public TerrainTreeManager TerrainTreeManager = null;
    [SerializeField] public TerrainRockManager TerrainRockManager = null;
    [SerializeField] public TerrainVegetationManager TerrainVegetationManager = null;
    [SerializeField] public TerrainBlockManager TerrainBlockManager = null;
    /// <summary>
    /// Typed as TerrainMineManager; Init and the rest of this class reach it through this field
    /// name.
    /// </summary>
    [SerializeField] public TerrainMineManager TerrainBlockVisManager = null;
    [SerializeField] public TerrainMineralResourceManager TerrainMineralResourceManager = null;
    [SerializeField] public TerrainTreeTransparentManager TerrainTreeTransparentManager = null;
    
    [SerializeField] public GameObject PrefabTerrainTreeBorderMesh = null;
    [SerializeField] public GameObject TerrainZeroGround = null;

    /// <summary>
    /// Filled by TerrainCreator during creation or loading; DestroyAll sets it back to null.
    /// </summary>
    public TerrainBlock[,,] TerrainBlocks;
    /// <summary>
    /// Every cell is dereferenced without a null check in DestroyAll and the visibility loops, so
    /// each cell must hold a chunk once the grid exists.
    /// </summary>
    public TerrainChunk3Y[,,] TerrainChunks3Y;

    public Vector3Int TerrainBlocksSize;
    /// <summary>
    /// Used as the loop bounds when chunks are visited; DestroyAll zeroes it, so those loops then
    /// run no iterations.
    /// </summary>
    public Vector3Int TerrainChunks3YSize;
    public static Vector3Int INVALID3INT_INDEX = new Vector3Int(-1, -1, -1);

    /// <summary>
    /// Activated in Init.
    /// </summary>
    [SerializeField] public List<GameObject> TerrainShadowCasters = new List<GameObject>();
    /// <summary>
    /// Each entry is destroyed in DestroyAll.
    /// </summary>
    public List<TerrainTreeBorderMesh> TerrainTreeBorderMeshes = new List<TerrainTreeBorderMesh>();

    /// <summary>
    /// Activates the shadow casters, then initialises five subsystems in this order. Tree, rock,
    /// mineral and creator managers are not initialised here.
    /// </summary>
    public void Init()
    {
        foreach (GameObject o in TerrainShadowCasters)        
            o.SetActive(true);

        TerrainPlantManager.Init();
        TerrainBlockManager.Init();
        TerrainVegetationManager.Init();
        TerrainBlockVisManager.Init();
        TerrainTreeTransparentManager.Init();
    }

    /// <summary>
    /// Seeds Unity's Random from TerrainMapManager.RANDOMSEED first, so the seed drawn for
    /// vegetation on the ReInit line follows from that map seed. After that, blocks are built from
    /// the height map before the AI map is re-initialised and before the chunks, tree border meshes
    /// and navigation levels are created. Minerals, animals, colour maps and the AI, fire and
    /// environment resets come last.
    /// </summary>
    public IEnumerator CreateWorld()
    {
        Random.InitState(TerrainMapManager.RANDOMSEED);

        AIMainManager.ReInitStartBeforeNewGame();
        // yield return null waits one frame; the CheckBackGroundChange yields give the loading
        // screen a chance to update between heavy steps.
        yield return null;
        yield return MainManager.UIManager.UILoadingScreenPanelScript.CheckBackGroundChange();

        TerrainZoneItems.StaticInitAfterNewGameOrLoad();

        TerrainVegetationManager.ReInit(TerrainMapManager.TerrainMap, Random.Range(0, int.MaxValue));
        yield return MainManager.UIManager.UILoadingScreenPanelScript.CheckBackGroundChange();

        // Block data from the height map must exist before the chunk coroutine below builds
        // chunks.
        yield return TerrainCreator.CreateTerrainBlocksFromHeightMap(TerrainMapManager.TerrainMap);

        yield return MainManager.UIManager.UILoadingScreenPanelScript.CheckBackGroundChange();

        TerrainCreator.CreateTerrainBorderShadowCastersFromHeightMap(TerrainMapManager.TerrainMap);
        AIMapManager.ReInitAlways(TerrainMapManager.TerrainMap);
        AIMapManager.ReInitStartNewGame(TerrainMapManager.TerrainMap);

        yield return MainManager.UIManager.UILoadingScreenPanelScript.CheckBackGroundChange();

        yield return null;

        yield return TerrainCreator.CoroutineCreateChunks3Y(transform);

        yield return MainManager.UIManager.UILoadingScreenPanelScript.CheckBackGroundChange();
        TerrainCreator.CreateTerrainTreeBorderMeshes(TerrainMapManager.TerrainMap);

        // Maps later progress into the 0.8 to 1.0 band of the loading bar; the text update right
        // after reports 0.85 within it.
        MainManager.UIManager.UILoadingScreenPanelScript.SetUpLoadBorders(0.8f, 1.0f);
        MainManager.UIManager.UILoadingScreenPanelScript.UpdateTextt("Create TerrainNavLevels...", 0.85f);
        
        yield return MainManager.UIManager.UILoadingScreenPanelScript.CheckBackGroundChange();
        yield return null;

        // Runs after the chunks have been created by CoroutineCreateChunks3Y above.
        TerrainNavigationManager.CreateFullTerrainBlockLevels();
        
        yield return TerrainCreator.FinishTerrainChunksGrassPlantsZero();

        yield return MainManager.UIManager.UILoadingScreenPanelScript.CheckBackGroundChange();
         
        // Mineral resources are initialised from the same terrain map after the chunks and
        // navigation levels exist.
        TerrainMineralResourceManager.Init(TerrainMapManager.TerrainMap);

        MainManager.UIManager.UILoadingScreenPanelScript.UpdateTextt("Finished", 1.0f);
        MainManager.UIManager.UILoadingScreenPanelScript.UpdateTextt("Create Animals...", 0.85f);
        yield return AIAnimalManager.CreateAnimalsStart();

        // Colour maps and world-size resets run after all generation steps, just before the AI,
        // fire and environment systems are reset.
        TerrainVegetationManager.CreateColorMaps();

        TerrainVegetationManager.ResetWorldSizes();
        TerrainBlockManager.ResetWorldSizes();
        AIMainManager.ReInitStartNewGame();
        FireManager.ReInitStartNewGame();
        yield return EnvironmentManager.ReInitNewGame();
    }

    /// <summary>
    /// Restores a world from SaveAndLoadManager.CurrentSaveData instead of generating it, so Random
    /// is not seeded here. The terrain map is loaded first because later steps read
    /// TerrainMapManager.TerrainMap. Blocks and per-system state are then loaded before chunks,
    /// plants and trees, then build components. Chunk recreation, navigation levels, environment
    /// and fire follow.
    /// </summary>
    public IEnumerator LoadWorld()
    {
        TerrainZoneItems.StaticInitAfterNewGameOrLoad();
        // Must precede every step below that reads TerrainMapManager.TerrainMap.
        MainManager.TerrainMapManager.Load(SaveAndLoadManager.CurrentSaveData.SaveTerrain.SaveTerrainMapManager);

        yield return null;
        yield return MainManager.UIManager.UILoadingScreenPanelScript.CheckBackGroundChange();
        yield return TerrainCreator.LoadTerrainBlocks(SaveAndLoadManager.CurrentSaveData);
        yield return MainManager.UIManager.UILoadingScreenPanelScript.CheckBackGroundChange();
        RadiationManager.Load(SaveAndLoadManager.CurrentSaveData.SaveTerrain.SaveRadiationManager);
        yield return MainManager.UIManager.UILoadingScreenPanelScript.CheckBackGroundChange();
        TerrainVegetationManager.Load(SaveAndLoadManager.CurrentSaveData.SaveTerrain.SaveTerrainVegetationManager);
        yield return MainManager.UIManager.UILoadingScreenPanelScript.CheckBackGroundChange();
        TerrainTreeManager.Load(SaveAndLoadManager.CurrentSaveData.SaveTerrain.SaveTerrainTreeManager);
        yield return MainManager.UIManager.UILoadingScreenPanelScript.CheckBackGroundChange();
        TerrainBlockManager.Load(SaveAndLoadManager.CurrentSaveData.SaveTerrain.SaveTerrainBlocksController);
        yield return MainManager.UIManager.UILoadingScreenPanelScript.CheckBackGroundChange();
        AIMapManager.ReInitAlways(TerrainMapManager.TerrainMap);
        TerrainCreator.CreateTerrainBorderShadowCastersFromHeightMap(TerrainMapManager.TerrainMap);

        yield return null;

        // Chunks are loaded after block data and the block, tree and vegetation managers have been
        // restored.
        yield return TerrainCreator.LoadChunks(transform);
        yield return null;

        yield return TerrainCreator.LoadPlantsAndTrees(SaveAndLoadManager.CurrentSaveData);
        yield return MainManager.UIManager.UILoadingScreenPanelScript.CheckBackGroundChange();

        TerrainPlantManager.Load(SaveAndLoadManager.CurrentSaveData.SaveTerrain.SaveTerrainPlantsManager);
        yield return MainManager.UIManager.UILoadingScreenPanelScript.CheckBackGroundChange();

        yield return null;

        TerrainCreator.CreateTerrainTreeBorderMeshes(TerrainMapManager.TerrainMap);
        yield return null;

        yield return MainManager.UIManager.UILoadingScreenPanelScript.CheckBackGroundChange();

        TerrainMineralResourceManager.Load(SaveAndLoadManager.CurrentSaveData.SaveTerrain.SaveTerrainMineralResourceManager);
        yield return MainManager.UIManager.UILoadingScreenPanelScript.CheckBackGroundChange();


        yield return FireManager.LoadBefore(SaveAndLoadManager.CurrentSaveData.SaveTerrain.SaveFireManager);
        yield return MainManager.UIManager.UILoadingScreenPanelScript.CheckBackGroundChange();
        AIMainManager.LoadBeforeBuildComponentCreation(SaveAndLoadManager.CurrentSaveData.SaveAIManager);
        yield return MainManager.UIManager.UILoadingScreenPanelScript.CheckBackGroundChange();
        LoadFunctions.LoadBeforeBuildComponents(SaveAndLoadManager.CurrentSaveData);
        yield return MainManager.UIManager.UILoadingScreenPanelScript.CheckBackGroundChange();

        // Build components are loaded before terrain chunk recreation and FinishTerrainChunks
        // below run.
        yield return LoadFunctions.LoadBuildComponents(SaveAndLoadManager.CurrentSaveData);
        yield return MainManager.UIManager.UILoadingScreenPanelScript.CheckBackGroundChange();

        // Runs after the build components are loaded and before the chunks are finished.
        TerrainMeshChunkRecreator.ExecuteTerrainChunkRecreation();
        
        yield return TerrainCreator.FinishTerrainChunks();
        yield return MainManager.UIManager.UILoadingScreenPanelScript.CheckBackGroundChange();

        MainManager.BuildingManager.BuildRoomManager.Load();

        // Loading bar jumps to 0.98 for the navigation step.
        MainManager.UIManager.UILoadingScreenPanelScript.UpdateTextt("Create TerrainNavLevels...", 0.98f );
        yield return MainManager.UIManager.UILoadingScreenPanelScript.CheckBackGroundChange();
        yield return null;

        TerrainNavigationManager.CreateFullTerrainBlockLevels();
        yield return TerrainCreator.FinishTerrainChunksGrassPlantsZero();
        // This part of the build component loading waits until navigation levels and chunk grass
        // and plants exist.
        yield return LoadFunctions.LoadBuildComponentsAfterNavCreation(SaveAndLoadManager.CurrentSaveData);

        AIMapManager.InitAfterLoad();
        TerrainVegetationManager.CreateColorMaps();

        TerrainVegetationManager.ResetWorldSizes();
        TerrainBlockManager.ResetWorldSizes();


        // Environment is loaded before FireManager.LoadAfter, which completes the fire state
        // started by LoadBefore earlier.
        yield return EnvironmentManager.Load();
        yield return MainManager.UIManager.UILoadingScreenPanelScript.CheckBackGroundChange();
        yield return FireManager.LoadAfter();
 
        EnvironmentEventManager.Load(SaveAndLoadManager.CurrentSaveData.SaveTerrain.SaveEnvironmentEventManager);
        yield return MainManager.UIManager.UILoadingScreenPanelScript.CheckBackGroundChange();

        MainManager.UIManager.UILoadingScreenPanelScript.UpdateTextt("Finished", 1.0f);
        // Two empty yields let two more frames pass after "Finished" is shown before the coroutine
        // ends.
        yield return null;
        yield return null;
    }
     
    /// <summary>
    /// Forwards the per-frame update to vegetation, trees and plants in that order; the caller must
    /// drive it.
    /// </summary>
    public void UpdateTerrainManager()
    {
        TerrainVegetationManager.UpdateTerrainVegetationManager();
        TerrainTreeManager.UpdateTerrainTreeManager();
        TerrainPlantManager.UpdateTerrainPlantManager();
    }

    /// <summary>
    /// Mineral resources and tree border meshes are destroyed first. If no chunk grid exists the
    /// method returns right there, and the list clear, the size and grid resets and the
    /// transparent-tree teardown below are skipped. Otherwise each chunk's own DestroyTerrainChunk
    /// runs before its GameObject is destroyed immediately, and the grids, size and list are reset.
    /// </summary>
    public void DestroyAll()
    {
        TerrainMineralResourceManager.DestroyAll();

        foreach (TerrainTreeBorderMesh b in TerrainTreeBorderMeshes)
        {
            b.Destroy();
            DestroyImmediate(b.gameObject);
        }

        if (TerrainChunks3Y == null) return;

        for (int i = 0; i < TerrainChunks3Y.GetLength(0); i++)
        {
            for (int j = 0; j < TerrainChunks3Y.GetLength(1); j++)
            {
                for (int k = 0; k < TerrainChunks3Y.GetLength(2); k++)
                {
                    TerrainChunks3Y[i,j,k].DestroyTerrainChunk();
                    DestroyImmediate(TerrainChunks3Y[i, j, k].gameObject);
                }
            }
        }

        TerrainChunks3YSize = new Vector3Int(0, 0, 0);
        TerrainTreeBorderMeshes.Clear();
        TerrainChunks3Y = null;
        TerrainBlocks = null;
        TerrainTreeTransparentManager.DestroyAll();
    }

    /// <summary>
    /// Returns a block only when the collider's parent carries a TerrainChunk3Y; otherwise returns
    /// null. The hit point is moved 0.15 units back along the normal into the surface that was hit.
    /// For example, a hit at (3.0, 5.0, 2.4) with normal (0, 1, 0) is looked up at (3.0, 4.85,
    /// 2.4).
    /// </summary>
    public TerrainBlock IsHitTerrainBlockOnChunk(RaycastHit hit)
    {
        if (hit.collider == null || hit.collider.transform.parent == null)
            return null;

        if (hit.collider.transform.parent.GetComponent<TerrainChunk3Y>() != null)
            return TF.GetTerrainBlockByGlobalPosition(hit.point - hit.normal * 0.15f);
        else
            return null;
    }

    /// <summary>
    /// Same inward step of 0.1 units but with no collider check, so any hit is turned into a block
    /// lookup.
    /// </summary>
    public TerrainBlock IsHitTerrainBlockInCollider(RaycastHit hit)
    {
        return TF.GetTerrainBlockByGlobalPosition(hit.point - hit.normal * 0.1f); 
    }

    /// <summary>
    /// Steps 0.1 units outward along the normal, so the lookup lands on the cell in front of the
    /// face that was hit.
    /// </summary>
    public TerrainBlock IsHitTerrainBlockOutCollider(RaycastHit hit)
    { 
        return TF.GetTerrainBlockByGlobalPosition(hit.point + hit.normal * 0.1f);
    }

    /// <summary>
    /// Uses only the player's x and z, so distances are horizontal. Chunks flagged as having
    /// neither grass nor plants are skipped.
    /// </summary>
    public void SetTerrainChunkPlantVisibleFromMainPlayer(Player mainPlayer)
    { 
        if (mainPlayer == null) return; 

        Vector3 playerPosXZ = new Vector3(mainPlayer.transform.position.x, 0, mainPlayer.transform.position.z);

        for (int i = 0; i < TerrainChunks3YSize.x; i++)
        {
            for (int j = 0; j < TerrainChunks3YSize.y; j++)
            {
                for (int k = 0; k < TerrainChunks3YSize.z; k++)
                {
                    TerrainChunk3Y tmp = TerrainChunks3Y[i,j,k];

                    if (tmp.IsGrassZero && tmp.IsPlantsZero)
                        continue;

                    TrySetTerrainChunkVisibleFromPlayer(tmp, playerPosXZ);
                }
            }
        }
    }

    /// <summary>
    /// Checks MainManager.MainPlayer rather than the chunk argument, then applies visibility with
    /// the visibility check enabled.
    /// </summary>
    private void TrySetTerrainChunkVisibleFromPlayer(TerrainChunk3Y terrainChunk, Vector3 playerPosition)
    {
        if (MainManager.MainPlayer == null) return;

        SetTerrainChunkVisible(terrainChunk, playerPosition, true);
    }

    /// <summary>
    /// Takes the player position itself from MainManager.MainPlayer and passes false for the
    /// visibility check.
    /// </summary>
    public void TrySetTerrainChunkVisibleFromPlayerNoVisCheck(TerrainChunk3Y terrainChunk)
    {
        if (MainManager.MainPlayer == null) return;
         
        Vector3 playerPosXZ = new Vector3(MainManager.MainPlayer.transform.position.x, 0, MainManager.MainPlayer.transform.position.z);

        SetTerrainChunkVisible(terrainChunk, playerPosXZ, false);
    }

    /// <summary>
    /// Each view range is padded by 11.5 and squared so it can be compared with squared distances
    /// without a square root. For example, if PLANT_VIEW_RANGE were 40, the limit would be 51.5² =
    /// 2652.25. A chunk middle 50 units away gives 2500, and its plants would be shown. A distance
    /// exactly at the limit counts as visible because the test is strictly greater-than.
    /// </summary>
    private void SetTerrainChunkVisible(TerrainChunk3Y terrainChunk, Vector3 playerPosition, bool isVisCheck)
    {
        float plantViewRangeCalc = Settings.PLANT_VIEW_RANGE + 11.5f;
        plantViewRangeCalc *= plantViewRangeCalc;

        float grassViewRangeCalc = Settings.GRASS_VIEW_RANGE + 11.5f;
        grassViewRangeCalc *= grassViewRangeCalc;

        // The chunk middle's y is zeroed to match the flattened player position.
        Vector3 middlePosNoY = terrainChunk.MiddlePositionGlobal;
        middlePosNoY.y = 0;

        float vecDistance = Vector3.SqrMagnitude(middlePosNoY - playerPosition);

        // Plants and grass are decided independently against their own ranges. Each decision sets
        // both the normal and the "Out" variant to the same flag.
        if (Vector3.SqrMagnitude(middlePosNoY - playerPosition) > plantViewRangeCalc)
        {
            terrainChunk.SetTerrainPlantsVisible(false, isVisCheck);
            terrainChunk.SetTerrainPlantsVisibleOut(false, isVisCheck);
        }
        else
        {
            terrainChunk.SetTerrainPlantsVisible(true, isVisCheck);
            terrainChunk.SetTerrainPlantsVisibleOut(true, isVisCheck);
        }

        if (vecDistance > grassViewRangeCalc)
        {
            terrainChunk.SetTerrainGrassVisible(false, isVisCheck);
            terrainChunk.SetTerrainGrassVisibleOut(false, isVisCheck);
        }
        else
        {
            terrainChunk.SetTerrainGrassVisible(true, isVisCheck);
            terrainChunk.SetTerrainGrassVisibleOut(true, isVisCheck);
        }
    }

    /// <summary>
    /// Resets the visibility of every chunk in the grid.
    /// </summary>
    public void SetCaveTransparentLayer(int layer)
    {
        for (int i = 0; i < TerrainChunks3YSize.x; i++)
        {
            for (int j = 0; j < TerrainChunks3YSize.y; j++)
            {
                for (int k = 0; k < TerrainChunks3YSize.z; k++)
                {
                    TerrainChunks3Y[i, j, k].ResetAllVisibility();
                }
            }
        }
    }

    /// <summary>
    /// Asks each chunk to rebuild only its plant meshes; block meshes are not touched by this call.
    /// </summary>
    public void RecreateAllPlantMeshes()
    {
        for (int i = 0; i < TerrainChunks3YSize.x; i++)
        {
            for (int j = 0; j < TerrainChunks3YSize.y; j++)
            {
                for (int k = 0; k < TerrainChunks3YSize.z; k++)
                {
                    TerrainChunks3Y[i, j, k].ReCreateTerrainPlantsOnly();
                }
            }
        }
    }
}
