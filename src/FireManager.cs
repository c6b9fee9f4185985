/*
 * Simulates fire spreading over a grid of terrain blocks and keeps it in step between the server
 * and its clients. Each burning block is a FireBlock in the FireBlocks dictionary that moves
 * through IGNITE, FIRE, RECOVER and DESTROY. Every peer advances the factors each step, but only
 * the server decides transitions and new spawns: it queues them as update infos, applies them
 * locally through NTFireBlocksUpdate, and sends the same packet to clients, which apply it through
 * the same method. The server also applies periodic fire damage, records which owner is near each
 * fire, and turns NPC and animal paths that cross fire into extinguish, reposition or flee jobs.
 * Fire visuals come from a pool of particle objects, and the static collections are shared scratch
 * space, so calls that reuse one of them must not interleave.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class FireManager : MonoBehaviour
{
    [SerializeField]
    public float SPREAD_MODIFIER = 1.0f;
    /// <summary>
    /// Penalty per generation of spread. TryAddFireBlockSpawnInfo multiplies the child's InstanceID
    /// by this value, so each step away from the first fire costs 0.075 more on top of a flat 1.0.
    /// </summary>
    public static float SPREAD_INSTANCE_MODIFIER = -0.075f;

    //unique id for all FireBlocks
    public static int FIRE_BLOCK_ID = 1024;

    //Used for fire on terrainblocks to display burned on surface
    public const float MIN_IGNITE_TIME = 2.5f;
    public const float MAX_IGNITE_TIME = 45.5f;
    public const float MAX_BURN_TIME = 4.5f;
    /// <summary>
    /// Length of RECOVER. Together with RECOVER_GROUND_TIME it sets the fraction of recovery over
    /// which the ground fades back: 30 / 3600 ≈ 0.0083.
    /// </summary>
    public const float MAX_RECOVER_TIME = 3600f;

    //Grace time, before terrainblock is burned (without fire)
    public static float MAX_TREE_DECAY_TIME = 10f;
    /// <summary>
    /// Both decay times are static, and Init overwrites them with 3510 and 3520, so the values
    /// written here only hold until Init runs.
    /// </summary>
    public static float MAX_PLANT_DECAY_TIME = 10f;

    /// <summary>
    /// The part of the ignite phase, counted from its start, over which RecaluclateFireBlock ramps
    /// the ground burn factor from 0 to 1. It also sets the starting CurrentIgniteFactor for
    /// INSTANT_IGNITE.
    /// </summary>
    public const float IGNITE_GROUND_TIME = 1.5f;
    /// <summary>
    /// The final stretch of recovery in which the ground burn factor falls from 1 to 0; for the
    /// rest of RECOVER it stays at 1.
    /// </summary>
    public const float RECOVER_GROUND_TIME = 30f;

    /// <summary>
    /// Read by GetFireBlockCleanCoolDown, which counts this as 150000 ms from the block's last
    /// event.
    /// </summary>
    public const float FIRE_CLEAN_COOLDOWN = 150f;

    /// <summary>
    /// Rolled separately for each of the four diagonal neighbours when a block finishes igniting. 1
    /// - 0.915^4 ≈ 0.30, so about 30% of finished ignitions try at least one diagonal spawn.
    /// </summary>
    public const float FIRE_DIAGNONAL_SPAWN_PROBABILITY = 0.085f;

    /// <summary>
    /// One spawn in twenty (5%) gets FIRE_ADD_POWER_PROBABILITY_VALUE added to its power.
    /// </summary>
    public const float FIRE_ADD_POWER_PROBABILITY = 0.05f;
    public const float FIRE_ADD_POWER_PROBABILITY_VALUE = 1.05f;

    /// <summary>
    /// Lower clamp on a tree's or plant's expire timer value when its burn value is added to spawn
    /// power, so even a nearly expired tree adds at least 35% of its burn value.
    /// </summary>
    public const float FIRE_ADD_POWER_TERRAINTREE_MIN_FAC = 0.35f;
    public const float FIRE_ADD_POWER_TERRAINPLANT_MIN_FAC = 0.35f;

    /// <summary>
    /// Multiplies spawn power while it rains, but only for blocks whose upward raycast hits nothing
    /// on the combat layer mask; covered blocks keep full power.
    /// </summary>
    public const float FIRE_SPAWN_RAIN_MODIFIER = 0.45f;

    //Damage creatures
    public const float DAMAGE_CREATURE_FIRE = 4.5f;
    public const float DAMAGE_CREATURE_IGNITE = 10.5f;
    public const float DAMAGE_CREATURE_BURNTIME = 6.5f;

    /// <summary>
    /// Used instead of the three values above when the creature IsImmobilized: fire and ignite
    /// damage drop to 0.5, while the burn time stays at 6.5.
    /// </summary>
    public const float DAMAGE_CREATURE_FIRE_IMMOBILIZED = 0.5f;
    public const float DAMAGE_CREATURE_IGNITE_IMMOBILIZED = 0.5f;
    public const float DAMAGE_CREATURE_BURNTIME_IMMOBILIZED = 6.5f;

    //Damage itemcontainer
    public const float DAMAGE_ITEMCONTAINER_FIRE = 7.5f;
    /// <summary>
    /// Ignite damage for item containers. TryDamageTerrainTreeFromFire and
    /// TryDamageTerrainPlantFromFire pass this same value as their ignite damage.
    /// </summary>
    public const float DAMAGE_ITEMCONTAINER_IGNITE = 25f;

    /// <summary>
    /// Sets how often UpdateFireBlocks runs. The frame deltas summed between firings are passed to
    /// it as a single step.
    /// </summary>
    public static NTTimerCoolDown NTTimerUpdate = new NTTimerCoolDown(50);
    /// <summary>
    /// Sets how often the server runs its damage checks, so fire damage lands in discrete hits
    /// rather than every frame.
    /// </summary>
    public static NTTimerCoolDown NTTimerCheckDamage = new NTTimerCoolDown(1750);

    //near check update
    public const int MAX_NERNESS_CHECKS_PER = 15;
    /// <summary>
    /// CheckFireBlockNearness handles at most 15 fire blocks each time STTimerCheckNearness fires,
    /// and each of them searches a radius of 5 blocks.
    /// </summary>
    public const int MAX_NERNESS_RANGE = 5;
    public static SyncTimerCoolDown STTimerCheckNearness = new SyncTimerCoolDown(0.25f);

    //npcs/animals extinguish fire
    public const float NPC_FIREBLOCK_CLEANTIME = 5.5f;
    /// <summary>
    /// Bounds for GetFireExtinguishTime, which clamps a third of the block's ignite time into the
    /// range 5 to 18.
    /// </summary>
    public const float NPC_FIREBLOCK_EXTINGUISHTIME_MIN = 5f;
    public const float NPC_FIREBLOCK_EXTINGUISHTIME_MAX = 18f;



    /// <summary>
    /// Prefab instantiated for every pooled FireParticle. CreateAndLinkNewFireParticle reads it
    /// through MainManager.FireManager, so that reference must be set before any particle is
    /// created.
    /// </summary>
    [SerializeField]
    private GameObject PrefabFireParticles;

    //main data container
    public static Dictionary<TerrainBlock, FireBlock> FireBlocks = new Dictionary<TerrainBlock, FireBlock>();


    //fire particle container and lists
    private static List<FireParticle> FireParticlesActive = new List<FireParticle>();
    /// <summary>
    /// The pool methods move each particle between these lists so that it sits in one of them:
    /// Active while it burns on a block, ChillOut while its smoke fades under NTimerDespawn, and
    /// InActive while it is free for reuse.
    /// </summary>
    private static List<FireParticle> FireParticlesChillOut = new List<FireParticle>(); //cleans smoke
    private static List<FireParticle> FireParticlesInActive = new List<FireParticle>();

    /// <summary>
    /// Once the flame hits summed on a block pass this value, a small flame-thrower fire starts
    /// there. On the server, entries that get no hit for 240 s are dropped.
    /// </summary>
    public const float TERRAINBLOCK_FLAME_IGNITE_LIMIT = 20f;
    public const float TERRAINBLOCK_FLAME_DESPAWNTIME = 240f;
    /// <summary>
    /// Per-block sums of flame hits that have not yet started a fire, keyed by the block chosen by
    /// TryGetValidTerrainBlockFlame. They are saved and loaded along with the fire blocks.
    /// </summary>
    public static Dictionary<TerrainBlock, FireBlockTerrainBlockFlameInfo> FireBlockTerrainBlockFlameInfos = new Dictionary<TerrainBlock, FireBlockTerrainBlockFlameInfo>();

    //everything else, temp objects etc.......
    private static float delta = 0f;

    /// <summary>
    /// Scratch collections shared by the update, spawn and network paths. Each user clears one
    /// before filling it. They are static, so a method that clears one (NTDestroyFireBlock clears
    /// this list) must not run while another method is still collecting into it.
    /// </summary>
    private static List<TerrainBlock> fireBlocksEnvironmentUpdate = new List<TerrainBlock>();
    /// <summary>
    /// Pending spawns keyed by target block. The key checks in TryAddFireBlockSpawnInfo and in the
    /// air-block validators make the first claim on a block win within one pass.
    /// </summary>
    private static Dictionary<TerrainBlock, FireBlockSpawnInfo> fireBlockSpawnInfos = new Dictionary<TerrainBlock, FireBlockSpawnInfo>();
    /// <summary>
    /// Pending state changes keyed by block. Dictionary.Add throws on a duplicate key, so a block
    /// can be queued only once per pass.
    /// </summary>
    private static Dictionary<TerrainBlock, FireBlockUpdateInfo> fireBlockUpdateInfos = new Dictionary<TerrainBlock, FireBlockUpdateInfo>();
    private static List<FireBlock> fireBlocksToDestroy = new List<FireBlock>();

    private static List<FireBlock> fireBlocksNearnessCheck = new List<FireBlock>();
    /// <summary>
    /// Round-robin queue for CheckFireBlockNearness. New and loaded blocks go in at the front, so
    /// they are checked on the next pass; checked blocks move to the back; blocks in DESTROY are
    /// dropped when they reach the front.
    /// </summary>
    public static LinkedList<FireBlock> FireBlocksNearness = new LinkedList<FireBlock>();

    /// <summary>
    /// Damage batches that CheckFireBlockDamageServer builds per target kind and then hands to the
    /// Status and Combat managers in one call each.
    /// </summary>
    private static List<CombatManager.CombatExplosionEffectInfo> combatExplosionEffectInfosTerrainTrees = new List<CombatManager.CombatExplosionEffectInfo>();
    private static List<CombatManager.CombatExplosionEffectInfo> combatExplosionEffectInfosTerrainPlants = new List<CombatManager.CombatExplosionEffectInfo>();
    private static List<CombatManager.CombatExplosionEffectInfo> combatExplosionEffectInfosBuildComponents = new List<CombatManager.CombatExplosionEffectInfo>();
    private static List<ItemContainer> itemContainersDamaged = new List<ItemContainer>();
    /// <summary>
    /// Build component status controllers already hit in the current damage check, so a component
    /// reached from several burning blocks is damaged only once per check.
    /// </summary>
    private static List<StatusController> statusControllerHit = new List<StatusController>();
    private static List<CombatManager.CombatExplosionEffectInfo> combatExplosionEffectInfosCreatures = new List<CombatManager.CombatExplosionEffectInfo>();
    private static List<ItemContainer> itemContainersDestroyed = new List<ItemContainer>();
    private static List<ItemContainer> itemContainersExploded = new List<ItemContainer>();

    /// <summary>
    /// The start block plus up to six of its border neighbours, used by AddFireFlameThrowerServer.
    /// </summary>
    private static List<TerrainBlock> terrainBlocksFlameThrower = new List<TerrainBlock>();
    /// <summary>
    /// A HashSet, so cells from overlapping scans are collected once and the neighbour membership
    /// tests in AddFireExplosionServer are quick.
    /// </summary>
    private static HashSet<TerrainBlock> terrainBlocksExplosion = new HashSet<TerrainBlock>();

    private static List<FireBlockTerrainBlockFlameInfo> fireBlockTerrainBlockFlameInfosDestroy = new List<FireBlockTerrainBlockFlameInfo>();

    //check fire npc jobs
    private static int FIRE_DETECT_PATH_RANGE_NPC = 4;
    /// <summary>
    /// Number of path points ahead that an idle NPC (4) or animal (3) scans for fire; the combat
    /// variants below both use 3.
    /// </summary>
    private static int FIRE_DETECT_PATH_RANGE_ANIMAL = 3;
    /// <summary>
    /// Radius around a fire within which other burning blocks push the flee direction in
    /// TryCreateFireFleeDirection.
    /// </summary>
    private static int FIRE_FLEE_RANGE = 2;

    private static int FIRE_DETECT_PATH_RANGE_NPC_COMBAT = 3;
    private static int FIRE_DETECT_PATH_RANGE_ANIMAL_COMBAT = 3;

    /// <summary>
    /// Radius used by the second and third search passes in
    /// SearchFireBlockExtinguishNearTerrainBlock.
    /// </summary>
    private static int EXTINGISH_SEARCH_RADIUS = 4;

    /// <summary>
    /// Scratch list of standing spots around a fire. It is cleared before each search and again
    /// before returning.
    /// </summary>
    private static List<TF.TerrainBlockMoveInfo> terrainBlockMoveInfosSearch = new List<TF.TerrainBlockMoveInfo>();

    /// <summary>
    /// Runs on the scene instance. It raises both decay times far above their field defaults and
    /// fills the particle pool with 500 inactive particles, so early fires do not have to
    /// instantiate new ones.
    /// </summary>
    public void Init()
    {
        MAX_TREE_DECAY_TIME = 3510f;
        MAX_PLANT_DECAY_TIME = 3520f;

        for (int i = 0; i < 500; i++)
        {
            CreateAndLinkNewFireParticle();
        }
    }

    /// <summary>
    /// First load stage. It restores the ID counter, so new blocks keep counting past the saved
    /// ones, then recreates every FireBlock and flame sum and restores the terrain block flags.
    /// Particles, environment registration and chunk updates are left to LoadAfter, which iterates
    /// the FireBlocks filled here.
    /// </summary>
    public static IEnumerator LoadBefore(SaveFireManager save)
    {
        FIRE_BLOCK_ID = save.FIRE_BLOCK_ID;

        foreach (SaveFireBlock saveFireBlock in save.SaveFireBlocks)
        {
            FireBlock fb = new FireBlock();
            fb.Load(saveFireBlock);
            // Dictionary.Add throws if two saved blocks share a terrain block, so the save must
            // hold one entry per block.
            FireBlocks.Add(fb.TerrainBlock, fb);
            FireBlocksNearness.AddFirst(fb);

            // IsFireBlock is set for every loaded block, while IsOnFire follows fb.IsOnFire(),
            // matching the flags NTFireBlocksUpdate sets for each state.
            fb.TerrainBlock.IsFireBlock = true;
            if (fb.IsOnFire())
            {
                fb.TerrainBlock.IsOnFire = true;
            }
        }

        foreach (SaveFireBlockTerrainBlockFlameInfo saveFireBlockFlameInfo in save.SaveFireBlockTerrainBlockFlameInfos)
        {
            FireBlockTerrainBlockFlameInfo fbfi = new FireBlockTerrainBlockFlameInfo();
            fbfi.Load(saveFireBlockFlameInfo);
            FireBlockTerrainBlockFlameInfos.Add(fbfi.TerrainBlock, fbfi);
        }

        yield return null;
    }

    /// <summary>
    /// Second load stage. For each loaded block it marks the item container as burning, registers
    /// the block with EnvironmentManager, recomputes its ground burn factor and restarts its
    /// particles, then queues all blocks for a single chunk update. The yields let the loading
    /// screen show its text before the loop runs.
    /// </summary>
    public static IEnumerator LoadAfter()
    {
        MainManager.UIManager.UILoadingScreenPanelScript.UpdateTextt("Init FireBlocks...", 0.98f);
        yield return null;

        fireBlocksEnvironmentUpdate.Clear();

        foreach (var entry in FireBlocks)
        {
            FireBlock fb = entry.Value;

            //handle itemcontainers burned on controller and managers
            TryBurnItemContainerAtTerrainBlock(fb.TerrainBlock, 1f);

            EnvironmentManager.AddFireBlock(fb);
            RecaluclateFireBlock(fb); //recalculate and check for environment updates

            if (fb.BlockType == FireBlock.TYPE.DEFAULT)
            {
                if (fb.State == FireBlock.STATE.IGNITE || fb.State == FireBlock.STATE.FIRE)
                {
                    // The 3 s offset prewarms the particle system, so a loaded fire appears
                    // already burning instead of starting from its first frame.
                    TrySpawnFireParticlesOnFireBlock(fb, 3f);
                }
            }

            // A saved ignite time below MIN_IGNITE_TIME is raised to 2.5 and the factor set to
            // 0.5. For example, a block saved with ignite time 1 restarts halfway through a 2.5 s
            // ignite, about 1.25 s before it can turn to FIRE. This runs after
            // RecaluclateFireBlock, so the ground factor reflects the saved values until the next
            // update.
            if (fb.CurrentIgniteTime < MIN_IGNITE_TIME)
            {
                fb.CurrentIgniteTime = MIN_IGNITE_TIME;
                fb.CurrentIgniteFactor = 0.5f;
            }


            fireBlocksEnvironmentUpdate.Add(fb.TerrainBlock);
        }

        EnvironmentManager.TryAddUpdateChunksFromUpdatedFireBlocks(fireBlocksEnvironmentUpdate);
        fireBlocksEnvironmentUpdate.Clear();
        yield return null;
    }

    /// <summary>
    /// Saves the ID counter, every FireBlock and every flame sum. Particles and scratch state are
    /// not saved; LoadAfter rebuilds the particles.
    /// </summary>
    public static SaveFireManager Save()
    {
        SaveFireManager save = new SaveFireManager();
        save.FIRE_BLOCK_ID = FIRE_BLOCK_ID;

        foreach (var k in FireBlocks)
        {
            save.SaveFireBlocks.Add(k.Value.Save());
        }

        foreach (var k in FireBlockTerrainBlockFlameInfos)
        {
            save.SaveFireBlockTerrainBlockFlameInfos.Add(k.Value.Save());
        }


        return save;
    }

    // also extern use
    public static void ReInitStartNewGame()
    {
        // Resets only the ID counter. Unlike DestroyAll, it leaves existing fire blocks, particles
        // and flame sums in place.
        FIRE_BLOCK_ID = 1024;
    }

    /// <summary>
    /// Clears all fire state and sets the ID counter back to its starting value. Particles are
    /// returned to the pool and fully deactivated rather than destroyed.
    /// </summary>
    public static void DestroyAll()
    {
        FIRE_BLOCK_ID = 1024;
        FireBlocks.Clear();
        DeactivateAllFireParticles();
        FireBlockTerrainBlockFlameInfos.Clear();
        FireBlocksNearness.Clear();
    }

    /// <summary>
    /// Applies the speed to every pooled particle, including inactive ones, so a particle taken
    /// from the pool later already runs at the current speed.
    /// </summary>
    public static void SetAllSpeeds(float speed)
    {
        foreach (FireParticle item in FireParticlesActive)
        {
            item.SetSpeed(speed);
        }
        foreach (FireParticle item in FireParticlesChillOut)
        {
            item.SetSpeed(speed);
        }
        foreach (FireParticle item in FireParticlesInActive)
        {
            item.SetSpeed(speed);
        }
    }

    /// <summary>
    /// Server and client run the same update. The server-only steps inside check
    /// NTSettings.IsServer themselves.
    /// </summary>
    public static void UpdateFireManagerServer()
    {
        UpdateFireManagerBoth();
    }

    public static void UpdateFireManagerClient()
    {
        UpdateFireManagerBoth();
    }

    /// <summary>
    /// Per-frame driver. Chill-out particles age every frame. Fire blocks advance only when the
    /// update timer fires, using the delta summed since the last firing, so a factor falls by the
    /// same total whatever the frame rate; for example, three frames of 0.02 become one step of
    /// 0.06. Damage and nearness checks run on their own timers, and flame sum expiry runs every
    /// frame.
    /// </summary>
    private static void UpdateFireManagerBoth()
    {
        UpdateChillOutFireParticles();

        delta += NTTimeManager.DELTA;
        NTTimerUpdate.Update();
        if (NTTimerUpdate.CheckWithReset()) //update fireblocks on state all every 50ms
        {
            UpdateFireBlocks(delta);
            // Reset only after the step, so time from frames in which the timer did not fire is
            // not lost.
            delta = 0;
        }

        NTTimerCheckDamage.Update();
        if (NTTimerCheckDamage.CheckWithReset()) //more damage checks for fireblock areas / maybe more intense
        {
            CheckFireBlockDamageServer();
        }

        STTimerCheckNearness.UpdateAsync();
        if (STTimerCheckNearness.CheckWithReset()) //update and check for nearness (one by one of all fireblock nearnessCheck)
        {
            CheckFireBlockNearness();
        }

        UpdateFireBlockTerrainBlockFlameInfos(); //for terrainblock burned effect
    }

    /// <summary>
    /// Moves chill-out particles to the inactive list once their despawn timer has run out.
    /// RemoveAt(i--) keeps the index on the element that slid into slot i.
    /// </summary>
    private static void UpdateChillOutFireParticles()
    {
        for (int i = 0; i < FireParticlesChillOut.Count; i++)
        {
            FireParticlesChillOut[i].NTimerDespawn.Update();
            if (FireParticlesChillOut[i].NTimerDespawn.Check())
            {
                FireParticlesChillOut[i].DeActivate();
                FireParticlesInActive.Add(FireParticlesChillOut[i]);
                FireParticlesChillOut.RemoveAt(i--);
            }
        }
    }

    /// <summary>
    /// Advances every fire block by the summed delta and, on the server, collects state changes and
    /// spawns. Changes are only queued while FireBlocks is being enumerated, because
    /// NTFireBlocksUpdate adds and removes entries. After the loop they are applied in a fixed
    /// order: chunk updates for ground changes, then spawn infos turned into IGNITE updates, then
    /// one update packet applied locally and sent.
    /// </summary>
    private static void UpdateFireBlocks(float delta)
    {
        fireBlocksEnvironmentUpdate.Clear();
        fireBlockSpawnInfos.Clear();
        fireBlockUpdateInfos.Clear();

        //local check and update, update all fireblocks (most update gfx and controllers)
        foreach (var entry in FireBlocks)
        {
            FireBlock fb = entry.Value;
            // IGNITE: the factor counts down from 1 and the ground burn follows it. Going below 0
            // only queues the change to FIRE on the server; clients keep counting until the
            // server's packet arrives.
            if (fb.State == FireBlock.STATE.IGNITE)
            {
                UpdateFireBlockOnStateIgnite(fb, delta);
                RecaluclateFireBlock(fb);

                if (CheckFireBlockOnStateIgnite(fb))
                {
                    // While an NPC holding the block's progress lock is extinguishing it, the
                    // block stays in IGNITE with a negative factor and this check repeats every
                    // step. It neither turns to FIRE nor spreads until the lock ends.
                    if (!IsFireBlockInActiveExtinguish(fb)) //dont respawn if extinguish!
                    {
                        if (NTSettings.IsServer())
                        {
                            AddFireBlockUpdateOnStateIgniteServer(fb);

                            // Only blocks whose ignite time is over 5 spread. Short ignitions,
                            // such as the 3.5 s interior of an explosion or the 2.5 s minimum,
                            // burn out in place.
                            if (fb.CurrentIgniteTime > 5f)
                            {
                                TryCreateFireBlockSpawnInfosServer(fb.TerrainBlock, fb.InstanceID, fb.CurrrentPower, fb.CurrentIgniteTime, fb.BlockType);
                            }
                        }
                    }
                }
                // Only blocks whose ground burn factor changed in this step are sent for chunk
                // updates.
                if (fb.IsGroundBurnFactorUpdated)
                {
                    fireBlocksEnvironmentUpdate.Add(fb.TerrainBlock);
                }

            }
            else if (fb.State == FireBlock.STATE.FIRE)
            {
                // FIRE needs no ground recomputation, because RecaluclateFireBlock gives 1 for
                // every FIRE step.
                UpdateFireBlockOnStateFire(fb, delta);
                if (CheckFireBlockOnStateFire(fb))
                {
                    if (NTSettings.IsServer())
                    {
                        AddFireBlockUpdateOnStateFireServer(fb);
                    }
                }
            }
            else if (fb.State == FireBlock.STATE.RECOVER)
            {
                UpdateFireBlockStateRecover(fb, delta);
                RecaluclateFireBlock(fb);

                // On the server, a finished recovery queues DESTROY and skips the chunk update
                // here, because NTFireBlocksUpdate adds the block to the update list when it
                // applies DESTROY. Clients, and servers before recovery ends, send changed ground
                // factors as usual.
                if (CheckFireBlockOnStateRecover(fb) && NTSettings.IsServer())
                {
                    AddFireBlockUpdateOnStateRecoverServer(fb);
                }
                else
                {
                    if (fb.IsGroundBurnFactorUpdated)
                    {
                        fireBlocksEnvironmentUpdate.Add(fb.TerrainBlock);
                    }
                }
            }
        }

        EnvironmentManager.TryAddUpdateChunksFromUpdatedFireBlocks(fireBlocksEnvironmentUpdate);
        fireBlocksEnvironmentUpdate.Clear();
        // Spawns are converted after the loop, so new blocks are not added to FireBlocks during
        // enumeration and do not advance in the step that created them.
        TrySpawnFireBlocksFromFireBlockSpawnInfosServer();
        TryExecuteFireBlockUpdateInfosServer();

        //Update all terrainBlocks in regards to fire blocks
        EnvironmentManager.TryAddUpdateChunksFromUpdatedFireBlocks(fireBlocksEnvironmentUpdate);
    }

    /// <summary>
    /// The ignite factor falls by 1/IgniteTime per unit of delta, so a full ignite lasts
    /// IgniteTime. For example, with IgniteTime 15 it falls about 0.0033 per 0.05 step and reaches
    /// 0 after 15 s, or after 13.5 s when INSTANT_IGNITE started it at 0.9.
    /// </summary>
    private static void UpdateFireBlockOnStateIgnite(FireBlock fb, float delta)
    {
        fb.CurrentIgniteFactor -= (1.0f / fb.CurrentIgniteTime) * delta;
    }

    /// <summary>
    /// Strictly below 0, so a factor of exactly 0 waits one more step.
    /// </summary>
    private static bool CheckFireBlockOnStateIgnite(FireBlock fb)
    {
        return (fb.CurrentIgniteFactor < 0);
    }

    private static void AddFireBlockUpdateOnStateIgniteServer(FireBlock fb)
    {
        FireBlockUpdateInfo ui = new FireBlockUpdateInfo();
        ui.TerrainBlock = fb.TerrainBlock;
        ui.InstanceID = fb.InstanceID;
        ui.BlockType = fb.BlockType;
        ui.Power = fb.CurrrentPower;
        ui.IgniteTime = fb.CurrentIgniteTime;
        ui.State = FireBlock.STATE.FIRE;
        fireBlockUpdateInfos.Add(fb.TerrainBlock, ui);
    }

    private static void UpdateFireBlockOnStateFire(FireBlock fb, float delta)
    {
        // The fire phase always lasts MAX_BURN_TIME seconds whatever the power.
        fb.CurrentFireFactor -= (1 / MAX_BURN_TIME) * delta;
    }

    private static bool CheckFireBlockOnStateFire(FireBlock fb)
    {
        return (fb.CurrentFireFactor < 0);
    }

    /// <summary>
    /// Queues FIRE→RECOVER. The three AddFireBlockUpdate methods differ only in the target state
    /// they write.
    /// </summary>
    private static void AddFireBlockUpdateOnStateFireServer(FireBlock fb)
    {
        FireBlockUpdateInfo ui = new FireBlockUpdateInfo();
        ui.TerrainBlock = fb.TerrainBlock;
        ui.InstanceID = fb.InstanceID;
        ui.BlockType = fb.BlockType;
        ui.Power = fb.CurrrentPower;
        ui.IgniteTime = fb.CurrentIgniteTime;
        ui.State = FireBlock.STATE.RECOVER;
        fireBlockUpdateInfos.Add(fb.TerrainBlock, ui);
    }

    private static void UpdateFireBlockStateRecover(FireBlock fb, float delta)
    {
        // Recovery lasts MAX_RECOVER_TIME seconds; RecaluclateFireBlock uses it for the ground fade.
        fb.CurrentRecoverFactor -= (1 / MAX_RECOVER_TIME) * delta;
    }

    private static bool CheckFireBlockOnStateRecover(FireBlock fb)
    {
        return (fb.CurrentRecoverFactor < 0);
    }

    private static void AddFireBlockUpdateOnStateRecoverServer(FireBlock fb)
    {
        FireBlockUpdateInfo ui = new FireBlockUpdateInfo();
        ui.TerrainBlock = fb.TerrainBlock;
        ui.InstanceID = fb.InstanceID;
        ui.BlockType = fb.BlockType;
        ui.Power = fb.CurrrentPower;
        ui.IgniteTime = fb.CurrentIgniteTime;
        ui.State = FireBlock.STATE.DESTROY;
        fireBlockUpdateInfos.Add(fb.TerrainBlock, ui);
    }

    /// <summary>
    /// Recalculate and flags if groundburnfactor is updated (for updates of terrainblock meshes/colliders)
    /// </summary>
    private static void RecaluclateFireBlock(FireBlock fb)
    {
        // t is the value written to CurrentGroundBurnFactor. It rises from 0 to 1 over the first
        // IGNITE_GROUND_TIME of the ignite, stays at 1 through FIRE and most of RECOVER, and falls
        // toward 0 over the last RECOVER_GROUND_TIME.
        float t = 0;
        if (fb.State == FireBlock.STATE.IGNITE)
        {
            // min is the ignite factor reached after IGNITE_GROUND_TIME. For IgniteTime 15, min is
            // 0.9: a factor of 0.95 gives t = 1 - 0.05/0.1 = 0.5, and any factor at or below 0.9
            // gives 1. Ignite times are kept at or above MIN_IGNITE_TIME, so min stays at least
            // 0.4.
            float min = (1f - (IGNITE_GROUND_TIME / fb.CurrentIgniteTime));

            if (fb.CurrentIgniteFactor > min)
            {
                t = 1f - ((fb.CurrentIgniteFactor - min) / (1f - min));
            }
            else
            {
                t = 1f;
            }
        }
        else if (fb.State == FireBlock.STATE.FIRE)
        {
            t = 1f; //no burn (on FireBlocks)
        }
        else if (fb.State == FireBlock.STATE.RECOVER)
        {
            // min is the recover factor left for the last 30 s: 30/3600 ≈ 0.00833. For example, a
            // factor of 0.004 gives t ≈ 0.48.
            float min = RECOVER_GROUND_TIME / MAX_RECOVER_TIME;
            if (fb.CurrentRecoverFactor > min)
            {
                t = 1f;
            }
            else
            {
                t = fb.CurrentRecoverFactor / min; //value between 0-1
            }
        }
        else if (fb.State == FireBlock.STATE.DESTROY)
        {
            t = 0;
        }

        // The flag is true only when t differs from the previous value, so steady phases cause no
        // chunk updates.
        float g = fb.CurrentGroundBurnFactor;
        fb.CurrentGroundBurnFactor = t; //burn/fire value for terrainblock mesh
        fb.IsGroundBurnFactorUpdated = (g != fb.CurrentGroundBurnFactor); //use it to update terrainblock stuff
    }

    /// <summary>
    /// Turns all queued updates into one timestamped packet. It applies the packet on the server
    /// through the same NTFireBlocksUpdate path that clients use, then sends it, so both sides run
    /// the same state logic. Block type, state and state type are cast to byte, so those enums must
    /// fit in a byte.
    /// </summary>
    private static void TryExecuteFireBlockUpdateInfosServer()
    {
        if (!NTSettings.IsServer())
        {
            return;
        }

        if (fireBlockUpdateInfos.Count == 0)
        {
            return;
        }

        NTS_FireBlocksUpdate nts = new NTS_FireBlocksUpdate();
        nts.TimeStamp = NTTimeManager.NTTimeGame;
        nts.NTS_FireBlockUpdate = new NTS_FireBlockUpdate[fireBlockUpdateInfos.Count];

        int i = 0;
        foreach (var entry in fireBlockUpdateInfos)
        {
            FireBlockUpdateInfo fbui = entry.Value;

            NTS_FireBlockUpdate fbu = new NTS_FireBlockUpdate();
            fbu.TerrainBlockID = NTIdentityManager.GetTerrainBlockNTID(fbui.TerrainBlock);
            fbu.InstanceID = fbui.InstanceID;
            fbu.BlockType = (byte)fbui.BlockType;
            fbu.IgniteTime = fbui.IgniteTime;
            fbu.Power = fbui.Power;
            fbu.State = (byte)fbui.State;
            fbu.StateType = (byte)fbui.StateType;
            nts.NTS_FireBlockUpdate[i] = fbu;
            i++;
        }

        NTFireBlocksUpdate(nts);
        NetworkTerrainVegetationManager.SendFireBlocksUpdateServer(nts);
    }

    public static void NTFireBlocksUpdateClient(NTS_FireBlocksUpdate nts)
    {
        NTFireBlocksUpdate(nts);
    }

    /// <summary>
    /// Applies a batch of authoritative state changes on the server and on clients. A block that
    /// has no fire block yet is created on first mention, so any state can arrive for a new block.
    /// IGNITE resets all factors to 1 and sets every parameter; FIRE and RECOVER only switch state
    /// and flags; DESTROY blocks are gathered and removed after the loop, once their chunk update
    /// is queued.
    /// </summary>
    private static void NTFireBlocksUpdate(NTS_FireBlocksUpdate nts)
    {
        Log.Writeln("NTS_FIREBLOCKUPDATE!");
        fireBlocksEnvironmentUpdate.Clear();
        fireBlocksToDestroy.Clear();

        foreach (var item in nts.NTS_FireBlockUpdate)
        {
            TerrainBlock terrainBlock = NTIdentityManager.GetObjectAs<TerrainBlock>(item.TerrainBlockID);
            FireBlock.STATE newState = (FireBlock.STATE)item.State;
            FireBlock.STATE_TYPE newStateType = (FireBlock.STATE_TYPE)item.StateType;


            FireBlock fb = CreateFireBlockOrTakeExisting(terrainBlock);
            if (newState == FireBlock.STATE.IGNITE)
            {
                fb.CurrentFireFactor = 1f;
                fb.CurrentRecoverFactor = 1f;
                fb.CurrentIgniteFactor = 1f;

                // Clamped to at least MIN_IGNITE_TIME, so an info with ignite time 0 or 1 starts
                // at 2.5. This keeps 1/IgniteTime finite in UpdateFireBlockOnStateIgnite.
                fb.CurrentIgniteTime = Mathf.Clamp(item.IgniteTime, FireManager.MIN_IGNITE_TIME, float.MaxValue);
                fb.CurrrentPower = item.Power;
                fb.InstanceID = item.InstanceID;
                fb.State = FireBlock.STATE.IGNITE;
                fb.BlockType = (FireBlock.TYPE)item.BlockType;
                // IGNITE takes the packet timestamp, while FIRE and RECOVER take the local game
                // time. GetFireBlockCleanCoolDown counts from whichever was set last.
                fb.TimeStampLastEvent = nts.TimeStamp;
                fb.TerrainBlock.IsOnFire = true;
                fb.TerrainBlock.IsFireBlock = true;

                if (fb.BlockType == FireBlock.TYPE.DEFAULT)
                {
                    TrySpawnFireParticlesOnFireBlock(fb);
                }

                // INSTANT_IGNITE skips the ground ramp: the factor starts at the min used by
                // RecaluclateFireBlock, so t is 1 at once. For example, IgniteTime 15 starts the
                // factor at 0.9, leaving 13.5 s of ignite.
                if (newStateType == FireBlock.STATE_TYPE.INSTANT_IGNITE)
                {
                    fb.CurrentIgniteFactor = 1f - (FireManager.IGNITE_GROUND_TIME / fb.CurrentIgniteTime);
                }


                RecaluclateFireBlock(fb);

                if (fb.IsGroundBurnFactorUpdated)
                {
                    fireBlocksEnvironmentUpdate.Add(fb.TerrainBlock);
                }

                // Marks any item container on the block as burning; DESTROY resets it with 0.
                TryBurnItemContainerAtTerrainBlock(fb.TerrainBlock, 1f);
                EnvironmentManager.AddFireBlock(fb);
            }

            // FIRE keeps CurrentFireFactor as IGNITE set it, and UpdateFireBlockOnStateFire counts
            // it down from there.
            if (newState == FireBlock.STATE.FIRE)
            {
                fb.CurrentIgniteFactor = 0;
                fb.State = FireBlock.STATE.FIRE;
                fb.TimeStampLastEvent = NTTimeManager.NTTimeGame;
                fb.TerrainBlock.IsOnFire = true;
                fb.TerrainBlock.IsFireBlock = true;
            }

            // RECOVER hands the particle to the chill-out list so its smoke fades, clears
            // IsOnFire, and keeps IsFireBlock and the FireBlocks entry.
            if (newState == FireBlock.STATE.RECOVER)
            {
                TryRemoveFireParticlesOnFireBlock(fb);
                fb.CurrentFireFactor = 0;
                fb.State = FireBlock.STATE.RECOVER;
                fb.TimeStampLastEvent = NTTimeManager.NTTimeGame;
                // Set to 0 here so that the next RecaluclateFireBlock, which gives 1 while the
                // recover factor is above 0.0083, registers a change and triggers a chunk update.
                fb.CurrentGroundBurnFactor = 0;
                fb.TerrainBlock.IsOnFire = false;
                fb.TerrainBlock.IsFireBlock = true;
            }

            // DESTROY resets the flags and the item container and unregisters the block from
            // EnvironmentManager right away; DestroyFireBlock runs after the loop.
            if (newState == FireBlock.STATE.DESTROY)
            {
                fb.State = FireBlock.STATE.DESTROY;
                fireBlocksToDestroy.Add(fb);
                fireBlocksEnvironmentUpdate.Add(fb.TerrainBlock);
                fb.TerrainBlock.IsOnFire = false;
                fb.TerrainBlock.IsFireBlock = false;


                TryBurnItemContainerAtTerrainBlock(fb.TerrainBlock, 0f); //reset burning state of itemcontainer
                EnvironmentManager.RemoveFireBlock(fb);
            }

        }

        EnvironmentManager.TryAddUpdateChunksFromUpdatedFireBlocks(fireBlocksEnvironmentUpdate);

        foreach (FireBlock fb in fireBlocksToDestroy)
        {
            DestroyFireBlock(fb);
        }
    }

    /// <summary>
    /// Turns every pending spawn into an IGNITE update that carries its power, ignite time,
    /// instance ID, type and state type. This must run before TryExecuteFireBlockUpdateInfosServer,
    /// which only sends what is in fireBlockUpdateInfos.
    /// </summary>
    private static void TrySpawnFireBlocksFromFireBlockSpawnInfosServer()
    {
        if (!NTSettings.IsServer())
        {
            return;
        }

        foreach (var entry in fireBlockSpawnInfos)
        {
            FireBlockSpawnInfo si = entry.Value;
            FireBlockUpdateInfo ui = new FireBlockUpdateInfo();
            ui.TerrainBlock = si.TerrainBlock;
            ui.State = FireBlock.STATE.IGNITE;
            ui.InstanceID = si.InstanceID;
            ui.IgniteTime = si.IgniteTime;
            ui.Power = si.Power;
            ui.BlockType = si.BlockType;
            ui.StateType = si.StateType;

            fireBlockUpdateInfos.Add(ui.TerrainBlock, ui);
        }
    }

    /// <summary>
    /// Decides where a block that has finished igniting spreads, adding spawn infos that later
    /// become IGNITE updates. Only DEFAULT blocks spread. Fire climbs past a burnable wall or
    /// window frame above the block; horizontal spread tries the four neighbours and, where a
    /// neighbour was not claimed, the block one level up in that direction. Each diagonal neighbour
    /// then gets an 8.5% chance.
    /// </summary>
    private static void TryCreateFireBlockSpawnInfosServer(TerrainBlock terrainBlock, int currentInstanceID, float currentPower, float currentIgniteTime, FireBlock.TYPE blockType)
    {
        if (blockType != FireBlock.TYPE.DEFAULT)
        {
            return; //no airblocks / not terrainplant block ect
        }

        //Step 0: Check high and low (upper block gets fire if the board/lowbuildcomponent is burned)
        BuildComponent b1 = MainManager.TerrainBlockInfoDataBase.GetEntryAsType<BuildComponent>(TF.TerrainBlockTopBlock(terrainBlock));
        // b1 is the build component on the block above. A non-burnable wall or window frame ends
        // all spread from this block; a burnable one lets fire reach the block three levels up.
        if (b1 is BuildComponentConstructionWall || b1 is BuildComponentWindowFrame)
        {
            if (b1.ItemBuildComponent.PSIFireBurnInfo.BurnValue == 0)
            {
                return; //non burnable -> no further spread vertically
            }

            TerrainBlock fbvert = TF.GetTerrainBlockAtIndex(terrainBlock.TerrainBlockIndex + new Vector3Int(0, 3, 0));
            FireBlock fb = GetFireBlockAtIndex(fbvert);
            // Targeted only when that block exists and has no fire block yet;
            // TryAddFireBlockSpawnInfo applies the power and validity checks.
            if (fbvert != null && fb == null)
            {
                TryAddFireBlockSpawnInfo(fbvert, currentInstanceID, currentPower, currentIgniteTime, FireBlock.STATE_TYPE.DEFAULT);
            }
        }

        BuildComponent b0 = MainManager.TerrainBlockInfoDataBase.GetEntryAsType<BuildComponent>(terrainBlock);
        // A floor with burn value 0 stops all spread from this block, including the diagonals.
        if (b0 is BuildComponentConstructionFloor && b0.ItemBuildComponent.PSIFireBurnInfo.BurnValue == 0)
        {
            return; //block, with no burn value returns - no spawnintopnearbyblocks
        }

        // For a fence or fence door above, spread stops only when its burn value is 0 and a roll
        // against its BlockFireSpreadProbability succeeds; otherwise spread continues.
        if ((b1 is BuildComponentFence || b1 is BuildComponentFenceDoor))
        {
            if (b1.ItemBuildComponent.PSIFireBurnInfo.BurnValue == 0 && TRandom.GetRandomCheck01(b1.ItemBuildComponent.PSIFireBurnInfo.BlockFireSpreadProbability))
            {
                return; //block, with no burn value returns - no spawnintopnearbyblocks
            }
        }

        //Step 1: Spread direct nearby
        bool existF = TryAddFireBlockSpawnInfoByCheck(TF.GetTerrainBlockAtIndex(terrainBlock.TerrainBlockIndex + new Vector3Int(0, 0, 1)), currentInstanceID, currentPower, currentIgniteTime);
        // Each exist flag is true only when a spawn info was added, not when the neighbour already
        // burns.
        bool existB = TryAddFireBlockSpawnInfoByCheck(TF.GetTerrainBlockAtIndex(terrainBlock.TerrainBlockIndex + new Vector3Int(0, 0, -1)), currentInstanceID, currentPower, currentIgniteTime);
        bool existR = TryAddFireBlockSpawnInfoByCheck(TF.GetTerrainBlockAtIndex(terrainBlock.TerrainBlockIndex + new Vector3Int(1, 0, 0)), currentInstanceID, currentPower, currentIgniteTime);
        bool existL = TryAddFireBlockSpawnInfoByCheck(TF.GetTerrainBlockAtIndex(terrainBlock.TerrainBlockIndex + new Vector3Int(-1, 0, 0)), currentInstanceID, currentPower, currentIgniteTime);

        //skip spread above if below has already a fireblock 
        if (!existF)
        {
            // When the level neighbour was not claimed (missing, already burning, too weak or
            // invalid), the block one level up in the same direction is tried instead.
            TryAddFireBlockSpawnInfoByCheck(TF.GetTerrainBlockAtIndex(terrainBlock.TerrainBlockIndex + new Vector3Int(0, 1, 1)), currentInstanceID, currentPower, currentIgniteTime);
        }
        if (!existB)
        {
            TryAddFireBlockSpawnInfoByCheck(TF.GetTerrainBlockAtIndex(terrainBlock.TerrainBlockIndex + new Vector3Int(0, 1, -1)), currentInstanceID, currentPower, currentIgniteTime);
        }
        if (!existR)
        {
            TryAddFireBlockSpawnInfoByCheck(TF.GetTerrainBlockAtIndex(terrainBlock.TerrainBlockIndex + new Vector3Int(1, 1, 0)), currentInstanceID, currentPower, currentIgniteTime);
        }
        if (!existL)
        {
            TryAddFireBlockSpawnInfoByCheck(TF.GetTerrainBlockAtIndex(terrainBlock.TerrainBlockIndex + new Vector3Int(-1, 1, 0)), currentInstanceID, currentPower, currentIgniteTime);
        }

        //Step 2: Spread diagnonal nearby
        TerrainBlock tlf = TF.TerrainBlockLeftFrontBlock(terrainBlock);
        TerrainBlock trf = TF.TerrainBlockRightFrontBlock(terrainBlock);
        TerrainBlock tlb = TF.TerrainBlockLeftBackBlock(terrainBlock);
        TerrainBlock trb = TF.TerrainBlockRightBackBlock(terrainBlock);

        // A diagonal candidate must exist and have no fire block. Each one rolls its own 8.5%
        // check, so the four rolls are independent.
        FireBlock fblf = GetFireBlockAtIndex(tlf);
        FireBlock fbrf = GetFireBlockAtIndex(trf);
        FireBlock fblb = GetFireBlockAtIndex(tlb);
        FireBlock fbrb = GetFireBlockAtIndex(trb);

        if (tlf != null && fblf == null && TRandom.GetRandomCheck01(FIRE_DIAGNONAL_SPAWN_PROBABILITY))
        {
            TryAddFireBlockSpawnInfo(tlf, currentInstanceID, currentPower, currentIgniteTime, FireBlock.STATE_TYPE.DEFAULT);
        }

        if (trf != null && fbrf == null && TRandom.GetRandomCheck01(FIRE_DIAGNONAL_SPAWN_PROBABILITY))
        {
            TryAddFireBlockSpawnInfo(trf, currentInstanceID, currentPower, currentIgniteTime, FireBlock.STATE_TYPE.DEFAULT);
        }

        if (tlb != null && fblb == null && TRandom.GetRandomCheck01(FIRE_DIAGNONAL_SPAWN_PROBABILITY))
        {
            TryAddFireBlockSpawnInfo(tlb, currentInstanceID, currentPower, currentIgniteTime, FireBlock.STATE_TYPE.DEFAULT);
        }

        if (trb != null && fbrb == null && TRandom.GetRandomCheck01(FIRE_DIAGNONAL_SPAWN_PROBABILITY))
        {
            TryAddFireBlockSpawnInfo(trb, currentInstanceID, currentPower, currentIgniteTime, FireBlock.STATE_TYPE.DEFAULT);
        }
    }

    /// <summary>
    /// Adds a spawn only for an existing block that has no fire block, and returns whether a spawn
    /// info was created.
    /// </summary>
    private static bool TryAddFireBlockSpawnInfoByCheck(TerrainBlock terrainBlock, int currentInstanceID, float currentPower, float currentIgniteTime)
    {
        FireBlock fb = GetFireBlockAtIndex(terrainBlock);
        if (terrainBlock != null && fb == null)
        {
            return TryAddFireBlockSpawnInfo(terrainBlock, currentInstanceID, currentPower, currentIgniteTime, FireBlock.STATE_TYPE.DEFAULT);
        }
        return false;
    }

    /// <summary>
    /// Computes the child's power and queues its spawn. Power falls by 1 plus 0.075 per generation
    /// and rises with the fuel on the target: tree and plant burn values scaled by their timers,
    /// the block's own burn value, an item container's item, a floor, and a 5% bonus. For example,
    /// parent power 2.0 at instance 0 onto a block with burn value 0.5 gives ID 1 and power 1.425;
    /// in open rain that becomes 0.641, below 1, so this block cannot spread further.
    /// </summary>
    private static bool TryAddFireBlockSpawnInfo(TerrainBlock terrainBlock, int currentInstanceID, float currentPower, float currentIgniteTime, FireBlock.STATE_TYPE stateType)
    {
        // Parents with power below 1 cannot spread. Each generation subtracts more than 1, so it
        // is fuel along the path that keeps a fire going.
        if (currentPower < 1.0f)
        {
            return false;
        }

        // The first source to claim a block within one pass wins; later claims are refused.
        if (fireBlockSpawnInfos.ContainsKey(terrainBlock))
        {
            return false;
        }

        if (!IsTerrainBlockValidForFireBlock(terrainBlock))
        {
            return false;
        }

        int newInstanceID = currentInstanceID + 1;
        float newPower = -1.0f + (newInstanceID * SPREAD_INSTANCE_MODIFIER);

        TerrainTree terrainTree = terrainBlock.TerrainChunk3Y.GetTerrainTreeAtTerrainBlock(terrainBlock);
        TerrainPlant terrainPlant = terrainBlock.TerrainChunk3Y.GetTerrainPlantAtTerrainBlock(terrainBlock);
        ItemContainer itemContainer = MainManager.ItemContainerManager.GetItemContainerAtTerrainBlock(terrainBlock);
        BuildComponent buildComponent = MainManager.TerrainBlockInfoDataBase.GetEntryAsType<BuildComponent>(terrainBlock);
        if (terrainTree != null && !terrainTree.IsBurned() && !terrainTree.TerrainTreeStatusController.IsBurning())
        {
            // GetValue01 is clamped to 0.35..1. For example, a tree with burn value 2 and timer
            // value 0.2 adds 0.35 × 2 = 0.7.
            float factor = Mathf.Clamp(terrainTree.NTTimerExpire.GetValue01(), FIRE_ADD_POWER_TERRAINTREE_MIN_FAC, 1f);
            float terrainTreeAdd = factor * terrainTree.ItemTerrainTree.PSIFireBurnInfo.BurnValue;
            newPower += terrainTreeAdd;
        }
        if (terrainPlant != null && !terrainPlant.IsBurned())
        {
            float factor = Mathf.Clamp(terrainPlant.NTTimerExpire.GetValue01(), FIRE_ADD_POWER_TERRAINPLANT_MIN_FAC, 1f);
            float terrainPlantAdd = factor * terrainPlant.ItemTerrainPlant.PSIFireBurnInfo.BurnValue;
            newPower += terrainPlantAdd;
        }
        if (terrainBlock != null)
        {
            newPower += terrainBlock.TerrainBlockTypeInfo.PSIFireBurnInfo.BurnValue;
        }
        if (itemContainer != null)
        {
            ItemResource item = itemContainer.ItemSlot.ItemUnit.Item;
            newPower += item.PSIFireBurnInfo.BurnValue;
        }
        if (buildComponent != null && buildComponent is BuildComponentConstructionFloor)
        {
            newPower += buildComponent.ItemBuildComponent.PSIFireBurnInfo.BurnValue;
        }

        if (TRandom.GetRandomCheck01(FIRE_ADD_POWER_PROBABILITY))
        {
            newPower += FIRE_ADD_POWER_PROBABILITY_VALUE;
        }

        float tmp = currentPower + newPower;

        // The upward ray of 75 units checks for cover on the combat layer mask; only blocks with
        // nothing above them are weakened.
        if (MainManager.WeatherManager.RainManager.IsRaining)
        {
            RaycastHit rh;
            Ray r = new Ray(terrainBlock.GlobalTopMiddlePosition, Vector3.up);
            if (!Physics.Raycast(r, out rh, 75f, (int)MainManager.Constants.LAYERMASK_COMBAT))
            {
                tmp *= FIRE_SPAWN_RAIN_MODIFIER; //little bit less spread on heavy raining :)
            }
        }


        FireBlockSpawnInfo si = new FireBlockSpawnInfo();
        si.TerrainBlock = terrainBlock;
        si.Power = tmp;
        si.IgniteTime = currentIgniteTime;
        si.InstanceID = newInstanceID;
        // Spawned children always use INSTANT_IGNITE, so their ground shows as burned at once. The
        // stateType argument is only passed on to TryCreateAirBlocks.
        si.StateType = FireBlock.STATE_TYPE.INSTANT_IGNITE;

        fireBlockSpawnInfos.Add(si.TerrainBlock, si);

        TryCreateAirBlocks(terrainBlock, stateType);

        return true;
    }

    /// <summary>
    /// Adds companion spawns for blocks within one vertical step of a new fire: an inactive,
    /// non-visible, non-floor block, or an active block with an active block on top. Both
    /// validators reject blocks that already have a fire block or a pending spawn, so the Add below
    /// cannot hit a duplicate key. These spawns carry no power, and because only DEFAULT blocks
    /// spread or show particles, they never spread.
    /// </summary>
    private static void TryCreateAirBlocks(TerrainBlock terrainBlock, FireBlock.STATE_TYPE stateType)
    {
        List<TerrainBlock> up = TF.GetTerrainBlocksInYRadius(terrainBlock, 1);
        foreach (TerrainBlock item in up)
        {
            FireBlock.TYPE checkType = FireBlock.TYPE.DEFAULT;
            if (IsAirFireBlockValid(item))
            {
                checkType = FireBlock.TYPE.AIRBLOCK;
            }
            else if (IsTerrainBlockFireBlockValid(item))
            {
                checkType = FireBlock.TYPE.TERRAINBLOCK;
            }

            if (checkType == FireBlock.TYPE.DEFAULT)
            {
                continue;
            }

            FireBlockSpawnInfo si = new FireBlockSpawnInfo();
            si.TerrainBlock = item;
            si.BlockType = FireBlock.TYPE.AIRBLOCK;
            si.StateType = FireBlock.STATE_TYPE.INSTANT_IGNITE;

            fireBlockSpawnInfos.Add(si.TerrainBlock, si);
        }
    }

    /// <summary>
    /// Construction floors can always hold fire; any other block must be active and have a visible
    /// top.
    /// </summary>
    private static bool IsTerrainBlockValidForFireBlock(TerrainBlock terrainBlock)
    {
        BuildComponentBase bcb = MainManager.TerrainBlockInfoDataBase.GetEntryAsType<BuildComponentBase>(terrainBlock);
        if (bcb is BuildComponentConstructionFloor)
        {
            return true;
        }

        if (!terrainBlock.IsActive || !terrainBlock.VisibleTop)
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// Accepts an empty spot: not already burning or pending, not a floor, and neither active nor
    /// top-visible.
    /// </summary>
    private static bool IsAirFireBlockValid(TerrainBlock terrainBlock)
    {
        if (FireBlocks.ContainsKey(terrainBlock))
        {
            return false;
        }
        if (fireBlockSpawnInfos.ContainsKey(terrainBlock))
        {
            return false;
        }

        BuildComponentBase bcb = MainManager.TerrainBlockInfoDataBase.GetEntryAsType<BuildComponentBase>(terrainBlock);
        if (bcb is BuildComponentConstructionFloor)
        {
            return false;
        }
        if (terrainBlock.IsActive || terrainBlock.VisibleTop)
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// Accepts an active block that has an active block on top, provided it is not already burning
    /// or pending.
    /// </summary>
    private static bool IsTerrainBlockFireBlockValid(TerrainBlock terrainBlock)
    {
        if (FireBlocks.ContainsKey(terrainBlock))
        {
            return false;
        }
        if (fireBlockSpawnInfos.ContainsKey(terrainBlock))
        {
            return false;
        }
        TerrainBlock topBlock = TF.TerrainBlockTopBlock(terrainBlock);
        if (topBlock == null)
        {
            return false;
        }

        if (!terrainBlock.IsActive || !topBlock.IsActive)
        {
            return false;
        }


        return true;
    }

    /// <summary>
    /// Server entry for extinguishing a fire. It does nothing if the fire block is already gone;
    /// otherwise it applies the change locally and sends the same packet to clients.
    /// </summary>
    public static void NTFireBlockExtinguishServer(TerrainBlock terrainBlock)
    {
        FireBlock fbo = GetFireBlockAtIndex(terrainBlock);
        if (fbo == null) //IF CANCELED BEFORE
        {
            return;
        }

        NTS_FireBlockExtinguish nts = new NTS_FireBlockExtinguish();
        nts.TimeStamp = NTTimeManager.NTTimeGame;
        nts.FireBlockID = NTIdentityManager.GetTerrainBlockNTID(terrainBlock);

        NTFireBlockExtinguish(nts);
        NetworkTerrainVegetationManager.SendFireBlockExtinguishServer(nts);
    }

    public static void NTFireBlockExtinguishClient(NTS_FireBlockExtinguish nts)
    {
        NTFireBlockExtinguish(nts);
    }

    /// <summary>
    /// Puts a burning block straight into RECOVER on any peer. It matches a RECOVER update except
    /// that IsFireBlock is left as it was. The block then recovers for MAX_RECOVER_TIME before the
    /// server queues DESTROY.
    /// </summary>
    public static void NTFireBlockExtinguish(NTS_FireBlockExtinguish nts)
    {
        TerrainBlock terrainBlock = NTIdentityManager.GetObjectAs<TerrainBlock>(nts.FireBlockID);
        FireBlock fb = GetFireBlockAtIndex(terrainBlock);
        if (fb == null) //IF CANCELED BEFORE
        {
            return;
        }

        TryRemoveFireParticlesOnFireBlock(fb);
        fb.CurrentFireFactor = 0;
        fb.State = FireBlock.STATE.RECOVER;
        fb.TimeStampLastEvent = NTTimeManager.NTTimeGame;
        fb.CurrentGroundBurnFactor = 0;
        fb.TerrainBlock.IsOnFire = false;
    }

    /// <summary>
    /// Server entry for removing a fire block outright. It does nothing if the block has none;
    /// otherwise it applies the change locally, then sends it.
    /// </summary>
    public static void NTRemoveFireBlockServer(TerrainBlock terrainBlock)
    {
        FireBlock fbo = GetFireBlockAtIndex(terrainBlock);
        if (fbo == null) //IF CANCELED BEFORE
        {
            return;
        }

        NTS_FireBlockRemove nts = new NTS_FireBlockRemove();
        nts.TimeStamp = NTTimeManager.NTTimeGame;
        nts.FireBlockID = NTIdentityManager.GetTerrainBlockNTID(terrainBlock);

        NTRemoveFireBlock(nts);
        NetworkTerrainVegetationManager.SendFireBlockRemoveServer(nts);
    }

    public static void NTRemoveFireBlockClient(NTS_FireBlockRemove nts)
    {
        NTRemoveFireBlock(nts);
    }

    public static void NTRemoveFireBlock(NTS_FireBlockRemove nts)
    {
        TerrainBlock terrainBlock = NTIdentityManager.GetObjectAs<TerrainBlock>(nts.FireBlockID);
        FireBlock fb = GetFireBlockAtIndex(terrainBlock);
        TryRemoveFireBlock(fb);
    }

    public static void TryRemoveFireBlock(TerrainBlock terrainBlock)
    {
        FireBlock fb = GetFireBlockAtIndex(terrainBlock);
        TryRemoveFireBlock(fb);
    }

    /// <summary>
    /// Removes the fire block and any non-DEFAULT companion fire blocks within one vertical step,
    /// the same neighbourhood TryCreateAirBlocks fills. A null fire block is ignored.
    /// </summary>
    public static void TryRemoveFireBlock(FireBlock fb)
    {
        if (fb == null)
        {
            return;
        }

        NTDestroyFireBlock(fb);

        //Also check for area remove on some top blocks...
        List<TerrainBlock> up = TF.GetTerrainBlocksInYRadius(fb.TerrainBlock, 1);
        foreach (TerrainBlock item in up)
        {
            FireBlock fbIter = GetFireBlockAtIndex(item);
            // Only companion blocks are removed here; a neighbouring DEFAULT fire keeps burning.
            if (fbIter != null && fbIter.BlockType != FireBlock.TYPE.DEFAULT)
            {
                NTDestroyFireBlock(fbIter);
            }
        }
    }

    /// <summary>
    /// Tears down one fire block at once without going through the state machine: flags off,
    /// unregistered, chunk queued for update, item container burn reset, then removed from
    /// FireBlocks. The lines after SetAllNull still read fb.TerrainBlock, so SetAllNull must leave
    /// it set.
    /// </summary>
    private static void NTDestroyFireBlock(FireBlock fb)
    {
        fb.SetAllNull();
        fb.TerrainBlock.IsFireBlock = false;
        fb.TerrainBlock.IsOnFire = false;

        EnvironmentManager.RemoveFireBlock(fb);

        //Update all terrainBlocks in regards to fire blocks
        fireBlocksEnvironmentUpdate.Clear();
        fireBlocksEnvironmentUpdate.Add(fb.TerrainBlock);
        EnvironmentManager.TryAddUpdateChunksFromUpdatedFireBlocks(fireBlocksEnvironmentUpdate);
        fireBlocksEnvironmentUpdate.Clear();

        TryBurnItemContainerAtTerrainBlock(fb.TerrainBlock, 0f); //reset burning state of itemcontainer
        DestroyFireBlock(fb);
    }

    /// <summary>
    /// Round robin over FireBlocksNearness. Each firing takes up to 15 blocks from the front,
    /// refreshes their nearness owner and moves them to the back. Blocks in DESTROY are not
    /// re-added, which is how destroyed blocks leave the list. With 40 blocks, a full cycle takes
    /// three firings.
    /// </summary>
    private static void CheckFireBlockNearness()
    {
        for (int i = 0; i < MAX_NERNESS_CHECKS_PER && i < FireBlocksNearness.Count; i++)
        {
            FireBlock fb = FireBlocksNearness.First.Value;
            fb.TimeStampLastNearness = NTTimeManager.NTTimeGame;

            CheckFireBlockNearnessByRange(fb, MAX_NERNESS_RANGE);
            FireBlocksNearness.RemoveFirst();
            if (fb.State == FireBlock.STATE.DESTROY)
            {
                continue;
            }

            FireBlocksNearness.AddLast(fb);
        }
    }

    /// <summary>
    /// Records the owner and integer distance of the first plant slot, build component on a block,
    /// or build component on the block above that lies within range + 0.5 of the fire; for range 5
    /// the squared limit is 30.25. List order, not distance, decides which owner wins. An ID of -1
    /// means none was found.
    /// </summary>
    private static void CheckFireBlockNearnessByRange(FireBlock fireBlock, int range)
    {
        //reset
        fireBlock.NearnessAIPlayerID = -1;
        fireBlock.NearnessAIPlayerDist = 0;

        List<TerrainBlock> tb = TF.GetTerrainBlocksInYRadiusRadial(fireBlock.TerrainBlock, range);
        float nRADIAL = ((float)range + 0.5f) * ((float)range + 0.5f);
        foreach (TerrainBlock item in tb)
        {
            if (Vector3.SqrMagnitude(item.TerrainBlockIndex - fireBlock.TerrainBlock.TerrainBlockIndex) > nRADIAL)
            {
                continue;
            }


            TerrainZonePlantSlot plantSlot = MainManager.TerrainZoneManager.GetTerrainZonePlantSlotOnTerrainBlock(item);
            if (plantSlot != null)
            {
                fireBlock.NearnessAIPlayerID = plantSlot.TerrainZonePlants.NTIdentity.OwnerID;
                // The distance is the index difference truncated to int; for example, an offset of
                // (2,0,3) gives 3.606, stored as 3.
                fireBlock.NearnessAIPlayerDist = (int)Vector3.Magnitude(item.TerrainBlockIndex - fireBlock.TerrainBlock.TerrainBlockIndex);
                break;
            }

            TerrainBlock topmost = TF.TerrainBlockTopBlock(item);
            BuildComponent buildComponent = MainManager.TerrainBlockInfoDataBase.GetEntryAsType<BuildComponent>(item);
            if (buildComponent != null)
            {
                fireBlock.NearnessAIPlayerID = buildComponent.NTIdentity.OwnerID;
                fireBlock.NearnessAIPlayerDist = (int)Vector3.Magnitude(item.TerrainBlockIndex - fireBlock.TerrainBlock.TerrainBlockIndex);
                break;
            }

            BuildComponent buildComponentTop = MainManager.TerrainBlockInfoDataBase.GetEntryAsType<BuildComponent>(topmost);
            if (buildComponentTop != null)
            {
                fireBlock.NearnessAIPlayerID = buildComponentTop.NTIdentity.OwnerID;
                fireBlock.NearnessAIPlayerDist = (int)Vector3.Magnitude(item.TerrainBlockIndex - fireBlock.TerrainBlock.TerrainBlockIndex);
                break;
            }
        }


    }

    /// <summary>
    /// Add some to itemcontainer
    /// </summary>
    public static void TryBurnItemContainerAtTerrainBlock(TerrainBlock terrainBlock, float burnValue)
    {
        // The callers in this class pass 1 to mark the container as burning and 0 to reset it.
        ItemContainer itemContainer = MainManager.ItemContainerManager.GetItemContainerAtTerrainBlock(terrainBlock);
        if (itemContainer == null)
        {
            return;
        }

        itemContainer.ItemContainerStatusController.BurnItemContainerStatusController(burnValue);
    }

    /// <summary>
    /// Sets the container burning only when a fire block exists at its block.
    /// </summary>
    public static void TrySetItemContainerBurned(ItemContainer itemContainer)
    {
        FireBlock fb = GetFireBlockAtIndex(itemContainer.TerrainBlock);
        if (fb == null)
        {
            return;
        }

        itemContainer.ItemContainerStatusController.BurnItemContainerStatusController(1f);
    }

    /// <summary>
    /// Server damage pass on the damage timer. Each IGNITE or FIRE block adds damage for the build
    /// components around it, its item container, tree and plant. If any block was burning,
    /// creatures are checked once afterwards. Each target kind is then damaged in one batch, and
    /// item containers at zero health are destroyed or exploded.
    /// </summary>
    private static void CheckFireBlockDamageServer()
    {
        if (!NTSettings.IsServer())
        {
            return;
        }

        combatExplosionEffectInfosTerrainTrees.Clear();
        combatExplosionEffectInfosTerrainPlants.Clear();
        combatExplosionEffectInfosBuildComponents.Clear();
        itemContainersDamaged.Clear();
        statusControllerHit.Clear();

        bool creaturesChecks = false;
        foreach (var entry in FireBlocks)
        {
            FireBlock fb = entry.Value;
            if (fb.State == FireBlock.STATE.IGNITE || fb.State == FireBlock.STATE.FIRE)
            {
                TryDamageBuildComponentsFromFire(fb);
                TryDamageItemContainerFromFire(fb);
                TryDamageTerrainTreeFromFire(fb);
                TryDamageTerrainPlantFromFire(fb);
                creaturesChecks = true;
            }
        }

        if (creaturesChecks)
        {
            CheckFireBlockDamageCreaturesServer(); //Creature checks once, after all fireblocks done :D
        }


        //Explode status controllers (trees / plants)
        StatusManager.ExplodeStatusControllerTerrainTreesServer(combatExplosionEffectInfosTerrainTrees, null, Vector3.zero);
        StatusManager.ExplodeStatusControllerTerrainPlantsServer(combatExplosionEffectInfosTerrainPlants, null, Vector3.zero);
        CombatManager.ExplodeStatusControllerBuildComponentsServer(combatExplosionEffectInfosBuildComponents, null, false);

        TryBurnItemContainers(itemContainersDamaged);
    }

    /// <summary>
    /// Checks every NPC and animal against the fire block under it, then damages all hit creatures
    /// in one batch.
    /// </summary>
    private static void CheckFireBlockDamageCreaturesServer()
    {
        combatExplosionEffectInfosCreatures.Clear();

        foreach (Npc npc in NpcManager.Npcs)
        {
            CheckFireBlockDamageCreatureServer(npc);
        }

        foreach (Animal animal in NpcManager.Animals)
        {
            CheckFireBlockDamageCreatureServer(animal);
        }

        StatusManager.ExplodeStatusControllerServer(combatExplosionEffectInfosCreatures, null, Vector3.zero);
    }

    /// <summary>
    /// A creature is hit only when it is not mid-jump, stands on a known block, and that block is
    /// in IGNITE or FIRE; RECOVER blocks do no damage.
    /// </summary>
    private static void CheckFireBlockDamageCreatureServer(Creature creature)
    {
        if (creature.LinkedCreatureStatusController.IsInJump())
        {
            return;
        }

        TerrainBlock tb = creature.LinkedMoveController.GetCurrentTerrainBlock();
        if (tb == null)
        {
            return;
        }

        if (!FireBlocks.ContainsKey(tb))
        {
            return;
        }

        FireBlock fb = FireBlocks[tb];
        if (fb.State != FireBlock.STATE.IGNITE && fb.State != FireBlock.STATE.FIRE)
        {
            return;
        }

        if (creature.LinkedCreatureStatusController.IsImmobilized())
        {
            CombatManager.CombatExplosionEffectInfo eff = new CombatManager.CombatExplosionEffectInfo();
            eff.StatusController = creature.LinkedCreatureStatusController;
            eff.FireDamage = FireManager.DAMAGE_CREATURE_FIRE_IMMOBILIZED;
            eff.IngniteDamage = FireManager.DAMAGE_CREATURE_IGNITE_IMMOBILIZED;
            eff.BurnTime = FireManager.DAMAGE_CREATURE_BURNTIME_IMMOBILIZED;
            combatExplosionEffectInfosCreatures.Add(eff);
        }
        else
        {
            CombatManager.CombatExplosionEffectInfo eff = new CombatManager.CombatExplosionEffectInfo();
            eff.StatusController = creature.LinkedCreatureStatusController;
            eff.FireDamage = FireManager.DAMAGE_CREATURE_FIRE;
            eff.IngniteDamage = FireManager.DAMAGE_CREATURE_IGNITE;
            eff.BurnTime = FireManager.DAMAGE_CREATURE_BURNTIME;
            combatExplosionEffectInfosCreatures.Add(eff);
        }
    }

    /// <summary>
    /// Sorts containers at zero health into burned and explosive. The burned ones are destroyed in
    /// one batch first; then each explosive one explodes and is destroyed, unless something has
    /// already destroyed it.
    /// </summary>
    private static void TryBurnItemContainers(List<ItemContainer> itemContainersDamaged)
    {
        itemContainersDestroyed.Clear();
        itemContainersExploded.Clear();
        foreach (ItemContainer itemContainer in itemContainersDamaged)
        {
            if (itemContainer.ItemContainerStatusController.CurrentHealth <= 0) //Destroy ItemContainer!
            {
                if (itemContainer.ItemSlot.ItemUnit.Item.PSIResourceStatus.IsExplosive)
                {
                    itemContainersExploded.Add(itemContainer);
                }
                else
                {
                    itemContainersDestroyed.Add(itemContainer);
                }
            }
        }

        if (itemContainersDestroyed.Count != 0)
        {
            ItemCreator.DestroyItemContainerServer(itemContainersDestroyed, ItemCreator.DESTROY_TYPE.BURNED);
        }

        if (itemContainersExploded.Count != 0)
        {
            foreach (ItemContainer item in itemContainersExploded)
            {
                if (item.ItemContainerStatusController.IsDestroyed)
                {
                    continue; //destroyed or toxicated by another source?
                }
                CombatManager.TryExplodeItemContainer(item, null);
                ItemCreator.DestroyItemContainerServer(item, ItemCreator.DESTROY_TYPE.EXPLODED);
            }
        }
    }

    private static void TryDamageCreaturesFromFire(FireBlock fb)
    {
    }

    /// <summary>
    /// Applies a base fire damage of 10 to the component on the fire block, the one on the block
    /// above, and the one two above if it is mounted on a wall. A foundation also exposes the four
    /// battlements around the block above, each looked up with the rotation matching its side.
    /// </summary>
    private static void TryDamageBuildComponentsFromFire(FireBlock fb)
    {
        float fireDamage = 10f;

        TerrainBlock top = TF.TerrainBlockTopBlock(fb.TerrainBlock);

        BuildComponent b0 = MainManager.TerrainBlockInfoDataBase.GetEntryAsType<BuildComponent>(fb.TerrainBlock);
        BuildComponent b1 = MainManager.TerrainBlockInfoDataBase.GetEntryAsType<BuildComponent>(top);
        BuildComponent b2 = MainManager.TerrainBlockInfoDataBase.GetEntryAsType<BuildComponent>(TF.TerrainBlockTopBlock(top));


        if (b0 != null)
        {
            TryDamageBuildComponentFromFire(fb, b0, fireDamage);

            if (b0 is BuildComponentFoundation)
            {
                BuildComponentBattlement battlement_r = BuildBattlementsManager.CheckIfBuildComponentBattlementExists(TF.TerrainBlockRightBlock(top), BuildComponentBase.ROATATION_TYPE.DEG_270);
                BuildComponentBattlement battlement_f = BuildBattlementsManager.CheckIfBuildComponentBattlementExists(TF.TerrainBlockBackBlock(top), BuildComponentBase.ROATATION_TYPE.DEG_0);
                BuildComponentBattlement battlement_l = BuildBattlementsManager.CheckIfBuildComponentBattlementExists(TF.TerrainBlockLeftBlock(top), BuildComponentBase.ROATATION_TYPE.DEG_90);
                BuildComponentBattlement battlement_b = BuildBattlementsManager.CheckIfBuildComponentBattlementExists(TF.TerrainBlockFrontBlock(top), BuildComponentBase.ROATATION_TYPE.DEG_180);

                TryDamageBuildComponentFromFire(fb, battlement_r, fireDamage);
                TryDamageBuildComponentFromFire(fb, battlement_f, fireDamage);
                TryDamageBuildComponentFromFire(fb, battlement_l, fireDamage);
                TryDamageBuildComponentFromFire(fb, battlement_b, fireDamage);
            }
        }

        if (b1 != null)
        {
            TryDamageBuildComponentFromFire(fb, b1, fireDamage);
        }


        if (b2 is BuildComponentOnWall)
        {
            TryDamageBuildComponentFromFire(fb, b2, fireDamage);
        }
    }

    /// <summary>
    /// Skips null components and controllers already hit in this check, then adds the damage BCM
    /// allows. A result of 0 adds nothing, but the controller still counts as hit for the rest of
    /// the check.
    /// </summary>
    private static void TryDamageBuildComponentFromFire(FireBlock fb, BuildComponent b, float fireDamage)
    {
        if (b == null) //null value, battlement not avaible for example
        {
            return;
        }

        if (statusControllerHit.Contains(b.BuildComponentStatusController))
        {
            return;
        }
        statusControllerHit.Add(b.BuildComponentStatusController);

        float damage = b.BCM.GetFinalPossibleFireDamage(fireDamage);
        if (damage != 0f)
        {
            combatExplosionEffectInfosBuildComponents.Add(new CombatManager.CombatExplosionEffectInfo() { StatusController = b.BuildComponentStatusController, FireDamage = damage, });
        }
    }

    private static void TryDamageItemContainerFromFire(FireBlock fb)
    {
        ItemContainer itemContainer = MainManager.ItemContainerManager.GetItemContainerAtTerrainBlock(fb.TerrainBlock);
        if (itemContainer == null)
        {
            return;
        }
        // A container is collected for the health check only when DamageItemContainerFromFire
        // returns true.
        if (CombatManager.DamageItemContainerFromFire(itemContainer.ItemContainerStatusController, DAMAGE_ITEMCONTAINER_FIRE, DAMAGE_ITEMCONTAINER_IGNITE))
        {
            itemContainersDamaged.Add(itemContainer);
        }
    }

    /// <summary>
    /// Trees that are already burned or burning are skipped; every other tree gets 1 fire damage
    /// and an ignite value of 25.
    /// </summary>
    private static void TryDamageTerrainTreeFromFire(FireBlock fb)
    {
        TerrainTree terrainTree = fb.TerrainBlock.TerrainChunk3Y.GetTerrainTreeAtTerrainBlock(fb.TerrainBlock);
        if (terrainTree == null)
        {
            return;
        }

        if (terrainTree.IsBurned())
        {
            return;
        }
        if (terrainTree.TerrainTreeStatusController.IsBurning())
        {
            return;
        }

        combatExplosionEffectInfosTerrainTrees.Add(new CombatManager.CombatExplosionEffectInfo() { StatusController = terrainTree.TerrainTreeStatusController, FireDamage = 1f, IngniteDamage = FireManager.DAMAGE_ITEMCONTAINER_IGNITE });
    }

    /// <summary>
    /// Same rule as for trees, applied to plants.
    /// </summary>
    private static void TryDamageTerrainPlantFromFire(FireBlock fb)
    {
        TerrainPlant terrainPlant = fb.TerrainBlock.TerrainChunk3Y.GetTerrainPlantAtTerrainBlock(fb.TerrainBlock);
        if (terrainPlant == null)
        {
            return;
        }

        if (terrainPlant.IsBurned())
        {
            return;
        }
        if (terrainPlant.TerrainPlantStatusController.IsBurning())
        {
            return;
        }

        combatExplosionEffectInfosTerrainPlants.Add(new CombatManager.CombatExplosionEffectInfo() { StatusController = terrainPlant.TerrainPlantStatusController, FireDamage = 1f, IngniteDamage = FireManager.DAMAGE_ITEMCONTAINER_IGNITE });
    }

    /// <summary>
    /// Server fire from a flame source. The start block and up to six random border neighbours
    /// (radius 1) each get a spawn at instance 0, with power taken by TRandom.Range from the given
    /// vector and the given ignite time; all of them go out in one packet. It clears the shared
    /// pending collections first, so it must not be called from inside UpdateFireBlocks.
    /// </summary>
    public static void AddFireFlameThrowerServer(TerrainBlock terrainBlockStart, Vector2 power, float igniteTime)
    {
        fireBlocksEnvironmentUpdate.Clear();
        fireBlockSpawnInfos.Clear();
        fireBlockUpdateInfos.Clear();

        if (terrainBlockStart == null)
        {
            return;
        }

        List<TerrainBlock> tbs = TF.GetTerrainBlocksInYRadiusBorder(terrainBlockStart, 1);
        // Shuffling makes the choice of the six border blocks random.
        TRandom.ShuffleListRandom(tbs);
        terrainBlocksFlameThrower.Clear();
        terrainBlocksFlameThrower.Add(terrainBlockStart);
        for (int i = 0; i < 6 && i < tbs.Count; i++)
        {
            terrainBlocksFlameThrower.Add(tbs[i]);
        }

        foreach (TerrainBlock terrainBlock in terrainBlocksFlameThrower)
        {
            if (terrainBlock == null)
            {
                continue;
            }

            if (!IsTerrainBlockValidForFireBlock(terrainBlock))
            {
                continue;
            }

            // Instance 0 gives these fires the mildest penalty: their own spawns get ID 1 and lose
            // 1.075.
            TryAddFireBlockSpawnInfo(terrainBlock, 0, TRandom.Range(power), igniteTime, FireBlock.STATE_TYPE.INSTANT_IGNITE);
        }

        TrySpawnFireBlocksFromFireBlockSpawnInfosServer();
        TryExecuteFireBlockUpdateInfosServer();

        //Update all terrainBlocks in regards to fire blocks
        EnvironmentManager.TryAddUpdateChunksFromUpdatedFireBlocks(fireBlocksEnvironmentUpdate);
    }

    /// <summary>
    /// Same as the flame thrower but for an explicit list of blocks; null or invalid entries are
    /// skipped.
    /// </summary>
    public static void AddFireTerrainBlocksServer(List<TerrainBlock> terrainBlocks, Vector2 power, float igniteTime)
    {
        fireBlocksEnvironmentUpdate.Clear();
        fireBlockSpawnInfos.Clear();
        fireBlockUpdateInfos.Clear();

        if (terrainBlocks.Count == 0)
        {
            return;
        }

        foreach (TerrainBlock terrainBlock in terrainBlocks)
        {
            if (terrainBlock == null)
            {
                continue;
            }

            if (!IsTerrainBlockValidForFireBlock(terrainBlock))
            {
                continue;
            }

            TryAddFireBlockSpawnInfo(terrainBlock, 0, TRandom.Range(power), igniteTime, FireBlock.STATE_TYPE.INSTANT_IGNITE);
        }

        TrySpawnFireBlocksFromFireBlockSpawnInfosServer();
        TryExecuteFireBlockUpdateInfosServer();

        //Update all terrainBlocks in regards to fire blocks
        EnvironmentManager.TryAddUpdateChunksFromUpdatedFireBlocks(fireBlocksEnvironmentUpdate);
    }

    /// <summary>
    /// Server fire from an explosion. It scans a cube of half-size (int)explosionRange + 1 and
    /// keeps valid blocks within explosionRange by squared index distance; for example, range 2.5
    /// scans 7×7×7 cells and keeps those within a squared distance of 6.25. Blocks whose four
    /// horizontal neighbours are all in the set get ignite time 3.5, so the interior burns out
    /// quickly without spreading; edge blocks keep the given ignite time.
    /// </summary>
    public static void AddFireExplosionServer(TerrainBlock terrainBlockStart, float explosionRange, Vector2 power, float igniteTime)
    {
        fireBlocksEnvironmentUpdate.Clear();
        fireBlockSpawnInfos.Clear();
        fireBlockUpdateInfos.Clear();
        terrainBlocksExplosion.Clear();

        if (terrainBlockStart == null)
        {
            return;
        }

        if (explosionRange <= 0)
        {
            return;
        }

        float range = explosionRange * explosionRange;
        int nRANGE_CHECK = (int)explosionRange + 1;

        for (int x = -nRANGE_CHECK; x < nRANGE_CHECK + 1; x++)
        {
            for (int y = -nRANGE_CHECK; y < nRANGE_CHECK + 1; y++)
            {
                for (int z = -nRANGE_CHECK; z < nRANGE_CHECK + 1; z++)
                {
                    Vector3Int newStart = terrainBlockStart.TerrainBlockIndex;
                    newStart.x += x;
                    newStart.y += y;
                    newStart.z += z;

                    TerrainBlock stbc = TF.GetTerrainBlockAtIndex(newStart);
                    if (stbc == null)
                    {
                        continue;
                    }

                    Vector3 dist = terrainBlockStart.TerrainBlockIndex - stbc.TerrainBlockIndex;
                    float distMag = Vector3.SqrMagnitude(dist);
                    if (distMag > range)
                    {
                        continue;
                    }

                    if (!IsTerrainBlockValidForFireBlock(stbc))
                    {
                        continue;
                    }

                    terrainBlocksExplosion.Add(stbc);
                }
            }
        }

        foreach (TerrainBlock terrainBlock in terrainBlocksExplosion)
        {
            TerrainBlock bf = TF.TerrainBlockFrontBlock(terrainBlock);
            TerrainBlock bb = TF.TerrainBlockBackBlock(terrainBlock);
            TerrainBlock br = TF.TerrainBlockRightBlock(terrainBlock);
            TerrainBlock bl = TF.TerrainBlockLeftBlock(terrainBlock);

            float newIgniteTime = igniteTime;
            if (bf != null && terrainBlocksExplosion.Contains(bf) && bb != null && terrainBlocksExplosion.Contains(bb) &&
                br != null && terrainBlocksExplosion.Contains(br) && bl != null && terrainBlocksExplosion.Contains(bl))
            {
                newIgniteTime = 3.5f;
            }


            TryAddFireBlockSpawnInfo(terrainBlock, 0, TRandom.Range(power), newIgniteTime, FireBlock.STATE_TYPE.INSTANT_IGNITE);
        }

        TrySpawnFireBlocksFromFireBlockSpawnInfosServer();
        TryExecuteFireBlockUpdateInfosServer();

        //Update all terrainBlocks in regards to fire blocks
        EnvironmentManager.TryAddUpdateChunksFromUpdatedFireBlocks(fireBlocksEnvironmentUpdate);
    }

    public static float GetFireBlockCleanCoolDown(FireBlock fb)
    {
        // Seconds until the block can be cleaned. For example, a last event at 10000 ms with the
        // time now at 100000 ms leaves 10000 + 150000 - 100000 = 60000 ms, returned as 60; the
        // result is 0 once that time has passed.
        long dt = fb.TimeStampLastEvent + (long)(FIRE_CLEAN_COOLDOWN * 1000f) - NTTimeManager.NTTimeGame;
        if (dt <= 0)
        {
            return 0;
        }
        return (float)dt / 1000f;
    }

    /// <summary>
    /// Attaches one particle to a block unless it already has one. A build component on the block
    /// above selects a wall effect; otherwise a foundation selects a floor effect, and a roof
    /// selects a roof effect raised by its height type. A wall or foundation with burn value 0 gets
    /// no particle. A nonzero animationOffset prewarms the effect at speed 1, then restores the
    /// game speed.
    /// </summary>
    private static void TrySpawnFireParticlesOnFireBlock(FireBlock fireBlock, float animationOffset = 0f)
    {
        if (fireBlock.FireParticle == null)
        {
            FireParticle.TYPE type = FireParticle.TYPE.DEFAULT;
            Vector3 offset = Vector3.zero;
            BuildComponent b0 = MainManager.TerrainBlockInfoDataBase.GetEntryAsType<BuildComponent>(fireBlock.TerrainBlock);
            BuildComponent b1 = MainManager.TerrainBlockInfoDataBase.GetEntryAsType<BuildComponent>(TF.TerrainBlockTopBlock(fireBlock.TerrainBlock));
            if (b1 != null)
            {
                type = FireParticle.TYPE.WALL;
                if (b1.ItemBuildComponent.PSIFireBurnInfo.BurnValue == 0)
                {
                    return; //no ignite
                }
            }
            else if (b0 is BuildComponentFoundation)
            {
                type = FireParticle.TYPE.FLOOR;
                if (b0.ItemBuildComponent.PSIFireBurnInfo.BurnValue == 0)
                {
                    return; //no ignite
                }
            }
            else if (b0 is BuildComponentRoof)
            {
                type = FireParticle.TYPE.ROOF; //offset only TOPMIDDLE
                offset = new Vector3(0f, BuildRoofManager.GetOffSetOfRoofHeightType(((BuildComponentRoof)b0).BuildConstructionInfoSingle.RoofHeightType), 0f);
            }


            fireBlock.FireParticle = GetActivatedFireParticle();
            fireBlock.FireParticle.transform.position = fireBlock.TerrainBlock.GlobalTopMiddlePosition;
            fireBlock.FireParticle.ReInitAndActivate(type, offset);

            if (animationOffset != 0f)
            {
                fireBlock.FireParticle.SetSpeedTo1();
                fireBlock.FireParticle.PSFire.Simulate(animationOffset, true); //after setup, because playonawake might have been played!
                fireBlock.FireParticle.PSFire.Play(true);
                fireBlock.FireParticle.SetSpeed(NTTimeManager.SPEED_MODIFIER);
            }
        }
    }

    /// <summary>
    /// Sends the particle to chill-out so its smoke fades instead of vanishing, and clears the
    /// block's reference so a later IGNITE can attach a new one.
    /// </summary>
    private static void TryRemoveFireParticlesOnFireBlock(FireBlock fireBlock)
    {
        if (fireBlock.FireParticle != null)
        {
            ChillOutFireParticle(fireBlock.FireParticle);
            fireBlock.FireParticle = null;
        }
    }

    /// <summary>
    /// Returns the block's fire block, or creates one with the next ID and registers it in
    /// FireBlocks and at the front of the nearness queue, so it is checked on the next nearness
    /// pass.
    /// </summary>
    private static FireBlock CreateFireBlockOrTakeExisting(TerrainBlock terrainBlock)
    {
        FireBlock fb = GetFireBlockAtIndex(terrainBlock);
        if (fb != null) //everexisting
        {
            return fb;
        }

        fb = new FireBlock();
        fb.ID = FIRE_BLOCK_ID++;
        fb.TerrainBlock = terrainBlock;
        FireBlocks.Add(fb.TerrainBlock, fb);
        FireBlocksNearness.AddFirst(fb);

        return fb;
    }

    public static bool IsFireBlock(TerrainBlock terrainBlock)
    {
        return GetFireBlockAtIndex(terrainBlock) != null;
    }

    /// <summary>
    /// Null-safe lookup; null means the block has no fire block.
    /// </summary>
    public static FireBlock GetFireBlockAtIndex(TerrainBlock terrainBlock)
    {
        if (terrainBlock != null && FireBlocks.ContainsKey(terrainBlock))
        {
            return FireBlocks[terrainBlock];
        }
        return null;
    }

    /// <summary>
    /// Clears the flags, releases the particle and removes the dictionary entry. A block destroyed
    /// through a DESTROY update stays in FireBlocksNearness until CheckFireBlockNearness reaches
    /// it.
    /// </summary>
    private static void DestroyFireBlock(FireBlock fireBlock)
    {
        fireBlock.TerrainBlock.IsOnFire = false;
        fireBlock.TerrainBlock.IsFireBlock = false;

        TryRemoveFireParticlesOnFireBlock(fireBlock); //onDestroy fire particles removed too
        FireBlocks.Remove(fireBlock.TerrainBlock);
    }

    /// <summary>
    /// Takes the first inactive particle, instantiating one more when the pool is empty, and moves
    /// it to the active list.
    /// </summary>
    private static FireParticle GetActivatedFireParticle()
    {
        if (FireParticlesInActive.Count == 0)
        {
            CreateAndLinkNewFireParticle();
        }

        FireParticle fp = FireParticlesInActive[0];
        FireParticlesInActive.RemoveAt(0);
        FireParticlesActive.Add(fp);
        return fp;
    }

    private static void ChillOutFireParticle(FireParticle fp)
    {
        fp.DeActivateWithChillOut();
        FireParticlesActive.Remove(fp);
        FireParticlesChillOut.Add(fp);
    }

    private static void DeactivateFireParticle(FireParticle fp)
    {
        fp.DeActivate();
        FireParticlesActive.Remove(fp);
        FireParticlesChillOut.Remove(fp);
        FireParticlesInActive.Add(fp);
    }

    /// <summary>
    /// Returns every particle to the inactive list, then calls DeactivateFull on all of them. The
    /// RemoveAt(i--) loops step back so that no element is skipped.
    /// </summary>
    private static void DeactivateAllFireParticles()
    {
        for (int i = 0; i < FireParticlesChillOut.Count; i++)
        {
            FireParticlesChillOut[i].DeActivate();
            FireParticlesInActive.Add(FireParticlesChillOut[i]);
            FireParticlesChillOut.RemoveAt(i--);
        }
        for (int i = 0; i < FireParticlesActive.Count; i++)
        {
            FireParticlesActive[i].DeActivate();
            FireParticlesInActive.Add(FireParticlesActive[i]);
            FireParticlesActive.RemoveAt(i--);
        }

        for (int i = 0; i < FireParticlesInActive.Count; i++) //to remove destroy rest, e.g. inmappe assects (smoke chill out objects)
        {
            FireParticlesInActive[i].DeactivateFull();
        }
    }

    /// <summary>
    /// Instantiates a particle under the scene FireManager and adds it to the inactive list;
    /// callers move it on from there.
    /// </summary>
    private static FireParticle CreateAndLinkNewFireParticle()
    {
        GameObject go = Instantiate(MainManager.FireManager.PrefabFireParticles, MainManager.FireManager.transform);
        FireParticle fp = go.GetComponent<FireParticle>();
        fp.Init();
        FireParticlesInActive.Add(fp);
        return fp;
    }

    /// <summary>
    /// Server only to decrase server packets
    /// </summary>
    private static void UpdateFireBlockTerrainBlockFlameInfos()
    {
        // Only the server turns flame sums into fires, so only the server expires them.
        if (!NTSettings.IsServer())
        {
            return;
        }

        fireBlockTerrainBlockFlameInfosDestroy.Clear();

        // Entries expire 240000 ms after their last hit. They are collected first and removed
        // after the loop, because a Dictionary cannot be changed while it is being enumerated.
        long dt = (long)(FireManager.TERRAINBLOCK_FLAME_DESPAWNTIME * 1000f);
        foreach (var entry in FireBlockTerrainBlockFlameInfos)
        {
            if (entry.Value.TimeStampLastHit + dt < NTTimeManager.NTTimeGame)
            {
                fireBlockTerrainBlockFlameInfosDestroy.Add(entry.Value);
            }
        }

        foreach (FireBlockTerrainBlockFlameInfo fbfi in fireBlockTerrainBlockFlameInfosDestroy)
        {
            FireManager.FireBlockTerrainBlockFlameInfos.Remove(fbfi.TerrainBlock);
        }
    }

    /// <summary>
    /// Adds a flame hit to the nearest valid block at or below the given one. When the sum passes
    /// 20, it starts a flame-thrower fire with Vector2(1.25, 2.25) as the power range and ignite
    /// time 15, then resets the sum to 0. For example, hits of 6 each start a fire on the fourth
    /// hit (24 &gt; 20).
    /// </summary>
    public static void TryAddFireBlockTerrainBlockFlameInfoServer(TerrainBlock terrainBlock, float igniteValue)
    {
        TerrainBlock validTerrainBlock = TryGetValidTerrainBlockFlame(terrainBlock);
        if (validTerrainBlock == null)
        {
            return;
        }

        if (!FireBlockTerrainBlockFlameInfos.ContainsKey(validTerrainBlock))
        {
            FireBlockTerrainBlockFlameInfo fbfi = new FireBlockTerrainBlockFlameInfo();
            fbfi.TerrainBlock = validTerrainBlock;
            fbfi.IgniteValue = 0;
            fbfi.TimeStampLastHit = NTTimeManager.NTTimeGame;
            FireBlockTerrainBlockFlameInfos.Add(fbfi.TerrainBlock, fbfi);
        }

        FireBlockTerrainBlockFlameInfo fbfi_add = FireBlockTerrainBlockFlameInfos[validTerrainBlock];
        fbfi_add.IgniteValue += igniteValue;
        fbfi_add.TimeStampLastHit = NTTimeManager.NTTimeGame;
        if (fbfi_add.IgniteValue > FireManager.TERRAINBLOCK_FLAME_IGNITE_LIMIT)
        {
            AddFireFlameThrowerServer(fbfi_add.TerrainBlock, new Vector2(1.25f, 2.25f), 15f);
            fbfi_add.IgniteValue = 0;
        }
    }

    /// <summary>
    /// Checks the given block and up to two blocks below it, returning the first that can hold
    /// fire, or null.
    /// </summary>
    private static TerrainBlock TryGetValidTerrainBlockFlame(TerrainBlock terrainBlock)
    {
        for (int n = 0; n < 3; n++) //search 3 blocks down for valid fireblock-air-airblock topmodel
        {
            if (IsTerrainBlockValidForFireBlock(terrainBlock))
            {
                return terrainBlock;
            }
            terrainBlock = TF.TerrainBlockBottomBlock(terrainBlock);
        }

        return null;
    }

    /// <summary>
    /// Finds a fire block that prevents placing this build component, choosing the tile to test by
    /// component type. Foundations, roofs and chimneys test their own tile; battlements test the
    /// linked tile; walls test one below and two above; door frames test two below; fences, windows
    /// and doors test one below. Other types that require unburned ground test the block below each
    /// affected block. Pre- and built variants are treated alike.
    /// </summary>
    public static FireBlock GetBuildComponentBlockingFireBlock(BuildComponentBase buildComponentBase, bool isCheckLocked)
    {
        if (buildComponentBase is BuildComponentFoundation || buildComponentBase is BuildComponentPreFoundation)
        {
            FireBlock fb = CheckBuildComponentBlockedByFireBlock(buildComponentBase.TerrainBlock, isCheckLocked);
            if (fb != null)
            {
                return fb;
            }
        }
        else if (buildComponentBase is BuildComponentRoof || buildComponentBase is BuildComponentPreRoof)
        {
            FireBlock fb = CheckBuildComponentBlockedByFireBlock(buildComponentBase.TerrainBlock, isCheckLocked);
            if (fb != null)
            {
                return fb;
            }
        }
        else if (buildComponentBase is BuildComponentChimney || buildComponentBase is BuildComponentPreChimney)
        {
            FireBlock fb = CheckBuildComponentBlockedByFireBlock(buildComponentBase.TerrainBlock, isCheckLocked);
            if (fb != null)
            {
                return fb;
            }
        }
        else if (buildComponentBase is BuildComponentBattlement || buildComponentBase is BuildComponentPreBattlement)
        {
            TerrainBlock tbLinked = null;
            if (buildComponentBase is BuildComponentBattlement)
            {
                tbLinked = ((BuildComponentBattlement)buildComponentBase).TerrainBlockLinked;
            }

            if (buildComponentBase is BuildComponentPreBattlement)
            {
                tbLinked = ((BuildComponentPreBattlement)buildComponentBase).TerrainBlockLinked;
            }

            FireBlock fb = CheckBuildComponentBlockedByFireBlock(tbLinked, isCheckLocked);
            if (fb != null)
            {
                return fb;
            }
        }
        else if (buildComponentBase as BuildComponentConstructionWall || buildComponentBase as BuildComponentPreConstructionWall)
        {
            FireBlock fbBottom = CheckBuildComponentBlockedByFireBlock(TF.TerrainBlockBottomBlock(buildComponentBase.TerrainBlock), isCheckLocked);
            if (fbBottom != null)
            {
                return fbBottom;
            }
            FireBlock fbDubbleTop = CheckBuildComponentBlockedByFireBlock(TF.TerrainBlockTopBlock(TF.TerrainBlockTopBlock(buildComponentBase.TerrainBlock)), isCheckLocked);
            if (fbDubbleTop != null)
            {
                return fbDubbleTop;
            }
        }
        else if (buildComponentBase as BuildComponentDoorFrame || buildComponentBase as BuildComponentPreDoorFrame)
        {
            FireBlock fbDoorFrame = CheckBuildComponentBlockedByFireBlock(TF.TerrainBlockBottomBlock(TF.TerrainBlockBottomBlock(buildComponentBase.TerrainBlock)), isCheckLocked);
            if (fbDoorFrame != null)
            {
                return fbDoorFrame;
            }
        }
        else if (buildComponentBase is BuildComponentFence || buildComponentBase is BuildComponentFenceDoor || buildComponentBase is BuildComponentPreFence || buildComponentBase is BuildComponentPreFenceDoor)
        {
            FireBlock fbDoorFrame = CheckBuildComponentBlockedByFireBlock(TF.TerrainBlockBottomBlock(buildComponentBase.TerrainBlock), isCheckLocked);
            if (fbDoorFrame != null)
            {
                return fbDoorFrame;
            }
        }
        else if (buildComponentBase as BuildComponentWindow || buildComponentBase as BuildComponentPreWindow)
        {
            FireBlock fbWindow = CheckBuildComponentBlockedByFireBlock(TF.TerrainBlockBottomBlock(buildComponentBase.TerrainBlock), isCheckLocked);
            if (fbWindow != null)
            {
                return fbWindow;
            }
        }
        else if (buildComponentBase as BuildComponentDoor || buildComponentBase as BuildComponentPreDoor)
        {
            FireBlock fbDoor = CheckBuildComponentBlockedByFireBlock(TF.TerrainBlockBottomBlock(buildComponentBase.TerrainBlock), isCheckLocked);
            if (fbDoor != null)
            {
                return fbDoor;
            }
        }
        else
        {
            if (buildComponentBase.ItemBuildComponent.PSIBuildGeneral.IsRequireNonBurnedGround)
            {
                foreach (TerrainBlock tb0 in buildComponentBase.TerrainBlockBuildResultInfo.TerrainBlocksAffected)
                {
                    TerrainBlock tb1 = TF.TerrainBlockBottomBlock(tb0);

                    FireBlock fb = CheckBuildComponentBlockedByFireBlock(tb1, isCheckLocked);
                    if (fb != null)
                    {
                        return fb;
                    }
                }
            }
        }


        return null;
    }

    /// <summary>
    /// With isCheckLocked true, a fire block whose progress lock is held, such as one an NPC is
    /// extinguishing, does not block.
    /// </summary>
    private static FireBlock CheckBuildComponentBlockedByFireBlock(TerrainBlock terrainBlock, bool isCheckLocked)
    {
        //here, check blocked if locked (locked blocked)
        //here, check blocked if is fire on fire
        FireBlock fireBlock = GetFireBlockAtIndex(terrainBlock);

        if (fireBlock != null)
        {
            if (!isCheckLocked)
            {
                return fireBlock;
            }
            else if (isCheckLocked && !fireBlock.TProgressLock.IsLocked())
            {
                return fireBlock;
            }
        }

        return null;
    }

    /// <summary>
    /// Per-creature fire reaction on the server, throttled by the creature's own detection timer.
    /// Creatures that are immobilized, dead, fully blocked, jumping or already burning do not
    /// react.
    /// </summary>
    public static void CheckDetectFireCreatureServer(Creature creature)
    {
        if (!NTSettings.IsServer())
        {
            return;
        }

        //Stop fire checks for following conditions!
        CreatureStatusController csc = creature.LinkedCreatureStatusController;
        if (csc == null || csc.IsImmobilized() || csc.IsDead() || csc.IsBlockedAll() || csc.IsInActiveJump() || csc.IsBurning())
        {
            return;
        }

        csc.StatusFireDetectionController.NTTimerCheckDetection.Update();
        if (csc.StatusFireDetectionController.NTTimerCheckDetection.CheckWithReset())
        {
            if (creature is Npc)
            {
                TryMakeFireDetectActionNpcServer(creature as Npc);
            }
            else if (creature is Animal)
            {
                TryMakeFireDetectActionAnimalServer(creature as Animal);
            }
        }
    }

    /// <summary>
    /// Idle NPCs that see fire within the next 4 path points switch to an extinguish job. Ranged
    /// fighters that see fire within 3 points reposition or flee, other non-melee combat NPCs flee,
    /// and melee fighters keep fighting. NPCs already fleeing or avoiding fire are skipped, so new
    /// jobs are not stacked.
    /// </summary>
    private static void TryMakeFireDetectActionNpcServer(Npc npc)
    {
        //AVOID RECURSIONS
        if (npc.CreatureCombatController.IsFleeingActiveRunning || npc.CreatureCombatController.IsInAvoidFire)
        {
            return;
        }

        if (!npc.CreatureCombatController.IsInCombatState)
        {
            //If not in combat, check if npc has fire in his way (fire will block the npc some turns before reaching the fire,
            //if it wasnt extinguished before by fireNTimer)
            FireBlock fbExtinguish = CheckDetectFireBlockOnPathCreature(npc, FIRE_DETECT_PATH_RANGE_NPC);
            if (fbExtinguish != null)
            {
                JobSelectInfo jsi = NpcJobBuildComponentAction.CreateJobSelectInfoExtinguishFire(npc, fbExtinguish.TerrainBlock, null, NpcJobBuildComponentAction.CHECK_TYPE.NORMAL);
                if (!jsi.IsInvalid())
                {
                    Log.Writeln("JobInterruption executed!");
                    MainManager.NpcJobManager.NpcJobsSelectInfo.SelectNpcJob(jsi);
                    return;
                }
            }
        }
        else if (NpcJobManager.IsInRangedCombatJob(npc)) //ranged combat = keep range / avoid fire
        {
            FireBlock fbExtinguise = CheckDetectFireBlockOnPathCreature(npc, FIRE_DETECT_PATH_RANGE_NPC_COMBAT);
            if (fbExtinguise != null)
            {
                bool valid = TryCreateJobSelectInfoCombatRangeAvoidFireFull(npc, fbExtinguise);
            }
        }
        else if (!NpcJobManager.IsInMeleeCombatJob(npc))
        {
            FireBlock fbExtinguise = CheckDetectFireBlockOnPathCreature(npc, FIRE_DETECT_PATH_RANGE_NPC_COMBAT);
            if (fbExtinguise != null)
            {
                bool valid = TryCreateJobSelectInfoCombatWalkAvoidFireFull(npc, fbExtinguise);
            }
        }
    }

    /// <summary>
    /// Creates a flee job with the WATCH command, passing MIN_IGNITE_TIME and 3 to
    /// CreateJobSelectInfoFleeing.
    /// </summary>
    private static bool TryCreateJobSelectInfoCombatWalkAvoidFireFull(Creature creature, FireBlock fbExtinguish)
    {
        //try flee first (to stop fighting for other jitters from fire and long chase) - so NPC chases afterwards ...
        Vector3 maxDir = TryCreateFireFleeDirection(fbExtinguish, creature.LinkedMoveController.GetCurrentTerrainBlock());
        JobSelectInfo js = CreatureJobGoToTerrainBlock.CreateJobSelectInfoFleeing(creature, maxDir, CreatureJobGoToTerrainBlock.COMMAND_TYPE.WATCH, FireManager.MIN_IGNITE_TIME, 3);
        if (!js.IsInvalid())
        {
            Log.Writeln("JobInterruption executed!");
            MainManager.NpcJobManager.NpcJobsSelectInfo.SelectNpcJob(js);
            return true;
        }
        return false;
    }

    /// <summary>
    /// First tries a fire-free spot within nav radius 7 that yields a valid ranged combat job, sent
    /// as a combat range init. Otherwise it creates a WATCH flee with MIN_IGNITE_TIME and 10.
    /// </summary>
    private static bool TryCreateJobSelectInfoCombatRangeAvoidFireFull(Creature creature, FireBlock fbExtinguish)
    {
        //first check if free tile is close to enemy target and behind near walls! (NPC should use walls to deal with fire)
        JobSelectInfo js = TryCreateJobSelectInfoCombatRangeAvoidFire(creature);
        if (!js.IsInvalid())
        {
            Log.Writeln("JobInterruption executed!");
            // This job goes out through the network manager instead of through SelectNpcJob.
            MainManager.NetworkMainManager.NetworkNpcJobManager.SendNpcJobCombatRangeInit((NTS_NpcJobCombatRangeInit)js.NTS);
            return true;
        }

        //second try flee if combat free tile is available
        Vector3 maxDir = TryCreateFireFleeDirection(fbExtinguish, creature.LinkedMoveController.GetCurrentTerrainBlock());
        js = CreatureJobGoToTerrainBlock.CreateJobSelectInfoFleeing(creature, maxDir, CreatureJobGoToTerrainBlock.COMMAND_TYPE.WATCH, FireManager.MIN_IGNITE_TIME, 10);
        if (!js.IsInvalid())
        {
            Log.Writeln("JobInterruption executed!");
            MainManager.NpcJobManager.NpcJobsSelectInfo.SelectNpcJob(js);
            return true;
        }

        return false;
    }

    /// <summary>
    /// Candidates are tried in the order GetTerrainBlocksInNavSearch returns them; the first that
    /// yields a valid job wins.
    /// </summary>
    private static JobSelectInfo TryCreateJobSelectInfoCombatRangeAvoidFire(Creature creature)
    {
        List<TerrainBlock> terrainBlocks = TF.GetTerrainBlocksInNavSearch(creature.LinkedMoveController.GetCurrentTerrainBlock(), 7, TF.NVValidFunctionNoTerrainBlocksOnFire, true);
        foreach (TerrainBlock tb in terrainBlocks)
        {
            JobSelectInfo js = NpcJobCombatRange.CreateJobSelectInfoAI(creature, tb, creature.LinkedCreatureCombatController.StatusControllerTarget, false, -1f, true, true);
            if (!js.IsInvalid())
            {
                return js;
            }
        }

        return JobSelectInfo.Null();
    }

    /// <summary>
    /// Animals mirror NPCs but never extinguish. Idle animals flee from fire 3 path points ahead
    /// or, failing that, from any fire within nav radius 1, using the FLEE command with arguments 8
    /// and 10. Static animals never react.
    /// </summary>
    private static void TryMakeFireDetectActionAnimalServer(Animal animal)
    {
        //AVOID RECURSIONS
        if (animal.CreatureCombatController.IsFleeingActiveRunning || animal.CreatureCombatController.IsInAvoidFire)
        {
            return;
        }

        if (animal.IsStatic())
        {
            return;
        }

        if (!animal.CreatureCombatController.IsInCombatState)
        {
            //If not in combat, check if animal has fire in his way (fire will block the animal some turns before reaching the fire,
            //if it wasnt extinguished before by fireNTimer)
            FireBlock fbFleeOp = CheckDetectFireBlockOnPathCreature(animal, FIRE_DETECT_PATH_RANGE_ANIMAL);
            if (fbFleeOp != null)
            {
                Vector3 maxDir = TryCreateFireFleeDirection(fbFleeOp, animal.AnimalMoveController.GetCurrentTerrainBlock());
                JobSelectInfo js = CreatureJobGoToTerrainBlock.CreateJobSelectInfoFleeing(animal, maxDir, CreatureJobGoToTerrainBlock.COMMAND_TYPE.FLEE, 8f, 10);
                if (!js.IsInvalid())
                {
                    Log.Writeln("JobInterruption executed!");
                    MainManager.NpcJobManager.NpcJobsSelectInfo.SelectNpcJob(js);
                    return;
                }
            }

            //Animals only have a true or false fleeing flag, check if fire is in radius then!
            FireBlock fb = CheckDetectFireBlockInRadiusCreature(animal);
            if (fb != null)
            {
                Vector3 maxDir = TryCreateFireFleeDirection(fb, animal.AnimalMoveController.GetCurrentTerrainBlock());
                JobSelectInfo js = CreatureJobGoToTerrainBlock.CreateJobSelectInfoFleeing(animal, maxDir, CreatureJobGoToTerrainBlock.COMMAND_TYPE.FLEE, 8f, 10);
                if (!js.IsInvalid())
                {
                    Log.Writeln("JobInterruption executed!");
                    MainManager.NpcJobManager.NpcJobsSelectInfo.SelectNpcJob(js);
                    return;
                }
            }
        }
        else if (NpcJobManager.IsInRangedCombatJob(animal)) //ranged combat = keep range / avoid fire
        {
            FireBlock fbExtinguise = CheckDetectFireBlockOnPathCreature(animal, FIRE_DETECT_PATH_RANGE_ANIMAL_COMBAT);
            if (fbExtinguise != null)
            {
                bool valid = TryCreateJobSelectInfoCombatRangeAvoidFireFull(animal, fbExtinguise);
            }
        }
        else if (!NpcJobManager.IsInMeleeCombatJob(animal))
        {
            FireBlock fbExtinguise = CheckDetectFireBlockOnPathCreature(animal, FIRE_DETECT_PATH_RANGE_ANIMAL_COMBAT);
            if (fbExtinguise != null)
            {
                bool valid = TryCreateJobSelectInfoCombatWalkAvoidFireFull(animal, fbExtinguise);
            }
        }
    }

    /// <summary>
    /// Flee direction: unit vectors from this fire to other burning blocks within radius 2 are
    /// summed and negated. For example, fires at +x and +z give (1,0,1) and a flee direction of
    /// about (-0.71,0,-0.71). With no other fires, it points from the fire to the creature; if the
    /// creature has no block, or stands on the fire, it falls back to (0,0,1).
    /// </summary>
    private static Vector3 TryCreateFireFleeDirection(FireBlock fb, TerrainBlock terrainBlockCreature)
    {
        if (terrainBlockCreature == null)
        {
            return new Vector3(0, 0, 1);
        }

        //Create direction to avoid npc flee on path into "another fire" by coincidence, best would be if no firenode is found
        // if only one fire node is found, avoid flee from that...
        Vector3 maxDir = Vector3.zero;
        List<TerrainBlock> tb = TF.GetTerrainBlocksInYRadius(fb.TerrainBlock, FIRE_FLEE_RANGE);
        foreach (TerrainBlock item in tb)
        {
            FireBlock fbo = IsThereFireBlockToExtinguish(item);
            if (fbo != null && fbo != fb)
            {
                maxDir += Vector3.Normalize(fbo.TerrainBlock.TerrainBlockIndex - fb.TerrainBlock.TerrainBlockIndex);
            }
        }

        // maxDir is zero when no other fire was found or when the offsets cancel out, for example
        // fires at +x and -x.
        if (maxDir != Vector3.zero)
        {
            return -maxDir.normalized;
        }

        if (fb.TerrainBlock != terrainBlockCreature)
        {
            return Vector3.Normalize(terrainBlockCreature.TerrainBlockIndex - fb.TerrainBlock.TerrainBlockIndex);
        }

        return new Vector3(0, 0, 1);
    }

    /// <summary>
    /// Scans at most range path points starting at the navigator's current index (for example,
    /// index 5 and range 4 check points 5 to 8) and returns the first burning fire block. Returns
    /// null when there is no job or navigator.
    /// </summary>
    public static FireBlock CheckDetectFireBlockOnPathCreature(Creature creature, int range)
    {
        if (creature.LinkedCreatureJobController.CurrentJob == null)
        {
            return null;
        }

        TerrainPathNavigator tpn = creature.LinkedCreatureJobController.CurrentJob.TerrainPathNavigator;
        if (tpn == null)
        {
            return null;
        }

        FireBlock f = null;
        for (int i = tpn.CurrentPathIndex; i < tpn.TerrainPathPoints.Count && i < tpn.CurrentPathIndex + range; i++)
        {
            f = IsThereFireBlockToExtinguish(tpn.TerrainPathPoints[i].TerrainBlock);
            if (f != null)
            {
                break;
            }
        }

        return f;
    }

    /// <summary>
    /// Checks the blocks from a nav search of radius 1 around the creature and returns the first
    /// burning one.
    /// </summary>
    public static FireBlock CheckDetectFireBlockInRadiusCreature(Creature creature)
    {
        TerrainBlock currentTerrainBlock = creature.LinkedMoveController.GetCurrentTerrainBlock();
        if (currentTerrainBlock == null)
        {
            return null;
        }

        List<TerrainBlock> t_list = TF.GetTerrainBlocksInNavSearch(currentTerrainBlock, 1, null, false);
        foreach (var item in t_list)
        {
            FireBlock fb = IsThereFireBlockToExtinguish(item);
            if (fb != null)
            {
                return fb;
            }
        }
        return null;
    }

    /// <returns>True if the given block exists and is not on fire</returns>
    public static bool CheckTerrainBlockNpcJobValid(TerrainBlock terrainBlock)
    {
        if (terrainBlock == null)
        {
            return false;
        }

        if (terrainBlock.IsOnFire)
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// True only when the block's progress lock is held by an NPC whose fire detection reports that
    /// it is extinguishing; a lock held by anything else does not pause the fire.
    /// </summary>
    private static bool IsFireBlockInActiveExtinguish(FireBlock fb)
    {
        if (!fb.TProgressLock.IsLocked())
        {
            return false;
        }

        Npc npc = fb.TProgressLock.GetReferencedObject() as Npc;

        if (npc == null)
        {
            return false;
        }

        return npc.LinkedCreatureStatusController.StatusFireDetectionController.IsExinguishFire;
    }

    /// <summary>
    /// The terrain block's IsOnFire flag is checked first, so most blocks are rejected without a
    /// dictionary lookup; the fire block must also report IsOnFire itself.
    /// </summary>
    public static FireBlock IsThereFireBlockToExtinguish(TerrainBlock terrainBlock)
    {
        //quick check for all fireblocks
        if (terrainBlock == null || !terrainBlock.IsOnFire)
        {
            return null;
        }

        FireBlock fb = GetFireBlockAtIndex(terrainBlock);
        if (fb != null && fb.IsOnFire()) //control of fires when ignite or fire...
        {
            return fb;
        }

        return null;
    }

    /// <summary>
    /// Fire can deny or force npc tasks/changes
    /// </summary>
    public static bool IsTerrainBlockOnFire(TerrainBlock terrainBlock)
    {
        if (terrainBlock != null)
        {
            return terrainBlock.IsOnFire;
        }

        return false;
    }

    private static bool IsTerrainBlockUsedByActiveExtinguish()
    {
        return false;
    }

    //new basic NPC FIRE search
    public static FireBlock SearchFireBlockExtinguishNearTerrainBlock(Creature creature, TerrainBlock terrainBlockStart)
    {

        // Three passes from near to far: radial radius 1, nav search radius 4, then radial radius
        // 4. Each pass returns the first unlocked burning block that has a reachable standing
        // spot, so nearer fires win even when a later pass also contains them.
        if (terrainBlockStart == null)
        {
            return null;
        }

        List<TerrainBlock> terrainBlocks = null;
        terrainBlocks = TF.GetTerrainBlocksInYRadiusRadial(terrainBlockStart, 1);
        foreach (TerrainBlock terrainBlock in terrainBlocks)
        {
            FireBlock fb = CheckFireBlockExinguishNear(creature, terrainBlock);
            if (fb != null)
            {
                return fb;
            }
        }

        terrainBlocks = TF.GetTerrainBlocksInNavSearch(terrainBlockStart, EXTINGISH_SEARCH_RADIUS, null, false);
        foreach (TerrainBlock terrainBlock in terrainBlocks)
        {
            FireBlock fb = CheckFireBlockExinguishNear(creature, terrainBlock);
            if (fb != null)
            {
                return fb;
            }
        }

        terrainBlocks = TF.GetTerrainBlocksInYRadiusRadial(terrainBlockStart, EXTINGISH_SEARCH_RADIUS);
        foreach (TerrainBlock terrainBlock in terrainBlocks)
        {
            FireBlock fb = CheckFireBlockExinguishNear(creature, terrainBlock);
            if (fb != null)
            {
                return fb;
            }
        }

        return null;
    }

    /// <summary>
    /// A fire qualifies only if it burns, is not locked by another worker, and has a free
    /// neighbouring spot the creature can path to.
    /// </summary>
    private static FireBlock CheckFireBlockExinguishNear(Creature creature, TerrainBlock terrainBlock)
    {
        FireBlock fb = IsThereFireBlockToExtinguish(terrainBlock);
        if (fb == null)
        {
            return null;
        }
        if (fb.TProgressLock.IsLocked()) //is the fire locked by npc as target (or possibly other objects....)
        {
            return null;
        }

        float endRotation = 0f;
        TerrainBlock tbWayterrainBlockStopOnFireZone = SearchTerrainBlockExtinguishFireForMoveController(creature.LinkedMoveController, terrainBlock, ref endRotation);

        if (tbWayterrainBlockStopOnFireZone != null)
        {
            return fb;
        }

        return null;
    }

    /// <summary>
    /// Wraps the neighbour search and turns the chosen facing into a yaw; for example, EndRotation
    /// (-1,0,0) gives 270 degrees and (0,0,1) gives 0. A zero direction returns -1.
    /// </summary>
    public static TerrainBlock SearchTerrainBlockExtinguishFireForMoveController(MoveController moveController, TerrainBlock terrainBlockStart, ref float endRotationY)
    {
        Vector3 endRotation = new Vector3();
        TerrainBlock result = SearchTerrainBlocksAroundTerrainBlockForMoveController(moveController, terrainBlockStart, ref endRotation);

        if (result == null)
        {
            return null;
        }

        if (endRotation == Vector3.zero) //NO STRAIGHT MOVE
        {
            endRotationY = -1f;
        }
        else
        {
            endRotationY = Quaternion.LookRotation(endRotation, Vector3.up).eulerAngles.y;
        }

        return result;
    }

    /// <summary>
    /// Collects up to twelve standing spots: the four side neighbours of the fire block, of the
    /// block above it and of the block below it, keeping those valid for the move controller and
    /// not on fire. They are ordered by 3D distance from the creature's current block, and the
    /// first with a valid path is returned with its facing. The shared list is cleared on every
    /// exit.
    /// </summary>
    public static TerrainBlock SearchTerrainBlocksAroundTerrainBlockForMoveController(MoveController moveController, TerrainBlock terrainBlockStart, ref Vector3 endRotation)
    {
        terrainBlockMoveInfosSearch.Clear();

        TerrainBlock tbLoop = null;
        for (int y = 0; y < 3; y++)
        {
            if (y == 0)
            {
                tbLoop = terrainBlockStart;
            }

            if (y == 1)
            {
                tbLoop = TF.TerrainBlockTopBlock(terrainBlockStart);
            }

            if (y == 2)
            {
                tbLoop = TF.TerrainBlockBottomBlock(terrainBlockStart);
            }

            TerrainBlock tbR = TF.TerrainBlockRightBlock(tbLoop);
            TerrainBlock tbL = TF.TerrainBlockLeftBlock(tbLoop);
            TerrainBlock tbF = TF.TerrainBlockFrontBlock(tbLoop);
            TerrainBlock tbB = TF.TerrainBlockBackBlock(tbLoop);

            if (TF.IsTerrainBlockValidForMoveController(tbR) && !IsTerrainBlockOnFire(tbR))
            {
                terrainBlockMoveInfosSearch.Add(new TF.TerrainBlockMoveInfo() { TerrainBlock = tbR, EndRotation = new Vector3(-1, 0, 0), });
            }

            if (TF.IsTerrainBlockValidForMoveController(tbL) && !IsTerrainBlockOnFire(tbL))
            {
                terrainBlockMoveInfosSearch.Add(new TF.TerrainBlockMoveInfo() { TerrainBlock = tbL, EndRotation = new Vector3(1, 0, 0), });
            }

            if (TF.IsTerrainBlockValidForMoveController(tbF) && !IsTerrainBlockOnFire(tbF))
            {
                terrainBlockMoveInfosSearch.Add(new TF.TerrainBlockMoveInfo() { TerrainBlock = tbF, EndRotation = new Vector3(0, 0, -1), });
            }

            if (TF.IsTerrainBlockValidForMoveController(tbB) && !IsTerrainBlockOnFire(tbB))
            {
                terrainBlockMoveInfosSearch.Add(new TF.TerrainBlockMoveInfo() { TerrainBlock = tbB, EndRotation = new Vector3(0, 0, 1), });
            }
        }





        //Sort out by distance
        TDistanceSearch.Clear();
        foreach (TF.TerrainBlockMoveInfo tbmi in terrainBlockMoveInfosSearch)
        {
            TDistanceSearch.Add(tbmi, TF.GetTerrainBlockGlobalPosition(tbmi.TerrainBlock), 0f);
        }

        List<TDistanceMember> t_distances = TDistanceSearch.SearchSL(TF.GetTerrainBlockGlobalPosition(moveController.GetCurrentTerrainBlock()), TDistanceSearch.MODE.SEARCH_3D);
        foreach (TDistanceMember tdm in t_distances)
        {
            TF.TerrainBlockMoveInfo tbmi = (TF.TerrainBlockMoveInfo)tdm.ReferencedObject;

            //stop on one barrier...
            if (!TerrainPathManager.IsTerrainPathValidOnly(moveController, tbmi.TerrainBlock))
            {
                continue;
            }

            terrainBlockMoveInfosSearch.Clear();
            endRotation = tbmi.EndRotation;
            return tbmi.TerrainBlock;
        }


        terrainBlockMoveInfosSearch.Clear();
        return null;
    }

    //balancing for npc extinguish time
    public static float GetFireExtinguishTime(FireBlock fb)
    {
        // Work time for an NPC to put a fire out: a third of the ignite time, clamped to 5 to 18.
        // For example, ignite time 30 gives 10, 60 gives 18, and 9 gives 5. A null block gives the
        // minimum.
        if (fb == null)
        {
            return NPC_FIREBLOCK_EXTINGUISHTIME_MIN;
        }
        float ft = fb.CurrentIgniteTime / 3f;
        return Mathf.Clamp(ft, NPC_FIREBLOCK_EXTINGUISHTIME_MIN, NPC_FIREBLOCK_EXTINGUISHTIME_MAX);
    }

}
