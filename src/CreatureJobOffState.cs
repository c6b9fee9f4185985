/// <summary>
/// Runs a creature's passive job, in which it does nothing by its own choice: it lies dead or
/// immobilized, sleeps, rests or lies around in a bed slot, or sits in a space program slot. On the
/// server, SendCreateJobServer or SendCreateJobInstantServer builds an init message, applies it
/// locally through CreateFromNTS and broadcasts it. Creation clears the previous job, then ReInit
/// and UpdateStuff link the creature to the bed or space slot and set its stay pose. The server's
/// update ends the job when the space program is destroyed or the lay-around timer fires, and
/// FinishJob undoes the links. Save and Load keep the type, slot and component across sessions.
/// </summary>
public class CreatureJobOffState : CreatureJob
{
    /// <summary>
    /// Shared by every instance; ReInit hands it to the base job setup.
    /// </summary>
    public static JobInfo JobInfo = new JobInfo
    {
        TypeJob = typeof(CreatureJobGoToTerrainBlock),
        NpcJobIconType = NpcJobManager.NPCJOB_ICONTYPE.GO_THERE
    };
    /// <summary>
    /// PROGESSSTATE has only IDLE, and UpdateJobServer and GetDescriptionFromJob act only in that
    /// state.
    /// </summary>
    public CreatureJobOffState.PROGESSSTATE ProgressState;
    public CreatureJobOffState.TYPE Type;
    public BuildComponent BuildComponent;
    public BuildComponentBed BuildComponentBed;
    public BuildComponentSpaceProgram BuildComponentSpaceProgram;
    /// <summary>
    /// Index of the slot inside the bed or space program. Load replaces -1 with the NPC's current
    /// bed slot index, or 0 when the NPC has no bed slot.
    /// </summary>
    public int SlotIndex;
    /// <summary>
    /// Starts at 30000 ms, but ReInit resets its length to layAroundTime seconds in milliseconds.
    /// It is ticked only for BED_LAYAROUND.
    /// </summary>
    public NTTimerCoolDown NTTimerLayAround = new NTTimerCoolDown(30000L);

    public enum PROGESSSTATE
    {
        IDLE = 0
    }

    /// <summary>
    /// Values are sent as a byte in NTS_CreatureJobOffStateInit and cast back in CreateFromNTS, so
    /// the numbers must stay stable. IsInBed counts the four BED_ values as in bed; SPACESHIP uses
    /// the space program slot instead.
    /// </summary>
    public enum TYPE
    {
        DEAD = 0,
        IMMOBILIZED = 1,
        BED_IMMOBILIZED = 2,
        BED_REST = 3,
        BED_SLEEP = 4,
        SPACESHIP = 5,
        BED_LAYAROUND = 6
    }

    /// <summary>
    /// base.ReInit with the shared JobInfo comes first, because UpdateStuff then reads CurrentNpc
    /// and CurrentCreature.
    /// </summary>
    protected void ReInit(Creature creature, TerrainBlock terrainBlock, BuildComponent buildComponent, int slotIndex, CreatureJobOffState.TYPE type, float layAroundTime)
    {
        base.ReInit(creature, CreatureJobOffState.JobInfo);
        this.UpdateStuff(creature, terrainBlock, buildComponent, slotIndex, type);
        // Converts seconds to milliseconds: a layAroundTime of 45 gives a 45000 ms timer; 0 gives
        // a zero-length timer.
        this.NTTimerLayAround.ReInit(0L, (long)(layAroundTime * 1000f));
    }

