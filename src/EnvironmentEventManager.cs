/*
 * Keeps a static registry of environment events and the event info loaded from item data, keyed by
 * name. Save and Load carry only volcano events, and new IDs come from a static counter. On the
 * server, each volcano's spawn controllers are run through start, end and spawn timers. When all
 * three allow it, a random map position is picked and a chunk is spawned locally and sent to
 * clients. Clients only update eruption audio and spawn chunks when those messages arrive. Chunk
 * hits add effects on every peer, while damage, explosions and rock placement happen on the server
 * only.
 */
using System.Collections.Generic;
using UnityEngine;

public class EnvironmentEventManager : MonoBehaviour
{
    public enum EVENT_TYPE
    {
        NULL,
        WILDFIRE,
        VOLCANO,

    }

    /// <summary>
    /// Next event ID. Create post-increments it, and Load sets it from the save so new IDs continue
    /// after the loaded ones.
    /// </summary>
    public static int EVENT_ID = 0;
    public static List<EVEvent> EVEvents = new List<EVEvent>();

    /// <summary>
    /// Info tables filled by LoadFromItemLoader. Init and DestroyAll do not clear them.
    /// </summary>
    public static Dictionary<string, EVEventWildFireInfo> EVEventWildFireInfos = new Dictionary<string, EVEventWildFireInfo>();
    public static Dictionary<string, EVEventVolcanoInfo> EVEventVolcanoInfos = new Dictionary<string, EVEventVolcanoInfo>();

    /// <summary>
    /// Its forward axis sets the flight direction of spawned chunks and the offset of their start
    /// points.
    /// </summary>
    [SerializeField]
    public Transform TransformVolcanoDirection;

    /// <summary>
    /// Matches the key without regard to case, so "volcano" gives VOLCANO.
    /// </summary>
    public static EnvironmentEventManager.EVENT_TYPE GetEventTypeByKey(string key)
    {
        try
        {
            // Enum.Parse also accepts numeric strings, so "2" gives VOLCANO, and an undefined
            // number is returned as a cast value without throwing.
            return (EnvironmentEventManager.EVENT_TYPE)System.Enum.Parse(typeof(EnvironmentEventManager.EVENT_TYPE), key.ToUpperInvariant());
        }
        catch
        {
            // Any exception, from a null key or an unknown name, maps to NULL.
            return EVENT_TYPE.NULL;
        }
    }


    /// <summary>
    /// Init and DestroyAll have the same body: empty the event list and restart IDs at 0.
    /// </summary>
    public static void Init()
    {
        EVEvents.Clear();
        EVENT_ID = 0;
    }

    public static void DestroyAll()
    {
        EVEvents.Clear();
        EVENT_ID = 0;
    }


    /// <summary>
    /// Appends to EVEvents without clearing it, so it expects Init or DestroyAll to have run first.
    /// </summary>
    public static void Load(SaveEnvironmentEventManager save)
    {
        EVENT_ID = save.EVENT_ID;

        // Only volcano events are restored.
        foreach (SaveEVEventVolcano item in save.SaveEVEventsVolcano)
        {
            EVEventVolcano e = new EVEventVolcano();
            e.Load(item);
            EVEvents.Add(e);
        }
    }

    public static SaveEnvironmentEventManager Save()
    {
        SaveEnvironmentEventManager save = new SaveEnvironmentEventManager()
        {
            EVENT_ID = EVENT_ID,
        };

        // Only EVEventVolcano entries are written; any other event subtype is left out of the
        // save.
        foreach (EVEvent item in EVEvents)
        {
            if (item is EVEventVolcano)
            {
                save.SaveEVEventsVolcano.Add((item as EVEventVolcano).Save());
            }
        }

        return save;
    }

    /// <summary>
    /// Linear search; returns null when no event has this ID.
    /// </summary>
    public static EVEvent GetEVEventByID(int id)
    {
        foreach (EVEvent item in EVEvents)
        {
            if (item.ID == id) { return item; }
        }

        return null;
    }

