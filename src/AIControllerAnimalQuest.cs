/*
 * Controls the animals and the nest spawned for a quest. It starts in DEFEND around its nest. When
 * an NPC player damages the nest or a member, a rage attack event is added, and
 * StartFromAttackEvent switches the controller to ATTACK against that player. The end of either
 * the main event or the attack event moves it to OVER: creatures head for map exits and nests are
 * marked abandoned. Each creature has its own JOB_STATE in AICCreatureStateController, which job
 * search, wait times and distances read. The controller counts as destroyed once it has neither
 * creatures nor build components.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class AIControllerAnimalQuest : AIControllerBase
{
    /// <summary>
    /// Per-creature job mode, kept in AICCreatureStateController separately from the
    /// controller-wide STATE.
    /// </summary>
    public enum JOB_STATE
    {
        DEFEND,
        ATTACK,
        LEAVEMAP

    }

    /// <summary>
    /// Controller phase: DEFEND until an attack event, ATTACK during it, and OVER after either
    /// event ends.
    /// </summary>
    public enum STATE
    {
        DEFEND,
        ATTACK,
        OVER
    }

    public enum TYPE
    {
        DEFAULT,
        NEST
    }

    //general Infos
    public ItemCreature ItemAnimal;
    public AIPlayer AIPlayerThis;
    /// <summary>
    /// Private; only Init, Load and StartFromAttackEvent replace it, and GetAIPlayerIDTarget reads
    /// its OwnerID.
    /// </summary>
    private AIPlayer AIPlayerDefaultTarget;
    public Creature CreatureAlpha;
    public TerrainBlock TerrainBlockTarget;
    public TerrainBlock TerrainBlockTargetAttack;
    public STATE State;
    public TYPE Type;
    public int EquipmentPoints;

    public int CurrentSeed;
    public float NestHealth;
    public int AIQuestControllerID;
    public AIAnimalQuestCreateInfoContainer AIAnimalQuestCreateInfoContainer;
    public int AIInfoIndex;

    /// <summary>
    /// IsAttackEventFailed is recomputed by CaluclateEventUpdateAttackInfo, and
    /// IsAttackEventSuccess by the attack branch of UpdateServer.
    /// </summary>
    public bool IsAttackEventFailed;
    public bool IsAttackEventSuccess;


    public List<Creature> Creatures = new List<Creature>();
    public AICCreatureStateController AICCreatureStateController = new AICCreatureStateController();
    public AICItemsController AICItemsController = new AICItemsController();
    public AICAnimalNestDefendEventController AICAnimalNestDefendEventController = new AICAnimalNestDefendEventController();
    public AICAttackTargetsController AICAttackTargetsController = new AICAttackTargetsController();




    /// <summary>
    /// Stays -1 until StartFromAttackEvent stores the event's ID.
    /// </summary>
    public int AIEventIDAttack = -1;



    public AIControllerAnimalQuest()
    {

    }

    public AIPlayer GetAIPlayerDefaultTarget()
    {
        return AIPlayerDefaultTarget;
    }

    public override int GetAIPlayerIDTarget()
    {
        return GetAIPlayerDefaultTarget().OwnerID;
    }

    public AIAnimalQuestCreateInfo GetAIInfo()
    {
        return AIAnimalQuestCreateInfoContainer.AIAnimalQuestCreateInfos[AIInfoIndex];
    }

    /// <summary>
    /// Stores the spawn data, registers with the quest controller and copies its nest health. The
    /// quest controller must not be null, because its ID and nest health are read directly.
    /// </summary>
    public void Init(TYPE type, AIPlayer aiPlayerThis, AIPlayer aiPlayerTarget, AIQuestController aiQuestController, AIAnimalQuestCreateInfoContainer aiInfoContainer, int aiInfoIndex, ItemCreature itemAnimal, TerrainBlock terrainBlockTarget, int currentSeed)
    {
        this.Type = type;
        this.AIPlayerThis = aiPlayerThis;
        this.AIPlayerDefaultTarget = aiPlayerTarget;
        this.AIAnimalQuestCreateInfoContainer = aiInfoContainer;
        AIInfoIndex = aiInfoIndex;
        ItemAnimal = itemAnimal;
        this.TerrainBlockTarget = terrainBlockTarget;
        CurrentSeed = currentSeed;
        AIQuestControllerID = aiQuestController.ID;
        aiQuestController.LinkAIController(this);
        NestHealth = aiQuestController.AIQuestNestHealth;

    }

    /// <summary>
    /// Creatures are saved as identity IDs in list order, next to the alpha's ID, and the base data
    /// is added last.
    /// </summary>
    public SaveAIControllerAnimalQuest Save()
    {
        SaveAIControllerAnimalQuest save = new SaveAIControllerAnimalQuest();

        save.State = State;
        save.Type = Type;
        save.NTIdentityIDAlpha = NTIdentityManager.GetIDOfObject(CreatureAlpha);
        save.AIPlayerThisID = AIPlayerThis.OwnerID;
        save.AIPlayerTargetID = AIPlayerDefaultTarget.OwnerID;
        save.NTIdentityIdsCreatures = new int[Creatures.Count];

        save.ItemIDAnimal = ItemAnimal.PSIItem.ID;
        save.TerrainBlockTarget = NTIdentityManager.GetTerrainBlockNTID(TerrainBlockTarget);
        save.TerrainBlockTargetAttack = NTIdentityManager.GetTerrainBlockNTID(this.TerrainBlockTargetAttack);

        save.EquipmentPoints = EquipmentPoints;

        save.CurrentSeed = CurrentSeed;
        save.AIQuestControllerID = AIQuestControllerID;
        save.AIAnimalQuestCreateInfoContainer = AIAnimalQuestCreateInfoContainer.KeyThis;
        save.AIInfoIndex = AIInfoIndex;

        save.AICCreatureStateController = AICCreatureStateController.Save();
        save.AICItemsController = AICItemsController.Save();
        save.AICAnimalNestDefendEventController = AICAnimalNestDefendEventController.Save();

        save.AICAttackTargetsController = AICAttackTargetsController.Save();
        save.AIEventIDAttack = AIEventIDAttack;
        save.IsAttackEventSuccess = IsAttackEventSuccess;
        save.IsAttackEventFailed = IsAttackEventFailed;

        for (int i = 0; i < Creatures.Count; i++)
        {
            save.NTIdentityIdsCreatures[i] = Creatures[i].NTIdentity.ID;
        }

        Save(save);

        return save;
    }


    /// <summary>
    /// Restores fields and subcontrollers, relinks the surviving creatures and reinitialises nests
    /// from AICItemsController. Creatures missing from the identity registry are dropped rather
    /// than failing the load. The nest defence event is restored only for TYPE.NEST.
    /// </summary>
    public void Load(SaveAIControllerAnimalQuest save)
    {
        base.Load(save);
        State = save.State;
        Type = save.Type;
        CreatureAlpha = NTIdentityManager.GetObjectAs<Creature>(save.NTIdentityIDAlpha);
        ItemAnimal = ItemDataBase.GetItemByID<ItemCreature>(save.ItemIDAnimal);
        TerrainBlockTarget = NTIdentityManager.GetObjectAs<TerrainBlock>(save.TerrainBlockTarget);
        TerrainBlockTargetAttack = NTIdentityManager.GetObjectAs<TerrainBlock>(save.TerrainBlockTargetAttack);
        EquipmentPoints = save.EquipmentPoints;
        CurrentSeed = save.CurrentSeed;
        AIPlayerThis = AIPlayerManager.GetAIPlayer(NTSettings.GetLoadMappedOwnerID(save.AIPlayerThisID));
        AIPlayerDefaultTarget = AIPlayerManager.GetAIPlayer(NTSettings.GetLoadMappedOwnerID(save.AIPlayerTargetID));
        AIAnimalQuestCreateInfoContainer = AINpcCreateManager.GetAIAnimalQuestCreateInfoContainerByKey(save.AIAnimalQuestCreateInfoContainer);
        AIInfoIndex = save.AIInfoIndex;
        AIQuestControllerID = save.AIQuestControllerID;
        AICCreatureStateController.Load(save.AICCreatureStateController);
        AICItemsController.Load(save.AICItemsController, this);
        AICAttackTargetsController.Load(save.AICAttackTargetsController);
        AIEventIDAttack = save.AIEventIDAttack;
        IsAttackEventSuccess = save.IsAttackEventSuccess;
        IsAttackEventFailed = save.IsAttackEventFailed;
        if (Type == TYPE.NEST)
        {
            AICAnimalNestDefendEventController.Load(save.AICAnimalNestDefendEventController, GetAIInfo().AIAnimalNestDefenseEventInfo);
        }

        for (int i = 0; i < save.NTIdentityIdsCreatures.Length; i++)
        {
            Creature creature = NTIdentityManager.GetObjectAs<Creature>(save.NTIdentityIdsCreatures[i]);
            if (creature == null)
            {
                continue;
            }
            Creatures.Add(creature);
            creature.AIController = this;
            creature.UpdateUI();
        }
        List<BuildComponent> members = AICItemsController.GetBuildComponentsSL();
        foreach (BuildComponent member in members)
        {
            if (member is BuildComponentNest)
            {
                ((BuildComponentNest)member).LoadFromAINestCreateInfo(this, NestHealth);
            }
        }
    }

    //getters/setters
    public override bool IsDestoyed()
    {
        // Destroyed only once both creatures and build components are gone, so a nest alone keeps
        // the controller alive.
        return Creatures.Count == 0 && AICItemsController.GetBuildComponentsSL().Count == 0;
    }

    public override void Destroy(long timeStamp)
    {
        base.Destroy(timeStamp);
    }

    /// <summary>
    /// Handles only nests that AICItemsController actually held; any other removal returns early.
    /// After removal the defence event stops, the destroy check runs at the nest's position, and
    /// the server spawns the nest reward.
    /// </summary>
    public override void OnRemoveBuildComponentAction(BuildComponent buildComponent, long timeStamp)
    {
        if (!(buildComponent is BuildComponentNest))
        {
            return;
        }
        BuildComponentNest buildComponentNest = buildComponent as BuildComponentNest;

        if (AICItemsController.RemoveBuildComponent(buildComponentNest, this) == false)
        {
            return;
        }

        AICAnimalNestDefendEventController.SetActive(false);
        Log.Writeln(Log.ATTSTS, "BuildComponent removed from nest: " + buildComponent.ItemBuildComponent.PSIItem.Title);
        AIAnimalManager.CheckDestroyAIController(this, timeStamp, AINpcManager.DESPAWN_TYPE.NULL, TF.GetTerrainBlockGlobalTopMiddlePosition(buildComponent.TerrainBlock));

        if (NTSettings.IsServer())
        {
            AINpcCreateManager.CalculateAndSpawnAIAnimalHerdNestRewardServer(buildComponent);
        }
    }

    /// <summary>
    /// Registers a new nest and clears its produce controllers. NEST controllers also start the
    /// defence event around the nest's aim point.
    /// </summary>
    public override void OnAddBuildComponentAction(BuildComponentPre buildComponentPre, BuildComponent buildComponent, long timeStamp)
    {
        if (!(buildComponent is BuildComponentNest))
        {
            return;
        }
        BuildComponentNest buildComponentNest = buildComponent as BuildComponentNest;

        AICItemsController.AddBuildComponentInstant(buildComponentNest, this);
        buildComponent.BCM.ClearProduceControllers();

        if (Type == TYPE.NEST)
        {
            AICAnimalNestDefendEventController.Init(GetAIInfo().AIAnimalNestDefenseEventInfo, buildComponent.BuildComponentStatusController.GetAimMiddlePosition());
            AICAnimalNestDefendEventController.SetActive(true);
        }

        Log.Writeln(Log.ATTSTS, "BuildComponent assigned to nest: " + buildComponent.ItemBuildComponent.PSIItem.Title);
    }

    public override int GetLevel()
    {
        return GetAIInfo().Level;
    }

    public void UpdateClient()
    {
    }

    /// <summary>
    /// Acts only in ATTACK. Each time the recheck timer fires, success is set when the immobilised
    /// factor for the target equals exactly 1.
    /// </summary>
    public void UpdateServer()
    {
        if (State == STATE.ATTACK)
        {
            AICAttackTargetsController.NTTimerRecheck.Update();

            float factor = AIF.CaluclateAIPlayerImmobilizedFactor(GetAIPlayerIDTarget());

            bool checkForce = AICAttackTargetsController.NTTimerRecheck.CheckWithReset();

            if (!checkForce)
            {
                return;
            }
            IsAttackEventSuccess = factor == 1;
        }
    }

    /// <summary>
    /// Starts a rage attack only while defending, with at least one mobile creature and a quest
    /// controller still found by ID. The event ID comes from the quest's nest info.
    /// </summary>
    private bool TrySpawnNestAttackServer(int aiPlayerIDTarget)
    {
        if (State != STATE.DEFEND)
        {
            return false;
        }

        List<Creature> creatures = GetNotImmobilizedCreatures();

        if (creatures.Count == 0)
        {
            return false;
        }

        AIQuestController aiQuestController = AIQuestManager.GetAIQuestControllerByID(AIQuestControllerID);
        if (aiQuestController == null)
        {
            return false;
        }

        int eventID = aiQuestController.AIQuestInfoTypeQuestItemNest.AIEventItemIDRageAttack;
        AIEventManager.AddAIEventQuestAttack(this, eventID, aiPlayerIDTarget);
        return true;
    }

    /// <summary>
    /// New members start in JOB_STATE.DEFEND.
    /// </summary>
    public override void AddMember(object referencedobject)
    {
        Creature creature = (Creature)referencedobject;
        Creatures.Add(creature);
        AICCreatureStateController.AddEntry(creature, JOB_STATE.DEFEND);
    }

    public void AddAnimalAfter(Animal animal, float normalizedTime)
    {
        animal.UpdateUI();
    }

    /// <summary>
    /// Handles animals spawned from the nest. During ATTACK the animal enters combat at once. For
    /// NEST controllers both spawn kinds update the nest, and non-direct spawns also hatch the nest
    /// and play the hatch animation instantly.
    /// </summary>
    public void AddAnimalAfter(Animal animal, NTS_AISpawnAnimalForNest nts)
    {
        if (State == STATE.ATTACK)
        {
            animal.CreatureCombatController.SetCombatState(true);
        }

        if (Type == TYPE.NEST)
        {
            if (nts.IsDirectSpawn)
            {
                BuildComponentNest buildComponentNest = NTIdentityManager.GetObjectAs<BuildComponentNest>(nts.NTIdentiyIDBuildComponentNest);
                if (buildComponentNest != null)
                {
                    buildComponentNest.UpdateOnCreatureAdd(animal, Creatures, nts.TimeStamp);
                }
            }
            else
            {
                BuildComponentNest buildComponentNest = NTIdentityManager.GetObjectAs<BuildComponentNest>(nts.NTIdentiyIDBuildComponentNest);
                if (buildComponentNest != null)
                {
                    buildComponentNest.UpdateOnCreatureAdd(animal, Creatures, nts.TimeStamp);
                    buildComponentNest.Hatch();
                    animal.AnimalAnimationContoller.SetInstantHatch(animal.AnimalAnimationContoller.GetHatchIndex());
                }
            }
        }


        animal.UpdateUI();
    }

    /// <summary>
    /// Failure means no creatures or all of them immobilised. An empty list keeps allDestroyed
    /// true, so the event fails; three creatures with one still mobile do not fail.
    /// </summary>
    public void CaluclateEventUpdateAttackInfo()
    {
        IsAttackEventFailed = false;
        bool allDestroyed = true;
        bool allImmobilized = true;

        foreach (Creature creature in Creatures)
        {
            allDestroyed = false;
            CreatureStatusController creatureStatusController = Creature.TryGetStatusControllerOfCreature(creature);
            if (!creatureStatusController.IsImmobilized())
            {
                allImmobilized = false;
            }
        }

        IsAttackEventFailed = allDestroyed || allImmobilized;
    }

    /// <summary>
    /// Main event start: the controller and every creature return to DEFEND.
    /// </summary>
    public void StartFromMainEvent(AIEvent linkedAIEvent, long timeStamp)
    {
        State = STATE.DEFEND;
        foreach (Creature creature in this.Creatures)
        {
            AICCreatureStateController.ChangeState(creature, JOB_STATE.DEFEND);
            creature.UpdateUI();
        }
    }

    public void SetOverFromMainEvent(long timeStamp)
    {
        if (State != STATE.DEFEND)
        {
            return;
        }
        SetOverFromEvent(timeStamp);
    }

    /// <summary>
    /// Moves to OVER. It iterates over a copy of Creatures, so changes to that list during job
    /// search do not break the loop. On the server each creature gets a leave block if one is
    /// found, is flagged as after-event and searches a job; clients only change its state. Every
    /// nest is then marked abandoned.
    /// </summary>
    private void SetOverFromEvent(long timeStamp)
    {
        State = STATE.OVER;
        List<Creature> creatures = new List<Creature>(Creatures);
        foreach (Creature creature in creatures)
        {
            AICCreatureStateController.ChangeState(creature, JOB_STATE.LEAVEMAP);

            if (!NTSettings.IsServer())
            {
                continue;
            }

            TerrainBlock terrainBlockLeave = AIMF.GetTerrainBlockLeaveMapCreature(creature);
            if (terrainBlockLeave != null)
            {
                AICCreatureStateController.SetTerrainBlocksAll(creature, terrainBlockLeave);
            }

            creature.AICVars.IsAfterEventOver = true;

            SeachNewJobForServer(creature);
        }

        List<BuildComponent> buildComponents = AICItemsController.GetBuildComponentsSL();
        foreach (BuildComponent buildComponent in buildComponents)
        {
            if (buildComponent is BuildComponentNest)
            {
                ((BuildComponentNest)buildComponent).SetAbandoned(1440, timeStamp);
            }
        }
    }

    public void SetOverFromAttackEvent(long timeStamp)
    {
        if (State != STATE.ATTACK)
        {
            return;
        }
        SetOverFromEvent(timeStamp);
    }

    /// <summary>
    /// Switches to ATTACK against the given player. On every peer, creatures change job state,
    /// owner and combat state. The server also picks an attack block within 10 of each creature,
    /// starts a melee attack on a random visible target if there is one, then searches a job.
    /// </summary>
    public void StartFromAttackEvent(AIEvent linkedAIEvent, long timeStamp, int aiPlayerIDTarget)
    {

        AIEventIDAttack = linkedAIEvent.EventID;
        AIPlayerDefaultTarget = AIPlayerManager.GetAIPlayer(aiPlayerIDTarget);
        AIPlayerThis = AIPlayerManager.GetAIPlayer(101);
        State = STATE.ATTACK;
        List<Creature> creatures = new List<Creature>(Creatures);
        foreach (Creature creature in creatures)
        {
            AICCreatureStateController.ChangeState(creature, JOB_STATE.ATTACK);

            NpcManager.ReAssignAnimalOwner(creature, AIPlayerThis.OwnerID);
            CreatureCombatController creatureCombatController = Creature.TryGetCombatControllerOfCreature(creature);
            creatureCombatController.SetCombatState(true);
            creatureCombatController.CombatViewController.UpdateViewControllerTargets();
            creature.UpdateUI();


            if (!NTSettings.IsServer())
            {
                continue;
            }

            MoveController moveController = Creature.TryGetMoveControllerOfCreature(creature);
            TerrainBlock terrainBlockLeaveAnim = AIMF.GetValidAIMapPointInNear(creature, moveController.GetCurrentTerrainBlock(), moveController.TPNL, GetAIPlayerDefaultTarget().OwnerID, 10);
            if (terrainBlockLeaveAnim != null)
            {
                AICCreatureStateController.SetTerrainBlockTarget(creature, terrainBlockLeaveAnim);
            }

            StatusController statusControllerTarget = TRandom.GetRandomValueOfList(creatureCombatController.CombatViewController.StatusControllerTargets);
            if (statusControllerTarget != null)
            {
                AIAT.TrySearchMeleeAttackDirectJobServer(creature, statusControllerTarget);
            }

            SeachNewJobForServer(creature);
        }
    }

    /// <summary>
    /// Removes a creature and notifies every build component. Each one is cast to
    /// BuildComponentNest, so AICItemsController may only hold nests.
    /// </summary>
    public override void RemoveSomething(object removeObject, long timeStamp)
    {
        base.RemoveSomething(removeObject, timeStamp);

        if (!(removeObject is Creature))
        {
            return;
        }
        Creature creature = (Creature)removeObject;
        Creatures.Remove(creature);
        AICCreatureStateController.RemoveEntry(creature);

        List<BuildComponent> buildComponents = AICItemsController.GetBuildComponentsSL();
        foreach (BuildComponent buildComponent in buildComponents)
        {
            ((BuildComponentNest)buildComponent).UpdateOnCreatureRemove(creature, Creatures, timeStamp);
        }
    }

    /// <summary>
    /// A revived creature is flagged as after-event, joins combat during ATTACK and searches a job
    /// on the server.
    /// </summary>
    public override void OnSetAliveCreature(Creature creature, long timeStamp)
    {
        base.OnSetAliveCreature(creature, timeStamp);

        CreatureCombatController combatController = Creature.TryGetCombatControllerOfCreature(creature);

        creature.AICVars.IsAfterEventOver = true;

        if (State == STATE.ATTACK)
        {
            combatController.SetCombatState(true);
        }

        if (NTSettings.IsServer())
        {
            SeachNewJobForServer(creature);
        }
    }

    /// <summary>
    /// Server only. After-event handling takes precedence. NEST creatures then act by JOB_STATE:
    /// DEFEND eats, repairs the nest, then watches it; ATTACK tries an AOE attack, then colonists,
    /// then the target's buildings; LEAVEMAP refreshes its leave block and walks there. Anything
    /// not handled gets a default roaming job.
    /// </summary>
    public override void SeachNewJobForServer(object referencedObject)
    {
        if (!NTSettings.IsServer())
        {
            return;
        }

        Creature creature = (Creature)referencedObject;

        if (!AICF.AICF_IsJobSearchValid(creature))
        {
            return;
        }

        if (AICF.AICF_TryAfterOverEventAuto(creature, GetJobDistance(creature)))
        {
            return;
        }

        //calculate, what type of job we should search on
        JOB_STATE jobCreatureState = AICCreatureStateController.GetState<JOB_STATE>(creature);

        if (Type == TYPE.NEST)
        {
            if (jobCreatureState == JOB_STATE.DEFEND)
            {
                //try to take food
                if (AIAT.AIC_GENERAL_TryUpdateWant(creature, Creature.TryGetMoveControllerOfCreature(creature).GetCurrentTerrainBlock()))
                {
                    return;
                }

                //check if BuildComponent Nest is damaged
                if (AICF.AICF_TryRepairNestDefault(creature, AICItemsController.GetBuildComponentToRepair()))
                {
                    return;
                }

                if (AICF.AICF_CreateDefaultJobAroundNestWatch(AICItemsController, creature, GetJobDistance(creature), GetJobWaitTime(creature)))
                {
                    return;
                }
            }
            else if (jobCreatureState == JOB_STATE.ATTACK)
            {
                if (AIAT. AIC_GENERAL_TrySearchMeleeAOEAttack(creature))
                {
                    return;
                }

                //Try to attack Player
                if (AIAT.AIC_GENERAL_TryAttackColonist(creature, GetAIPlayerDefaultTarget(), GetJobWaitTime(creature)))
                {
                    return;
                }
                
                if (AIAT.AIC_GENERAL_TryAttackBuildComponentDefault(creature, new List<int>() { GetAIPlayerDefaultTarget().OwnerID }))
                {
                    return;
                }
            }
            else if (jobCreatureState == JOB_STATE.LEAVEMAP)
            {
                AICF.AICF_TryResetTerrainBlockLeaveDefault(creature, AICCreatureStateController, AICCreatureStateController.GetTerrainBlockLeave(creature));

                if (AICF.AICF_TryCreateLeaveJobDefault(creature, AICCreatureStateController.GetTerrainBlockLeave(creature)))
                {
                    return;
                }
            }
        }

        AICF.AICF_CreateDefaultJobAuto(creature, GetJobDistance(creature), GetJobWaitTime(creature));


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
    /// Keeps a target whose path is still valid. Otherwise, for ATTACK creatures only, it picks a
    /// new target block within 10 of the creature.
    /// </summary>
    private void TryResetTerrainBlockTargetAttack(Creature creature)
    {
        if (TerrainPathManager.IsTerrainPathValidOnly(Creature.TryGetMoveControllerOfCreature(creature), AICCreatureStateController.GetTerrainBlockTarget(creature)))
        {
            return;
        }

        JOB_STATE jobCreatureState = AICCreatureStateController.GetState<JOB_STATE>(creature);
        TerrainBlock terrainBlockAttack = null;

        if (jobCreatureState == JOB_STATE.ATTACK)
        {
            MoveController moveController = Creature.TryGetMoveControllerOfCreature(creature);
            terrainBlockAttack = AIMF.GetValidAIMapPointInNear(creature, moveController.GetCurrentTerrainBlock(), moveController.TPNL, GetAIPlayerDefaultTarget().OwnerID, 10);

            if (terrainBlockAttack == null)
            {
                Log.Writeln(Log.ATTSTS, "TerrainBlockTarget = null | cannot set new block");
                return;
            }
            AICCreatureStateController.SetTerrainBlockTarget(creature, terrainBlockAttack);
        }
    }

    public float GetJobWaitTime(Creature creature)
    {
        return TRandom.Range(GetJobWaitTimeRange(creature));
    }

    /// <summary>
    /// Static creatures use the jump ranges for ATTACK and DEFEND, and other creatures the normal
    /// range for their state. LEAVEMAP has its own range, and any other state falls back to DEFEND.
    /// </summary>
    public Vector2 GetJobWaitTimeRange(Creature creature)
    {
        JOB_STATE state = AICCreatureStateController.GetState<JOB_STATE>(creature);

        if (state == JOB_STATE.ATTACK && creature.IsStatic())
        {
            return GetAIInfo().JobWaitTimeJobJumpAttack;
        }
        else if (state == JOB_STATE.DEFEND && creature.IsStatic())
        {
            return GetAIInfo().JobWaitTimeJobJumpDefend;
        }
        else if (state == JOB_STATE.ATTACK)
        {
            return GetAIInfo().JobWaitTimeAttack;
        }
        else if (state == JOB_STATE.DEFEND)
        {
            return GetAIInfo().JobWaitTimeDefend;
        }
        else if (state == JOB_STATE.LEAVEMAP)
        {
            return GetAIInfo().JobWaitTimeLeaveMap;
        }
        return GetAIInfo().JobWaitTimeDefend;
    }

    /// <summary>
    /// Same order of cases as GetJobWaitTimeRange, applied to distances.
    /// </summary>
    public int GetJobDistance(Creature creature)
    {
        JOB_STATE state = AICCreatureStateController.GetState<JOB_STATE>(creature);

        if (state == JOB_STATE.ATTACK && creature.IsStatic())
        {
            return GetAIInfo().JobDistanceJumpAttack;
        }
        else if (state == JOB_STATE.DEFEND && creature.IsStatic())
        {
            return GetAIInfo().JobDistanceJumpDefend;
        }
        else if (state == JOB_STATE.ATTACK)
        {
            return GetAIInfo().JobDistanceAttack;
        }
        else if (state == JOB_STATE.DEFEND)
        {
            return GetAIInfo().JobDistanceDefend;
        }
        else if (state == JOB_STATE.LEAVEMAP)
        {
            return GetAIInfo().JobDistanceLeaveMap;
        }
        return GetAIInfo().JobDistanceDefend;
    }

    /// <summary>
    /// Returns the shared base list refilled with all member IDs; the next call overwrites it.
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

    private List<Creature> creaturesCheck = new List<Creature>();
    /// <summary>
    /// Returns a reused list that the next call overwrites.
    /// </summary>
    public List<Creature> GetNotImmobilizedCreatures()
    {
        creaturesCheck.Clear();
        foreach(Creature creature in Creatures)
        {
            if (Creature.TryGetStatusControllerOfCreature(creature).IsImmobilized())
            {
                continue;
            }
            creaturesCheck.Add(creature);
        }
        return creaturesCheck;
    }

    /// <summary>
    /// Null for anything that is not an Animal or whose controller is not a quest controller.
    /// </summary>
    private static AIControllerAnimalQuest GetController(object referencedObject)
    {
        Animal animal = referencedObject as Animal;
        if (animal == null)
        {
            return null;
        }
        return animal.AIController as AIControllerAnimalQuest;
    }

    /// <summary>
    /// Accepts buildings other than turrets, and item containers, as targets, and only for
    /// creatures of a quest controller in ATTACK. Then it searches a normal attack job.
    /// </summary>
    public static bool TrySearchAttackJobMeleeAttackFromMeleeJobServer(Creature creature, StatusController statusControllerTarget)
    {
        //check if is valid target
        bool valid = false;
        if (statusControllerTarget is BuildComponentStatusController)
        {
            if (((BuildComponentStatusController)statusControllerTarget).ReferencedObject is BuildComponentTurret)
            {
                return false;
            }
            valid = true;
        }
        else if (statusControllerTarget is ItemContainerStatusController)
        {
            valid = true;
        }

        if (!valid)
        {
            return false;
        }

        AIControllerAnimalQuest controller = GetController(creature);

        if (controller == null)
        {
            return false;
        }

        if (controller.State != STATE.ATTACK)
        {
            return false;
        }

        //try to search a attack job for target
        return AIAT.TrySearchAttackJobNormalServer(creature);
    }

    public override string GetName()
    {
        return ItemDataBase.TryGetItemNameCombined(ItemAnimal);
    }

    public static void TryAddDamageDealerInfoBuildComponent(BuildComponent buildComponent, object damageDealer, float damage)
    {
        AIControllerAnimalQuest aiControllerAnimalQuest = buildComponent.LinkedAIController as AIControllerAnimalQuest;
        if (aiControllerAnimalQuest == null)
        {
            return;
        }
        aiControllerAnimalQuest.TryAddDamageDealerInfo(buildComponent, damageDealer, damage);
    }

    /// <summary>
    /// Damage to a defended NEST controller's nest by an NPC player starts a rage attack against
    /// that player.
    /// </summary>
    private void TryAddDamageDealerInfo(BuildComponent buildComponent, object damageDealer, float damage)
    {
        if (State != STATE.DEFEND)
        {
            return;
        }

        AIPlayer attacker = AIPlayerManager.GetAIPlayer(NTIdentityManager.GetOwnerIDOfObject(damageDealer));
        if (Type == TYPE.NEST)
        {
            //if this nest get auto color by a player, skip event
            if (!attacker.IsNpcPlayer)
            {
                return;
            }
            TrySpawnNestAttackServer(attacker.OwnerID);
        }

    }

    /// <summary>
    /// Applies the same rule to damage done to a member creature.
    /// </summary>
    public void TryAddDamageDealerInfo(Creature creature, object damageDealer, float damage)
    {
        if (State != STATE.DEFEND)
        {
            return;
        }

        AIPlayer attacker = AIPlayerManager.GetAIPlayer(NTIdentityManager.GetOwnerIDOfObject(damageDealer));
        if (Type == TYPE.NEST)
        {
            //if this nest get auto color by a player, skip event
            if (!attacker.IsNpcPlayer)
            {
                return;
            }
            TrySpawnNestAttackServer(attacker.OwnerID);
        }
    }


}