    /// <summary>
    /// Must run after the job has its creature, since the slot fallback and the relinking below
    /// need CurrentNpc.
    /// </summary>
    public void Load(SaveCreatureJobOffState save)
    {
        this.ProgressState = save.ProgressState;
        this.Type = save.Type;
        this.SlotIndex = save.SlotIndex;
        if (this.CurrentNpc != null && this.SlotIndex == -1)
        {
            this.SlotIndex = ((!(this.CurrentNpc.NpcStatusController.BedNpcSlotCurrent == null)) ? this.CurrentNpc.NpcStatusController.BedNpcSlotCurrent.Index : 0);
        }
        // Save stores one component ID, so that ID is resolved here as each of the three component
        // types.
        this.BuildComponent = NTIdentityManager.GetObjectAs<BuildComponent>(save.BuildComponentBedID);
        this.BuildComponentBed = NTIdentityManager.GetObjectAs<BuildComponentBed>(save.BuildComponentBedID);
        this.BuildComponentSpaceProgram = NTIdentityManager.GetObjectAs<BuildComponentSpaceProgram>(save.BuildComponentBedID);
        // Restores the bed and space slot links with the saved slot index; with no NPC, nothing is
        // relinked.
        if (this.CurrentNpc != null)
        {
            BedNpcSlot.TryLinkToBedDirect(this.CurrentNpc, this.BuildComponentBed, true, this.SlotIndex);
            global::BuildComponentSpaceProgram.SPNpcsInfo.TryLinkToSlotDirect(this.CurrentNpc, this.BuildComponentSpaceProgram, true, this.SlotIndex);
        }
    }

    /// <summary>
    /// The 'as' casts leave BuildComponentBed or BuildComponentSpaceProgram null when the component
    /// is the other kind, and both null when buildComponent is null, as on the ground. The two
    /// TryLink calls use whichever is set.
    /// </summary>
    private void UpdateStuff(Creature creature, TerrainBlock terrainBlock, BuildComponent buildComponent, int slotIndex, CreatureJobOffState.TYPE type)
    {
        this.BuildComponent = buildComponent;
        this.BuildComponentBed = (buildComponent as BuildComponentBed);
        this.BuildComponentSpaceProgram = (buildComponent as BuildComponentSpaceProgram);
        this.SlotIndex = slotIndex;
        BedNpcSlot.TryLinkToBedDirect(this.CurrentNpc, this.BuildComponentBed, true, this.SlotIndex);
        global::BuildComponentSpaceProgram.SPNpcsInfo.TryLinkToSlotDirect(this.CurrentNpc, this.BuildComponentSpaceProgram, true, this.SlotIndex);
        // Type must be assigned before SetStay, which branches on it and reads the bed slot linked
        // just above.
        this.Type = type;
        this.SetStay(Creature.TryGetStatusControllerOfCreature(creature));
        // In a bed, the move controller is cleared of any item, and an NPC is marked as having
        // slept in a guest bed.
        if (this.BuildComponentBed != null)
        {
            MoveController moveController = Creature.TryGetMoveControllerOfCreature(creature);
            moveController.SetMoveControllerAsItem(null, null);
            if (creature is Npc)
            {
                ((Npc)creature).NpcStatusController.SetSleptInGuestBed(true);
            }
        }
        CreatureStatusController creatureStatusController = Creature.TryGetStatusControllerOfCreature(this.CurrentCreature);
        // Only the server resets sleep timers; clients skip this step.
        if (NTSettings.IsServer())
        {
            creatureStatusController.StatusWantController.ResetSleepTimersFromJobStartServer();
        }
        // Only BED_SLEEP records a shared-bed relationship, stamped with the current game time.
        if (this.Type == CreatureJobOffState.TYPE.BED_SLEEP)
        {
            AIRelationShipManager.TryAddRSShareBed(this.BuildComponentBed, NTTimeManager.NTTimeGame);
        }
    }

