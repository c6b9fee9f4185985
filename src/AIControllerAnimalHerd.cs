/*
 * Drives one animal group (a roaming herd, a nest colony or a predator pack) chosen by TYPE,
 * moving it between peaceful, sleeping, attacking, defending and leaving states held in State.
 * Tuning comes from one entry of a spawn-info container picked by AIInfoIndex, and
 * ReInitFromHerdSpawnInfo has to run again whenever the container or index changes. UpdateServer
 * ticks evolution, nest chores, respawning and predator hunting, while UpdateClient only advances
 * the attack or defence controllers. Every state change reassigns ownership and then calls
 * SeachNewJobForServer on each creature, which on the server picks a job from a priority chain
 * that depends on State, TYPE and whether the creature is static.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class AIControllerAnimalHerd : AIControllerBase
{
    /// <summary>
    /// Selects which spawn-info container kind, update branch and job-search chain the herd uses.
    /// </summary>
    public enum TYPE
    {
        DEFAULT,
        NEST,
        PREDATOR,
    }

    /// <summary>
    /// Herd-wide mode: every member's job search, wait-time range and combat flag are derived from
    /// it.
    /// </summary>
    public enum STATE
    {
        NORMAL,
        SLEEP,
        ATTACK,
        ATTACK_PLANT,
        DEFEND_NEST,
        LEAVEMAP,
    }

    /// <summary>
    /// Respawn delay bounds, later passed to TRandom.Range; ReInitFromHerdSpawnInfo overwrites them
    /// from the spawn info.
    /// </summary>
    public Vector2Int RESPAWN_TIME_RANGE = new Vector2Int(2880000, 3888000);

    /// <summary>
    /// Overwritten from the spawn info by ReInitFromHerdSpawnInfo, so this initializer holds only
    /// until Init or Load runs.
    /// </summary>
    public Vector2Int RANGE_ALPHA = new Vector2Int(20, 55);

    public Vector2Int RANGE_BETAS = new Vector2Int(2, 5);

    public ItemCreature ItemAnimal;

    /// <summary>
    /// Live members in insertion order; the first member added becomes CreatureAlpha, and Save
    /// writes their identity IDs in this order.
    /// </summary>
    public List<Creature> Creatures = new List<Creature>();

    public long TimeStampUpdate;

    public Creature CreatureAlpha;

    public TerrainBlock TerrainBlockTarget;

    public AIPlayer AIPlayerThis;

    public int CurrentSeed;

    public AIHerdSpawnInfoContainer AIHerdSpawnInfoContainer;

    public int AIInfoIndex;

    public STATE State;

    public TYPE Type;

    /// <summary>
    /// Gates creature respawns for DEFAULT and PREDATOR herds; Init replaces the 5000 starting
    /// value.
    /// </summary>
    public NTTimerCoolDown ntTimerCDRespawnCreature = new NTTimerCoolDown(5000L);

    public AICItemsController AICItemsController = new AICItemsController();

    public AICAnimalHerdAttackEventController AICAnimalHerdAttackEventController = new AICAnimalHerdAttackEventController();

    public AICAnimalNestDefendEventController AICAnimalNestDefendEventController = new AICAnimalNestDefendEventController();

    public AICEvolveController AICEvolveController = new AICEvolveController();

    public AICAnimalPredatorController AICAnimalPredatorController = new AICAnimalPredatorController();

    /// <summary>
    /// Paces nest unhatch and repair chores; Init reloads it from the container's
    /// TimeCheckSpecialJob.
    /// </summary>
    public NTTimerCoolDown ntTimerCheckSpecialJob = new NTTimerCoolDown(15000L);

    /// <summary>
    /// Returns the entry at AIInfoIndex only when the container is the default kind, otherwise
    /// null; the index must be in range for that container's array.
    /// </summary>
    private AIHerdSpawnInfoDefault GetAIInfoDefault()
    {
        if (AIHerdSpawnInfoContainer is AIHerdSpawnInfoContainerDefault)
            return (AIHerdSpawnInfoContainer as AIHerdSpawnInfoContainerDefault).AIHerdSpawnInfoDefaults[AIInfoIndex];
        return null;
    }

    private AIHerdSpawnInfoPredator GetAIInfoPredator()
    {
        if (AIHerdSpawnInfoContainer is AIHerdSpawnInfoContainerPredator)
            return (AIHerdSpawnInfoContainer as AIHerdSpawnInfoContainerPredator).AIHerdSpawnInfoPredators[AIInfoIndex];
        return null;
    }

    public AIHerdSpawnInfoNest GetAIInfoNest()
    {
        if (AIHerdSpawnInfoContainer is AIHerdSpawnInfoContainerNest)
            return (AIHerdSpawnInfoContainer as AIHerdSpawnInfoContainerNest).AIHerdSpawnInfoNests[AIInfoIndex];
        return null;
    }

    /// <summary>
    /// Tries the default, predator and nest containers in that order and returns the first match.
    /// The three checks exclude each other, so the result is the single entry of whichever kind is
    /// loaded, or null for any other container.
    /// </summary>
    public AIHerdSpawnInfo GetAIInfoAny()
    {
        AIHerdSpawnInfo ai_int = GetAIInfoDefault();
        if (ai_int != null)
        {
            return ai_int;
        }
        ai_int = GetAIInfoPredator();
        if (ai_int != null)
        {
            return ai_int;
        }
        return GetAIInfoNest();
    }

    public bool IsMode(STATE mode)
    {
        return State == mode;
    }

    /// <summary>
    /// Stores the identity and tuning first so ReInitFromHerdSpawnInfo can read the chosen entry
    /// before the timers are set. The respawn timer gets offSet scaled by 1000 and truncated (2.5
    /// becomes 2500) plus a random value from the freshly loaded range. GetAIInfoAny must not be
    /// null here, so the container has to be one of the three known kinds.
    /// </summary>
    public void Init(AIPlayer aiPlayerThis, AIHerdSpawnInfoContainer aiInfoContainer, int aiInfoIndex, ItemCreature itemAnimal, int seed, float offSet, long timeStamp, TYPE type)
    {
        Type = type;
        AIPlayerThis = aiPlayerThis;
        AIHerdSpawnInfoContainer = aiInfoContainer;
        AIInfoIndex = aiInfoIndex;
        ItemAnimal = itemAnimal;
        CurrentSeed = seed;
        ReInitFromHerdSpawnInfo();
        ntTimerCDRespawnCreature.ReInit((long)((int)(offSet * 1000f)), (long)TRandom.Range(RESPAWN_TIME_RANGE, false));
        ntTimerCheckSpecialJob.ReInit((long)(aiInfoContainer.TimeCheckSpecialJob * 1000f));
        AICAnimalHerdAttackEventController.InitFirst(GetAIInfoAny().AIAnimalHerdAttackEventInfo, timeStamp);
        // Only predator herds get their predator controller seeded; the other kinds leave it at
        // its defaults.
        if (type == TYPE.PREDATOR)
        {
            AICAnimalPredatorController.Init(GetAIInfoPredator(), timeStamp);
        }
    }

    /// <summary>
    /// Copies respawn bounds and alpha/beta ranges from the active spawn entry, scaling RespawnTime
    /// by 1000, e.g. (60, 90) becomes (60000, 90000). Callers must set AIHerdSpawnInfoContainer and
    /// AIInfoIndex first, since these values are not saved and are rebuilt from them.
    /// </summary>
    private void ReInitFromHerdSpawnInfo()
    {
        AIHerdSpawnInfo aiinfo = GetAIInfoAny();
        RESPAWN_TIME_RANGE = new Vector2Int((int)(aiinfo.RespawnTime.x * 1000), (int)(aiinfo.RespawnTime.y * 1000));
        RANGE_ALPHA = aiinfo.RangeAlpha;
        RANGE_BETAS = aiinfo.RangeBetas;
    }

    /// <summary>
    /// Only nests report a level from their spawn entry; herds and predators always report 1.
    /// </summary>
    public override int GetLevel()
    {
        if (Type == TYPE.NEST)
        {
            return GetAIInfoNest().Level;
        }
        return 1;
    }

    /// <summary>
    /// Captures references as network identity IDs so Load can resolve them again, then fills the
    /// creature ID array in list order. The base Save(result) call adds the base-class fields to
    /// the same object.
    /// </summary>
    public SaveAIControllerAnimalHerd Save()
    {
        SaveAIControllerAnimalHerd result = new SaveAIControllerAnimalHerd
        {
            Mode = State,
            Type = Type,
            AIPlayerID = AIPlayerThis.OwnerID,
            AIHerdSpawnInfoContainer = AIHerdSpawnInfoContainer.KeyThis,
            AIInfoIndex = AIInfoIndex,
            NTIdentityIDAlpha = NTIdentityManager.GetIDOfObject(CreatureAlpha),
            NTIdentityIdsCreatures = new int[Creatures.Count],
            TimeStampLastUpdate = TimeStampUpdate,
            ItemIDAnimal = ItemAnimal.PSIItem.ID,
            CurrentSeed = CurrentSeed,
            NTTimerRespawnCreature = ntTimerCDRespawnCreature.Save(),
            TerrainBlockTarget = NTIdentityManager.GetTerrainBlockNTID(TerrainBlockTarget),
            AICItemsController = AICItemsController.Save(),
            AICAnimalHerdAttackEventController = AICAnimalHerdAttackEventController.Save(),
            AICAnimalNestDefendEventController = AICAnimalNestDefendEventController.Save(),
            AICEvolveController = AICEvolveController.Save(),
            AICAnimalPredatorController = AICAnimalPredatorController.Save(),
            ntTimerCheckSpecialJob = ntTimerCheckSpecialJob.Save()
        };
        for (int i = 0; i < Creatures.Count; i++)
        {
            result.NTIdentityIdsCreatures[i] = Creatures[i].NTIdentity.ID;
        }
        Save(result);
        return result;
    }

    /// <summary>
    /// Rebuilds the controller in dependency order: base state, then container and index, then
    /// ReInitFromHerdSpawnInfo, then the sub-controllers. Members are appended to Creatures, so the
    /// list is expected to be empty when Load starts.
    /// </summary>
    public void Load(SaveAIControllerAnimalHerd save)
    {
        base.Load(save);
        State = save.Mode;
        Type = save.Type;
        AIPlayerThis = AIPlayerManager.GetAIPlayer(NTSettings.GetLoadMappedOwnerID(save.AIPlayerID));
        AIHerdSpawnInfoContainer = AIAnimalManager.GetAIHerdSpawnInfoContainerByKey(save.AIHerdSpawnInfoContainer);
        AIInfoIndex = save.AIInfoIndex;
        TimeStampUpdate = save.TimeStampLastUpdate;
        CreatureAlpha = NTIdentityManager.GetObjectAs<Creature>(save.NTIdentityIDAlpha);
        ItemAnimal = ItemDataBase.GetItemByID<ItemCreature>(save.ItemIDAnimal);
        CurrentSeed = save.CurrentSeed;
        // The respawn range is not stored in the save, so it is recomputed here before the respawn
        // timer is restored.
        ReInitFromHerdSpawnInfo();
        ntTimerCDRespawnCreature.Load(save.NTTimerRespawnCreature);
        TerrainBlockTarget = NTIdentityManager.GetObjectAs<TerrainBlock>(save.TerrainBlockTarget);
        AICItemsController.Load(save.AICItemsController, this);
        AICAnimalHerdAttackEventController.Load(save.AICAnimalHerdAttackEventController);
        AICAnimalPredatorController.Load(save.AICAnimalPredatorController);
        // The defend controller needs the nest's defence info, so only NEST herds restore it.
        if (Type == TYPE.NEST)
            AICAnimalNestDefendEventController.Load(save.AICAnimalNestDefendEventController, GetAIInfoNest().AIAnimalNestDefenseEventInfo);
        AICEvolveController.Load(save.AICEvolveController);
        ntTimerCheckSpecialJob.Load(save.ntTimerCheckSpecialJob);
        // Re-links each saved member to this controller and refreshes its UI so ownership displays
        // match the restored herd.
        for (int i = 0; i < save.NTIdentityIdsCreatures.Length; i++)
        {
            Creature aic = NTIdentityManager.GetObjectAs<Creature>(save.NTIdentityIdsCreatures[i]);
            Creatures.Add(aic);
            aic.AIController = this;
            aic.UpdateUI();
        }
        // Runs after AICItemsController.Load so the nest build components are available to be
        // re-bound to this controller and its nest spawn entry.
        List<BuildComponent> bcs = AICItemsController.GetBuildComponentsSL();
        foreach (BuildComponent bc in bcs)
        {
            if (Type == TYPE.NEST && bc is BuildComponentNest)
                (bc as BuildComponentNest).LoadFromAINestCreateInfo(this, GetAIInfoNest());
        }
    }

    /// <summary>
    /// Only nest build components matter. When the items controller confirms the removal, the
    /// defence is switched off, the herd is sent off the map, and the manager is asked to check
    /// destruction at the top-middle of the nest's block. The server then spawns the nest reward.
    /// </summary>
    public override void OnRemoveBuildComponentAction(BuildComponent buildComponent, long timeStamp)
    {
        if (!(buildComponent is BuildComponentNest))
        {
            return;
        }
        BuildComponentNest bc = buildComponent as BuildComponentNest;
        if (AICItemsController.RemoveBuildComponent(bc, this))
        {
            AICAnimalNestDefendEventController.SetActive(false);
            SetModeLeaveMap();
            Log.Writeln(Log.ATTSTS, "BuildComponent removed from nest: " + buildComponent.ItemBuildComponent.PSIItem.Title);
            AIAnimalManager.CheckDestroyAIController(this, timeStamp, AINpcManager.DESPAWN_TYPE.NULL, TF.GetTerrainBlockGlobalTopMiddlePosition(buildComponent.TerrainBlock));
            if (NTSettings.IsServer())
            {
                AINpcCreateManager.CalculateAndSpawnAIAnimalHerdNestRewardServer(buildComponent);
            }
        }
    }

    /// <summary>
    /// Registers a new nest at once; for NEST herds the defence controller is centred on the nest's
    /// aim-middle position and activated.
    /// </summary>
    public override void OnAddBuildComponentAction(BuildComponentPre buildComponentPre, BuildComponent buildComponent, long timeStamp)
    {
        if (!(buildComponent is BuildComponentNest))
        {
            return;
        }
        BuildComponentNest bc = buildComponent as BuildComponentNest;
        AICItemsController.AddBuildComponentInstant(bc, this);
        if (Type == TYPE.NEST)
        {
            AICAnimalNestDefendEventController.Init(GetAIInfoNest().AIAnimalNestDefenseEventInfo, buildComponent.BuildComponentStatusController.GetAimMiddlePosition());
            AICAnimalNestDefendEventController.SetActive(true);
        }
        Log.Writeln(Log.ATTSTS, "BuildComponent assigned to nest: " + buildComponent.ItemBuildComponent.PSIItem.Title);
    }

    /// <summary>
    /// Assumes buildComponent is a nest and this is a NEST herd, since both the cast result and
    /// GetAIInfoNest are used without a null check. It seeds the nest with its MaxUnits and the
    /// herd seed, then indexes the existing members.
    /// </summary>
    public void OnAddBuildComponentAfterInit(BuildComponent buildComponent, long timeStamp)
    {
        BuildComponentNest bc = buildComponent as BuildComponentNest;
        bc.InitFromAINestCreateInfo(this, GetAIInfoNest(), GetAIInfoNest().MaxUnits, CurrentSeed, timeStamp);
        bc.UpdateOnAllIndicesAdd(Creatures, timeStamp);
    }

    /// <summary>
    /// New arrivals join combat when the herd is already in an attack or defence state, so they do
    /// not idle during an event.
    /// </summary>
    public void AddAnimalAfter(Animal animal, NTS_AISpawnAnimalForNest nts)
    {
        if (State == STATE.ATTACK || State == STATE.DEFEND_NEST || State == STATE.ATTACK_PLANT)
        {
            animal.CreatureCombatController.SetCombatState(true);
        }
        // Both branches register the animal with its nest. The non-direct branch also plays the
        // nest's hatch and snaps the animal into its hatch animation, so it appears to come out of
        // the egg.
        if (Type == TYPE.NEST)
        {
            if (nts.IsDirectSpawn)
            {
                BuildComponentNest bcnest = NTIdentityManager.GetObjectAs<BuildComponentNest>(nts.NTIdentiyIDBuildComponentNest);
                if (bcnest != null)
                {
                    bcnest.UpdateOnCreatureAdd(animal, Creatures, nts.TimeStamp);
                }
            }
            else
            {
                BuildComponentNest bcnest = NTIdentityManager.GetObjectAs<BuildComponentNest>(nts.NTIdentiyIDBuildComponentNest);
                if (bcnest != null)
                {
                    bcnest.UpdateOnCreatureAdd(animal, Creatures, nts.TimeStamp);
                    bcnest.Hatch();
                    animal.AnimalAnimationContoller.SetInstantHatch(animal.AnimalAnimationContoller.GetHatchIndex());
                }
            }
        }
        animal.UpdateUI();
    }

    /// <summary>
    /// Counts destroyed plants so the attack event controller can judge plant-attack progress.
    /// </summary>
    public override void OnDestroyPlantAction(TerrainPlant terrainPlant, object damageDealer, long timeStamp)
    {
        base.OnDestroyPlantAction(terrainPlant, damageDealer, timeStamp);
        AICAnimalHerdAttackEventController.CurrentPlantsDestroyed++;
    }

    /// <summary>
    /// Client side only advances the event controllers; spawning, evolution and job selection
    /// happen in UpdateServer.
    /// </summary>
    public void UpdateClient()
    {
        if (Type == TYPE.NEST)
        {
            AICAnimalNestDefendEventController.UpdateAIC(this);
        }
        else if (Type == TYPE.DEFAULT)
        {
            AICAnimalHerdAttackEventController.UpdateAIC();
            CheckAttackQuitConditions();
        }
        else if (Type == TYPE.PREDATOR)
        {
            AICAnimalHerdAttackEventController.UpdateAIC();
            CheckAttackQuitConditions();
        }
    }

    /// <summary>
    /// Evolution and special-job checks run first for every type. A NEST herd returns early when a
    /// defence event was just requested. DEFAULT and PREDATOR herds respawn members only while
    /// NORMAL and below MaxUnits; e.g. MaxUnits 4 with 3 members ticks the timer, and when it fires
    /// it is reloaded with a new random delay before a spawn is tried.
    /// </summary>
    public void UpdateServer()
    {
        CheckEvolveServer();
        CheckSpecialJobServer();
        if (Type == TYPE.NEST)
        {
            AICAnimalNestDefendEventController.UpdateAIC(this);
            if (AICAnimalNestDefendEventController.IS_CHECK_FOR_ATTACK)
            {
                if (TrySpawnNestDefend())
                {
                    return;
                }
            }
        }
        else if (Type == TYPE.PREDATOR)
        {
            AICAnimalHerdAttackEventController.UpdateAIC();
            CheckAttackQuitConditions();
            if (State == STATE.NORMAL && Creatures.Count < GetAIInfoPredator().MaxUnits)
            {
                ntTimerCDRespawnCreature.Update();
                if (ntTimerCDRespawnCreature.Check())
                {
                    ntTimerCDRespawnCreature.ReInit((long)TRandom.Range(RESPAWN_TIME_RANGE, false));
                    AIAnimalManager.TryCreateAnimalForHerdControllerServer(this);
                }
            }
            else
            {
                ntTimerCDRespawnCreature.SetMin();
            }
            UpdateAICPredatorServer();
        }
        else if (Type == TYPE.DEFAULT)
        {
            AICAnimalHerdAttackEventController.UpdateAIC();
            CheckAttackQuitConditions();
            if (State == STATE.NORMAL && Creatures.Count < GetAIInfoDefault().MaxUnits)
            {
                ntTimerCDRespawnCreature.Update();
                if (ntTimerCDRespawnCreature.Check())
                {
                    ntTimerCDRespawnCreature.ReInit((long)TRandom.Range(RESPAWN_TIME_RANGE, false));
                    AIAnimalManager.TryCreateAnimalForHerdControllerServer(this);
                }
            }
            else
            {
                ntTimerCDRespawnCreature.SetMin();
            }
        }
    }

    /// <summary>
    /// Same entry into hunting mode as the automatic path in UpdateAICPredatorServer, but with an
    /// externally chosen target. Every member gets a new job search so it switches to hunting, and
    /// a player-facing event is created only when the target belongs to a player.
    /// </summary>
    public void TryStartPredatorAttackByCommand(Creature creatureTarget)
    {
        if (creatureTarget == null)
        {
            return;
        }
        AICAnimalPredatorController.SetAICInMode(creatureTarget, GetAIInfoPredator(), NTTimeManager.NTTimeGame);
        foreach (Creature creature in Creatures)
        {
            SeachNewJobForServer(creature);
        }
        Log.Writeln(Log.INFO, "Predator target selected: " + creatureTarget.CreatureControlInfo.FirstName);
        if (creatureTarget.NTIdentity.GetAIPlayer().IsPlayer)
        {
            int idevent = AIEventManager.TryAddAIEventAnimalHerdPredatorAttackServer(this, creatureTarget, AICAnimalPredatorController.NTTimerInMode.GetTimeLeftFloat());
            AICAnimalPredatorController.LinkedAIEventID = idevent;
        }
    }

    /// <summary>
    /// Outside hunting mode it acts only when NORMAL and when the predator controller signals a
    /// check, then asks AIAT for a target; a null target leaves the herd as it is. In hunting mode
    /// the hunt ends once the target no longer resolves, the mode timer finishes, or no member can
    /// move.
    /// </summary>
    private void UpdateAICPredatorServer()
    {
        if (!AICAnimalPredatorController.IsInMode)
        {
            if (State != STATE.NORMAL)
            {
                return;
            }
            bool chek = AICAnimalPredatorController.UpdateAIC(GetAIInfoPredator(), NTTimeManager.NTTimeGame);
            if (!chek)
            {
                return;
            }
            Creature creatureTarget = AIAT.AIC_GENERAL_TRYCreatePredatorAttack(this);
            if (creatureTarget == null)
            {
                return;
            }
            AICAnimalPredatorController.SetAICInMode(creatureTarget, GetAIInfoPredator(), NTTimeManager.NTTimeGame);
            foreach (Creature creature in Creatures)
            {
                SeachNewJobForServer(creature);
            }
            Log.Writeln(Log.INFO, "Predator target selected: " + creatureTarget.CreatureControlInfo.FirstName);
            if (creatureTarget.NTIdentity.GetAIPlayer().IsPlayer)
            {
                int idevent = AIEventManager.TryAddAIEventAnimalHerdPredatorAttackServer(this, creatureTarget, AICAnimalPredatorController.NTTimerInMode.GetTimeLeftFloat());
                AICAnimalPredatorController.LinkedAIEventID = idevent;
            }
        }
        else
        {
            Creature creatureTarget = NTIdentityManager.GetObjectAs<Creature>(AICAnimalPredatorController.CreatureTargetID);
            if (creatureTarget == null || AICAnimalPredatorController.NTTimerInMode.IsFinished() || GetNotImmobilizedCreatures().Count == 0)
            {
                ResetAICPredatorController();
            }
        }
    }

    /// <summary>
    /// Resets the predator controller and removes any linked player event with the ENDED reason.
    /// </summary>
    private void ResetAICPredatorController()
    {
        AICAnimalPredatorController.ResetAIC(GetAIInfoPredator(), NTTimeManager.NTTimeGame);
        Log.Writeln(Log.INFO, "Predator target cleared");
        AIEventManager.NT_TryAIEventRemoveServer(AICAnimalPredatorController.LinkedAIEventID, AIEvent.REMOVE_REASON.ENDED);
    }

    /// <summary>
    /// While an attack runs, the herd counts as actively fighting if any mobile member has a combat
    /// target or a visible one. Active fighting resets the quit-condition timers, so the event
    /// cannot time out mid-fight.
    /// </summary>
    private void CheckAttackQuitConditions()
    {
        if (!AICAnimalHerdAttackEventController.IsAttacking)
        {
            return;
        }
        bool isCloseTarget = false;
        List<Creature> creatures = GetNotImmobilizedCreatures();
        foreach (Creature creature in creatures)
        {
            if (AIF.IsCreatureCombatControllerTarget(creature) || AIF.IsCreatureCombatControllerVisible(creature))
            {
                isCloseTarget = true;
                break;
            }
        }
        AICAnimalHerdAttackEventController.IsInActiveAttack = isCloseTarget;
        if (AICAnimalHerdAttackEventController.IsInActiveAttack)
        {
            AICAnimalHerdAttackEventController.ResetQuitConditionTimers();
        }
    }

    /// <summary>
    /// The chore timer is held at minimum outside NORMAL and SLEEP. When it fires, only NEST herds
    /// act: they try to start at most one unhatch job and then a nest repair.
    /// </summary>
    private void CheckSpecialJobServer()
    {
        if (State != STATE.NORMAL && State != STATE.SLEEP)
        {
            ntTimerCheckSpecialJob.SetMin();
            return;
        }
        ntTimerCheckSpecialJob.Update();
        if (ntTimerCheckSpecialJob.CheckWithReset() && Type == TYPE.NEST)
        {
            DF_CreateDefaultUnHatch();
            AICF.AICF_TryRepairNestDefault(Creatures, AICItemsController.GetBuildComponentToRepair());
        }
    }

    /// <summary>
    /// True when the creature is unhatching, running a build-component job, is lured, or the herd
    /// is hunting; hunting mode marks every member as special.
    /// </summary>
    public bool IsAnimalSpecialJob(Creature creature)
    {
        if (AIF.IsCreatureUnHatch(creature))
        {
            return true;
        }
        CreatureJobController creatureJobController = Creature.TryGetCreatureJobController(creature);
        if (creatureJobController != null && creatureJobController.CurrentJob is NpcJobBuildComponentAction)
        {
            return true;
        }
        if (AICAnimalPredatorController.IsInMode)
        {
            return true;
        }
        if (creature.LinkedCreatureStatusController.IsLured())
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Starts at most one unhatch job for the first nest. A member is considered only when the
    /// herd, minus members already unhatching, exceeds the nest capacity. E.g. capacity 5, 7
    /// members, 1 unhatching gives 6 &gt; 5, so it goes on. If its species has a slot, it also
    /// needs over-finished units not yet covered: over 2 with 1 already unhatching leaves 1, which
    /// qualifies.
    /// </summary>
    private bool DF_CreateDefaultUnHatch()
    {
        List<BuildComponent> bcs = AICItemsController.GetBuildComponentsSL();
        if (bcs.Count == 0)
        {
            return false;
        }
        BuildComponentNest bcnest = bcs[0] as BuildComponentNest;
        if (bcnest == null)
        {
            return false;
        }
        int maxallowed = bcnest.GetMaxMembersCount();
        List<Creature> nothatch = GetNotImmobilizedCreatures();
        foreach (Creature creature in nothatch)
        {
            if (AIF.IsCreatureUnHatch(creature))
            {
                continue;
            }
            int paralel = GetUnHatchJobCountAllCreature();
            if (maxallowed >= Creatures.Count - paralel)
            {
                continue;
            }
            bool isexisting = bcnest.IsCreatureSlotExisting(creature.ItemCreature);
            if (isexisting)
            {
                int over = bcnest.GetOverFinishedCount(creature.ItemCreature);
                if (over <= 0)
                {
                    continue;
                }
                int already = GetUnHatchJobCountCreature(creature.ItemCreature);
                if (over - already <= 0)
                {
                    continue;
                }
            }
            // A nest without a hatch block ends the search at once, because no other member could
            // use it either.
            TerrainBlock tb = bcnest.GetTerrainBlockHatch();
            if (tb == null)
            {
                return false;
            }
            if (AICF.AICF_TryCreateUnhatchJob(creature, tb))
            {
                return true;
            }
        }
        return false;
    }

    private int GetUnHatchJobCountAllCreature()
    {
        int count = 0;
        foreach (Creature creature in Creatures)
        {
            if (AIF.IsCreatureUnHatch(creature))
            {
                count++;
            }
        }
        return count;
    }

    private int GetUnHatchJobCountCreature(ItemCreature item)
    {
        int count = 0;
        foreach (Creature creature in Creatures)
        {
            if (creature.ItemCreature == item && AIF.IsCreatureUnHatch(creature))
            {
                count++;
            }
        }
        return count;
    }

    /// <summary>
    /// Picks the block of the item container holding the creature if there is one, otherwise the
    /// creature's own block. Peaceful states send it to that block with a do-nothing wait; combat
    /// states turn combat on and search a job immediately.
    /// </summary>
    public override void OnSetAliveCreature(Creature creature, long timeStamp)
    {
        base.OnSetAliveCreature(creature, timeStamp);
        CreatureCombatController cc = Creature.TryGetCombatControllerOfCreature(creature);
        MoveController mc = Creature.TryGetMoveControllerOfCreature(creature);
        var block = mc.MoveControllerAsItemInfo.LinkedItemContainer == null ? mc.GetCurrentTerrainBlock() : (mc.MoveControllerAsItemInfo.LinkedItemContainer.TerrainBlock);
        if (State == STATE.NORMAL || State == STATE.SLEEP || State == STATE.LEAVEMAP)
        {
            CreatureJobGoToTerrainBlock.InstantInit(creature, block, timeStamp, CreatureJobGoToTerrainBlock.WAITTIME_DONOTHING);
        }
        else if (State == STATE.ATTACK || State == STATE.ATTACK_PLANT || State == STATE.DEFEND_NEST)
        {
            cc.SetCombatState(true);
            cc.CombatViewController.UpdateViewControllerTargets();
            SeachNewJobForServer(creature);
        }
    }

    /// <summary>
    /// Tells the evolve controller whether the herd is outside NORMAL; when it reports a pending
    /// evolution, the manager runs the network evolve to NextLevel.
    /// </summary>
    private void CheckEvolveServer()
    {
        AICEvolveController.UpdateServer(State != STATE.NORMAL);
        if (AICEvolveController.CHECK_EVOLVE)
        {
            AIAnimalManager.NTAIControllersEvolveUpdateServer(this, AICEvolveController.NextLevel);
        }
    }

    /// <summary>
    /// AIInfoIndex must change before ReInitFromHerdSpawnInfo and GetAIInfoNest, because both read
    /// the new entry. Pending build components are re-initialized first, then built ones; nests
    /// also evolve to the new nest entry and re-index the current members.
    /// </summary>
    public override void Evolve(int index, long timeStamp, int seed)
    {
        base.Evolve(index, timeStamp, seed);
        AICEvolveController.Stop();
        AIInfoIndex = index;
        ReInitFromHerdSpawnInfo();
        List<BuildComponentPre> bcpsuics = AICItemsController.GetBuildComponentsPreSL();
        foreach (BuildComponentPre bcpsuic in bcpsuics)
        {
            PlayerBuildComponentController.TryReInitBuildComponentPreS(bcpsuic);
        }
        List<BuildComponent> bcsuics = AICItemsController.GetBuildComponentsSL();
        foreach (BuildComponent bcsuic in bcsuics)
        {
            if (bcsuic is BuildComponentNest)
            {
                (bcsuic as BuildComponentNest).EvolveFromAINestCreateInfo(GetAIInfoNest(), GetAIInfoNest().MaxUnits, seed, timeStamp);
                (bcsuic as BuildComponentNest).UpdateOnAllIndicesAdd(Creatures, timeStamp);
            }
            PlayerBuildComponentController.TryReInitBuildComponent(bcsuic);
        }
    }

    /// <summary>
    /// Refuses while already defending or leaving, or when every member is immobilized, and resets
    /// the check timer so the next check waits a full interval. Otherwise it requests a defend-nest
    /// event and returns true.
    /// </summary>
    private bool TrySpawnNestDefend()
    {
        if (State == STATE.DEFEND_NEST || State == STATE.LEAVEMAP)
        {
            AICAnimalNestDefendEventController.ResetCheckTimer();
            return false;
        }
        List<Creature> creatures = GetNotImmobilizedCreatures();
        if (creatures.Count == 0)
        {
            AICAnimalNestDefendEventController.ResetCheckTimer();
            return false;
        }
        AIEventManager.TryAddAIEventAnimalHerdDefendNest(this);
        return true;
    }

    /// <summary>
    /// Both flags are cleared on every call, so they only hold while attacking. hascreature stays
    /// true only when the loop body never runs, so failure means the herd is empty or every member
    /// is immobilized. Success follows the quit timer that belongs to the current attack kind.
    /// </summary>
    public void CaluclateEventUpdateAttackInfo()
    {
        AICAnimalHerdAttackEventController.IsEventFailed = false;
        AICAnimalHerdAttackEventController.IsEventSuccess = false;
        if (!AICAnimalHerdAttackEventController.IsAttacking)
            return;
        bool hascreature = true;
        bool allimmobilized = true;
        foreach (Creature creature in Creatures)
        {
            hascreature = false;
            CreatureStatusController csc = Creature.TryGetStatusControllerOfCreature(creature);
            if (!csc.IsImmobilized())
            {
                allimmobilized = false;
            }
        }
        // Respawning is held at minimum for the whole attack.
        ntTimerCDRespawnCreature.SetMin();
        AICAnimalHerdAttackEventController.IsEventFailed = hascreature || allimmobilized;
        if (State == STATE.ATTACK)
        {
            AICAnimalHerdAttackEventController.IsEventSuccess = AICAnimalHerdAttackEventController.NTTimerCheckQuitEventDirect.IsFinished();
        }
        else if (State == STATE.ATTACK_PLANT)
        {
            AICAnimalHerdAttackEventController.IsEventSuccess = AICAnimalHerdAttackEventController.NTTimerCheckQuitEventPlants.IsFinished();
        }
    }

    /// <summary>
    /// Same failure rule as the attack version: no members, or all immobilized.
    /// </summary>
    public void CaluclateEventDefendUpdateInfo()
    {
        AICAnimalNestDefendEventController.IsEventFailed = false;
        if (!AICAnimalNestDefendEventController.IsAttacking)
            return;
        bool hascreature = true;
        bool allimmobilized = true;
        foreach (Creature creature in Creatures)
        {
            hascreature = false;
            CreatureStatusController csc = Creature.TryGetStatusControllerOfCreature(creature);
            if (!csc.IsImmobilized())
            {
                allimmobilized = false;
            }
        }
        AICAnimalNestDefendEventController.IsEventFailed = hascreature || allimmobilized;
    }

    public bool IsWantSleep()
    {
        return State == STATE.NORMAL && IsInSleepingSchedule();
    }

    public bool IsWantWakeUp()
    {
        return State == STATE.SLEEP && !IsInSleepingSchedule();
    }

    /// <summary>
    /// The animal item's schedule is indexed by the current game hour; a value of 1 marks a
    /// sleeping hour.
    /// </summary>
    private bool IsInSleepingSchedule()
    {
        return ItemAnimal.PSICreatureStatusInfo.Schedules[NTTimeManager.GetHour()] == 1;
    }

    /// <summary>
    /// Static members and those failing the sleep-action check keep their current job; the rest
    /// switch to a stay job.
    /// </summary>
    public void NTSetSleep()
    {
        State = STATE.SLEEP;
        foreach (Creature creature in Creatures)
        {
            if (creature.IsStatic())
            {
                continue;
            }
            if (!AIF.IsCreatureValidSleepAction(creature))
            {
                continue;
            }
            CreatureJobStay.ReInitDirectAnimalConvert(creature);
        }
    }

    /// <summary>
    /// Mirrors NTSetSleep, sending valid mobile members to wander using the animal's going-around
    /// animation.
    /// </summary>
    public void NTSetWakeUp(long timeStamp)
    {
        State = STATE.NORMAL;
        foreach (Creature creature in Creatures)
        {
            if (creature.IsStatic())
            {
                continue;
            }
            if (!AIF.IsCreatureValidWakeUpAction(creature))
            {
                continue;
            }
            CreatureJobGoToTerrainBlock.ReInitDirectAnimalConvert(creature, AIAnimalManager.GetAnimationGoingAroundOfAnimal(ItemAnimal as ItemAnimal), timeStamp);
        }
    }

    /// <summary>
    /// Runs only on the server while hunting: each mobile member with a valid job search tries a
    /// default move around the hunt target.
    /// </summary>
    public void NTSetWakeUpAfter(long timeStamp)
    {
        foreach (Creature creature in Creatures)
        {
            if (creature.IsStatic())
            {
                continue;
            }
            if (NTSettings.IsServer())
            {
                if (AICAnimalPredatorController.IsInMode)
                {
                    Creature target = NTIdentityManager.GetObjectAs<Creature>(AICAnimalPredatorController.CreatureTargetID);
                    if (!AICF.AICF_IsJobSearchValid(creature))
                    {
                        continue;
                    }
                    if (AIAT.AIC_AnimalHerd_TrySearchPredatorDefaultAroundTarget(this, creature, target))
                    {
                        continue;
                    }
                }
            }
        }
    }

    public void CreateSleepWakeUpID(List<int> ids)
    {
        ids.Add(ID);
    }

    public bool IsWantDefault()
    {
        return State == STATE.NORMAL && !IsInSleepingSchedule();
    }

    /// <summary>
    /// The alpha's destination is chosen first, from the command block if one is given, and the
    /// betas are placed relative to the alpha's block. Nests use their own alpha placement.
    /// </summary>
    public void SetNewDefaultJobForHerd(List<NTS_CreatureJobGoToTerrainBlockInit> ntss, List<TerrainBlock> blockedPathBlocks, TerrainBlock terrainBlockCommand)
    {
        if (Type == TYPE.DEFAULT)
        {
            TerrainBlock alphablock = AIF.AIC_AnimalHerd_CreateAlphaHerd(this, ntss, blockedPathBlocks, terrainBlockCommand);
            AIF.AIC_AnimalHerd_CreateBetasHerd(this, ntss, blockedPathBlocks, alphablock);
        }
        else if (Type == TYPE.PREDATOR)
        {
            TerrainBlock alphablock = AIF.AIC_AnimalHerd_CreateAlphaHerd(this, ntss, blockedPathBlocks, terrainBlockCommand);
            AIF.AIC_AnimalHerd_CreateBetasHerd(this, ntss, blockedPathBlocks, alphablock);
        }
        else if (Type == TYPE.NEST)
        {
            TerrainBlock alphablock = AIF.AIC_AnimalHerd_CreateAlphaNest(this, ntss, blockedPathBlocks, terrainBlockCommand);
            AIF.AIC_AnimalHerd_CreateBetasHerd(this, ntss, blockedPathBlocks, alphablock);
        }
    }

    /// <summary>
    /// Starts a wander job with a random heading from -180 to 179 (integer Range excludes the
    /// maximum) and a random animation phase, so members do not move in sync. Static creatures get
    /// 10 as the last argument and mobile ones -1.
    /// </summary>
    public static void SetDefaultStartJob(Animal creature, TerrainBlock terrainBlock)
    {
        byte gatype = AIAnimalManager.GetAnimationGoingAroundOfAnimal(creature);
        if (creature.IsStatic())
        {
            CreatureJobGoToTerrainBlock.InitStart(creature, terrainBlock, UnityEngine.Random.Range(-180, 180), gatype, 10f);
            creature.AnimalAnimationContoller.SetGoingAroundAnimInstant(gatype, true, UnityEngine.Random.Range(0f, 1f));
        }
        else
        {
            CreatureJobGoToTerrainBlock.InitStart(creature, terrainBlock, UnityEngine.Random.Range(-180, 180), gatype, -1f);
            creature.AnimalAnimationContoller.SetGoingAroundAnimInstant(gatype, true, UnityEngine.Random.Range(0f, 1f));
        }
    }

    /// <summary>
    /// Server only. Each state tries its job builders in priority order and returns on the first
    /// success. Static creatures return after their own chain even if nothing was assigned. Mobile
    /// creatures fall back to the default normal job when their chain fails.
    /// </summary>
    public override void SeachNewJobForServer(object referencedObject)
    {
        if (!NTSettings.IsServer())
        {
            return;
        }
        Creature animal = (Creature)referencedObject;
        if (!AICF.AICF_IsJobSearchValid(animal))
        {
            return;
        }
        if (animal.IsStatic())
        {
            if (State == STATE.NORMAL || State == STATE.SLEEP)
            {
                if (Type == TYPE.DEFAULT)
                {
                    if (AIF.AIC_AnimalHerd_CreateFromJobSearchDefaultNormal(this, animal))
                    {
                        return;
                    }
                }
                else if (Type == TYPE.PREDATOR)
                {
                    if (AIF.AIC_AnimalHerd_CreateFromJobSearchDefaultNormal(this, animal))
                    {
                        return;
                    }
                }
                else if (Type == TYPE.NEST)
                {
                    // Nests first try to update the creature's want at its current block and only
                    // then fall back to a default nest job.
                    if (AIAT.AIC_AnimalHerdNest_SMP_TryUpdateWant(animal, Creature.TryGetMoveControllerOfCreature(animal).GetCurrentTerrainBlock(), false))
                    {
                        return;
                    }
                    if (AIF.AIC_AnimalHerd_CreateFromJobSearchDefaultNest(this, animal, GetJobWaitTime(animal)))
                    {
                        return;
                    }
                }
            }
            if (State == STATE.DEFEND_NEST)
            {
                if (AIAT.AIC_GENERAL_TrySearchMeleeAOEAttack(animal))
                {
                    return;
                }
                if (AIAT.AIC_GENERAL_TryMakeMainActionDefendNest(AICAnimalNestDefendEventController.GetDamageDealers(), animal, GetJobWaitTime(animal)))
                {
                    return;
                }
                if (AIAT.AIC_GENERAL_TryMakeDefendActionDefault(this, animal, GetJobWaitTime(animal)))
                {
                    return;
                }
                if (AIF.AIC_AnimalHerd_CreateFromJobSearchDefaultNest(this, animal, GetJobWaitTime(animal)))
                {
                    return;
                }
            }
            if (State == STATE.LEAVEMAP)
            {
                if (AICF.AICF_TryCreateLeaveJobDefaultDirect(animal))
                {
                    return;
                }
            }
            return;
        }
        else
        {
            if (State == STATE.NORMAL)
            {
                if (Type == TYPE.DEFAULT)
                {
                    if (AIF.AIC_AnimalHerd_CreateFromJobSearchDefaultNormal(this, animal))
                    {
                        return;
                    }
                }
                else if (Type == TYPE.PREDATOR)
                {
                    // A hunting predator tries, in order, to hunt the target, to eat within 70 of
                    // it, and to hang around it, before falling back to normal wandering.
                    if (AICAnimalPredatorController.IsInMode)
                    {
                        Creature target = NTIdentityManager.GetObjectAs<Creature>(AICAnimalPredatorController.CreatureTargetID);
                        if (AIAT.AIC_AnimalHerd_TrySearchPredatorHuntJob(animal, target))
                        {
                            return;
                        }
                        if (AIAT.AIC_AnimalHerd_TrySearchPredatorEatJob(animal, target, 70f))
                        {
                            return;
                        }
                        if (AIAT.AIC_AnimalHerd_TrySearchPredatorDefaultAroundTarget(this, animal, target))
                        {
                            return;
                        }
                    }
                    if (AIF.AIC_AnimalHerd_CreateFromJobSearchDefaultNormal(this, animal))
                    {
                        return;
                    }
                }
                else if (Type == TYPE.NEST)
                {
                    if (AIF.AIC_AnimalHerd_CreateFromJobSearchDefaultNest(this, animal, GetJobWaitTime(animal)))
                    {
                        return;
                    }
                }
            }
            else if (State == STATE.SLEEP)
            {
                if (AIF.AIHerdControllerCreateFromJobSearchSleep(this, animal))
                {
                    return;
                }
            }
            else if (State == STATE.ATTACK)
            {
                if (AIAT.AIC_AnimalHerd_TryMakeMainActionAttack(this, animal))
                {
                    return;
                }
            }
            else if (State == STATE.ATTACK_PLANT)
            {
                if (AIAT.AIC_AnimalHerd_TryMakeMainActionAttackPlants(this, animal, TerrainBlockTarget))
                {
                    return;
                }
                if (AIAT.AIC_AnimalHerd_TryMakeMainActionAttack(this, animal))
                {
                    return;
                }
            }
            else if (State == STATE.DEFEND_NEST)
            {
                if (AIAT.AIC_GENERAL_TryMakeMainActionDefendNest(AICAnimalNestDefendEventController.GetDamageDealers(), animal, GetJobWaitTime(animal)))
                {
                    return;
                }
                if (AIAT.AIC_GENERAL_TryMakeDefendActionDefault(this, animal, GetJobWaitTime(animal)))
                {
                    return;
                }
            }
            else if (State == STATE.LEAVEMAP)
            {
                if (AICF.AICF_TryCreateLeaveJobDefaultDirect(animal))
                {
                    return;
                }
            }
        }
        if (AIF.AIC_AnimalHerd_CreateFromJobSearchDefaultNormal(this, animal))
        {
            return;
        }
    }

    public override bool OnUnHatchServerZ(object removeObject)
    {
        return base.OnUnHatchServerZ(removeObject);
    }

    public override bool OnLeaveMapServerZ(object removeObject)
    {
        return base.OnLeaveMapServerZ(removeObject);
    }

    /// <summary>
    /// Draws a random wait from the range that matches the creature's kind and the herd state.
    /// </summary>
    public float GetJobWaitTime(Creature creature)
    {
        return TRandom.Range(GetJobWaitTimeRange(creature));
    }

    /// <summary>
    /// Static creatures use the jump wait ranges, with separate values for ATTACK and DEFEND_NEST.
    /// </summary>
    public Vector2 GetJobWaitTimeRange(Creature creature)
    {
        if (creature.IsStatic())
        {
            if (State == STATE.ATTACK && creature.IsStatic())
                return GetAIInfoAny().WaitTimeJobJumpAttack;
            if (State == STATE.DEFEND_NEST && creature.IsStatic())
                return GetAIInfoAny().WaitTimeJobJumpDefend;
            return GetAIInfoAny().WaitTimeJobJump;
        }
        else
        {
            if (State == STATE.ATTACK)
                return GetAIInfoAny().WaitTimeJobAttack;
            if (State == STATE.DEFEND_NEST)
                return GetAIInfoAny().WaitTimeJobDefend;
            return GetAIInfoAny().WaitTimeJobDefend;
        }
    }

    public override string GetAnimalAlphaAttachement(Creature creature)
    {
        return "";
    }

    public override bool IsAlpha(Creature creature)
    {
        return creature == CreatureAlpha;
    }

    /// <summary>
    /// Only DEFAULT herds label members as alpha or beta; the other kinds use the base naming.
    /// </summary>
    public override string GetTypeName(Creature creature)
    {
        if (Type == TYPE.DEFAULT)
        {
            if (IsAlpha(creature))
            {
                return GetTypeNamebyType(MEMBER_TYPE.ALPHA);
            }
            return GetTypeNamebyType(MEMBER_TYPE.BETA);
        }
        else
        {
            return base.GetTypeName(creature);
        }
    }

    /// <summary>
    /// The first member added to an empty herd becomes the alpha.
    /// </summary>
    public override void AddMember(object referencedobject)
    {
        Creature creature = (Creature)referencedobject;
        if (Creatures.Count == 0)
        {
            CreatureAlpha = creature;
        }
        Creatures.Add(creature);
    }

    /// <summary>
    /// When the alpha leaves, the next member in list order is promoted, so a non-empty herd always
    /// keeps an alpha. Each build component is then updated about the removal.
    /// </summary>
    public override void RemoveSomething(object removeObject, long timeStamp)
    {
        Creature creature = (Creature)removeObject;
        Creatures.Remove(creature);
        if (CreatureAlpha == creature)
        {
            CreatureAlpha = null;
        }
        if (CreatureAlpha == null && Creatures.Count != 0)
        {
            CreatureAlpha = Creatures[0];
        }
        List<BuildComponent> bcs = AICItemsController.GetBuildComponentsSL();
        foreach (BuildComponent item in bcs)
        {
            ((BuildComponentNest)(object)item).UpdateOnCreatureRemove(creature, Creatures, timeStamp);
        }
    }

    /// <summary>
    /// DEFAULT and NEST measure from the alpha; NEST falls back to its first build component.
    /// Otherwise the first member is used, and an empty herd without these anchors returns 35.
    /// PREDATOR herds skip the alpha and go straight to the first member.
    /// </summary>
    public float GetMinDistSqr(Vector3 position)
    {
        if (Type == TYPE.DEFAULT)
        {
            if (CreatureAlpha != null)
            {
                return Vector3.SqrMagnitude(position - CreatureAlpha.transform.position);
            }
        }
        else if (Type == TYPE.NEST)
        {
            if (CreatureAlpha != null)
            {
                return Vector3.SqrMagnitude(position - CreatureAlpha.transform.position);
            }
            if (AICItemsController.GetBuildComponentsSL().Count != 0)
            {
                return Vector3.SqrMagnitude(position - AICItemsController.GetBuildComponentsSL()[0].transform.position);
            }
        }
        foreach (Creature creature in Creatures)
        {
            return Vector3.SqrMagnitude(position - creature.transform.position);
        }

        return 35;
    }

    /// <summary>
    /// PREDATOR herds never report destruction here; nests need both no members and no build
    /// components.
    /// </summary>
    public override bool IsDestoyed()
    {
        if (Type == TYPE.DEFAULT)
        {
            return Creatures.Count == 0;
        }
        else if (Type == TYPE.NEST)
        {
            return Creatures.Count == 0 && AICItemsController.GetBuildComponentsSL().Count == 0;
        }
        return false;
    }

    /// <summary>
    /// Returns the first of the first nest's random NPC action blocks, or null for DEFAULT herds,
    /// herds without a nest, or an empty block list.
    /// </summary>
    public TerrainBlock TryGetTerrainBlockAroundNest()
    {
        if (Type == TYPE.DEFAULT)
        {
            return null;
        }
        else if (Type == TYPE.NEST)
        {
            List<BuildComponent> bcs = AICItemsController.GetBuildComponentsSL();
            if (bcs.Count != 0)
            {
                List<TerrainBlock> tbs = bcs[0].GetRandomTerrainBlocksForNpcActionDo();
                if (tbs.Count == 0)
                {
                    return null;
                }
                return tbs[0];
            }
        }
        return null;
    }

    public TerrainBlock TryGetTerrainBlockDirectNest()
    {
        if (Type == TYPE.DEFAULT)
        {
            return null;
        }
        else if (Type == TYPE.NEST)
        {
            List<BuildComponent> bcs = AICItemsController.GetBuildComponentsSL();
            if (bcs.Count != 0)
            {
                return bcs[0].TerrainBlock;
            }
        }
        return null;
    }

    /// <summary>
    /// Refills and returns a shared list, so each call overwrites the list a previous caller
    /// received.
    /// </summary>
    public override List<int> GetCreatureInitIDList()
    {
        creatureSpawnIdsDontForgetClearAtBegin.Clear();
        foreach (Creature creature in Creatures)
        {
            creatureSpawnIdsDontForgetClearAtBegin.Add(creature.NTIdentity.ID);
        }
        return creatureSpawnIdsDontForgetClearAtBegin;
    }

    /// <summary>
    /// Hands the herd and its items to AI player 101 and starts an attack event with an unlimited
    /// count. The loop runs over a copy so that changes to Creatures made by the calls inside
    /// cannot break the enumeration.
    /// </summary>
    public void SetModeAttackAllOn(AIEvent aievent, StatusController statusControllerTarget)
    {
        AIPlayerThis = AIPlayerManager.GetAIPlayer(101);
        AICItemsController.ReassignOwner(AIPlayerThis.OwnerID);
        State = STATE.ATTACK;
        AICAnimalHerdAttackEventController.SetActive(false);
        AICAnimalHerdAttackEventController.StartEvent(aievent.EventID, int.MaxValue);
        List<Creature> creatures = new List<Creature>(Creatures);
        foreach (Creature creature in creatures)
        {
            NpcManager.ReAssignAnimalOwner(creature, AIPlayerThis.OwnerID);
            CreatureCombatController cc = Creature.TryGetCombatControllerOfCreature(creature);
            cc.SetCombatState(true);
            cc.CombatViewController.UpdateViewControllerTargets();
            creature.UpdateUI();
            // Prefers a random visible target and falls back to the event target when none is
            // visible.
            StatusController newTarget = TRandom.GetRandomValueOfList(cc.CombatViewController.StatusControllerTargets);
            if (newTarget == null)
            {
                newTarget = statusControllerTarget;
            }
            // Clients stop after the visual and combat-state updates; only the server assigns
            // jobs, and members already in combat keep theirs.
            if (!NTSettings.IsServer())
            {
                continue;
            }
            if (creature.LinkedCreatureCombatController.IsInAnyCombat())
            {
                continue;
            }
            // A valid melee job selection is sent over the network; if it is invalid, the regular
            // job search runs instead.
            JobSelectInfo js = CreatureJobCombatMelee.CreateJobSelectInfoAI(creature, newTarget, false, -1f);
            if (!js.IsInvalid())
            {
                MainManager.NetworkMainManager.NetworkNpcJobManager.SendCreatureJobCombatMeleeInit((NTS_CreatureJobCombatMeleeInit)js.NTS, false);
            }
            else
            {
                SeachNewJobForServer(creature);
            }
        }
    }

    /// <summary>
    /// Like the full attack, but targets plants around terrainBlockTarget and passes maxCount to
    /// the attack event.
    /// </summary>
    public void SetModeAttackPlantsAllOn(AIEvent aievent, TerrainBlock terrainBlockTarget, int maxCount)
    {
        AIPlayerThis = AIPlayerManager.GetAIPlayer(101);
        AICItemsController.ReassignOwner(AIPlayerThis.OwnerID);
        State = STATE.ATTACK_PLANT;
        TerrainBlockTarget = terrainBlockTarget;
        AICAnimalHerdAttackEventController.SetActive(false);
        AICAnimalHerdAttackEventController.StartEvent(aievent.EventID, maxCount);
        List<Creature> creatures = new List<Creature>(Creatures);
        foreach (Creature creature in creatures)
        {
            NpcManager.ReAssignAnimalOwner(creature, AIPlayerThis.OwnerID);
            CreatureCombatController cc = Creature.TryGetCombatControllerOfCreature(creature);
            cc.SetCombatState(true);
            cc.CombatViewController.UpdateViewControllerTargets();
            creature.UpdateUI();
            SeachNewJobForServer(creature);
        }
    }

    /// <summary>
    /// Starts the defence event before switching the state, then puts every member into combat and
    /// searches new jobs.
    /// </summary>
    public void SetModeDefendAllOn(AIEvent aiEvent, StatusController statusControllerTarget)
    {
        AIPlayerThis = AIPlayerManager.GetAIPlayer(101);
        AICItemsController.ReassignOwner(AIPlayerThis.OwnerID);
        AICAnimalNestDefendEventController.StartEvent(aiEvent.EventID);
        State = STATE.DEFEND_NEST;
        List<Creature> creatures = new List<Creature>(Creatures);
        foreach (Creature creature in creatures)
        {
            NpcManager.ReAssignAnimalOwner(creature, AIPlayerThis.OwnerID);
            CreatureCombatController cc = Creature.TryGetCombatControllerOfCreature(creature);
            cc.SetCombatState(true);
            cc.CombatViewController.UpdateViewControllerTargets();
            creature.UpdateUI();
            SeachNewJobForServer(creature);
        }
    }

    /// <summary>
    /// Ignored while leaving the map, so an ending event cannot pull a departing herd back to
    /// NORMAL. Otherwise it returns ownership to AI player -1, stops both events and takes every
    /// member out of combat.
    /// </summary>
    public void SetModeAttackAllOff()
    {
        if (State == STATE.LEAVEMAP)
        {
            return;
        }
        AIPlayerThis = AIPlayerManager.GetAIPlayer(-1);
        AICItemsController.ReassignOwner(AIPlayerThis.OwnerID);
        AICAnimalNestDefendEventController.StopEvent();
        AICAnimalHerdAttackEventController.StopEvent();
        State = STATE.NORMAL;
        List<Creature> creatures = new List<Creature>(Creatures);
        foreach (Creature creature in creatures)
        {
            NpcManager.ReAssignAnimalOwner(creature, AIPlayerThis.OwnerID);
            CreatureCombatController cc = Creature.TryGetCombatControllerOfCreature(creature);
            cc.SetCombatState(false);
            creature.UpdateUI();
            SeachNewJobForServer(creature);
        }
    }

    /// <summary>
    /// Hands the herd back to AI player -1, drops combat and re-searches jobs, which for LEAVEMAP
    /// means leave jobs. The server also removes any linked defence event before that event is
    /// stopped.
    /// </summary>
    public void SetModeLeaveMap()
    {
        AIPlayerThis = AIPlayerManager.GetAIPlayer(-1);
        AICItemsController.ReassignOwner(AIPlayerThis.OwnerID);
        State = STATE.LEAVEMAP;
        List<Creature> creatures = new List<Creature>(Creatures);
        foreach (Creature creature in creatures)
        {
            NpcManager.ReAssignAnimalOwner(creature, AIPlayerThis.OwnerID);
            CreatureCombatController cc = Creature.TryGetCombatControllerOfCreature(creature);
            cc.SetCombatState(false);
            creature.UpdateUI();
            SeachNewJobForServer(creature);
        }
        if (NTSettings.IsServer())
        {
            AIEventManager.NT_TryAIEventRemoveServer(AICAnimalNestDefendEventController.LinkedEventID, AIEvent.REMOVE_REASON.SUCCESSES_WA);
        }
        AICAnimalNestDefendEventController.StopEvent();
    }

    public bool IsInNotValidUpdateState()
    {
        return State == STATE.ATTACK || State == STATE.ATTACK_PLANT || State == STATE.DEFEND_NEST || State == STATE.LEAVEMAP;
    }

    /// <summary>
    /// Reusable buffer behind GetNotImmobilizedCreatures.
    /// </summary>
    private List<Creature> creaturesCheck = new List<Creature>();

    /// <summary>
    /// Returns the shared buffer, refilled on each call, so callers must use the result before
    /// calling again.
    /// </summary>
    public List<Creature> GetNotImmobilizedCreatures()
    {
        creaturesCheck.Clear();
        foreach (Creature creature in Creatures)
        {
            CreatureStatusController csc = Creature.TryGetStatusControllerOfCreature(creature);
            if (csc.IsImmobilized())
            {
                continue;
            }
            creaturesCheck.Add(creature);
        }
        return creaturesCheck;
    }

    /// <summary>
    /// Only nests record damage taken by members, positioned at the damaged creature.
    /// </summary>
    public void TryAddDamageDealerInfo(Creature creature, object damageDealer, float damage)
    {
        if (Type == TYPE.NEST)
        {
            if (creature == null || damageDealer == null)
            {
                return;
            }
            AICAnimalNestDefendEventController.TryAddDamageDealerInfo(AIPlayerThis.OwnerID, damageDealer, damage, creature.transform.position, false);
        }
    }

    /// <summary>
    /// Forwards damage on a build component to its linked herd controller, if it has one.
    /// </summary>
    public static void TryAddDamageDealerInfoBuildComponent(BuildComponent buildComponent, object damageDealer, float damage)
    {
        AIControllerAnimalHerd contr = buildComponent.LinkedAIController as AIControllerAnimalHerd;
        if (contr == null)
        {
            return;
        }
        contr.TryAddDamageDealerInfo(buildComponent, damageDealer, damage);
    }

    /// <summary>
    /// Records damage to this herd's own nest only when the herd is not already defending and the
    /// damage dealer has a status controller.
    /// </summary>
    public void TryAddDamageDealerInfo(BuildComponent buildComponent, object damageDealer, float damage)
    {
        if (Type == TYPE.NEST)
        {
            if (State == STATE.DEFEND_NEST)
            {
                return;
            }
            if (buildComponent == null || damageDealer == null)
            {
                return;
            }
            if (buildComponent.LinkedAIController != this)
            {
                return;
            }
            StatusController sc = StatusController.GetStatusControllerOfObject(damageDealer);
            if (sc == null)
            {
                return;
            }
            AICAnimalNestDefendEventController.TryAddDamageDealerInfo(AIPlayerThis.OwnerID, damageDealer, damage, buildComponent.BuildComponentStatusController.GetAimMiddlePosition(), false);
        }
    }

    /// <summary>
    /// Looting a nest is reported as damage 10 above the nest's trigger threshold (a threshold of
    /// 50 reports 60), so looting alone starts a defence.
    /// </summary>
    public override void OnStartLootServer(object referencedObject, long timeStamp)
    {
        if (Type == TYPE.NEST)
        {
            if (State == STATE.DEFEND_NEST)
            {
                return;
            }
            if (referencedObject == null)
            {
                return;
            }
            StatusController sc = StatusController.GetStatusControllerOfObject(referencedObject);
            if (sc == null)
            {
                return;
            }
            AICAnimalNestDefendEventController.TryAddDamageDealerInfo(AIPlayerThis.OwnerID, referencedObject, GetAIInfoNest().AIAnimalNestDefenseEventInfo.DamageTriggerThresHoldHealth + 10f, AICAnimalNestDefendEventController.NestPosition, false);
        }
    }

    /// <summary>
    /// Returns the herd controller of an Animal, or null for other objects or animals in another
    /// kind of controller.
    /// </summary>
    private static AIControllerAnimalHerd GetController(object referencedObject)
    {
        Animal animal = referencedObject as Animal;
        if (animal == null)
        {
            return null;
        }
        return animal.AIController as AIControllerAnimalHerd;
    }

    /// <summary>
    /// Allows melee attacks on build components other than turrets and on item containers, and only
    /// for members of a herd that is defending its nest; in that case it runs the normal attack
    /// search.
    /// </summary>
    public static bool TrySearchAttackJobMeleeAttackFromMeleeJobServer(Creature creature, StatusController statusControllerTarget)
    {
        bool isvalidtargetforattack = false;
        if (statusControllerTarget is BuildComponentStatusController)
        {
            if ((statusControllerTarget as BuildComponentStatusController).ReferencedObject is BuildComponentTurret)
            {
                return false;
            }
            isvalidtargetforattack = true;
        }
        else if (statusControllerTarget is ItemContainerStatusController)
        {
            isvalidtargetforattack = true;
        }
        if (!isvalidtargetforattack)
        {
            return false;
        }
        if ((creature.AIController as AIControllerAnimalHerd) == null)
        {
            return false;
        }
        AIControllerAnimalHerd aic = creature.AIController as AIControllerAnimalHerd;
        if (aic.State != STATE.DEFEND_NEST)
        {
            return false;
        }
        return AIAT.TrySearchAttackJobNormalServer(creature);
    }

    public override string GetName()
    {
        return ItemDataBase.TryGetItemNameCombined(this.ItemAnimal);
    }

    /// <summary>
    /// Picks the first built component, then the first pending one, then the alpha, then any
    /// member, and null if the herd has none of these.
    /// </summary>
    public override object GetLogInfoObject()
    {
        if (AICItemsController.GetBuildComponentsSL().Count != 0)
        {
            return AICItemsController.GetBuildComponentsSL()[0];
        }
        if (AICItemsController.GetBuildComponentsPreSL().Count != 0)
        {
            return AICItemsController.GetBuildComponentsPreSL()[0];
        }
        if (CreatureAlpha != null)
        {
            return CreatureAlpha;
        }
        foreach (Creature creature in Creatures)
        {
            return creature;
        }
        return null;
    }
}
