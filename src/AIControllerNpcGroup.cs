/*
 * Drives a group of NPCs and animals that visits a player's map as an event. It gives each member
 * a job state, turns that state into a concrete job on the server, and reacts to damage,
 * imprisonment and trigger outcomes. Members join through AddMember or AddMemberSell,
 * StartAfterInitServer sends them to a target block, and SetUpFromAIEvent gives traders, captives
 * and idle members their dialogs, barter and quests. The STATESET_ methods switch the group
 * between waiting, defending, captive-flee, leaving and hostile attack, re-deriving each member's
 * JOB_STATE and, on the server, issuing a new job. Save and Load keep members as network identity
 * IDs and hand each sub-controller its own save block.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class AIControllerNpcGroup : AIControllerBase
{
    /// <summary>
    /// Group kind. SeachNewJobForServer treats both values the same way, and
    /// TryResetTerrainBlocksGatheringPoint acts only for WANDERER.
    /// </summary>
    public enum TYPE
    {
        COLONIST_REQUEST,
        WANDERER,
    }

    /// <summary>
    /// WAIT while the event runs; OVER once STATESET_Over or STATESET_AttackAndTurnHostile ends it.
    /// After that, SetCRState sends members that are not defending to LEAVEMAP.
    /// </summary>
    public enum STATE
    {
        WAIT,
        OVER,
    }

    /// <summary>
    /// The numeric values matter: STATESET_Defend sends 1 or 0 as a byte and the handler casts it
    /// straight back, so NONE must stay 0 and DEFEND must stay 1.
    /// </summary>
    public enum ATTACK_TYPE
    {
        NONE,
        DEFEND,
        ATTACK,
        CAPTIVES_FLEE
    }

    /// <summary>
    /// Per-creature job state kept in AICCreatureStateController. CreateJobBasedOnState picks a job
    /// branch from it; NULL has no branch, so such a creature only gets the default watch job.
    /// </summary>
    public enum JOB_STATE
    {
        NULL,
        GO_TO,
        WAIT,
        DEFEND,
        LEAVEMAP,
        CAPTIVE_FLEE,
        CAPTIVE_HUNT
    }

    /// <summary>
    /// Owner used for faction records and event conversion. Save writes -2 when it is null.
    /// </summary>
    public AIPlayer AIPlayerThis;
    /// <summary>
    /// Save writes -2 when it is null, and GetAIPlayerIDTarget then falls back to the event's first
    /// attached player.
    /// </summary>
    public AIPlayer AIPlayerTarget;

    public List<Npc> Npcs = new List<Npc>();
    public List<Animal> Animals = new List<Animal>();

    public TYPE Type;
    public STATE State;
    /// <summary>
    /// Group mode that gates STATESET_Defend, the captive-flee spawn check, SetCRState and the
    /// attack path of the LEAVEMAP job branch.
    /// </summary>
    public ATTACK_TYPE AttackType;
    public ItemCreature ItemNpc;

    /// <summary>
    /// Seed handed to TRandom.SetRandomSeedNetwork and to trade info creation in SetUpFromAIEvent;
    /// it is saved and restored with the group.
    /// </summary>
    public int CurrentSeed;

    /// <summary>
    /// Number of traders requested from AITradeManager.CreateAINpcGroupInteractionInfos when
    /// SetUpFromAIEvent builds the dialogs.
    /// </summary>
    public int CountTraders;

    /// <summary>
    /// Index into AINpcGroupCreateInfoContainer.AINpcGroupCreateInfos. A saved value of -1 makes
    /// LoadAIInfo leave the container unchanged.
    /// </summary>
    public int AIInfoIndex = -1;

    /// <summary>
    /// Incremented by every AddMember or AddMemberSell call. RemoveSomething leaves it unchanged,
    /// so it holds the size the group reached rather than the current count.
    /// </summary>
    public int NpcsMaxCount;
    public int AnimalsMaxCount;

    /// <summary>
    /// Source of GetAIInfo's result; Save stores it by its KeyThis and LoadAIInfo looks it up again
    /// by that key.
    /// </summary>
    public AINpcGroupCreateInfoContainer AINpcGroupCreateInfoContainer;

    /// <summary>
    /// Sub-controllers each hold one part of the group state, as their use here shows: triggers and
    /// damage, per-creature job state with target and check blocks, location and wait times,
    /// hostile IDs, and hospitable info.
    /// </summary>
    public AICEventTriggerController AICEventTriggerController = new AICEventTriggerController();
    public AICCreatureStateController AICCreatureStateController = new AICCreatureStateController();
    public AICLocationController AICLocationController = new AICLocationController();
    public AICCombatSearchController AICCombatSearchController = new AICCombatSearchController();
    public AICFactionController AICFactionController = new AICFactionController();
    public AICInfoController AICInfoController = new AICInfoController();

    /// <summary>
    /// -1 means no event is attached; RemoveAIEvent sets it back to -1. The event lookups in the ID
    /// getters, CheckConsumeJob and CheckFreeTimeJob handle a missing event.
    /// </summary>
    public int EventID = -1;
    /// <summary>
    /// Recomputed from scratch by the two Caluclate methods each time they run.
    /// </summary>
    public bool IsEventOver = false;
    public bool IsEventCaptivesFleeOver = false;

    /// <summary>
    /// Reusable buffer returned by GetNpcsCaptives and GetNpcsCaptiveAlive. Each call clears it, so
    /// a caller that keeps the list sees it overwritten by the next call.
    /// </summary>
    private List<Npc> npcsReturn = new List<Npc>();

    #region AIController

    /// <summary>
    /// Returns null only when no container is set. With a container it indexes by AIInfoIndex, so
    /// that index must be valid for the container whenever one is assigned.
    /// </summary>
    public AINpcGroupCreateInfo GetAIInfo()
    {
        return AINpcGroupCreateInfoContainer == null ? null : AINpcGroupCreateInfoContainer.AINpcGroupCreateInfos[AIInfoIndex];
    }

    public override AINpcGroupCreateInfo GetAIGroupCreateInfo()
    {
        return GetAIInfo();
    }

    /// <summary>
    /// Resolution order: the explicit target player, then the first player attached to the event
    /// with EventID, and -2 when neither exists. -2 is the same value Save writes for a missing
    /// player.
    /// </summary>
    public override int GetAIPlayerIDTarget()
    {
        if (AIPlayerTarget != null)
        {
            return AIPlayerTarget.OwnerID;
        }
        AIEvent aiEvent = AIEventManager.GetAIEventByID(EventID);
		if (aiEvent == null)
		{

            return (-2);
		}
        return aiEvent.GetFirstAttachedPlayerID();
    }

    /// <summary>
    /// Same fallback chain as GetAIPlayerIDTarget, including the event's first attached player when
    /// AIPlayerThis is null.
    /// </summary>
    public override int GetAIPlayerIDThis()
    {
		if (AIPlayerThis != null)
		{
			return AIPlayerThis.OwnerID;
		}
		AIEvent aiEvent = AIEventManager.GetAIEventByID(EventID);
		if (aiEvent == null)
		{

            return (-2);
		}
		return aiEvent.GetFirstAttachedPlayerID();
	}

    #endregion

    /// <summary>
    /// Copies the spawn parameters, then sets up the hospitable info. aiInfo must be non-null with
    /// a valid aiInfoIndex, because TryInitHospitableInfo reads GetAIInfo's result without a null
    /// check.
    /// </summary>
    public void Init(AIPlayer aiPlayerThis, AIPlayer aiPlayerTarget, ItemCreature itemNpc, TYPE type, AINpcGroupCreateInfoContainer aiInfo, int aiInfoIndex, int countTraders, int countNpcsWithoutCaptives, int currentSeed)
    {
        AIPlayerThis = aiPlayerThis;
        AIPlayerTarget = aiPlayerTarget;
        ItemNpc = itemNpc;
        Type = type;
        AINpcGroupCreateInfoContainer = aiInfo;
        AIInfoIndex = aiInfoIndex;
        CountTraders = countTraders;
        CurrentSeed = currentSeed;

        TryInitHospitableInfo(countNpcsWithoutCaptives);
    }

    /// <summary>
    /// Initializes AICInfoController only when the group's status info enables the hospitable
    /// trigger. It passes the member count that excludes captives.
    /// </summary>
    private void TryInitHospitableInfo(int npcsCount)
    {
        AINpcGroupCreateInfo createInfo = GetAIInfo();
        if (createInfo.AINpcGroupStatusInfo.IsTriggerHospitableFREnabled)
        {
            Log.Writeln("Hospil max " + npcsCount);
            AICInfoController.Init(createInfo.AINpcGroupStatusInfo, npcsCount);
        }
    }

    /// <summary>
    /// Stores members by NTIdentity ID rather than by reference; a missing player becomes -2 and a
    /// missing container becomes the string "null". base.Save runs after this object is filled and
    /// receives the same save object.
    /// </summary>
    public SaveAIControllerNpcGroup Save()
    {
        SaveAIControllerNpcGroup save = new SaveAIControllerNpcGroup()
        {
            AINpcGroupCreateInfoContainer = AINpcGroupCreateInfoContainer == null ? "null" : AINpcGroupCreateInfoContainer.KeyThis,
            AIInfoIndex = AIInfoIndex,
            AIPlayerThisID = AIPlayerThis == null ? -2 : AIPlayerThis.OwnerID,
            AIPlayerTargetID = AIPlayerTarget == null ? -2 : AIPlayerTarget.OwnerID,
            NTIdentityIdsCreatures = new int[this.Npcs.Count],
            NTIdentityIdsAnimals = new int[this.Animals.Count],
            NpcsMaxCount = NpcsMaxCount,
            AnimalsMaxCount = AnimalsMaxCount,
            ItemIDNpc = ItemNpc.PSIItem.ID,
            Type = Type,
            State = State,
            AttackType = AttackType,
            EventID = EventID,
            CountTraders = CountTraders,
            CurrentSeed = CurrentSeed,
            AICEventTriggerController = AICEventTriggerController.Save(),
            AICCreatureStateController = AICCreatureStateController.Save(),
            AICLocationController = AICLocationController.Save(),
            AICFactionController = AICFactionController.Save(),
            AICInfoController = AICInfoController.Save()
        };

        // The arrays were sized to the list counts in the initializer, so index i lines up one to
        // one with Npcs and Animals.
        for (int i = 0; i < Npcs.Count; i++)
        {
            save.NTIdentityIdsCreatures[i] = Npcs[i].NTIdentity.ID;
        }

        for (int i = 0; i < Animals.Count; i++)
        {
            save.NTIdentityIdsAnimals[i] = Animals[i].NTIdentity.ID;
        }

        base.Save(save);

        return save;
    }

    /// <summary>
    /// base.Load runs first. Saved owner IDs are remapped through NTSettings.GetLoadMappedOwnerID
    /// before the player lookup, and each member found by ID gets its AIController pointed back at
    /// this group. Sub-controllers load last, after Npcs and Animals are rebuilt.
    /// </summary>
    public void Load(SaveAIControllerNpcGroup save)
    {
        base.Load(save);
        ItemNpc = ItemDataBase.GetItemByID<ItemCreature>(save.ItemIDNpc);
        AIPlayerThis = AIPlayerManager.GetAIPlayer(NTSettings.GetLoadMappedOwnerID(save.AIPlayerThisID));
        AIPlayerTarget = AIPlayerManager.GetAIPlayer(NTSettings.GetLoadMappedOwnerID(save.AIPlayerTargetID));
        Type = save.Type;
        State = save.State;
        AttackType = save.AttackType;
        EventID = save.EventID;
        CountTraders = save.CountTraders;
        CurrentSeed = save.CurrentSeed;
        LoadAIInfo(save);

        // Appends to the existing lists, so Load expects a freshly built controller with empty
        // Npcs and Animals.
        for (int i = 0; i < save.NTIdentityIdsCreatures.Length; i++)
        {
            Npc npc = NTIdentityManager.GetObjectAs<Npc>(save.NTIdentityIdsCreatures[i]);
            Npcs.Add(npc);
            npc.AIController = this;
        }

        for (int i = 0; i < save.NTIdentityIdsAnimals.Length; i++)
        {
            Animal animal = NTIdentityManager.GetObjectAs<Animal>(save.NTIdentityIdsAnimals[i]);
            Animals.Add(animal);
            animal.AIController = this;
        }

        NpcsMaxCount = save.NpcsMaxCount;
        AnimalsMaxCount = save.AnimalsMaxCount;

        AICEventTriggerController.Load(save.AICEventTriggerController);
        AICCreatureStateController.Load(save.AICCreatureStateController);
        AICLocationController.Load(save.AICLocationController);
        AICFactionController.Load(save.AICFactionController);
        AICInfoController.Load(save.AICInfoController);
    }

    /// <summary>
    /// Looks up the container by its saved key only when an index was saved. With -1 both the
    /// container and AIInfoIndex keep their current values.
    /// </summary>
    private void LoadAIInfo(SaveAIControllerNpcGroup save)
    {
        if (save.AIInfoIndex != -1)
        {
            AINpcGroupCreateInfoContainer = AINpcCreateManager.GetAINpcGroupCreateInfoContainerByKey(save.AINpcGroupCreateInfoContainer);
            AIInfoIndex = save.AIInfoIndex;
        }
    }

    #region Update stuff

    /// <summary>
    /// IsEventOver ends true only if every member is dead. A group with no members also gives true.
    /// </summary>
    public void CaluclateEventUpdateInfo()
    {
        bool eventOver = true;
        foreach (var npc in Npcs)
        {
            if (!npc.NpcStatusController.IsDead())
            {
                eventOver = false;
            }
        }
        foreach (Animal animal in Animals)
        {
            if (!animal.AnimalStatusController.IsDead())
            {
                eventOver = false;
            }
        }
        IsEventOver = eventOver;
    }

    /// <summary>
    /// True when no NPC is both captive and alive; animals are not considered.
    /// </summary>
    public void CaluclateEventCaptivesFleeUpateInfo()
    {
        bool eventFleeOver = true;

        foreach (Npc npc in Npcs)
        {
            if (npc.NpcStatusController.IsCaptive() && npc.NpcStatusController.IsAlive())
            {
                eventFleeOver = false;
            }
        }

        IsEventCaptivesFleeOver = eventFleeOver;
    }

    #endregion

    #region Run Stuff

    /// <summary>
    /// Routes a member to the matching CreateJobBasedOnState overload. Both group types take the
    /// same path, and objects that are neither Npc nor Animal are ignored.
    /// </summary>
    public override void SeachNewJobForServer(object referencedObject)
    {
        Npc npc = referencedObject as Npc;
        if (npc != null)
        {
            if (Type == TYPE.COLONIST_REQUEST)
            {
                CreateJobBasedOnState(npc);
            }
            else if (Type == TYPE.WANDERER)
            {
                CreateJobBasedOnState(npc);
            }
        }

        Animal animal = referencedObject as Animal;
        if (animal != null)
        {
            CreateJobBasedOnState(animal);
        }
    }

    /// <summary>
    /// Members added here start in GO_TO. Each one's max health is added to the trigger
    /// controller's total, and the matching max count grows by one.
    /// </summary>
    public override void AddMember(object referencedobject)
    {
        if (referencedobject is Npc)
        {
            Npc npc = (Npc)referencedobject;
            Npcs.Add(npc);
            AICCreatureStateController.AddEntry(npc, JOB_STATE.GO_TO);
            AICEventTriggerController.AddMaxHealth(npc.NpcStatusController.MaxHealth);
            NpcsMaxCount++;
        }
        else if (referencedobject is Animal)
        {
            Animal npc = (Animal)referencedobject;
            Animals.Add(npc);
            AICCreatureStateController.AddEntry(npc, JOB_STATE.GO_TO);
            AICEventTriggerController.AddMaxHealth(npc.AnimalStatusController.MaxHealth);
            AnimalsMaxCount++;
        }
    }

    /// <summary>
    /// Same bookkeeping as AddMember, but the member starts in WAIT instead of GO_TO.
    /// </summary>
    public void AddMemberSell(object referencedobject)
    {
        if (referencedobject is Npc)
        {
            Npc npc = (Npc)referencedobject;
            Npcs.Add(npc);
            AICCreatureStateController.AddEntry(npc, JOB_STATE.WAIT);
            AICEventTriggerController.AddMaxHealth(npc.NpcStatusController.MaxHealth);
            NpcsMaxCount++;
        }
        else if (referencedobject is Animal)
        {
            Animal npc = (Animal)referencedobject;
            Animals.Add(npc);
            AICCreatureStateController.AddEntry(npc, JOB_STATE.WAIT);
            AICEventTriggerController.AddMaxHealth(npc.AnimalStatusController.MaxHealth);
            AnimalsMaxCount++;
        }
    }

    /// <summary>
    /// Lets outside code request a job with a Creature reference; the cast picks Npc or Animal
    /// before the object-typed dispatcher runs.
    /// </summary>
    public void SearchNewJobForServerOutside(Creature creature)
    {
        if (creature is Npc)
        {
            SeachNewJobForServer((Npc)creature);
        }
        else if (creature is Animal)
        {
            SeachNewJobForServer((Animal)creature);
        }
    }

    /// <summary>
    /// One server tick: evaluates triggers with an empty info struct, then runs the shared combat
    /// search for this controller.
    /// </summary>
    public void UpdateServer()
    {
        UpdateTriggerControllerServer(AICEventTriggerController.AICInfoStruct.Null());
        AICF.UpdateCombatSearchServer(this);
    }

    /// <summary>
    /// Feeds an imprisonment into trigger evaluation. With IsImprisonedMember set, the leave and
    /// revenge handlers treat the prisoner's owner as the only damage dealer.
    /// </summary>
    public override void TryMakeImprisonedMemberAction(object imprisonedObject, int aiPlayerIDPrisonerOwnerID)
    {
        UpdateTriggerControllerServer(new AICEventTriggerController.AICInfoStruct()
        {
            IsImprisonedMember = true,
            ReferencedObject = imprisonedObject,
            AIPlayerIDPrisonerOwner = aiPlayerIDPrisonerOwnerID
        });
    }

    /// <summary>
    /// An empty group skips trigger evaluation entirely. Dealt damage is rebuilt from zero on each
    /// call by summing each member's GetDamageDone, so it reflects current totals and does not add
    /// up across ticks.
    /// </summary>
    private void UpdateTriggerControllerServer(AICEventTriggerController.AICInfoStruct aics)
    {
        if (Npcs.Count == 0 && Animals.Count == 0)
        {
            return;
        }

        AICEventTriggerController.ResetDealedDamage();

        foreach (var npc in Npcs)
        {
            AICEventTriggerController.DealedDamage += npc.NpcStatusController.GetDamageDone();
        }
        foreach (var animal in Animals)
        {
            AICEventTriggerController.DealedDamage += animal.AnimalStatusController.GetDamageDone();
        }

        // Invoked infos are handled in list order. A TURN_TO_EVENT or SPAWN_EVENT_CAPTIVE info
        // returns at once, so infos after it in the list are not acted on in this call.
        List<AICEventTriggerController.AICEventTriggerInfo> invokedInfos = AICEventTriggerController.UpdateServer(aics);
        
        // A fired turn-to trigger takes priority over every invoked info, including the leave
        // actions.
        if (AICEventTriggerController.aiCEventTriggerTurnTo.IsTriggered())
        {
            TryExecuteTurnToEventServer(false);
            return;
        }

        foreach (AICEventTriggerController.AICEventTriggerInfo info in invokedInfos)
        {
            if (info.TriggerAction == AICEventTriggerController.TRIGGER_ACTION.LEAVE)
            {
                AIEventManager.NT_TryAIEventRemoveServer(EventID, AIEvent.REMOVE_REASON.FAILED_WA);
            }

            if (info.TriggerAction == AICEventTriggerController.TRIGGER_ACTION.LEAVE_ATTACKED)
            {
                // Remembered for STATESET_Over, which passes it to AICInfoController.TryExecute.
                isLeavedAttacked = true;

                TryAddLeaveAttackedServer(info, aics);
            }

            if (info.TriggerAction == AICEventTriggerController.TRIGGER_ACTION.LEAVE_WITH_REVENGE)
            {
                // LEAVE_WITH_REVENGE and LEAVE_TRADER_REVENGE share the same handler.
                TryAddRevengeEventServer(info, aics);
            }

            if (info.TriggerAction == AICEventTriggerController.TRIGGER_ACTION.LEAVE_TRADER_REVENGE)
            {
                TryAddRevengeEventServer(info, aics);
            }

            if (info.TriggerAction == AICEventTriggerController.TRIGGER_ACTION.TURN_TO_EVENT)
            {
                TryExecuteTurnToEventServer(false);
                return;
            }

            if (info.TriggerAction == AICEventTriggerController.TRIGGER_ACTION.SPAWN_EVENT_CAPTIVE)
            {
                // Processing returns whether or not the check passes, so a failed roll still ends
                // handling of the remaining infos.
                bool isValid = CheckCaptivesFleeEventValid(info.Probability);
                if (isValid)
                {
                    AIEventManager.TrySpawnAIEventCaptivesFleeServer(info.IDAction, this);
                }
                return;
            }
        }
    }

    /// <summary>
    /// Checks run in order: the random roll with the given probability, the group still in WAIT, no
    /// attack mode active, and at least one living captive. Each of the first three failures logs
    /// its reason and returns false; the captive check also logs before returning.
    /// </summary>
    private bool CheckCaptivesFleeEventValid(float probability)
    {
        Log.Writeln("CFE : " + probability);
        if (!TRandom.GetRandomCheck01(probability))
        {
        Log.Writeln("CFE : not chosen");
            return false;
        }

        if (State != STATE.WAIT)
        {
        Log.Writeln("CFE : state not wait");
            return false;
        }

        if (AttackType != ATTACK_TYPE.NONE)
        {
        Log.Writeln("CFE : attack type not none");
            return false;
        }

        bool isValidNpc = false;

        foreach (var npc in Npcs)
        {
            if (npc.NpcStatusController.IsCaptive() && npc.NpcStatusController.IsAlive())
            {
                isValidNpc = true;
            }
        }

        if (!isValidNpc)
        {
            Log.Writeln("CFE : no cs");
        }

        return isValidNpc;
    }

    /// <summary>
    /// Only the TO_NPC_ATTACK action does anything. It converts this group's event into an NPC
    /// attack event aimed at the resolved target player, with hostile IDs built for that player.
    /// </summary>
    public void TryExecuteTurnToEventServer(bool isInstantOpen)
    {
        if (AICEventTriggerController.aiCEventTriggerTurnTo.TurnToAction == AICEventTriggerController.TURN_TO_ACTION.TO_NPC_ATTACK)
        {
            AIEventManager.ConvertNpcGroupEventToNpcAttackEvent(this, AIPlayerThis.OwnerID, GetAIPlayerIDTarget(), AICEventTriggerController.aiCEventTriggerTurnTo.AIEventItemID, isInstantOpen, AIF.CreateAIControllerHostileIDs(GetAIPlayerIDTarget()));
        }
    }

    /// <summary>
    /// Finds the first damage dealer whose AIPlayer is a real player, records that the player
    /// attacked this group unless the trigger came from imprisonment, and removes the event. If no
    /// dealer is a player, the event is removed anyway with the same reason; only the faction
    /// record differs.
    /// </summary>
    private void TryAddLeaveAttackedServer(AICEventTriggerController.AICEventTriggerInfo ai, AICEventTriggerController.AICInfoStruct aics)
    {
        AINpcGroupCreateInfo info = GetAIInfo();
        if (info == null)
        {
            return;
        }


        // For an imprisonment the dealer list is replaced by the prisoner's owner alone, so
        // earlier attackers are not considered.
        List<int> playerIDDamageDealers = AICEventTriggerController.GetDamageDealers();

        if (aics.IsImprisonedMember)
        {
            playerIDDamageDealers = new List<int>()
            {
                aics.AIPlayerIDPrisonerOwner
            };
        }

        foreach (var id in playerIDDamageDealers)
        {
            AIPlayer aiPlayer = AIPlayerManager.GetAIPlayer(id);

            if (aiPlayer.IsPlayer)
            {
                if (!aics.IsImprisonedMember)
                {
                    AIFactionManager.AddFRAttackedGroupServer(AIPlayerThis.OwnerID, new List<int>()
                    {
                        aiPlayer.OwnerID
                    });
                }

                AIEventManager.NT_TryAIEventRemoveServer(EventID, AIEvent.REMOVE_REASON.FAILED_WA);
                return;
            }
        }

        AIEventManager.NT_TryAIEventRemoveServer(EventID, AIEvent.REMOVE_REASON.FAILED_WA);
    }

    /// <summary>
    /// For the first dealer that is a real player, it schedules the revenge event if the attack
    /// info names one, removes the event through the revenge path, and turns the group hostile to
    /// that player. It also records the attack unless the trigger came from imprisonment. With no
    /// player dealer it only does a plain event removal.
    /// </summary>
    private void TryAddRevengeEventServer(AICEventTriggerController.AICEventTriggerInfo ai, AICEventTriggerController.AICInfoStruct aics)
    {
        AINpcGroupCreateInfo info = GetAIInfo();
        if (info == null)
        {
            return;
        }

        List<int> playerIDDamageDealers = AICEventTriggerController.GetDamageDealers();

        if (aics.IsImprisonedMember)
        {
            playerIDDamageDealers = new List<int>()
            {
                aics.AIPlayerIDPrisonerOwner
            };
        }

        foreach (var id in playerIDDamageDealers)
        {
            AIPlayer aiPlayer = AIPlayerManager.GetAIPlayer(id);

            if (aiPlayer.IsPlayer)
            {
                AINpcGroupAttackInfo attackInfo = AINpcCreateManager.GetAINpcGroupAttackInfo(info.AINpcCreateAttackInfoKS);
                // -1 means the attack info has no revenge event; the group still turns hostile and
                // the event is still removed.
                if (attackInfo.ItemAIEventRevenge != -1)
                {
                    ItemAIEvent itemAIEvent = AIEventManager.GetItemAIEventByID(attackInfo.ItemAIEventRevenge);

                    AIEventTriggerManager.TryAddAIRevengeEvent(id, attackInfo.ItemAIEventRevengeTime, attackInfo.ItemAIEventRevenge, itemAIEvent.AIEventTriggerInfo.EventType, AIPlayerThis.OwnerID);
                }
                AIEventManager.NT_AIEventRemoveRevengeServer(EventID, AIEvent.REMOVE_REASON.FAILED_WA, id, true);
                AINpcManager.NTAINpcGroupTurnHostileServer(this, AIF.CreateAIControllerHostileIDs(aiPlayer.OwnerID));
                if (!aics.IsImprisonedMember)
                {
                    AIFactionManager.AddFRAttackedGroupServer(AIPlayerThis.OwnerID, new List<int>()
                    {
                        aiPlayer.OwnerID
                    });
                }
                return;
            }
        }

        AIEventManager.NT_TryAIEventRemoveServer(EventID, AIEvent.REMOVE_REASON.FAILED_WA);
    }

    /// <summary>
    /// Resolves the create info for the target player from the event's group key and stores the
    /// target block and both wait times in the location controller. It then sends every member
    /// toward the block in GO_TO with isStart set.
    /// </summary>
    public void StartAfterInitServer(TerrainBlock terrainBlockTarget, ItemAIEvent itemAIEvent, int aiPlayerIDTarget)
    {
        AINpcGroupCreateInfoContainer aiInfo = AINpcCreateManager.GetAINpcGroupCreateInfoContainerByKey(itemAIEvent.AIEventCreateGroupInfo.GroupKey);
        AINpcGroupCreateInfo info = AINpcCreateManager.TryGetAINpcGroupCreateInfo(aiInfo, aiPlayerIDTarget);
        AICLocationController.TerrainBlockTarget = terrainBlockTarget;
        AICLocationController.WaitTimes = info.WaitTimes;
        AICLocationController.WaitTimesCaptive = info.WaitTimesCaptive;

        // Iterates over a copy so that changes to Npcs during job creation cannot break the
        // enumeration.
        List<Npc> npcsCopy = new List<Npc>(Npcs);

        foreach (Npc npc in npcsCopy)
        {
            AICCreatureStateController.SetTerrainBlockTarget(npc, terrainBlockTarget);
            AICCreatureStateController.SetTerrainBlockCheck(npc, terrainBlockTarget);
            AICCreatureStateController.ChangeState(npc, JOB_STATE.GO_TO);
            CreateJobBasedOnState(npc, true);
        }

        List<Animal> animalsCopy = new List<Animal>(Animals);

        foreach (Animal npc in animalsCopy)
        {
            AICCreatureStateController.SetTerrainBlockTarget(npc, terrainBlockTarget);
            AICCreatureStateController.SetTerrainBlockCheck(npc, terrainBlockTarget);
            AICCreatureStateController.ChangeState(npc, JOB_STATE.GO_TO);
            CreateJobBasedOnState(npc, true);
        }
    }

    /// <summary>
    /// Gives each NPC its dialogs, barter setup and quests according to its position in Npcs, then
    /// initializes the trigger controller and links animals to owners. The order of Npcs matters:
    /// each trader is followed directly by the captives it brings.
    /// </summary>
    public void SetUpFromAIEvent(AIEvent aiEvent, AINpcGroupInteractionInfo aiInfo, long timeStamp, int airmType)
    {
        // Seeds the network random source before any later random draws in this method, using the
        // same seed that the trade info creation also receives.
        TRandom.SetRandomSeedNetwork(CurrentSeed);

        AIRadioMessageManager.AIPlayerRadioMessageInfo radioMessageOut = airmType == -1 ? null : AIRadioMessageManager.GetRadioMessageByType((AIRadioMessageManager.MESSAGE_TYPE)airmType, GetAIPlayerIDTarget());

        EventID = aiEvent.EventID;

        List<AITradeManager.AINpcGroupFullInteractInfo> npcGroupsFullInteractInfos = AITradeManager.CreateAINpcGroupInteractionInfos(GetAIInfo(), CountTraders, CurrentSeed, radioMessageOut);

        // Example with five NPCs and two interaction infos, the first bringing 2 captives. i=0
        // becomes trader 0 and sets remaining to 2, and i=1 and i=2 become captives with
        // removedCount reaching 2. i=3 maps to 3-2=1 and becomes trader 1. i=4 maps to 2, past the
        // list, so it is an idle neutral.
        int indexTrader = 0;
        int remainingCaptivesToSet = 0;
        int removedCount = 0;

        for (int i = 0; i < Npcs.Count; i++)
        {
            // preinit vals
            string dialogMainKey = string.Empty;
            string dialogOtherKey = string.Empty;
            string iconTrade = string.Empty;
            string iconInteract = string.Empty;
            bool isKeepIconAfterEvent = false;
            bool isMarketRadioCallPending = false;
            bool isPeasentRadioCallPending = false;
            bool isAnimalSeller = false;
            AINpcGroupInteractionInfo.AINpcGroupTraderInfo aiNpcTraderInfo = null;
            AINpcGroupQuestCreateInfo questInfo = null;
            bool isIdle = false;

            if (remainingCaptivesToSet > 0)
            {
                dialogMainKey = aiInfo.AIDialogKeyCaptive;
                dialogOtherKey = aiInfo.AIDialogKeyCaptive;
                iconTrade = aiInfo.TradeIconCaptive;
                iconInteract = aiInfo.InteractIconCaptive;
                // indexTrader still holds the index of the trader whose captives are being placed,
                // so the captive takes that trader's keep-icon flag from aiInfo.
                isKeepIconAfterEvent = aiInfo.AINpcGroupTraderInfos[indexTrader].IsKeepIconAfterEvent;
                remainingCaptivesToSet--;
                removedCount++;
            }
            else if (i - removedCount < npcGroupsFullInteractInfos.Count)// traders
            {
                int aiRealInteractInfoID = i - removedCount;
                dialogMainKey = npcGroupsFullInteractInfos[aiRealInteractInfoID].AINpcTradeInfo.AIDialogKeysMainPlayer;
                dialogOtherKey = npcGroupsFullInteractInfos[aiRealInteractInfoID].AINpcTradeInfo.AIDialogKeysOtherPlayer;
                iconTrade = npcGroupsFullInteractInfos[aiRealInteractInfoID].AINpcTradeInfo.TradeIcon;
                iconInteract = npcGroupsFullInteractInfos[aiRealInteractInfoID].AINpcTradeInfo.InteractIcon;
                aiNpcTraderInfo = npcGroupsFullInteractInfos[aiRealInteractInfoID].AINpcTradeInfo;
                isKeepIconAfterEvent = npcGroupsFullInteractInfos[aiRealInteractInfoID].AINpcTradeInfo.IsKeepIconAfterEvent;
                isMarketRadioCallPending = npcGroupsFullInteractInfos[aiRealInteractInfoID].AINpcTradeInfo.IsSearchMarketTable;
                // Adding the trader's captive count makes the next NPCs in the list its captives
                // until the count runs out.
                remainingCaptivesToSet += npcGroupsFullInteractInfos[aiRealInteractInfoID].CountCaptives;
                indexTrader = aiRealInteractInfoID;

                if (npcGroupsFullInteractInfos[aiRealInteractInfoID].CountCaptives != 0)
                {
                    isPeasentRadioCallPending = true;
                }
                if (npcGroupsFullInteractInfos[aiRealInteractInfoID].IsAnimalTrader)
                {
                    isAnimalSeller = true;
                }
            }
            else// neutralz
            {
                dialogMainKey = aiInfo.AIDialogKeyDefault;
                dialogOtherKey = aiInfo.AIDialogKeysOtherPlayer;
                iconTrade = string.Empty;
                isIdle = true;
            }

            // Only the first NPC gets a quest lookup, and demo mode clears it; every other NPC
            // gets a null questInfo.
            if (i == 0)
            {
                questInfo = AINpcCreateManager.TryGetAIQuestCreateInfoByPlayer(aiInfo.AINpcGroupQuestCreateInfoKS.KeyInfo, aiEvent.GetOwnerIDSingle());
                if (Settings.IS_DEMOMODE)
                {
                    questInfo = null;
                }
            }

            // An NPC is configured only if both dialog keys exist. Otherwise it gets no
            // interaction, barter or quest setup at all.
            if (AIDialogManager.IsAIDialogExisting(dialogMainKey) && AIDialogManager.IsAIDialogExisting(dialogOtherKey))
            {
                Npcs[i].NpcInteractController.SetUpAIDialog(iconTrade, iconInteract, isKeepIconAfterEvent, dialogMainKey, dialogOtherKey, aiEvent.GetOwnerIDs(), isIdle);
                Npcs[i].NpcTradeController.SetUpBarter(aiNpcTraderInfo, aiEvent.GetOwnerIDSingle(), AIPlayerThis.OwnerID, isMarketRadioCallPending, isPeasentRadioCallPending, isAnimalSeller);
                Npcs[i].NpcQuestController.SetUpQuests(questInfo, timeStamp, aiEvent.GetOwnerIDSingle());
                Npcs[i].UpdateUI();
            }
        }

        // The trigger controller is initialized only when the event's group container exists and
        // has entries. It reads the status info through GetAIInfo, not through gc.
        AINpcGroupCreateInfoContainer gc = AINpcCreateManager.GetAINpcGroupCreateInfoContainerByKey(aiEvent.ItemAIEvent.AIEventCreateGroupInfo.GroupKey);
        if (gc != null && gc.AINpcGroupCreateInfos.Count != 0)
        {
            AICEventTriggerController.Init(GetAIInfo().AINpcGroupStatusInfo);
        }

        // Animals sold as pets are linked to the first NPC marked as an animal trader, if there is
        // one. Every other animal gets a random owner from the group.
        for (int i = 0; i < Animals.Count; i++)
        {

            if (Animals[i].AnimalStatusController.IsPetSellItem())
            {
                foreach (Npc npc in Npcs)
                {
                    if (npc.NpcTradeController.IsAnimalTrader)
                    {
                        AITameManager.TryLinkAnimalOnStart(Animals[i], npc);
                        break;
                    }
                }
            }
            else
            {
                Npc randomOwner = AINpcManager.GetRandomNpcAnimalOwner(this);
                AITameManager.TryLinkAnimalOnStart(Animals[i], randomOwner);
            }
        }

        // Clears the radio call used above; radioMessageOut is null when airmType is -1.
        AIRadioMessageManager.NT_RemoveRadioCallAnyBoth(radioMessageOut, GetAIPlayerIDTarget(), timeStamp);
    }

    /// <summary>
    /// Detaches the event by resetting EventID to -1, then refreshes each member's UI.
    /// </summary>
    public void RemoveAIEvent()
    {
        EventID = -1;

        foreach (Npc npc in Npcs)
        {
            npc.UpdateUI();
        }

        foreach (Animal animal in Animals)
        {
            animal.UpdateUI();
        }
    }

    /// <summary>
    /// Captives get CAPTIVE_FLEE, with their check block set to the nearest border point; other
    /// NPCs and all animals get CAPTIVE_HUNT. State changes run on every peer, while jobs are
    /// created only on the server.
    /// </summary>
    public void STATESET_CaptivesFlee(AIEvent aiEvent)
    {
        AttackType = ATTACK_TYPE.CAPTIVES_FLEE;

        List<Npc> npcsCopy = new List<Npc>(Npcs);

        foreach (Npc npc in npcsCopy)
        {
            if (npc.NpcStatusController.IsCaptive())
            {
                AICCreatureStateController.ChangeState(npc, JOB_STATE.CAPTIVE_FLEE);
                npc.CreatureCombatController.SetFleeingCaptive(true);

                // Called for its effect of storing the nearest border block as the captive's check
                // block.
                TryGetTerrainBlockCaptiveFlee(npc);
            }
            else
            {

                AICCreatureStateController.ChangeState(npc, JOB_STATE.CAPTIVE_HUNT);
            }
            if (NTSettings.IsServer())
            {
                CreateJobBasedOnState(npc);
            }
        }

        List<Animal> animalsCopy = new List<Animal>(Animals);

        foreach (Animal npc in animalsCopy)
        {
            // all hunt
            AICCreatureStateController.ChangeState(npc, JOB_STATE.CAPTIVE_HUNT);
            if (NTSettings.IsServer())
            {
                CreateJobBasedOnState(npc);
            }
        }
    }

    /// <summary>
    /// Does nothing once the group is OVER, so leaving members are not pulled back into WAIT.
    /// Otherwise every member returns to WAIT and captives stop fleeing.
    /// </summary>
    public void STATESET_OverCaptivesFlee()
    {
        if (State == STATE.OVER)
        {
            return;
        }

        AttackType = ATTACK_TYPE.NONE;

        List<Npc> npcsCopy = new List<Npc>(Npcs);

        foreach (Npc npc in npcsCopy)
        {
            if (npc.NpcStatusController.IsCaptive())
            {
                AICCreatureStateController.ChangeState(npc, JOB_STATE.WAIT);
                npc.CreatureCombatController.SetFleeingCaptive(false);
            }
            else
            {

                // remove captive hunt
                AICCreatureStateController.ChangeState(npc, JOB_STATE.WAIT);
            }
            if (NTSettings.IsServer())
            {
                CreateJobBasedOnState(npc);
            }
        }

        List<Animal> animalsCopy = new List<Animal>(Animals);

        foreach (Animal npc in animalsCopy)
        {
            // remove all hunt
            AICCreatureStateController.ChangeState(npc, JOB_STATE.WAIT);
            if (NTSettings.IsServer())
            {
                CreateJobBasedOnState(npc);
            }
        }
    }

    /// <summary>
    /// Quests are removed on every peer. The rest runs on the server: the info controller executes
    /// with the leave-attacked flag, and each member targets its nearest border block. SetCRState
    /// then gives LEAVEMAP, or DEFEND in defence mode, and defending members get no new job here.
    /// </summary>
    public void STATESET_Over(long timeStamp)
    {
        State = STATE.OVER;
        AIQuestManager.RemoveAllQuestOfAIControllerInstant(this, AIQuestManager.QUEST_FAIL_REASON.EVENT_OVER, timeStamp);

        if (NTSettings.IsServer())
        {
            AICInfoController.TryExecute(this, isLeavedAttacked);

            List<Npc> npcsCopy = new List<Npc>(Npcs);

            // npcs
            foreach (Npc npc in npcsCopy)
            {
                TerrainBlock validBlockFlee = AIMF.TryGetNearestAIMapPointBorderTerrainBlock(npc.NpcMoveController.GetCurrentTerrainBlock(), npc.NpcMoveController.TPNL);
                AICCreatureStateController.SetTerrainBlockTarget(npc, validBlockFlee);
                AICCreatureStateController.SetTerrainBlockCheck(npc, validBlockFlee);
                SetCRState(npc);
                if (AttackType != ATTACK_TYPE.DEFEND)
                {
                    CreateJobBasedOnState(npc);
                }
                npc.UpdateUI();
            }

            //animals
            List<Animal> animalsCopy = new List<Animal>(Animals);

            foreach (Animal animal in animalsCopy)
            {
                TerrainBlock validBlockFlee = AIMF.TryGetNearestAIMapPointBorderTerrainBlock(animal.AnimalMoveController.GetCurrentTerrainBlock(), animal.AnimalMoveController.TPNL);
                AICCreatureStateController.SetTerrainBlockTarget(animal, validBlockFlee);
                AICCreatureStateController.SetTerrainBlockCheck(animal, validBlockFlee);
                SetCRState(animal);
                if (AttackType != ATTACK_TYPE.DEFEND)
                {
                    CreateJobBasedOnState(animal);
                }
                animal.UpdateUI();
            }

            // After the members have their new states and jobs, interaction jobs tied to this
            // controller are quit.
            NpcJobManager.TryQuitAllInteractionJobsAIController(this);
        }
    }

    /// <summary>
    /// Ignored while attacking or while captives flee, so defence cannot override those modes. The
    /// change is applied locally through the shared handler first, then the same packet is sent
    /// out.
    /// </summary>
    public void STATESET_Defend(bool isDefend)
    {
        if (AttackType == ATTACK_TYPE.ATTACK || AttackType == ATTACK_TYPE.CAPTIVES_FLEE)
        {
            return;
        }

        NTS_AINpcGroupAttackStateUpdate nts = new NTS_AINpcGroupAttackStateUpdate()
        {
            AIConrollerID = this.ID,
            TimeStamp = NTTimeManager.NTTimeGame,
            AttackState = (byte)(isDefend ? 1 : 0)
        };
        NTAINpcGroupAttackStateUpdate(nts);
        NetworkAISpawnManager.SendAINpcGroupAttackStateUpdateServer(nts);
    }

    public static void NTAINpcGroupAttackStateUpdateClient(NTS_AINpcGroupAttackStateUpdate nts)
    {
        NTAINpcGroupAttackStateUpdate(nts);
    }

    /// <summary>
    /// Shared by server and clients; an unknown controller ID makes it a no-op. Captives keep their
    /// combat state, every member gets its job state from SetCRState, and only the server creates
    /// jobs.
    /// </summary>
    private static void NTAINpcGroupAttackStateUpdate(NTS_AINpcGroupAttackStateUpdate nts)
    {
        AIControllerNpcGroup controller = AINpcManager.GetAIControllerAs<AIControllerNpcGroup>(nts.AIConrollerID);
        if (controller == null)
        {
            return;
        }

        // set new state
        controller.AttackType = (ATTACK_TYPE)nts.AttackState;

        // npcs
        List<Npc> npcsCopy = new List<Npc>(controller.Npcs);

        foreach (Npc npc in npcsCopy)
        {
            if (!npc.NpcStatusController.IsCaptive())
            {
                // DEFEND turns combat on for non-captives, and NONE turns it off.
                npc.CreatureCombatController.SetCombatState((controller.AttackType == ATTACK_TYPE.DEFEND));
            }
            controller.SetCRState(npc);

            if (NTSettings.IsServer())
            {
                controller.CreateJobBasedOnState(npc);
            }
        }

        // animals
        List<Animal> animalsCopy = new List<Animal>(controller.Animals);

        foreach (Animal animal in animalsCopy)
        {
            if (!animal.AnimalStatusController.IsCaptive())
            {
                animal.CreatureCombatController.SetCombatState((controller.AttackType == ATTACK_TYPE.DEFEND));
            }
            controller.SetCRState(animal);

            if (NTSettings.IsServer())
            {
                controller.CreateJobBasedOnState(animal);
            }
        }
    }

    /// <summary>
    /// Ends the event in attack mode. It removes quests, adds hostile IDs, rebuilds faction data
    /// for this AI player, and reassigns every member to nts.AIPlayerIDNew with its TPNL reset
    /// before job states change. Captives then flee, and everyone else leaves the map with combat
    /// on, which makes CreateJobBasedOnState take its attack path.
    /// </summary>
    public void STATESET_AttackAndTurnHostile(NTS_AINpcGroupTurnHostile nts)
    {
        AttackType = ATTACK_TYPE.ATTACK;
        State = STATE.OVER;
        

        AIQuestManager.RemoveAllQuestOfAIControllerInstant(this, AIQuestManager.QUEST_FAIL_REASON.EVENT_OVER, nts.TimeStamp);

        AICFactionController.TryAddHostileIDs(new List<int>(nts.AIPlayerIDsHostileTo));

        AIFactionManager.TryReCreateFRCs(AIPlayerThis.OwnerID);

        foreach (Npc npc in Npcs)
        {
            MainManager.NpcManager.ReAssignNpcOwner(npc, nts.AIPlayerIDNew, nts.Seed, nts.TimeStamp);

            // Reset team ids
            AIF.ResetTPNLOfNpc(npc);
        }

        foreach (Animal animal in Animals)
        {
            NpcManager.ReAssignAnimalOwner(animal, nts.AIPlayerIDNew);

            // Reset team ids
            AIF.ResetTPNLOfNpc(animal);
        }

        AIRelationShipManager.TurnNpcGroupHostile(Npcs, nts.TimeStamp);

        // captives after
        List<Npc> npcsCopy = new List<Npc>(Npcs);
        // npcs
        foreach (Npc npc in npcsCopy)
        {
            if (npc.NpcStatusController.IsCaptive())
            {
                AICCreatureStateController.ChangeState(npc, JOB_STATE.CAPTIVE_FLEE);
                npc.CreatureCombatController.SetFleeingCaptive(true);

                TryGetTerrainBlockCaptiveFlee(npc);
            }
            else
            {

                AICCreatureStateController.ChangeState(npc, JOB_STATE.LEAVEMAP);
                npc.CreatureCombatController.SetCombatState(true);
            }

            if (NTSettings.IsServer())
            {
                CreateJobBasedOnState(npc);
            }
        }

        //animals
        List<Animal> animalsCopy = new List<Animal>(Animals);

        foreach (Animal animal in animalsCopy)
        {
            AICCreatureStateController.ChangeState(animal, JOB_STATE.LEAVEMAP);
            animal.CreatureCombatController.SetCombatState(true);
            if (NTSettings.IsServer())
            {
                CreateJobBasedOnState(animal);
            }
        }
    }

    /// <summary>
    /// Maps group mode to a job state. DEFEND mode wins; otherwise members WAIT while the event
    /// runs and LEAVEMAP once it is OVER.
    /// </summary>
    public void SetCRState(Creature creature)
    {
        if (AttackType == ATTACK_TYPE.DEFEND)
        {
            AICCreatureStateController.ChangeState(creature, JOB_STATE.DEFEND);
        }
        else
        {
            if (State == STATE.WAIT)
            {
                AICCreatureStateController.ChangeState(creature, JOB_STATE.WAIT);
            }
            else
            {
                AICCreatureStateController.ChangeState(creature, JOB_STATE.LEAVEMAP);
            }
        }
    }

    /// <summary>
    /// Set when a LEAVE_ATTACKED trigger fires and passed to AICInfoController.TryExecute in
    /// STATESET_Over.
    /// </summary>
    private bool isLeavedAttacked = false;

    /// <summary>
    /// Server-only job picker for an NPC. CR_CheckWait runs first, so an NPC that has reached its
    /// check block switches to WAIT before the state is read. Each branch tries jobs in priority
    /// order and returns on the first one sent; if none is sent, the NPC falls through to the
    /// default watch job at the end.
    /// </summary>
    private void CreateJobBasedOnState(Npc npc, bool isStart = false)
    {
        if (!NTSettings.IsServer())
        {
            return;
        }

        // check attack stuff
        if (!AICF.AICF_IsJobSearchValid(npc))
        {
            return;
        }

        CR_CheckWait(npc);

        JOB_STATE aiCState = AICCreatureStateController.GetState<JOB_STATE>(npc);
        if (aiCState == JOB_STATE.GO_TO)
        {
            // Can re-target the whole group and restart every member's GO_TO job when the current
            // target block has no nav level.
            TrySearchNewLocationPointIfRequired(npc);

            if (CheckConsumeJob(npc))
            {
                JobSelectInfo jobSelectInfoDrinking = CreatureJobConsume.SearchNpcJobDrinking(npc);
                if (!jobSelectInfoDrinking.IsInvalid())
                {
                    MainManager.NetworkMainManager.NetworkNpcJobManager.SendCreatureJobConsumeInit((NTS_CreatureJobConsumeInit)jobSelectInfoDrinking.NTS);
                    return;
                }
            }

            if (AICF.AICF_TryEquipLostWeapon(npc))
            {
                return;
            }

            // Captives use the captive wait time on arrival; other NPCs use the normal wait time.
            JobSelectInfo jobSelectInfo = CreatureJobGoToTerrainBlock.CreateJobSelectInfoNpcTargetRadius(npc, AICLocationController.TerrainBlockTarget, 2, npc.NpcStatusController.IsCaptive() ? AICLocationController.GetWaitTimeCaptives() : AICLocationController.GetWaitTime(), 4, null);
            if (!jobSelectInfo.IsInvalid())
            {
                // The check block becomes the destination the path navigator actually chose within
                // the radius. That way CR_CheckWait detects arrival at that block and not only at
                // the nominal target.
                AICCreatureStateController.SetTerrainBlockCheck(npc, NTS_PathNavigatorInit.ConvertToTerrainBlockTarget(((NTS_CreatureJobGoToTerrainBlockInit)jobSelectInfo.NTS).NTS_NpcJobNpcInit.NTS_PathNavigatorInit));
                
                // JVF.IS_IGNORE_NT_INIT is a static flag raised only around this one send during a
                // start. It is cleared right after so later sends are unaffected.
                if (isStart)
                {
                    JVF.IS_IGNORE_NT_INIT = true;
                }
                MainManager.NetworkMainManager.NetworkNpcJobManager.SendJobGoToTerrainBlock((NTS_CreatureJobGoToTerrainBlockInit)jobSelectInfo.NTS);
                if (isStart)
                {
                    JVF.IS_IGNORE_NT_INIT = false;
                }
                return;
            }
        }
        else if (aiCState == JOB_STATE.WAIT)
        {
            TrySearchNewLocationPointIfRequired(npc);

            // Captives wait beside the trader, and this check runs before drinking, feeding and
            // every other WAIT job.
            if (CheckCaptiveWaitJob(npc))
            {
                return;
            }

            if (CheckConsumeJob(npc))
            {
                JobSelectInfo jobSelectInfoDrinking = CreatureJobConsume.SearchNpcJobDrinking(npc);
                if (!jobSelectInfoDrinking.IsInvalid())
                {
                    MainManager.NetworkMainManager.NetworkNpcJobManager.SendCreatureJobConsumeInit((NTS_CreatureJobConsumeInit)jobSelectInfoDrinking.NTS);
                    return;
                }
            }

            // After drinking, WAIT tries supply-bag feeding, re-equipping, quest-marked weapons,
            // free time, petting animals and market tables, in that order.
            if (AICF.AICF_CreateDefaultJobFeedAnimalSupplyBag(npc))
            {
                return;
            }

            if (AICF.AICF_TryEquipLostWeapon(npc))
            {
                return;
            }

            if (AICF.AICF_TrySearchQuestMarkedWeapon(npc, GetAIPlayerIDTarget()))
            {
                return;
            }

            if (CheckFreeTimeJob(npc))
            {
                return;
            }

            if (AICF.AICF_CreateDefaultJobPetAnimal(npc))
            {
                return;
            }

            if (AIAT.SearchMarketTableJobForNpc(npc, GetAIPlayerIDTarget()))
            {
                return;
            }

            // Final WAIT fallback: a go-to job toward the group's target block with radius 0 and
            // the normal wait time.
            JobSelectInfo jobSelectInfo = CreatureJobGoToTerrainBlock.CreateJobSelectInfoNpcTargetRadius(npc, AICLocationController.TerrainBlockTarget, 0, AICLocationController.GetWaitTime(), 4, null);
            if (!jobSelectInfo.IsInvalid())
            {
                MainManager.NetworkMainManager.NetworkNpcJobManager.SendJobGoToTerrainBlock((NTS_CreatureJobGoToTerrainBlockInit)jobSelectInfo.NTS);
                return;
            }
        }
        else if (aiCState == JOB_STATE.DEFEND)
        {
            // Captives stay out of combat even in defence.
            if (!npc.NpcStatusController.IsCaptive())
            {
                npc.CreatureCombatController.SetCombatState(true);
            }

            if (AICF.AICF_TryEquipLostWeapon(npc))
            {
                return;
            }

            // Tries an attack based on the group's NPCs. If none starts, the NPC holds its own
            // current block with the normal wait time instead of the group target.
            if (AIAT.TryAttackStatusControllerTargetOfAnyMember(npc, Npcs))
            {
                return;
            }

            JobSelectInfo jobSelectInfo = CreatureJobGoToTerrainBlock.CreateJobSelectInfoNpcTargetRadius(npc, npc.NpcMoveController.GetCurrentTerrainBlock(), 0, AICLocationController.GetWaitTime(), 4, null);
            if (!jobSelectInfo.IsInvalid())
            {
                MainManager.NetworkMainManager.NetworkNpcJobManager.SendJobGoToTerrainBlock((NTS_CreatureJobGoToTerrainBlockInit)jobSelectInfo.NTS);
                return;
            }
        }
        else if (aiCState == JOB_STATE.CAPTIVE_FLEE)
        {
            // Recomputes the nearest border block from the current position each time a job is
            // needed, updating the check block with it.
            TerrainBlock validBlockFlee = TryGetTerrainBlockCaptiveFlee(npc);

            

            JobSelectInfo jobSelectInfo = CreatureJobGoToTerrainBlock.CreateJobSelectInfoNpcTarget(npc, validBlockFlee);
            if (!jobSelectInfo.IsInvalid())
            {
                MainManager.NetworkMainManager.NetworkNpcJobManager.SendJobGoToTerrainBlock((NTS_CreatureJobGoToTerrainBlockInit)jobSelectInfo.NTS);
                return;
            }
        }
        else if (aiCState == JOB_STATE.CAPTIVE_HUNT)
        {
            // Living captives are shuffled, so the order in which they are tried differs between
            // calls. For each captive a ranged attack is tried before a melee one, and the first
            // attack that starts ends the search.
            List<Npc> caps = GetNpcsCaptiveAlive();
            TRandom.ShuffleListRandom<Npc>(caps);
            foreach (var cap in caps)
            {
                bool isAttacking = false;
                isAttacking = AIAT.TryAttackRangeHuntDirectServer(npc, cap);
                if (isAttacking)
                {
                    return;
                }
                isAttacking = AIAT.TryAttackMeleeHuntDirectServer(npc, cap);
                if (isAttacking)
                {
                    return;
                }
            }
        }
        else if (aiCState == JOB_STATE.LEAVEMAP)
        {

            // Fills in a leave block only when the creature has none. In attack mode a missing
            // result is searched again with a wider setting.
            SearchNewLeaveMapBlockIfRequired(npc, AttackType == ATTACK_TYPE.ATTACK);

            // Attack order: combat on, a weapon search, moving to the leave block with the WATCH
            // command, doors on the way, any build component of any AI player, and finally a
            // 5-second default job.
            if (AttackType == ATTACK_TYPE.ATTACK)
            {
                // npc put for attack, attack only the guard towers on the way
                if (!npc.NpcStatusController.IsCaptive())
                {
                    npc.CreatureCombatController.SetCombatState(true);
                }

                if (AICF.AICF_TrySearchWeapon(npc, 20f, AICF.WEAPON_PLAYERS_SEARCH_MODE.DEFAULT_AND_AICONTROLLER_FACTION, AICF.WEAPON_AREA_SEARCH_MODE.RADIUS, true))
                {
                    return;
                }

                JobSelectInfo jobSelectInfo = CreatureJobGoToTerrainBlock.CreateJobSelectInfoNpcTarget(npc, AICCreatureStateController.GetTerrainBlockTarget(npc), CreatureJobGoToTerrainBlock.COMMAND_TYPE.WATCH);
                if (!jobSelectInfo.IsInvalid())
                {
                    MainManager.NetworkMainManager.NetworkNpcJobManager.SendJobGoToTerrainBlock((NTS_CreatureJobGoToTerrainBlockInit)jobSelectInfo.NTS);
                    return;
                }

                bool isAttacking = AIAT.AIC_NpcGroup_TryAttackDoorOnWay(npc, AICCreatureStateController.GetTerrainBlockTarget(npc));

                if (isAttacking)
                {
                    return;
                }

                isAttacking = AIAT.AIC_All_GetBuildComponentToAttack(npc, AIPlayerManager.GetAllAIPlayerIDs());
                if (isAttacking)
                {
                    return;
                }

                // if nothing do wait
                CR_CreateDefaultJob(npc, 5f);
                return;
            }
            else
            {
                // Outside attack mode the NPC just walks to its leave block with the default
                // command.
                JobSelectInfo jobSelectInfo = CreatureJobGoToTerrainBlock.CreateJobSelectInfoNpcTarget(npc, AICCreatureStateController.GetTerrainBlockTarget(npc));
                if (!jobSelectInfo.IsInvalid())
                {
                    MainManager.NetworkMainManager.NetworkNpcJobManager.SendJobGoToTerrainBlock((NTS_CreatureJobGoToTerrainBlockInit)jobSelectInfo.NTS);
                    return;
                }
            }
        }

        CR_CreateDefaultJob(npc);

    }

    /// <summary>
    /// Animal version of the job picker. It has no consuming, quest or captive-wait steps and keeps
    /// the same fallthrough to the default watch job.
    /// </summary>
    private void CreateJobBasedOnState(Animal animal, bool isStart = false)
    {
        if (!NTSettings.IsServer())
        {
            return;
        }

        // check attack stuff
        if (!AICF.AICF_IsJobSearchValid(animal))
        {
            return;
        }

        CR_CheckWait(animal);

        JOB_STATE aiCState = AICCreatureStateController.GetState<JOB_STATE>(animal);
        if (aiCState == JOB_STATE.GO_TO)
        {
            TrySearchNewLocationPointIfRequired(animal);

            // An animal that wants petting does that instead of walking on; the check uses its
            // current block.
            if (AIAT.AIC_GENERAL_TryUpdateWantPet(animal, Creature.TryGetMoveControllerOfCreature(animal).GetCurrentTerrainBlock()))
            {
                return;
            }

            JobSelectInfo jobSelectInfo = CreatureJobGoToTerrainBlock.CreateJobSelectInfoNpcTargetRadius(animal, AICLocationController.TerrainBlockTarget, 105, AICLocationController.GetWaitTime(), 4, null);
            if (!jobSelectInfo.IsInvalid())
            {
                AICCreatureStateController.SetTerrainBlockCheck(animal, NTS_PathNavigatorInit.ConvertToTerrainBlockTarget(((NTS_CreatureJobGoToTerrainBlockInit)jobSelectInfo.NTS).NTS_NpcJobNpcInit.NTS_PathNavigatorInit));

                if (isStart)
                {
                    JVF.IS_IGNORE_NT_INIT = true;
                }
                MainManager.NetworkMainManager.NetworkNpcJobManager.SendJobGoToTerrainBlock((NTS_CreatureJobGoToTerrainBlockInit)jobSelectInfo.NTS);
                if (isStart)
                {
                    JVF.IS_IGNORE_NT_INIT = false;
                }
                return;
            }
        }
        else if (aiCState == JOB_STATE.WAIT)
        {
            TrySearchNewLocationPointIfRequired(animal);

            if (AIAT.AIC_GENERAL_TryUpdateWantPet(animal, Creature.TryGetMoveControllerOfCreature(animal).GetCurrentTerrainBlock()))
            {
                return;
            }

            // Following the owner is tried before idling at the group's target block.
            if (AICF.TryCreateJobFollowOwner(animal))
            {
                return;
            }

            JobSelectInfo jobSelectInfo = CreatureJobGoToTerrainBlock.CreateJobSelectInfoNpcTargetRadius(animal, AICLocationController.TerrainBlockTarget, 0, AICLocationController.GetWaitTime(), 4, null);
            if (!jobSelectInfo.IsInvalid())
            {
                MainManager.NetworkMainManager.NetworkNpcJobManager.SendJobGoToTerrainBlock((NTS_CreatureJobGoToTerrainBlockInit)jobSelectInfo.NTS);
                return;
            }
        }
        else if (aiCState == JOB_STATE.DEFEND)
        {

            // Defence idles the animal on its own current block.
            JobSelectInfo jobSelectInfo = CreatureJobGoToTerrainBlock.CreateJobSelectInfoNpcTargetRadius(animal, animal.AnimalMoveController.GetCurrentTerrainBlock(), 0, AICLocationController.GetWaitTime(), 4, null);
            if (!jobSelectInfo.IsInvalid())
            {
                MainManager.NetworkMainManager.NetworkNpcJobManager.SendJobGoToTerrainBlock((NTS_CreatureJobGoToTerrainBlockInit)jobSelectInfo.NTS);
                return;
            }
        }
        else if (aiCState == JOB_STATE.CAPTIVE_FLEE)
        {
            // needed for not owner captives
            // dont do anything
        }
        else if (aiCState == JOB_STATE.CAPTIVE_HUNT)
        {
            // needed for owner captives
            List<Npc> caps = GetNpcsCaptiveAlive();
            TRandom.ShuffleListRandom<Npc>(caps);
        }
        else if (aiCState == JOB_STATE.LEAVEMAP)
        {
            SearchNewLeaveMapBlockIfRequired(animal, AttackType == ATTACK_TYPE.ATTACK);

            // Same attack order as for NPCs, without the weapon search; the watch job is created
            // with 101 as an extra argument.
            if (AttackType == ATTACK_TYPE.ATTACK)
            {
                animal.CreatureCombatController.SetCombatState(true);

                JobSelectInfo jobSelectInfo = CreatureJobGoToTerrainBlock.CreateJobSelectInfoNpcTarget(animal, AICCreatureStateController.GetTerrainBlockTarget(animal), CreatureJobGoToTerrainBlock.COMMAND_TYPE.WATCH, 101);
                if (!jobSelectInfo.IsInvalid())
                {
                    MainManager.NetworkMainManager.NetworkNpcJobManager.SendJobGoToTerrainBlock((NTS_CreatureJobGoToTerrainBlockInit)jobSelectInfo.NTS);
                    return;
                }

                bool isAttacking = AIAT.AIC_NpcGroup_TryAttackDoorOnWay(animal, AICCreatureStateController.GetTerrainBlockTarget(animal));

                if (isAttacking)
                {
                    return;
                }

                isAttacking = AIAT.AIC_All_GetBuildComponentToAttack(animal, AIPlayerManager.GetAllAIPlayerIDs());
                if (isAttacking)
                {
                    return;
                }

                // if nothing do wait
                CR_CreateDefaultJob(animal, 5f);
                return;
            }
            else
            {
                JobSelectInfo jobSelectInfo = CreatureJobGoToTerrainBlock.CreateJobSelectInfoNpcTarget(animal, AICCreatureStateController.GetTerrainBlockTarget(animal), CreatureJobGoToTerrainBlock.COMMAND_TYPE.NORMAL, 101);
                if (!jobSelectInfo.IsInvalid())
                {
                    MainManager.NetworkMainManager.NetworkNpcJobManager.SendJobGoToTerrainBlock((NTS_CreatureJobGoToTerrainBlockInit)jobSelectInfo.NTS);
                    return;
                }
            }
        }

        CR_CreateDefaultJob(animal);
    }

    public override bool OnUnHatchServerZ(object removeObject)
    {
        return base.OnUnHatchServerZ(removeObject);
    }

    public override bool OnLeaveMapServerZ(object removeObject)
    {
        return base.OnLeaveMapServerZ(removeObject);
    }

    #endregion

    #region sub jobs

    private bool DF_TryCreateLeaveMapJob(Creature creature)
    {
        if (AICF.AICF_TryCreateLeaveJobDefault(creature, AICCreatureStateController.GetTerrainBlockLeave(creature)))
        {
            return true;
        }
        return false;
    }

    private void TryResetTerrainBlockLeave(Creature creature)
    {
        AICF.AICF_TryResetTerrainBlockLeaveDefault(creature, AICCreatureStateController, AICCreatureStateController.GetTerrainBlockLeave(creature));
    }

    /// <summary>
    /// Finds the trader among the NPCs, taking the last one flagged if there are several. It sends
    /// the captive to wait near that trader's current block with the captive wait time. Returns
    /// false for non-captives, when there is no trader, or when no job can be made.
    /// </summary>
    private bool CheckCaptiveWaitJob(Npc npc)
    {
        if (!npc.NpcStatusController.IsCaptive())
        {
            return false;
        }

        Npc traderNpc = null;

        foreach (Npc check in Npcs)
        {
            if (check.NpcTradeController.IsNpcTrader)
            {
                traderNpc = check;
            }
        }

        if (traderNpc == null)
        {
            return false;
        }

        JobSelectInfo jobSelectInfo = CreatureJobGoToTerrainBlock.CreateJobSelectInfoNpcTargetRadius(npc, traderNpc.NpcMoveController.GetCurrentTerrainBlock(), 0, AICLocationController.GetWaitTimeCaptives(), 7, null);

        if (!jobSelectInfo.IsInvalid())
        {
            MainManager.NetworkMainManager.NetworkNpcJobManager.SendJobGoToTerrainBlock((NTS_CreatureJobGoToTerrainBlockInit)jobSelectInfo.NTS);
            return true;
        }

        return false;
    }

    /// <summary>
    /// Runs only when a target block exists but has no TerrainNavLevel. It picks a valid point near
    /// that block, switches the group target, and restarts every member in GO_TO. Each restart
    /// calls this method again, and those nested calls return early only if the new block has a
    /// TerrainNavLevel.
    /// </summary>
    private void TrySearchNewLocationPointIfRequired(Creature creature)
    {
        if (AICLocationController.TerrainBlockTarget == null)
        {
            return;
        }

        
        if (AICLocationController.TerrainBlockTarget.TerrainNavLevel != null)
        {
            return;
        }

        TerrainBlock newlocation = AIMF.GetValidAIMapPointInNear(creature, AICLocationController.TerrainBlockTarget, creature.LinkedMoveController.TPNL, GetAIPlayerIDTarget(), 10);

        if (newlocation == null)
        {
            return;
        }

        Log.Writeln(Log.INFO, "AIControllerNpcGroup: New Location point set!" + newlocation.TerrainBlockIndex);
        AICLocationController.TerrainBlockTarget = newlocation;

        List<Npc> npcsCopy = new List<Npc>(Npcs);

        foreach (Npc npc in npcsCopy)
        {
            AICCreatureStateController.SetTerrainBlockTarget(npc, newlocation);
            AICCreatureStateController.SetTerrainBlockCheck(npc, newlocation);
            AICCreatureStateController.ChangeState(npc, JOB_STATE.GO_TO);
            CreateJobBasedOnState(npc, true);
        }

        List<Animal> animalsCopy = new List<Animal>(Animals);

        foreach (Animal npc in animalsCopy)
        {
            AICCreatureStateController.SetTerrainBlockTarget(npc, newlocation);
            AICCreatureStateController.SetTerrainBlockCheck(npc, newlocation);
            AICCreatureStateController.ChangeState(npc, JOB_STATE.GO_TO);
            CreateJobBasedOnState(npc, true);
        }
    }

    /// <summary>
    /// Leaves an existing target untouched. It sets the target and check block even when no border
    /// block was found, so both can end up null.
    /// </summary>
    private void SearchNewLeaveMapBlockIfRequired(Creature creature, bool isAttack)
    {
        if (AICCreatureStateController.GetTerrainBlockTarget(creature) != null)
        {
            return;
        }

        TerrainBlock newLocation = AIMF.TryGetNearestAIMapPointBorderTerrainBlock(creature.LinkedMoveController.GetCurrentTerrainBlock(), creature.LinkedMoveController.TPNL);

        if (newLocation == null && isAttack)
        {
            // Second try for attacking groups, passing uint.MaxValue in place of the creature's
            // TPNL.
            newLocation = AIMF.TryGetNearestAIMapPointBorderTerrainBlock(creature.LinkedMoveController.GetCurrentTerrainBlock(), uint.MaxValue);
        }

        AICCreatureStateController.SetTerrainBlockTarget(creature, newLocation);
        AICCreatureStateController.SetTerrainBlockCheck(creature, newLocation);
    }

    /// <summary>
    /// Stores only the check block and leaves the target block unchanged; callers move the captive
    /// to the returned block directly.
    /// </summary>
    private TerrainBlock TryGetTerrainBlockCaptiveFlee(Npc npc)
    {
        TerrainBlock validBlockFlee = AIMF.TryGetNearestAIMapPointBorderTerrainBlock(npc.NpcMoveController.GetCurrentTerrainBlock(), npc.NpcMoveController.TPNL);

        AICCreatureStateController.SetTerrainBlockCheck(npc, validBlockFlee);

        return validBlockFlee;
    }

    /// <summary>
    /// A time of -1 means the location controller's normal wait time; the attack paths pass 5f.
    /// </summary>
    private void CR_CreateDefaultJob(Creature creature, float time = -1)
    {
        JobSelectInfo jobSelectInfo = CreatureJobGoToTerrainBlock.CreateJobSelectInfoNpcWatchCheck(creature, 0, time == -1 ? AICLocationController.GetWaitTime() : time);
        if (!jobSelectInfo.IsInvalid())
        {
            MainManager.NetworkMainManager.NetworkNpcJobManager.SendJobGoToTerrainBlock((NTS_CreatureJobGoToTerrainBlockInit)jobSelectInfo.NTS);
            return;
        }
    }

    /// <summary>
    /// Example: with a threshold of 0.5 and a current value of 0.2 for the related effect it
    /// returns true, and the caller searches for a drinking job. No event, or a RelatedSE of -1,
    /// gives false.
    /// </summary>
    private bool CheckConsumeJob(Npc npc)
    {
        AIEvent aiEvent = AIEventManager.GetAIEventByID(EventID);
        if (aiEvent == null || aiEvent.ItemAIEvent.AIEventConsumeInfo.RelatedSE == -1)
        {
            return false;
        }

        float seCurrent = StatusManager.GetSEPoisoningValue(npc.NpcStatusController, aiEvent.ItemAIEvent.AIEventConsumeInfo.RelatedSE);

        return seCurrent < aiEvent.ItemAIEvent.AIEventConsumeInfo.TreshHold;
    }

    /// <summary>
    /// Free-time jobs are only for non-captive NPCs of an active event during their FREETIME hour.
    /// The community room is tried before free entertainment, both with 0.65f.
    /// </summary>
    public bool CheckFreeTimeJob(Npc npc)
    {
        if (npc.NpcStatusController.IsCaptive())
        {
            return false;
        }

        AIEvent aiEvent = AIEventManager.GetAIEventByID(EventID);
        if (aiEvent == null || npc.NpcStatusController.StatusScheduleController.GetHourTypeAtTimeStamp(NTTimeManager.NTTimeGame) != StatusScheduleController.HOUR_TYPE.FREETIME)
        {
            return false;
        }

        bool called = false;

        called = AIAT.SearchEntertainmentJobCommunityRoom(npc, GetAIPlayerIDTarget(), 0.65f);
        if (called)
        {
            return true;
        }

        called = AIAT.SearchEntertainmentJobFree(npc, GetAIPlayerIDTarget(), 0.65f);
        if (called)
        {
            return true;
        }

        return called;
    }

    /// <summary>
    /// The GO_TO to WAIT switch happens only when the creature stands exactly on its check block.
    /// </summary>
    private void CR_CheckWait(Creature creature)
    {
        JOB_STATE aiCState = AICCreatureStateController.GetState<JOB_STATE>(creature);

        if (aiCState == JOB_STATE.GO_TO)
        {
            if (creature.LinkedMoveController.GetCurrentTerrainBlock() == AICCreatureStateController.GetTerrainBlockCheck(creature))
            {
                AICCreatureStateController.ChangeState(creature, JOB_STATE.WAIT);
            }
        }
    }

    #endregion

    #region removing

    /// <summary>
    /// Returns the shared npcsReturn buffer, cleared and refilled on each call.
    /// </summary>
    public List<Npc> GetNpcsCaptives()
    {
        npcsReturn.Clear();

        foreach (Npc npc in Npcs)
        {
            if (npc.NpcStatusController.IsCaptive())
            {
                npcsReturn.Add(npc);
            }
        }
        return npcsReturn;
    }

    public List<Npc> GetNpcsCaptiveAlive()
    {
        npcsReturn.Clear();

        foreach (Npc npc in Npcs)
        {
            if (npc.NpcStatusController.IsCaptive() && npc.NpcStatusController.IsAlive())
            {
                npcsReturn.Add(npc);
            }
        }
        return npcsReturn;
    }

    /// <summary>
    /// A removed member's max health is added as dead damage to the trigger controller, and its
    /// state entry is dropped; the max counts stay as they were. The as-cast results are tested
    /// directly as conditions through the creature type's bool conversion.
    /// </summary>
    public override void RemoveSomething(object removeObject, long timeStamp)
    {
        if (removeObject as Npc)
        {
            Npc npc = (Npc)removeObject;
            Npcs.Remove(npc);
            AICEventTriggerController.AddDeadDamage(npc.NpcStatusController.MaxHealth);
            AICCreatureStateController.RemoveEntry(npc);
        }
        else if (removeObject as Animal)
        {
            Animal animal = (Animal)removeObject;
            Animals.Remove(animal);
            AICEventTriggerController.AddDeadDamage(animal.AnimalStatusController.MaxHealth);
            AICCreatureStateController.RemoveEntry(animal);
        }
    }

    #endregion

    #region DMG calcs

    /// <summary>
    /// While captives flee, damage to a captive NPC is recorded under player ID -1 instead of the
    /// real dealer. All other damage goes to the dealer's ID.
    /// </summary>
    public override void AddDamageDealerInfoCreatue(object attackObject, int aiPlayerIDDamageDealer, float damage)
    {
        if (AttackType == ATTACK_TYPE.CAPTIVES_FLEE && attackObject is Npc)
        {
            Npc npc = (attackObject as Npc);
            if (npc.NpcStatusController.IsCaptive())
            {
                AICEventTriggerController.AddDamageDealerInfo(-1, damage);
                return;
            }
        }
        AICEventTriggerController.AddDamageDealerInfo(aiPlayerIDDamageDealer, damage);
    }

    public override void AddKillInfoCreatue(object attackObject, int aiPlayerIDDamageDealer)
    {
        AICEventTriggerController.AddKillInfo(aiPlayerIDDamageDealer);
    }

    /// <summary>
    /// Taking equipment is recorded through the same AddKillInfo call as a kill.
    /// </summary>
    public override void AddTookEquipementInfoCreatue(int aiPlayerIDDamageDealer)
    {
        AICEventTriggerController.AddKillInfo(aiPlayerIDDamageDealer);
    }
    #endregion

    /// <summary>
    /// A creature counts as busy only while its group is in captive-flee mode; creatures not in an
    /// AIControllerNpcGroup give false.
    /// </summary>
    public static bool IsNpcBusy(Creature creature)
    {
        AIControllerNpcGroup aicController = GetController(creature);
        if (aicController == null)
        {
            return false;
        }
        return aicController.AttackType == ATTACK_TYPE.CAPTIVES_FLEE;
    }

    /// <summary>
    /// A group counts as destroyed once both member lists are empty.
    /// </summary>
    public override bool IsDestoyed()
    {
        return Npcs.Count == 0 && Animals.Count == 0;
    }

    /// <summary>
    /// True only when every member reports server network init; an empty group returns true.
    /// </summary>
    public override bool IsNTInitServer()
    {
        foreach (Npc creature in Npcs)
        {
            if (!creature.IsNTInitServer())
            {
                return false;
            }
        }
        foreach (Animal creature in Animals)
        {
            if (!creature.IsNTInitServer())
            {
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// Clears and refills the base class's shared list, so the returned list is overwritten by the
    /// next call.
    /// </summary>
    public override List<int> GetCreatureInitIDList()
    {
        creatureSpawnIdsDontForgetClearAtBegin.Clear();

        foreach (Npc creature in Npcs)
        {
            creatureSpawnIdsDontForgetClearAtBegin.Add(creature.NTIdentity.ID);
        }

        foreach (Animal creature in Animals)
        {
            creatureSpawnIdsDontForgetClearAtBegin.Add(creature.NTIdentity.ID);
        }
        return creatureSpawnIdsDontForgetClearAtBegin;
    }

    /// <summary>
    /// Returns the creature's controller only when it is an AIControllerNpcGroup. Any other
    /// controller or object type yields null.
    /// </summary>
    private static AIControllerNpcGroup GetController(object referencedObject)
    {
        if (referencedObject as Npc)
        {
            Npc creature = referencedObject as Npc;

            if (creature.AIController is AIControllerNpcGroup)
            {
                return (AIControllerNpcGroup)creature.AIController;
            }
        }
        else if (referencedObject as Animal)
        {
            Animal creature = referencedObject as Animal;
            if (creature.AIController is AIControllerNpcGroup)
            {
                return (AIControllerNpcGroup)creature.AIController;
            }
        }
        return null;
    }

    /// <summary>
    /// Searches for a free guest bed slot within the given distance of the creature's position, for
    /// the group's target player. Returns null when the creature is not in such a group.
    /// </summary>
    public static BedNpcSlot TrySearchGuestBedServer(Creature creature, float distance)
    {
        AIControllerNpcGroup aiController = GetController(creature);
        if (aiController == null)
        {
            return null;
        }
        BedNpcSlot bedNpcSlot = AIF.SearchFreeBedNpcSlotGuest((creature as Npc), aiController.GetAIPlayerIDTarget(), creature.transform.position, distance);
        return bedNpcSlot;
    }

    /// <summary>
    /// Acts only for wanderer groups still in WAIT whose target player matches. The first alive NPC
    /// that yields a gathering point decides the new block. Members get new target and check
    /// blocks, but their job states and current jobs are left as they are.
    /// </summary>
    public void TryResetTerrainBlocksGatheringPoint(int aiPlayerIDTarget)
    {
        if (Type != TYPE.WANDERER && Type != TYPE.WANDERER)
        {
            return;
        }

        if (State != STATE.WAIT)
        {
            return;
        }

        if (GetAIPlayerIDTarget() != aiPlayerIDTarget)
        {
            return;
        }

        TerrainBlock newLocation = null;

        foreach (Npc npc in Npcs)
        {
            if (!npc.NpcStatusController.IsAlive())
            {
                continue;
            }
            newLocation = AIMF.GetValidTerrainBlockGatheringPoint(npc, aiPlayerIDTarget);
            if (newLocation != null)
            {
                break;
            }
        }

        if (newLocation != null)
        {
            Log.Writeln(Log.INFO, "AIControllerNpcGroup: New Location point set!" + newLocation.TerrainBlockIndex);
            AICLocationController.TerrainBlockTarget = newLocation;

            List<Npc> npcsCopy = new List<Npc>(Npcs);

            foreach (Npc npc in npcsCopy)
            {
                AICCreatureStateController.SetTerrainBlockTarget(npc, newLocation);
                AICCreatureStateController.SetTerrainBlockCheck(npc, newLocation);
            }

            List<Animal> animalsCopy = new List<Animal>(Animals);

            foreach (Animal npc in animalsCopy)
            {
                AICCreatureStateController.SetTerrainBlockTarget(npc, newLocation);
                AICCreatureStateController.SetTerrainBlockCheck(npc, newLocation);
            }
        }
    }

    public override bool CheckIfAIControllerHostile(int aiPlayerID)
    {
        return AICFactionController.IsHostileTo(aiPlayerID);
    }

    public override void AddAIControllerHostileIDs(List<int> aiPlayerIDs)
    {
        AICFactionController.TryAddHostileIDs(aiPlayerIDs);
    }

    public override List<int> GetAIPlayerIDsHostileTo()
    {
        return AICFactionController.AIPlayerIDsHostileTo;
    }

    public override void DestroyAfterRemove(long timeStamp)
    {
        base.DestroyAfterRemove(timeStamp);

        AIFactionManager.TryReCreateFRCs(AIPlayerThis.OwnerID);
    }

    /// <summary>
    /// Beyond the base call, only animals are handled. In attack or defence mode they re-enter
    /// combat and, on the server, get a new job. Otherwise they get an instant go-to job at their
    /// previous block, taken from the holding container's block if they were inside one.
    /// </summary>
    public override void OnSetAliveCreature(Creature creature, long timeStamp)
    {
        base.OnSetAliveCreature(creature, timeStamp);
        if (creature is Animal)
        {
            CreatureCombatController combatController = Creature.TryGetCombatControllerOfCreature(creature);
            MoveController moveController = Creature.TryGetMoveControllerOfCreature(creature);
            TerrainBlock aiCReaturePositionBefore = moveController.MoveControllerAsItemInfo.LinkedItemContainer == null ? moveController.GetCurrentTerrainBlock() : moveController.MoveControllerAsItemInfo.LinkedItemContainer.TerrainBlock;

            if (AttackType == ATTACK_TYPE.ATTACK || AttackType == ATTACK_TYPE.DEFEND)
            {
                combatController.SetCombatState(true);
                combatController.CombatViewController.UpdateViewControllerTargets();

                if (NTSettings.IsServer())
                {
                    SeachNewJobForServer(creature);
                }
                return;
            }
            else 
            {

                
                CreatureJobGoToTerrainBlock.InstantInit(creature, aiCReaturePositionBefore, timeStamp, CreatureJobGoToTerrainBlock.WAITTIME_DONOTHING);
                return;
            }
        }
    }
}