    /// <summary>
    /// Applies an init message on any peer. It resolves the creature and component from their
    /// network IDs and replaces the creature's current job with a new passive job.
    /// </summary>
    public static void CreateFromNTS(NTS_CreatureJobOffStateInit nts)
    {
        TerrainBlock terrainBlock = MainManager.TerrainManager.TerrainBlocks[0, 0, 0];
        Creature creature = NTIdentityManager.GetObjectAs<Creature>(nts.NTIdentityIDCreature);
        BuildComponent buildComponent = NTIdentityManager.GetObjectAs<BuildComponent>(nts.NTIdentityIDBuildComponent);
        // The rest-timer block flag is set only while the previous job is cleared and is reset
        // right after.
        Creature.TryGetStatusControllerOfCreature(creature).StatusWantController.IS_BLOCK_REST_TIMER = true;
        // The old job ends with the dead reason if the creature is dead, otherwise with the
        // immobilized reason, whatever the new type is.
        Creature.TryGetCreatureJobController(creature).SetNewNpcJob(null, Creature.TryGetStatusControllerOfCreature(creature).IsDead() ? JobBase.JOB_FINISHREASON_ISDEAD : JobBase.JOB_FINISHREASON_ISIMMOBILIZED);
        Creature.TryGetStatusControllerOfCreature(creature).StatusWantController.IS_BLOCK_REST_TIMER = false;
        CreatureJobOffState creatureJobOffState = new CreatureJobOffState();
        creatureJobOffState.ReInit(creature, terrainBlock, buildComponent, nts.SlotIndex, (CreatureJobOffState.TYPE)nts.Type, nts.LayAroundTime);
        Creature.TryGetCreatureJobController(creature).SetNewNpcJob(creatureJobOffState, null);
        // A position recheck is requested only when the message asks for it;
        // SendCreateJobInstantServer never does.
        if (nts.RecheckPos)
        {
            creatureJobOffState.RecheckPositionServer();
        }
    }

    /// <summary>
    /// Precondition: the creature's current job must already be a CreatureJobOffState. It is
    /// updated in place, so no job is finished or replaced and no network message is sent.
    /// </summary>
    public static CreatureJobOffState CreateInstantBed(Creature creature, BuildComponentBed buildComponentBed, int slotIndex, CreatureJobOffState.TYPE type)
    {
        TerrainBlock terrainBlock = MainManager.TerrainManager.TerrainBlocks[0, 0, 0];
        CreatureJobOffState creatureJobOffState = (CreatureJobOffState)Creature.TryGetCreatureJobController(creature).CurrentJob;
        creatureJobOffState.UpdateStuff(creature, terrainBlock, buildComponentBed, slotIndex, type);
        return creatureJobOffState;
    }

    /// <summary>
    /// Puts the creature in a passive state on the ground locally, with no component, slot 0 and a
    /// zero lay-around time, and sends nothing over the network.
    /// </summary>
    public static CreatureJobOffState CreateInstantGround(Creature creature, CreatureJobOffState.TYPE type)
    {
        TerrainBlock terrainBlock = MainManager.TerrainManager.TerrainBlocks[0, 0, 0];
        Creature.TryGetCreatureJobController(creature).SetNewNpcJob(null, Creature.TryGetStatusControllerOfCreature(creature).IsDead() ? JobBase.JOB_FINISHREASON_ISDEAD : JobBase.JOB_FINISHREASON_ISIMMOBILIZED);
        CreatureJobOffState creatureJobOffState = new CreatureJobOffState();
        creatureJobOffState.ReInit(creature, terrainBlock, null, 0, type, 0f);
        Creature.TryGetCreatureJobController(creature).SetNewNpcJob(creatureJobOffState, null);
        return creatureJobOffState;
    }

