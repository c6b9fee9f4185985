/*
 * Runs a group of AI creatures that build a nest, defend it, send attacks against AI players and
 * finally leave the map. Creatures are kept in Creatures, and each one's JOB_STATE is held in
 * AICCreatureStateController. State moves from BUILD_NEST to NEST when a nest build component is
 * added, then to FINAL on the final attack event, then to LEAVEMAP. On the server, UpdateServer
 * ticks the event controllers and, while State is NEST, tries to spawn a defend event before an
 * attack event. The event start and stop callbacks switch job states and call SeachNewJobForServer
 * to pick each creature's next job. Save and Load turn references into identity IDs and back.
 */
using System.Collections.Generic;
using UnityEngine;

public class AIControllerAnimalNest : AIControllerBase
{
    /// <summary>
    /// Creature item this group stands for. Save stores it by its PSIItem ID, and GetName uses it
    /// to build the display name.
    /// </summary>
    public ItemCreature ItemAnimal;
    public AIPlayer AIPlayerThis;

    /// <summary>
    /// Player the nest is hostile to by default. It is private, so it is read through
    /// GetAIPlayerDefaultTarget. GetAIPlayerToAttack weights the random target choice toward it,
    /// and it becomes the attack target again when an attack event stops.
    /// </summary>
    AIPlayer AIPlayerDefaultTarget;

    public Creature CreatureAlpha;

    /// <summary>
    /// Fallback block for guard watch jobs when no nest build component yields a valid block near
    /// the creature.
    /// </summary>
    public TerrainBlock TerrainBlockTarget;
    /// <summary>
    /// One attack destination shared by every creature of this controller.
    /// DF_SearchTerrainBlockTargetAttack overwrites it, so one creature's search changes where
    /// every attacking creature is sent next.
    /// </summary>
    public TerrainBlock TerrainBlockTargetAttack;

    /// <summary>
    /// Starts at BUILD_NEST, the enum's first value, because Init does not set it. Later values are
    /// assigned only by OnAddBuildComponentAction, StartFromEventAttackFinal and
    /// StopFromEventAttackFinal.
    /// </summary>
    public STATE State;
    public MODE Mode;

    /// <summary>
    /// The container and AIInfoIndex together select the configuration returned by GetAIInfo. Both
    /// must be set before any method that calls GetAIInfo.
    /// </summary>
    public AIAnimalNestCreateInfoContainer AIAnimalNestCreateInfoContainer;
    public int AIInfoIndex;

    /// <summary>
    /// These flags are reset and recomputed by the Caluclate…UpdateInfo methods, not kept as
    /// lasting state. Save stores them as they are.
    /// </summary>
    public bool IsMainEventFailed;
    public bool IsFinalEventFailed;
    public bool IsFinalEventSuccess;

    /// <summary>
    /// Equipment value of this group. TrySpawnNestAttack divides the target's equipment value by it
    /// to scale the size of an attack.
    /// </summary>
    public int EquipmentPoints;
    public int CurrentSeed;

    /// <summary>
    /// Members of this group. AddMember and Load add to it, and RemoveSomething takes creatures out
    /// of it.
    /// </summary>
    public List<Creature> Creatures = new List<Creature>();
    /// <summary>
    /// Holds the per-creature JOB_STATE and the terrain block targets. Every job and event decision
    /// in this class reads from it.
    /// </summary>
    public AICCreatureStateController AICCreatureStateController = new AICCreatureStateController();

    public AICItemsController AICItemsController = new AICItemsController();
    public AICAnimalNestAttackEventController AICAnimalNestAttackEventController = new AICAnimalNestAttackEventController();
    public AICAnimalNestDefendEventController AICAnimalNestDefendEventController = new AICAnimalNestDefendEventController();

    /// <summary>
    /// Reusable result buffer for the GetNotImmobilized… and Get…Creatures methods. Each call
    /// clears it first, so a returned list is only valid until the next of those calls.
    /// </summary>
    readonly List<Creature> creaturesCheck = new List<Creature>();
    public AIPlayer GetAIPlayerDefaultTarget()
    {
        return AIPlayerDefaultTarget;
    }
    public AIAnimalNestCreateInfo GetAIInfo()
    {
        // Indexes AINpcGroupCreateInfos with AIInfoIndex, so the index must lie within that
        // collection.
        return this.AIAnimalNestCreateInfoContainer.AINpcGroupCreateInfos[AIInfoIndex];
    }
    /// <summary>
    /// Only stores references and numbers. It adds no creatures and leaves State unchanged; members
    /// arrive through AddMember, and nest setup happens in OnAddBuildComponentAction.
    /// </summary>
    public void Init(AIPlayer aiPlayerThis, AIPlayer aiPlayerTarget, AIAnimalNestCreateInfoContainer aiInfoContainer, int aiInfoIndex,
         ItemCreature itemAnimal, TerrainBlock terrainBlockTarget, int equipmentPoints, int currentSeed
        )
    {
        this.AIPlayerThis = aiPlayerThis;
        this.AIPlayerDefaultTarget = aiPlayerTarget;

        this.ItemAnimal = itemAnimal;
        this.TerrainBlockTarget = terrainBlockTarget;

        this.AIAnimalNestCreateInfoContainer = aiInfoContainer;

        this.EquipmentPoints = equipmentPoints;
        this.CurrentSeed = currentSeed;

        this.AIInfoIndex = aiInfoIndex;
    }