    /// <summary>
    /// Runs on the server. Volcano controllers are matched to the info entries at the same index.
    /// </summary>
    public static void UpdateEnvironmentEventManagerServer()
    {
        foreach (EVEvent item in EVEvents)
        {
            if (item is EVEventVolcano)
            {
                EVEventVolcano evEvent = item as EVEventVolcano;
                evEvent.UpdateEruptionAudio();

                // For each controller, a later timer is only updated once the earlier gate passes.
                // The end timer only advances after the start offset has elapsed, and the spawn
                // timer only advances inside the start–end window.
                for (int i = 0; i < evEvent.VolcanoChunkSpawnControllers.Count; i++)
                {
                    EVEventVolcano.VolcanoChunkSpawnController controller = evEvent.VolcanoChunkSpawnControllers[i];
                    EVEventVolcanoInfo.VolcanoChunkSpawnInfo info = evEvent.EVInfo.VolcanoChunkSpawnInfos[i];

                    // Waits until the start offset has elapsed.
                    controller.NTTimerOffsetStart.Update();
                    if (!controller.NTTimerOffsetStart.Check())
                    {
                        continue;
                    }

                    // Once the end offset is reached, this controller stops spawning.
                    controller.NTTimerOffsetEnd.Update();
                    if (controller.NTTimerOffsetEnd.Check())
                    {
                        continue;
                    }

                    // CheckWithReset fires at most once per period and restarts the timer.
                    controller.NTTimerSpawn.Update();
                    if (!controller.NTTimerSpawn.CheckWithReset())
                    {
                        continue;
                    }

                    TrySpawnVolcanoChunkServer(evEvent.ID, i, info);
                }
            }
        }
    }

    /// <summary>
    /// Clients only update audio; their chunks arrive through NTSpawnVolcanoChunkClient.
    /// </summary>
    public static void UpdateEnvironmentEventManagerClient()
    {
        foreach (EVEvent item in EVEvents)
        {
            if (item is EVEventVolcano)
            {
                EVEventVolcano evEvent = item as EVEventVolcano;
                evEvent.UpdateEruptionAudio();
            }
        }
    }

    /// <summary>
    /// Tries up to 250 random columns and spawns at most one chunk. If every try fails, nothing
    /// spawns.
    /// </summary>
    static void TrySpawnVolcanoChunkServer(int evEventID, int evControllerID, EVEventVolcanoInfo.VolcanoChunkSpawnInfo e)
    {
        // Keeps a 10-block margin from the map edges. For example, a width of 128 gives x between
        // 10 and 118.
        int xMin = 10;
        int xMax = MainManager.TerrainManager.TerrainBlocksSize.x - 10;
        int zMin = 10;
        int zMax = MainManager.TerrainManager.TerrainBlocksSize.z - 10;

        for (int i = 0; i < 250; i++)
        {
            int x = TRandom.Range(xMin, xMax);
            int z = TRandom.Range(zMin, zMax);
            
            // Starts at block row 63 and passes that block to GeActiveTerrainBlockInYMinus; a null
            // result means a new column is tried.
            TerrainBlock terrainBlock = TF.GetTerrainBlockAtIndex(new Vector3Int(x, 63, z));
            TerrainBlock terrainBlockValid = TF.GeActiveTerrainBlockInYMinus(terrainBlock);
            if (terrainBlockValid == null)
            {
                continue;
            }

            // Speed is drawn from the info's range and used both for the offset below and for
            // launch speed.
            float speed = TRandom.Range(e.Speed);

            // The start point is speed × 10 units behind the target along the volcano direction,
            // so a chunk launched along forward heads toward the block. For example, speed 3 gives
            // a start 30 units back.
            Vector3 position = terrainBlockValid.GlobalTopMiddlePosition - MainManager.EnvironmentEventManager.TransformVolcanoDirection.forward.normalized * speed * 10f;

            switch (e.Type)
            {
                case EVEventVolcano.VolcanoChunkSpawnController.TYPE.VISUAL:
                    break;
                case EVEventVolcano.VolcanoChunkSpawnController.TYPE.BLAST:
                    break;
                case EVEventVolcano.VolcanoChunkSpawnController.TYPE.ROCK_SPAWN:
                    // Only ROCK_SPAWN chunks check the target first; VISUAL and BLAST accept any
                    // valid block.
                    bool spawnIsValid = CheckIfVolcanoChunkRockSpawnIsValid(terrainBlockValid, position);
                    if (!spawnIsValid)
                    {
                        // Inside a switch, continue applies to the enclosing for loop, so the next
                        // random column is tried.
                        continue;
                    }
                    break;
            }


            // The seed is fixed at 100 for every chunk.
            NTSpawnVolcanoChunkServer(e.KeyVolcanoChunk, evEventID, evControllerID, position, MainManager.EnvironmentEventManager.TransformVolcanoDirection.forward, speed,  100, NTTimeManager.NTTimeGame, e.Type);
            // Stops after the first successful spawn.
            break;
        }
    }