    /// <summary>
    /// The bed cases read comfort level, healing factor and sleep transform from the NPC's current
    /// bed slot, so that slot must be linked first. BED_REST, BED_IMMOBILIZED and BED_LAYAROUND
    /// send the same LAY_IN_BED update but set different stay types. DEAD sets no stay at all.
    /// </summary>
    private void SetStay(CreatureStatusController sController)
    {
        if (this.Type == CreatureJobOffState.TYPE.BED_SLEEP)
        {
            StatusManager.NTSendSEREstControllerUpdateServer(sController, StatusManager.SE_STAY_CONTROLLER_UPDATE_TYPE.SLEEP_IN_BED, ((ItemBuildComponentBed)this.CurrentNpc.NpcStatusController.BedNpcSlotCurrent.BuildComponent.ItemBuildComponent).PSIBuildBedInfo.ComfortLevel, false, ((ItemBuildComponentBed)this.CurrentNpc.NpcStatusController.BedNpcSlotCurrent.BuildComponent.ItemBuildComponent).PSIBuildBedInfo.HealingFactor);
            sController.ReInitStayController(StatusStayController.STAY_TYPE.SLEEP_IN_BED, this.CurrentNpc.NpcStatusController.BedNpcSlotCurrent.TransformSleepPosition.position, this.CurrentNpc.NpcStatusController.BedNpcSlotCurrent.TransformSleepPosition.rotation);
        }
        if (this.Type == CreatureJobOffState.TYPE.BED_REST)
        {
            StatusManager.NTSendSEREstControllerUpdateServer(sController, StatusManager.SE_STAY_CONTROLLER_UPDATE_TYPE.LAY_IN_BED, ((ItemBuildComponentBed)this.CurrentNpc.NpcStatusController.BedNpcSlotCurrent.BuildComponent.ItemBuildComponent).PSIBuildBedInfo.ComfortLevel, false, ((ItemBuildComponentBed)this.CurrentNpc.NpcStatusController.BedNpcSlotCurrent.BuildComponent.ItemBuildComponent).PSIBuildBedInfo.HealingFactor);
            sController.ReInitStayController(StatusStayController.STAY_TYPE.REST_IN_BED, this.CurrentNpc.NpcStatusController.BedNpcSlotCurrent.TransformSleepPosition.position, this.CurrentNpc.NpcStatusController.BedNpcSlotCurrent.TransformSleepPosition.rotation);
        }
        if (this.Type == CreatureJobOffState.TYPE.BED_IMMOBILIZED)
        {
            StatusManager.NTSendSEREstControllerUpdateServer(sController, StatusManager.SE_STAY_CONTROLLER_UPDATE_TYPE.LAY_IN_BED, ((ItemBuildComponentBed)this.CurrentNpc.NpcStatusController.BedNpcSlotCurrent.BuildComponent.ItemBuildComponent).PSIBuildBedInfo.ComfortLevel, false, ((ItemBuildComponentBed)this.CurrentNpc.NpcStatusController.BedNpcSlotCurrent.BuildComponent.ItemBuildComponent).PSIBuildBedInfo.HealingFactor);
            sController.ReInitStayController(StatusStayController.STAY_TYPE.IMMOBILIZED_IN_BED, this.CurrentNpc.NpcStatusController.BedNpcSlotCurrent.TransformSleepPosition.position, this.CurrentNpc.NpcStatusController.BedNpcSlotCurrent.TransformSleepPosition.rotation);
        }
        // Immobilized on the ground only changes the animation, and only when the creature is an
        // NPC.
        if (this.Type == CreatureJobOffState.TYPE.IMMOBILIZED && this.CurrentNpc != null)
        {
            this.CurrentNpc.NpcAnimationController.SetImmobilized(this.CurrentNpc.NpcAnimationController.GetImmobilizedIndex());
        }
        if (this.Type == CreatureJobOffState.TYPE.BED_LAYAROUND)
        {
            StatusManager.NTSendSEREstControllerUpdateServer(sController, StatusManager.SE_STAY_CONTROLLER_UPDATE_TYPE.LAY_IN_BED, ((ItemBuildComponentBed)this.CurrentNpc.NpcStatusController.BedNpcSlotCurrent.BuildComponent.ItemBuildComponent).PSIBuildBedInfo.ComfortLevel, false, ((ItemBuildComponentBed)this.CurrentNpc.NpcStatusController.BedNpcSlotCurrent.BuildComponent.ItemBuildComponent).PSIBuildBedInfo.HealingFactor);
            sController.ReInitStayController(StatusStayController.STAY_TYPE.LAYAROUND_IN_BED, this.CurrentNpc.NpcStatusController.BedNpcSlotCurrent.TransformSleepPosition.position, this.CurrentNpc.NpcStatusController.BedNpcSlotCurrent.TransformSleepPosition.rotation);
        }
        // Takes the position and rotation from the NPC's space program slot instead of a bed slot.
        if (this.Type == CreatureJobOffState.TYPE.SPACESHIP)
        {
            sController.ReInitStayController(StatusStayController.STAY_TYPE.SPACESHIP, this.CurrentNpc.NpcStatusController.SPNpcSlot.TransformPosition.position, this.CurrentNpc.NpcStatusController.SPNpcSlot.TransformPosition.rotation);
        }
    }

