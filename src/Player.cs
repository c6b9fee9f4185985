/*
 * Wires a player object to its controllers and provides shared raycast helpers. Init hands this
 * player to each controller, and each frame Update ticks them in a fixed order. LateUpdate tracks
 * which terrain chunk the player is in and passes the position to the terrain, weather and ambient
 * audio code. The static raycast methods share one hit buffer and one sorted list, so they are not
 * reentrant. Each sorts hits nearest-first and drops trees near the main player or objects behind
 * the cave transparency layer. The static Try* methods act only when the given zone, plant or rock
 * is the main player's current one.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class Player : MonoBehaviour
{
    /// <summary>
    /// Set in the inspector. Init initializes all of these except PlayerControlVars and
    /// PlayerVegetationController, and Update does not tick the move or clothes controllers.
    /// </summary>
    [SerializeField] public PlayerMoveController PlayerMoveController;
    [SerializeField] public PlayerNetworkController PlayerNetworkController;
    [SerializeField] public PlayerInteractController PlayerInteractController;
    [SerializeField] public PlayerBuildController PlayerBuildController;
    [SerializeField] public PlayerNpcController PlayerNpcController;
    [SerializeField] public PlayerTerrainZoneController PlayerZoneController;
    [SerializeField] public PlayerTerrainJobManager PlayerTerrainJobController;
    [SerializeField] public PlayerClothesController PlayerClothesController;
    [SerializeField] public PlayerBuildComponentController PlayerBuildComponentController;
    [SerializeField] public PlayerControlVars PlayerControlVars;
    [SerializeField] public PlayerVegetationController PlayerVegetationController;
    [SerializeField] public PlayerSquadController PlayerSquadController;
    [SerializeField] public Transform CameraHolder;
    /// <summary>
    /// Created with a default instance. This class never initializes or ticks it.
    /// </summary>
    [SerializeField] public PressPlaneController PressPlaneController = new PressPlaneController();

    /// <summary>
    /// Last chunk index computed in LateUpdate, kept so chunk changes can be detected. The (int)
    /// cast truncates toward zero: with chunk scale S, x = 2.5S gives 2, and both -0.5S and 0.5S
    /// give 0.
    /// </summary>
    [SerializeField] public Vector2Int TerrainChunkXZ_Index;

    public enum PLAYER_MODE
    { //PLAYER_MODE
        NONE,
        SWITCH,
        PICKAXE00,
    } //PLAYER_MODE

    /// <summary>
    /// Must run before the first Update so each controller has its owner. Controllers initialize in
    /// the order written here.
    /// </summary>
    public void Init()
    {
        //network
        PlayerNetworkController.Init(this);

        //move
        PlayerMoveController.Init(this);

        //interact
        PlayerInteractController.Init(this);

        //build
        PlayerBuildController.Init(this);

        //npc
        PlayerNpcController.Init(this);

        //zone
        PlayerZoneController.Init(this);

        //terrain Job
        PlayerTerrainJobController.Init(this);

        //clothes
        PlayerClothesController.Init(this);

        //builComponent
        PlayerBuildComponentController.Init(this);

        //squad
        PlayerSquadController.Init(this);
    }

    // Update is called once per frame
    void Update()
    {
        //build
        PlayerBuildController.UpdatePlayerBuildController();

        //interact
        PlayerInteractController.UpdatePlayerInteractController();

        //npc
        PlayerNpcController.UpdatePlayerNpcController();

        //zone
        PlayerZoneController.UpdatePlayerZoneController();

        //terrain Job
        PlayerTerrainJobController.UpdatePlayerTerrainJobManager();

        //build component
        PlayerBuildComponentController.UpdatePlayerBuildComponentController();

        //network
        PlayerNetworkController.UpdatePlayerNetworkController();

        //squad
        PlayerSquadController.UpdatePlayerSquadController();
    }

    /// <summary>
    /// Runs after every object's Update, so the build controller's late step and the chunk check
    /// see this frame's final position.
    /// </summary>
    private void LateUpdate()
    {
        //build
        PlayerBuildController.LateUpdatePlayerBuildController();

        //Chunk
        Vector2Int newIndex = new Vector2Int((int)(transform.position.x / TerrainManager.TERRAIN_UNIT_CHUNK_SCALE), (int)(transform.position.z / TerrainManager.TERRAIN_UNIT_CHUNK_SCALE));

        // Plant visibility is refreshed only when the player crosses into another chunk, not every
        // frame.
        if (newIndex != TerrainChunkXZ_Index)
        {
            // Stored before the call, so any read through the passed player sees the new index.
            TerrainChunkXZ_Index = newIndex;

            MainManager.TerrainManager.SetTerrainChunkPlantVisibleFromMainPlayer(this);
        }

        // Weather and ambient audio are updated every frame, whether or not the chunk changed.
        MainManager.WeatherManager.LateUpdatePlayerPosition(transform.position);

        AmbientAudioManager.LateUpdateFromPlayer(this);
    }

    /// <summary>
    /// Shared, reused buffers for all raycast helpers. Each call clears them, so a returned list is
    /// only valid until the next call.
    /// </summary>
    static public List<RaycastHit> hitsListBack = new List<RaycastHit>();
    static public List<RaycastHit> hitsList = new List<RaycastHit>();
    /// <summary>
    /// RaycastNonAlloc writes at most this many hits; any further hits along the ray are dropped.
    /// </summary>
    static public RaycastHit[] hits = new RaycastHit[100];

    /// <summary>
    /// Returns every hit that passes the filters, nearest first. The list returned is hitsListBack
    /// itself, so copy it if it must outlive the next RayCastMultiScene call.
    /// </summary>
    static public List<RaycastHit> RayCastMultiScene(Ray ray, float maxDistance, LayerMask layer)
    {
        hitsListBack.Clear();
        hitsList.Clear();

        // Only the first c entries are from this ray; later slots may hold stale hits from earlier
        // calls.
        var c = Physics.RaycastNonAlloc(ray, hits, maxDistance, layer);

        for (var i = 0; i < c; i++)
        {
            hitsList.Add(hits[i]);
        }

        // sort 
        var comparison = new Comparison<RaycastHit>((x, y) => x.distance.CompareTo(y.distance));
        // RaycastNonAlloc does not return hits in distance order, so they are sorted here.
        hitsList.Sort(comparison);

        foreach (RaycastHit hit in hitsList)
        {
            //check
            TerrainTree tree = TerrainTree.IsHitTerrainTree(hit);
            // A true result means the tree is ignored and the ray looks past it.
            if (CheckTreeCollider(MainManager.MainPlayer, tree))
            {
                continue;
            }

            //check
            TerrainPlant plant = TerrainPlant.IsHitTerrainPlant(hit);
            if (plant != null)
            {
                // Plants on a block whose cave layer is above the current threshold are skipped.
                // With threshold 2, layer 3 is skipped and layer 2 is kept.
                if(plant.TerrainBlock.CaveTransparentLayer > TransparentLayerManager.CAVE_TRANSPARENT_LAYER)
                {
                    continue;
                }
            }

            //check
            TerrainRock rock = TerrainRock.IsHitTerrainRock(hit);
            if (rock != null)
            {
                if (rock.TerrainBlock.CaveTransparentLayer > TransparentLayerManager.CAVE_TRANSPARENT_LAYER)
                {
                    continue;
                }
            }

            hitsListBack.Add(hit);
        }

        return hitsListBack;
    }

    /// <summary>
    /// Returns true when a tree hit should be ignored. The cave check comes before the settings
    /// check, so trees hidden by the cave layer are skipped even when tree transparency is off.
    /// Burned and fallen trees are never skipped by distance.
    /// </summary>
    static private bool CheckTreeCollider(Player player, TerrainTree t)
    {
        if (player == null)
        {
            return false;
        }

        if (t == null)
        {
            return false;
        }

        //cave check
        if(t.TerrainBlock.CaveTransparentLayer > TransparentLayerManager.CAVE_TRANSPARENT_LAYER)
        {
            //hit 
            return true;
        }

        if(Settings.TREE_TRANSPARENTMODE == Settings.TREE_TRANSPARENT_MODE.OFF)
        {
            return false;
        }

        if(t.Type == TerrainTree.TREE_TYPE.NORMAL_BURNED)
        {
            return false;
        }

        if (t.Type == TerrainTree.TREE_TYPE.FALLEN)
        {
            return false;
        }

        if (t.Type == TerrainTree.TREE_TYPE.FALLEN_BURNED)
        {
            return false;
        }

        Vector3 hitPosien = player.transform.position;
        hitPosien.y = 0;

        // The block index x and z are compared directly with the player's world x and z.
        Vector3 treePos = new Vector3(t.TerrainBlock.TerrainBlockIndex.x, 0, t.TerrainBlock.TerrainBlockIndex.z);
        treePos.y = 0;
        var sqDis = Vector3.SqrMagnitude(hitPosien - treePos);

        // Strict test on squared XZ distance. With the player at (3, 4) and the tree at (0, 0),
        // sqDis is 25: the tree is skipped if the range exceeds 5 and kept if the range is exactly
        // 5.
        if (sqDis < TerrainTreeTransparentManager.TRANSPARENT_RANGE * TerrainTreeTransparentManager.TRANSPARENT_RANGE)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Uses the same filters as RayCastMultiScene, but returns only the nearest surviving hit. On
    /// failure it sets the out value to a default hit.
    /// </summary>
    static public bool RayCastScene(Ray ray, out RaycastHit rayCastHit, float maxDistance, LayerMask layer)
    {
        hitsList.Clear();

        var c = Physics.RaycastNonAlloc(ray, hits, maxDistance, layer);

        for (var i = 0; i < c; i++)
        {
            hitsList.Add(hits[i]);
        }

        // sort 
        var comparison = new Comparison<RaycastHit>((x, y) => x.distance.CompareTo(y.distance));
        hitsList.Sort(comparison);

        foreach (RaycastHit hit in hitsList)
        {
            //check
            TerrainTree tree = TerrainTree.IsHitTerrainTree(hit);
            if (CheckTreeCollider(MainManager.MainPlayer, tree))
            {
                continue;
            }

            //check
            TerrainPlant plant = TerrainPlant.IsHitTerrainPlant(hit);
            if (plant != null)
            {
                if (plant.TerrainBlock.CaveTransparentLayer > TransparentLayerManager.CAVE_TRANSPARENT_LAYER)
                {
                    continue;
                }
            }

            //check
            TerrainRock rock = TerrainRock.IsHitTerrainRock(hit);
            if (rock != null)
            {
                if (rock.TerrainBlock.CaveTransparentLayer > TransparentLayerManager.CAVE_TRANSPARENT_LAYER)
                {
                    continue;
                }
            }

            rayCastHit = hit;

            return true;
        }

        rayCastHit = new RaycastHit();
        return false;
    }

    /// <summary>
    /// Skips nearby trees like the other helpers, but applies no plant or rock filter. It skips
    /// hits on build components unless they are construction or pre-construction floors. Hits with
    /// no build component are accepted.
    /// </summary>
    static public bool RayCastScenePowerCable(Ray ray, out RaycastHit rayCastHit, float maxDistance, LayerMask layer)
    {
        hitsList.Clear();

        var c = Physics.RaycastNonAlloc(ray, hits, maxDistance, layer);

        for (var i = 0; i < c; i++)
        {
            hitsList.Add(hits[i]);
        }

        // sort 
        var comparison = new Comparison<RaycastHit>((x, y) => x.distance.CompareTo(y.distance));
        hitsList.Sort(comparison);

        foreach (RaycastHit hit in hitsList)
        {
            //check
            TerrainTree tree = TerrainTree.IsHitTerrainTree(hit);
            if (CheckTreeCollider(MainManager.MainPlayer, tree))
            {
                continue;
            }

            //check
            BuildComponentBase firstBaseComponent = StatusController.IsHitBuildComponentBase(hit);
            if (firstBaseComponent != null)
            {
                // The empty branch lets floor components fall through and be returned.
                if ((firstBaseComponent is BuildComponentConstructionFloor) || (firstBaseComponent is BuildComponentPreConstructionFloor))
                {
                }
                else
                {
                    continue;
                }
            }

            rayCastHit = hit;

            return true;
        }

        rayCastHit = new RaycastHit();
        return false;
    }

    /// <summary>
    /// Walks hits nearest-first and returns the block of the first foundation found, with its hit.
    /// If no foundation is found, it returns null and a default hit.
    /// </summary>
    static public TerrainBlock RayCastSceneRoomDetection(Ray ray, out RaycastHit rayCastHit, float maxDistance, LayerMask layer)
    {
        hitsList.Clear();

        var c = Physics.RaycastNonAlloc(ray, hits, maxDistance, layer);

        for (var i = 0; i < c; i++)
        {
            hitsList.Add(hits[i]);
        }

        // sort 
        var comparison = new Comparison<RaycastHit>((x, y) => x.distance.CompareTo(y.distance));
        hitsList.Sort(comparison);

        foreach (RaycastHit hit in hitsList)
        {
            //check
            BuildComponent firstComponent = StatusController.IsHitBuildComponent(hit);
            // The as-cast gives null for misses and non-foundation components, and null tests
            // false.
            if (firstComponent as BuildComponentFoundation)
            {
                rayCastHit = hit;
                return firstComponent.TerrainBlock;
            }

            //check
            TerrainBlock terrain = MainManager.TerrainManager.IsHitTerrainBlockOnChunk(hit);
            if (terrain != null)
            {
                rayCastHit = hit;
                continue;
            }
        }

        rayCastHit = new RaycastHit();
        return null;
    }

    /// <summary>
    /// Refreshes the open zone menu only if the main player exists and this is its current zone.
    /// Items and plant zones refresh their own panels; other zone types do nothing.
    /// </summary>
    static public void TryReInitTerrainZone(TerrainZone terrainZone)
    {
        if (MainManager.MainPlayer == null)
        {
            return;
        }

        if (MainManager.MainPlayer.PlayerZoneController.CurrentTerrainZone != terrainZone)
        {
            return;
        }

        if (terrainZone is TerrainZoneItems)
        {
            MainManager.UIManager.UIMainActionMenusPanelScript.UIZoneMenuPanelScript.UIZoneMenuItemsPanelScript.ReInit();
        }
        else if (terrainZone is TerrainZonePlants)
        {
            MainManager.UIManager.UIMainActionMenusPanelScript.UIZoneMenuPanelScript.UIZoneMenuPlantsPanelScript.ReInit();
        }
    }

    /// <summary>
    /// Clears the current mode only if the main player is currently on this plant.
    /// </summary>
    static public void TrySetTerrainPlantNull(TerrainPlant terrainPlant)
    {
        if (MainManager.MainPlayer == null)
        {
            return;
        }

        if (MainManager.MainPlayer.PlayerVegetationController.CurrentTerrainPlant != terrainPlant)
        {
            return;
        }

        MainManager.ModeChangeManager.SetModeNull();
    }

    /// <summary>
    /// Same as the plant version, but checks the main player's current rock.
    /// </summary>
    static public void TrySetTerrainRockNull(TerrainRock terrainRock)
    {
        if (MainManager.MainPlayer == null)
        {
            return;
        }

        if (MainManager.MainPlayer.PlayerVegetationController.CurrentTerrainRock != terrainRock)
        {
            return;
        }

        MainManager.ModeChangeManager.SetModeNull();
    }

    /// <summary>
    /// Refreshes the plant info panel only if the main player is currently on this plant.
    /// </summary>
    static public void TryReInitTerrainPlant(TerrainPlant terrainPlant)
    {
        if (MainManager.MainPlayer == null)
        {
            return;
        }

        if (MainManager.MainPlayer.PlayerVegetationController.CurrentTerrainPlant != terrainPlant)
        {
            return;
        }

        MainManager.UIManager.UIMainActionMenusPanelScript.UIPlantInfoPanelScript.ReInit(terrainPlant);
    }
}
