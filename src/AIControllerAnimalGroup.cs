/*
 * Controls one herd of animal creatures as a single AI group: it tracks its members, moves them
 * between a calm default mode, a group attack and leaving the map, and picks each creature's next
 * job on the server. Init or Load fills the group's settings and helper controllers, and Save
 * writes them back out using network identity IDs for creatures and owner IDs for players. Each
 * tick, UpdateServer or UpdateClient advances the herd attack event and refreshes whether any
 * creature is still fighting. The Set* mode methods change the group state, the per-creature job
 * states and creature ownership together. SeachNewJobForServer then reads those states to choose
 * work through a chain of fallbacks.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.Networking;
using TMPro;

public class AIControllerAnimalGroup : AIControllerBase
{
    /// <summary>
    /// Group-wide mode; SeachNewJobForServer, OnSetAliveCreature and IsInNotValidUpdateState branch
    /// on it.
    /// </summary>
    public enum STATE
    {
        DEFAULT,
        ATTACK,
        LEAVEMAP,
    }

    public enum TYPE
    {
        HERD,
    }

    /// <summary>
    /// Per-creature job state kept in AICCreatureStateController; the mode setters change every
    /// entry at once, and the wait-time and distance lookups read it per creature.
    /// </summary>
    public enum JOB_STATE
    {
        DEFAULT,
        ATTACK,
        LEAVEMAP,
    }

    public ItemCreature ItemAnimal;
    public AIAnimalGroupCreateInfoContainer AIAnimalCarrionCreateInfoContainer;
    /// <summary>
    /// Index into the container's create-info list; it starts at -1, so Init or Load must set it
    /// before GetAIInfo is called.
    /// </summary>
    public int AIInfoIndex = -1;
    /// <summary>
    /// Player whose owner ID the creatures are reassigned to when attack mode switches on or off.
    /// </summary>
    public AIPlayer AIPlayerThis;
    public AIPlayer AIPlayerTarget;
    public AIControllerAnimalGroup.TYPE Type;
    public AIControllerAnimalGroup.STATE State;
    public bool IsMainEventFailed;

    public AICAnimalHerdAttackEventController AICAnimalHerdAttackEventController = new AICAnimalHerdAttackEventController();
    public AICCreatureStateController AICCreatureStateController = new AICCreatureStateController();
    public AICAttackTargetsController AICAttackTargetsController = new AICAttackTargetsController();
    public AICNTUpdateController AICNTUpdateController = new AICNTUpdateController();


    /// <summary>
    /// Group members; an empty list makes IsDestoyed return true and counts as a failed main event.
    /// </summary>
    public List<Creature> Creatures = new List<Creature>();

    public AIPlayer GetAIPlayerDefaultTarget()
    {
        return AIPlayerTarget;
    }
    public override int GetAIPlayerIDTarget()
    {
        return GetAIPlayerDefaultTarget().OwnerID;
    }

    public AIAnimalAttackCreateInfo GetAIInfo()
    {
        // Every job distance, wait-time range and attack event setting used below is read through
        // this lookup.
        return AIAnimalCarrionCreateInfoContainer.AIAnimalGroupCreateInfos[AIInfoIndex];
    }

    public void Init(TYPE type, AIPlayer aiPlayerThis, AIPlayer aiPlayerTarget,
        AIAnimalGroupCreateInfoContainer aiInfo, int aiInfoIndex, 
        STATE state, ItemCreature itemAnimal, long timeStamp)
    {
        AIPlayerThis = aiPlayerThis;
        AIPlayerTarget = aiPlayerTarget;
        ItemAnimal = itemAnimal;
        AIAnimalCarrionCreateInfoContainer = aiInfo;
        AIInfoIndex = aiInfoIndex;
        Type = type;
        State = state;

        // The attack event controller is set up from the selected create info, so the container
        // and index have to be assigned before this call.
        AICAnimalHerdAttackEventController.InitFirst(GetAIInfo().AIAnimalCarrionAttackEventInfo, timeStamp);
        AICNTUpdateController.SetNewUpate();
    }

    public override string GetName()
    {
        return ItemDataBase.TryGetItemNameCombined(ItemAnimal);
    }

    public SaveAIControllerAnimalGroup Save()
    {
        // A missing container is written as the text "null" rather than as a key, and creatures
        // are stored only by network identity ID.
        SaveAIControllerAnimalGroup save = new SaveAIControllerAnimalGroup()
        {
            AIAnimalAttackCreateInfoContainer = AIAnimalCarrionCreateInfoContainer == null ? "null" : AIAnimalCarrionCreateInfoContainer.KeyThis,
            AIInfoIndex = AIInfoIndex,
            NTIdentityIdsCreatures = new int[Creatures.Count],
            ItemIDAnimal = ItemAnimal.PSIItem.ID,
            Type = Type,
            State = State,
            AIPlayerThisID = AIPlayerThis.OwnerID,
            AIPlayerTargetID = AIPlayerTarget.OwnerID,
            IsMainEventFailed = IsMainEventFailed,

            AICCreatureStateController = AICCreatureStateController.Save(),
            AICAnimalHerdAttackEventController = AICAnimalHerdAttackEventController.Save(),
            AICAttackTargetsController = AICAttackTargetsController.Save(),
        };

        for (int i = 0; i < Creatures.Count; i++)
        {
            save.NTIdentityIdsCreatures[i] = Creatures[i].NTIdentity.ID;
        }

        // Inherited Save overload that fills the base fields into the same save object.
        Save(save);

        return save;
    }

    public void Load(SaveAIControllerAnimalGroup save)
    {
        base.Load(save);

        ItemAnimal = ItemDataBase.GetItemByID<ItemCreature>(save.ItemIDAnimal);
        Type = save.Type;
        State = save.State;
        // Saved owner IDs go through the load mapping before lookup, so players are resolved by
        // their IDs in the loaded session.
        AIPlayerThis = AIPlayerManager.GetAIPlayer(NTSettings.GetLoadMappedOwnerID(save.AIPlayerThisID));
        AIPlayerTarget  = AIPlayerManager.GetAIPlayer(NTSettings.GetLoadMappedOwnerID( save.AIPlayerTargetID));
        AIAnimalCarrionCreateInfoContainer = AINpcCreateManager.GetAIAnimalGroupCreateInfoContainerByKey(save.AIAnimalAttackCreateInfoContainer);
        AIInfoIndex = save.AIInfoIndex;
        IsMainEventFailed = save.IsMainEventFailed;

        // Creatures whose identity no longer resolves are skipped, so the loaded group can be
        // smaller than the saved one. Each creature found is pointed back at this controller and
        // has its UI refreshed.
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

        // Helper controllers are restored last, after the members list has been rebuilt.
        AICCreatureStateController.Load(save.AICCreatureStateController);
        AICAnimalHerdAttackEventController.Load(save.AICAnimalHerdAttackEventController);
        AICAttackTargetsController.Load(save.AICAttackTargetsController);
    }

    #region Update
    public void UpdateServer()
    {
        AICAnimalHerdAttackEventController.UpdateAIC();
        CheckAttackQuitConditions();
    }

    /// <summary>
    /// Runs the same two steps as UpdateServer.
    /// </summary>
    public void UpdateClient()
    {
        AICAnimalHerdAttackEventController.UpdateAIC();
        CheckAttackQuitConditions();
    }

    /// <summary>
    /// Fails the main event only when the group has no members. CaluclateEventUpdateInfo uses a
    /// stricter rule that also fails when all members are dead.
    /// </summary>
    public void CaluclateEventMainUpdateInfo()
    {
        IsMainEventFailed = false;

        if (Creatures.Count == 0)
        {
            IsMainEventFailed = true;
        }
    }

    /// <summary>
    /// Runs only while the herd attack event is attacking. IsInActiveAttack is set to true when any
    /// creature that is not immobilized either has a combat target or sees a living target. While
    /// that holds, the quit-condition timers are reset, so they only run down during stretches when
    /// no creature is engaged.
    /// </summary>
    private void CheckAttackQuitConditions()
    {
        if (!AICAnimalHerdAttackEventController.IsAttacking)
        {
            return;
        }

        bool thereIsAtLeastOneCreatureThatCanMoveAndFightWithTarget = false;
        List<Creature> notImmobilizedCreatureList = GetNotImmobilizedCreatures();
        foreach (Creature creature in notImmobilizedCreatureList)
        {
            if (AIF.IsCreatureCombatControllerTarget(creature) || AIF.IsCreatureCombatControllerAliveVisible(creature))
            {
                thereIsAtLeastOneCreatureThatCanMoveAndFightWithTarget = true;
                break;
            }
        }

        AICAnimalHerdAttackEventController.IsInActiveAttack = thereIsAtLeastOneCreatureThatCanMoveAndFightWithTarget;

        if (AICAnimalHerdAttackEventController.IsInActiveAttack)
        {
            AICAnimalHerdAttackEventController.ResetQuitConditionTimers();
        } 
    }

    /// <summary>
    /// Both flags are cleared first, so they read false whenever no attack is under way.
    /// </summary>
    public void CaluclateEventUpdateAttackInfo()
    {
        AICAnimalHerdAttackEventController.IsEventFailed = false;
        AICAnimalHerdAttackEventController.IsEventSuccess = false;
        if (!AICAnimalHerdAttackEventController.IsAttacking)
        {
            return;
        }

        // creaturesAllKO stays true only when the loop never runs, which means the list is empty.
        // creaturesAllMobile stays true only when every creature is immobilized. For example, with
        // three creatures of which one can still move, the event is not failed.
        bool creaturesAllKO = true;
        bool creaturesAllMobile = true;
        foreach (Creature creature in Creatures)
        {
            creaturesAllKO = false;

            CreatureStatusController creatureStatusController = Creature.TryGetStatusControllerOfCreature(creature);
            if (!creatureStatusController.IsImmobilized())
            {
                creaturesAllMobile = false;
            }
        }
        AICAnimalHerdAttackEventController.IsEventFailed = creaturesAllKO || creaturesAllMobile;
        // Success is possible only in ATTACK state, once the direct-quit timer has finished.
        if (State == STATE.ATTACK)
        {
            AICAnimalHerdAttackEventController.IsEventSuccess = AICAnimalHerdAttackEventController.NTTimerCheckQuitEventDirect.IsFinished();
        }
    }

    /// <summary>
    /// Sets the main event to failed when no member is alive. An empty group also counts as failed,
    /// because the flag starts out true.
    /// </summary>
    public void CaluclateEventUpdateInfo()
    {
        bool allCreaturesAreDead = true;

        foreach (Creature creature in Creatures)
        {
            if (!creature.LinkedCreatureStatusController.IsDead())
            {
                allCreaturesAreDead = false;
            }
        }

        IsMainEventFailed = allCreaturesAreDead;
    }


    /// <summary>
    /// The object must be a Creature, or the cast throws. New members always start in the DEFAULT
    /// job state, whatever the group state is.
    /// </summary>
    public override void AddMember(object referencedobject)
    {
        Creature creature = (Creature)referencedobject;
        Creatures.Add(creature);
        AICCreatureStateController.AddEntry(creature, JOB_STATE.DEFAULT);
    }

    /// <summary>
    /// Uses the same block as both the target block and the check block for this creature.
    /// </summary>
    public void LinkMember(object referencedobject, TerrainBlock t)
    {
        AICCreatureStateController.SetTerrainBlockTarget((Creature)referencedobject, t);
        AICCreatureStateController.SetTerrainBlockCheck((Creature)referencedobject, t);
    }

    public void AddAnimalAfter(Animal animal, float normalizedTime)
    {
        animal.UpdateUI();
        // Places the creature's emerge-from-underground animation straight at normalizedTime, so a
        // creature added late joins partway through.
        animal.AnimalAnimationContoller.SetInstantFromUnderGroundWithOffset(animal.AnimalAnimationContoller.GetFromUnderGroundIndex(), normalizedTime);
    }

    public bool IsInNotValidUpdateState()
    {
       // True in ATTACK or LEAVEMAP, meaning only DEFAULT counts as a valid update state.
       return State == STATE.ATTACK || State == STATE.LEAVEMAP;
    }

    /// <summary>
    /// A single list reused by GetNotImmobilizedCreatures, so the next call clears what an earlier
    /// caller got back.
    /// </summary>
    private List<Creature> creaturesCheck = new List<Creature>();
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

    #endregion

    #region Events
    public void TryAddDamageDealerInfo(Creature creature, object damageDealer, float damage)
    {
    }


    /// <summary>
    /// Switches the whole herd to attack. The acting player is fetched by fixed ID 101, and the
    /// attack event is restarted under the triggering event's ID. Every creature is reassigned to
    /// that player and gets combat mode and targets refreshed. On the server, each creature that is
    /// not already fighting is also given a job.
    /// </summary>
    public void SetModeAttackAllOn(AIEvent aievent, StatusController statusControllerTarget)
    {
        AIPlayerThis = AIPlayerManager.GetAIPlayer(101);
        State = STATE.ATTACK;
        AICCreatureStateController.ChangeAllStates(JOB_STATE.ATTACK);

        AICAnimalHerdAttackEventController.SetActive(false);
        AICAnimalHerdAttackEventController.StartEvent(aievent.EventID, int.MaxValue);

        // Loops over a copy so that changes to Creatures during reassignment cannot break the
        // enumeration.
        List<Creature> creatures = new List<Creature>(Creatures);
        foreach (Creature creature in creatures)
        {
            NpcManager.ReAssignAnimalOwner(creature, AIPlayerThis.OwnerID);
            CreatureCombatController cc = Creature.TryGetCombatControllerOfCreature(creature);
            cc.SetCombatState(true);
            cc.CombatViewController.UpdateViewControllerTargets();
            creature.UpdateUI();

            if (!NTSettings.IsServer())
            {
                continue;
            }

            if (creature.LinkedCreatureCombatController.IsInAnyCombat())
            {
                continue;
            }

            // A random visible target is chosen, falling back to the target passed in when none is
            // picked. If no valid melee job can be built for that target, the creature goes
            // through the normal job search instead.
            StatusController statusControllerToAttack = TRandom.GetRandomValueOfList(cc.CombatViewController.StatusControllerTargets);
            if(statusControllerToAttack == null)
            {
                statusControllerToAttack = statusControllerTarget;
            }
            JobSelectInfo jobSelectInfo = CreatureJobCombatMelee.CreateJobSelectInfoAI(creature, statusControllerToAttack);
            if (!jobSelectInfo.IsInvalid())
            {
                MainManager.NetworkMainManager.NetworkNpcJobManager.SendCreatureJobCombatMeleeInit((NTS_CreatureJobCombatMeleeInit)jobSelectInfo.NTS, false);
                continue;
            }

            SeachNewJobForServer(creature);
        }
    }

    /// <summary>
    /// Does nothing once the herd is leaving the map, so turning attack off cannot cancel a
    /// departure.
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

        List<Creature> creatures = new List<Creature>(Creatures);
        foreach (Creature creature in creatures)
        {
            NpcManager.ReAssignAnimalOwner(creature, AIPlayerThis.OwnerID);
            CreatureCombatController cc = Creature.TryGetCombatControllerOfCreature(creature);
            cc.SetCombatState(false);
            creature.UpdateUI();

            if (!NTSettings.IsServer())
            {
                continue;
            }

            SeachNewJobForServer(creature);
        }
    }

    /// <summary>
    /// Ownership is set to -1 here, the same as when attack mode is turned off. On the server,
    /// every stored terrain block for the creature is replaced by a leave-map block when one is
    /// found. IsAfterEventOver is then set, and the job search reads it through
    /// AICF_TryAfterOverEventWatch.
    /// </summary>
    public void SetModeLeaveMap()
    {
        State = STATE.LEAVEMAP; 
        AICCreatureStateController.ChangeAllStates(JOB_STATE.LEAVEMAP);

        List<Creature> creatures = new List<Creature>(Creatures);
        foreach (Creature creature in creatures)
        {
            NpcManager.ReAssignAnimalOwner(creature, -1);
            creature.UpdateUI();

            if (!NTSettings.IsServer())
            {
                continue;
            }

            TerrainBlock terrainBlock = AIMF.GetTerrainBlockLeaveMapCreature(creature);
            if (terrainBlock != null)
            {
                AICCreatureStateController.SetTerrainBlocksAll(creature, terrainBlock);
            }
            creature.AICVars.IsAfterEventOver = true;
        }
    }
    #endregion

    #region Regular Behaviour

    public void SearchNewJobForServerOutside()
    {
        List<Creature> creatures = new List<Creature>(Creatures);
        foreach (Creature creature in creatures)
        {
            SeachNewJobForServer(creature);
        }
    }

    /// <summary>
    /// A creature held in an item container takes that container's block as its current block;
    /// otherwise the move controller's block is used. In DEFAULT the creature gets a go-to-block
    /// job on that block with the do-nothing wait. In ATTACK its combat is re-enabled and a job is
    /// searched for. In LEAVEMAP nothing is done beyond the base handling.
    /// </summary>
    public override void OnSetAliveCreature(Creature creature, long timeStamp)
    {
        base.OnSetAliveCreature(creature, timeStamp);
        
        CreatureCombatController ccc = Creature.TryGetCombatControllerOfCreature(creature);
        MoveController mc = Creature.TryGetMoveControllerOfCreature(creature);
        TerrainBlock terrainBlockCurrent = mc.MoveControllerAsItemInfo.LinkedItemContainer == null ? mc.GetCurrentTerrainBlock() : mc.MoveControllerAsItemInfo.LinkedItemContainer.TerrainBlock;
        if (State == STATE.DEFAULT)
        {
            CreatureJobGoToTerrainBlock.InstantInit(creature, terrainBlockCurrent, timeStamp, CreatureJobGoToTerrainBlock.WAITTIME_DONOTHING);
        }
        else if (State == STATE.ATTACK)
        {
            ccc.SetCombatState(true);
            ccc.CombatViewController.UpdateViewControllerTargets();
            SeachNewJobForServer(creature);
        }
    }

    /// <summary>
    /// Runs on the server only. Each attempt returns as soon as a job has been created, so the
    /// order matters. Validity and after-event checks come first, then an attempt specific to the
    /// group state and job state. After that comes a normal job around the check block, and last a
    /// default job with a zero rotation range, which is the only call whose result is not checked.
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

        if (AICF.AICF_TryAfterOverEventWatch(creature, GetJobDistance(creature)))
        {
            return;
        }

        JOB_STATE jobState = AICCreatureStateController.GetState<JOB_STATE>(creature);
 
        if (State == STATE.DEFAULT)
        {
            if (jobState == JOB_STATE.DEFAULT)
            {
                // A want update on the current block takes priority over a normal roaming job.
                if (AIAT.AIC_GENERAL_TryUpdateWant(creature, Creature.TryGetMoveControllerOfCreature(creature).GetCurrentTerrainBlock(), false))
                {
                    return;
                }

                if (AICF.AICF_CreateDefaultJobAroundBlockNormal(creature, AICCreatureStateController.GetTerrainBlockCheck(creature), GetJobDistance(creature), GetJobWaitTime(creature), GetRandomEndRotation(creature)))
                {
                    return;
                }
            }
        }
        else if (State == STATE.ATTACK)
        {
            if(jobState == JOB_STATE.ATTACK)
            {
                if (AICF.AICF_CreateDefaultJobAroundBlockWatch(creature, AICCreatureStateController.GetTerrainBlockCheck(creature), GetJobDistance(creature), GetJobWaitTime(creature), GetRandomEndRotation(creature)))
                {
                    return;
                }
            }
        }
        else if (State == STATE.LEAVEMAP)
        {
            // The leave block may be reset here, so it is read again for the leave job just below.
            AICF.AICF_TryResetTerrainBlockLeaveDefault(creature, AICCreatureStateController, AICCreatureStateController.GetTerrainBlockLeave(creature));

            if (jobState == JOB_STATE.LEAVEMAP)
            {
                bool hasUpdated = AICF.AICF_TryCreateLeaveJobDefault(creature, AICCreatureStateController.GetTerrainBlockLeave(creature));
                if (hasUpdated)
                {
                    return;
                }

                // If no leave job can be made, the creature roams around its target block instead
                // of the check block.
                hasUpdated = AICF.AICF_CreateDefaultJobAroundBlockNormal(creature, AICCreatureStateController.GetTerrainBlockTarget(creature), GetJobDistance(creature), GetJobWaitTime(creature), GetRandomEndRotation(creature));
                if (hasUpdated)
                {
                    return;
                }
            }
        }

        if (AICF.AICF_CreateDefaultJobAroundBlockNormal(creature, AICCreatureStateController.GetTerrainBlockCheck(creature), GetJobDistance(creature), GetJobWaitTime(creature), GetRandomEndRotation(creature)))
        {
            return;
        }

        AICF.AICF_CreateDefaultJobNormal(creature, GetJobDistance(creature), GetJobWaitTime(creature), new Vector2());
    }

    /// <summary>
    /// A random wait drawn by TRandom.Range from the range chosen for the creature's current job
    /// state.
    /// </summary>
    public float GetJobWaitTime(Creature creature) {
        return TRandom.Range(GetJobWaitTimeRange(creature));
    }

    /// <summary>
    /// An attacking creature that IsStatic uses the jump-attack range, and any other attacker uses
    /// the attack range. LEAVEMAP uses the leave range, and DEFAULT uses the normal range.
    /// GetJobDistance picks its values by the same rules.
    /// </summary>
    public Vector2 GetJobWaitTimeRange(Creature creature)
    {
        JOB_STATE jobState = AICCreatureStateController.GetState<JOB_STATE>(creature);
        if (jobState == JOB_STATE.ATTACK && creature.IsStatic())
        {
            return GetAIInfo().JobWaitTimeJobJumpAttack;
        }
        else if (jobState == JOB_STATE.ATTACK)
        {
            return GetAIInfo().JobWaitTimeAttack;
        }
        else if (jobState == JOB_STATE.LEAVEMAP)
        {
            return GetAIInfo().JobWaitTimeLeaveMap;
        }
        else
        {
            return GetAIInfo().JobWaitTimeNormal;
        }
    }

    public int GetJobDistance(Creature creature)
    {
        JOB_STATE jobState = AICCreatureStateController.GetState<JOB_STATE>(creature);
        if (jobState == JOB_STATE.ATTACK && creature.IsStatic())
        {
            return GetAIInfo().JobDistanceJumpAttack;
        }
        else if (jobState == JOB_STATE.ATTACK)
        {
            return GetAIInfo().JobDistanceAttack;
        }
        else if (jobState == JOB_STATE.LEAVEMAP)
        {
            return GetAIInfo().JobDistanceLeaveMap;
        }
        else
        {
            return GetAIInfo().JobDistanceNormal;
        }
    }

    /// <summary>
    /// Removing a creature that is not in the list leaves the list unchanged. Removing the last
    /// member makes IsDestoyed true.
    /// </summary>
    public override void RemoveSomething(object removeObject, long timeStamp)
    {
        Creature animal = (Creature)removeObject;
        Creatures.Remove(animal);
    }

    public override bool IsDestoyed()
    {
        return Creatures.Count == 0;
    }

    public Vector2 GetRandomEndRotation(Creature creature)
    {
        // Returns the same fixed range (10, 3) for every creature.
        return new Vector2(10f, 3f);
    }
    #endregion
    /// <summary>
    /// Fills and returns a list held outside this class, clearing it first, so callers receive
    /// shared storage that each call overwrites.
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

}