    /// <summary>
    /// Returns false when the creature has no job controller or its current job is another job
    /// type.
    /// </summary>
    public static bool IsInBed(object creature)
    {
        CreatureJobController creatureJobController = Creature.TryGetCreatureJobController(creature);
        return !(creatureJobController == null) && creatureJobController.CurrentJob is CreatureJobOffState && ((CreatureJobOffState)creatureJobController.CurrentJob).IsInBed();
    }

    /// <summary>
    /// Server-only: moves the creature to a terrain block next to its bed, applies the move
    /// locally, then sends it to clients. If no block is found, it only logs and leaves the
    /// position unchanged.
    /// </summary>
    public void RecheckPositionServer()
    {
        TerrainBlock terrainBlockOnlyAroundBed = AIF.GetTerrainBlockOnlyAroundBed(this.CurrentCreature);
        if (terrainBlockOnlyAroundBed == null)
        {
            Log.Writeln("Cannot reassign position | CreatureJobOffState");
            return;
        }
        NTS_CreatureChangePosition changePosition = new NTS_CreatureChangePosition
        {
            TimeStamp = NTTimeManager.NTTimeGame,
            NTIdentityIDCreature = this.CurrentCreature.NTIdentity.ID,
            NTIdentityIDTerrainBlock = NTIdentityManager.GetTerrainBlockNTID(terrainBlockOnlyAroundBed)
        };
        CreatureJobOffState.ChangePosition(changePosition);
        MainManager.NetworkMainManager.NetworkNpcJobManager.SendNTMS_CreatureChangePositionServer(changePosition);
    }

    public static void ChangePositionClient(NTS_CreatureChangePosition nts)
    {
        CreatureJobOffState.ChangePosition(nts);
    }

    /// <summary>
    /// Does nothing when either network ID no longer resolves. Otherwise it puts the creature
    /// straight onto the block through its move controller.
    /// </summary>
    public static void ChangePosition(NTS_CreatureChangePosition nts)
    {
        Creature creature = NTIdentityManager.GetObjectAs<Creature>(nts.NTIdentityIDCreature);
        TerrainBlock terrainBlock = NTIdentityManager.GetObjectAs<TerrainBlock>(nts.NTIdentityIDTerrainBlock);
        if (creature == null || terrainBlock == null)
        {
            return;
        }
        MoveController moveController = Creature.TryGetMoveControllerOfCreature(creature);
        moveController.SetInstantForcedAt(terrainBlock);
        Log.Writeln("Position rechecked | CreatureJobOffState");
    }

    /// <summary>
    /// SPACESHIP, DEAD and IMMOBILIZED do not count as in bed.
    /// </summary>
    private bool IsInBed()
    {
        return this.Type == CreatureJobOffState.TYPE.BED_SLEEP || this.Type == CreatureJobOffState.TYPE.BED_REST || this.Type == CreatureJobOffState.TYPE.BED_IMMOBILIZED || this.Type == CreatureJobOffState.TYPE.BED_LAYAROUND;
    }

    public bool IsSleep()
    {
        return this.Type == CreatureJobOffState.TYPE.BED_SLEEP;
    }

    public bool IsRest()
    {
        return this.Type == CreatureJobOffState.TYPE.BED_REST;
    }

    /// <summary>
    /// Takes the slot index and component from the creature's current bed slot, so that slot must
    /// not be null. LayAroundTime is left at its default.
    /// </summary>
    public static void SendCreateJobInstantServer(Creature creature, CreatureJobOffState.TYPE type)
    {
        CreatureStatusController creatureStatusController = Creature.TryGetStatusControllerOfCreature(creature);
        NTS_CreatureJobOffStateInit jobInit = new NTS_CreatureJobOffStateInit
        {
            NTIdentityIDCreature = creature.NTIdentity.ID,
            TimeStamp = NTTimeManager.NTTimeGame,
            SlotIndex = creatureStatusController.BedNpcSlotCurrent.Index,
            Type = (byte)type,
            NTIdentityIDBuildComponent = creatureStatusController.BedNpcSlotCurrent.BuildComponent.NTIdentity.ID,
            RecheckPos = false
        };
        CreatureJobOffState.CreateFromNTS(jobInit);
        MainManager.NetworkMainManager.NetworkNpcJobManager.SendCreatureJobOffStateInitServer(jobInit);
    }

