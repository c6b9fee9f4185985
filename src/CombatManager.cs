/*
 * Resolves combat on the server and replays the outcome on clients. This covers ranged, flame,
 * rocket and melee hits and area explosions that damage creatures, trees, plants, build components
 * and item containers, along with target search, line of sight, cover and position finding. A shot
 * first casts against the cover layer, where CheckCover may stop it, then against the combat
 * layer. Damage then reaches targets through TryAddCombatStatusInjuryServer or through the
 * explosion pipeline. Explosions are queued so that blasts from item containers destroyed by a
 * blast join the chain before any normal damage is dealt. Static lists and raycast buffers are
 * shared scratch space that each user clears first, and StartColliderIgnore must be paired with
 * StopColliderIgnore around a single cast.
 */
using System.Collections.Generic;
using UnityEngine;

public static partial class CombatManager
{
    /// <summary>
    /// Measured between terrain block indices in TryForceMeleeCombatCreature, not in world units. A
    /// diagonal neighbour lies about 1.41 away and passes. A block two steps along one axis lies at
    /// 2 and is rejected. Forced melee therefore needs the two creatures on adjacent or diagonal
    /// blocks.
    /// </summary>
    public const float MELEE_ATTACK_RANGE = 1.9f;
    /// <summary>
    /// DamageBuildComponentFromCombatInfo divides weapon damage against a build component by this
    /// value before reducing health, so a hit worth 13 removes 4 health. Explosions and
    /// DamageBuildComponentDirectServer do not use this divider.
    /// </summary>
    public const float BC_DAMAGE_DIVIDER = 3.25f;
    /// <summary>
    /// DamageBuildComponentFromCombatInfoFlame divides flame fire damage against a build component
    /// by this value. 7 fire damage becomes 4 before the component's own fire cap from BCM is
    /// applied.
    /// </summary>
    public const float BC_DAMAGE_DIVIDER_FLAME = 1.75f;

    #region Create Creature Includes

    /// <summary>
    /// Lead window for CalculatePredictedTargetPosition, in world units from the shooter to the
    /// target's aim point. At or below the minimum no lead is added, and at or above the maximum
    /// the full lead applies. Between the two the lead grows linearly, so a distance of 2.45 gives
    /// half the lead.
    /// </summary>
    private const float MIN_PREDICT_DIST = 1.75f;
    private const float MAX_PREDICT_DIST = 3.15f;

    #endregion Create Creature Includes

    #region CombatExplosion

    /// <summary>
    /// Shared result buffer for both overlap passes of an explosion. Physics.OverlapSphereNonAlloc
    /// stores at most 256 colliders, so colliders beyond that in a crowded blast are not seen. The
    /// normal pass sets the slots it used back to null when it finishes.
    /// </summary>
    private static Collider[] collidersExplosionHit = new Collider[256];
    /// <summary>
    /// Status controllers already handled by the current overlap pass. One object can own several
    /// colliders, and cover colliders are mapped to their build component. This list keeps each
    /// object to a single damage entry per blast, and each pass clears it first.
    /// </summary>
    private static List<StatusController> statusControllersExplosionHit = new List<StatusController>();
    /// <summary>
    /// Per-kind damage entries gathered during one normal explosion pass. They are then handed to
    /// StatusManager or to TryDamageBuildComponentsFromExplosionServer. Each pass clears them at
    /// its start, and the flame helpers reuse the tree, plant and build component lists for single
    /// entries.
    /// </summary>
    private static List<CombatExplosionEffectInfo> combatExplosionEffectInfosCreatures = new List<CombatExplosionEffectInfo>();
    private static List<CombatExplosionEffectInfo> combatExplosionEffectInfosTerrainTrees = new List<CombatExplosionEffectInfo>();
    private static List<CombatExplosionEffectInfo> combatExplosionEffectInfosTerrainPlants = new List<CombatExplosionEffectInfo>();
    private static List<CombatExplosionEffectInfo> combatExplosionEffectInfosBuildComponents = new List<CombatExplosionEffectInfo>();
    /// <summary>
    /// Build components and trees that the current blast removes outright. Both lists go together
    /// to BuildStructureManager.DestroyBuildComponentsFromExplosionServer.
    /// </summary>
    private static List<BuildComponent> buildComponentsDestroyed = new List<BuildComponent>();
    private static List<TerrainTree> terrainTreesDestroyed = new List<TerrainTree>();

    /// <summary>
    /// Result of damaging one build component without destroying it. Health is the absolute health
    /// left after the hit, not the damage dealt, so receivers set it rather than subtract it.
    /// FireDamage is added to the component's fire damage separately.
    /// </summary>
    public struct BuildComponentDamageInfo
    {
        public BuildComponent BuildComponent;
        public float Health;
        public float FireDamage;

        /// <summary>
        /// Appends to the given list without clearing it, resolving each network ID through
        /// NTIdentityManager. Consumers such as DamageBuildComponents test BuildComponent for null
        /// before using it.
        /// </summary>
        public static void ConvertFromNTS(NTS_BuildComponentDamageWT[] nts, List<BuildComponentDamageInfo> buildComponentDamageInfos)
        {
            for (int i = 0; i < nts.Length; i++)
            {
                buildComponentDamageInfos.Add(new BuildComponentDamageInfo()
                {
                    BuildComponent = NTIdentityManager.GetObjectAs<BuildComponent>(nts[i].NTIdentityIDObject),
                    Health = nts[i].CurrentHealth,
                    FireDamage = nts[i].FireDamage
                });
            }
        }
    }

    /// <summary>
    /// Damage that one blast or flame applies to one object. For creatures the values are already
    /// scaled by distance, by the target's defences and by the dealer's fire modifier. For build
    /// components and item containers, the target's item defences are applied later, when the entry
    /// is consumed.
    /// </summary>
    public struct CombatExplosionEffectInfo
    {
        public StatusController StatusController;
        public float ImmobilizedTime;
        public float ExplosionDamage;
        public float FireDamage;
        public float IngniteDamage;
        public float BurnTime;
        public float AcidDamage;
        public bool IsExploded;
    }

    /// <summary>
    /// One queued explosion. TryAddCombatExplosionServer first collects all of these, including
    /// blasts from item containers the chain destroys, and only then runs each one.
    /// </summary>
    public struct CombatExplosionSpawnInfo
    {
        public Vector3 Position;
        public Collider HitCollider;
        /// <summary>
        /// Any object with a combat controller, or null. With no controller
        /// CombatController.TryGetCombatControllerOfObject yields no modifiers, so the fire factor
        /// stays at 1.
        /// </summary>
        public object DamageDealer;
        public float DamageFactor;
        public PSIExplosion PSIExplosion;
        /// <summary>
        /// Item and owner of the exploding source. NTSpawnExplosion reads them to post a log
        /// message when the owner is the main owner and the item is a build component. A default
        /// value carries neither.
        /// </summary>
        public NTS_ExplosionInfo NtsEI;
    }

    /// <summary>
    /// Explosion queue of the current TryAddCombatExplosionServer call. It grows while it is being
    /// walked, because destroyed item containers append their own blasts.
    /// </summary>
    private static List<CombatExplosionSpawnInfo> combatExplosionSpawnInfos = new List<CombatExplosionSpawnInfo>();
    /// <summary>
    /// Surviving build components of the current blast, each with its new health.
    /// TryDamageBuildComponentsFromExplosionServer fills it on the server, and the network message
    /// fills it on clients. It is read while BuildStructureManager runs and cleared right after.
    /// </summary>
    private static List<BuildComponentDamageInfo> buildComponentDamageInfos = new List<BuildComponentDamageInfo>();
    /// <summary>
    /// Position and effect ID of the last normal explosion run on this machine, exposed through
    /// GetExplosionPosition and GetExplosionID.
    /// </summary>
    private static Vector3 explosionPosition;
    private static int explosionID;

    // Where and along which normal the last rocket hit, read by the projectiles after TryHitFromRocket.
    public static Vector3 LastRocketHitPoint;
    public static Vector3 LastRocketHitDirection;

    #endregion CombatExplosion

    #region ItemContainer

    /// <summary>
    /// Item containers hit by the current collect pass, each with distance-scaled damage before the
    /// container's own defences are applied.
    /// </summary>
    private static List<CombatExplosionEffectInfo> combatExplosionEffectInfosItemContainers = new List<CombatManager.CombatExplosionEffectInfo>();
    /// <summary>
    /// Containers whose health reached zero during collection. All of them are destroyed in one
    /// call after the whole chain has been gathered.
    /// </summary>
    private static List<ItemContainer> itemContainersToDestroy = new List<ItemContainer>();

    #endregion ItemContainer

    #region DestroyBuildComponentsFromExplosion

    /// <summary>
    /// Damage dealer of the destruction currently running in BuildStructureManager. It is set just
    /// before each destroy call and reset to null right after, so it holds a value only during that
    /// call.
    /// </summary>
    public static object BUILDSTRUCTURE_DAMAGEDEALER = null;

    #endregion DestroyBuildComponentsFromExplosion

    #region TryHitStatusController

    /// <summary>
    /// Fixed buffer for Physics.RaycastNonAlloc, which stores at most 256 hits in no guaranteed
    /// order. Results are copied into rayCastHitsNonAlloc and sorted by distance before use.
    /// </summary>
    private static RaycastHit[] rayCastHitsNonAllocA = new RaycastHit[256];
    private static List<RaycastHit> rayCastHitsNonAlloc = new List<RaycastHit>(256);
    /// <summary>
    /// Single-entry list reused by the overloads that take one forbidden owner ID. It lets them
    /// call the list-based versions without allocating a new list.
    /// </summary>
    private static List<int> ownerIdsforbiddenSL = new List<int>();

    #endregion TryHitStatusController

    #region TryAttackBuildComponent

    /// <summary>
    /// Enabled flags saved by StartColliderIgnore, one for each entry of the ignored collider list
    /// and in the same order. StopColliderIgnore uses them to restore the colliders by index.
    /// </summary>
    private static List<bool> collidersIgnoreOldEnabledStates = new List<bool>();

    #endregion TryAttackBuildComponent

    #region CalculateRangeAndPathItemContainer

    /// <summary>
    /// A class rather than a struct, so the scoring loop in
    /// CaluclateRangeItemContainerPositionMeleeOrdered can change Value on the stored objects while
    /// iterating with foreach.
    /// </summary>
    private class ItemContainerSearchStruct
    {
        public TerrainBlock TerrainBlock;
        public float EndRotation;
        /// <summary>
        /// Score of a candidate block; the highest score wins. Distance rank, axis alignment and
        /// occupancy penalties all feed into it.
        /// </summary>
        public int Value;
        public bool IsAxies;
    }

    /// <summary>
    /// Candidates of the last ordered search, cleared at the start of each search.
    /// </summary>
    private static List<ItemContainerSearchStruct> itemContainerSearchStructs = new List<ItemContainerSearchStruct>();
    /// <summary>
    /// Shared result of GetSouroundingReachableTerrainBlocks. Every call clears and refills it, so
    /// a caller holding the returned list loses its contents on the next call.
    /// </summary>
    private static List<TerrainBlock> terrainBlockSourounding = new List<TerrainBlock>();

    /// <summary>
    /// ALL takes the nearest valid neighbour block. AXIES_FIRST first tries neighbours in the
    /// container's row or column, and only then diagonal ones.
    /// </summary>
    public enum ITEMCONTAINER_POSITION_SEARCH_MODE
    {
        ALL,
        AXIES_FIRST
    }

    #region TryAddCombatAOEFromCreature

    /// <summary>
    /// Targets gathered by TryAttackMeleeAOEFromCreature before any of them is attacked, so the
    /// attacks do not change the set being collected.
    /// </summary>
    private static List<StatusController> statusControllersAOE = new List<StatusController>();

    #endregion TryAddCombatAOEFromCreature

    #region IsStatusControllerVisibleRayCastAll

    /// <summary>
    /// Minimum spacing between successive cover hit points. Distances are compared squared, so hits
    /// closer than 0.025 units to the previous cover hit (under 0.000625 squared) are treated as
    /// the same surface and skipped.
    /// </summary>
    private static float COVER_HITPOINT_CHECK = 0.025f;

    /// <summary>
    /// Cover between a shooter and a target, as found by IsHitCover. It holds one entry per
    /// distinct build component on the line and the combined chance that a shot passes all of them.
    /// </summary>
    public class CombatHitVizualizeInfo
    {
        public float ChanceOfThroughFinal = 0;
        public List<CombatHitCoverInfo> CombatHitCoverInfos = new List<CombatHitCoverInfo>();

