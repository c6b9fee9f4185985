/*
 * Runs a herd of carrion-eating creatures as one AI unit through three herd states: idle feeding,
 * attacking and leaving the map. Init or Load sets the owners and config entry first. The server
 * and client update calls then drive the attack event controller. On the server, an idle herd that
 * has no corpse work for too long is sent to leave. The SetMode methods switch every member's
 * owner, combat flag and job state together. SeachNewJobForServer picks each creature's next job
 * from the herd state and the creature's own state, and Save and Load carry the whole herd by
 * network identity IDs.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Herd controller that keeps its members in Creatures and hands per-creature data to
/// AICCreatureStateController. Timing and event data go to the other AIC helper objects.
/// </summary>
public class AIControllerAnimalCarrion : AIControllerBase
{
    public ItemCreature ItemAnimal;

    public AIPlayer AIPlayerThis;
    public AIPlayer AIPlayerTarget;

    /// <summary>
    /// Herd-wide state. Each creature also has its own JOB_STATE in AICCreatureStateController, and
    /// SeachNewJobForServer reads both.
    /// </summary>
    public STATE State;

    /// <summary>
    /// Current members. AddMember adds to it and RemoveSomething removes from it, and IsDestoyed
    /// reports true once it is empty.
    /// </summary>
    public List<Creature> Creatures = new List<Creature>();

    /// <summary>
    /// These three flags are only copied in Save and Load here. The attack outcome itself is
    /// written to AICAnimalHerdAttackEventController by CaluclateEventUpdateAttackInfo.
    /// </summary>
    public bool IsEventOverFailed;
    public bool IsEventOverSuccess;
    public bool IsEventTriggered;

    public AIAnimalCarrionCreateInfoContainer AIAnimalCarrionCreateInfoContainer;
    /// <summary>
    /// Starts at -1, so Init or Load must set it before GetAIInfo or any method that reads the
    /// config entry is called.
    /// </summary>
    public int AIInfoIndex = -1;
    /// <summary>
    /// Block the herd feeds around; the eat-corpse job search uses it as its centre.
    /// </summary>
    public TerrainBlock TerrainBlockTarget;

    public AICAnimalHerdAttackEventController AICAnimalHerdAttackEventController = new AICAnimalHerdAttackEventController();
    public AICCreatureStateController AICCreatureStateController = new AICCreatureStateController();
    public AICAttackTargetsController AICAttackTargetsController = new AICAttackTargetsController();
    public AICNTUpdateController AICNTUpdateController = new AICNTUpdateController();
    public AICAnimalLeaveMapController AICAnimalLeaveMapController = new AICAnimalLeaveMapController();

    #region init

    /// <summary>
    /// Per-creature job state, held in AICCreatureStateController. It selects the wait-time and
    /// distance config in GetJobWaitTimeRange and GetJobDistance.
    /// </summary>
    public enum JOB_STATE
    {
        DEFAULT,
        ATTACK,
        LEAVEMAP,
    }

    public enum STATE
    {
        DEFAULT,
        ATTACK,
        LEAVEMAP
    }

    public AIPlayer GetAIPlayerDefaultTarget()
    {
        return AIPlayerTarget;
    }

    /// <summary>
    /// Reads OwnerID from AIPlayerTarget, so it needs Init or Load to have set that player.
    /// </summary>
    public override int GetAIPlayerIDTarget()
    {
        return GetAIPlayerDefaultTarget().OwnerID;
    }

    /// <summary>
    /// Looks up this herd's entry in the container's array by AIInfoIndex. Both must be set, and
    /// the index must be in range.
    /// </summary>
    public AIAnimalAttackCreateInfo GetAIInfo()
    {
        return AIAnimalCarrionCreateInfoContainer.AIAnimalCarrionCreateInfos[AIInfoIndex];
    }

    /// <summary>
    /// The container and index are assigned before the InitFirst calls because those calls read
    /// GetAIInfo. SetNewUpate starts the update interval that CheckQuitEvenServer checks.
    /// </summary>
    public void Init(AIPlayer aiPlayerThis, AIPlayer aiPlayerTarget, AIAnimalCarrionCreateInfoContainer aiInfo, int aiInfoIndex, STATE state, ItemCreature itemAnimal, TerrainBlock terrainBlockTarget, long timeStamp)
    {
        AIPlayerThis = aiPlayerThis;
        AIPlayerTarget = aiPlayerTarget;
        ItemAnimal = itemAnimal;
        AIAnimalCarrionCreateInfoContainer = aiInfo;
        AIInfoIndex = aiInfoIndex;
        State = state;

        AICAnimalHerdAttackEventController.InitFirst(GetAIInfo().AIAnimalCarrionAttackEventInfo, timeStamp);
        AICAnimalLeaveMapController.InitFirst(GetAIInfo().AIAnimalLeaveMapInfo, timeStamp);

        AICNTUpdateController.SetNewUpate();

        TerrainBlockTarget = terrainBlockTarget;
    }

    public override string GetName()
    {
        return ItemDataBase.TryGetItemNameCombined(ItemAnimal);
    }

    public SaveAIControllerAnimalCarrion Save()
    {
        // A missing container is saved as the text "null". Creatures are saved as their network
        // identity IDs, and the target block as its network ID.
        SaveAIControllerAnimalCarrion saveAIControllerAnimal = new SaveAIControllerAnimalCarrion
        {
            AIAnimalAttackCreateInfoContainer = (AIAnimalCarrionCreateInfoContainer == null) ? "null" : AIAnimalCarrionCreateInfoContainer.KeyThis,
            AIInfoIndex = AIInfoIndex,

            NTIdentityIdsCreatures = new int[Creatures.Count],
            ItemIDAnimal = ItemAnimal.PSIItem.ID,
            State = State,
            AIPlayerThisID = AIPlayerThis.OwnerID,
            AIPlayerTargetID = AIPlayerTarget.OwnerID,
            IsEventOverFailed = IsEventOverFailed,
            IsEventOverSuccess = IsEventOverSuccess,
            IsEventTriggered = IsEventTriggered,
            AICCreatureStateController = AICCreatureStateController.Save(),
            AICAnimalHerdAttackEventController = AICAnimalHerdAttackEventController.Save(),
            AICAttackTargetsController = AICAttackTargetsController.Save(),
            AICAnimalLeaveMapController = AICAnimalLeaveMapController.Save(),
            TerrainBlockTarget = NTIdentityManager.GetTerrainBlockNTID(TerrainBlockTarget),
        };

        for (int i = 0; i < Creatures.Count; i++)
        {
            saveAIControllerAnimal.NTIdentityIdsCreatures[i] = Creatures[i].NTIdentity.ID;
        }

        // Passes the filled record to the Save overload that takes it, then returns that record.
        Save(saveAIControllerAnimal);

        return saveAIControllerAnimal;
    }

    public void Load(SaveAIControllerAnimalCarrion save)
    {
        // The base data is loaded first, and owner IDs are mapped through
        // NTSettings.GetLoadMappedOwnerID before the AI players are looked up.
        base.Load(save);

        ItemAnimal = ItemDataBase.GetItemByID<ItemCreature>(save.ItemIDAnimal);
        State = save.State;
        AIPlayerThis = AIPlayerManager.GetAIPlayer(NTSettings.GetLoadMappedOwnerID(save.AIPlayerThisID));
        AIPlayerTarget = AIPlayerManager.GetAIPlayer(NTSettings.GetLoadMappedOwnerID(save.AIPlayerTargetID));
        AIAnimalCarrionCreateInfoContainer = AINpcCreateManager.GetAIAnimalCarrionCreateInfoContainerByKey(save.AIAnimalAttackCreateInfoContainer);
        AIInfoIndex = save.AIInfoIndex;

        IsEventOverFailed = save.IsEventOverFailed;
        IsEventOverSuccess = save.IsEventOverSuccess;
        IsEventTriggered = save.IsEventTriggered;

        // Saved creature IDs that no longer resolve are skipped. Each creature that is found is
        // linked back to this controller and has its UI refreshed.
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

        AICCreatureStateController.Load(save.AICCreatureStateController);
        AICAnimalHerdAttackEventController.Load(save.AICAnimalHerdAttackEventController);
        AICAttackTargetsController.Load(save.AICAttackTargetsController);
        AICAnimalLeaveMapController.Load(save.AICAnimalLeaveMapController);
        TerrainBlockTarget = NTIdentityManager.GetObjectAs<TerrainBlock>(save.TerrainBlockTarget);
    }

    #endregion init

    /// <summary>
    /// Server tick: same as UpdateClient plus the leave-map check, which only the server runs.
    /// </summary>
    public void UpdateServer()
    {
        AICAnimalHerdAttackEventController.UpdateAIC();
        CheckAttackQuitConditions();

        CheckQuitEvenServer();
    }

    public void UpdateClient()
    {
        AICAnimalHerdAttackEventController.UpdateAIC();
        CheckAttackQuitConditions();
    }

    /// <summary>
    /// Runs only while the herd is in DEFAULT, and only when AICNTUpdateController's interval has
    /// passed; the interval is restarted at once. During SLEEP hours the leave timer is pushed
    /// forward and no timeout is checked. Otherwise one creature in an eat-corpse job is enough to
    /// push it forward. The herd is told to leave only when the leave controller reports that too
    /// much game time has passed since the last action.
    /// </summary>
    private void CheckQuitEvenServer()
    {
        if (State != STATE.DEFAULT)
        {
            return;
        }

        if (AICNTUpdateController.UpdateAndCheck())
        {
            AICNTUpdateController.SetNewUpate();

            StatusScheduleController.HOUR_TYPE hourType = StatusScheduleController.GetItemHourTypeAtTimeStamp(ItemAnimal, NTTimeManager.NTTimeGame);

            if (hourType == StatusScheduleController.HOUR_TYPE.SLEEP)
            {
                AICAnimalLeaveMapController.SetTimeStampLastAction(NTTimeManager.NTTimeGame);
            }
            else
            {
                foreach (Creature creature in Creatures)
                {
                    if (NpcJobManager.IsInEatCorpseJob(creature))
                    {
                        AICAnimalLeaveMapController.SetTimeStampLastAction(NTTimeManager.NTTimeGame);
                        break;
                    }
                }

                if (AICAnimalLeaveMapController.CheckTimeOverLastAction(NTTimeManager.NTTimeGame))
                {
                    AIAnimalManager.NTAIUpdateAnimalCarrionServer(this, STATE.LEAVEMAP);
                }
            }
        }
    }

    /// <summary>
    /// Runs only while the event controller is attacking. The attack counts as active if any
    /// creature that is not immobilized passes either AIF check. While it is active the quit timers
    /// are reset, so they only advance while no mobile creature passes.
    /// </summary>
    private void CheckAttackQuitConditions()
    {
        if (!AICAnimalHerdAttackEventController.IsAttacking)
        {
            return;
        }

        bool anyAttackConditionMet = false;

        // The returned list is the shared creaturesCheck buffer and is refilled by every call.
        List<Creature> creatures = GetNotImmobilizedCreatures();

        foreach (Creature creature in creatures)
        {
            if (AIF.IsCreatureCombatControllerTarget(creature) || AIF.IsCreatureCombatControllerAliveVisible(creature))
            {
                anyAttackConditionMet = true;
                break;
            }
        }

        AICAnimalHerdAttackEventController.IsInActiveAttack = anyAttackConditionMet;
        if (AICAnimalHerdAttackEventController.IsInActiveAttack)
        {
            AICAnimalHerdAttackEventController.ResetQuitConditionTimers();
        }
    }

    /// <summary>
    /// Both results are cleared first, so an herd that is not attacking reports neither failure nor
    /// success.
    /// </summary>
    public void CaluclateEventUpdateAttackInfo()
    {
        AICAnimalHerdAttackEventController.IsEventFailed = false;
        AICAnimalHerdAttackEventController.IsEventSuccess = false;

        if (!AICAnimalHerdAttackEventController.IsAttacking)
        {
            return;
        }

        // dead stays true only if Creatures is empty, and in that case immobilizedall also stays
        // true. With 3 creatures of which 2 are immobilized, immobilizedall ends false and the
        // event does not fail.
        bool immobilizedall = true;
        bool dead = true;

        foreach (Creature creature in Creatures)
        {
            dead = false;
            CreatureStatusController csc = Creature.TryGetStatusControllerOfCreature(creature);
            if (!csc.IsImmobilized())
            {
                immobilizedall = false;
            }
        }

        AICAnimalHerdAttackEventController.IsEventFailed = dead || immobilizedall;

        // Success depends only on the quit timer having finished while the herd is in ATTACK. It
        // is set independently of failure, so both can be true at once.
        if (State == STATE.ATTACK)
        {
            AICAnimalHerdAttackEventController.IsEventSuccess = AICAnimalHerdAttackEventController.NTTimerCheckQuitEventDirect.IsFinished();
        }
    }

    #region member

    /// <summary>
    /// The object must be a Creature, or the cast throws. New members start in JOB_STATE.DEFAULT.
    /// </summary>
    public override void AddMember(object referencedobject)
    {
        Creature creature = (Creature)referencedobject;
        Creatures.Add(creature);
        AICCreatureStateController.AddEntry(creature, JOB_STATE.DEFAULT);
    }

    /// <summary>
    /// Sets both the target block and the check block of the creature to the same block t.
    /// </summary>
    public void LinkMember(object referencedobject, TerrainBlock t)
    {
        AICCreatureStateController.SetTerrainBlockTarget((Creature)referencedobject, t);
        AICCreatureStateController.SetTerrainBlockCheck((Creature)referencedobject, t);
    }

    /// <summary>
    /// Refreshes the animal's UI and jumps its animation into the rise-from-underground clip at
    /// normalizedTime.
    /// </summary>
    public void AddAnimalAfter(Animal animal, float normalizedTime)
    {
        animal.UpdateUI();
        animal.AnimalAnimationContoller.SetInstantFromUnderGroundWithOffset(animal.AnimalAnimationContoller.GetFromUnderGroundIndex(), normalizedTime);
    }

    #endregion member

    #region util

    /// <summary>
    /// True while the herd is attacking or leaving, and false only in DEFAULT.
    /// </summary>
    public bool IsInNotValidUpdateState()
    {
        return State == STATE.ATTACK || State == STATE.LEAVEMAP;
    }

    private List<Creature> creaturesCheck = new List<Creature>();

    /// <summary>
    /// Reuses one list instead of allocating. Callers must finish with the result before the next
    /// call, because the next call clears it.
    /// </summary>
    public List<Creature> GetNotImmobilizedCreatures()
    {
        creaturesCheck.Clear();

        foreach (Creature creature in Creatures)
        {
            if (Creature.TryGetStatusControllerOfCreature(creature).IsImmobilized())
            {
                continue;
            }
            creaturesCheck.Add(creature);
        }

        return creaturesCheck;
    }

    #endregion util

    public void TryAddDamageDealerInfo(Creature creature, object damageDealer, float damage)
    {
    }

    public void SetModeAttackAllOn(AIEvent aievent, StatusController statusControllerTarget)
    {
        // Switches herd ownership, herd state and every creature's job state to attack. The event
        // is started with int.MaxValue as its second argument, and the leave timer is reset.
        AIPlayerThis = AIPlayerManager.GetAIPlayer(101);
        State = STATE.ATTACK;

        AICCreatureStateController.ChangeAllStates(JOB_STATE.ATTACK);

        AICAnimalHerdAttackEventController.SetActive(false);
        AICAnimalHerdAttackEventController.StartEvent(aievent.EventID, int.MaxValue);
        AICAnimalLeaveMapController.SetTimeStampLastAction(NTTimeManager.NTTimeGame);

        // Iterates a copy so that any call inside the loop that changes Creatures does not break
        // the enumeration.
        List<Creature> creaturesCopy = new List<Creature>(Creatures);

        foreach (Creature creature in creaturesCopy)
        {
            NpcManager.ReAssignAnimalOwner(creature, AIPlayerThis.OwnerID); // player etc
            CreatureCombatController creatureCombatController = Creature.TryGetCombatControllerOfCreature(creature);
            creatureCombatController.SetCombatState(true); // player etc
            creatureCombatController.CombatViewController.UpdateViewControllerTargets(); // player etc
            creature.UpdateUI(); // player etc

            // The owner, combat state, view targets and UI change on every peer. Choosing the
            // first combat job happens only on the server.
            if (!NTSettings.IsServer())
            {
                continue;
            }

            // Creatures already fighting keep their current fight.
            if (creature.LinkedCreatureCombatController.IsInAnyCombat())
            {
                continue;
            }

            // Picks a random target from what the creature can see, and falls back to the target
            // passed in when none is returned.
            StatusController targetStatusController = TRandom.GetRandomValueOfList(creatureCombatController.CombatViewController.StatusControllerTargets);
            if (targetStatusController == null)
            {
                targetStatusController = statusControllerTarget;
            }

            JobSelectInfo jobselect = CreatureJobCombatMelee.CreateJobSelectInfoAI(creature, targetStatusController, false, -1);
            if (!jobselect.IsInvalid())
            {
                MainManager.NetworkMainManager.NetworkNpcJobManager.SendCreatureJobCombatMeleeInit((NTS_CreatureJobCombatMeleeInit)jobselect.NTS, false);
            }
            else
            {
                SeachNewJobForServer(creature);
            }
        }
    }

    /// <summary>
    /// Has no effect once the herd is leaving, so an attack ending cannot pull a leaving herd back
    /// to DEFAULT. Otherwise ownership goes to AI player -1, combat is switched off, the event is
    /// stopped and the leave timer restarts.
    /// </summary>
    public void SetModeAttackAllOff()
    {
        if (State == STATE.LEAVEMAP)
        {
            return;
        }

        AIPlayerThis = AIPlayerManager.GetAIPlayer(-1);
        State = STATE.DEFAULT;
        AICCreatureStateController.ChangeAllStates(JOB_STATE.DEFAULT);
        AICAnimalHerdAttackEventController.StopEvent();
        AICAnimalLeaveMapController.SetTimeStampLastAction(NTTimeManager.NTTimeGame);

        List<Creature> creaturesCopy = new List<Creature>(Creatures);

        foreach (Creature creature in creaturesCopy)
        {
            NpcManager.ReAssignAnimalOwner(creature, AIPlayerThis.OwnerID);
            CreatureCombatController creatureCombatController = Creature.TryGetCombatControllerOfCreature(creature);
            creatureCombatController.SetCombatState(false);
            creature.UpdateUI();

            if (!NTSettings.IsServer())
            {
                continue;
            }

            SeachNewJobForServer(creature);
        }
    }

    /// <summary>
    /// Every peer marks each creature as leaving and moves it to owner -1. Only the server finds a
    /// leave block and marks the creature with IsAfterEventOver. A creature with no leave block
    /// found keeps its existing blocks.
    /// </summary>
    public void SetModeLeaveMap()
    {
        State = STATE.LEAVEMAP;

        List<Creature> creaturesCopy = new List<Creature>(Creatures);

        foreach (Creature creature in creaturesCopy)
        {
            AICCreatureStateController.ChangeState(creature, JOB_STATE.LEAVEMAP);
            NpcManager.ReAssignAnimalOwner(creature, -1);
            creature.UpdateUI();

            if (!NTSettings.IsServer())
            {
                continue;
            }

            TerrainBlock leaveBlock = AIMF.GetTerrainBlockLeaveMapCreature(creature);
            if (leaveBlock != null)
            {
                AICCreatureStateController.SetTerrainBlocksAll(creature, leaveBlock);
            }
            creature.AICVars.IsAfterEventOver = true;
        }
    }

    /// <summary>
    /// Calls the job search for every member. The search itself returns early on non-server peers.
    /// </summary>
    public void SearchNewJobForServerOutside()
    {
        List<Creature> creaturesCopy = new List<Creature>(Creatures);

        foreach (Creature creature in creaturesCopy)
        {
            SeachNewJobForServer(creature);
        }
    }

    #region interactions

    /// <summary>
    /// The creature's current block comes from its item container when it is held in one, otherwise
    /// from its move controller. In DEFAULT it gets an instant go-to job on that block. In ATTACK
    /// it enters combat and searches for a job. In LEAVEMAP nothing is added beyond the base
    /// handling.
    /// </summary>
    public override void OnSetAliveCreature(Creature creature, long timeStamp)
    {
        base.OnSetAliveCreature(creature, timeStamp);

        CreatureCombatController ccc = Creature.TryGetCombatControllerOfCreature(creature);

        MoveController mc = Creature.TryGetMoveControllerOfCreature(creature);
        TerrainBlock current = (mc.MoveControllerAsItemInfo.LinkedItemContainer == null) ? mc.GetCurrentTerrainBlock() : mc.MoveControllerAsItemInfo.LinkedItemContainer.TerrainBlock;

        if (State == STATE.DEFAULT)
        {
            CreatureJobGoToTerrainBlock.InstantInit(creature, current, timeStamp, CreatureJobGoToTerrainBlock.WAITTIME_DONOTHING);
        }
        else if (State == STATE.ATTACK)
        {
            ccc.SetCombatState(true);
            ccc.CombatViewController.UpdateViewControllerTargets();
            SeachNewJobForServer(creature);
        }
    }

    /// <summary>
    /// Tries jobs in order and stops at the first that is created. The order runs from
    /// state-specific jobs to a job around the check block, and finally to a plain default job, so
    /// every path that passes the early checks ends in one of these calls.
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

        // A creature still watching after an event keeps doing so; this step uses its current job
        // distance.
        if (AICF.AICF_TryAfterOverEventWatch(creature, GetJobDistance(creature)))
        {
            return;
        }

        JOB_STATE jobState = AICCreatureStateController.GetState<JOB_STATE>(creature);

        if (State == STATE.DEFAULT)
        {
            if (jobState == JOB_STATE.DEFAULT)
            {
                // An idle creature first acts on a want and then tries a corpse near
                // TerrainBlockTarget. Finding corpse work resets the leave timer, which keeps the
                // herd from being sent away.
                if (AIAT.AIC_GENERAL_TryUpdateWant(creature, Creature.TryGetMoveControllerOfCreature(creature).GetCurrentTerrainBlock(), false))
                {
                    return;
                }
                else if (AICF.AICF_CreateEatCorpseJobNormal(creature, TerrainBlockTarget, GetAIInfo().EatCorpseJobRange, GetAIInfo().EatCorpseWaitTime, true))
                {
                    AICAnimalLeaveMapController.SetTimeStampLastAction(NTTimeManager.NTTimeGame);
                    return;
                }
                else if (AICF.AICF_CreateDefaultJobAroundBlockNormal(creature, AICCreatureStateController.GetTerrainBlockCheck(creature), GetJobDistance(creature), GetJobWaitTime(creature), GetRandomEndRotation(creature), true))
                {
                    return;
                }
            }
        }
        else if (State == STATE.ATTACK)
        {
            if (jobState == JOB_STATE.ATTACK)
            {
                if (AICF.AICF_CreateDefaultJobAroundBlockWatch(creature, AICCreatureStateController.GetTerrainBlockCheck(creature), GetJobDistance(creature), GetJobWaitTime(creature), GetRandomEndRotation(creature), false))
                {
                    return;
                }
            }
        }
        else if (State == STATE.LEAVEMAP)
        {
            // The leave block is reset or checked before the leave job is tried, so the job below
            // reads the block as it stands after this call.
            AICF.AICF_TryResetTerrainBlockLeaveDefault(creature, AICCreatureStateController, AICCreatureStateController.GetTerrainBlockLeave(creature));

            if (jobState == JOB_STATE.LEAVEMAP)
            {
                if (AICF.AICF_TryCreateLeaveJobDefault(creature, AICCreatureStateController.GetTerrainBlockLeave(creature)))
                {
                    return;
                }
                else if (AICF.AICF_CreateDefaultJobAroundBlockNormal(creature, AICCreatureStateController.GetTerrainBlockTarget(creature), GetJobDistance(creature), GetJobWaitTime(creature), GetRandomEndRotation(creature), true))
                {
                    return;
                }
            }
        }

        if (AICF.AICF_CreateDefaultJobAroundBlockNormal(creature, AICCreatureStateController.GetTerrainBlockCheck(creature), GetJobDistance(creature), GetJobWaitTime(creature), GetRandomEndRotation(creature), true))
        {
            return;
        }

        AICF.AICF_CreateDefaultJobNormal(creature, GetJobDistance(creature), GetJobWaitTime(creature), GetRandomEndRotation(creature));
    }

    /// <summary>
    /// Draws a value from the range that GetJobWaitTimeRange picks for the creature's job state.
    /// </summary>
    public float GetJobWaitTime(Creature creature)
    {
        return TRandom.Range(GetJobWaitTimeRange(creature));
    }

    public Vector2 GetJobWaitTimeRange(Creature creature)
    {
        JOB_STATE js = AICCreatureStateController.GetState<JOB_STATE>(creature);
        Log.Writeln(js + " " + GetAIInfo().JobWaitTimeNormal);

        // Static attackers use the jump-attack values. For example, a creature in ATTACK that
        // IsStatic gets JobWaitTimeJobJumpAttack, while a moving attacker gets JobWaitTimeAttack.
        // Any state other than ATTACK or LEAVEMAP falls through to the normal values.
        if (js == JOB_STATE.ATTACK && creature.IsStatic())
        {
            return GetAIInfo().JobWaitTimeJobJumpAttack;
        }
        else if (js == JOB_STATE.ATTACK)
        {
            return GetAIInfo().JobWaitTimeAttack;
        }
        else if (js == JOB_STATE.LEAVEMAP)
        {
            return GetAIInfo().JobWaitTimeLeaveMap;
        }
        else
        {
            return GetAIInfo().JobWaitTimeNormal;
        }
    }

    /// <summary>
    /// Chooses its values in the same order as GetJobWaitTimeRange, but returns whole-block
    /// distances from the config.
    /// </summary>
    public int GetJobDistance(Creature creature)
    {
        JOB_STATE js = AICCreatureStateController.GetState<JOB_STATE>(creature);

        if (js == JOB_STATE.ATTACK && creature.IsStatic())
        {
            return GetAIInfo().JobDistanceJumpAttack;
        }
        else if (js == JOB_STATE.ATTACK)
        {
            return GetAIInfo().JobDistanceAttack;
        }
        else if (js == JOB_STATE.LEAVEMAP)
        {
            return GetAIInfo().JobDistanceLeaveMap;
        }
        else
        {
            return GetAIInfo().JobDistanceNormal;
        }
    }

    /// <summary>
    /// Returns the same (10, 3) for every creature, whatever its state.
    /// </summary>
    public Vector2 GetRandomEndRotation(Creature creature)
        => new Vector2(10f, 3f);

    /// <summary>
    /// Only the member list changes here. The herd counts as destroyed once the last member is
    /// removed.
    /// </summary>
    public override void RemoveSomething(object removeObject, long timeStamp)
    {
        Creature creature = (Creature)removeObject;
        Creatures.Remove(creature);
    }

    public override bool IsDestoyed()
    {
        return Creatures.Count == 0;
    }

    /// <summary>
    /// Refills and returns the inherited shared list of creature network IDs. Holding the result
    /// across calls sees it overwritten.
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

    #endregion interactions
}