    /// <summary>
    /// A null component is sent as ID -1, which CreateFromNTS resolves back to no component for a
    /// ground state.
    /// </summary>
    public static void SendCreateJobServer(Creature creature, BuildComponent buildComponent, int slotIndex, CreatureJobOffState.TYPE type, float layAroundTime = 0, bool recheckPos = false)
    {
        NTS_CreatureJobOffStateInit jobInit = new NTS_CreatureJobOffStateInit
        {
            NTIdentityIDCreature = creature.NTIdentity.ID,
            TimeStamp = NTTimeManager.NTTimeGame,
            SlotIndex = slotIndex,
            Type = (byte)type,
            NTIdentityIDBuildComponent = ((buildComponent == null) ? -1 : buildComponent.NTIdentity.ID),
            RecheckPos = recheckPos,
            LayAroundTime = layAroundTime
        };
        CreatureJobOffState.CreateFromNTS(jobInit);
        MainManager.NetworkMainManager.NetworkNpcJobManager.SendCreatureJobOffStateInitServer(jobInit);
    }

    /// <summary>
    /// The base update runs first; after that, an invalid spaceship job has already been finished
    /// and is skipped.
    /// </summary>
    public override void UpdateJobServer()
    {
        base.UpdateJobServer();
        if (!this.CheckSererValid())
        {
            return;
        }
        if (this.ProgressState == CreatureJobOffState.PROGESSSTATE.IDLE)
        {
            if (this.Type == CreatureJobOffState.TYPE.BED_LAYAROUND)
            {
                this.NTTimerLayAround.Update();
                // When the lay-around timer runs out, the job finishes with the normal finished
                // reason.
                if (this.NTTimerLayAround.CheckWithReset())
                {
                    NpcJobManager.FinishJobServer(this.CurrentCreature, JobBase.JOB_FINISHREASON_FINISHED);
                }
            }
        }
    }

    public override void UpdateJobClient()
    {
        base.UpdateJobClient();
        if (this.CheckClientInvalid())
        {
            return;
        }
    }

    /// <summary>
    /// Only SPACESHIP jobs are checked here: a destroyed space program ends the job and stops this
    /// update.
    /// </summary>
    private bool CheckSererValid()
    {
        if (this.Type == CreatureJobOffState.TYPE.SPACESHIP && BMF.IsBCDestroyed(this.BuildComponentSpaceProgram))
        {
            NpcJobManager.FinishJobServer(this.CurrentCreature, JobBase.JOB_FINISHREASON_BUILDCOMPONENT_DESTROYED);
            return false;
        }
        return true;
    }

    protected override bool CheckClientInvalid()
    {
        return base.CheckClientInvalid();
    }

    /// <summary>
    /// The burned state is read before the bed link is removed, and the server sends it with the
    /// NULL stay update. The links are cleared with the flag false and the stored slot index.
    /// </summary>
    public override void FinishJob(JobFinishReason npcJobFinishReason, JobBase nextJob)
    {
        base.FinishJob(npcJobFinishReason, nextJob);
        bool isBurned = BMF.IsBCBurned(this.BuildComponentBed);
        BedNpcSlot.TryLinkToBedDirect(this.CurrentNpc, this.BuildComponentBed, false, this.SlotIndex);
        global::BuildComponentSpaceProgram.SPNpcsInfo.TryLinkToSlotDirect(this.CurrentNpc, this.BuildComponentSpaceProgram, false, this.SlotIndex);
        CreatureStatusController creatureStatusController = Creature.TryGetStatusControllerOfCreature(this.CurrentCreature);
        creatureStatusController.ReInitStayControllerNull();
        // After lying around, the NPC's expire timer is restarted from the current game time with
        // its earlier maximum.
        if (this.Type == CreatureJobOffState.TYPE.BED_LAYAROUND && this.CurrentNpc != null)
        {
            this.CurrentNpc.NpcJobController.NTTimerExpireLayedAroundInBed.ReInitWithOldMax(NTTimeManager.NTTimeGame);
        }
        // Only the server broadcasts the cleared stay state and resets the sleep and rest timers.
        if (NTSettings.IsServer())
        {
            StatusManager.NTSendSEREstControllerUpdateServer(creatureStatusController, StatusManager.SE_STAY_CONTROLLER_UPDATE_TYPE.NULL, 0, isBurned, 0f);
            creatureStatusController.StatusWantController.ResetSleepTimersFromJobFinishServer();
            creatureStatusController.StatusWantController.ResetRestTimer();
        }
    }