    /// <summary>
    /// A rock spawn is valid only if a rock fits on the block and no volcano-chunk collider lies
    /// between the start point and the block's top.
    /// </summary>
    static bool CheckIfVolcanoChunkRockSpawnIsValid(TerrainBlock terrainBlock, Vector3 startPoint)
    {
        if (terrainBlock == null)
        {
            return false;
        }

        if (!TerrainRock.IsTerrainRockValidOnTerrainBlock(terrainBlock))
        {
            return false;
        }

        Vector3 blockPosition = terrainBlock.GlobalTopMiddlePosition;
        Vector3 direction = (blockPosition - startPoint);
        Ray ray = new Ray(startPoint, direction);
        // The ray stops 0.01 short so the target block's own surface does not count as a blocker.
        float distance = direction.magnitude - 0.01f;
        if (Physics.Raycast(ray, out RaycastHit hit, distance, MainManager.Constants.LAYERMASK_VOLCANO_CHUNKS))
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// Builds the network message once, so the server and the clients spawn from the same data.
    /// </summary>
    static void NTSpawnVolcanoChunkServer(string key, int evEventID, int evControllerID, Vector3 position, Vector3 direction, float speed, int seed, long timeStamp, EVEventVolcano.VolcanoChunkSpawnController.TYPE type)
    {
        NTS_EnvironmentSpawnVolcanoChunk nts = new NTS_EnvironmentSpawnVolcanoChunk()
        {
            Key = key,
            Position = position,
            Direction = direction.normalized,
            Speed = speed,
            TimeStamp = NTTimeManager.NTTimeGame,
            Type = (byte)type,
            EVControllerID = evControllerID,
            EVEventID = evEventID,
            Seed = seed,
        };

        // The server spawns its own copy before sending, because clients only spawn from the
        // message.
        NTSpawnVolcanoChunk(nts);
        NetworkTerrainVegetationManager.SendEnvironmentSpawnVolcanoChunkServer(nts);
    }

    public static void NTSpawnVolcanoChunkClient(NTS_EnvironmentSpawnVolcanoChunk nts)
    {
        NTSpawnVolcanoChunk(nts);
    }

    static void NTSpawnVolcanoChunk(NTS_EnvironmentSpawnVolcanoChunk nts)
    {
        // Takes a pooled chunk object for the key instead of creating a new one.
        POVolcanoChunk poVolcano = (POVolcanoChunk)ProjectileManager.GetPoolObjectVolcanoChunk(nts.Key);
        // Direction was normalized when the message was built, so the velocity magnitude equals
        // Speed.
        Vector3 velocity = nts.Direction * nts.Speed;
        poVolcano.ReInit(nts.Position, velocity, nts.EVEventID, nts.EVControllerID, nts.TimeStamp, nts.Seed, (EVEventVolcano.VolcanoChunkSpawnController.TYPE)nts.Type);
        poVolcano.ActivateObject();
    }

    /// <summary>
    /// Tests the segment a chunk travels in one step. Returns true on any hit, even if the event no
    /// longer exists, and false when nothing is hit.
    /// </summary>
    public static bool TryHitAnythingFromVolcanoChunk(Vector3 position, Vector3 nextPosition, int evEventID, int evControllerID, int seed, EVEventVolcano.VolcanoChunkSpawnController.TYPE type )
    {
        Vector3 direction = nextPosition - position;
        Ray ray = new Ray(position, direction);
        float distance = direction.magnitude;

        int layerMask = MainManager.Constants.LAYERMASK_VOLCANO_CHUNKS;

        // VISUAL chunks also test creatures, by adding that layer to the mask.
        if (type == EVEventVolcano.VolcanoChunkSpawnController.TYPE.VISUAL)
        {
            layerMask |= Settings.LAYER_CREATURES;
        }

        if (Physics.Raycast(ray, out RaycastHit hit, distance, layerMask))
        {
            // A null result or a non-volcano event skips all hit effects, but the method still
            // returns true.
            EVEventVolcano evEvent = EnvironmentEventManager.GetEVEventByID(evEventID) as EVEventVolcano;
            if (evEvent != null)
            {
                switch (type)
                {
                    case EVEventVolcano.VolcanoChunkSpawnController.TYPE.VISUAL:
                        EVEventVolcano.VolcanoChunkSpawnController controller1 = evEvent.VolcanoChunkSpawnControllers[evControllerID];
                        EVEventVolcanoInfo.VolcanoChunkSpawnInfo info1 = evEvent.EVInfo.VolcanoChunkSpawnInfos[evControllerID];

                        // The explosion visual and sound play on every peer, before the server
                        // check.
                        PoolObject poolObject = ProjectileManager.GetPoolObjectExplosion(info1.PSIExplosion.ExplosionEffectID);
                        poolObject.transform.position = position;
                        poolObject.ActivateObject();
                        
                        EffectExplosion effectExplosion = ProjectileManager.EffectsExplosion[info1.PSIExplosion.ExplosionEffectID];
                        AudioManager.PlayRandomTAudioClipAt(effectExplosion.PSIAudioInfo, position);

                        // Clients stop here; only the server applies the flame damage.
                        if (!NTSettings.IsServer())
                        {
                            return true;
                        }

                        // Fixed flame values: burn time 15, fire damage 100, ignite damage 200.
                        CombatInfoFlame combatInfoFlame = new CombatInfoFlame()
                        {
                            BurnTime = 15f,
                            FireDamage = 100f, IngniteDamage = 200f,
                        };


                        CombatManager.TryHitStatusControllerFromVolcanoParticle(hit, combatInfoFlame, null, 1024);


                        break;
                    case EVEventVolcano.VolcanoChunkSpawnController.TYPE.BLAST:
                        // BLAST explosions are created on the server only.
                        if (!NTSettings.IsServer())
                        {
                            return true;
                        }

                        EVEventVolcano.VolcanoChunkSpawnController controller = evEvent.VolcanoChunkSpawnControllers[evControllerID];
                        EVEventVolcanoInfo.VolcanoChunkSpawnInfo info = evEvent.EVInfo.VolcanoChunkSpawnInfos[evControllerID];

                        CombatManager.TryAddCombatExplosionServer(hit.point, hit.collider, null, 1f, info.PSIExplosion, default);
                        break;
                    case EVEventVolcano.VolcanoChunkSpawnController.TYPE.ROCK_SPAWN:
                        if (!NTSettings.IsServer())
                        {
                            return true;
                        }

                        EVEventVolcano.VolcanoChunkSpawnController rockChunkSpawnController = evEvent.VolcanoChunkSpawnControllers[evControllerID];
                        EVEventVolcanoInfo.VolcanoChunkSpawnInfo rockChunkSpawnInfo = evEvent.EVInfo.VolcanoChunkSpawnInfos[evControllerID];

                        // With no rock options the branch ends here, with no rock and no
                        // explosion.
                        if (rockChunkSpawnInfo.VolcanoRockSpawnInfos.Count == 0) {  break; }

                        // TChance is shared static state, so it is cleared before this weighted
                        // pick is built.
                        TChance.Clear();
                        foreach (EVEventVolcanoInfo.VolcanoRockSpawnInfo item in rockChunkSpawnInfo.VolcanoRockSpawnInfos)
                        {
                            TChance.AddTProbability(item, item.Probability);
                        }

                        TChance.Calculate();


                        // Picks one rock entry, weighted by its Probability.
                        EVEventVolcanoInfo.VolcanoRockSpawnInfo rockSpawn = TChance.GetWithProbability() as EVEventVolcanoInfo.VolcanoRockSpawnInfo;
                        TerrainBlock block = MainManager.TerrainManager.IsHitTerrainBlockInCollider(hit);
                        // When no rock fits on the hit block, only the explosion below is added.
                        if(TerrainRock.IsTerrainRockValidOnTerrainBlock(block))
                        {
                            // A foundation, pre-foundation and plant on the block are destroyed
                            // before the rock is placed.
                            BuildComponentFoundation bc = MainManager.TerrainBlockInfoDataBase.GetEntryAsType<BuildComponentFoundation>(block);
                            if (bc != null)
                            {
                                BuildStructureManager.DestroyBuildComponentServer(bc);
                            }

                            BuildComponentPreFoundation preBc = MainManager.TerrainBlockInfoDataBase.GetEntryAsType<BuildComponentPreFoundation>(block);
                            if (preBc != null)
                            {
                                BuildStructureManager.DestroyBuildComponentPreServer(preBc);
                            }

                            TerrainPlant terrainPlant = TerrainPlantManager.GetTerrainPlantOnTerrainBlock(block);
                            if (terrainPlant != null) { BuildStructureManager.DestroyTerrainPlantsServer(terrainPlant, BuildStructureManager.TYPENORMAL.DEFAULT); }

                            // After the rock is spawned, NPC jobs are re-checked because the block
                            // has changed.
                            TerrainRockManager.NTSpawnTerrainRockServer(ItemDataBase.GetItemByID<ItemTerrainRock>(rockSpawn.ItemRockID), block, rockSpawn.PSIItemUnits);
                            if (NTSettings.IsServer())
                            {
                                NpcJobManager.CheckAllJobsValidServer();
                                NpcJobManager.ExecuteNpcJobFinishControllerServer();
                            }
                        }

                        // The explosion is added whether or not a rock was placed.
                        CombatManager.TryAddCombatExplosionServer(hit.point, hit.collider, null, 1f, rockChunkSpawnInfo.PSIExplosion, default);
                        break;
                }
            }

            return true;
        }

        return false;
    }

    public static int CreateEVEventVolcano(string key, long timeStamp)
    {
        EVEventVolcanoInfo info = GetEVEventVolcanoInfoByKey(key);

        // The post-increment gives the first event ID 0 and leaves the counter at 1. The info for
        // the key is handed to Init.
        EVEventVolcano e = new EVEventVolcano()
        {
            ID = EVENT_ID++,
        };
        e.Init(info, timeStamp);


        EVEvents.Add(e);

        // On the server, an event also switches the weather to its WeatherID for its EventTime.
        if (NTSettings.IsServer())
        {
            WeatherManager.WeatherChangeController.NTChangeWeatherDirectServer(info.WeatherID, info.EventTime);
        }

        return e.ID;
    }

    /// <summary>
    /// IDs come from an increasing counter, so the first match is the only one; an unknown ID does
    /// nothing.
    /// </summary>
    public static void DestroyEVEventByID(int id)
    {
        for (int i = 0; i < EVEvents.Count; i++)
        {
            if (EVEvents[i].ID == id)
            {
                EVEvents.RemoveAt(i);
                break;
            }
        }
    }


    #region wildfire
    /// <summary>
    /// Dictionary.Add throws ArgumentException if the key is already present.
    /// </summary>
    public static void LoadFromItemLoader(EVEventWildFireInfo e)
    {
        EVEventWildFireInfos.Add(e.KeyThis, e);
    }

    /// <summary>
    /// Returns null for an unknown key.
    /// </summary>
    public static EVEventWildFireInfo GetEVEventWildFireInfoByKey(string key)
    {
        if (EVEventWildFireInfos.ContainsKey(key))
        { return EVEventWildFireInfos[key]; }

        return null;
    }
    #endregion


    #region Volcano
    /// <summary>
    /// Adding a duplicate KeyThis throws, as with wildfire info.
    /// </summary>
    public static void LoadFromItemLoader(EVEventVolcanoInfo e)
    {
        EVEventVolcanoInfos.Add(e.KeyThis, e);
    }

    /// <summary>
    /// Returns null for an unknown key.
    /// </summary>
    public static EVEventVolcanoInfo GetEVEventVolcanoInfoByKey(string key)
    {
        if (EVEventVolcanoInfos.ContainsKey(key))
        { 
            return EVEventVolcanoInfos[key]; 
        }

        return null;
    }
    #endregion

    /// <summary>
    /// Maps S128, S192, S256 and S384 to 1, 1.5, 2 and 2.5; any other size gives 1.
    /// </summary>
    public static float GetMapSizeMultiplierEnvironment(TerrainMapManager.MAPSIZE mapSize)
    {
        switch (mapSize)
        {
            case TerrainMapManager.MAPSIZE.S128:
                return 1f;
            case TerrainMapManager.MAPSIZE.S192:
                return 1.5f;
            case TerrainMapManager.MAPSIZE.S256:
                return 2f;
            case TerrainMapManager.MAPSIZE.S384:
                return 2.5f;
        }

        return 1f;
    }
}