        /// <summary>
        /// IsHitCover uses this to count a build component only once, even when several of its
        /// colliders lie on the ray.
        /// </summary>
        public bool ContainsBuildComponent(BuildComponent buildComponent)
        {
            foreach (CombatHitCoverInfo chci in CombatHitCoverInfos)
            {
                if (chci.BuildComponent == buildComponent)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Multiplies the pass chances of all entries, treating the covers as independent: 0.8 and
        /// 0.5 give 0.4. With no entries the result is 1.
        /// </summary>
        public void Recalculate()
        {
            ChanceOfThroughFinal = 1f;
            foreach (CombatHitCoverInfo chci in CombatHitCoverInfos)
            {
                ChanceOfThroughFinal *= chci.ChanceOfThrough;
            }
        }
    }

    public partial class CombatHitCoverInfo
    {
        /// <summary>
        /// The cover component, its hit point and its ray distance. ChanceOfThrough is the chance
        /// from CaluclateChanceOfCoverGoThrough at that distance.
        /// </summary>
        public BuildComponent BuildComponent;
        public Vector3 Position;
        public float Distance;
        public float ChanceOfThrough;
    }

    #endregion IsStatusControllerVisibleRayCastAll

    #endregion CalculateRangeAndPathItemContainer

    #region CalculateRangeHuntingPosition

    /// <summary>
    /// ALL takes the nearest valid neighbour block of the target. AXIES_NEAREST takes the nearest
    /// valid one and, if it is diagonal to the target, moves to an adjacent axis-aligned neighbour
    /// when one is reachable.
    /// </summary>
    public enum HUNT_POSITION_SEARCH_MODE
    {
        ALL, AXIES_NEAREST
    }

    #endregion CalculateRangeHuntingPosition

    /// <summary>
    /// Finishes the job of every NPC whose combat target is the given creature, using the
    /// no-longer-to-kill reason. Arguments that are not creatures return at once. Only
    /// NpcManager.Npcs is searched, so animals aiming at the creature keep their jobs.
    /// </summary>
    public static void CheckCombatStopWhenImmobilizeChange(object referencedObject)
    {
        Creature creature = referencedObject as Creature;
        if (creature == null)
        {
            return;
        }
        // The target is compared by status controller, because that is what each NPC's combat
        // controller stores as its target.
        CreatureStatusController statusController = Creature.TryGetStatusControllerOfCreature(creature);
        for (int i = 0; i < NpcManager.Npcs.Count; ++i)
        {
            Npc npc = NpcManager.Npcs[i];
            if (npc.CreatureCombatController.StatusControllerTarget == statusController)
            {
                NpcJobManager.FinishJobServer(npc, JobBase.JOB_FINISHREASON_NO_LONGER_TO_KILL);
            }
        }
    }

    #region ToggleCombatWatchIdle

    /// <summary>
    /// Client request to toggle an NPC's combat state. The wanted state is the opposite of the
    /// current one. The wait flag set here blocks further requests until NTSetNpcCombatState clears
    /// it.
    /// </summary>
    public static void SetNpcCombatWatchStateClient(Npc npc)
    {
        if (npc.CreatureCombatController.IsWFSV())
        {
            return;
        }
        npc.CreatureCombatController.SetIsWFSV(true);

        bool wantedState = !npc.CreatureCombatController.IsInCombatState;
        MainManager.NetworkMainManager.NetworkNpcJobManager.SendNpcSetCombatStateClient(new NTS_NpcSetCombatState()
        {
            NTIdentityIDNpc = npc.NTIdentity.ID,
            IsInCombatState = wantedState
        });
    }

    /// <summary>
    /// Same toggle request for an animal's defend state. The animal's ID travels in the
    /// NTIdentityIDNpc field of the shared message, and the same wait flag blocks repeated
    /// requests.
    /// </summary>
    public static void SetAnimalDefendStateClient(Animal animal)
    {
        if (animal.CreatureCombatController.IsWFSV())
        {
            return;
        }
        animal.CreatureCombatController.SetIsWFSV(true);

        bool wantedState = !animal.CreatureCombatController.IsInCombatState;
        MainManager.NetworkMainManager.NetworkNpcJobManager.SendNpcSetCombatStateClient(new NTS_NpcSetCombatState()
        {
            NTIdentityIDNpc = animal.NTIdentity.ID,
            IsInCombatState = wantedState
        });
    }

    /// <summary>
    /// Asks for a specific state. The one-argument version requests the opposite of the current
    /// state, so sending it only when the current state differs from value moves toward value. A
    /// null NPC, or a state already equal to value, sends nothing.
    /// </summary>
    public static void SetNpcCombatWatchStateClient(Npc npc, bool value)
    {
        if (npc == null)
        {
            return;
        }
        if (npc.CreatureCombatController.IsInCombatState == value)
        {
            return;
        }

        SetNpcCombatWatchStateClient(npc);
    }

    /// <summary>
    /// Animal counterpart of the setter above. It has the same null and equal-state early exits
    /// before toggling through SetAnimalDefendStateClient.
    /// </summary>
    public static void SetAnimalCombatWatchStateClient(Animal animal, bool value)
    {
        if (animal == null)
        {
            return;
        }
        if (animal.CreatureCombatController.IsInCombatState == value)
        {
            return;
        }

        SetAnimalDefendStateClient(animal);
    }

    /// <summary>
    /// Server side of a combat state request. The checks run one after another and each failing
    /// check overwrites InvalidType, so the last failure wins: a blocked creature already in the
    /// wanted state ends with 2. Rejected and accepted requests are both applied locally and sent
    /// with SendNpcSetCombatStateServer. NTSetNpcCombatState clears the wait flag in either case.
    /// </summary>
    public static void NTSetNpcCombatStateServer(NTS_NpcSetCombatState nts)
    {
        Creature creature = NTIdentityManager.GetObjectAs<Creature>(nts.NTIdentityIDNpc);
        if (creature == null)
        {
            return;
        }
        CreatureCombatController cController = Creature.TryGetCombatControllerOfCreature(creature);

        if (creature.IsInteractionBlocked())
        {
            nts.InvalidType = 1;
        }
        if (cController.IsInCombatState == nts.IsInCombatState)
        {
            nts.InvalidType = 2;
        }
        // Animals also need the owner's defend-mode trust action; without it the request is
        // rejected with code 3.
        if (creature is Animal)
        {
            if (AITameManager.GetNpcTrustActionByTrustActionType(creature as Animal, AITameManager.TRUST_ACTION_TYPE.DEFEND_MODE, creature.NTIdentity.OwnerID) == null)
            {
                nts.InvalidType = 3;
            }
        }

        // A rejected request still runs NTSetNpcCombatState so the reason is logged and the flag
        // cleared, but it gets no job change.
        if (nts.InvalidType != 0)
        {
            NTSetNpcCombatState(nts);

            MainManager.NetworkMainManager.NetworkNpcJobManager.SendNpcSetCombatStateServer(nts);
            return;
        }

        // Accepted path: apply and broadcast the new state, then give the creature a forced go-to
        // job on its current block so its current activity is replaced.
        NTSetNpcCombatState(nts);

        MainManager.NetworkMainManager.NetworkNpcJobManager.SendNpcSetCombatStateServer(nts);

        MoveController mController = Creature.TryGetMoveControllerOfCreature(creature);
        TerrainBlock tb = mController.GetCurrentTerrainBlock();

        // Entering combat passes -1 as the wait time, and leaving combat passes
        // WAITTIME_DONOTHING. The job's NTS is sent through SendJobGoToTerrainBlock.
        JobSelectInfo jsi = CreatureJobGoToTerrainBlock.CreateJobSelectInfoForced(creature, nts.IsInCombatState ? -1f : CreatureJobGoToTerrainBlock.WAITTIME_DONOTHING);
        MainManager.NetworkMainManager.NetworkNpcJobManager.SendJobGoToTerrainBlock((NTS_CreatureJobGoToTerrainBlockInit)jsi.NTS, false);
    }

    public static void NTSetNpcCombatStateClient(NTS_NpcSetCombatState nts)
    {
        NTSetNpcCombatState(nts);
    }

    /// <summary>
    /// Applied on the server and on clients alike. The wait flag is cleared before anything else,
    /// so a rejected request unlocks the client. Invalid messages only log their reason. Valid ones
    /// set the combat state and, for a creature of the main owner, also play the matching sound and
    /// refresh its tools. TryReInitExistingCreatureS runs in both cases.
    /// </summary>
    private static void NTSetNpcCombatState(NTS_NpcSetCombatState nts)
    {
        Creature creature = NTIdentityManager.GetObjectAs<Creature>(nts.NTIdentityIDNpc);
        CreatureCombatController cController = Creature.TryGetCombatControllerOfCreature(creature);
        cController.SetIsWFSV(false);

        if (nts.InvalidType != 0)
        {
            if (nts.InvalidType == 1)
            {
                Log.Writeln(Log.ERROR, "CombatStateSet Invalid: " + creature.CreatureControlInfo.FirstName + " | Interaction blocked");
            }
            else if (nts.InvalidType == 2)
            {
                Log.Writeln(Log.ERROR, "CombatStateSet Invalid: " + creature.CreatureControlInfo.FirstName + " | Same State");
            }
            else if (nts.InvalidType == 3)
            {
                Log.Writeln(Log.ERROR, "CombatStateSet Invalid: " + creature.CreatureControlInfo.FirstName + " | Defend Mode invalid");
            }
            else
            {
                Log.Writeln(Log.ERROR, "CombatStateSet Invalid: " + creature.CreatureControlInfo.FirstName + " | Unknown");
            }
        }
        else
        {
            cController.SetCombatState(nts.IsInCombatState);

            // NPCs and animals of the main owner share the same sound keys and both refresh their
            // tools after the change.
            if (creature.NTIdentity.IsMainOwner() && creature is Npc)
            {
                if (nts.IsInCombatState)
                {
                    AudioKeys.Play("aui_ingame_colonist_to_combatstate");
                }
                else
                {
                    AudioKeys.Play("aui_ingame_colonist_from_combatstate");
                }
                (creature as Npc).UpdateTools();
            }
            if (creature.NTIdentity.IsMainOwner() && creature is Animal)
            {
                if (nts.IsInCombatState)
                {
                    AudioKeys.Play("aui_ingame_colonist_to_combatstate");
                }
                else
                {
                    AudioKeys.Play("aui_ingame_colonist_from_combatstate");
                }
                (creature as Animal).UpdateTools();
            }
        }

        PlayerNpcController.TryReInitExistingCreatureS(creature);
    }

    #endregion ToggleCombatWatchIdle

    #region CreateCreature

    /// <summary>
    /// Sets the combat state only when the creature has a combat controller and the state actually
    /// changes, so repeated calls do not resend SetCombatState.
    /// </summary>
    public static void SetCreatureInCombatState(Creature creature, bool value)
    {
        CreatureCombatController creatureCombatController = Creature.TryGetCombatControllerOfCreature(creature);
        if (creatureCombatController != null)
        {
            if (creatureCombatController.IsInCombatState != value)
            {
                creatureCombatController.SetCombatState(value);
            }
        }
    }

    /// <summary>
    /// The rules run in order. A component hostile to the attacker's AI player is allowed, and so
    /// is one covered by an AI player connection default between the two owners. Otherwise the
    /// component must belong to ownerID: own test targets are allowed, and other own components
    /// only when IsAttackingOwnBCs is set.
    /// </summary>
    public static bool CheckAttackBuildComponentValid(BuildComponent b, CreatureCombatController cController, int ownerID)
    {
        if (AIF.IsAIControllerHostileToAIPlayerID(b, cController.CombatViewController.StatusController.ReferencedObject))
        {
            return true;
        }

        if (AIPlayerManager.IsAIPlayerConnectionDefault(b.NTIdentity.OwnerID, ownerID))
        {
            return true;
        }

        //assert main owner
        if (b.NTIdentity.OwnerID != ownerID)
        {
            return false;
        }

        if (b is BuildComponentTestTarget)
        {
            return true;
        }

        return cController.IsAttackingOwnBCs;
    }

    /// <summary>
    /// Burns creatures touched by flame particles. Collisions with no status controller, or with a
    /// controller that is not a creature's, are skipped. Trees, plants and build components are not
    /// handled here.
    /// </summary>
    public static void TryBurnStatusControllerServer(List<ParticleCollisionEvent> burnCollisionEvents, object damageDealer, float damageFactor)
    {
        foreach (ParticleCollisionEvent pce in burnCollisionEvents)
        {
            StatusController statusController = StatusController.IsHitStatusControllerComponent(pce.colliderComponent);
            if (statusController == null)
            {
                continue;
            }

            if (statusController is CreatureStatusController)
            {
                CreatureStatusController cStatusController = (CreatureStatusController)statusController;
                StatusManager.BurnStatusControllerServer(cStatusController, damageDealer, damageFactor);
            }
        }
    }

    #endregion CreateCreature

    #region Create Creature Includes

    /// <summary>
    /// Spawns the resting projectile after a rocket hit. The rotation looks back along the flight
    /// direction. The message is sent to clients before the server spawns its own copy from the
    /// same message, so both sides use one time stamp.
    /// </summary>
    public static void TrySpawnPOProjectileStayServer(Item itemRocket, Vector3 position, Vector3 direction)
    {
        NTS_CombatPOProjectileStay nts = new NTS_CombatPOProjectileStay()
        {
            TimeStamp = NTTimeManager.NTTimeGame,
            Position = position,
            Rotation = Quaternion.LookRotation(-direction, Vector3.up),
            ItemID = itemRocket.PSIItem.ID,
        };
        MainManager.NetworkMainManager.NetworkCombatManager.SendCombatPOProjectileStayServer(nts);
        TrySpawnPOProjectileStay(nts);
    }

    public static void TrySpawnPOProjectileStayClient(NTS_CombatPOProjectileStay nts)
    {
        TrySpawnPOProjectileStay(nts);
    }

    /// <summary>
    /// The item must be an ItemRocket, because its KeyRadiationObject selects the pooled object;
    /// the cast fails for any other item.
    /// </summary>
    public static void TrySpawnPOProjectileStay(NTS_CombatPOProjectileStay nts)
    {
        Item item = ItemDataBase.GetItemByID(nts.ItemID);
        POProjectileStay poProjectileStay = (POProjectileStay)ProjectileManager.GetPoolObjectStay(((ItemRocket)item).KeyRadiationObject);
        // ReInit receives no owner, the item, and the position, rotation and time stamp taken from
        // the message.
        poProjectileStay.ReInit(null, item, nts.Position, nts.Rotation, nts.TimeStamp);
        poProjectileStay.ActivateObject();
    }

    /// <summary>
    /// Unit direction toward the predicted target point, using the full lead factor of 1.
    /// </summary>
    public static Vector3 CalculatePredictedDirection(Vector3 positionThis, float speedThis, StatusController statusControllerTarget)
    {
        Vector3 positionTarget = CalculatePredictedTargetPosition(positionThis, speedThis, statusControllerTarget, 1f);

        return (positionTarget - positionThis).normalized;
    }

    /// <summary>
    /// Aims ahead of a moving creature. Non-creatures, and creatures whose mover has reached its
    /// end, get the plain aim point. Otherwise the lead is the target's run-adjusted speed along
    /// its forward, times the flight time dist / shotSpeed, scaled by the distance window and a
    /// correction. Example: speed 2 with a run bonus of 0.25 gives 2.5, and distance 3 at shot
    /// speed 10 gives 0.3. The window gives (3 - 1.75) / 1.4 ≈ 0.89, so the lead is about 0.67
    /// units before correction.
    /// </summary>
    public static Vector3 CalculatePredictedTargetPosition(Vector3 positionThis, float shotSpeed, StatusController statusControllerTarget, float factor = 1f)
    {
        Creature targetCreature = statusControllerTarget.ReferencedObject as Creature;
        Vector3 positionTargetFinal = statusControllerTarget.GetAimMiddlePosition();
        if (targetCreature == null)
        {
            return positionTargetFinal;
        }
        if (targetCreature.LinkedMoveController.LastReached)
        {
            return positionTargetFinal;
        }

        // RUN_SPEED_GENERAL is a bonus added to 1, so 0.25 makes the assumed speed 25% higher.
        float factorRun = 1f + NpcAttributeManager.GetFinalNpcAttributeInfosValue(targetCreature, NpcAttributeManager.ATT_MOD.RUN_SPEED_GENERAL);
        float targetSpeed = targetCreature.LinkedMoveController.speed * factorRun;

        float distLastPathTarget = (positionTargetFinal - positionThis).magnitude;
        float dt = distLastPathTarget / shotSpeed;
        float hiddenFactor = 0f;
        if (distLastPathTarget > MIN_PREDICT_DIST && distLastPathTarget < MAX_PREDICT_DIST)
        {
            hiddenFactor = (distLastPathTarget - MIN_PREDICT_DIST) / (MAX_PREDICT_DIST - MIN_PREDICT_DIST);
        }
        else if (distLastPathTarget >= MAX_PREDICT_DIST)
        {
            hiddenFactor = 1f;
        }
        // Targets at or inside MIN_PREDICT_DIST get no lead, because the window factor stays at 0.
        if (hiddenFactor == 0f)
        {
            return positionTargetFinal;
        }

        Vector3 forwardTarget = targetCreature.transform.forward;
        // Target point after moving for the whole flight time. Comparing its distance with the
        // current one tells whether the target is moving away from the shooter or toward it.
        Vector3 scndPosition = positionTargetFinal + forwardTarget * targetSpeed * dt;
        float dist2ndTarget = (scndPosition - positionThis).magnitude;
        float estimatedPathLength = dist2ndTarget - distLastPathTarget;

        // Ratio of the two distances, clamped to 0.5..1.5. A target running away gets a longer
        // lead and one running in gets a shorter lead. A zero distance leaves the factor at 1 and
        // avoids dividing by zero.
        float correctionFactor = 1f;
        if (distLastPathTarget != 0f && dist2ndTarget != 0f)
        {
            correctionFactor = Mathf.Clamp(dist2ndTarget / distLastPathTarget, 0.5f, 1.5f);
        }

        // factor lets callers shorten or lengthen the final lead. CalculatePredictedDirection
        // passes 1.
        Vector3 positionPredicted = positionTargetFinal + forwardTarget * targetSpeed * dt * hiddenFactor * correctionFactor * factor;

        return positionPredicted;
    }

    #endregion Create Creature Includes

    #region DestroyBuildComponent

    /// <summary>
    /// Turns buildComponentDamageInfos into network entries, with index i of the array matching
    /// index i of the list. Only components that exist and are not destroyed are filled.
    /// </summary>
    public static NTS_BuildComponentDamageWT[] GetBuildComponentDamageInfos()
    {
        NTS_BuildComponentDamageWT[] nts = new NTS_BuildComponentDamageWT[buildComponentDamageInfos.Count];

        for (int i = 0; i < buildComponentDamageInfos.Count; i++)
        {
            if (buildComponentDamageInfos[i].BuildComponent != null)
            {
                if (!buildComponentDamageInfos[i].BuildComponent.BuildComponentStatusController.IsDestroyed)
                {
                    nts[i] = new NTS_BuildComponentDamageWT()
                    {
                        NTIdentityIDObject = buildComponentDamageInfos[i].BuildComponent.NTIdentity.ID,
                        CurrentHealth = buildComponentDamageInfos[i].Health,
                        FireDamage = buildComponentDamageInfos[i].FireDamage
                    };
                }
            }
        }

        return nts;
    }

    public static Vector3 GetExplosionPosition()
    {
        return explosionPosition;
    }

    public static int GetExplosionID()
    {
        return explosionID;
    }

    /// <summary>
    /// Appends resolved entries to the shared buildComponentDamageInfos.
    /// NT_BUILDSTRUCTURE_DestroyEClient clears the list before and after calling this.
    /// </summary>
    private static void ConvertBuildComponentDamageInfos(NTS_BuildComponentDamageWT[] nts)
    {
        for (int i = 0; i < nts.Length; i++)
        {
            buildComponentDamageInfos.Add(new BuildComponentDamageInfo()
            {
                BuildComponent = NTIdentityManager.GetObjectAs<BuildComponent>(nts[i].NTIdentityIDObject),
                Health = nts[i].CurrentHealth,
                FireDamage = nts[i].FireDamage
            });
        }
    }

    public static void CheckBuildComponentsExplodeServer(List<BuildComponent> buildComponents)
    {
    }

    /// <summary>
    /// Special explosion projectiles created by buildcomponets, i.e. explosive barrels
    /// </summary>
    /// <param name="buildComponent"></param>
    public static void CheckBuildComponentExplodeServer(BuildComponent buildComponent)
    {
        // Only components with an active build explosion info blow up. The blast is placed at that
        // info's Position on the component and has no hit collider or dealer. No creature gets
        // direct-hit values, and the fire factor is 1. It carries the item and owner for the log
        // message.
        if (!buildComponent.ItemBuildComponent.PSIBuildExplosionInfo.IsActive)
        {
            return;
        }

        Vector3 pTarget = BuildingManager.GetPointOfBuildComponent(buildComponent, buildComponent.ItemBuildComponent.PSIBuildExplosionInfo.Position);
        float damageFactor = 1f;
        PSIExplosion psiExplosion = buildComponent.ItemBuildComponent.PSIBuildExplosionInfo.PSIExplosion;
        NTS_ExplosionInfo nts;
        nts = new NTS_ExplosionInfo();
        nts.ItemID = buildComponent.ItemBuildComponent.PSIItem.ID;
        nts.OwnerID = buildComponent.NTIdentity.OwnerID;
        TryAddCombatExplosionServer(pTarget, null, null, damageFactor, psiExplosion, nts);
    }

    #endregion DestroyBuildComponent

    #region DestroyBuildComponentsFromExplosion

    /// <summary>
    /// Rocket step from position to nextPosition. The cover layer is tested first: CheckCover
    /// returns true when the rocket stops there, because the cover is the aimed component or a
    /// seeded roll blocks it. Otherwise the combat layer is cast with the ignored colliders
    /// disabled. Any stop records LastRocketHitPoint and LastRocketHitDirection and returns true,
    /// but only the server queues the explosion.
    /// </summary>
    public static bool TryHitFromRocket(Vector3 position, Vector3 nextPosition, object damageDealer, float damageFactor, PSIExplosion psiExplosion, int seed, ProjectileAimHitInfo pahi = null, List<Collider> collidersToIgnore = null)
    {
        Vector3 direction = nextPosition - position;
        Ray ray = new Ray(position, direction);
        float range = direction.magnitude;

        if (Physics.Raycast(ray, out RaycastHit hit, range, MainManager.Constants.LAYERMASK_COMBAT_COVER))
        {
            CombatController cController = CombatController.TryGetCombatControllerOfObject(damageDealer);
            BuildComponentCoverController bccCover = BuildComponentCoverController.IsHitCoverController(hit);
            if (CheckCover(bccCover, pahi, damageDealer, hit.point, CombatManager.GetFinalCombatRangeForceValue(cController), seed))
            {
                if (NTSettings.IsServer())
                {
                    // The explosion center comes from GetRightRocketHitPosition, not the raw hit
                    // point, so the blast starts outside the struck collider.
                    TryAddCombatExplosionServer(GetRightRocketHitPosition(hit), hit.collider, damageDealer, damageFactor, psiExplosion);
                }

                LastRocketHitPoint = hit.point;
                LastRocketHitDirection = hit.normal;
                return true;
            }
        }

        // Collider ignoring applies only around the combat-layer cast; the cover cast above sees
        // every collider.
        StartColliderIgnore(collidersToIgnore);
        bool returnVal = Physics.Raycast(ray, out hit, range, MainManager.Constants.LAYERMASK_COMBAT);
        StopColliderIgnore(collidersToIgnore);

        if (returnVal)
        {
            if (NTSettings.IsServer())
            {
                TryAddCombatExplosionServer(GetRightRocketHitPosition(hit), hit.collider, damageDealer, damageFactor, psiExplosion);
            }

            LastRocketHitPoint = hit.point;
            LastRocketHitDirection = hit.normal;
            return true;
        }
        return false;
    }

    /// <summary>
    /// Otherwise the rocket could get stuck inside a statuscontroller with convexhull "dead" colliders (i.e. raycastble but not for counter check)
    /// </summary>
    /// <param name="hit"></param>
    /// <returns></returns>
    private static Vector3 GetRightRocketHitPosition(RaycastHit hit)
    {
        // A creature hit is moved to the creature's own position, 0.1 units up. Any other hit is
        // pushed 0.1 units off the surface along its normal, so the blast center lies outside the
        // collider.
        StatusController sc = StatusController.IsHitStatusController(hit);
        if (sc is CreatureStatusController)
        {
            return sc.transform.position + new Vector3(0, 0.1f, 0);
        }

        return hit.point + hit.normal * 0.1f;
    }

    /// <summary>
    /// Entry point for a server explosion. Phase one walks the queue and lets each blast damage
    /// item containers. Containers that reach zero health append their own blasts to the same
    /// queue, so a chain of containers is gathered completely. Destroyed containers are then
    /// removed together and NPC jobs are rechecked. Phase two runs the full damage of every queued
    /// blast in queue order.
    /// </summary>
    public static void TryAddCombatExplosionServer(Vector3 position, Collider hitCollider, object damageDealer, float damageFactor, PSIExplosion psiExplosion, NTS_ExplosionInfo ntsEI = new NTS_ExplosionInfo())
    {
        // Both lists belong to this call and are cleared on entry, so nothing from an earlier
        // explosion leaks in.
        combatExplosionSpawnInfos.Clear();
        itemContainersToDestroy.Clear();

        AddCombatExplosionSpawnInfo(position, hitCollider, damageDealer, damageFactor, psiExplosion, ntsEI);

        // The loop reads Count on each pass, so blasts appended by
        // TryDestroyItemContainersFromExplosionServer during the walk are collected too.
        for (int i = 0; i < combatExplosionSpawnInfos.Count; ++i)
        {
            TryCollectCombatExplosionSpawnInfos(combatExplosionSpawnInfos[i]);
        }
        ItemCreator.DestroyItemContainerServer(itemContainersToDestroy, ItemCreator.DESTROY_TYPE.EXPLODED);
        // Jobs are rechecked, and finished jobs executed, after the containers are gone and before
        // any blast deals its normal damage.
        NpcJobManager.CheckAllJobsValidServer();
        NpcJobFinishController npcJobFinishController = NpcJobManager.NpcJobFinishControllerServer;
        NpcJobManager.ExecuteNpcJobFinishControllerServer();

        // Phase two: the normal damage and any SE explosions of each queued blast, starting with
        // the original one.
        foreach (CombatExplosionSpawnInfo cesi in combatExplosionSpawnInfos)
        {
            TryAddCombatExplosionServer(cesi);
        }
    }

    /// <summary>
    /// Collect pass for one queued blast. It overlaps the blast's widest range on the cover and
    /// combat layer and damages only item containers. It then resolves the containers that reach
    /// zero health.
    /// </summary>
    private static void TryCollectCombatExplosionSpawnInfos(CombatExplosionSpawnInfo c)
    {
        statusControllersExplosionHit.Clear();
        combatExplosionEffectInfosItemContainers.Clear();

        // GetHighestRange makes one overlap wide enough for every effect type of the blast; the
        // per-effect ranges are applied afterwards.
        int count = Physics.OverlapSphereNonAlloc(c.Position, c.PSIExplosion.GetHighestRange(), collidersExplosionHit, MainManager.Constants.LAYERMASK_COMBAT_COVER);

        for (int i = 0; i < count; i++)
        {
            StatusController statusController = StatusController.IsHitStatusController(collidersExplosionHit[i]);

            TryDamageItemContainerFromExplosion(statusController, c.Position, c.PSIExplosion, c.DamageFactor, c.DamageDealer);
        }
        // Containers of this blast are resolved after the overlap, so chained blasts are queued in
        // the order their containers were collected.
        TryDestroyItemContainersFromExplosionServer(NTTimeManager.NTTimeGame, c.DamageDealer);
    }

    /// <summary>
    /// Each container is handled once per collect pass. Damage falls off linearly with distance
    /// from the blast to the container's aim point, from the y value at the center to the x value
    /// at the range edge. Range 4, distance 1 and damage (10, 50) give factor 0.75 and 10 + 0.75 *
    /// 40 = 40. A range of 0, or a distance at or beyond the range, gives 0, not the x value.
    /// </summary>
    private static void TryDamageItemContainerFromExplosion(StatusController statusController, Vector3 position, PSIExplosion psi, float damageFactor, object damageDealer)
    {
        if (!(statusController is ItemContainerStatusController))
        {
            return;
        }
        if (statusControllersExplosionHit.Contains(statusController))
        {
            return;
        }

        statusControllersExplosionHit.Add(statusController);

        CombatController cController = CombatController.TryGetCombatControllerOfObject(damageDealer);
        float factorFireDamage = 1f;

        // The dealer's fire modifier applies to fire damage only; a dealer without a combat
        // controller keeps the factor of 1.
        if (cController != null)
        {
            factorFireDamage = CombatManager.GetFinalCombatFireDamageModifier(cController);
        }

        // outside the collision shape of the object, but inside the collider sphere
        float dist = Vector3.Magnitude(position - statusController.GetAimMiddlePosition());
        float factorExplosionDamage = psi.ExplosionRange == 0 ? 0 : 1 - Mathf.Clamp01(dist / psi.ExplosionRange);
        float factorFireRange = psi.FireRange == 0 ? 0 : 1 - Mathf.Clamp01(dist / psi.FireRange);
        float factorAcidDamage = psi.AcidRange == 0 ? 0 : 1 - Mathf.Clamp01(dist / psi.AcidRange);

        float finalExplosionDamage = factorExplosionDamage == 0 ? 0 : psi.ExplosionDamage.x + factorExplosionDamage * (psi.ExplosionDamage.y - psi.ExplosionDamage.x);
        float finalFireDamage = factorFireRange == 0 ? 0 : psi.FireDamage.x + factorFireRange * (psi.FireDamage.y - psi.FireDamage.x);
        float finalAcidDamage = factorAcidDamage == 0 ? 0 : psi.AcidDamage.x + factorAcidDamage * (psi.AcidDamage.y - psi.AcidDamage.x);

        finalFireDamage *= factorFireDamage;

        combatExplosionEffectInfosItemContainers.Add(new CombatManager.CombatExplosionEffectInfo()
        {
            StatusController = statusController,
            ExplosionDamage = finalExplosionDamage,
            FireDamage = finalFireDamage,
            AcidDamage = finalAcidDamage,
        });
    }

    /// <summary>
    /// Applies container defences to each collected entry and sums the three damage types into one
    /// health loss, clamped at 0. A container whose health reaches zero explodes once, marked by
    /// IsExploded. It queues a blast sized by its fill level and is listed for destruction.
    /// </summary>
    private static void TryDestroyItemContainersFromExplosionServer(long timeStamp, object damageDealer)
    {
        for (int i = 0; i < combatExplosionEffectInfosItemContainers.Count; i++)
        {
            ItemContainerStatusController sc = (ItemContainerStatusController)combatExplosionEffectInfosItemContainers[i].StatusController;
            ItemContainer targetItemContainer = sc.ReferencedObject as ItemContainer;

            PSIItemDefenceInfo pDefenceInfoMin = sc.GetItemDefenceInfo();
            float factorExplosionDefence = (100 - pDefenceInfoMin.ExplosionDefence) / 100;
            float factorFireDefence = (100 - pDefenceInfoMin.FireDefence) / 100;
            float factorAcidDefence = (100 - pDefenceInfoMin.AcidDefence) / 100;

            float finalDamage = combatExplosionEffectInfosItemContainers[i].ExplosionDamage * factorExplosionDefence
                + combatExplosionEffectInfosItemContainers[i].FireDamage * factorFireDefence
                + combatExplosionEffectInfosItemContainers[i].AcidDamage * factorAcidDefence;
            Log.Writeln(sc + " | " + finalDamage);
            // The health loss is clamped at zero, so a destroyed container never ends with
            // negative health on this path.
            float newCurrentHealth = Mathf.Clamp(sc.CurrentHealth - finalDamage, 0f, float.MaxValue);
            sc.CurrentHealth = newCurrentHealth;

            if (newCurrentHealth <= 0)
            {
                // The container was already exploded through another path, such as
                // TryExplodeItemContainer. Skipping it keeps one container from queueing two
                // blasts.
                if (sc.IsExploded)
                {
                    continue;
                }
                sc.IsExploded = true;

                //replicate DestroyItemContainerServer
                float containerFactor = Mathf.Clamp01((float)targetItemContainer.ItemSlot.ItemUnit.Count / targetItemContainer.ItemSlot.ItemUnit.Item.PSIResource.MaxPerSlot);
                PSIExplosionDynamic psiExplosion = targetItemContainer.ItemSlot.ItemUnit.Item.PSIResourceStatus.PSIExplosionDynamic;
                PSIExplosion psiExplosionNew = CreatePSIExplosionFromDynamic(psiExplosion, containerFactor);
                // Queued at the container's aim point with damage factor 1 and the original
                // dealer, so it belongs to the same chain and credits the same attacker.
                AddCombatExplosionSpawnInfo(targetItemContainer.ItemContainerStatusController.GetAimMiddlePosition(), null, damageDealer, 1f, psiExplosionNew);
                itemContainersToDestroy.Add(targetItemContainer);
            }
        }
    }

    /// <summary>
    /// Adds one entry to the shared queue. The default NTS_ExplosionInfo carries no item or owner,
    /// so chained blasts post no log message.
    /// </summary>
    private static void AddCombatExplosionSpawnInfo(Vector3 position, Collider hitCollider, object damageDealer, float damageFactor, PSIExplosion psiExplosion, NTS_ExplosionInfo ntsEI = new NTS_ExplosionInfo())
    {
        CombatExplosionSpawnInfo ces = new CombatManager.CombatExplosionSpawnInfo
        {
            Position = position,
            HitCollider = hitCollider,
            DamageDealer = damageDealer,
            DamageFactor = damageFactor,
            PSIExplosion = psiExplosion,
            NtsEI = ntsEI,
        };
        combatExplosionSpawnInfos.Add(ces);
    }

    /// <summary>
    /// Normal blast damage comes first, then SE explosions through RadiationManager when the
    /// explosion defines any.
    /// </summary>
    private static void TryAddCombatExplosionServer(CombatExplosionSpawnInfo c)
    {
        TryAddCombatExplosionNormalServerNT(c.Position, c.HitCollider, c.DamageDealer, c.DamageFactor, c.PSIExplosion, c.NtsEI);

        if (c.PSIExplosion.PSIExplosionSEs.Count != 0)
        {
            TryAddCombatExplosionSEsServer(c.Position, c.HitCollider, c.DamageDealer, c.DamageFactor, c.PSIExplosion, c.NtsEI);
        }
    }

    private static void TryAddCombatExplosionSEsServer(Vector3 position, Collider hitCollider, object damageDealer, float damageFactor, PSIExplosion psiExplosion, NTS_ExplosionInfo ntsEI)
    {
        RadiationManager.NTSpawnSEExplosionServer(psiExplosion, position, damageDealer, hitCollider);
    }

    /// <summary>
    /// Full damage of one blast. It overlaps the widest range on the cover, combat and plant layers
    /// and builds damage entries per creature, tree, plant and build component. It stores the blast
    /// position and ID and applies creature, tree and plant entries through StatusManager. Build
    /// component damage and destruction follow, with the dealer exposed in
    /// BUILDSTRUCTURE_DAMAGEDEALER. Finally the effect is sent to clients when no build component
    /// was in range, and it is spawned locally.
    /// </summary>
    private static void TryAddCombatExplosionNormalServerNT(Vector3 position, Collider hitCollider, object damageDealer, float damageFactor, PSIExplosion psiExplosion, NTS_ExplosionInfo ntsEI)
    {
        statusControllersExplosionHit.Clear();
        combatExplosionEffectInfosCreatures.Clear();
        combatExplosionEffectInfosTerrainTrees.Clear();
        combatExplosionEffectInfosTerrainPlants.Clear();
        combatExplosionEffectInfosBuildComponents.Clear();
        buildComponentsDestroyed.Clear();
        terrainTreesDestroyed.Clear();

        // Object whose collider the projectile actually struck. Only creatures use it, to receive
        // the direct-hit values instead of distance falloff. It is null for blasts without a hit
        // collider.
        StatusController statusControllerDirect = StatusController.IsHitStatusController(hitCollider);
        TerrainTree tt = TerrainTree.IsHitTerrainTree(hitCollider);
        // A tree struck directly is destroyed outright by explosions that ask for it.
        // TryDamageTerrainTreeFromExplosion then skips it because it is already in
        // terrainTreesDestroyed.
        if (psiExplosion.IsDestroyTreeOnHit)
        {
            if (tt != null)
            {
                terrainTreesDestroyed.Add(tt);
            }
        }

        // Plants are on their own layer, which is added here so they receive blast damage.
        int layerMask = (int)MainManager.Constants.LAYERMASK_COMBAT_COVER | (int)MainManager.Constants.LAYERMASK_PLANTS;

        int count = Physics.OverlapSphereNonAlloc(position, psiExplosion.GetHighestRange(), collidersExplosionHit, layerMask);

        for (int i = 0; i < count; i++)
        {
            StatusController statusController = StatusController.IsHitStatusController(collidersExplosionHit[i]);
            // A cover collider stands for its build component, so the cover and body colliders of
            // one component share a single dedup entry.
            BuildComponentCoverController bcCover = BuildComponentCoverController.IsHitCoverController(collidersExplosionHit[i]);
            if (bcCover != null)
            {
                statusController = bcCover.BuildComponent.BuildComponentStatusController;
            }

            // Each helper returns at once for status controllers of other kinds, so every collider
            // reaches at most one of them.
            TryDamageCreaturesFromExplosion(statusControllerDirect, statusController, position, psiExplosion, damageFactor, damageDealer);

            TryDamageTerrainTreeFromExplosion(statusControllerDirect, statusController, position, psiExplosion, damageFactor, damageDealer);

            TryDamageTerrainPlantFromExplosion(statusControllerDirect, statusController, position, psiExplosion, damageFactor, damageDealer);

            TryDamageBuildComponentsFromExplosion(statusController, position, psiExplosion, damageFactor, damageDealer);
        }

        // Stored before the StatusManager and BuildStructureManager calls below, so they can read
        // the blast through GetExplosionPosition and GetExplosionID.
        explosionPosition = position;
        explosionID = psiExplosion.ExplosionEffectID;

        // Creatures, trees and plants are applied before any build component is damaged or
        // destroyed.
        StatusManager.ExplodeStatusControllerServer(combatExplosionEffectInfosCreatures, damageDealer, position);
        StatusManager.ExplodeStatusControllerTerrainTreesServer(combatExplosionEffectInfosTerrainTrees, damageDealer, position);
        StatusManager.ExplodeStatusControllerTerrainPlantsServer(combatExplosionEffectInfosTerrainPlants, damageDealer, position);

        //BuildComponents
        buildComponentDamageInfos.Clear();
        // Fills buildComponentsDestroyed with components at zero health and
        // buildComponentDamageInfos with the survivors and their new health.
        TryDamageBuildComponentsFromExplosionServer(combatExplosionEffectInfosBuildComponents, NTTimeManager.NTTimeGame);

        // Repair jobs are checked against the damaged components before destruction runs.
        NpcJobManager.GetAllNpcsAffectedRepairServer(buildComponentDamageInfos);
        // The dealer is visible to BuildStructureManager only for the duration of this call.
        BUILDSTRUCTURE_DAMAGEDEALER = damageDealer;
        BuildStructureManager.DestroyBuildComponentsFromExplosionServer(buildComponentsDestroyed, terrainTreesDestroyed);
        BUILDSTRUCTURE_DAMAGEDEALER = null;
        buildComponentDamageInfos.Clear();

        // Clears the used buffer slots, so the static array no longer refers to this blast's
        // colliders.
        for (int i = 0; i < count; i++)
        {
            collidersExplosionHit[i] = null;
        }

        // When build components were in range, no NTS_CombatSpawnExplosion is sent from here. The
        // local effect below still spawns in both cases.
        if (combatExplosionEffectInfosBuildComponents.Count == 0)
        {
            MainManager.NetworkMainManager.NetworkCombatManager.SendCombatSpawnExplosion(new NTS_CombatSpawnExplosion()
            {
                Position = position,
                ExplosionEffectID = psiExplosion.ExplosionEffectID,
                FireSpawnRange = psiExplosion.FireSpawnRange,
                FirePower = psiExplosion.FirePower,
                FireIgniteTime = psiExplosion.FireIgniteTime,
                TimeStamp = NTTimeManager.NTTimeGame,
                NTS_ExplosionInfo = ntsEI
            });
        }

        // The server spawns the visual, audio and fire for itself, using the current game time as
        // the seed.
        NTSpawnExplosion(position, psiExplosion.FireSpawnRange, psiExplosion.FirePower, psiExplosion.FireIgniteTime, psiExplosion.ExplosionEffectID, NTTimeManager.NTTimeGame, ntsEI);
    }

    /// <summary>
    /// Applies a ready list of build component entries outside a full blast, as the flame path
    /// does. An empty list returns after clearing the destroy lists. It does not clear
    /// buildComponentDamageInfos on entry, so it expects earlier users to have left it empty. It
    /// also returns early when nothing was destroyed or damaged.
    /// </summary>
    public static void ExplodeStatusControllerBuildComponentsServer(List<CombatExplosionEffectInfo> combatExplosionEffectInfos, object damageDealer, bool isSpawnExplosion = true)
    {
        buildComponentsDestroyed.Clear();
        terrainTreesDestroyed.Clear();

        if (combatExplosionEffectInfos.Count == 0)
        {
            return;
        }

        TryDamageBuildComponentsFromExplosionServer(combatExplosionEffectInfos, NTTimeManager.NTTimeGame);

        if (buildComponentsDestroyed.Count == 0 && buildComponentDamageInfos.Count == 0)
        {
            return;
        }

        // Same order as in a full blast: repair checks, then destruction with the dealer exposed,
        // then the damage list is emptied.
        NpcJobManager.GetAllNpcsAffectedRepairServer(buildComponentDamageInfos);
        BUILDSTRUCTURE_DAMAGEDEALER = damageDealer;
        BuildStructureManager.DestroyBuildComponentsFromExplosionServer(buildComponentsDestroyed, terrainTreesDestroyed, isSpawnExplosion);
        BUILDSTRUCTURE_DAMAGEDEALER = null;
        buildComponentDamageInfos.Clear();
    }

    /// <summary>
    /// Plays an explosion effect and fire at a position without dealing damage and without sending
    /// anything to clients.
    /// </summary>
    public static void TryAddSpawnExplosionDirect(Vector3 position, PSIExplosion psiExplosion, int itemID = -1, int ownerID = -1)
    {
        NTSpawnExplosion(position, psiExplosion.FireSpawnRange, psiExplosion.FirePower, psiExplosion.FireIgniteTime, psiExplosion.ExplosionEffectID, NTTimeManager.NTTimeGame, new NTS_ExplosionInfo()
        {
            ItemID = itemID,
            OwnerID = ownerID
        });
    }

    public static void NTSpawnExplosionClient(NTS_CombatSpawnExplosion nts)
    {
        NTSpawnExplosion(nts.Position, nts.FireSpawnRange, nts.FirePower, nts.FireIgniteTime, nts.ExplosionEffectID, nts.TimeStamp, nts.NTS_ExplosionInfo);
    }

    /// <summary>
    /// Client replay of a build structure destruction. It fills the damage list and the dealer
    /// global exactly as the server does around its own BuildStructureManager call, then resets
    /// both. It spawns the explosion effect if the message asks for it, with no item or owner info.
    /// </summary>
    public static void NT_BUILDSTRUCTURE_DestroyEClient(NTS_BUILDSTRUCTURE_DestroyE nts)
    {
        buildComponentDamageInfos.Clear();
        ConvertBuildComponentDamageInfos(nts.NTS_BuildComponentDamageWTs);
        BUILDSTRUCTURE_DAMAGEDEALER = NTIdentityManager.GetObjectAs<object>(nts.NTIdentityIDDamageDealer);

        BuildStructureManager.NTDestroyClient(nts);

        BUILDSTRUCTURE_DAMAGEDEALER = null;
        buildComponentDamageInfos.Clear();

        if (nts.IsSpawnExplosion)
        {
            NTSpawnExplosion(nts.ExplosionPosition, nts.FireSpawnRange, nts.FirePower, nts.FireIgniteTime, nts.ExplosionEffectID, nts.TimeStamp, new NTS_ExplosionInfo());
        }
    }

    /// <summary>
    /// Visual, audio and fire part of an explosion, run on the server and on clients. The pooled
    /// effect is moved and activated, and its audio is played at the position. Only the server adds
    /// fire around the terrain block. A log message linked to the position is added when the
    /// source's owner is the main owner and its item is a build component.
    /// </summary>
    private static void NTSpawnExplosion(Vector3 position, float fireSpawnRange, Vector2 firePower, float fireIgniteTime, int explosionID, long timeStamp, NTS_ExplosionInfo ntsEI)
    {
        // Both the pooled effect and EffectsExplosion are looked up by the explosion effect ID.
        PoolObject pe = ProjectileManager.GetPoolObjectExplosion(explosionID);
        pe.transform.position = position;
        pe.ActivateObject();

        EffectExplosion ee = ProjectileManager.EffectsExplosion[explosionID];
        AudioManager.PlayRandomTAudioClipAt(ee.PSIAudioInfo, position);

        TerrainBlock tb = TF.GetTerrainBlockByGlobalPosition(position);

        if (NTSettings.IsServer())
        {
            // timestamp as seed to get same results on client and server
            TRandom.InitState((int)timeStamp);

            // Fire is placed between InitState and RestoreState, so the random sequence used
            // elsewhere continues unchanged afterwards.
            FireManager.AddFireExplosionServer(tb, fireSpawnRange, firePower, fireIgniteTime);

            TRandom.RestoreState();
        }

        if (ntsEI.OwnerID == NTSettings.MAIN_OWNER_ID)
        {
            ItemBuildComponent item = ItemDataBase.GetItemByID<ItemBuildComponent>(ntsEI.ItemID);
            if (item != null)
            {
                LogInfo.AddMsgLinkedPosition(LanguageManager.CreateMsg("ui_ingame_logmsg_machine_exploded",
                new LMColorMsg()
                {
                    Msg = item.PSIItem.Title,
                    Color = MainManager.Constants.COLOR_LM_RED
                }),
                position);
            }
        }
    }

    #endregion DestroyBuildComponentsFromExplosion

    #region DamageStatusController

    /// <summary>
    /// Applies every surviving entry of buildComponentDamageInfos with its absolute health and fire
    /// damage. An empty list returns at once, and missing or destroyed components are skipped.
    /// </summary>
    public static void DamageBuildComponents(long timeStamp, object damageDealer)
    {
        if (buildComponentDamageInfos.Count == 0)
        {
            return;
        }

        string debugString = "Damaged:" +
        "\n- BuildComponents: " + buildComponentDamageInfos.Count;

        for (int i = 0; i < buildComponentDamageInfos.Count; i++)
        {
            if (buildComponentDamageInfos[i].BuildComponent != null)
            {
                if (!buildComponentDamageInfos[i].BuildComponent.BuildComponentStatusController.IsDestroyed)
                {
                    DamageBuildComponent(buildComponentDamageInfos[i].BuildComponent, buildComponentDamageInfos[i].Health, buildComponentDamageInfos[i].FireDamage, timeStamp, damageDealer);
                }
            }
        }

        Log.Writeln(Log.INFO, debugString);
    }

    /// <summary>
    /// Creature damage for one blast. Explosion, fire and poisoning defences are chosen by facing
    /// through CaluclateEffectDefenceDefence and turned into multipliers. Defence 30 gives 0.3 and
    /// a multiplier of 0.7, while defence of 100 or more gives 0. Each creature is handled once per
    /// pass.
    /// </summary>
    private static void TryDamageCreaturesFromExplosion(StatusController statusControllerDirect, StatusController statusController, Vector3 position, PSIExplosion psi, float damageFactor, object damageDealer)
    {
        if (!(statusController is CreatureStatusController))
        {
            return;
        }
        if (statusControllersExplosionHit.Contains(statusController))
        {
            return;
        }

        statusControllersExplosionHit.Add(statusController);

        CreatureCombatController cController = Creature.TryGetCombatControllerOfCreature(statusController.ReferencedObject);

        // The direction passed runs from the blast to the creature, the same convention as the
        // flight direction of an incoming shot.
        float defenceExplosion = CaluclateEffectDefenceDefence(GetFinalCombatExplosionDefenceValueAll(cController),
                                                                GetFinalCombatExplosionDefenceValueShield(cController),
                                                                statusController.GetAimMiddlePosition() - position,
                                                                cController) / 100f;
        float defenceFire = CaluclateEffectDefenceDefence(GetFinalCombatFireDefenceValueAll(cController),
                                                            GetFinalCombatFireDefenceValueShield(cController),
                                                            statusController.GetAimMiddlePosition() - position,
                                                            cController) / 100;
        float defencePoisoning = CaluclateEffectDefenceDefence(GetFinalCombatPoisoningDefenceValueAll(cController),
                                                                GetFinalCombatPoisoningDefenceValueShield(cController),
                                                                statusController.GetAimMiddlePosition() - position,
                                                                cController) / 100f;

        //Defence 0 -> 1 (not less then front shield -> defence without shield)
        defenceExplosion = Mathf.Clamp01(1f - defenceExplosion);
        defenceFire = Mathf.Clamp01(1f - defenceFire);
        defencePoisoning = Mathf.Clamp01(1f - defencePoisoning);

        // Fire and ignite damage also scale by the dealer's fire modifier; a dealer without a
        // combat controller keeps 1.
        CombatController cControllerDamageDealer = CombatController.TryGetCombatControllerOfObject(damageDealer);
        float factorFireDamage = 1f;

        if (cControllerDamageDealer != null)
        {
            factorFireDamage = CombatManager.GetFinalCombatFireDamageModifier(cControllerDamageDealer);
        }

        //directly next to the center of explosion
        if (statusControllerDirect != null && statusControllerDirect == statusController)
        {
            // Direct hit: each creature-specific value of -1 falls back to the upper end of the
            // normal range, the value at the blast center. No distance falloff applies.
            float directExplosionDamage = psi.ExplosionDamageDirectCreature == -1 ? psi.ExplosionDamage.y : psi.ExplosionDamageDirectCreature;
            float directFireDamage = psi.FireDamageDirectCreature == -1 ? psi.FireDamage.y : psi.FireDamageDirectCreature;
            float directIngniteDamage = psi.IngniteDamageDirectCreature == -1 ? psi.IngniteDamage.y : psi.IngniteDamageDirectCreature;
            float directAcidDamage = psi.AcidDamageDirectCreature == -1 ? psi.AcidDamage.y : psi.AcidDamageDirectCreature;
            float directImmobilizedTime = psi.ImmobilizedTimeDirectCreature == -1 ? psi.ImmobilizedTime.y : psi.ImmobilizedTimeDirectCreature;
            // Burn time is not scaled by distance or by defence.
            float directBurnTime = psi.FireBurnTime;

            directExplosionDamage *= defenceExplosion;
            directFireDamage *= defenceFire * factorFireDamage;
            directIngniteDamage *= defenceFire * factorFireDamage;
            directAcidDamage *= defencePoisoning;

            combatExplosionEffectInfosCreatures.Add(new CombatManager.CombatExplosionEffectInfo()
            {
                StatusController = statusController,
                ExplosionDamage = directExplosionDamage,
                FireDamage = directFireDamage,
                IngniteDamage = directIngniteDamage,
                BurnTime = directBurnTime,
                AcidDamage = directAcidDamage,
                ImmobilizedTime = directImmobilizedTime,
            });
            return;
        }

        // outside the collision shape of the object, but inside the collider sphere
        float dist = Vector3.Magnitude(position - statusController.GetAimMiddlePosition());
        // The same linear falloff applies per effect, each with its own range. With
        // ImmobolizedRange 5 and distance 2 the factor is 0.6, so an immobilized time of (1, 3)
        // gives 1 + 0.6 * 2 = 2.2.
        float factorExplosionDamage = psi.ExplosionRange == 0 ? 0 : 1 - Mathf.Clamp01(dist / psi.ExplosionRange);
        float factorFireRange = psi.FireRange == 0 ? 0 : 1 - Mathf.Clamp01(dist / psi.FireRange);
        float factorIngniteDamage = psi.IngniteRange == 0 ? 0 : 1 - Mathf.Clamp01(dist / psi.IngniteRange);
        float factorAcidDamage = psi.AcidRange == 0 ? 0 : 1 - Mathf.Clamp01(dist / psi.AcidRange);
        float factorImmobilized = psi.ImmobolizedRange == 0 ? 0 : 1 - Mathf.Clamp01(dist / psi.ImmobolizedRange);

        float finalExplosionDamage = factorExplosionDamage == 0 ? 0 : psi.ExplosionDamage.x + factorExplosionDamage * (psi.ExplosionDamage.y - psi.ExplosionDamage.x);
        float finalFireDamage = factorFireRange == 0 ? 0 : psi.FireDamage.x + factorFireRange * (psi.FireDamage.y - psi.FireDamage.x);
        float finalIngniteDamage = factorIngniteDamage == 0 ? 0 : psi.IngniteDamage.x + factorIngniteDamage * (psi.IngniteDamage.y - psi.IngniteDamage.x);
        float finalAcidDamage = factorAcidDamage == 0 ? 0 : psi.AcidDamage.x + factorAcidDamage * (psi.AcidDamage.y - psi.AcidDamage.x);
        float finalImmobilizedTime = factorImmobilized == 0 ? 0 : psi.ImmobilizedTime.x + factorImmobilized * (psi.ImmobilizedTime.y - psi.ImmobilizedTime.x);
        float finalBurnTime = psi.FireBurnTime;

        finalExplosionDamage *= defenceExplosion;
        finalFireDamage *= defenceFire * factorFireDamage;
        finalIngniteDamage *= defenceFire * factorFireDamage;
        finalAcidDamage *= defencePoisoning;

        combatExplosionEffectInfosCreatures.Add(new CombatManager.CombatExplosionEffectInfo()
        {
            StatusController = statusController,
            ExplosionDamage = finalExplosionDamage,
            FireDamage = finalFireDamage,
            IngniteDamage = finalIngniteDamage,
            BurnTime = finalBurnTime,
            AcidDamage = finalAcidDamage,
            ImmobilizedTime = finalImmobilizedTime,
        });
    }

    /// <summary>
    /// Tree damage for one blast. Burned trees, and trees already destroyed by this blast, are
    /// skipped. Only the dealer's fire modifier is applied here; tree defences are not part of this
    /// calculation.
    /// </summary>
    private static void TryDamageTerrainTreeFromExplosion(StatusController statusControllerDirect, StatusController statusController, Vector3 position, PSIExplosion psi, float damageFactor, object damageDealer)
    {
        if (!(statusController is TerrainTreeStatusController))
        {
            return;
        }
        if (statusControllersExplosionHit.Contains(statusController))
        {
            return;
        }

        TerrainTreeStatusController attackedSC = (TerrainTreeStatusController)statusController;

        if (attackedSC.TerrainTree.IsBurned())
        {
            return;
        }

        // A tree struck directly with IsDestroyTreeOnHit is already listed for destruction and
        // gets no extra damage entry.
        if (terrainTreesDestroyed.Contains(attackedSC.TerrainTree))
        {
            return;
        }

        statusControllersExplosionHit.Add(statusController);

        CombatController cController = CombatController.TryGetCombatControllerOfObject(damageDealer);
        float factorFireDamage = 1f;

        if (cController != null)
        {
            factorFireDamage = CombatManager.GetFinalCombatFireDamageModifier(cController);
        }

        float dist = Vector3.Magnitude(position - statusController.GetAimMiddlePosition());
        float factorExplosionDamage = psi.ExplosionRange == 0 ? 0 : 1 - Mathf.Clamp01(dist / psi.ExplosionRange);
        float factorFireRange = psi.FireRange == 0 ? 0 : 1 - Mathf.Clamp01(dist / psi.FireRange);
        float factorIngniteDamage = psi.IngniteRange == 0 ? 0 : 1 - Mathf.Clamp01(dist / psi.IngniteRange);
        float factorAcidDamage = psi.AcidRange == 0 ? 0 : 1 - Mathf.Clamp01(dist / psi.AcidRange);

        float finalExplosionDamage = factorExplosionDamage == 0 ? 0 : psi.ExplosionDamage.x + factorExplosionDamage * (psi.ExplosionDamage.y - psi.ExplosionDamage.x);
        float finalFireDamage = factorFireRange == 0 ? 0 : psi.FireDamage.x + factorFireRange * (psi.FireDamage.y - psi.FireDamage.x);
        float finalIngniteDamage = factorIngniteDamage == 0 ? 0 : psi.IngniteDamage.x + factorIngniteDamage * (psi.IngniteDamage.y - psi.IngniteDamage.x);
        float finalAcidDamage = factorAcidDamage == 0 ? 0 : psi.AcidDamage.x + factorAcidDamage * (psi.AcidDamage.y - psi.AcidDamage.x);
        float finalBurnTime = psi.FireBurnTime;

        finalFireDamage *= factorFireDamage;
        finalIngniteDamage *= factorFireDamage;

        combatExplosionEffectInfosTerrainTrees.Add(new CombatManager.CombatExplosionEffectInfo()
        {
            StatusController = statusController,
            ExplosionDamage = finalExplosionDamage,
            FireDamage = finalFireDamage,
            IngniteDamage = finalIngniteDamage,
            BurnTime = finalBurnTime,
            AcidDamage = finalAcidDamage,
        });
    }

    /// <summary>
    /// Plant counterpart of the tree helper. Burned plants are skipped, distance falloff and the
    /// dealer's fire modifier apply, and each plant gets one entry per blast.
    /// </summary>
    private static void TryDamageTerrainPlantFromExplosion(StatusController statusControllerDirect, StatusController statusController, Vector3 position, PSIExplosion psi, float damageFactor, object damageDealer)
    {
        if (!(statusController is TerrainPlantStatusController))
        {
            return;
        }
        if (statusControllersExplosionHit.Contains(statusController))
        {
            return;
        }

        TerrainPlantStatusController attackedSC = (TerrainPlantStatusController)statusController;

        if (attackedSC.TerrainPlant.IsBurned())
        {
            return;
        }

        statusControllersExplosionHit.Add(statusController);

        CombatController cController = CombatController.TryGetCombatControllerOfObject(damageDealer);
        float factorFireDamage = 1f;

        if (cController != null)
        {
            factorFireDamage = CombatManager.GetFinalCombatFireDamageModifier(cController);
        }

        float dist = Vector3.Magnitude(position - statusController.GetAimMiddlePosition());
        float factorExplosionDamage = psi.ExplosionRange == 0 ? 0 : 1 - Mathf.Clamp01(dist / psi.ExplosionRange);
        float factorFireRange = psi.FireRange == 0 ? 0 : 1 - Mathf.Clamp01(dist / psi.FireRange);
        float factorIngniteDamage = psi.IngniteRange == 0 ? 0 : 1 - Mathf.Clamp01(dist / psi.IngniteRange);
        float factorAcidDamage = psi.AcidRange == 0 ? 0 : 1 - Mathf.Clamp01(dist / psi.AcidRange);

        float finalExplosionDamage = factorExplosionDamage == 0 ? 0 : psi.ExplosionDamage.x + factorExplosionDamage * (psi.ExplosionDamage.y - psi.ExplosionDamage.x);
        float finalFireDamage = factorFireRange == 0 ? 0 : psi.FireDamage.x + factorFireRange * (psi.FireDamage.y - psi.FireDamage.x);
        float finalIngniteDamage = factorIngniteDamage == 0 ? 0 : psi.IngniteDamage.x + factorIngniteDamage * (psi.IngniteDamage.y - psi.IngniteDamage.x);
        float finalAcidDamage = factorAcidDamage == 0 ? 0 : psi.AcidDamage.x + factorAcidDamage * (psi.AcidDamage.y - psi.AcidDamage.x);
        float finalBurnTime = psi.FireBurnTime;

        finalFireDamage *= factorFireDamage;
        finalIngniteDamage *= factorFireDamage;

        combatExplosionEffectInfosTerrainPlants.Add(new CombatManager.CombatExplosionEffectInfo()
        {
            StatusController = statusController,
            ExplosionDamage = finalExplosionDamage,
            FireDamage = finalFireDamage,
            IngniteDamage = finalIngniteDamage,
            BurnTime = finalBurnTime,
            AcidDamage = finalAcidDamage,
        });
    }

    /// <summary>
    /// Build component entries carry raw distance-scaled damage. The component's item defences are
    /// applied later, in TryDamageBuildComponentsFromExplosionServer.
    /// </summary>
    private static void TryDamageBuildComponentsFromExplosion(StatusController statusController, Vector3 position, PSIExplosion psi, float damageFactor, object damageDealer)
    {
        if (!(statusController is BuildComponentStatusController))
        {
            return;
        }
        if (statusControllersExplosionHit.Contains(statusController))
        {
            return;
        }

        statusControllersExplosionHit.Add(statusController);

        CombatController cController = CombatController.TryGetCombatControllerOfObject(damageDealer);
        float factorFireDamage = 1f;

        if (cController != null)
        {
            factorFireDamage = CombatManager.GetFinalCombatFireDamageModifier(cController);
        }

        float dist = Vector3.Magnitude(position - statusController.GetAimMiddlePosition());
        float factorExplosionDamage = psi.ExplosionRange == 0 ? 0 : 1 - Mathf.Clamp01(dist / psi.ExplosionRange);
        float factorFireRange = psi.FireRange == 0 ? 0 : 1 - Mathf.Clamp01(dist / psi.FireRange);
        float factorAcidDamage = psi.AcidRange == 0 ? 0 : 1 - Mathf.Clamp01(dist / psi.AcidRange);

        float finalExplosionDamage = factorExplosionDamage == 0 ? 0 : psi.ExplosionDamage.x + factorExplosionDamage * (psi.ExplosionDamage.y - psi.ExplosionDamage.x);
        float finalFireDamage = factorFireRange == 0 ? 0 : psi.FireDamage.x + factorFireRange * (psi.FireDamage.y - psi.FireDamage.x);
        float finalAcidDamage = factorAcidDamage == 0 ? 0 : psi.AcidDamage.x + factorAcidDamage * (psi.AcidDamage.y - psi.AcidDamage.x);

        finalFireDamage *= factorFireDamage;
        // The fire cap from BCM.GetFinalPossibleFireDamage applies only when the controller
        // references a BuildComponent.
        BuildComponent bc = statusController.ReferencedObject as BuildComponent;
        if (bc != null)
        {
            finalFireDamage = bc.BCM.GetFinalPossibleFireDamage(finalFireDamage);
        }

        combatExplosionEffectInfosBuildComponents.Add(new CombatManager.CombatExplosionEffectInfo()
        {
            StatusController = statusController,
            ExplosionDamage = finalExplosionDamage,
            FireDamage = finalFireDamage,
            AcidDamage = finalAcidDamage,
        });
    }

    /// <summary>
    /// Turns explosion entries into results. Defences reduce each damage type, and the sum is taken
    /// from current health, clamped at 0. Entries with no damage are skipped. Components at zero
    /// that may be destroyed go to buildComponentsDestroyed, and all others go to
    /// buildComponentDamageInfos with their new health.
    /// </summary>
    private static void TryDamageBuildComponentsFromExplosionServer(List<CombatExplosionEffectInfo> combatExplosionEffectInfos, long timeStamp)
    {
        for (int i = 0; i < combatExplosionEffectInfos.Count; i++)
        {
            // Entries must hold build component status controllers. Both adders in this class, the
            // explosion overlap and the flame helper, only add those.
            BuildComponentStatusController sc = (BuildComponentStatusController)combatExplosionEffectInfos[i].StatusController;

            PSIItemDefenceInfo pDefenceInfoMin = sc.GetItemDefenceInfo();
            float factorExplosionDefence = (100 - pDefenceInfoMin.ExplosionDefence) / 100;
            float factorFireDefence = (100 - pDefenceInfoMin.FireDefence) / 100;
            float factorAcidDefence = (100 - pDefenceInfoMin.AcidDefence) / 100;

            float finalExplosionDamage = combatExplosionEffectInfos[i].ExplosionDamage * factorExplosionDefence;
            float finalFireDamage = combatExplosionEffectInfos[i].FireDamage * factorFireDefence;
            float finalAcidDamage = combatExplosionEffectInfos[i].AcidDamage * factorAcidDefence;

            // damage over health point, hp might be float.max value
            float finalDamage = finalExplosionDamage + finalFireDamage + finalAcidDamage;
            if (finalDamage == 0)
            {
                continue;
            }

            float newCurrentHealth = Mathf.Clamp(sc.GetCurrentHealth() - finalDamage, 0f, float.MaxValue);

            // A component whose destruction is blocked stays in the damage list with health 0
            // instead of being destroyed.
            if (newCurrentHealth == 0 && !sc.IsDestroyBlocked())
            {
                buildComponentsDestroyed.Add(sc.BuildComponent);
            }
            else
            {
                buildComponentDamageInfos.Add(new BuildComponentDamageInfo()
                {
                    BuildComponent = sc.BuildComponent,
                    Health = newCurrentHealth,
                    FireDamage = finalFireDamage
                });
            }
        }
    }

    /// <summary>
    /// currentHealth is the new absolute health, not an amount. BCR applies it, and BCM adds the
    /// fire damage on top.
    /// </summary>
    public static void DamageBuildComponent(BuildComponent buildComponent, float currentHealth, float fireDamage, long timeStamp, object damageDealer = null)
    {
        buildComponent.BCR.DamageBuildComponent(currentHealth, timeStamp, damageDealer);
        buildComponent.BCM.AddFireDamage(fireDamage);
    }

    /// <summary>
    /// The new absolute health is passed on to TerrainPlantManager.
    /// </summary>
    public static void DamageTerrainPlant(TerrainPlant terrainPlant, float currentHealth, long timeStamp)
    {
        TerrainPlantManager.DamageTerrainPlant(terrainPlant, currentHealth, timeStamp);
    }
    #endregion DamageStatusController

    #region Add CombatStatus

    /// <summary>
    /// Server-only dispatch by target kind. The checks are separate ifs, so a status controller
    /// enters each branch whose type it has. damageReduction reaches only creature and item
    /// container targets.
    /// </summary>
    private static void TryAddCombatStatusInjuryServer(StatusController statusControllerTarget, CombatInfo combatInfo, float damageReduction, bool isMelee, object damageDealer, bool isUseCombatInfoDirect = false, bool isBCReact = false)
    {
        if (!NTSettings.IsServer())
        {
            return;
        }
        if (statusControllerTarget is CreatureStatusController)
        {
            AddCombatStatusInjuryServer((CreatureStatusController)statusControllerTarget, combatInfo, damageReduction, isMelee, damageDealer, isUseCombatInfoDirect, isBCReact);
        }
        if (statusControllerTarget is BuildComponentStatusController)
        {
            DamageBuildComponentFromCombatInfo((BuildComponentStatusController)statusControllerTarget, combatInfo, isMelee, damageDealer);
        }
        if (statusControllerTarget is TerrainPlantStatusController)
        {
            DamageTerrainPlantFromCombatInfo((TerrainPlantStatusController)statusControllerTarget, combatInfo, isMelee, damageDealer);
        }
        if (statusControllerTarget is ItemContainerStatusController)
        {
            DamageItemContainerFromCombatInfo((ItemContainerStatusController)statusControllerTarget, combatInfo, damageReduction, isMelee, damageDealer);
        }
    }

    /// <summary>
    /// Damage is the dealer's melee or ranged damage, 0 when no combat controller is found, reduced
    /// by the fraction damageReduction. Health may drop below zero. At zero or less on the server,
    /// the container may explode, is destroyed, and NPC jobs are rechecked.
    /// </summary>
    private static void DamageItemContainerFromCombatInfo(ItemContainerStatusController statusController, CombatInfo combatInfo, float damageReduction, bool isMelee, object damageDealer)
    {
        float damage = isMelee ? CombatManager.GetFinalCombatMeleeDamageValue(CombatController.TryGetCombatControllerOfObject(damageDealer))
                                : CombatManager.GetFinalCombatRangeDamageValue(CombatController.TryGetCombatControllerOfObject(damageDealer));

        float factor = 1f - damageReduction;
        float finalDamage = damage * factor;

        statusController.CurrentHealth -= finalDamage;

        if (statusController.CurrentHealth <= 0 && NTSettings.IsServer())
        {
            TryExplodeItemContainer((ItemContainer)statusController.ReferencedObject, damageDealer);
            ItemCreator.DestroyItemContainerServer((ItemContainer)statusController.ReferencedObject, ItemCreator.DESTROY_TYPE.DETROYED);
            NpcJobManager.CheckAllJobsValidServer();
            NpcJobFinishController npcJobFinishController = NpcJobManager.NpcJobFinishControllerServer;
            NpcJobManager.ExecuteNpcJobFinishControllerServer();
        }
    }

    /// <summary>
    /// Plants take the dealer's full melee or ranged damage. At zero health the plant is destroyed
    /// through BuildStructureManager with the dealer exposed. Otherwise the new health is applied
    /// locally and sent to clients.
    /// </summary>
    private static void DamageTerrainPlantFromCombatInfo(TerrainPlantStatusController statusControllerTarget, CombatInfo combatInfo, bool isMelee, object damageDealer)
    {
        float damage = isMelee ? CombatManager.GetFinalCombatMeleeDamageValue(CombatController.TryGetCombatControllerOfObject(damageDealer))
                                : CombatManager.GetFinalCombatRangeDamageValue(CombatController.TryGetCombatControllerOfObject(damageDealer));

        float originalValue = statusControllerTarget.CurrentHealth;
        float newCurrentHealth = Mathf.Clamp(originalValue - damage, 0f, float.MaxValue);
        float effectiveDamage = originalValue - newCurrentHealth;

        if (newCurrentHealth == 0)
        {
            BUILDSTRUCTURE_DAMAGEDEALER = damageDealer;
            BuildStructureManager.DestroyTerrainPlantsServer(statusControllerTarget.TerrainPlant, BuildStructureManager.TYPENORMAL.DEFAULT);
            BUILDSTRUCTURE_DAMAGEDEALER = null;
            return;
        }

        NTS_DamageStatusControllerServer ntsDamageStatusController = new NTS_DamageStatusControllerServer()
        {
            TimeStamp = NTTimeManager.NTTimeGame,
            CurrentHealth = newCurrentHealth,
            NTIdentityIDObject = statusControllerTarget.TerrainPlant.NTIdentity.ID
        };
        // Applied locally through the same handler that clients run, then sent, so server and
        // clients set the same absolute health.
        NT_DamageStatusController(ntsDamageStatusController);
        MainManager.NetworkMainManager.NetworkStatusManager.SendDamageStatusControllerServer(ntsDamageStatusController);
    }

    /// <summary>
    /// Build components take the dealer's damage divided by BC_DAMAGE_DIVIDER. An own test target
    /// hit by an NPC of the same owner is left untouched. The health actually removed is reported
    /// to AIControllerNpcAttack: 5 damage on a component with 3 health reports 3.
    /// </summary>
    private static void DamageBuildComponentFromCombatInfo(BuildComponentStatusController statusControllerTarget, CombatInfo combatInfo, bool isMelee, object damageDealer)
    {
        float damage = isMelee ? CombatManager.GetFinalCombatMeleeDamageValue(CombatController.TryGetCombatControllerOfObject(damageDealer))
                                : CombatManager.GetFinalCombatRangeDamageValue(CombatController.TryGetCombatControllerOfObject(damageDealer));

        //otherwise the construction would maybe destroy itself
        damage /= BC_DAMAGE_DIVIDER;

        if (CheckTestTarget(statusControllerTarget, damageDealer))
        {
            return;
        }

        float originalValue = statusControllerTarget.GetCurrentHealth();
        float newCurrentHealth = Mathf.Clamp(originalValue - damage, 0f, float.MaxValue);
        float effectiveDamage = originalValue - newCurrentHealth;

        AIControllerNpcAttack.TryUpdateObjectiveDestructionServer(statusControllerTarget.BuildComponent, damageDealer, effectiveDamage);

        // The component is destroyed first; CheckBuildComponentExplodeServer may then blow it up
        // at its explosion point.
        if (newCurrentHealth == 0 && !statusControllerTarget.IsDestroyBlocked())
        {
            BUILDSTRUCTURE_DAMAGEDEALER = damageDealer;
            BuildStructureManager.DestroyBuildComponentServer(statusControllerTarget.BuildComponent);
            BUILDSTRUCTURE_DAMAGEDEALER = null;
            CheckBuildComponentExplodeServer(statusControllerTarget.BuildComponent);
            return;
        }

        // Surviving components get their repair jobs checked, then the new health is applied and
        // sent together with the dealer's ID.
        NpcJobManager.GetAllNpcsAffectedRepairServer(statusControllerTarget.BuildComponent);
        NpcJobManager.ExecuteNpcJobFinishControllerServer();

        NTS_DamageStatusControllerServer ntsDamageStatusController = new NTS_DamageStatusControllerServer()
        {
            TimeStamp = NTTimeManager.NTTimeGame,
            CurrentHealth = newCurrentHealth,
            NTIdentityIDObject = statusControllerTarget.BuildComponent.NTIdentity.ID,
            NTIdentityIDDamageDealer = NTIdentityManager.GetIDOfObject(damageDealer)
        };
        NT_DamageStatusController(ntsDamageStatusController);
        MainManager.NetworkMainManager.NetworkStatusManager.SendDamageStatusControllerServer(ntsDamageStatusController);

        // A component with an active melee react hits back at a creature that struck it in melee,
        // using the react combat info.
        if (isMelee && statusControllerTarget.BuildComponent.ItemBuildComponent.PSIBuildAttackReactInfo.IsActiveMelee && damageDealer is Creature)
        {
            CombatInfoMelee cim = CombatInfoMelee.Create(statusControllerTarget.BuildComponent.ItemBuildComponent.PSIBuildAttackReactInfo.PSICombatInfoMelee);
            MakeBuildComponentMeleeReact(statusControllerTarget, Creature.TryGetStatusControllerOfCreature(damageDealer), cim);
        }
    }

    /// <summary>
    /// Counter-attack of a build component on the creature that hit it, mirroring
    /// TryAttackMeleeFromCreature. The hit and block rolls compare the react force with the
    /// creature's melee defences. A failed roll spawns a block impact and ends the method.
    /// Otherwise defence reduction and, when a shield item faces the attack, shield reduction are
    /// summed, and the server injures the creature with the react info's own damage.
    /// </summary>
    private static void MakeBuildComponentMeleeReact(StatusController statusControllerMain, StatusController statusControllerTarget, CombatInfoMelee combatInfoReactMelee)
    {
        CreatureCombatController cControllerTarget = Creature.TryGetCombatControllerOfCreature(statusControllerTarget.ReferencedObject);
        Vector3 direction = statusControllerTarget.GetAimMiddlePosition() - statusControllerMain.GetAimMiddlePosition();
        Ray ray = new Ray(statusControllerMain.GetAimMiddlePosition(), direction);
        float range = direction.magnitude + 1f;

        RaycastHit hit;
        // The ray result only decides whether a melee impact is spawned at the hit point; it does
        // not affect the damage.
        bool hitBuildComponent = Physics.Raycast(ray, out hit, range, MainManager.Constants.LAYERMASK_COMBAT);

        float damageReduction = 0f;

        float damageReductionDefence = 0f;
        float damageReductionShield = 0f;

        if (cControllerTarget != null)
        {
            bool isShield = false;
            Vector2 hitForces = CaluclateMeeleForceToDefence(combatInfoReactMelee.WeaponMeleeForce,
                                                            GetFinalCombatMeleeDefenceValueAll(cControllerTarget),
                                                            GetFinalCombatMeleeDefenceValueShield(cControllerTarget),
                                                            ray.direction,
                                                            cControllerTarget, ref isShield);

            damageReductionDefence = CaluclateMeleeDamageReduction(GetFinalCombatMeleeDamageReductionValueAll(cControllerTarget));
            damageReductionShield = CaluclateMeleeShieldDamageReduction(GetFinalCombatMeleeDamageReductionValueShield(cControllerTarget));

            if (DebugSettings.IS_ALLOWED_ATTACK_OWN_COLONISTS)
            {
                Log.Writeln("hitpobability " + hitForces.x + " " + hitForces.y + "  " + GetFinalCombatMeleeDefenceValueAll(cControllerTarget));
            }

            // Rolls are seeded from the component's health, truncated before multiplying: health
            // 12.7 gives seed 1200, so equal health gives equal rolls.
            TRandom.InitState((int)statusControllerMain.CurrentHealth * 100);
            bool hittDefence = Random.Range(0f, 1f) <= hitForces.y;
            bool hittShield = Random.Range(0f, 1f) <= hitForces.x;
            TRandom.RestoreState();

            string shieldType = null;
            bool isShieldProtect = false;
            bool isBodyProtect = false;

            // Block material comes from the block item first, then the body armor; otherwise a
            // blood material is used, as it is for animals.
            if (cControllerTarget.Creature is Npc)
            {
                Npc npcTarget = (Npc)cControllerTarget.Creature;
                if (!npcTarget.NpcItemUseController.ItemUnitWeaponBlock.IsNull() && npcTarget.NpcItemUseController.ItemUnitWeaponBlock.Item is ItemWeaponBlock)
                {
                    shieldType = ((ItemWeaponBlock)npcTarget.NpcItemUseController.ItemUnitWeaponBlock.Item).PSIWeaponShieldInfo.MaterialType;
                    isShieldProtect = true;
                }
                else if (!npcTarget.NpcItemUseController.ItemUnitBodyArmor.IsNull() && npcTarget.NpcItemUseController.ItemUnitBodyArmor.Item is ItemBodyArmor)
                {
                    shieldType = ((ItemBodyArmor)npcTarget.NpcItemUseController.ItemUnitBodyArmor.Item).PSIWeaponShieldInfo.MaterialType;
                    isBodyProtect = true;
                }
                else
                {
                    shieldType = "tmaterial_blood";
                }
            }
            else if (cControllerTarget.Creature is Animal)
            {
                shieldType = "tmaterial_blood";
            }

            // The y roll uses the facing-dependent chance and the x roll the all-round one; either
            // failing blocks the hit.
            if (!hittDefence || !hittShield)
            {
                if (!hittDefence)
                {
                    Log.Writeln("Hit blocked (S)! (" + ((1f - hitForces.y) * 100).ToString("0.00") + "%) DamageDealer: " + Creature.TryGetNemeOfCreature(statusControllerMain.ReferencedObject));
                }
                if (!hittShield)
                {
                    Log.Writeln("Hit blocked (D)! (" + ((1f - hitForces.x) * 100).ToString("0.00") + "%) DamageDealer: " + Creature.TryGetNemeOfCreature(statusControllerMain.ReferencedObject));
                }
                ImpactManager.SpawnRightShieldBlockImpactStatusController(
                    statusControllerTarget,
                    hit,
                    direction,
                    PoolObjectProjectile.PROJECTILE_TYPE.NULL,
                    shieldType,
                    (isShieldProtect || isBodyProtect) ? "melee" : "blocked");
                return;
            }

            // Shield reduction counts only when a block item is equipped and the attack comes from
            // the shielded side.
            if (!isShieldProtect || !isShield)
            {
                damageReductionShield = 0f;
            }

            damageReduction += damageReductionDefence + damageReductionShield;
        }

        if (hitBuildComponent)
        {
            ImpactManager.SpawnRightImpactStatusControllerMelee(statusControllerTarget, hit, direction);
        }

        // Reductions are percentages that are summed, then turned into a fraction capped at 90%:
        // 40 and 30 give 0.7, and 120 gives 0.9.
        if (NTSettings.IsServer())
        {
            //Percent -> Factor
            damageReduction = Mathf.Clamp(damageReduction / 100, 0f, 0.9f);
            if (damageReduction != 0f)
            {
                Log.Writeln("Damage Reduction: " + (damageReduction * 100).ToString("0.00") + "%  |  (D) (" + damageReductionDefence.ToString("0.00") + "%) | (S) (" + damageReductionShield.ToString("0.00") + "%)");
            }
            // isUseCombatInfoDirect makes the injury use the react info's damage rather than a
            // dealer weapon's damage.
            TryAddCombatStatusInjuryServer(statusControllerTarget, combatInfoReactMelee, damageReduction, true, statusControllerMain.ReferencedObject, true, true);
        }
    }

    /// <summary>
    /// Raw damage on a build component, without the divider, the test target check or a melee
    /// react. Destruction, repair checks and the health message follow the same steps as in
    /// DamageBuildComponentFromCombatInfo.
    /// </summary>
    public static void DamageBuildComponentDirectServer(BuildComponent b, float damage, object damageDealer)
    {
        BuildComponentStatusController bcsc = b.BuildComponentStatusController;
        float originalValue = bcsc.GetCurrentHealth();
        float newCurrentHealth = Mathf.Clamp(originalValue - damage, 0f, float.MaxValue);

        if (newCurrentHealth == 0 && !bcsc.IsDestroyBlocked())
        {
            BuildStructureManager.DestroyBuildComponentServer(bcsc.BuildComponent);
            CheckBuildComponentExplodeServer(bcsc.BuildComponent);
            return;
        }

        NpcJobManager.GetAllNpcsAffectedRepairServer(bcsc.BuildComponent);
        NpcJobManager.ExecuteNpcJobFinishControllerServer();

        NTS_DamageStatusControllerServer ntsDamageStatusController = new NTS_DamageStatusControllerServer()
        {
            TimeStamp = NTTimeManager.NTTimeGame,
            CurrentHealth = newCurrentHealth,
            NTIdentityIDObject = bcsc.BuildComponent.NTIdentity.ID,
            NTIdentityIDDamageDealer = NTIdentityManager.GetIDOfObject(damageDealer)
        };
        NT_DamageStatusController(ntsDamageStatusController);
        MainManager.NetworkMainManager.NetworkStatusManager.SendDamageStatusControllerServer(ntsDamageStatusController);
    }

    #region ExcludesAndIncludes

    /// <summary>
    /// True when an NPC hits a test target of its own owner, so its hits deal no damage.
    /// </summary>
    private static bool CheckTestTarget(BuildComponentStatusController statusControllerTarget, object damageDealer)
    {
        if (statusControllerTarget.BuildComponent is BuildComponentTestTarget && damageDealer is Npc
            && ((Npc)damageDealer).NTIdentity.OwnerID == statusControllerTarget.BuildComponent.NTIdentity.OwnerID)
        {
            return true;
        }
        return false;
    }

    #endregion ExcludesAndIncludes

    /// <summary>
    /// Applies a health message. Build components get the absolute health with no extra fire
    /// damage, and plants get their new health. Other objects are ignored.
    /// </summary>
    public static void NT_DamageStatusController(NTS_DamageStatusControllerServer nts)
    {
        object damageTaker = NTIdentityManager.GetObjectAs<object>(nts.NTIdentityIDObject);
        object damageDealer = NTIdentityManager.GetObjectAs<object>(nts.NTIdentityIDDamageDealer);

        if (damageTaker is BuildComponent)
        {
            BuildComponent buildComponent = (BuildComponent)damageTaker;

            CombatManager.DamageBuildComponent(buildComponent, nts.CurrentHealth, 0f, nts.TimeStamp, damageDealer);
        }
        else if (damageTaker is TerrainPlant)
        {
            TerrainPlant terrainPlant = (TerrainPlant)damageTaker;

            CombatManager.DamageTerrainPlant(terrainPlant, nts.CurrentHealth, nts.TimeStamp);
        }
    }

    /// <summary>
    /// Creature injury. An SE ID of -1 only logs a line. Otherwise a body part is picked, and the
    /// dealer's melee or ranged damage (or the info's own damage for direct use) is scaled by that
    /// part's multiplier and by 1 - damageReduction. Direct bleeding is derived from the result,
    /// NPC dealers gain skill, and the injury is sent with the kill type. Poisoning rolls and
    /// break-down checks follow.
    /// </summary>
    private static void AddCombatStatusInjuryServer(CreatureStatusController statusControllerTarget, CombatInfo combatInfo, float damageReduction, bool isMelee, object damageDealer, bool isUseCombatInfoDirect, bool isBCReact)
    {
        PSICombatSEinjuryInfo pSEInfo = combatInfo.GetPSICombatSEinjuryInfo();
        if (pSEInfo.SEID == -1)
        {
            Log.Writeln("No SEID assigned - by: " + damageDealer);
            return;
        }
        ItemSEInjury itemSE = (ItemSEInjury)ItemDataBase.GetItemSEByID(pSEInfo.SEID);

        // The body part is chosen by probability, taking the dealer and whether this is a build
        // component reaction into account.
        StatusBodyPartInfo.StatusBodyPart sbpHit = statusControllerTarget.StatusBodyPartInfo.GetStatusBodyPartByProbablityAI(statusControllerTarget, damageDealer, isBCReact);

        float damage = isMelee ? CombatManager.GetFinalCombatMeleeDamageValue(CombatController.TryGetCombatControllerOfObject(damageDealer))
                                : CombatManager.GetFinalCombatRangeDamageValue(CombatController.TryGetCombatControllerOfObject(damageDealer));
        float invertValue = 1f - damageReduction;

        if (isUseCombatInfoDirect)
        {
            damage = combatInfo.GetPSICombatSEinjuryInfo().Damage;
        }

        // Example: damage 20, part multiplier 1.5 and reduction 0.3 give 20 * 1.5 * 0.7 = 21.
        float tempDamage = damage * sbpHit.DamageMultipler * invertValue;

        // bleeding is balance independent and > redued damage
        float tempDirectBleedingDamage = tempDamage * sbpHit.DirectBleedingDamageMultiplier;

        bool isIgnoreDefence = false;
        // An ID of -1 tells the receiver there is no skill update to sync.
        NTS_NpcSkillSyncInfo nts = new NTS_NpcSkillSyncInfo() { NTIdentityIDNpc = -1 };

        // Skill is only granted to NPC dealers hitting a target that is not dead.
        if (damageDealer is Npc && !statusControllerTarget.IsDead())
        {
            int tempSkillValue = combatInfo.GetPSICombatSkillInfo().SkillValueCreature;

            if (isMelee)
            {
                // The skill value is scaled by the target's hit multiplier and truncated: 10 with
                // 1.5 gives 15, and with 1.25 gives 12.
                tempSkillValue = (int)(tempSkillValue * statusControllerTarget.SkillValueMeleeHitMultiplier);

                nts = NpcAttributeManager.ASV_CombatMelee(damageDealer as Npc, tempSkillValue);
            }
            else
            {
                tempSkillValue = (int)(tempSkillValue * statusControllerTarget.SkillValueRangeHitMultiplier);

                nts = NpcAttributeManager.ASV_CombatRange(damageDealer as Npc, tempSkillValue);
            }
        }

        // The target's reaction check runs before the injury is sent.
        AIAT.AGCheckCreatureActionAfterSEServer(statusControllerTarget.ReferencedObject, damageDealer);
        StatusManager.NTSendAddSEInjuryServer(statusControllerTarget, itemSE, tempDamage, tempDirectBleedingDamage, pSEInfo.BleedingDamagePerMinute, pSEInfo.BleedingTime, pSEInfo.RecoverTime, pSEInfo.MedicateValue, sbpHit.ID, isMelee ? StatusManager.KILLTYPE.MELEE : StatusManager.KILLTYPE.SHOT, nts, damageDealer, isIgnoreDefence);

        AddCombatStatusInjuryPoisoning(statusControllerTarget, combatInfo);
        AIF.CheckNpcBreakDownFightBackActionSEServer(statusControllerTarget.ReferencedObject, damageDealer);
    }

    /// <summary>
    /// Each poisoning of the combat info is rolled on its own probability, so one hit can apply
    /// several.
    /// </summary>
    private static void AddCombatStatusInjuryPoisoning(CreatureStatusController statusControllerTarget, CombatInfo combatInfo)
    {
        List<PSISEPoisoningInfo> psEPoisoningInfos = combatInfo.GetPSISEPoisoningInfos();

        if (psEPoisoningInfos == null || psEPoisoningInfos.Count == 0)
        {
            return;
        }

        foreach (PSISEPoisoningInfo pSEPoisoningInfo in psEPoisoningInfos)
        {
            if (TRandom.GetRandomCheck01(pSEPoisoningInfo.Probability))
            {
                StatusManager.NTSendAddSEPoisoningsServer(statusControllerTarget, pSEPoisoningInfo.SEID, pSEPoisoningInfo.Value);
            }
        }
    }

    #endregion Add CombatStatus

    #region StatusController Target Check

    /// <summary>
    /// Use Full IsHostileTo checks
    /// </summary>
    /// <param name="combatViewController"></param>
    /// <param name="statusControllerTarget"></param>
    /// <returns></returns>
    public static bool CheckStatusControllerTargetAlreadyHostile(CombatViewController combatViewController, StatusController statusControllerTarget)
    {
        // NPC targets use the view's NPC search flags. Any other target, animals included, uses
        // the animal flags.
        if (statusControllerTarget is NpcStatusController)
        {
            return IsHostileOwnerIDs(combatViewController.StatusController.ReferencedObject, statusControllerTarget.ReferencedObject, combatViewController.IsSearchNpcsHostile, combatViewController.IsSearchNpcsMain);
        }
        else
        {
            return IsHostileOwnerIDs(combatViewController.StatusController.ReferencedObject, statusControllerTarget.ReferencedObject, combatViewController.IsSearchAnimalsHostile, combatViewController.IsSearchAnimalsMain);
        }
    }

    /// <summary>
    /// True when hostility search is on and the AI players are hostile, or when searchMain is set,
    /// in which case any object passes.
    /// </summary>
    private static bool IsHostileOwnerIDs(object c0, object c1, bool seachHostile = true, bool searchMain = false)
    {
        if (seachHostile && AIF.IsAIControllerHostileToAIPlayerID(c0, c1))
        {
            return true;
        }

        if (searchMain)
        {
            return true;
        }
        return false;
    }

    #endregion StatusController Target Check

    #region SetCombatControllerTarget

    /// <summary>
    /// Rebuilds the view's target list. NPCs, animals and turrets that pass the hostility, liveness
    /// and state filters and are in range and visible are gathered in TDistanceSearch. They are
    /// then copied in the order TDistanceMembers has after SearchSL from this view's position.
    /// Disabled views, and owners without an AI player, end with an empty list.
    /// </summary>
    public static void UpdateCombatViewController(CombatViewController combatViewController, int ownerIDThis)
    {
        // Clearing comes before the disabled check, so a disabled view keeps no stale targets.
        combatViewController.Clear();

        if (combatViewController.IsViewDisabled)
        {
            return;
        }

        AIPlayer aio = AIPlayerManager.GetAIPlayer(ownerIDThis);
        if (aio == null)
        {
            return;
        }

        TDistanceSearch.Clear();

        for (int i = 0; i < NpcManager.Npcs.Count; i++)
        {
            Npc npcTarget = NpcManager.Npcs[i];
            // Creatures without an AI player are never added as targets.
            AIPlayer aiOther = npcTarget.NTIdentity.GetAIPlayer();
            //Do not Check "npc.CreatureCombatController.StatusControllerTarget == combatViewController.StatusController" since we want to force destroy this npc target or else forbiddzen raycast might lead to false result

            if (aiOther == null)
            {
                continue;
            }

            if (!IsHostileOwnerIDs(combatViewController.StatusController.ReferencedObject, npcTarget, combatViewController.IsSearchNpcsHostile, combatViewController.IsSearchNpcsMain))
            {
                continue;
            }

            if (npcTarget.NpcStatusController.IsDead())
            {
                continue;
            }

            // The range and raycast test comes after the cheaper state checks, so fewer rays are
            // cast.
            if (!IsCombatControllerTargetInRangeAndVisible(combatViewController, npcTarget.NpcStatusController))
            {
                continue;
            }

            if (AIControllerNpcPrisoner.IsPrisonerCombatViewIgnore(npcTarget, ownerIDThis))
            {
                continue;
            }

            if (AIControllerNpcAttack.IsNpcLeavingMap(npcTarget))
            {
                continue;
            }

            if (npcTarget.CreatureCombatController.IsAfterImmobilized())
            {
                continue;
            }

            // Entries are keyed by transform position for the distance search, not by aim point.
            TDistanceSearch.Add(npcTarget.NpcStatusController, npcTarget.transform.position);
        }

        for (int i = 0; i < NpcManager.Animals.Count; ++i)
        {
            Animal animalTarget = NpcManager.Animals[i];
            AIPlayer aiOther = animalTarget.NTIdentity.GetAIPlayer();
            //Do not Check "npc.CreatureCombatController.StatusControllerTarget == combatViewController.StatusController" since we want to force destroy this npc target or else forbiddzen raycast might lead to false result

            if (aiOther == null)
            {
                continue;
            }

            if (!IsHostileOwnerIDs(combatViewController.StatusController.ReferencedObject, animalTarget, combatViewController.IsSearchAnimalsHostile, combatViewController.IsSearchAnimalsMain))
            {
                continue;
            }

            if (animalTarget.AnimalStatusController.IsDead())
            {
                continue;
            }

            // Animals are also filtered by pet rules, luring and cage locks before the range test.
            if (!AIControllerAnimalPet.IsCombatViewControllerTarget(animalTarget))
            {
                continue;
            }

            if (animalTarget.AnimalStatusController.IsLured())
            {
                continue;
            }

            if (animalTarget.AnimalStatusController.IsCageLocked())
            {
                continue;
            }

            if (!IsCombatControllerTargetInRangeAndVisible(combatViewController, animalTarget.AnimalStatusController))
            {
                continue;
            }

            if (animalTarget.CreatureCombatController.IsAfterImmobilized())
            {
                continue;
            }

            TDistanceSearch.Add(animalTarget.AnimalStatusController, animalTarget.transform.position);
        }

        // Turrets need IsSearchTurrets and use the NPC hostility flags.
        foreach (BuildComponentTurret bcTarget in MainManager.BuildingManager.BuildComponentsTurret)
        {
            AIPlayer aiOwner = bcTarget.NTIdentity.GetAIPlayer();

            if (aiOwner == null)
            {
                continue;
            }

            if (!combatViewController.IsSearchTurrets)
            {
                continue;
            }

            if (!IsHostileOwnerIDs(combatViewController.StatusController.ReferencedObject, bcTarget, combatViewController.IsSearchNpcsHostile, combatViewController.IsSearchNpcsMain))
            {
                continue;
            }

            if (!IsCombatControllerTargetInRangeAndVisible(combatViewController, bcTarget.BuildComponentStatusController))
            {
                continue;
            }

            TDistanceSearch.Add(bcTarget.BuildComponentStatusController, bcTarget.transform.position);
        }

        TDistanceSearch.SearchSL(combatViewController.StatusController.transform.position, TDistanceSearch.MODE.SEARCH_3D);

        foreach (TDistanceMember tdm in TDistanceSearch.TDistanceMembers)
        {
            combatViewController.StatusControllerTargets.Add((StatusController)tdm.ReferencedObject);
        }
    }

    #region Helpfunctions

    /// <summary>
    /// Uses the view's own range and its ignored colliders.
    /// </summary>
    public static bool IsCombatControllerTargetInRangeAndVisible(CombatViewController combatViewController, StatusController statusControllerTarget)
    {
        return IsStatusControllerInRangeAndVisible(combatViewController.StatusController, statusControllerTarget, combatViewController.ViewRange, combatViewController.CollidersdIgnoreRayCast);
    }

    /// <summary>
    /// Range is tested first, so the raycast runs only for targets close enough.
    /// </summary>
    public static bool IsStatusControllerInRangeAndVisible(StatusController statusControllerMain, StatusController statusControllerTarget, float viewRange, List<Collider> collidersToIgnore = null)
    {
        if (!IsStatusControllerInRange(statusControllerMain, statusControllerTarget, viewRange))
        {
            return false;
        }

        if (!IsStatusControllerVisible(statusControllerMain, statusControllerTarget, collidersToIgnore))
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// Squared distances between aim points avoid a square root: a view range of 10 compares
    /// against 100.
    /// </summary>
    public static bool IsStatusControllerInRange(StatusController statusControllerMain, StatusController statusControllerTarget, float viewRange)
    {
        float dist = GetStatusControllersSqrDistance(statusControllerMain, statusControllerTarget);

        if (dist > viewRange * viewRange)
        {
            return false;
        }
        return true;
    }

    public static bool IsStatusControllerVisible(StatusController statusControllerMain, StatusController statusControllerTarget, List<Collider> collidersToIgnore = null)
    {
        float range;
        return IsStatusControllerVisible(statusControllerMain, statusControllerTarget, out range, collidersToIgnore);
    }

    /// <summary>
    /// Casts from aim point to aim point, 3 units past the target, so its collider is reached even
    /// if the aim point lies inside it. The target counts as visible only when the first
    /// combat-layer hit belongs to it. range is that hit's distance, or the full cast length when
    /// nothing was hit.
    /// </summary>
    public static bool IsStatusControllerVisible(StatusController statusControllerMain, StatusController statusControllerTarget, out float range, List<Collider> collidersToIgnore = null)
    {
        Vector3 direction = statusControllerTarget.GetAimMiddlePosition() - statusControllerMain.GetAimMiddlePosition();
        Ray ray = new Ray(statusControllerMain.GetAimMiddlePosition(), direction);
        float distance = direction.magnitude + 3f;

        StartColliderIgnore(collidersToIgnore);
        bool returnValue = Physics.Raycast(ray, out RaycastHit hit, distance, MainManager.Constants.LAYERMASK_COMBAT);
        StopColliderIgnore(collidersToIgnore);

        if (returnValue)
        {
            range = hit.distance;

            StatusController sc = StatusController.IsHitStatusController(hit);
            if (sc == statusControllerTarget)
            {
                return true;
            }
            return false;
        }
        range = distance;

        return false;
    }

    /// <summary>
    /// Like IsStatusControllerInRangeAndVisible, but line of sight may pass creatures that do not
    /// belong to ownerIdForbidden.
    /// </summary>
    public static bool CheckInRangeAndVisibleRayCastAll(StatusController statusControllerMain, StatusController statusControllerTarget, float viewRange, int ownerIdForbidden, List<Collider> collidersToIgnore = null)
    {
        if (!IsStatusControllerInRange(statusControllerMain, statusControllerTarget, viewRange))
        {
            return false;
        }

        float range;
        if (!IsStatusControllerVisibleRayCastAll(statusControllerMain, statusControllerTarget, out range, ownerIdForbidden, collidersToIgnore))
        {
            return false;
        }

        return true;
    }

    public static bool IsStatusControllerInRange(Vector3 startPosition, StatusController statusControllerTarget, float viewRange)
    {
        float dist = GetStatusControllersSqrDistance(startPosition, statusControllerTarget);

        if (dist > viewRange * viewRange)
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// Position-based line of sight with no ignored colliders. The first hit must belong to the
    /// target.
    /// </summary>
    public static bool IsStatusControllerVisible(Vector3 startPosition, StatusController statusControllerTarget)
    {
        Vector3 direction = statusControllerTarget.GetAimMiddlePosition() - startPosition;
        Ray ray = new Ray(startPosition, direction);
        float distance = direction.magnitude + 3f;

        bool returnValue = Physics.Raycast(ray, out RaycastHit hit, distance, MainManager.Constants.LAYERMASK_COMBAT);

        if (returnValue)
        {
            StatusController sc = StatusController.IsHitStatusController(hit);
            if (sc == statusControllerTarget)
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Returns true when any BuildComponentConstructionWall lies between the two positions, and
    /// false when the line crosses none.
    /// </summary>
    public static bool IsPositionVisibleRayCastAllWalls(Vector3 startPosition, Vector3 targetPosition)
    {
        Vector3 direction = targetPosition - startPosition;
        Ray ray = new Ray(startPosition, direction);
        float distance = direction.magnitude;
        LayerMask layerMaskCombat = MainManager.Constants.LAYERMASK_COMBAT;

        int count = Physics.RaycastNonAlloc(ray, rayCastHitsNonAllocA, distance, layerMaskCombat);
        rayCastHitsNonAlloc.Clear();

        for (int i = 0; i < count; i++)
        {
            rayCastHitsNonAlloc.Add(rayCastHitsNonAllocA[i]);
        }

        rayCastHitsNonAlloc.Sort(delegate (RaycastHit hit1, RaycastHit hit2) { return hit1.distance.CompareTo(hit2.distance); });

        for (int i = 0; i < rayCastHitsNonAlloc.Count; i++)
        {
            StatusController statusController = StatusController.IsHitStatusController(rayCastHitsNonAlloc[i]);

            if (statusController == null)
            {
                continue;
            }

            BuildComponent buildComponent = statusController.ReferencedObject as BuildComponent;

            if (buildComponent == null)
            {
                continue;
            }

            if (buildComponent is BuildComponentConstructionWall)
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Use forbiddenOwnerids also for ray-based cover check fort seek and attack with ranged weapons (so no cover by friends is allowed for shooting threw them)
    /// Since we have risk of friendly fire of elefants, etc.
    /// </summary>
    /// <param name="startPosition"></param>
    /// <param name="statusControllerTarget"></param>
    /// <param name="range"></param>
    /// <param name="ownerIdsForbidden"></param>
    /// <param name="collidersToIgnore"></param>
    /// <returns></returns>
    public static bool IsStatusControllerVisibleRayCastAll(Vector3 startPosition, StatusController statusControllerTarget, out float range, List<int> ownerIdsForbidden = null, List<Collider> collidersToIgnore = null)
    {
        // Aiming at a battlement, fence or fence door adds the cover layer. The target's cover
        // collider then counts as hitting it, while other cover is passed through.
        bool isAimingBattlement = IsAimingBattlement(statusControllerTarget);
        Vector3 direction = statusControllerTarget.GetAimMiddlePosition() - startPosition;
        Ray ray = new Ray(startPosition, direction);
        float distance = direction.magnitude + 3f;
        range = 0f;

        LayerMask layerMask = MainManager.Constants.LAYERMASK_COMBAT;

        if (isAimingBattlement)
        {
            int coverAndCombatMask = MainManager.Constants.LAYERMASK_COMBAT_COVER.value | MainManager.Constants.LAYERMASK_COMBAT.value;
            layerMask = (LayerMask)coverAndCombatMask;
        }

        StartColliderIgnore(collidersToIgnore);
        int count = Physics.RaycastNonAlloc(ray, rayCastHitsNonAllocA, distance, layerMask);
        StopColliderIgnore(collidersToIgnore);
        rayCastHitsNonAlloc.Clear();

        for (int i = 0; i < count; i++)
        {
            rayCastHitsNonAlloc.Add(rayCastHitsNonAllocA[i]);
        }

        // RaycastNonAlloc gives no order, so hits are sorted nearest first before the first
        // blocker is decided.
        rayCastHitsNonAlloc.Sort(delegate (RaycastHit hit1, RaycastHit hit2) { return hit1.distance.CompareTo(hit2.distance); });

        for (int i = 0; i < rayCastHitsNonAlloc.Count; i++)
        {
            // range ends as the distance of the last hit examined, or the full cast length when
            // nothing was hit.
            range = rayCastHitsNonAlloc[i].distance;

            if (isAimingBattlement)
            {
                BuildComponentCoverController cover = BuildComponentCoverController.IsHitCoverController(rayCastHitsNonAlloc[i]);
                if (cover != null)
                {
                    if (cover.BuildComponent == statusControllerTarget.ReferencedObject)
                    {
                        return true;
                    }
                    continue;
                }
            }

            StatusController sc = StatusController.IsHitStatusController(rayCastHitsNonAlloc[i]);

            if (sc == statusControllerTarget)
            {
                return true;
            }

            // Any hit that is not a creature and not the target blocks the line.
            if (sc == null || !(sc is CreatureStatusController))
            {
                return false;
            }

            // Creatures between shooter and target block unless their owner is checked. Without a
            // forbidden list every creature blocks. With one, only creatures of a forbidden owner
            // block and the others are passed.
            if (ownerIdsForbidden == null)
            {
                return false;
            }

            // hitting a friend => endless firing at inner wall#
            int ownerIdOther = sc.GetNTIdentity().OwnerID;
            foreach (int ownerIdForbidden in ownerIdsForbidden)
            {
                if (ownerIdOther == ownerIdForbidden)
                {
                    return false;
                }
            }
        }

        if (range == 0)
        {
            range = distance;
        }

        return false;
    }

    /// <summary>
    /// Wraps one owner ID in the shared single-entry list.
    /// </summary>
    public static bool IsStatusControllerVisibleRayCastAll(StatusController statusControllerMain, StatusController statusControllerTarget, out float range, int ownerIdForbidden, List<Collider> collidersToIgnore = null)
    {
        ownerIdsforbiddenSL.Clear();
        ownerIdsforbiddenSL.Add(ownerIdForbidden);
        return IsStatusControllerVisibleRayCastAll(statusControllerMain.GetAimMiddlePosition(), statusControllerTarget, out range, ownerIdsforbiddenSL, collidersToIgnore);
    }

    public static bool IsStatusControllerVisibleRayCastAll(Vector3 startPosition, StatusController statusControllerTarget, out float range, int ownerIdForbidden, List<Collider> collidersToIgnore = null)
    {
        ownerIdsforbiddenSL.Clear();
        ownerIdsforbiddenSL.Add(ownerIdForbidden);
        return IsStatusControllerVisibleRayCastAll(startPosition, statusControllerTarget, out range, ownerIdsforbiddenSL, collidersToIgnore);
    }

    public static bool IsStatusControllerVisibleRayCastAll(StatusController statusControllerMain, StatusController statusControllerTarget, out float range, List<int> ownerIdsForbidden = null, List<Collider> collidersToIgnore = null)
    {
        return IsStatusControllerVisibleRayCastAll(statusControllerMain.GetAimMiddlePosition(), statusControllerTarget, out range, ownerIdsForbidden, collidersToIgnore);
    }

    /// <summary>
    /// Disables the given colliders for the next cast and records their previous enabled state. A
    /// null entry stores false as a placeholder, so indices stay aligned with the list.
    /// StopColliderIgnore must follow with the same list before another Start call, since the saved
    /// states are shared.
    /// </summary>
    public static void StartColliderIgnore(List<Collider> collidersToIgnore)
    {
        if (collidersToIgnore != null && collidersToIgnore.Count != 0)
        {
            collidersIgnoreOldEnabledStates.Clear();
            foreach (Collider c in collidersToIgnore)
            {
                if (c == null)
                {
                    collidersIgnoreOldEnabledStates.Add(false);
                    continue;
                }
                collidersIgnoreOldEnabledStates.Add(c.enabled);
                c.enabled = false;
            }
        }
    }

    /// <summary>
    /// Restores each collider's saved enabled state by index. The saved states are cleared in every
    /// case, including a null or empty list.
    /// </summary>
    public static void StopColliderIgnore(List<Collider> collidersToIgnore)
    {
        if (collidersToIgnore != null && collidersToIgnore.Count != 0)
        {
            for (int i = 0; i < collidersToIgnore.Count; ++i)
            {
                if (collidersToIgnore[i] == null)
                {
                    continue;
                }
                collidersToIgnore[i].enabled = collidersIgnoreOldEnabledStates[i];
            }
        }
        collidersIgnoreOldEnabledStates.Clear();
    }
    #endregion Helpfunctions

    #endregion SetCombatControllerTarget

    #region CombatManagerCalculations

    /// <summary>
    /// Distances are measured between aim middle points, not transform positions.
    /// </summary>
    public static float GetStatusControllersDistance(StatusController statusController0, StatusController statusController1)
    {
        return Vector3.Distance(statusController0.GetAimMiddlePosition(), statusController1.GetAimMiddlePosition());
    }

    public static float GetStatusControllersSqrDistance(StatusController statusController0, StatusController statusController1)
    {
        return Vector3.SqrMagnitude(statusController0.GetAimMiddlePosition() - statusController1.GetAimMiddlePosition());
    }

    public static float GetStatusControllersSqrDistance(Vector3 position, StatusController statusController1)
    {
        return Vector3.SqrMagnitude(position - statusController1.GetAimMiddlePosition());
    }

    /// <summary>
    /// Adds an independent random offset in -spreadFactor..spreadFactor to each axis of the unit
    /// direction, then renormalizes. With spread 0.05 the direction tilts by about 5 degrees at
    /// most.
    /// </summary>
    public static Vector3 CreateGunAccuracyDirection(Vector3 direction, float spreadFactor)
    {
        direction.Normalize();

        direction.x += TRandom.Range(-spreadFactor, spreadFactor);
        direction.y += TRandom.Range(-spreadFactor, spreadFactor);
        direction.z += TRandom.Range(-spreadFactor, spreadFactor);

        return direction.normalized;
    }

    /// <summary>
    /// Adds random yaw and elevation offsets in degrees, each in -spreadFactor..spreadFactor, to
    /// the flight path's rotation and angle.
    /// </summary>
    public static TFlightPath CreateFlightPathAccuracy(BuildComponentArtillery buildComponentArtillery, TFlightPath flightPath, float spreadFactor)
    {
        Vector3 rotation = flightPath.Rotation.eulerAngles;

        rotation.y += TRandom.Range(-spreadFactor, spreadFactor);

        float angle = flightPath.Angle + TRandom.Range(-spreadFactor, spreadFactor);

        TFlightPath tFP = flightPath;

        tFP.Angle = angle;
        tFP.Rotation = Quaternion.Euler(rotation);

        return tFP;
    }

    /// <summary>
    /// Angle in degrees on the horizontal plane between the first controller's forward and the
    /// direction to the second. 0 means facing it and 180 means facing away.
    /// </summary>
    public static float IsFacingTo(StatusController statusController0, StatusController statusController1)
    {
        Vector3 direction0 = statusController0.transform.forward;
        Vector3 direction1 = statusController1.transform.position - statusController0.transform.position;

        direction0.y = 0;
        direction1.y = 0;

        return Vector3.Angle(direction0, direction1);
    }

    /// <summary>
    /// Ordered choice of a melee spot next to an item container. Reachable neighbours of the
    /// container's block are ranked by TDistanceSearch; blocks taken by other paths or jobs are
    /// left out unless they are the caller's own end block. Each valid block scores 100 - rank when
    /// aligned with the container on an axis, or -rank otherwise. It loses 10 for a container on
    /// it, another creature's path end, or a plant. Example: diagonal rank 0 scores 0, and axis
    /// rank 1 with a plant scores 89 and wins.
    /// </summary>
    public static TerrainBlock CaluclateRangeItemContainerPositionMeleeOrdered(StatusController statusControllerMain, ItemContainer itemContainer, TerrainBlock terrainBlockMain, ref float endRotation, bool isJump = false)
    {
        TerrainBlock tbContainer = itemContainer.TerrainBlock;

        MoveController mController = Creature.TryGetMoveControllerOfCreature(statusControllerMain.ReferencedObject);

        // Jump mode checks the block for jumping instead of requiring a path from the current
        // block.
        if (isJump)
        {
            if (!AIAT.CheckTerrainBlockValidForJump(tbContainer))
            {
                return null;
            }
        }
        else if (!TerrainPathManager.IsTerrainPathValidOnly(mController.GetCurrentTerrainBlock(), tbContainer, mController.TPNL))
        {
            return null;
        }

        itemContainerSearchStructs.Clear();

        // Range 1 returns only the first ring of blocks around the container.
        List<TerrainBlock> tbS = GetSouroundingReachableTerrainBlocks(tbContainer, 1);

        TDistanceSearch.Clear();

        foreach (TerrainBlock tbSourounding in tbS)
        {
            if (AIPathManager.IsTerrainPathEndUsed(tbSourounding) || AISquadManager.IsTerrainBlockUsedNpcJob(tbSourounding))
            {
                if (tbSourounding != terrainBlockMain)
                {
                    continue;
                }
            }

            TDistanceSearch.Add(tbSourounding, (Vector3)tbSourounding.TerrainBlockIndex);
        }

        TDistanceSearch.SearchSL((Vector3)mController.GetCurrentTerrainBlock().TerrainBlockIndex, TDistanceSearch.MODE.SEARCH_3D);

        for (int j = 0; j < TDistanceSearch.TDistanceMembers.Count; j++)
        {
            TerrainBlock tb = (TerrainBlock)TDistanceSearch.TDistanceMembers[j].ReferencedObject;

            // A block counts as on an axis when it shares the container's x or z index.
            bool isAxies = (tb.TerrainBlockIndex.z == tbContainer.TerrainBlockIndex.z
            || tb.TerrainBlockIndex.x == tbContainer.TerrainBlockIndex.x);

            if (isJump)
            {
                if (!AIAT.CheckTerrainBlockValidForJump(tb))
                {
                    continue;
                }
            }
            else if (!TerrainPathManager.IsTerrainPathValidOnly(mController.GetCurrentTerrainBlock(), tb, mController.TPNL))
            {
                continue;
            }

            ItemContainerSearchStruct icss = new ItemContainerSearchStruct()
            {
                TerrainBlock = tb,
                EndRotation = Quaternion.LookRotation((tbContainer.GlobalTopMiddlePosition - tb.GlobalTopMiddlePosition).normalized, Vector3.up).eulerAngles.y,
                IsAxies = isAxies,
                Value = (isAxies ? 100 - j : -j)
            };

            itemContainerSearchStructs.Add(icss);
        }

        // No valid neighbour means no melee spot, and the caller gets null.
        if (itemContainerSearchStructs.Count == 0)
        {
            return null;
        }

        foreach (ItemContainerSearchStruct icss in itemContainerSearchStructs)
        {
            bool containerAtTb = MainManager.ItemContainerManager.GetItemContainerAtTerrainBlock(icss.TerrainBlock) != null;
            bool isUsed = AIPathManager.IsTerrainPathEndusedNotMySelf(statusControllerMain.ReferencedObject, icss.TerrainBlock);
            bool isOnPlant = icss.TerrainBlock.TerrainChunk3Y.GetTerrainPlantAtTerrainBlock(icss.TerrainBlock) != null;

            int factor = 0;

            if (containerAtTb)
            {
                factor += 10;
            }
            if (isUsed)
            {
                factor += 10;
            }
            if (isOnPlant)
            {
                factor += 10;
            }

            icss.Value = icss.Value - factor;
        }

        //Order by distance by factor
        itemContainerSearchStructs.Sort(delegate (ItemContainerSearchStruct x, ItemContainerSearchStruct y) { return y.Value.CompareTo(x.Value); });

        // The list is sorted descending, so the first entry has the highest score; endRotation
        // makes the creature face the container.
        endRotation = itemContainerSearchStructs[0].EndRotation;
        return itemContainerSearchStructs[0].TerrainBlock;
    }

    /// <summary>
    /// Unordered variant that returns the first valid neighbour in TDistanceSearch order. In
    /// AXIES_FIRST mode it searches blocks in the container's row or column first, then diagonal
    /// ones. endRotation looks from the chosen block to the container. TDistanceSearch is cleared
    /// on every exit.
    /// </summary>
    public static TerrainBlock CaluclateRangeItemContainerPositionMelee(StatusController statusControllerMain, ItemContainer itemContainer, TerrainBlock terrainBlockMain, ref float endRotation, ITEMCONTAINER_POSITION_SEARCH_MODE mode = ITEMCONTAINER_POSITION_SEARCH_MODE.ALL, bool isJump = false)
    {
        TerrainBlock tbContainer = itemContainer.TerrainBlock;

        MoveController mController = Creature.TryGetMoveControllerOfCreature(statusControllerMain.ReferencedObject);

        if (isJump)
        {
            if (!AIAT.CheckTerrainBlockValidForJump(tbContainer))
            {
                return null;
            }
        }
        else if (!TerrainPathManager.IsTerrainPathValidOnly(mController.GetCurrentTerrainBlock(), tbContainer, mController.TPNL))
        {
            return null;
        }

        List<TerrainBlock> tbS = GetSouroundingReachableTerrainBlocks(tbContainer, 1);

        TDistanceSearch.Clear();

        foreach (TerrainBlock tbSourounding in tbS)
        {
            if (AIPathManager.IsTerrainPathEndUsed(tbSourounding) || AISquadManager.IsTerrainBlockUsedNpcJob(tbSourounding))
            {
                if (tbSourounding != terrainBlockMain)
                {
                    continue;
                }
            }

            TDistanceSearch.Add(tbSourounding, (Vector3)tbSourounding.TerrainBlockIndex);
        }

        TDistanceSearch.SearchSL((Vector3)mController.GetCurrentTerrainBlock().TerrainBlockIndex, TDistanceSearch.MODE.SEARCH_3D);

        if (mode == ITEMCONTAINER_POSITION_SEARCH_MODE.ALL)
        {
            for (int j = 0; j < TDistanceSearch.TDistanceMembers.Count; j++)
            {
                TerrainBlock tb = (TerrainBlock)TDistanceSearch.TDistanceMembers[j].ReferencedObject;

                if (isJump)
                {
                    if (!AIAT.CheckTerrainBlockValidForJump(tb))
                    {
                        continue;
                    }
                }
                else if (!TerrainPathManager.IsTerrainPathValidOnly(mController.GetCurrentTerrainBlock(), tb, mController.TPNL))
                {
                    continue;
                }

                TDistanceSearch.Clear();
                endRotation = Quaternion.LookRotation((itemContainer.TerrainBlock.GlobalTopMiddlePosition - tb.GlobalTopMiddlePosition).normalized, Vector3.up).eulerAngles.y;
                return tb;
            }
        }
        else if (mode == ITEMCONTAINER_POSITION_SEARCH_MODE.AXIES_FIRST)
        {
            for (int j = 0; j < TDistanceSearch.TDistanceMembers.Count; j++)
            {
                TerrainBlock tb = (TerrainBlock)TDistanceSearch.TDistanceMembers[j].ReferencedObject;

                bool isAxies = (tb.TerrainBlockIndex.z == tbContainer.TerrainBlockIndex.z
                || tb.TerrainBlockIndex.x == tbContainer.TerrainBlockIndex.x);

                if (!isAxies)
                {
                    continue;
                }

                if (isJump)
                {
                    if (!AIAT.CheckTerrainBlockValidForJump(tb))
                    {
                        continue;
                    }
                }
                else if (!TerrainPathManager.IsTerrainPathValidOnly(mController.GetCurrentTerrainBlock(), tb, mController.TPNL))
                {
                    continue;
                }

                TDistanceSearch.Clear();
                endRotation = Quaternion.LookRotation((tbContainer.GlobalTopMiddlePosition - tb.GlobalTopMiddlePosition).normalized, Vector3.up).eulerAngles.y;
                return tb;
            }

            for (int j = 0; j < TDistanceSearch.TDistanceMembers.Count; j++)
            {
                TerrainBlock tb = (TerrainBlock)TDistanceSearch.TDistanceMembers[j].ReferencedObject;

                bool isAxies = (tb.TerrainBlockIndex.z == tbContainer.TerrainBlockIndex.z
                || tb.TerrainBlockIndex.x == tbContainer.TerrainBlockIndex.x);

                if (isAxies)
                {
                    continue;
                }

                if (isJump)
                {
                    if (!AIAT.CheckTerrainBlockValidForJump(tb))
                    {
                        continue;
                    }
                }
                else if (!TerrainPathManager.IsTerrainPathValidOnly(mController.GetCurrentTerrainBlock(), tb, mController.TPNL))
                {
                    continue;
                }

                TDistanceSearch.Clear();
                endRotation = Quaternion.LookRotation((tbContainer.GlobalTopMiddlePosition - tb.GlobalTopMiddlePosition).normalized, Vector3.up).eulerAngles.y;
                return tb;
            }
        }

        TDistanceSearch.Clear();
        return null;
    }

    #region forcedmelee

    /// <summary>
    /// Melee spot next to a target creature. Neighbour blocks used by paths or jobs, or on fire,
    /// are dropped unless they are the caller's own end block. ALL returns the nearest reachable
    /// one. AXIES_NEAREST returns it if it is in the target's row or column. Otherwise it returns a
    /// reachable candidate one step from it in x or z, falling back to the diagonal block.
    /// </summary>
    public static TerrainBlock CaluclateRangeHuntingPositionMelee(StatusController statusControllerMain, StatusController statusControllerTarget, TerrainBlock terrainBlockMain, HUNT_POSITION_SEARCH_MODE mode = HUNT_POSITION_SEARCH_MODE.ALL)
    {
        TerrainBlock huntingTarget = statusControllerTarget.GetTerrainBlockOfStatusController();

        MoveController mController = Creature.TryGetMoveControllerOfCreature(statusControllerMain.ReferencedObject);

        //is valid start?
        if (!TerrainPathManager.IsTerrainPathValidOnly(mController.GetCurrentTerrainBlock(), huntingTarget, mController.TPNL))
        {
            return null;
        }

        List<TerrainBlock> tbS = GetSouroundingReachableTerrainBlocks(huntingTarget, 1);

        TDistanceSearch.Clear();

        foreach (TerrainBlock tbSourounding in tbS)
        {
            if (AIPathManager.IsTerrainPathEndUsed(tbSourounding) || AISquadManager.IsTerrainBlockUsedNpcJob(tbSourounding) || tbSourounding.IsOnFire)
            {
                if (tbSourounding != terrainBlockMain)
                {
                    continue;
                }
            }

            TDistanceSearch.Add(tbSourounding, (Vector3)tbSourounding.TerrainBlockIndex);
        }
        // tbS is the shared surrounding list. It is emptied here and reused below to hold the
        // ranked candidates.
        tbS.Clear();

        TDistanceSearch.SearchSL((Vector3)mController.GetCurrentTerrainBlock().TerrainBlockIndex, TDistanceSearch.MODE.SEARCH_3D);

        if (mode == HUNT_POSITION_SEARCH_MODE.ALL)
        {
            for (int j = 0; j < TDistanceSearch.TDistanceMembers.Count; j++)
            {
                TerrainBlock tb = (TerrainBlock)TDistanceSearch.TDistanceMembers[j].ReferencedObject;

                //is valid end?
                if (!TerrainPathManager.IsTerrainPathValidOnly(mController.GetCurrentTerrainBlock(), tb, mController.TPNL))
                {
                    continue;
                }

                TDistanceSearch.Clear();
                return tb;
            }
        }
        else if (mode == HUNT_POSITION_SEARCH_MODE.AXIES_NEAREST)
        {
            for (int j = 0; j < TDistanceSearch.TDistanceMembers.Count; j++)
            {
                TerrainBlock tb = (TerrainBlock)TDistanceSearch.TDistanceMembers[j].ReferencedObject;

                // Candidates are copied before TDistanceSearch is cleared in the next loop.
                tbS.Add(tb);
            }

            TerrainBlock first = null;
            for (int j = 0; j < TDistanceSearch.TDistanceMembers.Count; j++)
            {
                TerrainBlock tb = (TerrainBlock)TDistanceSearch.TDistanceMembers[j].ReferencedObject;

                //is valid end?
                if (!TerrainPathManager.IsTerrainPathValidOnly(mController.GetCurrentTerrainBlock(), tb, mController.TPNL))
                {
                    continue;
                }

                TDistanceSearch.Clear();
                first = tb;
                break;
            }
            if (first == null)
            {
                return null;
            }

            // The nearest valid block already shares the target's row or column, so no step is
            // needed.
            if (first.TerrainBlockIndex.z == huntingTarget.TerrainBlockIndex.z
            || first.TerrainBlockIndex.x == huntingTarget.TerrainBlockIndex.x)
            {
                return first;
            }

            // From a diagonal block, the one-step neighbours that are in the candidate ring are
            // the two blocks aligned with the target.
            foreach (TerrainBlock tb in tbS)
            {
                if (first.TerrainBlockIndex.x + 1 == tb.TerrainBlockIndex.x && first.TerrainBlockIndex.z == tb.TerrainBlockIndex.z)
                {
                    if (TerrainPathManager.IsTerrainPathValidOnly(mController.GetCurrentTerrainBlock(), tb, mController.TPNL))
                    {
                        return tb;
                    }
                }
                if (first.TerrainBlockIndex.x - 1 == tb.TerrainBlockIndex.x && first.TerrainBlockIndex.z == tb.TerrainBlockIndex.z)
                {
                    if (TerrainPathManager.IsTerrainPathValidOnly(mController.GetCurrentTerrainBlock(), tb, mController.TPNL))
                    {
                        return tb;
                    }
                }
                if (first.TerrainBlockIndex.x == tb.TerrainBlockIndex.x && first.TerrainBlockIndex.z + 1 == tb.TerrainBlockIndex.z)
                {
                    if (TerrainPathManager.IsTerrainPathValidOnly(mController.GetCurrentTerrainBlock(), tb, mController.TPNL))
                    {
                        return tb;
                    }
                }
                if (first.TerrainBlockIndex.x == tb.TerrainBlockIndex.x && first.TerrainBlockIndex.z - 1 == tb.TerrainBlockIndex.z)
                {
                    if (TerrainPathManager.IsTerrainPathValidOnly(mController.GetCurrentTerrainBlock(), tb, mController.TPNL))
                    {
                        return tb;
                    }
                }
            }
            return first;
        }

        TDistanceSearch.Clear();
        return null;
    }

    #endregion forcedmelee
    #region Hunting

    /// <summary>
    /// Ranged hunting spot, with distances in terrain block index units. huntingRange shrinks and
    /// maxRange grows by 0.05: 5 becomes 4.95, compared squared at about 24.5. Three searches
    /// follow, and the first block with line of sight wins. First, along the path from the first
    /// block outside huntingRange toward the target. Then, blocks up to four rings around the
    /// target. Last, up to nine path blocks back from that border within maxRange.
    /// </summary>
    public static TerrainBlock CaluclateRangeHuntingPositionRange(Creature creature, StatusController statusController, float huntingRange, float maxRange)
    {
        CreatureStatusController cStatusController = Creature.TryGetStatusControllerOfCreature(creature);
        MoveController mController = Creature.TryGetMoveControllerOfCreature(creature);

        maxRange += 0.05f;
        huntingRange -= 0.05f;

        TerrainBlock huntingTarget = statusController.GetTerrainBlockOfStatusController();

        //is valid start?
        if (!TerrainPathManager.IsTerrainPathValidOnly(mController.GetCurrentTerrainBlock(), huntingTarget, mController.TPNL))
        {
            return null;
        }

        //get path
        if (!TerrainNavigationManager.TryCreateValidTerrainPath(mController.GetCurrentTerrainBlock(), huntingTarget, mController.TPNL, TerrainNavigationManager.TERRAINPATHSEARCHTYPE.DEFAULT))
        {
            return null;
        }

        // The last path entry is the target's block and is dropped. The list is
        // TerrainNavigationManager's own path and is changed in place.
        List<TerrainNavLevel> pathTBS = TerrainNavigationManager.TerrainPath.TerrainNavLevelsPath;
        pathTBS.RemoveAt(pathTBS.Count - 1);

        // A path that held only the target's block leaves no spot to stand on.
        if (pathTBS.Count == 0)
        {
            return null;
        }

        int indexBorderIn = pathTBS.Count - 1;

        // Walks back from the target until a block lies outside huntingRange or the path start is
        // reached; indexBorderIn marks that block.
        for (; indexBorderIn >= 0; indexBorderIn--)
        {
            float sqrDist = Vector3.SqrMagnitude((Vector3)(pathTBS[indexBorderIn].TerrainBlock.TerrainBlockIndex - huntingTarget.TerrainBlockIndex));
            if (indexBorderIn == 0 || sqrDist > huntingRange * huntingRange)
            {
                break;
            }
        }

        //search in range
        for (int i = indexBorderIn; i < pathTBS.Count; i++)
        {
            if (CheckIfHuntingPointIsVisible(pathTBS[i].TerrainBlock, cStatusController, statusController))
            {
                return pathTBS[i].TerrainBlock;
            }
        }
        //search at the target
        List<TerrainBlock> tbSourounding = GetSouroundingReachableTerrainBlocks(huntingTarget, 4);
        // Blocks up to four rings around the target are tried, outermost ring first.
        foreach (TerrainBlock tb in tbSourounding)
        {
            if (CheckIfHuntingPointIsVisible(tb, cStatusController, statusController))
            {
                return tb;
            }
        }
        //search out of range with maxrange
        for (int i = indexBorderIn - 1; i >= 0 && i > indexBorderIn - 10; i--)
        {
            // Only path blocks before the border are checked, at most nine of them, and they must
            // lie within maxRange.
            float sqrDist = Vector3.SqrMagnitude((Vector3)(pathTBS[i].TerrainBlock.TerrainBlockIndex - huntingTarget.TerrainBlockIndex));
            if ((CheckIfHuntingPointIsVisible(pathTBS[i].TerrainBlock, cStatusController, statusController))
                && sqrDist < maxRange * maxRange)
            {
                return pathTBS[i].TerrainBlock;
            }
        }

        return null;
    }

    #endregion Hunting
    #region ItemContainers

    /// <summary>
    /// Breadth-first walk over terrain nav links. turn counts finished rings: when the index passes
    /// the last block of the current ring, nextTurnLength moves to the list's current end. With
    /// range 1 the walk stops after the start block, holding it and its direct neighbours. The
    /// start is removed and the list reversed, so the outermost ring comes first. The returned list
    /// is the shared terrainBlockSourounding.
    /// </summary>
    private static List<TerrainBlock> GetSouroundingReachableTerrainBlocks(TerrainBlock terrainBlock, int range)
    {
        terrainBlockSourounding.Clear();
        terrainBlockSourounding.Add(terrainBlock);
        int turn = 0;
        int nextTurnLength = 1;
        for (int i = 0; i < terrainBlockSourounding.Count; i++)
        {
            TerrainNavLevel tnl = terrainBlockSourounding[i].TerrainNavLevel;
            foreach (TerrainNavLevel tnlLink in tnl.TerrainNavLevelLinks)
            {
                if (!terrainBlockSourounding.Contains(tnlLink.TerrainBlock))
                {
                    terrainBlockSourounding.Add(tnlLink.TerrainBlock);
                }
            }
            if (i + 1 == nextTurnLength)
            {
                turn++;
                nextTurnLength = terrainBlockSourounding.Count;
            }
            if (turn >= range)
            {
                break;
            }
        }
        terrainBlockSourounding.RemoveAt(0);
        terrainBlockSourounding.Reverse();

        return terrainBlockSourounding;
    }

    #endregion ItemContainers
    #region IsStatusCOntrollerVisibleCalculations

    /// <summary>
    /// The test point is raised by the target's local Y offset above the block position TF returns,
    /// so it stands at the target's height.
    /// </summary>
    public static bool CheckIfHuntingPointIsInRange(TerrainBlock terrainBlock, StatusController statusControllerMain, StatusController statusControllerTarget, float range)
    {
        return IsStatusControllerInRange(TF.GetTerrainBlockGlobalTopMiddlePosition(terrainBlock) + new Vector3(0, statusControllerTarget.GetLocalYOffset(), 0), statusControllerTarget, range);
    }

    public static bool CheckIfHuntingPointIsVisible(TerrainBlock terrainBlock, StatusController statusControllerMain, StatusController statusControllerTarget)
    {
        return IsStatusControllerVisible(TF.GetTerrainBlockGlobalTopMiddlePosition(terrainBlock) + new Vector3(0, statusControllerTarget.GetLocalYOffset(), 0), statusControllerTarget);
    }

    #endregion IsStatusCOntrollerVisibleCalculations

    #region ForcedMelee

    /// <summary>
    /// Only creature targets start forced melee; other kinds are ignored.
    /// </summary>
    public static void TryForceMeleeCombat(StatusController statusControllerMain, StatusController statusControllerTarget, TerrainBlock terrainBlockEndMain, CreatureJobCombatMelee.TYPE type, CreatureJobCombatMelee.JOB_TYPE jobType, AITameManager.TRUST_ACTION_TYPE trustActionType)
    {
        if (statusControllerTarget is CreatureStatusController)
        {
            TryForceMeleeCombatCreature(statusControllerMain, statusControllerTarget, terrainBlockEndMain, type, jobType, trustActionType);
        }
    }

    /// <summary>
    /// Both creatures need terrain blocks with nav levels and must be on adjacent or diagonal
    /// blocks. The attacker gets a forced melee job at a spot from
    /// CaluclateRangeHuntingPositionMelee. The target then gets a counter job on its own block
    /// unless it is dead, static in melee, already fighting a creature in melee, or an immobilized
    /// NPC.
    /// </summary>
    private static void TryForceMeleeCombatCreature(StatusController statusControllerMain, StatusController statusControllerTarget, TerrainBlock terrainBlockEndMain, CreatureJobCombatMelee.TYPE type, CreatureJobCombatMelee.JOB_TYPE jobType, AITameManager.TRUST_ACTION_TYPE trustActionType)
    {
        TerrainBlock tbThis = statusControllerMain.GetTerrainBlockOfStatusController();
        TerrainBlock tbTarget = statusControllerTarget.GetTerrainBlockOfStatusController();
        if ((tbThis == null) || (tbTarget == null) || (tbThis.TerrainNavLevel == null) || (tbTarget.TerrainNavLevel == null))
        {
            return;
        }
        if (terrainBlockEndMain == null)
        {
            return;
        }

        if (Vector3.Distance((Vector3)tbThis.TerrainBlockIndex, (Vector3)tbTarget.TerrainBlockIndex) > MELEE_ATTACK_RANGE)
        {
            return;
        }

        tbThis = CaluclateRangeHuntingPositionMelee(statusControllerMain, statusControllerTarget, terrainBlockEndMain, HUNT_POSITION_SEARCH_MODE.ALL);
        JobSelectInfo jsiMelee = CreatureJobCombatMelee.CreateJobSelectInfoForcedMelee((Creature)statusControllerMain.ReferencedObject, statusControllerTarget, tbThis, UnityEngine.Random.Range(int.MinValue, int.MaxValue), type, jobType, trustActionType);
        MainManager.NpcJobManager.NpcJobsSelectInfo.SelectNpcJob(jsiMelee);

        if (statusControllerTarget.ReferencedObject is Creature)
        {
            Creature cTarget = statusControllerTarget.ReferencedObject as Creature;
            if (Creature.TryGetStatusControllerOfCreature(statusControllerTarget.ReferencedObject).IsDead())
            {
                return;
            }
            if (cTarget.IsMeleeCombatStatic())
            {
                return;
            }
            CreatureCombatController cCompController = Creature.TryGetCombatControllerOfCreature(statusControllerTarget.ReferencedObject);
            if (cCompController.IsInMeleeCombat && cCompController.StatusControllerTarget is CreatureStatusController)
            {
                return;
            }
            if (statusControllerTarget.ReferencedObject is Npc)
            {
                Npc npcTarget = (Npc)statusControllerTarget.ReferencedObject;
                if (npcTarget.NpcStatusController.IsImmobilized())
                {
                    return;
                }
                if (npcTarget.NpcStatusController.IsInBreakDown())
                {
                    // JVF.IS_IGNORE_BREAKDOWN_SERVER is raised only around the counter job
                    // selection for an NPC in breakdown, and lowered again afterwards.
                    JVF.IS_IGNORE_BREAKDOWN_SERVER = true;
                }
                JobSelectInfo jsiCounterMelee = CreatureJobCombatMelee.CreateJobSelectInfoForcedMelee((Creature)statusControllerTarget.ReferencedObject, statusControllerMain, tbTarget, UnityEngine.Random.Range(int.MinValue, int.MaxValue), CreatureJobCombatMelee.TYPE.COMBAT, CreatureJobCombatMelee.JOB_TYPE.NORMAL, AITameManager.TRUST_ACTION_TYPE.NULL);
                MainManager.NpcJobManager.NpcJobsSelectInfo.SelectNpcJob(jsiCounterMelee);
                if (npcTarget.NpcStatusController.IsInBreakDown())
                {
                    JVF.IS_IGNORE_BREAKDOWN_SERVER = false;
                }
            }
            else
            {
                JobSelectInfo jsiCounterMelee = CreatureJobCombatMelee.CreateJobSelectInfoForcedMelee((Creature)statusControllerTarget.ReferencedObject, statusControllerMain, tbTarget, UnityEngine.Random.Range(int.MinValue, int.MaxValue), CreatureJobCombatMelee.TYPE.COMBAT, CreatureJobCombatMelee.JOB_TYPE.NORMAL, AITameManager.TRUST_ACTION_TYPE.NULL);
                MainManager.NpcJobManager.NpcJobsSelectInfo.SelectNpcJob(jsiCounterMelee);
            }
        }
    }
    #endregion ForcedMelee

    #region CaluclateDamageReduction

    /// <summary>
    /// Fleeing is refused while the creature is in melee, the flee cooldown has not run out and at
    /// least one controller is attacking it in melee.
    /// </summary>
    public static bool IsCreateFleeAllowedMelee(Creature creature)
    {
        CreatureCombatController cController = Creature.TryGetCombatControllerOfCreature(creature);
        if (cController.IsInMeleeCombat && !cController.NTTimerCDFlee.CheckWithMaxSet() && cController.StatusControllersAttackingThisMelee.Count != 0)
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// Collects every living NPC and animal other than the attacker whose transform is strictly
    /// closer than RangeAOE, compared squared, and attacks each in turn. Allies are not excluded.
    /// </summary>
    public static void TryAttackMeleeAOEFromCreature(StatusController statusControllerMain, CombatInfoMelee combatInfo, CombatMeeleController combatMeleeController)
    {
        statusControllersAOE.Clear();
        float rAOE2 = combatInfo.RangeAOE * combatInfo.RangeAOE;

        foreach (Npc npcInRange in NpcManager.Npcs)
        {
            if (!npcInRange.NpcStatusController.IsAlive())
            {
                continue;
            }
            if (npcInRange.NpcStatusController == statusControllerMain)
            {
                continue;
            }
            if (Vector3.SqrMagnitude(npcInRange.transform.position - statusControllerMain.transform.position) >= rAOE2)
            {
                continue;
            }

            statusControllersAOE.Add(npcInRange.NpcStatusController);
        }

        foreach (Animal aniInRange in NpcManager.Animals)
        {
            if (!aniInRange.AnimalStatusController.IsAlive())
            {
                continue;
            }
            if (aniInRange.AnimalStatusController == statusControllerMain)
            {
                continue;
            }
            if (Vector3.SqrMagnitude(aniInRange.transform.position - statusControllerMain.transform.position) >= rAOE2)
            {
                continue;
            }

            statusControllersAOE.Add(aniInRange.AnimalStatusController);
        }

        foreach (StatusController statusControllerInAOE in statusControllersAOE)
        {
            TryAttackMeleeFromCreature(statusControllerMain, statusControllerInAOE, combatInfo, combatMeleeController);
        }
    }

    /// <summary>
    /// One melee strike. A cover-layer ray from attacker to target only supplies the impact point.
    /// For a creature target, force against defences gives two hit chances rolled with the
    /// controller's seed. A failed roll spawns a block impact and ends the strike. Defence
    /// reduction and, when the target is shielded from that side, shield reduction are summed.
    /// Plants and cover hits get impacts, and the server applies the injury with the summed
    /// reduction.
    /// </summary>
    public static void TryAttackMeleeFromCreature(StatusController statusControllerMain, StatusController statusControllerTarget, CombatInfoMelee combatInfo, CombatMeeleController combatMeleeController)
    {
        CreatureCombatController cControllerMain = Creature.TryGetCombatControllerOfCreature(statusControllerMain.ReferencedObject);

        float damageReduction = 0f;

        float damageReductionDefence = 0f;
        float damageReductionShield = 0f;

        Vector3 direction = statusControllerTarget.GetAimMiddlePosition() - statusControllerMain.GetAimMiddlePosition();
        Ray ray = new Ray(statusControllerMain.GetAimMiddlePosition(), direction);
        float range = direction.magnitude + 1f;

        // The attacker's own ignored colliders are disabled only around this single cover cast.
        StartColliderIgnore(cControllerMain.CombatViewController.CollidersdIgnoreRayCast);
        bool hitCover = Physics.Raycast(ray, out RaycastHit hit, range, MainManager.Constants.LAYERMASK_COMBAT_COVER);
        StopColliderIgnore(cControllerMain.CombatViewController.CollidersdIgnoreRayCast);

        CreatureCombatController cControllerTarget = Creature.TryGetCombatControllerOfCreature(statusControllerTarget.ReferencedObject);

        if (cControllerTarget != null)
        {
            bool isShield = false;

            Vector2 hitForces;

            // AOE strikes judge facing by the line from attacker to target, since the target may
            // stand beside the attacker; single strikes use the attacker's forward.
            if (combatInfo.IsAOE)
            {
                Vector3 flatDirection = cControllerTarget.transform.position - cControllerMain.transform.position;
                flatDirection.y = 0;
                if (flatDirection == Vector3.zero)
                {
                    flatDirection = -cControllerTarget.transform.forward;
                }
                hitForces = CaluclateMeeleForceToDefence(GetFinalCombatMeleeForceValue(cControllerMain),
                                                                  GetFinalCombatMeleeDefenceValueAll(cControllerTarget),
                                                                  GetFinalCombatMeleeDefenceValueShield(cControllerTarget),
                                                                  direction,
                                                                  cControllerTarget, ref isShield);
            }
            else
            {
                hitForces = CaluclateMeeleForceToDefence(GetFinalCombatMeleeForceValue(cControllerMain),
                                                                  GetFinalCombatMeleeDefenceValueAll(cControllerTarget),
                                                                  GetFinalCombatMeleeDefenceValueShield(cControllerTarget),
                                                                  cControllerMain.transform.forward,
                                                                  cControllerTarget, ref isShield);
            }

            damageReductionDefence = CaluclateMeleeDamageReduction(GetFinalCombatMeleeDamageReductionValueAll(cControllerTarget));
            damageReductionShield = CaluclateMeleeShieldDamageReduction(GetFinalCombatMeleeDamageReductionValueShield(cControllerTarget));

            if (DebugSettings.IS_ALLOWED_ATTACK_OWN_COLONISTS)
            {
                Log.Writeln("hitpobability " + hitForces.x + " " + hitForces.y + " " + GetFinalCombatMeleeForceValue(cControllerMain) + " " + GetFinalCombatMeleeDefenceValueAll(cControllerTarget));
            }

            // The rolls are seeded from the melee controller's CurrentSeed, and the general random
            // state is saved before and restored after.
            TRandom.SaveStateAndInitNew(ref combatMeleeController.CurrentSeed);
            bool hittDefence = Random.Range(0f, 1f) <= hitForces.y;
            bool hittShield = Random.Range(0f, 1f) <= hitForces.x;
            TRandom.RestoreState();

            string shieldType = null;
            bool isShieldProtect = false;
            bool isBodyProtect = false;

            if (cControllerTarget.Creature is Npc)
            {
                Npc npcTarget = (Npc)cControllerTarget.Creature;
                if (!npcTarget.NpcItemUseController.ItemUnitWeaponBlock.IsNull() && npcTarget.NpcItemUseController.ItemUnitWeaponBlock.Item is ItemWeaponBlock)
                {
                    shieldType = ((ItemWeaponBlock)npcTarget.NpcItemUseController.ItemUnitWeaponBlock.Item).PSIWeaponShieldInfo.MaterialType;
                    isShieldProtect = true;
                }
                else if (!npcTarget.NpcItemUseController.ItemUnitBodyArmor.IsNull() && npcTarget.NpcItemUseController.ItemUnitBodyArmor.Item is ItemBodyArmor)
                {
                    shieldType = ((ItemBodyArmor)npcTarget.NpcItemUseController.ItemUnitBodyArmor.Item).PSIWeaponShieldInfo.MaterialType;
                    isBodyProtect = true;
                }
                else
                {
                    // Creatures without a block item or body armor show the creature's own
                    // body-block material.
                    shieldType = cControllerTarget.Creature.ItemCreature.PSICreatureStatusInfo.MaterialWhenBodyBlock;
                }
            }
            else if (cControllerTarget.Creature is Animal)
            {
                shieldType = cControllerTarget.Creature.ItemCreature.PSICreatureStatusInfo.MaterialWhenBodyBlock;
            }

            if (!hittDefence || !hittShield)
            {
                if (!hittDefence)
                {
                    Log.Writeln("Hit blocked (S)! (" + ((1f - hitForces.y) * 100).ToString("0.00") + "%) DamageDealer: " + Creature.TryGetNemeOfCreature(statusControllerMain.ReferencedObject));
                }
                if (!hittShield)
                {
                    Log.Writeln("Hit blocked (D)! (" + ((1f - hitForces.x) * 100).ToString("0.00") + "%) DamageDealer: " + Creature.TryGetNemeOfCreature(statusControllerMain.ReferencedObject));
                }
                ImpactManager.SpawnRightShieldBlockImpactStatusController(
                    statusControllerTarget,
                    hit,
                    direction,
                    PoolObjectProjectile.PROJECTILE_TYPE.NULL,
                    shieldType,
                    (isShieldProtect || isBodyProtect) ? "melee" : "blocked");

                return;
            }

            // Shield reduction counts only with a block item and an attack from the shielded side.
            if (!isShieldProtect || !isShield)
            {
                damageReductionShield = 0f;
            }

            damageReduction += damageReductionDefence + damageReductionShield;
        }

        if (statusControllerTarget is TerrainPlantStatusController)
        {
            ImpactManager.SpawnRightImpactOnStatusControllerPlant((TerrainPlantStatusController)statusControllerTarget, Vector3.up);
        }

        if (hitCover)
        {
            ImpactManager.SpawnRightImpactStatusControllerMelee(statusControllerTarget, hit, direction);
        }

        if (NTSettings.IsServer())
        {
            //Percent -> Factor
            damageReduction = Mathf.Clamp(damageReduction / 100, 0f, 0.9f);
            // The same 90% cap as the other paths: summed percentages above 90 still leave a tenth
            // of the damage.
            if (damageReduction != 0f)
            {
                Log.Writeln("Damage Reduction: " + (damageReduction * 100).ToString("0.00") + "%  |  (D) (" + (damageReductionDefence * 100).ToString("0.00") + "%) | (S) (" + (damageReductionShield * 100).ToString("0.00") + "%)");
            }
            TryAddCombatStatusInjuryServer(statusControllerTarget, combatInfo, damageReduction, true, statusControllerMain.ReferencedObject);
        }
    }

    /// <summary>
    /// x is the chance against all-round defence. y uses the shield defence when the attack comes
    /// from the shielded side, and is 1 otherwise. In combat state, that side means the attack
    /// direction makes at least about 71 degrees with the target's forward (dot ≤ 0.33). Outside
    /// combat state, it means less than about 75.5 degrees (dot &gt; 0.25). isShield reports which
    /// case applied.
    /// </summary>
    private static Vector2 CaluclateMeeleForceToDefence(float forceValue, float defenceValueAll, float defenceValueShield, Vector3 direction, CreatureCombatController cController, ref bool isShield)
    {
        Vector2 calc = default(Vector2);
        float dot = Vector3.Dot(direction.normalized, cController.transform.forward.normalized);
        if (cController.IsInCombatState && (dot <= 0.33f))
        {
            calc.y = CaluclateMeeleForceToDefence(forceValue, defenceValueShield);
            isShield = true;
        }
        else if (!cController.IsInCombatState && (dot > 0.25f))
        {
            calc.y = CaluclateMeeleForceToDefence(forceValue, defenceValueShield);
            isShield = true;
        }
        else
        {
            calc.y = 1f;
            isShield = false;
        }
        calc.x = CaluclateMeeleForceToDefence(forceValue, defenceValueAll);
        return calc;
    }

    /// <summary>
    /// Returns force / (force + defence): force 30 against defence 10 gives 0.75. No force gives 0
    /// and no defence gives 1.
    /// </summary>
    private static float CaluclateMeeleForceToDefence(float forceValue, float defenceValue)
    {
        if (forceValue == 0f)
        {
            return 0f;
        }
        if (defenceValue == 0f)
        {
            return 1f;
        }
        float valueComplete = forceValue + defenceValue;
        float f = forceValue / valueComplete;
        return f;
    }

    /// <summary>
    /// Returns the shield defence instead of the all-round one only when the shield value is at
    /// least as high and the facing rule of CaluclateMeeleForceToDefence selects the shielded side.
    /// </summary>
    public static float CaluclateEffectDefenceDefence(float defenceValueAll, float defenceValueShield, Vector3 direction, CreatureCombatController cController)
    {
        if (defenceValueShield < defenceValueAll)
        {
            return defenceValueAll;
        }

        float dot = Vector3.Dot(direction.normalized, cController.transform.forward.normalized);
        if (cController.IsInCombatState && (dot <= 0.33f))
        {
            return defenceValueShield;
        }
        if (!cController.IsInCombatState && (dot > 0.25f))
        {
            return defenceValueShield;
        }

        return defenceValueAll;
    }
    #endregion CaluclateDamageReduction
    #region CaluclateCoverRange
    /// <summary>
    /// Lists build component covers on the line from shooter to target within length, nearest
    /// first. Each component counts once and the target component is left out. A hit within
    /// COVER_HITPOINT_CHECK of the previous cover hit is skipped. Every entry gets its pass chance
    /// from the shooter's ranged force, and Recalculate combines them.
    /// </summary>
    public static CombatHitVizualizeInfo IsHitCover(StatusController statusControllerMain, StatusController statusControllerTarget, float length, int ownerIdForbidden, List<Collider> collidersToIgnore = null)
    {
        CombatHitVizualizeInfo chvi = new CombatHitVizualizeInfo();

        Vector3 direction = statusControllerTarget.GetAimMiddlePosition() - statusControllerMain.GetAimMiddlePosition();
        Ray ray = new Ray(statusControllerMain.GetAimMiddlePosition(), direction);

        StartColliderIgnore(collidersToIgnore);
        int count = Physics.RaycastNonAlloc(ray, rayCastHitsNonAllocA, length, MainManager.Constants.LAYERMASK_COMBAT_COVER);
        StopColliderIgnore(collidersToIgnore);
        rayCastHitsNonAlloc.Clear();

        for (int i = 0; i < count; i++)
        {
            rayCastHitsNonAlloc.Add(rayCastHitsNonAllocA[i]);
        }

        rayCastHitsNonAlloc.Sort(delegate (RaycastHit hit1, RaycastHit hit2) { return hit1.distance.CompareTo(hit2.distance); });

        Vector3 lastHitPoint = statusControllerMain.GetAimMiddlePosition();

        for (int i = 0; i < rayCastHitsNonAlloc.Count; i++)
        {
            BuildComponentCoverController bccCover = BuildComponentCoverController.IsHitCoverController(rayCastHitsNonAlloc[i]);
            if (bccCover != null && !chvi.ContainsBuildComponent(bccCover.BuildComponent) && bccCover.BuildComponent != statusControllerTarget.ReferencedObject)
            {
                //hitpoint at the middle ? -> skip
                float dist = Vector3.SqrMagnitude(lastHitPoint - rayCastHitsNonAlloc[i].point);
                // The previous point is updated before the skip test, so only consecutive close
                // hits are merged.
                lastHitPoint = rayCastHitsNonAlloc[i].point;
                if (dist < COVER_HITPOINT_CHECK * COVER_HITPOINT_CHECK)
                {
                    continue;
                }

                CombatHitCoverInfo chci = new CombatHitCoverInfo()
                {
                    BuildComponent = bccCover.BuildComponent,
                    Position = rayCastHitsNonAlloc[i].point,
                    Distance = rayCastHitsNonAlloc[i].distance
                };

                CombatController cController = CombatController.TryGetCombatControllerOfObject(statusControllerMain.ReferencedObject);
                float chanceOfThrough = CaluclateChanceOfCoverGoThrough(bccCover, rayCastHitsNonAlloc[i].distance, GetFinalCombatRangeForceValue(cController), bccCover.PSIBuildComponentCoverInfo.MinBlockProbability, bccCover.PSIBuildComponentCoverInfo.MaxBlockProbability);
                chci.ChanceOfThrough = chanceOfThrough;

                chvi.CombatHitCoverInfos.Add(chci);
            }
        }

        chvi.Recalculate();

        return chvi;
    }

    /// <summary>
    /// Decides a cover hit for a projectile. True means the projectile stops at this cover: it is
    /// the aimed component, or the seeded roll failed. False lets it fly on: no cover or no aim
    /// info, a repeated hit point, a distance below MinDistBorder, or a passed roll. A passed roll
    /// stores the cover's DamageReduction, scaled by the distance factor, in pahi when it exceeds
    /// the value already stored.
    /// </summary>
    private static bool CheckCover(BuildComponentCoverController buildComponentCoverController, ProjectileAimHitInfo pahi, object damageDealer, Vector3 hitPosition, float force, int seed)
    {
        if (buildComponentCoverController == null)
        {
            return false;
        }
        if (pahi == null)
        {
            return false;
        }

        //target
        if (buildComponentCoverController.BuildComponent.BuildComponentStatusController == pahi.StatusControllerTarget as BuildComponentStatusController)
        {
            return true;
        }

        //doubled borderlines
        float distCoverPrev = Vector3.SqrMagnitude(pahi.PositionLastCoverPoint - hitPosition);
        // Updated before comparing, so the next cover hit is measured from this one.
        pahi.PositionLastCoverPoint = hitPosition;
        if (distCoverPrev < COVER_HITPOINT_CHECK * COVER_HITPOINT_CHECK)
        {
            return false;
        }

        Vector3 dir = hitPosition - pahi.StartPosition;
        float dist = dir.magnitude;

        // Distance from the projectile's start to the hit; covers very close to the shooter do not
        // block.
        float distBlockFactor = GetCoverDistFactor(buildComponentCoverController, dist); //between 0 and 1
        if (distBlockFactor == 0)
        {
            return false;
        }

        float chanceOfThrough = CaluclateChanceOfCoverGoThrough(buildComponentCoverController, dist, force, buildComponentCoverController.PSIBuildComponentCoverInfo.MinBlockProbability, buildComponentCoverController.PSIBuildComponentCoverInfo.MaxBlockProbability);

        TRandom.SaveStateAndInitNew(ref seed);
        // Seeded with the shot's seed, so a given shot rolls the same way wherever it is simulated
        // with that seed.
        bool hitted = TRandom.Range(0f, 1f) <= chanceOfThrough;
        TRandom.RestoreState();

        if (!hitted)
        {
            Log.Writeln("Hit blocked (B)! (" + ((1f - chanceOfThrough) * 100).ToString("0.00") + "%) DamageDealer: " + Creature.TryGetNemeOfCreature(damageDealer));
            return true;
        }

        //damage reduction by checking method hitted by >= not >
        float finalDamageReduction = buildComponentCoverController.PSIBuildComponentCoverInfo.DamageReduction * distBlockFactor;
        // Only the highest reduction of all passed covers is kept, not their sum.
        if (pahi.DamageReductionCover < finalDamageReduction)
        {
            pahi.DamageReductionCover = finalDamageReduction;
        }

        return false;
    }

    /// <summary>
    /// The block chance is 1 minus the force ratio, clamped to the cover's min and max, and scaled
    /// by the distance factor. Example: force 30 against cover defence 10 gives ratio 0.75 and
    /// block 0.25. With limits 0.1..0.6 it stays 0.25, and distance factor 0.5 gives a pass chance
    /// of 1 - 0.125 = 0.875. Below MinDistBorder the pass chance is 1.
    /// </summary>
    public static float CaluclateChanceOfCoverGoThrough(BuildComponentCoverController buildComponentCoverController, float distance, float force, float minChanceOfBlock, float maxChanceOfBlock)
    {
        float distBlockFactor = GetCoverDistFactor(buildComponentCoverController, distance); //between 0 and 1
        if (distBlockFactor == 0)
        {
            return 1f;
        }

        float forceToDefence = CaluclateRangeForceToDefence(force, buildComponentCoverController.PSIBuildComponentCoverInfo.DefenceValueRange);
        float blockProbability = 1f - forceToDefence;

        blockProbability = Mathf.Clamp(blockProbability, minChanceOfBlock, maxChanceOfBlock);

        //must be the same as the resting chance not taken by cover * distfactor
        float chanceOfThrough = 1f - blockProbability * distBlockFactor;
        chanceOfThrough = Mathf.Clamp01(chanceOfThrough);
        return chanceOfThrough;
    }

    /// <summary>
    /// Returns 0 below MinDistBorder, 1 beyond MaxDistBorder, and a linear value between: borders 1
    /// and 3 with distance 2 give 0.5.
    /// </summary>
    public static float GetCoverDistFactor(BuildComponentCoverController buildComponentCoverController, float dist)
    {
        if (dist < buildComponentCoverController.PSIBuildComponentCoverInfo.MinDistBorder)
        {
            return 0f;
        }
        if (dist > buildComponentCoverController.PSIBuildComponentCoverInfo.MaxDistBorder)
        {
            return 1f;
        }
        //inside
        return (dist - buildComponentCoverController.PSIBuildComponentCoverInfo.MinDistBorder) / (buildComponentCoverController.PSIBuildComponentCoverInfo.MaxDistBorder - buildComponentCoverController.PSIBuildComponentCoverInfo.MinDistBorder);
    }

    /// <summary>
    /// Targets whose cover colliders count as the target itself in line-of-sight and flight-path
    /// checks.
    /// </summary>
    public static bool IsAimingBattlement(StatusController statusControllerTarget)
    {
        if (statusControllerTarget == null)
        {
            return false;
        }

        return statusControllerTarget.ReferencedObject is BuildComponentBattlement ||
               statusControllerTarget.ReferencedObject is BuildComponentFence ||
               statusControllerTarget.ReferencedObject is BuildComponentFenceDoor;
    }

    #region flame
    /// <summary>
    /// Returns true when the target can still take fire. Creatures count only when isCheckCreatures
    /// is set and they are not burning. Trees must be neither burning nor burned, and build
    /// components need valid fire damage below the maximum. Everything else returns true, including
    /// creatures when isCheckCreatures is false.
    /// </summary>
    public static bool CheckIfStatusControllerTargetIsAlreadyBurning(StatusController statusController, bool isCheckCreatures)
    {
        if (statusController is CreatureStatusController && isCheckCreatures)
        {
            //mb no status check needed here
            return !statusController.IsBurning();
        }
        else if (statusController is TerrainTreeStatusController)
        {
            TerrainTree tTree = ((TerrainTreeStatusController)statusController).TerrainTree;
            return !tTree.TerrainTreeStatusController.IsBurning() && !tTree.IsBurned();
        }
        else if (statusController is BuildComponentStatusController)
        {
            BuildComponent bc = ((BuildComponentStatusController)statusController).BuildComponent;
            if (bc != null)
            {
                if (!bc.BCM.BCMBurnController.IsFireDamageValid())
                {
                    return false;
                }
                if (bc.BCM.BCMBurnController.IsMaxDamage())
                {
                    return false;
                }
            }
        }
        return true;
    }

    #endregion flame

    #region Battlement

    /// <summary>
    /// Casts one tick of a flame particle's motion, velocity times NTTimeManager.DELTA, against the
    /// cover-only and plant layers. Returns true when cover stops the particle.
    /// </summary>
    public static bool TryHitFlameParticleOnBattlement(ParticleSystem.Particle particle, ref RaycastHit hit, StatusController statusControllerTarget, Vector3 startPosition, object damageDealer, ref int seed)
    {
        Vector3 vel = particle.velocity * NTTimeManager.DELTA;
        Ray ray = new Ray(particle.position, vel);
        float range = vel.magnitude;
        LayerMask layerMask = MainManager.Constants.LAYERMASK_COMBAT_COVER_ONLY | MainManager.Constants.LAYERMASK_PLANTS;

        if (Physics.Raycast(ray, out hit, range, layerMask))
        {
            CombatController cController = CombatController.TryGetCombatControllerOfObject(damageDealer);
            BuildComponentCoverController bccCover = BuildComponentCoverController.IsHitCoverController(hit);
            if (CheckCoverFlameParticle(bccCover, statusControllerTarget, startPosition, damageDealer, hit.point, GetFinalCombatRangeForceValue(cController), ref seed))
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Flame particle version of CheckCover without aim info. The target cover stops the particle,
    /// covers close to the start never block, and otherwise a seeded roll decides. No damage
    /// reduction is recorded.
    /// </summary>
    private static bool CheckCoverFlameParticle(BuildComponentCoverController buildComponentCoverController, StatusController statusControllerTarget, Vector3 startPosition, object damageDealer, Vector3 hitPosition, float force, ref int seed)
    {
        if (buildComponentCoverController == null)
        {
            return false;
        }
        if (buildComponentCoverController.BuildComponent.BuildComponentStatusController == statusControllerTarget)
        {
            return true;
        }

        Vector3 dir = hitPosition - startPosition;
        float dist = dir.magnitude;

        float distBlockFactor = GetCoverDistFactor(buildComponentCoverController, dist); //between 0 and 1
        if (distBlockFactor == 0)
        {
            return false;
        }

        float chanceOfThrough = CaluclateChanceOfCoverGoThrough(buildComponentCoverController, dist, force, buildComponentCoverController.PSIBuildComponentCoverInfo.MinBlockProbability, buildComponentCoverController.PSIBuildComponentCoverInfo.MaxBlockProbability);

        TRandom.SaveStateAndInitNew(ref seed);
        bool hitted = TRandom.Range(0f, 1f) <= chanceOfThrough;
        TRandom.RestoreState();

        if (!hitted)
        {
            return true;
        }

        return false;
    }

    #endregion Battlement

    #region Flame

    /// <summary>
    /// Volcano particle hit. Creatures get their fire defences as percentage reductions, summed and
    /// capped at 90%. Fire and ignite damage are then scaled by the dealer's fire modifier. Build
    /// components and item containers are damaged as well. The method returns true on every path.
    /// </summary>
    public static bool TryHitStatusControllerFromVolcanoParticle(RaycastHit hit, CombatInfoFlame combatInfo, object damageDealer, int seed)
    {
        //TerrainChunk3Y -> Mesh Collider -> Hit Chunk -> Chunk Index -> TerrainBlock
        StatusController sc = StatusController.IsHitStatusController(hit);
        TerrainBlock tb = MainManager.TerrainManager.IsHitTerrainBlockOnChunk(hit);

        if (sc != null)
        {
            CombatController playerCC = CombatController.TryGetCombatControllerOfObject(damageDealer);
            CreatureCombatController cControllerTarget = Creature.TryGetCombatControllerOfCreature(sc.ReferencedObject);
            float damageReduction = 0f;

            float damageReductionDefence = 0f;
            float damageReductionShield = 0f;

            float factorFireDamage = 1f;

            if (cControllerTarget != null)
            {
                bool isShield = false;
                // Both chances are fixed at 1, so the rolls below cannot fail.
                Vector2 hittProbab = new Vector2(1f, 1f);

                // Fire defence values here act as damage reductions, not as hit chances.
                damageReductionDefence = CaluclateRangeDamageReduction(CombatManager.GetFinalCombatFireDefenceValueAll(cControllerTarget));
                damageReductionShield = CaluclateRangeShieldDamageReduction(CombatManager.GetFinalCombatFireDefenceValueShield(cControllerTarget));

                if (DebugSettings.IS_ALLOWED_ATTACK_OWN_COLONISTS)
                {
                    Log.Writeln("hitpobability " + hittProbab.x + " " + hittProbab.y);
                }

                TRandom.SaveStateAndInitNew(ref seed);
                bool hittDefence = Random.Range(0f, 1f) <= hittProbab.y;
                bool hittShield = Random.Range(0f, 1f) <= hittProbab.x;
                TRandom.RestoreState();

                bool isShieldProtect = false;
                bool isBodyProtect = false;

                if (cControllerTarget.Creature is Npc)
                {
                    Npc npcTarget = (Npc)cControllerTarget.Creature;
                    if (!npcTarget.NpcItemUseController.ItemUnitWeaponBlock.IsNull() && npcTarget.NpcItemUseController.ItemUnitWeaponBlock.Item is ItemWeaponBlock)
                    {
                        isShieldProtect = true;
                    }
                    else if (!npcTarget.NpcItemUseController.ItemUnitBodyArmor.IsNull() && npcTarget.NpcItemUseController.ItemUnitBodyArmor.Item is ItemBodyArmor)
                    {
                        isBodyProtect = true;
                    }
                }

                if (!hittDefence || !hittShield)
                {
                    if (!hittDefence)
                    {
                        Log.Writeln("Hit blocked (S)! (" + ((1f - hittProbab.y) * 100).ToString("0.00") + "%) DamageDealer: " + Creature.TryGetNemeOfCreature(damageDealer));
                    }
                    if (!hittShield)
                    {
                        Log.Writeln("Hit blocked (D)! (" + ((1f - hittProbab.x) * 100).ToString("0.00") + "%) DamageDealer: " + Creature.TryGetNemeOfCreature(damageDealer));
                    }
                    return true;
                }

                if (!isShieldProtect || !isShield)
                {
                    damageReductionShield = 0f;
                }

                damageReduction += damageReductionDefence + damageReductionShield;
            }

            //Percent -> Factor
            damageReduction = Mathf.Clamp(damageReduction / 100, 0f, 0.9f);
            factorFireDamage = CombatManager.GetFinalCombatFireDamageModifier(playerCC);
            if (factorFireDamage > 1f)
            {
                Log.Writeln("Fire Damage: +" + ((factorFireDamage - 1f) * 100).ToString("0.00") + "%");
            }

            if (damageReduction != 0f)
            {
                Log.Writeln("Damage Reduction: " + (damageReduction * 100).ToString("0.00") + "%  |  (D) (" + (damageReductionDefence * 100).ToString("0.00") + "%) | (S) (" + (damageReductionShield * 100).ToString("0.00") + "%)");
            }

            // Example: fire damage 10, fire modifier 1.2 and reduction 0.25 give 10 * 1.2 * 0.75 =
            // 9.
            float factor = 1f - damageReduction;
            float finalFireDamage = combatInfo.FireDamage * factorFireDamage * factor;
            float finalIgniteDamage = combatInfo.IngniteDamage * factorFireDamage * factor;

            if (sc is CreatureStatusController)
            {
                StatusManager.BurnStatusControllerServer(sc as CreatureStatusController, damageDealer, finalFireDamage, hit.point, finalIgniteDamage, combatInfo.BurnTime);
                AIAT.AGCheckCreatureActionAfterSEServer(sc.ReferencedObject, damageDealer);
            }
            if (sc is BuildComponentStatusController)
            {
                DamageBuildComponentFromCombatInfoFlame(sc as BuildComponentStatusController, finalFireDamage, damageDealer);
            }
            if (sc is ItemContainerStatusController)
            {
                DamageItemContainerFromCombatInfoFlame((ItemContainerStatusController)sc, combatInfo, damageReduction, false, damageDealer);
            }
        }

        return true;
    }

    /// <summary>
    /// Flame step from position to nextPosition. Cover that stops the flame takes fire damage with
    /// the dealer's modifier but no reduction, and its block may ignite. Otherwise the first
    /// combat-layer hit is checked against the aim info and fire defences and cover reduction are
    /// applied. The hit object is damaged by kind and its terrain block ignited. A combat-layer hit
    /// returns true unless an aim check refuses it; no hit returns false.
    /// </summary>
    public static bool TryHitStatusControllerFromFlame(Vector3 position, Vector3 nextPosition, CombatInfoFlame combatInfo, object damageDealer, int seed, out RaycastHit hit, ProjectileAimHitInfo pahi = null, bool isFirstCheck = false)
    {
        Vector3 direction = nextPosition - position;
        Ray ray = new Ray(position, direction);
        float range = direction.magnitude;

        LayerMask layerMask = MainManager.Constants.LAYERMASK_COMBAT_COVER | MainManager.Constants.LAYERMASK_PLANTS;

        if (Physics.Raycast(ray, out hit, range, layerMask))
        {
            CombatController playerCC = CombatController.TryGetCombatControllerOfObject(damageDealer);

            BuildComponentCoverController bccCover = BuildComponentCoverController.IsHitCoverController(hit);
            if (CheckCover(bccCover, pahi, damageDealer, hit.point, GetFinalCombatRangeForceValue(playerCC), seed))
            {
                float factorFireDamage = GetFinalCombatFireDamageModifier(playerCC);
                float finalFireDamage = combatInfo.FireDamage * factorFireDamage;
                DamageBuildComponentFromCombatInfoFlame(bccCover.BuildComponent.BuildComponentStatusController, finalFireDamage, damageDealer);
                DamageTerrainBlockFromCombatInfoFlame(hit, combatInfo.IngniteDamage, bccCover.BuildComponent.BuildComponentStatusController);
                return true;
            }
        }

        if (Physics.Raycast(ray, out hit, range, MainManager.Constants.LAYERMASK_COMBAT))
        {
            //TerrainChunk3Y -> Mesh Collider -> Hit Chunk -> Chunk Index -> TerrainBlock
            StatusController sc = StatusController.IsHitStatusController(hit);
            TerrainBlock tb = MainManager.TerrainManager.IsHitTerrainBlockOnChunk(hit);

            if (sc != null)
            {
                if (!CheckPAHI(pahi, sc, hit.point, tb, damageDealer, isFirstCheck))
                {
                    return false;
                }
                CombatController playerCC = CombatController.TryGetCombatControllerOfObject(damageDealer);
                CreatureCombatController cControllerTarget = Creature.TryGetCombatControllerOfCreature(sc.ReferencedObject);
                float damageReduction = 0f;

                float damageReductionDefence = 0f;
                float damageReductionShield = 0f;

                float factorFireDamage = 1f;

                if (cControllerTarget != null)
                {
                    bool isShield = false;
                    Vector2 hittProbab = new Vector2(1f, 1f);

                    damageReductionDefence = CaluclateRangeDamageReduction(CombatManager.GetFinalCombatFireDefenceValueAll(cControllerTarget));
                    damageReductionShield = CaluclateRangeShieldDamageReduction(CombatManager.GetFinalCombatFireDefenceValueShield(cControllerTarget));

                    if (DebugSettings.IS_ALLOWED_ATTACK_OWN_COLONISTS)
                    {
                        Log.Writeln("hitpobability " + hittProbab.x + " " + hittProbab.y);
                    }

                    TRandom.SaveStateAndInitNew(ref seed);
                    bool hittDefence = Random.Range(0f, 1f) <= hittProbab.y;
                    bool hittShield = Random.Range(0f, 1f) <= hittProbab.x;
                    TRandom.RestoreState();

                    bool isShieldProtect = false;
                    bool isBodyProtect = false;

                    if (cControllerTarget.Creature is Npc)
                    {
                        Npc npcTarget = (Npc)cControllerTarget.Creature;
                        if (!npcTarget.NpcItemUseController.ItemUnitWeaponBlock.IsNull() && npcTarget.NpcItemUseController.ItemUnitWeaponBlock.Item is ItemWeaponBlock)
                        {
                            isShieldProtect = true;
                        }
                        else if (!npcTarget.NpcItemUseController.ItemUnitBodyArmor.IsNull() && npcTarget.NpcItemUseController.ItemUnitBodyArmor.Item is ItemBodyArmor)
                        {
                            isBodyProtect = true;
                        }
                    }

                    if (!hittDefence || !hittShield)
                    {
                        if (!hittDefence)
                        {
                            Log.Writeln("Hit blocked (S)! (" + ((1f - hittProbab.y) * 100).ToString("0.00") + "%) DamageDealer: " + Creature.TryGetNemeOfCreature(damageDealer));
                        }
                        if (!hittShield)
                        {
                            Log.Writeln("Hit blocked (D)! (" + ((1f - hittProbab.x) * 100).ToString("0.00") + "%) DamageDealer: " + Creature.TryGetNemeOfCreature(damageDealer));
                        }
                        return true;
                    }

                    if (!isShieldProtect || !isShield)
                    {
                        damageReductionShield = 0f;
                    }

                    damageReduction += damageReductionDefence + damageReductionShield;
                }

                // The cover reduction from CheckCover is a percentage too, and is added before the
                // cap.
                if (pahi != null)
                {
                    damageReduction += pahi.DamageReductionCover;
                }
                //Percent -> Factor
                damageReduction = Mathf.Clamp(damageReduction / 100, 0f, 0.9f);
                factorFireDamage = CombatManager.GetFinalCombatFireDamageModifier(playerCC);
                if (factorFireDamage > 1f)
                {
                    Log.Writeln("Fire Damage: +" + ((factorFireDamage - 1f) * 100).ToString("0.00") + "%");
                }

                if (damageReduction != 0f)
                {
                    Log.Writeln("Damage Reduction: " + (damageReduction * 100).ToString("0.00") + "%  |  (D) (" + (damageReductionDefence * 100).ToString("0.00") + "%) | (S) (" + (damageReductionShield * 100).ToString("0.00") + "%)");
                }

                float factor = 1f - damageReduction;
                float finalFireDamage = combatInfo.FireDamage * factorFireDamage * factor;
                float finalIgniteDamage = combatInfo.IngniteDamage * factorFireDamage * factor;

                if (sc is CreatureStatusController)
                {
                    StatusManager.BurnStatusControllerServer(sc as CreatureStatusController, damageDealer, finalFireDamage, hit.point, finalIgniteDamage, combatInfo.BurnTime);
                    AIAT.AGCheckCreatureActionAfterSEServer(sc.ReferencedObject, damageDealer);
                }
                if (sc is BuildComponentStatusController)
                {
                    DamageBuildComponentFromCombatInfoFlame(sc as BuildComponentStatusController, finalFireDamage, damageDealer);
                }
                if (sc is TerrainTreeStatusController)
                {
                    // Trees take a fixed fire power and ignite time, and their ignite damage is
                    // not reduced.
                    DamageTerrainTreeFromCombatInfoFlame(sc as TerrainTreeStatusController, finalFireDamage, combatInfo.IngniteDamage, new Vector2(1f, 2.25f), 20f, damageDealer);
                }
                if (sc is TerrainPlantStatusController)
                {
                    DamageTerrainPlantFromCombatInfoFlame(sc as TerrainPlantStatusController, finalFireDamage, combatInfo.IngniteDamage, damageDealer);
                }
                if (sc is ItemContainerStatusController)
                {
                    DamageItemContainerFromCombatInfoFlame((ItemContainerStatusController)sc, combatInfo, damageReduction, false, damageDealer);
                }

                DamageTerrainBlockFromCombatInfoFlame(hit, combatInfo.IngniteDamage, sc);
            }

            // A terrain hit is checked against the aim info separately, so a hit that also found a
            // status controller is checked twice.
            if (tb != null)
            {
                if (!CheckPAHI(pahi, sc, hit.point, tb, damageDealer, isFirstCheck))
                {
                    return false;
                }
            }

            return true;
        }

        return false;
    }

    /// <summary>
    /// Server only. Floors ignite their own block and battlements their linked block. Anything else
    /// uses the block that TerrainManager derives from the hit.
    /// </summary>
    private static void DamageTerrainBlockFromCombatInfoFlame(RaycastHit hit, float igniteDamage, StatusController statusControllerTarget = null)
    {
        if (!NTSettings.IsServer())
        {
            return;
        }

        TerrainBlock tb = null;
        if (statusControllerTarget != null && statusControllerTarget is BuildComponentStatusController)
        {
            BuildComponent buildComponent = ((BuildComponentStatusController)statusControllerTarget).BuildComponent;

            if (buildComponent is BuildComponentConstructionFloor)
            {
                tb = buildComponent.TerrainBlock;
            }
            else if (buildComponent is BuildComponentBattlement)
            {
                tb = ((BuildComponentBattlement)buildComponent).TerrainBlockLinked;
            }
        }
        if (tb == null)
        {
            tb = MainManager.TerrainManager.IsHitTerrainBlockOutCollider(hit);
        }

        if (tb == null)
        {
            return;
        }

        //e.g. For collider which have no terrain block child, but a own chunk
        FireManager.TryAddFireBlockTerrainBlockFlameInfoServer(tb, igniteDamage);
    }

    /// <summary>
    /// Server only. Fire damage is divided by BC_DAMAGE_DIVIDER_FLAME, and own test targets are
    /// skipped. The rest is capped by the component's fire limit and applied through
    /// ExplodeStatusControllerBuildComponentsServer. A capped value of 0 passes an empty list,
    /// which only clears the destroy lists.
    /// </summary>
    private static void DamageBuildComponentFromCombatInfoFlame(BuildComponentStatusController statusControllerTarget, float fireDamage, object damageDealer)
    {
        if (!NTSettings.IsServer())
        {
            return;
        }

        BuildComponent bc = statusControllerTarget.BuildComponent;

        //otherwise the construction would maybe destroy itself
        fireDamage /= BC_DAMAGE_DIVIDER_FLAME;

        if (CheckTestTarget(statusControllerTarget, damageDealer))
        {
            return;
        }

        if (bc == null)
        {
            return;
        }

        float finalFireDamage = bc.BCM.GetFinalPossibleFireDamage(fireDamage);
        combatExplosionEffectInfosBuildComponents.Clear();
        if (finalFireDamage != 0f)
        {
            combatExplosionEffectInfosBuildComponents.Add(new CombatManager.CombatExplosionEffectInfo()
            {
                StatusController = statusControllerTarget,
                FireDamage = finalFireDamage
            });
        }
        ExplodeStatusControllerBuildComponentsServer(combatExplosionEffectInfosBuildComponents, damageDealer);
    }

    public static void DamageTerrainTreeFromCombatInfoLightingStrike(TerrainTreeStatusController statusControllerTarget, float fireDamage, float igniteDamage, Vector2 firePower, float fireIgniteTime, object damageDealer = null)
    {
        DamageTerrainTreeFromCombatInfoFlame(statusControllerTarget, fireDamage, igniteDamage, firePower, fireIgniteTime, damageDealer);
    }

    /// <summary>
    /// Server only. Trees that are missing, burned or already burning are skipped. The damage goes
    /// through the explosion tree path with a zero position, and a tree that is burning afterwards
    /// also starts flame fire on its block.
    /// </summary>
    private static void DamageTerrainTreeFromCombatInfoFlame(TerrainTreeStatusController statusControllerTarget, float fireDamage, float igniteDamage, Vector2 firePower, float fireIgniteTime, object damageDealer)
    {
        if (!NTSettings.IsServer())
        {
            return;
        }

        TerrainTree tt = statusControllerTarget.TerrainTree;

        if (tt == null)
        {
            return;
        }

        if (tt.IsBurned())
        {
            return;
        }

        if (tt.TerrainTreeStatusController.IsBurning())
        {
            return;
        }

        combatExplosionEffectInfosTerrainTrees.Clear();
        combatExplosionEffectInfosTerrainTrees.Add(new CombatManager.CombatExplosionEffectInfo()
        {
            StatusController = tt.TerrainTreeStatusController,
            FireDamage = fireDamage,
            IngniteDamage = igniteDamage
        });
        StatusManager.ExplodeStatusControllerTerrainTreesServer(combatExplosionEffectInfosTerrainTrees, damageDealer, Vector3.zero);

        if (!tt.IsBurned() && tt.TerrainTreeStatusController.IsBurning())
        {
            FireManager.AddFireFlameThrowerServer(tt.TerrainBlock, firePower, fireIgniteTime);
        }
    }

    /// <summary>
    /// Plant counterpart of the tree flame helper, without the extra fire spawn.
    /// </summary>
    private static void DamageTerrainPlantFromCombatInfoFlame(TerrainPlantStatusController statusControllerTarget, float fireDamage, float igniteDamage, object damageDealer)
    {
        if (!NTSettings.IsServer())
        {
            return;
        }

        TerrainPlant tp = statusControllerTarget.TerrainPlant;

        if (tp == null)
        {
            return;
        }

        if (tp.IsBurned())
        {
            return;
        }

        if (tp.TerrainPlantStatusController.IsBurning())
        {
            return;
        }

        combatExplosionEffectInfosTerrainPlants.Clear();
        combatExplosionEffectInfosTerrainPlants.Add(new CombatManager.CombatExplosionEffectInfo()
        {
            StatusController = tp.TerrainPlantStatusController,
            FireDamage = fireDamage,
            IngniteDamage = igniteDamage
        });
        StatusManager.ExplodeStatusControllerTerrainPlantsServer(combatExplosionEffectInfosTerrainPlants, damageDealer, Vector3.zero);
    }

    /// <summary>
    /// Only fire defence applies. Health may fall below zero. At zero or less on the server, the
    /// container may explode, is destroyed as exploded, and jobs are rechecked.
    /// </summary>
    private static void DamageItemContainerFromCombatInfoFlame(ItemContainerStatusController statusController, CombatInfoFlame combatInfo, float damageReduction, bool isMelee, object damageDealer)
    {
        PSIItemDefenceInfo pDefenceInfoMin = statusController.GetItemDefenceInfo();
        float factorExplosionDefence = (100 - pDefenceInfoMin.ExplosionDefence) / 100;
        float factorFireDefence = (100 - pDefenceInfoMin.FireDefence) / 100;
        float factorAcidDefence = (100 - pDefenceInfoMin.AcidDefence) / 100;

        float damage = combatInfo.FireDamage;

        float factor = 1f - damageReduction;
        float finalDamage = damage * factor * factorFireDefence;

        statusController.CurrentHealth -= finalDamage;

        if (statusController.CurrentHealth <= 0 && NTSettings.IsServer())
        {
            TryExplodeItemContainer((ItemContainer)statusController.ReferencedObject, damageDealer);
            ItemCreator.DestroyItemContainerServer((ItemContainer)statusController.ReferencedObject, ItemCreator.DESTROY_TYPE.EXPLODED);
            NpcJobManager.CheckAllJobsValidServer();
            NpcJobFinishController npcJobFinishController = NpcJobManager.NpcJobFinishControllerServer;
            NpcJobManager.ExecuteNpcJobFinishControllerServer();
        }
    }

    /// <summary>
    /// Returns false only for containers with full fire defence of 100. Others lose fire damage
    /// scaled by fire defence, clamped at zero, and the method returns true. It neither explodes
    /// nor destroys the container.
    /// </summary>
    public static bool DamageItemContainerFromFire(ItemContainerStatusController statusController, float fireDamage, float igniteDamage)
    {
        PSIItemDefenceInfo pDefenceInfoMin = statusController.GetItemDefenceInfo();

        if (pDefenceInfoMin.FireDefence == 100)
        {
            return false;
        }

        float factorExplosionDefence = (100 - pDefenceInfoMin.ExplosionDefence) / 100;
        float factorFireDefence = (100 - pDefenceInfoMin.FireDefence) / 100;
        float factorAcidDefence = (100 - pDefenceInfoMin.AcidDefence) / 100;

        float damage = fireDamage;

        float factor = 1f;
        float finalDamage = damage * factor * factorFireDefence;

        statusController.CurrentHealth -= finalDamage;
        if (statusController.CurrentHealth <= 0)
        {
            statusController.CurrentHealth = 0;
        }
        return true;
    }

    #endregion Flame

    #region Explosions

    /// <summary>
    /// Explodes a container of explosive resource once. IsExploded is set before the blast, so the
    /// chain in TryAddCombatExplosionServer does not explode it again. The blast is sized by the
    /// fill ratio and placed at the container's aim point with factor 1.
    /// </summary>
    public static void TryExplodeItemContainer(ItemContainer itemContainer, object damageDealer)
    {
        if (itemContainer == null)
        {
            return;
        }
        if (itemContainer.ItemContainerStatusController.IsExploded)
        {
            return;
        }

        ItemResource itemResource = itemContainer.ItemSlot.ItemUnit.Item as ItemResource;
        if (itemResource == null)
        {
            return;
        }
        if (!itemResource.PSIResourceStatus.IsExplosive)
        {
            return;
        }

        float containerFactor = Mathf.Clamp01((float)itemContainer.ItemSlot.ItemUnit.Count / itemContainer.ItemSlot.ItemUnit.Item.PSIResource.MaxPerSlot);

        PSIExplosionDynamic psiExplosion = itemResource.PSIResourceStatus.PSIExplosionDynamic;

        PSIExplosion psiExplosionNew = CreatePSIExplosionFromDynamic(psiExplosion, containerFactor);

        itemContainer.ItemContainerStatusController.IsExploded = true;
        TryAddCombatExplosionServer(itemContainer.ItemContainerStatusController.GetAimMiddlePosition(), null, damageDealer, 1f, psiExplosionNew);

        Log.Writeln("EXPLOSION FACTOR " + containerFactor);
    }

    /// <summary>
    /// Interpolates every value between the min and max explosions by factor. The effect ID starts
    /// at the min one and is overwritten by each dynamic info whose TriggerFactor is at most
    /// factor, so the last such entry in list order wins. Triggers 0.3 and 0.7 with factor 0.5 pick
    /// the first.
    /// </summary>
    private static PSIExplosion CreatePSIExplosionFromDynamic(PSIExplosionDynamic psi, float factor)
    {
        PSIExplosion psiExplosion = new PSIExplosion();

        psiExplosion.ExplosionEffectID = psi.PSIExplosionMin.ExplosionEffectID;
        psiExplosion.ImmobilizedTime = Vector2.Lerp(psi.PSIExplosionMin.ImmobilizedTime, psi.PSIExplosionMax.ImmobilizedTime, factor);
        psiExplosion.ImmobilizedTimeDirectCreature = Mathf.Lerp(psi.PSIExplosionMin.ImmobilizedTimeDirectCreature, psi.PSIExplosionMax.ImmobilizedTimeDirectCreature, factor);
        psiExplosion.ImmobolizedRange = Mathf.Lerp(psi.PSIExplosionMin.ImmobolizedRange, psi.PSIExplosionMax.ImmobolizedRange, factor);
        psiExplosion.ExplosionDamage = Vector2.Lerp(psi.PSIExplosionMin.ExplosionDamage, psi.PSIExplosionMax.ExplosionDamage, factor);
        psiExplosion.ExplosionDamageDirectCreature = Mathf.Lerp(psi.PSIExplosionMin.ExplosionDamageDirectCreature, psi.PSIExplosionMax.ExplosionDamageDirectCreature, factor);
        psiExplosion.ExplosionRange = Mathf.Lerp(psi.PSIExplosionMin.ExplosionRange, psi.PSIExplosionMax.ExplosionRange, factor);
        psiExplosion.FireDamage = Vector2.Lerp(psi.PSIExplosionMin.FireDamage, psi.PSIExplosionMax.FireDamage, factor);
        psiExplosion.FireDamageDirectCreature = Mathf.Lerp(psi.PSIExplosionMin.FireDamageDirectCreature, psi.PSIExplosionMax.FireDamageDirectCreature, factor);
        psiExplosion.FireRange = Mathf.Lerp(psi.PSIExplosionMin.FireRange, psi.PSIExplosionMax.FireRange, factor);
        psiExplosion.IngniteDamage = Vector2.Lerp(psi.PSIExplosionMin.IngniteDamage, psi.PSIExplosionMax.IngniteDamage, factor);
        psiExplosion.IngniteDamageDirectCreature = Mathf.Lerp(psi.PSIExplosionMin.IngniteDamageDirectCreature, psi.PSIExplosionMax.IngniteDamageDirectCreature, factor);
        psiExplosion.IngniteRange = Mathf.Lerp(psi.PSIExplosionMin.IngniteRange, psi.PSIExplosionMax.IngniteRange, factor);
        psiExplosion.AcidDamage = Vector2.Lerp(psi.PSIExplosionMin.AcidDamage, psi.PSIExplosionMax.AcidDamage, factor);
        psiExplosion.AcidDamageDirectCreature = Mathf.Lerp(psi.PSIExplosionMin.AcidDamageDirectCreature, psi.PSIExplosionMax.AcidDamageDirectCreature, factor);
        psiExplosion.AcidRange = Mathf.Lerp(psi.PSIExplosionMin.AcidRange, psi.PSIExplosionMax.AcidRange, factor);
        psiExplosion.FireSpawnRange = Mathf.Lerp(psi.PSIExplosionMin.FireSpawnRange, psi.PSIExplosionMax.FireSpawnRange, factor);
        psiExplosion.FireBurnTime = Mathf.Lerp(psi.PSIExplosionMin.FireBurnTime, psi.PSIExplosionMax.FireBurnTime, factor);
        psiExplosion.FirePower = Vector2.Lerp(psi.PSIExplosionMin.FirePower, psi.PSIExplosionMax.FirePower, factor);
        for (int i = 0; i < psi.PSIExplosionDynamicInfos.Count; i++)
        {
            if (factor >= psi.PSIExplosionDynamicInfos[i].TriggerFactor)
            {
                psiExplosion.ExplosionEffectID = psi.PSIExplosionDynamicInfos[i].ExplosionEffectID;
            }
        }

        return psiExplosion;
    }
    #endregion Explosions

    #region Projectile
    /// <summary>
    /// Projectile step from position to nextPosition. Cover that stops the shot is injured with no
    /// reduction and gets an impact. Otherwise the first combat-layer hit is checked against the
    /// aim info. Creatures roll hit chances from ranged force against ranged defences, and a failed
    /// roll spawns a block impact and still counts as a hit. A passed roll sums defence, shield and
    /// cover reductions before the injury. Terrain hits get their own impact.
    /// </summary>
    public static bool TryHitStatusControllerFromProjectile(Vector3 position, Vector3 nextPosition, CombatInfoRange combatInfo, PoolObjectProjectile.PROJECTILE_TYPE projectileType, object damageDealer, int seed, out RaycastHit hit, string key, ProjectileAimHitInfo pahi = null, bool isFirstCheck = false)
    {
        Vector3 direction = nextPosition - position;
        Ray ray = new Ray(position, direction);
        float range = direction.magnitude;

        if (Physics.Raycast(ray, out hit, range, MainManager.Constants.LAYERMASK_COMBAT_COVER))
        {
            CombatController cController = CombatController.TryGetCombatControllerOfObject(damageDealer);
            BuildComponentCoverController bccCover = BuildComponentCoverController.IsHitCoverController(hit);
            if (CheckCover(bccCover, pahi, damageDealer, hit.point, GetFinalCombatRangeForceValue(cController), seed))
            {
                StatusController statusControllerTarget = bccCover.BuildComponent.BuildComponentStatusController;

                TryAddCombatStatusInjuryServer(statusControllerTarget, combatInfo, 0f, false, damageDealer);
                ImpactManager.SpawnRightImpactStatusController(statusControllerTarget, hit, direction, projectileType, key);

                return true;
            }
        }

        if (Physics.Raycast(ray, out hit, range, MainManager.Constants.LAYERMASK_COMBAT))
        {
            //TerrainChunk3Y -> Mesh Collider -> Hit Chunk -> Chunk Index -> TerrainBlock
            StatusController sc = StatusController.IsHitStatusController(hit);
            TerrainBlock tb = MainManager.TerrainManager.IsHitTerrainBlockOnChunk(hit);

            if (sc != null)
            {
                if (!CheckPAHI(pahi, sc, hit.point, tb, damageDealer, isFirstCheck))
                {
                    return false;
                }
                CombatController cControllerDamageDealer = CombatController.TryGetCombatControllerOfObject(damageDealer);
                CreatureCombatController cControllerTarget = Creature.TryGetCombatControllerOfCreature(sc.ReferencedObject);
                float damageReduction = 0f;

                float damageReductionDefence = 0f;
                float damageReductionShield = 0f;

                if (cControllerTarget != null)
                {
                    bool isShield = false;
                    Vector2 hittProbab = CaluclateRangeForceToDefence(GetFinalCombatRangeForceValue(cControllerDamageDealer),
                                                                      GetFinalCombatRangeDefenceValueAll(cControllerTarget),
                                                                      GetFinalCombatRangeDefenceValueShield(cControllerTarget),
                                                                      direction,
                                                                      cControllerTarget, ref isShield);

                    damageReductionDefence = CaluclateRangeDamageReduction(GetFinalCombatRangeDamageReductionValueAll(cControllerTarget));
                    damageReductionShield = CaluclateRangeShieldDamageReduction(GetFinalCombatRangeDamageReductionValueShield(cControllerTarget));

                    if (DebugSettings.IS_ALLOWED_ATTACK_OWN_COLONISTS)
                    {
                        Log.Writeln("hitpobability " + hittProbab.x + " " + hittProbab.y);
                    }

                    TRandom.SaveStateAndInitNew(ref seed);
                    bool hittDefence = Random.Range(0f, 1f) <= hittProbab.y;
                    bool hittShield = Random.Range(0f, 1f) <= hittProbab.x;
                    TRandom.RestoreState();

                    string shieldType = null;
                    bool isShieldProtect = false;
                    bool isBodyProtect = false;

                    if (cControllerTarget.Creature is Npc)
                    {
                        Npc npcTarget = (Npc)cControllerTarget.Creature;
                        if (!npcTarget.NpcItemUseController.ItemUnitWeaponBlock.IsNull() && npcTarget.NpcItemUseController.ItemUnitWeaponBlock.Item is ItemWeaponBlock)
                        {
                            shieldType = ((ItemWeaponBlock)npcTarget.NpcItemUseController.ItemUnitWeaponBlock.Item).PSIWeaponShieldInfo.MaterialType;
                            isShieldProtect = true;
                        }
                        else if (!npcTarget.NpcItemUseController.ItemUnitBodyArmor.IsNull() && npcTarget.NpcItemUseController.ItemUnitBodyArmor.Item is ItemBodyArmor)
                        {
                            shieldType = ((ItemBodyArmor)npcTarget.NpcItemUseController.ItemUnitBodyArmor.Item).PSIWeaponShieldInfo.MaterialType;
                            isBodyProtect = true;
                        }
                        else
                        {
                            shieldType = cControllerTarget.Creature.ItemCreature.PSICreatureStatusInfo.MaterialWhenBodyBlock;
                        }
                    }
                    else if (cControllerTarget.Creature is Animal)
                    {
                        shieldType = cControllerTarget.Creature.ItemCreature.PSICreatureStatusInfo.MaterialWhenBodyBlock;
                    }

                    if (!hittDefence || !hittShield)
                    {
                        if (!hittDefence)
                        {
                            Log.Writeln("Hit blocked (S)! (" + ((1f - hittProbab.y) * 100).ToString("0.00") + "%) DamageDealer: " + Creature.TryGetNemeOfCreature(damageDealer));
                        }

                        if (!hittShield)
                        {
                            Log.Writeln("Hit blocked (D)! (" + ((1f - hittProbab.x) * 100).ToString("0.00") + "%) DamageDealer: " + Creature.TryGetNemeOfCreature(damageDealer));
                        }

                        ImpactManager.SpawnRightShieldBlockImpactStatusController(
                            sc,
                            hit,
                            direction,
                            projectileType,
                            shieldType,
                            (isShieldProtect || isBodyProtect) ? "default" : "blocked",
                            key);

                        return true;
                    }

                    if (!isShieldProtect || !isShield)
                    {
                        damageReductionShield = 0f;
                    }

                    damageReduction += damageReductionDefence + damageReductionShield;
                }

                if (pahi != null)
                {
                    damageReduction += pahi.DamageReductionCover;
                }

                //Percent -> Factor
                damageReduction = Mathf.Clamp(damageReduction / 100, 0f, 0.9f);

                if (damageReduction != 0f)
                {
                    Log.Writeln("Damage Reduction: " + (damageReduction * 100).ToString("0.00") + "%  |  (D) (" + (damageReductionDefence * 100).ToString("0.00") + "%) | (S) (" + (damageReductionShield * 100).ToString("0.00") + "%)");
                }

                // The injury and the impact both use the creature's hit collider and the
                // projectile's flight direction.
                TryAddCombatStatusInjuryServer(sc, combatInfo, damageReduction, false, damageDealer);
                ImpactManager.SpawnRightImpactStatusController(sc, hit, direction, projectileType, key);
            }

            if (tb != null)
            {
                if (!CheckPAHI(pahi, sc, hit.point, tb, damageDealer, isFirstCheck))
                {
                    return false;
                }

                ImpactManager.SpawnRightImpactTerrainBlock(tb, hit, direction, projectileType, key);
            }

            return true;
        }

        return false;
    }

    /// <summary>
    /// Returns true to accept the hit. Hits more than 0.295 units from the aim line are accepted
    /// unless isFirstCheck is set. A creature is accepted when it lies beyond the aim length, lies
    /// on the aim ray, or has another owner than a creature dealer; otherwise the projectile passes
    /// it. Trees, rocks, build components and terrain blocks must lie beyond the aim length or on
    /// the aim ray. Unknown kinds are accepted.
    /// </summary>
    private static bool CheckPAHI(ProjectileAimHitInfo pahi, StatusController statusControllerTarget, Vector3 hitPoint, TerrainBlock terrainBlock, object damageDealer, bool isFirstCheck)
    {
        if (pahi == null)
        {
            return true;
        }

        // The length of the cross product is the perpendicular distance of the hit from the line
        // of the aimed shot.
        float dist = Vector3.Cross(pahi.Direction.normalized, hitPoint - pahi.StartPosition).magnitude;
        if (dist > 0.295f && !isFirstCheck)
        {
            return true;
        }

        if (statusControllerTarget is CreatureStatusController)
        {
            float passedRange = Vector3.Distance(pahi.StartPosition, statusControllerTarget.GetAimMiddlePosition());
            if (passedRange >= pahi.Length)
            {
                return true;
            }

            Ray ray = new Ray(pahi.StartPosition, pahi.Direction);
            int count = Physics.RaycastNonAlloc(ray, rayCastHitsNonAllocA, pahi.Length, MainManager.Constants.LAYERMASK_COMBAT);
            for (int i = 0; i < count; i++)
            {
                if (StatusController.IsHitStatusController(rayCastHitsNonAllocA[i]) == statusControllerTarget)
                {
                    return true;
                }
            }
            Creature cDmgDealer = damageDealer as Creature;
            Creature cTarget = statusControllerTarget.ReferencedObject as Creature;
            if (cDmgDealer != null && cTarget != null)
            {
                if (cDmgDealer.NTIdentity.OwnerID != cTarget.NTIdentity.OwnerID)
                {
                    //dont daamge random targets which went between us and the target we truely hit
                    return true;
                }
            }

            return false;
        }
        else if (statusControllerTarget is TerrainTreeStatusController || statusControllerTarget is BuildComponentStatusController || statusControllerTarget is TerrainRockStatusController)
        {
            float passedRange = Vector3.Distance(pahi.StartPosition, statusControllerTarget.GetAimMiddlePosition());
            if (passedRange >= pahi.Length)
            {
                return true;
            }
            Ray ray = new Ray(pahi.StartPosition, pahi.Direction);
            int count = Physics.RaycastNonAlloc(ray, rayCastHitsNonAllocA, pahi.Length, MainManager.Constants.LAYERMASK_COMBAT);
            for (int i = 0; i < count; i++)
            {
                if (StatusController.IsHitStatusController(rayCastHitsNonAllocA[i]) == statusControllerTarget)
                {
                    return true;
                }
            }
            return false;
        }
        else if (terrainBlock != null)
        {
            float passedRange = Vector3.Distance(pahi.StartPosition, TF.GetTerrainBlockGlobalMiddlePosition(terrainBlock));
            if (passedRange >= pahi.Length)
            {
                return true;
            }

            Ray ray = new Ray(pahi.StartPosition, pahi.Direction);
            int count = Physics.RaycastNonAlloc(ray, rayCastHitsNonAllocA, pahi.Length, MainManager.Constants.LAYERMASK_COMBAT);
            for (int i = 0; i < count; i++)
            {
                TerrainBlock tb = MainManager.TerrainManager.IsHitTerrainBlockOnChunk(rayCastHitsNonAllocA[i]);
                if (tb == terrainBlock)
                {
                    return true;
                }
            }
            return false;
        }

        //unknown
        return true;
    }
    #endregion Projectile
    #region Calculate Reductions

    /// <summary>
    /// Reductions pass through unchanged and stay in percent until the callers divide by 100.
    /// </summary>
    private static float CaluclateMeleeDamageReduction(float damageReduction)
    {
        return damageReduction;
    }

    private static float CaluclateRangeDamageReduction(float damageReduction)
    {
        return damageReduction;
    }

    private static float CaluclateMeleeShieldDamageReduction(float damageReduction)
    {
        return damageReduction;
    }

    private static float CaluclateRangeShieldDamageReduction(float damageReduction)
    {
        return damageReduction;
    }

    /// <summary>
    /// Ranged counterpart of the melee version, with the same facing thresholds. x is the all-round
    /// chance, and y is the shield-side chance or 1.
    /// </summary>
    private static Vector2 CaluclateRangeForceToDefence(float forceValue, float defenceValueAll, float defenceValueShield, Vector3 direction, CreatureCombatController cController, ref bool isShield)
    {
        Vector2 calc = Vector2.zero;
        float dot = Vector3.Dot(direction.normalized, cController.transform.forward.normalized);
        if (cController.IsInCombatState && (dot <= 0.33f))
        {
            isShield = true;
            calc.y = CaluclateRangeForceToDefence(forceValue, defenceValueShield);
        }
        else if (!cController.IsInCombatState && (dot > 0.25f))
        {
            isShield = true;
            calc.y = CaluclateRangeForceToDefence(forceValue, defenceValueShield);
        }
        else
        {
            isShield = false;
            calc.y = 1f;
        }
        calc.x = CaluclateRangeForceToDefence(forceValue, defenceValueAll);
        return calc;
    }

    /// <summary>
    /// Returns force / (force + defence), with 0 for no force and 1 for no defence.
    /// </summary>
    private static float CaluclateRangeForceToDefence(float forceValue, float defenceValue)
    {
        if (forceValue == 0f)
        {
            return 0f;
        }
        if (defenceValue == 0f)
        {
            return 1f;
        }
        float valueComplete = forceValue + defenceValue;
        float f = forceValue / valueComplete;
        return f;
    }
        #endregion Calculate Reductions
    #endregion CaluclateCoverRange

    #endregion CombatManagerCalculations

    /// <summary>
    /// Non-NPCs report false. An NPC with no weapon counts as empty, a weapon without ammo counts
    /// as not empty, and an ammo weapon asks its AmmoUseController.
    /// </summary>
    public static bool CheckAmmoEmpty(Creature creature)
    {
        Npc npc = creature as Npc;
        if (npc == null)
        {
            return false;
        }
        
        ItemUnitResource iuAmmo = npc.NpcItemUseController.ItemUnitWeapon;
        if (iuAmmo.IsNull())
        {
            return true;
        }
        if (!(iuAmmo.Item is ItemWeaponRangeAmmo))
        {
            return false;
        }

        return npc.NpcItemUseController.AmmoUseController.IsAmmoEmpty();
    }

    /// <summary>
    /// Full when the loaded ammo is this item and its count equals the count the weapon lists for
    /// it.
    /// </summary>
    public static bool CheckAmmoFull(Npc npc, Item item)
    {
        ItemUnitResource iuWeapon = npc.NpcItemUseController.ItemUnitWeapon;
        if (iuWeapon.IsNull())
        {
            return false;
        }

        if (!(iuWeapon.Item is ItemWeaponRangeAmmo))
        {
            return false;
        }
        foreach (ItemUnitResource iuAmmo in (iuWeapon.Item as ItemWeaponRangeAmmo).PSIWeaponAmmoItemsInfo.AmmoItems)
        {
            if (iuAmmo.Item == item && npc.NpcItemUseController.AmmoUseController.GetAmmoItem() == item && npc.NpcItemUseController.AmmoUseController.GetCurrentCount() == iuAmmo.Count)
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Full when the equipped throw weapon is this item and holds at least MaxEquipCount.
    /// </summary>
    public static bool CheckThrowFull(Npc npc, ItemWeaponRangeThrow item)
    {
        ItemUnitResource iu = npc.NpcItemUseController.ItemUnitWeapon;
        if (iu.IsNull())
        {
            return false;
        }

        if (iu.Item != item)
        {
            return false;
        }

        return iu.Count >= item.PSIWeaponThrowInfo.MaxEquipCount;
    }

    #region CalculateFlightPath

    /// <summary>
    /// Throw path from the NPC's aim point. Speed grows with distance and with target height: base
    /// 8, per-distance 0.5 and per-height 1, with distance 10 and height 2, give 8 + 5 + 2 = 15. A
    /// target at or below the thrower adds no height term. A NaN angle is reported as
    /// VALID_NONADJUSTED.
    /// </summary>
    public static TFlightPath RecalculateFlightPathThrow(Npc npc, Vector3 positionTarget, WeaponControllerThrow weaponController, ref BuildComponentArtillery.FLIGHT_PATH_VALID isFlightPathValid)
    {
        Vector3 positionFirePoint = npc.NpcStatusController.GetAimMiddlePosition();
        Vector3 dir = positionFirePoint - positionTarget;
        Quaternion camRotation = Quaternion.LookRotation(dir, Vector3.up);

        TFlightPath tFP = new TFlightPath()
        {
            FTargetPoint = TFlightPath.GetXYCoords(positionFirePoint, positionTarget)
        };

        //speed correction
        float distMForce = dir.magnitude * weaponController.ShootSpeedValues.y;
        float distForceHeight = tFP.FTargetPoint.y <= 0 ? 0 : (tFP.FTargetPoint.y * weaponController.ShootSpeedValues.z);
        float shootSpeed = weaponController.ShootSpeedValues.x + distMForce + distForceHeight;

        tFP.Angle = TFlightPath.GetShootAngles(tFP.FTargetPoint, shootSpeed).y;

        tFP.Speed = shootSpeed;

        Quaternion rotationCannon = Quaternion.Euler(0, camRotation.eulerAngles.y, 0);
        tFP.Rotation = rotationCannon;

        tFP.Position = positionFirePoint;

        tFP.PositionTarget = positionTarget;

        isFlightPathValid = float.IsNaN(tFP.Angle) ? BuildComponentArtillery.FLIGHT_PATH_VALID.VALID_NONADJUSTED : BuildComponentArtillery.FLIGHT_PATH_VALID.VALID;

        return tFP;
    }

    #region FlightPathVizulalization

    #region Flightpath

    /// <summary>
    /// Wraps one owner ID in the shared single-entry list.
    /// </summary>
    public static bool CheckIfFlightPathIsValid(TFlightPath flightPath, Vector3 planePoint, Vector3 planeNormal, StatusController statusControllerTarget, float timeFactor, ref Vector3 hitPoint, ref Vector3 hitNormal, int ownerIdForbidden, List<Collider> collidersToIgnore = null)
    {
        ownerIdsforbiddenSL.Clear();
        ownerIdsforbiddenSL.Add(ownerIdForbidden);
        return CheckIfFlightPathIsValid(flightPath, planePoint, planeNormal, statusControllerTarget, timeFactor, ref hitPoint, ref hitNormal, ownerIdsforbiddenSL, collidersToIgnore);
    }

    /// <summary>
    /// Use forbiddenOwnerids also for flightpath check
    /// Since we have risk of friendly fire of elefants, etc.
    /// </summary>
    /// <param name="flightPath"></param>
    /// <param name="planePoint"></param>
    /// <param name="planeNormal"></param>
    /// <param name="statusControllerTarget"></param>
    /// <param name="timeFactor"></param>
    /// <param name="hitPoint"></param>
    /// <param name="hitNormal"></param>
    /// <param name="ownerIdsForbidden"></param>
    /// <param name="collidersToIgnore"></param>
    /// <returns></returns>
    public static bool CheckIfFlightPathIsValid(TFlightPath flightPath, Vector3 planePoint, Vector3 planeNormal, StatusController statusControllerTarget, float timeFactor, ref Vector3 hitPoint, ref Vector3 hitNormal, List<int> ownerIdsForbidden = null, List<Collider> collidersToIgnore = null)
    {
        // Samples the flight path in steps scaled to its speed, 0.0144 * 20 / speed: speed 20
        // gives 0.0144 per step and speed 10 gives 0.0288, for up to 349 segments. Each segment is
        // cast. Reaching the target or its cover returns true, and a blocking object returns
        // false. Crossing the target plane, or running out of steps, returns true.
        Vector3 pos2 = flightPath.Position;
        Vector3 pos1 = flightPath.Position;

        float timeStepBorder = 20f;
        float timeStepper = 0.0144f * (timeStepBorder / flightPath.Speed);
        int maxTries = 350; //300mx with max speed

        LayerMask layerMask = MainManager.Constants.LAYERMASK_COMBAT;
        bool isAimingBattlement = IsAimingBattlement(statusControllerTarget);

        if (isAimingBattlement)
        {
            int coverAndCombatMask = MainManager.Constants.LAYERMASK_COMBAT_COVER.value | MainManager.Constants.LAYERMASK_COMBAT.value;
            layerMask = (LayerMask)coverAndCombatMask;
        }

        Plane plane = new Plane(planeNormal.normalized, planePoint);
        for (int i = 1; i < maxTries; i++)
        {
            float t = i;

            pos1 = pos2;
            pos2 = TFlightPath.GetGlobalPositionAtTime(flightPath, i * timeStepper);

            Vector3 direction = pos2 - pos1;
            Ray ray = new Ray(pos1, direction);
            float range = direction.magnitude;

            StartColliderIgnore(collidersToIgnore);
            int count = Physics.RaycastNonAlloc(ray, rayCastHitsNonAllocA, range, layerMask);
            StopColliderIgnore(collidersToIgnore);
            rayCastHitsNonAlloc.Clear();

            for (int i2 = 0; i2 < count; i2++)
            {
                rayCastHitsNonAlloc.Add(rayCastHitsNonAllocA[i2]);
            }
            rayCastHitsNonAlloc.Sort(delegate (RaycastHit hit1, RaycastHit hit2) { return hit1.distance.CompareTo(hit2.distance); });

            for (int i2 = 0; i2 < rayCastHitsNonAlloc.Count; i2++)
            {
                hitPoint = rayCastHitsNonAlloc[i2].point;
                // hitNormal is the reversed segment direction, not the surface normal.
                hitNormal = -direction;

                if (isAimingBattlement)
                {
                    BuildComponentCoverController bccCover = BuildComponentCoverController.IsHitCoverController(rayCastHitsNonAlloc[i2]);
                    if (bccCover != null)
                    {
                        if (bccCover.BuildComponent == statusControllerTarget.ReferencedObject)
                        {
                            return true;
                        }
                        continue;
                    }
                }

                StatusController sc = StatusController.IsHitStatusController(rayCastHitsNonAlloc[i2]);
                // Hits without a status controller, such as terrain, do not stop the check.
                if (sc == null)
                {
                    continue;
                }

                if (sc == statusControllerTarget)
                {
                    return true;
                }

                // Objects that are not creatures block. Creatures follow the same forbidden-owner
                // rule as IsStatusControllerVisibleRayCastAll.
                if (!(sc is CreatureStatusController))
                {
                    return false;
                }

                if (ownerIdsForbidden == null)
                {
                    return false;
                }

                // hitting a friend => missle flies at endless range
                int ownerIdOther = sc.GetNTIdentity().OwnerID;
                foreach (int ownerIdForbidden in ownerIdsForbidden)
                {
                    if (ownerIdOther == ownerIdForbidden)
                    {
                        return false;
                    }
                }
            }

            float tTime = 0f;
            // The plane counts only when it is crossed within this segment; a crossing further
            // ahead is checked on a later step.
            if (plane.Raycast(ray, out tTime))
            {
                if (tTime > range)
                {
                    continue;
                }
                else
                {
                    return true;
                }
            }

            if (i == maxTries - 1)
            {
                //since mostly speed 20 is used (or even smaller) the last position is most likely hitting inside the specified target radius
                return true;
            }
        }

        return true;
    }

    #endregion Flightpath

    #endregion FlightPathVizulalization

    #endregion CalculateFlightPath

    #region StandartCalculations

    /// <summary>
    /// NPC values are scaled by 1 plus the matching attribute: damage 20 with a bonus of 0.25 gives
    /// 25. Non-NPCs use the base value, and a null controller gives 0.
    /// </summary>
    public static float GetFinalCombatMeleeDamageValue(CombatController combatController)
    {
        if (combatController == null)
        {
            return 0f;
        }

        if (combatController.CombatViewController.StatusController.ReferencedObject is Npc)
        {
            Npc npc = (Npc)combatController.CombatViewController.StatusController.ReferencedObject;

            return combatController.CombatInfoMeleeFinal.PSICombatSEinjuryInfo.Damage * (1 + NpcAttributeManager.GetFinalNpcAttributeInfosValue(npc, NpcAttributeManager.ATT_MOD.COMBAT_MELEE_DAMAGE));
        }

        return combatController.CombatInfoMeleeFinal.PSICombatSEinjuryInfo.Damage;
    }

    /// <summary>
    /// Melee force follows the same pattern with its own attribute, and feeds the hit chance force
    /// / (force + defence).
    /// </summary>
    public static float GetFinalCombatMeleeForceValue(CombatController combatController)
    {
        if (combatController == null)
        {
            return 0f;
        }

        if (combatController.CombatViewController.StatusController.ReferencedObject is Npc)
        {
            Npc npc = (Npc)combatController.CombatViewController.StatusController.ReferencedObject;

            return combatController.CombatInfoMeleeFinal.WeaponMeleeForce * (1 + NpcAttributeManager.GetFinalNpcAttributeInfosValue(npc, NpcAttributeManager.ATT_MOD.COMBAT_MELEE_FORCE));
        }

        return combatController.CombatInfoMeleeFinal.WeaponMeleeForce;
    }

    public static float GetFinalCombatRangeDamageValue(CombatController combatController)
    {
        if (combatController == null)
        {
            return 0f;
        }

        if (combatController.CombatViewController.StatusController.ReferencedObject is Npc)
        {
            Npc npc = (Npc)combatController.CombatViewController.StatusController.ReferencedObject;

            return combatController.CombatInfoRangeFinal.PSICombatSEinjuryInfo.Damage * (1 + NpcAttributeManager.GetFinalNpcAttributeInfosValue(npc, NpcAttributeManager.ATT_MOD.COMBAT_RANGE_DAMAGE));
        }

        return combatController.CombatInfoRangeFinal.PSICombatSEinjuryInfo.Damage;
    }

    /// <summary>
    /// Ranged force drives both creature hit chances and cover pass chances.
    /// </summary>
    public static float GetFinalCombatRangeForceValue(CombatController combatController)
    {
        if (combatController == null)
        {
            return 0f;
        }

        if (combatController.CombatViewController.StatusController.ReferencedObject is Npc)
        {
            Npc npc = (Npc)combatController.CombatViewController.StatusController.ReferencedObject;

            return combatController.CombatInfoRangeFinal.WeaponRangeForce * (1 + NpcAttributeManager.GetFinalNpcAttributeInfosValue(npc, NpcAttributeManager.ATT_MOD.COMBAT_RANGE_FORCE));
        }

        return combatController.CombatInfoRangeFinal.WeaponRangeForce;
    }

    /// <summary>
    /// This is a multiplier, so the neutral value for a null controller or a non-NPC is 1 rather
    /// than 0.
    /// </summary>
    public static float GetFinalCombatFireDamageModifier(CombatController combatController)
    {
        if (combatController == null)
        {
            return 1f;
        }

        if (combatController.CombatViewController.StatusController.ReferencedObject is Npc)
        {
            Npc npc = (Npc)combatController.CombatViewController.StatusController.ReferencedObject;

            return 1 + NpcAttributeManager.GetFinalNpcAttributeInfosValue(npc, NpcAttributeManager.ATT_MOD.COMBAT_FIRE_DAMAGE);
        }

        return 1f;
    }

    /// <summary>
    /// All-round defence adds the quality bonuses of the block item and the body armor before
    /// scaling by the attribute.
    /// </summary>
    public static float GetFinalCombatMeleeDefenceValueAll(CombatController combatController)
    {
        if (combatController == null)
        {
            return 0f;
        }

        if (combatController.CombatViewController.StatusController.ReferencedObject is Npc)
        {
            Npc npc = (Npc)combatController.CombatViewController.StatusController.ReferencedObject;

            return (combatController.CombatInfoDefenceFinal.WeaponMeleeDefence + ItemQualityManager.GetMeleeDefenceBQL(npc.NpcItemUseController.ItemUnitWeaponBlock) + ItemQualityManager.GetMeleeDefenceBQL(npc.NpcItemUseController.ItemUnitBodyArmor)) * (1 + NpcAttributeManager.GetFinalNpcAttributeInfosValue(npc, NpcAttributeManager.ATT_MOD.COMBAT_MELEE_DEFENCE));
        }

        return combatController.CombatInfoDefenceFinal.WeaponMeleeDefence;
    }

    public static float GetFinalCombatRangeDefenceValueAll(CombatController combatController)
    {
        if (combatController == null)
        {
            return 0f;
        }

        if (combatController.CombatViewController.StatusController.ReferencedObject is Npc)
        {
            Npc npc = (Npc)combatController.CombatViewController.StatusController.ReferencedObject;

            return (combatController.CombatInfoDefenceFinal.WeaponRangeDefence + ItemQualityManager.GetRangeDefenceBQL(npc.NpcItemUseController.ItemUnitWeaponBlock) + ItemQualityManager.GetRangeDefenceBQL(npc.NpcItemUseController.ItemUnitBodyArmor)) * (1 + NpcAttributeManager.GetFinalNpcAttributeInfosValue(npc, NpcAttributeManager.ATT_MOD.COMBAT_RANGE_DEFENCE));
        }

        return combatController.CombatInfoDefenceFinal.WeaponRangeDefence;
    }

    public static float GetFinalCombatExplosionDefenceValueAll(CombatController combatController)
    {
        if (combatController == null)
        {
            return 0f;
        }
        if (combatController.CombatViewController.StatusController.ReferencedObject is Npc)
        {
            Npc npc = (Npc)combatController.CombatViewController.StatusController.ReferencedObject;

            return (combatController.CombatInfoDefenceFinal.WeaponExplosionDefence + ItemQualityManager.GetExplosionDefenceBQL(npc.NpcItemUseController.ItemUnitWeaponBlock) + ItemQualityManager.GetExplosionDefenceBQL(npc.NpcItemUseController.ItemUnitBodyArmor)) * (1 + NpcAttributeManager.GetFinalNpcAttributeInfosValue(npc, NpcAttributeManager.ATT_MOD.COMBAT_MELEE_DEFENCE));
        }

        return combatController.CombatInfoDefenceFinal.WeaponExplosionDefence;
    }

    public static float GetFinalCombatFireDefenceValueAll(CombatController combatController)
    {
        if (combatController == null)
        {
            return 0f;
        }

        if (combatController.CombatViewController.StatusController.ReferencedObject is Npc)
        {
            Npc npc = (Npc)combatController.CombatViewController.StatusController.ReferencedObject;

            return (combatController.CombatInfoDefenceFinal.WeaponFireDefence + ItemQualityManager.GetFireDefenceBQL(npc.NpcItemUseController.ItemUnitWeaponBlock) + ItemQualityManager.GetFireDefenceBQL(npc.NpcItemUseController.ItemUnitBodyArmor)) * (1 + NpcAttributeManager.GetFinalNpcAttributeInfosValue(npc, NpcAttributeManager.ATT_MOD.COMBAT_MELEE_DEFENCE));
        }

        return combatController.CombatInfoDefenceFinal.WeaponFireDefence;
    }

    public static float GetFinalCombatPoisoningDefenceValueAll(CombatController combatController)
    {
        if (combatController == null)
        {
            return 0f;
        }

        if (combatController.CombatViewController.StatusController.ReferencedObject is Npc)
        {
            Npc npc = (Npc)combatController.CombatViewController.StatusController.ReferencedObject;

            return (combatController.CombatInfoDefenceFinal.WeaponPoisoningDefence + ItemQualityManager.GetPoisoningDefenceBQL(npc.NpcItemUseController.ItemUnitWeaponBlock) + ItemQualityManager.GetPoisoningDefenceBQL(npc.NpcItemUseController.ItemUnitBodyArmor)) * (1 + NpcAttributeManager.GetFinalNpcAttributeInfosValue(npc, NpcAttributeManager.ATT_MOD.COMBAT_MELEE_DEFENCE));
        }

        return combatController.CombatInfoDefenceFinal.WeaponPoisoningDefence;
    }

    /// <summary>
    /// Damage reductions add the body armor's quality bonus and are not scaled by any attribute.
    /// </summary>
    public static float GetFinalCombatMeleeDamageReductionValueAll(CombatController combatController)
    {
        if (combatController == null)
        {
            return 0f;
        }

        if (combatController.CombatViewController.StatusController.ReferencedObject is Npc)
        {
            Npc npc = (Npc)combatController.CombatViewController.StatusController.ReferencedObject;

            return combatController.CombatInfoDefenceFinal.WeaponMeleeDamageReduction +
                ItemQualityManager.GetMeleeDamageReductionBQL(npc.NpcItemUseController.ItemUnitBodyArmor);
        }

        return combatController.CombatInfoDefenceFinal.WeaponMeleeDamageReduction;
    }

    public static float GetFinalCombatRangeDamageReductionValueAll(CombatController combatController)
    {
        if (combatController == null)
        {
            return 0f;
        }

        if (combatController.CombatViewController.StatusController.ReferencedObject is Npc)
        {
            Npc npc = (Npc)combatController.CombatViewController.StatusController.ReferencedObject;

            return combatController.CombatInfoDefenceFinal.WeaponRangeDamageReduction +
                ItemQualityManager.GetRangeDamageReductionBQL(npc.NpcItemUseController.ItemUnitBodyArmor);
        }

        return combatController.CombatInfoDefenceFinal.WeaponRangeDamageReduction;
    }

    /// <summary>
    /// Shield defence adds only the block item's quality bonus.
    /// </summary>
    public static float GetFinalCombatMeleeDefenceValueShield(CombatController combatController)
    {
        if (combatController == null)
        {
            return 0f;
        }

        if (combatController.CombatViewController.StatusController.ReferencedObject is Npc)
        {
            Npc npc = (Npc)combatController.CombatViewController.StatusController.ReferencedObject;

            return (combatController.CombatInfoDefenceFinal.WeaponMeleeShieldDefence + ItemQualityManager.GetMeleeShieldDefenceBQL(npc.NpcItemUseController.ItemUnitWeaponBlock)) * (1 + NpcAttributeManager.GetFinalNpcAttributeInfosValue(npc, NpcAttributeManager.ATT_MOD.COMBAT_MELEE_DEFENCE));
        }
        return combatController.CombatInfoDefenceFinal.WeaponMeleeShieldDefence;
    }

    public static float GetFinalCombatRangeDefenceValueShield(CombatController combatController)
    {
        if (combatController == null)
        {
            return 0f;
        }

        if (combatController.CombatViewController.StatusController.ReferencedObject is Npc)
        {
            Npc npc = (Npc)combatController.CombatViewController.StatusController.ReferencedObject;
            return (combatController.CombatInfoDefenceFinal.WeaponRangeShieldDefence + ItemQualityManager.GetRangeShieldDefenceBQL(npc.NpcItemUseController.ItemUnitWeaponBlock)) * (1 + NpcAttributeManager.GetFinalNpcAttributeInfosValue(npc, NpcAttributeManager.ATT_MOD.COMBAT_RANGE_DEFENCE));
        }

        return combatController.CombatInfoDefenceFinal.WeaponRangeShieldDefence;
    }

    public static float GetFinalCombatExplosionDefenceValueShield(CombatController combatController)
    {
        if (combatController == null)
        {
            return 0f;
        }

        if (combatController.CombatViewController.StatusController.ReferencedObject is Npc)
        {
            Npc npc = (Npc)combatController.CombatViewController.StatusController.ReferencedObject;
            return (combatController.CombatInfoDefenceFinal.WeaponExplosionShieldDefence + ItemQualityManager.GetExplosionShieldDefenceBQL(npc.NpcItemUseController.ItemUnitWeaponBlock)) * (1 + NpcAttributeManager.GetFinalNpcAttributeInfosValue(npc, NpcAttributeManager.ATT_MOD.COMBAT_MELEE_DEFENCE));
        }

        return combatController.CombatInfoDefenceFinal.WeaponExplosionShieldDefence;
    }

    public static float GetFinalCombatFireDefenceValueShield(CombatController combatController)
    {
        if (combatController == null)
        {
            return 0f;
        }

        if (combatController.CombatViewController.StatusController.ReferencedObject is Npc)
        {
            Npc npc = (Npc)combatController.CombatViewController.StatusController.ReferencedObject;
            return (combatController.CombatInfoDefenceFinal.WeaponFireShieldDefence + ItemQualityManager.GetFireShieldDefenceBQL(npc.NpcItemUseController.ItemUnitWeaponBlock)) * (1 + NpcAttributeManager.GetFinalNpcAttributeInfosValue(npc, NpcAttributeManager.ATT_MOD.COMBAT_MELEE_DEFENCE));
        }

        return combatController.CombatInfoDefenceFinal.WeaponFireShieldDefence;
    }

    public static float GetFinalCombatPoisoningDefenceValueShield(CombatController combatController)
    {
        if (combatController == null)
        {
            return 0f;
        }

        if (combatController.CombatViewController.StatusController.ReferencedObject is Npc)
        {
            Npc npc = (Npc)combatController.CombatViewController.StatusController.ReferencedObject;
            return (combatController.CombatInfoDefenceFinal.WeaponPoisoningShieldDefence + ItemQualityManager.GetPoisoningShieldDefenceBQL(npc.NpcItemUseController.ItemUnitWeaponBlock)) * (1 + NpcAttributeManager.GetFinalNpcAttributeInfosValue(npc, NpcAttributeManager.ATT_MOD.COMBAT_MELEE_DEFENCE));
        }

        return combatController.CombatInfoDefenceFinal.WeaponPoisoningShieldDefence;
    }

    public static float GetFinalCombatMeleeDamageReductionValueShield(CombatController combatController)
    {
        if (combatController == null)
        {
            return 0f;
        }

        if (combatController.CombatViewController.StatusController.ReferencedObject is Npc)
        {
            Npc npc = (Npc)combatController.CombatViewController.StatusController.ReferencedObject;

            return combatController.CombatInfoDefenceFinal.WeaponMeleeShieldDamageReduction +
                ItemQualityManager.GetMeleeShieldDamageReductionBQL(npc.NpcItemUseController.ItemUnitBodyArmor);
        }

        return combatController.CombatInfoDefenceFinal.WeaponMeleeShieldDamageReduction;
    }

    public static float GetFinalCombatRangeDamageReductionValueShield(CombatController combatController)
    {
        if (combatController == null)
        {
            return 0f;
        }

        if (combatController.CombatViewController.StatusController.ReferencedObject is Npc)
        {
            Npc npc = (Npc)combatController.CombatViewController.StatusController.ReferencedObject;

            return combatController.CombatInfoDefenceFinal.WeaponRangeShieldDamageReduction +
                ItemQualityManager.GetRangeShieldDamageReductionBQL(npc.NpcItemUseController.ItemUnitBodyArmor);
        }

        return combatController.CombatInfoDefenceFinal.WeaponRangeShieldDamageReduction;
    }

    /// <summary>
    /// With a flamethrower equipped, the view range is requested without the shooting vision check.
    /// A null creature, or one without an attribute controller, keeps the given range.
    /// </summary>
    public static float GetFinalMaxRange(Creature creature, float range)
    {
        if (creature == null || creature.LinkedCreatureAttributeController == null)
        {
            return range;
        }

        bool isShootingVisionCheck = true;
        if (creature is Npc && ((Npc)creature).NpcItemUseController.IsFlameThrowerEquipped()) isShootingVisionCheck = false;

        return creature.LinkedCreatureAttributeController.GetViewRange(range, isShootingVisionCheck);
    }
    #endregion StandartCalculations
}