    /// <summary>
    /// Returns null while the job is client-invalid. Bed types insert the bed item's title, and
    /// BED_LAYAROUND appends the remaining timer time in parentheses.
    /// </summary>
    public override string GetDescriptionFromJob()
    {
        if (this.IsClientInvalid)
        {
            return null;
        }
        if (this.ProgressState == CreatureJobOffState.PROGESSSTATE.IDLE)
        {
            if (this.Type == CreatureJobOffState.TYPE.DEAD)
            {
                return LanguageManager.GetEntry("creature_doing_dead00");
            }
            if (this.Type == CreatureJobOffState.TYPE.IMMOBILIZED)
            {
                return LanguageManager.GetEntry("creature_doing_immobilized00");
            }
            if (this.Type == CreatureJobOffState.TYPE.BED_SLEEP)
            {
                return LanguageManager.ReplaceValuesJob(LanguageManager.GetEntry("colonist_doing_bed_sleep"), new string[]
                {
                    this.BuildComponentBed.ItemBuildComponent.PSIItem.Title
                });
            }
            if (this.Type == CreatureJobOffState.TYPE.BED_REST)
            {
                return LanguageManager.ReplaceValuesJob(LanguageManager.GetEntry("colonist_doing_bed_rest"), new string[]
                {
                    this.BuildComponentBed.ItemBuildComponent.PSIItem.Title
                });
            }
            if (this.Type == CreatureJobOffState.TYPE.BED_IMMOBILIZED)
            {
                return LanguageManager.ReplaceValuesJob(LanguageManager.GetEntry("colonist_doing_bed_immobilized"), new string[]
                {
                    this.BuildComponentBed.ItemBuildComponent.PSIItem.Title
                });
            }
            if (this.Type == CreatureJobOffState.TYPE.BED_LAYAROUND)
            {
                return LanguageManager.ReplaceValuesJob(LanguageManager.GetEntry("colonist_doing_bed_layaround"), new string[]
                {
                    this.BuildComponentBed.ItemBuildComponent.PSIItem.Title
                }) + " (" + NTTimeManager.ConvertToCoolMappedValue(this.NTTimerLayAround.GetTimeLeftFloat()) + ")";
            }
            // The text depends on the space program of the NPC's owner: one text while it launches
            // the spaceship, another otherwise or when there is none.
            if (this.Type == CreatureJobOffState.TYPE.SPACESHIP)
            {
                BuildComponentSpaceProgram buildComponentSpaceProgram = AIEndEventManager.GetBuildComponentSpaceProgram(this.CurrentNpc.NTIdentity.OwnerID);
                if (buildComponentSpaceProgram != null && buildComponentSpaceProgram.State == AIEndEventManager.SP_STATE.LAUNCH_SPACESHIP)
                {
                    return LanguageManager.ReplaceValuesJob(LanguageManager.GetEntry("creature_doing_spaceship_launch00"), new string[0]);
                }
                return LanguageManager.ReplaceValuesJob(LanguageManager.GetEntry("colonist_doing_spaceprogram_enter01"), new string[0]);
            }
        }
        // Falls back to the base description for any case not handled above.
        return base.GetDescriptionFromJob();
    }

    /// <summary>
    /// Only BuildComponent is saved, under BuildComponentBedID; Load turns that one ID back into
    /// all three component fields.
    /// </summary>
    public SaveCreatureJobOffState Save()
    {
        return new SaveCreatureJobOffState
        {
            ProgressState = this.ProgressState,
            Type = this.Type,
            BuildComponentBedID = NTIdentityManager.SaveBuildComponent(this.BuildComponent),
            SlotIndex = this.SlotIndex
        };
    }
}