    public override int GetLevel()
    {
        return GetAIInfo().Level;
    }
    //SAVE LOAD
    public SaveAIControllerAnimalNest Save()
    {
        // Stores each object reference as an ID: creatures and terrain blocks as NTIdentity IDs,
        // players as owner IDs, the item as its item ID and the configuration container as its
        // key. The sub-controllers write their own save blocks.
        SaveAIControllerAnimalNest save = new SaveAIControllerAnimalNest
        {
            State = this.State,
            Mode = this.Mode,

            NTIdentityIDAlpha = NTIdentityManager.GetIDOfObject(this.CreatureAlpha),
            AIPlayerThisID = AIPlayerThis.OwnerID,
            AIPlayerTargetID = AIPlayerDefaultTarget.OwnerID,

            NTIdentityIdsCreatures = new int[Creatures.Count],

            ItemIDAnimal = ItemAnimal.PSIItem.ID,
            TerrainBlockTarget = NTIdentityManager.GetTerrainBlockNTID(TerrainBlockTarget),
            TerrainBlockTargetAttack = NTIdentityManager.GetTerrainBlockNTID(TerrainBlockTargetAttack),
            EquipmentPoints = this.EquipmentPoints,
            CurrentSeed= this.CurrentSeed,

            IsMainEventFailed = this.IsMainEventFailed,
            IsFinalEventFailed = this.IsFinalEventFailed,
            IsFinalEventSuccess = this.IsFinalEventSuccess,

            AIAnimalNestCreateInfoContainer = AIAnimalNestCreateInfoContainer.KeyThis,
            AIInfoIndex = AIInfoIndex,

            AICCreatureStateController = AICCreatureStateController.Save(),
            AICItemsController = AICItemsController.Save(),
            AICAnimalNestAttackEventController = AICAnimalNestAttackEventController.Save(),
            AICAnimalNestDefendEventController = AICAnimalNestDefendEventController.Save(),
        };
        // Fills the ID array allocated above in the same order as Creatures.
        for (int i = 0; i < Creatures.Count; i++)
        {
            save.NTIdentityIdsCreatures[i] = Creatures[i].NTIdentity.ID;
        }
        // Passes the object to the Save overload, which takes part in filling it in, before it is
        // returned.
        Save(save);
        return save;
    }
    public void Load(SaveAIControllerAnimalNest save)
    {
        // Base state is restored first, before the members of this class are resolved.
        base.Load(save);

        this.State = save.State;
        this.Mode = save.Mode;

        // Turns the saved IDs back into live objects through NTIdentityManager, so those objects
        // must already exist when Load runs.
        this.CreatureAlpha = NTIdentityManager.GetObjectAs<Creature>(save.NTIdentityIDAlpha);
        this.ItemAnimal = ItemDataBase.GetItemByID<ItemCreature>(save.ItemIDAnimal);
        this.TerrainBlockTarget = NTIdentityManager.GetObjectAs<TerrainBlock>(save.TerrainBlockTarget);
        this.TerrainBlockTargetAttack = NTIdentityManager.GetObjectAs<TerrainBlock>(save.TerrainBlockTargetAttack);
        this.EquipmentPoints = save.EquipmentPoints;
        this.CurrentSeed = save.CurrentSeed;
        // Saved owner IDs are remapped through NTSettings.GetLoadMappedOwnerID before the player
        // lookup, because owner IDs at load time can differ from those that were saved.
        AIPlayerThis = AIPlayerManager.GetAIPlayer(NTSettings.GetLoadMappedOwnerID(save.AIPlayerThisID));
        this.AIPlayerDefaultTarget = AIPlayerManager.GetAIPlayer(NTSettings.GetLoadMappedOwnerID(save.AIPlayerTargetID));

        // The container and the index are restored here because GetAIInfo below, in the defend
        // controller load and the nest loop, depends on both.
        this.AIAnimalNestCreateInfoContainer = AINpcCreateManager.GetAIAnimalNestCreateInfoContainerByKey(save.AIAnimalNestCreateInfoContainer);
        this.AIInfoIndex = save.AIInfoIndex;

        // Per-creature job state is restored before the creatures are re-added, so UpdateUI below
        // can read each creature's state.
        AICCreatureStateController.Load(save.AICCreatureStateController);
        for (int i = 0; i < save.NTIdentityIdsCreatures.Length; i++)
        {
            Creature c =NTIdentityManager.GetObjectAs<Creature>(save.NTIdentityIdsCreatures[i]);
            // Creatures whose ID no longer resolves are skipped, so Creatures can end up shorter
            // than the saved array.
            if (c == null) continue;
            Creatures.Add(c);
            c.AIController = this;
            c.UpdateUI();
        }

        this.IsMainEventFailed = save.IsMainEventFailed;
        this.IsFinalEventFailed = save.IsFinalEventFailed;
        this.IsFinalEventSuccess = save.IsFinalEventSuccess;

        // The items controller is loaded before the nest loop, because the loop reads its build
        // component list.
        AICItemsController.Load(save.AICItemsController,this);
        AICAnimalNestAttackEventController.Load(save.AICAnimalNestAttackEventController);
        AICAnimalNestDefendEventController.Load(save.AICAnimalNestDefendEventController, this.GetAIInfo().AIAnimalNestDefenseEventInfo);

        // Every nest build component is set up again from this controller's configuration after
        // load.
        List<BuildComponent> buildComponents = AICItemsController.GetBuildComponentsSL();
        foreach (BuildComponent buildComponent in buildComponents)
        {
            if(buildComponent is BuildComponentNest)
                ((BuildComponentNest)buildComponent).LoadFromAINestCreateInfo(this, this.GetAIInfo());
        }
    }
    //NORMAL
    public List<Creature> GetNotImmobilizedCreaturesOfType(JOB_STATE jobstate)
    {
        // Returns creatures that are not immobilized and have the given job state. Example: with
        // creatures in GUARD, GUARD (immobilized) and ATTACK, asking for GUARD returns only the
        // first one.
        creaturesCheck.Clear();
        foreach (Creature c in Creatures)
        {
            CreatureStatusController creatureStatusController = Creature.TryGetStatusControllerOfCreature(c);
            if (creatureStatusController.IsImmobilized()) continue;
            if (AICCreatureStateController.GetState<JOB_STATE>(c) != jobstate) continue;

            creaturesCheck.Add(c);
        }
        return creaturesCheck;
    }
    /// <summary>
    /// Same as the filter above, without the job state check. StopFromMainEvent uses only its
    /// Count.
    /// </summary>
    public List<Creature> GetNotImmobilizedCreaturesAll()
    {
        creaturesCheck.Clear();
        foreach (Creature c in Creatures)
        {
            CreatureStatusController creatureStatusController = Creature.TryGetStatusControllerOfCreature(c);
            if (creatureStatusController.IsImmobilized()) continue;

            creaturesCheck.Add(c);
        }
        return creaturesCheck;
    }
    /// <summary>
    /// Selects by job state alone, so immobilized attackers are included.
    /// </summary>
    public List<Creature> GetAttackCreatures()
    {
        creaturesCheck.Clear();
        foreach (Creature c in Creatures)
        {
            JOB_STATE jobstate = AICCreatureStateController.GetState<JOB_STATE>(c);
            if (jobstate == JOB_STATE.ATTACK)
            {
                creaturesCheck.Add(c);
            }
        }
        return creaturesCheck;
    }
    public List<Creature> GetDefendCreatures()
    {
        creaturesCheck.Clear();
        foreach (Creature c in Creatures)
        {
            JOB_STATE jobstate = AICCreatureStateController.GetState<JOB_STATE>(c);
            if (jobstate == JOB_STATE.DEFEND)
            {
                creaturesCheck.Add(c);
            }
        }
        return creaturesCheck;
    }
    /// <summary>
    /// The client ticks both event controllers with no State check, unlike UpdateServer.
    /// </summary>
    public void UpdateClient()
    {
        AICAnimalNestAttackEventController.UpdateAIC();
        AICAnimalNestDefendEventController.UpdateAIC(this);
    }
    /// <summary>
    /// The attack controller is ticked in every State. Defend ticking and event spawning happen
    /// only in NEST.
    /// </summary>
    public void UpdateServer()
    {
        AICAnimalNestAttackEventController.UpdateAIC();
        if (!IsStateNest()) return;

        AICAnimalNestDefendEventController.UpdateAIC(this);
        // Defend is tried first. When a defend event spawns, the attack check is skipped for this
        // tick, and TrySpawnNestAttack itself refuses while a defend event is running.
        if (AICAnimalNestDefendEventController.IS_CHECK_FOR_ATTACK)
        {
            if (TrySpawnNestDefend())
                return;
        }
        if (AICAnimalNestAttackEventController.IS_CHECK_FOR_ATTACK)
        {
            if (TrySpawnNestAttack())
                return;
        }
    }
    public bool IsStateNest()
    {
        return State == STATE.NEST;
    }
    /// <summary>
    /// The main event counts as failed only while still in BUILD_NEST with no creatures left.
    /// </summary>
    public void CaluclateEventMainUpdateInfo()
    {
        IsMainEventFailed = false;
        if (State == STATE.BUILD_NEST)
        {
            if (Creatures.Count == 0)
            {
                IsMainEventFailed = true;
            }
        }
    }
    /// <summary>
    /// The final event result. Both flags are reset first, and outside FINAL they stay false.
    /// </summary>
    public void CaluclateEventFinalUpdateInfo()
    {
        IsFinalEventFailed = false;
        IsFinalEventSuccess = false;

        if (State != STATE.FINAL) return;

        // a stays true only if no creature is in ATTACK, and b stays true only if every ATTACK
        // creature is immobilized. Example: two attackers, both immobilized, give a=false and
        // b=true, so the event fails.
        bool a = true;
        bool b = true;
        foreach (Creature c in Creatures)
        {
            JOB_STATE jobstate = AICCreatureStateController.GetState<JOB_STATE>(c);
            if (jobstate == JOB_STATE.ATTACK)
            {
                a = false;
                CreatureStatusController creatureStatusController = Creature.TryGetStatusControllerOfCreature(c);
                if (!creatureStatusController.IsImmobilized())
                {
                    b = false;
                }
            }
        }
        // Success is set only on a quit check where the current attack target no longer passes
        // AIAT.AIC_AnimalNest_CheckAttackValid. Failure is computed separately, so both flags can
        // be true together.
        if (AICAnimalNestAttackEventController.IS_CHECK_QUIT_EVENT)
        {
            if (!AIAT.AIC_AnimalNest_CheckAttackValid(this.AICAnimalNestAttackEventController.AIPlayerTarget.OwnerID))
            {
                IsFinalEventSuccess = true;
            }
        }
        IsFinalEventFailed = a || b;
    }
    /// <summary>
    /// Same rule as the final event, but the result goes into the attack controller's flags and the
    /// check runs only while that controller is attacking.
    /// </summary>
    public void CaluclateEventAttackUpdateInfo()
    {
        AICAnimalNestAttackEventController.IsEventFailed = false;
        AICAnimalNestAttackEventController.IsEventSuccess = false;

        if (!AICAnimalNestAttackEventController.IsAttacking) return;

        bool a = true;
        bool b = true;
        foreach (Creature c in Creatures)
        {
            JOB_STATE jobstate = AICCreatureStateController.GetState<JOB_STATE>(c);
            if (jobstate == JOB_STATE.ATTACK)
            {
                a = false;
                CreatureStatusController creatureStatusController = Creature.TryGetStatusControllerOfCreature(c);
                if (!creatureStatusController.IsImmobilized())
                {
                    b = false;
                }
            }
        }
        if (AICAnimalNestAttackEventController.IS_CHECK_QUIT_EVENT)
        {
            if (!AIAT.AIC_AnimalNest_CheckAttackValid(this.AICAnimalNestAttackEventController.AIPlayerTarget.OwnerID))
            {
                AICAnimalNestAttackEventController.IsEventSuccess = true;
            }
        }
        AICAnimalNestAttackEventController.IsEventFailed = a || b;
    }
    /// <summary>
    /// Failure when no creature is in DEFEND or all defenders are immobilized. Unlike attack, there
    /// is no success flag to compute.
    /// </summary>
    public void CaluclateEventDefendUpdateInfo()
    {
        AICAnimalNestDefendEventController.IsEventFailed = false;

        if (!AICAnimalNestDefendEventController.IsAttacking) return;

        bool a = true;
        bool b = true;
        foreach (Creature c in Creatures)
        {
            JOB_STATE jobstate = AICCreatureStateController.GetState<JOB_STATE>(c);
            if (jobstate == JOB_STATE.DEFEND)
            {
                a = false;
                CreatureStatusController creatureStatusController = Creature.TryGetStatusControllerOfCreature(c);
                if (!creatureStatusController.IsImmobilized())
                {
                    b = false;
                }
            }
        }
        AICAnimalNestDefendEventController.IsEventFailed = a || b;
    }
    //NEST
    public bool IsRageAttackTriggered()
    {
        // True once the nest phase has lost all of its build components.
        return State == STATE.NEST && AICItemsController.GetBuildComponentsSL().Count == 0;
    }
    /// <summary>
    /// Expects a Creature; any other object makes the cast throw. New members start in GUARD.
    /// </summary>
    public override void AddMember(object referencedobject)
    {
        Creature c = (Creature)referencedobject;
        Creatures.Add(c);
        AICCreatureStateController.AddEntry(c, JOB_STATE.GUARD);
    }
    /// <summary>
    /// Ignores non-nest components. On a successful removal it logs the removal, lets
    /// AIAnimalManager check whether this controller should be destroyed, and spawns the reward on
    /// the server only.
    /// </summary>
    public override void OnRemoveBuildComponentAction(BuildComponent buildComponent, long timeStamp)
    {
        if (!(buildComponent is BuildComponentNest)) return;

        BuildComponentNest buildComponentNest = buildComponent as BuildComponentNest;

        bool RemovalSuccess = this.AICItemsController.RemoveBuildComponent(buildComponentNest, this);
        if (RemovalSuccess)
        {
            Log.Writeln(Log.ATTSTS, "BuildComponent removed from nest: " + buildComponent.ItemBuildComponent.PSIItem.Title);
            AIAnimalManager.CheckDestroyAIController(this, timeStamp, AINpcManager.DESPAWN_TYPE.NULL, TF.GetTerrainBlockGlobalTopMiddlePosition(buildComponent.TerrainBlock));
            if (NTSettings.IsServer())
            {
                AINpcCreateManager.CalculateAndSpawnAIAnimalNestReward(this.GetAIInfo().AIAnimalNestRewardInfo, buildComponent);
            }
            return;
        }
    }
    /// <summary>
    /// Runs the nest setup only if the items controller accepts the component.
    /// </summary>
    public override void OnAddBuildComponentAction(BuildComponentPre buildComponentPre, BuildComponent buildComponent, long timeStamp)
    {
        if (!(buildComponent is BuildComponentNest)) return;

        BuildComponentNest buildComponentNest = buildComponent as BuildComponentNest;

        bool AdditionSuccess = this.AICItemsController.AddBuildComponent(buildComponentPre, buildComponentNest, this);
        if (AdditionSuccess)
        {
            buildComponentNest.InitFromAINestCreateInfo(this, GetAIInfo(),
                EquipmentPoints, CurrentSeed, timeStamp);

            buildComponentNest.UpdateOnAllIndicesAdd(Creatures, timeStamp);

            // Adding the first nest switches the group to NEST, and from then on UpdateServer can
            // spawn events.
            State = STATE.NEST;
            // The attack controller is sized from the nest's maximum member count. Both event
            // controllers are activated so they start checking for events.
            this.AICAnimalNestAttackEventController.InitFirst(this.AIPlayerDefaultTarget, this.GetAIInfo().AIAnimalNestAttackEventInfo,
                buildComponentNest.GetMaxMembersCount(), timeStamp);
            this.AICAnimalNestAttackEventController.SetActive(true);

            this.AICAnimalNestDefendEventController.Init(this.GetAIInfo().AIAnimalNestDefenseEventInfo, buildComponent.BuildComponentStatusController.GetAimMiddlePosition());
            this.AICAnimalNestDefendEventController.SetActive(true);
            Log.Writeln(Log.ATTSTS, "BuildComponent assigned to nest: " + buildComponent.ItemBuildComponent.PSIItem.Title);
            return;
        }
    }
    /// <summary>
    /// Hooks a freshly spawned animal into its nest: combat on, nest indices updated against the
    /// current Creatures, hatch animation set to instant, and the attack controller's hatch reset.
    /// </summary>
    public void AddAnimalAfter(Animal animal, NTS_AISpawnAnimalForNest nts)
    {
        animal.CreatureCombatController.SetCombatState(true);
        BuildComponentNest buildComponentNest = NTIdentityManager.GetObjectAs<BuildComponentNest>(nts.NTIdentiyIDBuildComponentNest);
        buildComponentNest.UpdateOnCreatureAdd(animal, Creatures, nts.TimeStamp);

        animal.UpdateUI();
        animal.AnimalAnimationContoller.SetInstantHatch(animal.AnimalAnimationContoller.GetHatchIndex());
        buildComponentNest.Hatch();
        AICAnimalNestAttackEventController.ResetHatch();
    }
    public void StartFromMainEvent(AIEvent linkedAIEvent)
    {
        // Only refreshes each member's UI; no state changes.
        foreach (Creature creature in Creatures)
        {
            creature.UpdateUI();
        }
    }
    public void StopFromMainEvent(AIEvent linkedAIEvent, long timeStamp)
    {
        // Acts only when every creature is immobilized, including when there are none. Every
        // member is then switched to LEAVEMAP and given a new job.
        int notImmobilized = GetNotImmobilizedCreaturesAll().Count;
        if (notImmobilized == 0)
        {
            // Iterates a copy, so the loop stays valid if a call inside changes Creatures.
            List<Creature> temp = new List<Creature>(Creatures);
            foreach (Creature creature in temp)
            {
                AICCreatureStateController.ChangeState(creature, JOB_STATE.LEAVEMAP);
                SeachNewJobForServer(creature);
                creature.UpdateUI();
            }
        }
    }
    /// <summary>
    /// Creatures whose NTIdentity ID is in ids switch to ATTACK. A creature that does not already
    /// have a combat target gets a new job at once, and every member's UI is refreshed, matched or
    /// not.
    /// </summary>
    public void StartFromEventAttack(AIEvent linkedAIEvent, int[] ids, AIPlayer aiPlayerTarget, long timeStamp)
    {
        this.AICAnimalNestAttackEventController.StartEvent(aiPlayerTarget, linkedAIEvent.EventID);
        // Deactivated so no second attack event starts while this one runs. StopFromEventAttack
        // activates it again.
        this.AICAnimalNestAttackEventController.SetActive(false);

        {
            List<Creature> list = new List<Creature>(Creatures);
            foreach (Creature c in list)
            {
                foreach (int id in ids)
                {
                    if (c.NTIdentity.ID == id)
                    {
                        AICCreatureStateController.ChangeState(c, JOB_STATE.ATTACK);
                        if (!AIF.IsCreatureCombatControllerTarget(c))
                        {
                            SeachNewJobForServer(c);
                        }
                    }
                }
                c.UpdateUI();
            }
        }
    }
    /// <summary>
    /// Ignored outside NEST. Otherwise the controller is reset toward the default target, checks
    /// resume, and attackers return to GUARD.
    /// </summary>
    public void StopFromEventAttack(long timeStamp)
    {
        if (!IsStateNest()) return;

        AICAnimalNestAttackEventController.StopEvent(AIPlayerDefaultTarget, GetAIInfo().AIAnimalNestAttackEventInfo, timeStamp);
        this.AICAnimalNestAttackEventController.SetActive(true);

        {
            List<Creature> list = new List<Creature>(Creatures);
            foreach (Creature c in list)
            {
                JOB_STATE js = AICCreatureStateController.GetState<JOB_STATE>(c);
                if (js == JOB_STATE.ATTACK)
                {
                    AICCreatureStateController.ChangeState(c, JOB_STATE.GUARD);
                    // A new job is searched only when
                    // AIF.IsCreatureCombatControllerTargetExpectBuildComponent returns false for
                    // the creature.
                    if (!AIF.IsCreatureCombatControllerTargetExpectBuildComponent(c))
                    {
                        SeachNewJobForServer(c);
                    }
                }
                c.UpdateUI();
            }
        }
    }
    /// <summary>
    /// Mirrors StartFromEventAttack with DEFEND, but leaves the defend controller's active flag
    /// unchanged.
    /// </summary>
    public void StartFromEventDefend(AIEvent linkedAIEvent, int[] ids, long timeStamp)
    {
        this.AICAnimalNestDefendEventController.StartEvent(linkedAIEvent.EventID);

        {
            List<Creature> list = new List<Creature>(Creatures);
            foreach (Creature c in list)
            {
                foreach (int id in ids)
                {
                    if (c.NTIdentity.ID == id)
                    {
                        AICCreatureStateController.ChangeState(c, JOB_STATE.DEFEND);
                        if (!AIF.IsCreatureCombatControllerTarget(c))
                        {
                            SeachNewJobForServer(c);
                        }
                    }
                }
                c.UpdateUI();
            }
        }
    }
    /// <summary>
    /// Ignored outside NEST. Defenders return to GUARD, and every member's UI is refreshed.
    /// </summary>
    public void StopFromEventDefend(long timeStamp)
    {
        if (!IsStateNest()) return;

        AICAnimalNestDefendEventController.StopEvent();
        {
            List<Creature> list = new List<Creature>(Creatures);
            foreach (Creature c in list)
            {
                JOB_STATE js = AICCreatureStateController.GetState<JOB_STATE>(c);
                if (js == JOB_STATE.DEFEND)
                {
                    AICCreatureStateController.ChangeState(c, JOB_STATE.GUARD);
                    if (!AIF.IsCreatureCombatControllerTargetExpectBuildComponent(c))
                    {
                        SeachNewJobForServer(c);
                    }
                }
                c.UpdateUI();
            }
        }
    }
    /// <summary>
    /// Enters FINAL and sends every member that is not already in ATTACK to attack the given
    /// player. Both event controllers are deactivated so no further attack or defend events start.
    /// </summary>
    public void StartFromEventAttackFinal(AIEvent linkedAIEvent, AIPlayer aiPlayerTarget, MODE mode, long timeStamp)
    {
        this.Mode = mode;
        this.State = STATE.FINAL;
        // On the server, the running attack and defend events are removed first, so they cannot
        // overlap the final event.
        if (NTSettings.IsServer())
        {
            AIEventManager.NT_TryAIEventRemoveServer(AICAnimalNestAttackEventController.LinkedEventID, AIEvent.REMOVE_REASON.ENDED);
            AIEventManager.NT_TryAIEventRemoveServer(AICAnimalNestDefendEventController.LinkedEventID, AIEvent.REMOVE_REASON.ENDED);
        }
        this.AICAnimalNestAttackEventController.StartEvent(aiPlayerTarget, linkedAIEvent.EventID);
        this.AICAnimalNestAttackEventController.SetActive(false);
        this.AICAnimalNestDefendEventController.SetActive(false);
        {
            List<Creature> list = new List<Creature>(Creatures);
            foreach (Creature c in list)
            {
                JOB_STATE js = AICCreatureStateController.GetState<JOB_STATE>(c);
                if (js != JOB_STATE.ATTACK)
                {
                    AICCreatureStateController.ChangeState(c, JOB_STATE.ATTACK);
                    if (!AIF.IsCreatureCombatControllerTarget(c))
                    {
                        SeachNewJobForServer(c);
                    }
                }
                c.UpdateUI();
            }
        }
        // Each nest build component is marked abandoned with a fixed 2880f and the current time
        // stamp.
        List<BuildComponent> buildComponents = this.AICItemsController.GetBuildComponentsSL();
        foreach (BuildComponent buildComponent in buildComponents)
        {
            if (buildComponent is BuildComponentNest)
                ((BuildComponentNest)buildComponent).SetAbandoned(2880f, timeStamp);
        }
    }
    /// <summary>
    /// Enters LEAVEMAP and makes every member not already leaving search for a leave job.
    /// </summary>
    public void StopFromEventAttackFinal(long timeStamp)
    {
        State = STATE.LEAVEMAP;
        {
            List<Creature> list = new List<Creature>(Creatures);
            foreach (Creature c in list)
            {
                JOB_STATE js = AICCreatureStateController.GetState<JOB_STATE>(c);
                if (js != JOB_STATE.LEAVEMAP)
                {
                    AICCreatureStateController.ChangeState(c, JOB_STATE.LEAVEMAP);
                    SeachNewJobForServer(c);
                }
                c.UpdateUI();
            }
        }
    }
    //TRY CREATE DIFFERENT EVENTS
    private bool TrySpawnNestDefend()
    {
        // Builds a defend group from mobile GUARD creatures. With no candidates the check timer is
        // reset, so it waits before the next try.
        AIAnimalNestDefenseEventInfo cinfo = this.GetAIInfo().AIAnimalNestDefenseEventInfo;

        List<Creature> notImmobilized = GetNotImmobilizedCreaturesOfType(JOB_STATE.GUARD);
        int maxCount = notImmobilized.Count;
        if (maxCount == 0)
        {
            this.AICAnimalNestDefendEventController.ResetCheckTimer();
            return false;
        }

        // Example: 10 guards, StayUnitsFactor 0.6 and MinUnits 5 give unitsStay 6 and unitsAttack
        // 4, which is raised to 5. With 3 guards and MinUnits 5, unitsAttack becomes 3.
        int unitsStay = (int)(maxCount * cinfo.StayUnitsFactor);
        int unitsAttack = Mathf.Clamp(maxCount - unitsStay, 0, int.MaxValue);
        if (unitsAttack < cinfo.MinUnits)
        {
            unitsAttack = maxCount < cinfo.MinUnits ? maxCount : cinfo.MinUnits;
        }
        // AIAT chooses which creatures take part and may return fewer than requested. An empty
        // result resets the timer.
        List<Creature> creatures = AIAT.AIC_AnimalNest_GetDefendCreatures(this, unitsAttack);
        if (creatures.Count == 0)
        {
            this.AICAnimalNestDefendEventController.ResetCheckTimer();
            return false;
        }
        AIEventManager.AddAIEventAnimalNestDefend(this, creatures);
        return true;
    }
    private bool TrySpawnNestAttack()
    {
        // No attack while a defend event is running or while the defend controller's
        // wait-after-event timer has not finished.
        if (this.AICAnimalNestDefendEventController.IsAttacking || !this.AICAnimalNestDefendEventController.NTTimerWaitAfterEvent.IsFinished())
        {
            this.AICAnimalNestAttackEventController.ResetCheckTimer();
            return false;
        }

        AIAnimalNestAttackEventInfo cinfo = this.GetAIInfo().AIAnimalNestAttackEventInfo;

        // The target is drawn at random by GetAIPlayerToAttack; an unknown or invalid target
        // cancels this try.
        int aiPlayerTargetID = GetAIPlayerToAttack();
        AIPlayer aiPlayerTarget = AIPlayerManager.GetAIPlayer(aiPlayerTargetID);
        if (aiPlayerTarget == null)
        {
            this.AICAnimalNestAttackEventController.ResetCheckTimer();
            return false;
        }
        if (!AIAT.AIC_AnimalNest_CheckAttackValid(aiPlayerTarget.OwnerID))
        {
            this.AICAnimalNestAttackEventController.ResetCheckTimer();
            return false;
        }
        float aiPlayerTargetEquipmentPoints = AIF.CaluclateEquipValueOfAIPlayer(aiPlayerTarget);
        // Scales the attack by how strong the target is compared to this group. Example: target 50
        // against own 200 gives 0.25, which is clamped to 0.3. Target 400 gives 2, which is
        // clamped to 1.
        float factor = Mathf.Clamp(aiPlayerTargetEquipmentPoints / this.EquipmentPoints, 0.3f, 1f);
        float requiredUnitsFactor = cinfo.RequiredUnitsFactor;
        float attackUnitsFactor = cinfo.AttackUnitsFactor;

        // Example: MaxUnits 10, RequiredUnitsFactor 0.5 and AttackUnitsFactor 0.8 with factor 0.3
        // give requiredUnits 5 and attackUnits 2. With MinUnits 3, attackUnits is raised to 3.
        int requiredUnits = (int)(this.AICAnimalNestAttackEventController.MaxUnits * requiredUnitsFactor);
        int attackUnits = (int)(this.AICAnimalNestAttackEventController.MaxUnits * attackUnitsFactor * factor);

        // Both counts are raised to MinUnits, but never above MaxUnits.
        if (requiredUnits < cinfo.MinUnits)
        {
            requiredUnits = this.AICAnimalNestAttackEventController.MaxUnits < cinfo.MinUnits ? this.AICAnimalNestAttackEventController.MaxUnits : cinfo.MinUnits;
        }
        if (attackUnits < cinfo.MinUnits)
        {
            attackUnits = this.AICAnimalNestAttackEventController.MaxUnits < cinfo.MinUnits ? this.AICAnimalNestAttackEventController.MaxUnits : cinfo.MinUnits;
        }
        //Units attack count is checked at this point
        List<Creature> notImmobilized = GetNotImmobilizedCreaturesOfType(JOB_STATE.GUARD);
        //If not enoug nest guard creatures available -> try later
        if (notImmobilized.Count < requiredUnits)
        {
            this.AICAnimalNestAttackEventController.ResetCheckTimer();
            return false;
        }
        //Units attack creatures are checked at this point
        List<Creature> creatures = AIAT.AIC_AnimalNest_GetAttackCreatures(this, attackUnits);
        //If not enough units are around nest -> try later
        if (creatures.Count == 0)
        {
            this.AICAnimalNestAttackEventController.ResetCheckTimer();
            return false;
        }
        // Registers the attack event with the chosen target and creatures, then reports success so
        // UpdateServer stops for this tick.
        AIEventManager.AddAIEventAnimalNestAttack(aiPlayerTarget, this, creatures);
        return true;
    }
    /// <summary>
    /// Returns one owner ID chosen by weighted chance among all AI players.
    /// </summary>
    private int GetAIPlayerToAttack()
    {
        List<int> ownerIDs = AIPlayerManager.GetAllAIPlayerIDs();
        // angryFactor is the default target's weight, drawn by TRandom.Range from the configured
        // ProbabilityAttackDefaultTarget.
        float angryFactor = TRandom.Range(GetAIInfo().AIAnimalNestAttackEventInfo.ProbabilityAttackDefaultTarget);

        // TChance is cleared before and after use, so no weights are left over from other callers.
        TChance.Clear();
        foreach (int ownerID in ownerIDs)
        {
            if (ownerID == this.AIPlayerDefaultTarget.OwnerID)
            {
                TChance.AddTProbability(ownerID, angryFactor);
            }
            else
            {
                // The remaining weight is split evenly among the other players. Example: 4 players
                // and angryFactor 0.7 give 0.1 to each of the three others.
                TChance.AddTProbability(ownerID, (1f - angryFactor) / (ownerIDs.Count - 1));
            }
        }
        TChance.Calculate();
        int result = (int)TChance.GetWithProbability();
        TChance.Clear();
        return result;
    }
    //REMOVE LOGIK
    public override void RemoveSomething(object removeObject, long timeStamp)
    {
        // Base removal runs first. Only creatures affect the member list and the nests.
        base.RemoveSomething(removeObject, timeStamp);

        if (!(removeObject is Creature)) return;

        Creature removeCreature = (Creature)removeObject;
        Creatures.Remove(removeCreature);
        AICCreatureStateController.RemoveEntry(removeCreature);

        // Each remaining build component is cast to BuildComponentNest and told about the removal
        // along with the updated member list.
        List<BuildComponent> buildComponents = AICItemsController.GetBuildComponentsSL();
        foreach (BuildComponent buildComponent in buildComponents)
        {
            ((BuildComponentNest)buildComponent).UpdateOnCreatureRemove(removeCreature, Creatures, timeStamp);
        }
    }
    /// <summary>
    /// The group counts as gone only when it has neither creatures nor build components.
    /// </summary>
    public override bool IsDestoyed()
    {
        if (Creatures.Count == 0 && AICItemsController.GetBuildComponentsSL().Count == 0)
        {
            return true;
        }
        return false;
    }
    /// <summary>
    /// A creature coming back to life re-enters combat. In FINAL it is sent toward the nearest
    /// map-border block, and that block is stored as both its target and its check block.
    /// </summary>
    public override void OnSetAliveCreature(Creature creature, long timeStamp)
    {
        base.OnSetAliveCreature(creature, timeStamp);
        CreatureCombatController creatureCombatController = Creature.TryGetCombatControllerOfCreature(creature);
        creatureCombatController.SetCombatState(true);

        if (this.State == STATE.FINAL)
        {
            JOB_STATE js = AICCreatureStateController.GetState<JOB_STATE>(creature);
            if (js != JOB_STATE.LEAVEMAP)
            {
                AICCreatureStateController.ChangeState(creature, JOB_STATE.LEAVEMAP);
                TerrainBlock newTB = AIMF.TryGetNearestAIMapPointBorderTerrainBlock(Creature.TryGetMoveControllerOfCreature(creature).GetCurrentTerrainBlock(), Creature.TryGetMoveControllerOfCreature(creature).TPNL);
                AICCreatureStateController.SetTerrainBlockTarget(creature, newTB);
                AICCreatureStateController.SetTerrainBlockCheck(creature, newTB);
                creature.UpdateUI();
            }
        }
        // Job search is server-only. SeachNewJobForServer checks this again on its own.
        if (NTSettings.IsServer())
        {
            SeachNewJobForServer(creature);
        }
    }
    //EVENT OVER ACTIONS - At bag event
    private void EventOverAction(long timeStamp)
    {
        //Destroye all buildcomponents and its prependants;
        List<BuildComponent> buildComponents = AICItemsController.GetBuildComponentsSL();
        // Sends the nest's build components and unfinished pre components to the server for
        // destruction, but only if there is at least one.
        List<BuildComponentPre> buildComponentPres = AICItemsController.GetBuildComponentsPreSL();
        if (buildComponents.Count != 0 || buildComponentPres.Count != 0)
        {
            BuildStructureManager.DestroyBuildComponentsAndPresServer(buildComponentPres, buildComponents);
        }
    }
    //DEATH
    public override void Destroy(long timeStamp)
    {
        // Base teardown runs before the nest structures are destroyed.
        base.Destroy(timeStamp);
        EventOverAction(timeStamp);
    }
    //AI SEARCH FOR NEW JOB
    public override void SeachNewJobForServer(object referencedObject)
    {
        // Picks the next job for one creature by trying options in a fixed order and stopping at
        // the first one that is sent. It runs on the server only and only when AICF allows a job
        // search.
        if (!NTSettings.IsServer()) return;
        Creature creature = (Creature)referencedObject;

        if (!AICF.AICF_IsJobSearchValid(creature)) return;

        // While building, the first choice is work on a valid pre component. If there is none, or
        // its job is invalid, the search falls through to the shared fallbacks at the end.
        if (this.State == STATE.BUILD_NEST)
        {
            JobSelectInfo tempJobSelectInfo = JobSelectInfo.Null();
            BuildComponentPre bcp = this.AICItemsController.GetValidBuildComponentPre();
            if (bcp != null)
            {
                tempJobSelectInfo = NpcJobBuildBuildComponentPre.CreateJobSelectInfoAIServer(
                    (Animal)creature, bcp);
                if (!tempJobSelectInfo.IsInvalid())
                {
                    MainManager.NpcJobManager.NpcJobsSelectInfo.SelectNpcJob(tempJobSelectInfo);
                    return;
                }
            }
        }
        else if (State == STATE.NEST || State == STATE.FINAL)
        {
            // Guards try their own wants first, then a nest repair, then a watch job near the
            // nest.
            JOB_STATE jobstate = this.AICCreatureStateController.GetState<JOB_STATE>(creature);
            if (jobstate == JOB_STATE.GUARD)
            {
                // The final argument is false.
                if (AIAT.AIC_GENERAL_TryUpdateWant(creature,
                    Creature.TryGetMoveControllerOfCreature(creature).GetCurrentTerrainBlock(), false)) return;

                if (DF_CreateDefaultNestRepair(creature)) return;

                if (DF_CreateDefaultJobAroundNest(creature)) return;
            }
            else
            {
                if (jobstate == JOB_STATE.ATTACK)
                {
                    // Attackers try, in order, the main attack on the target player, any build
                    // component of that player, the shared attack block, a newly searched attack
                    // block, and then a plain default job.
                    bool AttackActionMain = AIAT.AIC_AnimalNest_TryMakeMainActionAttack(creature,
                        this.AICAnimalNestAttackEventController.AIPlayerTarget, 5f);
                    if (AttackActionMain) return;

                    bool attackActionStructure = AIAT.AIC_GENERAL_TryAttackBuildComponentDefault(creature,
                        new List<int>() { AICAnimalNestAttackEventController.AIPlayerTarget.OwnerID });
                    if (attackActionStructure) return;

                    bool success = DF_CreateDefaultTerrainBlockTargetAttackJob(creature);
                    if (success) return;

                    //Search new attack terrainblock target
                    success = DF_SearchTerrainBlockTargetAttack(creature);
                    // A successful search replaces TerrainBlockTargetAttack for every creature,
                    // and the job is tried again with the new block.
                    if (success)
                    {
                        success = DF_CreateDefaultTerrainBlockTargetAttackJob(creature);
                        if (success) return;
                    }
                    success = DF_CreateDefaultJob(creature);
                    if (success) return;

                    // Attackers return here even when every option failed, so they never reach the
                    // nest fallbacks below.
                    return;
                }
                else if (jobstate == JOB_STATE.DEFEND)
                {
                    // Defenders go after the damage dealers recorded by the defend controller. If
                    // that fails they fall through to the shared fallbacks.
                    bool DefendActionMain = AIAT.AIC_GENERAL_TryMakeMainActionDefendNest(
                        AICAnimalNestDefendEventController.GetDamageDealers(), creature, 5f);
                    if (DefendActionMain) return;
                }
                else if (jobstate == JOB_STATE.LEAVEMAP)
                {
                    // The leave block may be reset before the leave job is tried.
                    TryResetTerrainBlockLeave(creature);
                    bool success = DF_TryCreateLeaveMapJob(creature);
                    if (success) return;
                }
            }
        }
        else if (State == STATE.LEAVEMAP)
        {
            // In LEAVEMAP only creatures whose job state is LEAVEMAP get a leave job. Any other
            // creature, or a failed leave job, falls through to the fallbacks.
            JOB_STATE jobstate = this.AICCreatureStateController.GetState<JOB_STATE>(creature);
            if (jobstate == JOB_STATE.LEAVEMAP)
            {
                TryResetTerrainBlockLeave(creature);
                bool success = DF_TryCreateLeaveMapJob(creature);
                if (success) return;
            }
        }
        // Shared fallback: a watch job near the nest or TerrainBlockTarget, otherwise a default
        // job.
        if (DF_CreateDefaultJobAroundNest(creature)) return;
        DF_CreateDefaultJob(creature);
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
    /// Delegates to the shared AICF reset, passing this controller's state store and the creature's
    /// current leave block.
    /// </summary>
    private void TryResetTerrainBlockLeave(Creature creature)
    {
        AICF.AICF_TryResetTerrainBlockLeaveDefault(creature, AICCreatureStateController, AICCreatureStateController.GetTerrainBlockLeave(creature));
    }
    /// <summary>
    /// Returns true only when the shared leave job was created for the creature's stored leave
    /// block.
    /// </summary>
    private bool DF_TryCreateLeaveMapJob(Creature creature)
    {
        bool success;
        success = AICF.AICF_TryCreateLeaveJobDefault(creature, AICCreatureStateController.GetTerrainBlockLeave(creature));
        if (success) return true;

        return false;
    }
    /// <summary>
    /// Sends the first valid repair job found among the nest build components. Returns false if
    /// none qualifies or there are no components.
    /// </summary>
    private bool DF_CreateDefaultNestRepair(Creature creature)
    {
        JobSelectInfo tempJobSelectInfo = JobSelectInfo.Null();
        List<BuildComponent> buildComponents = this.AICItemsController.GetBuildComponentsSL();
        foreach (BuildComponent buildComponent in buildComponents)
        {
            tempJobSelectInfo = NpcJobBuildComponentAction.CreateJobSelectInfoRepairAI(creature, buildComponent);
            if (!tempJobSelectInfo.IsInvalid())
            {
                MainManager.NetworkMainManager.NetworkNpcJobManager.SendNpcJobBuildComponentAction((NTS_NpcJobBuildComponentActionInit)tempJobSelectInfo.NTS);
                return true;
            }
        }
        return false;
    }
    /// <summary>
    /// Tries a watch job at a valid block of each build component in turn, then falls back to
    /// TerrainBlockTarget.
    /// </summary>
    private bool DF_CreateDefaultJobAroundNest(Creature creature)
    {
        JobSelectInfo tempJobSelectInfo = JobSelectInfo.Null();
        List<BuildComponent> buildComponents = this.AICItemsController.GetBuildComponentsSL();
        foreach (BuildComponent buildComponent in buildComponents)
        {
            float jobDistanceFinal = 0f;
            // jobDistanceFinal is filled by the call but not used further here.
            TerrainBlock tb = buildComponent.GetValidTerrainBlockForNpcJobActionDo(Creature.TryGetMoveControllerOfCreature(creature), ref jobDistanceFinal);
            if (tb != null)
            {
                tempJobSelectInfo = CreatureJobGoToTerrainBlock.CreateJobSelectInfoNpc(creature,
                tb, CreatureJobGoToTerrainBlock.COMMAND_TYPE.WATCH, AIAnimalManager.GetAnimationGoingAroundCombatOfAnimal(creature),
                TRandom.Range(GetJobWaitTime(creature)), GetJobDistance(creature), null);
                if (!tempJobSelectInfo.IsInvalid())
                {
                    MainManager.NetworkMainManager.NetworkNpcJobManager.SendJobGoToTerrainBlock((NTS_CreatureJobGoToTerrainBlockInit)tempJobSelectInfo.NTS);
                    return true;
                }
            }
        }
        // Also reached when the nest has no build components, such as during BUILD_NEST.
        tempJobSelectInfo = CreatureJobGoToTerrainBlock.CreateJobSelectInfoNpc(creature,
            this.TerrainBlockTarget, CreatureJobGoToTerrainBlock.COMMAND_TYPE.WATCH, AIAnimalManager.GetAnimationGoingAroundCombatOfAnimal(creature),
            TRandom.Range(GetJobWaitTime(creature)), GetJobDistance(creature), null);
        if (!tempJobSelectInfo.IsInvalid())
        {
            MainManager.NetworkMainManager.NetworkNpcJobManager.SendJobGoToTerrainBlock((NTS_CreatureJobGoToTerrainBlockInit)tempJobSelectInfo.NTS);
            return true;
        }

        return false;
    }
    /// <summary>
    /// Asks AIMF for a route block from the creature's position toward the current attack target. A
    /// null result leaves TerrainBlockTargetAttack unchanged.
    /// </summary>
    private bool DF_SearchTerrainBlockTargetAttack(Creature creature)
    {
        AIMF_Info c = AIMF.AIC_NestAttack_GetAIMFInfo(Creature.TryGetMoveControllerOfCreature(creature).GetCurrentTerrainBlock(),
            AIPlayerThis.GetTPNL(),
            AICAnimalNestAttackEventController.AIPlayerTarget.OwnerID);
        if (c == null)
        {
            return false;
        }
        else
        {
            this.TerrainBlockTargetAttack = c.TerrainBlockTarget;
            return true;
        }
    }
    private bool DF_CreateDefaultTerrainBlockTargetAttackJob(Creature creature)
    {
        // Nothing to do until an attack block has been found.
        if (TerrainBlockTargetAttack == null) return false;

        JobSelectInfo tempJobSelectInfo = JobSelectInfo.Null();
        tempJobSelectInfo = CreatureJobGoToTerrainBlock.CreateJobSelectInfoNpc(creature,
            this.TerrainBlockTargetAttack, CreatureJobGoToTerrainBlock.COMMAND_TYPE.WATCH, AIAnimalManager.GetAnimationGoingAroundCombatOfAnimal(creature),
            TRandom.Range(GetJobWaitTime(creature)), GetJobDistance(creature), null);
        if (!tempJobSelectInfo.IsInvalid())
        {
            MainManager.NetworkMainManager.NetworkNpcJobManager.SendJobGoToTerrainBlock((NTS_CreatureJobGoToTerrainBlockInit)tempJobSelectInfo.NTS);
            return true;
        }

        return false;
    }
    /// <summary>
    /// A watch job with no explicit block. The wait time and distance come from the creature's job
    /// state.
    /// </summary>
    public bool DF_CreateDefaultJob(Creature creature)
    {
        JobSelectInfo tempJobSelectInfo = JobSelectInfo.Null();
        tempJobSelectInfo = CreatureJobGoToTerrainBlock.CreateJobSelectInfoNpc(creature,
            CreatureJobGoToTerrainBlock.COMMAND_TYPE.WATCH, AIAnimalManager.GetAnimationGoingAroundCombatOfAnimal(creature),
            TRandom.Range(GetJobWaitTime(creature)), GetJobDistance(creature), null);
        if (!tempJobSelectInfo.IsInvalid())
        {
            MainManager.NetworkMainManager.NetworkNpcJobManager.SendJobGoToTerrainBlock((NTS_CreatureJobGoToTerrainBlockInit)tempJobSelectInfo.NTS);
            return true;
        }
        return false;
    }
    //PRIVATE GLOBAL FUNCTIONS
    public Vector2 GetJobWaitTime(Creature creature)
    {
        // ATTACK and DEFEND have their own wait ranges; GUARD and LEAVEMAP both use the nest
        // range.
        JOB_STATE js = AICCreatureStateController.GetState<JOB_STATE>(creature);
        if (js == JOB_STATE.ATTACK)
        {
            return GetAIInfo().JobWaitTimeAttack;
        }
        else if (js == JOB_STATE.DEFEND)
        {
            return GetAIInfo().JobWaitTimeDefend;
        }
        return GetAIInfo().JobWaitTimeNest;
    }
    /// <summary>
    /// Same selection as GetJobWaitTime, for job distance.
    /// </summary>
    public int GetJobDistance(Creature creature)
    {
        JOB_STATE js = AICCreatureStateController.GetState<JOB_STATE>(creature);
        if (js == JOB_STATE.ATTACK)
        {
            return GetAIInfo().JobDistanceAttack;
        }
        else if (js == JOB_STATE.DEFEND)
        {
            return GetAIInfo().JobDistanceDefend;
        }
        return GetAIInfo().JobDistanceNest;
    }
    /// <summary>
    /// Returns null when the object is not an Animal or its controller is not of this type.
    /// </summary>
    static AIControllerAnimalNest GetController(object referencedObject)
    {
        Animal c = referencedObject as Animal;
        if (c == null) return null;
        return c.AIController as AIControllerAnimalNest;
    }
    /// <summary>
    /// Allows a follow-up attack job only against build components other than turrets and against
    /// item containers, and only for creatures run by this controller type.
    /// </summary>
    public static bool TrySearchAttackJobMeleeAttackFromMeleeJobServer(Creature creature, StatusController statusControllerTarget)
    {
        bool isSupported = false;
        if (statusControllerTarget is BuildComponentStatusController)
        {
            if (((BuildComponentStatusController)statusControllerTarget).ReferencedObject is BuildComponentTurret)
            {
                //ignore
                return false;
            }
            else
            {
                isSupported = true;
            }
        }
        else if (statusControllerTarget is ItemContainerStatusController)
        {
            isSupported = true;
        }
        if (!isSupported) return false;

        AIControllerAnimalNest c = creature.AIController as AIControllerAnimalNest;
        if (c == null) return false;

        return AIAT.TrySearchAttackJobNormalServer(creature);
    }
    /// <summary>
    /// Records damage to a member for defend targeting, only in NEST and not for creatures on
    /// ATTACK. The hit position is the creature's position, and isLoot is false.
    /// </summary>
    public void TryAddDamageDealerInfo(Creature creature, object damageDealer, float damage)
    {
        if (!IsStateNest()) return;

        if (creature == null || damageDealer == null) return;

        if (AICCreatureStateController.GetState<JOB_STATE>(creature) == JOB_STATE.ATTACK) return;

        AICAnimalNestDefendEventController.TryAddDamageDealerInfo(
            AIPlayerThis.OwnerID, damageDealer, damage, creature.transform.position, isLoot: false);
    }
    /// <summary>
    /// Static entry used from the build component side. It does nothing when the component is
    /// linked to another controller type.
    /// </summary>
    public static void TryAddDamageDealerInfoBuildComponent(BuildComponent buildComponent, object damageDealer, float damage)
    {
        AIControllerAnimalNest c = buildComponent.LinkedAIController as AIControllerAnimalNest;
        if (c == null) return;

        c.TryAddDamageDealerInfo(buildComponent, damageDealer, damage);
    }
    /// <summary>
    /// Same as the creature overload, but it requires the component to be linked to this controller
    /// and records the component's aim middle position with isLoot true.
    /// </summary>
    public void TryAddDamageDealerInfo(BuildComponent buildComponent, object damageDealer, float damage)
    {
        if (!IsStateNest()) return;


        if (buildComponent == null || damageDealer == null) return;
        if (this != buildComponent.LinkedAIController) return;

        AICAnimalNestDefendEventController.TryAddDamageDealerInfo(
            AIPlayerThis.OwnerID, damageDealer, damage, buildComponent.BuildComponentStatusController.GetAimMiddlePosition(), isLoot: true);
    }

    /// <summary>
    /// Display name is the combined item name of ItemAnimal.
    /// </summary>
    public override string GetName()
    {
        return ItemDataBase.TryGetItemNameCombined(this.ItemAnimal);
    }
    /// <summary>
    /// Fills the inherited buffer with every member's identity ID. The buffer is cleared first, so
    /// the returned list is only valid until the next call.
    /// </summary>
    public override List<int> GetCreatureInitIDList()
    {
        creatureSpawnIdsDontForgetClearAtBegin.Clear();
        foreach (Creature c in Creatures)
        {
            creatureSpawnIdsDontForgetClearAtBegin.Add(c.NTIdentity.ID);
        }
        return creatureSpawnIdsDontForgetClearAtBegin;
    }
    /// <summary>
    /// Per-creature job. GUARD is the default for new members, and events switch members to ATTACK,
    /// DEFEND or LEAVEMAP and back.
    /// </summary>
    public enum JOB_STATE : int
    {
        GUARD,
        ATTACK,
        DEFEND,
        LEAVEMAP
    }
    /// <summary>
    /// Stored by StartFromEventAttackFinal and saved and loaded.
    /// </summary>
    public enum MODE : int
    {
        DEFAULT,
        RAGE
    }
    /// <summary>
    /// Group phase. The code moves it forward from BUILD_NEST to NEST, FINAL and LEAVEMAP.
    /// </summary>
    public enum STATE
    {
        BUILD_NEST,
        NEST,
        FINAL,
        LEAVEMAP
    }
}
