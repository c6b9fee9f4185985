/*
 * Runs a colonist job that fetches medicine items and applies them to a creature's status
 * controller. The target is either the npc itself, a creature in a hospital bed, or a creature
 * lying on the ground as an item container. The static CreateJobSelectInfo* methods find a target
 * and a reachable medicine stack, size the dose, and pack it all into an NTS_NpcJobMedicateInit
 * through CreateNTS; CheckNTSValidServer re-checks and rebuilds that message on the server, and
 * CreateFromNTS turns it into a live job through ReInit. UpdateJobServer and UpdateJobClient then
 * step ProgressState from collecting items, through walking and timed medicate progress, to
 * FINISHED; only the server adds the worker and sends the medicate result. Locks taken in ReInit
 * or Load are released in FinishJob.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using static NpcAttributeManager;

/// <summary>
/// Three independent settings shape one job: Type (self or other), MedicateType (what is treated)
/// and JobType (where the target lies). The update methods and GetDescriptionFromJob branch on
/// their combinations.
/// </summary>
public class NpcJobMedicate : CreatureJob
{
    /// <summary>
    /// Holds the containers the npc gathers medicine from. The collector is locked for the npc's
    /// owner in ReInit and Load, and unlocked in FinishJob.
    /// </summary>
    public ItemContainerCollector ItemContainerCollector;
    /// <summary>
    /// Set from the collector's current container in ReInit, or by saved item ID in Load. Its
    /// PSIMedicine values scale the amount sent, pick the effect key and, through MedicineLevel,
    /// the job icon.
    /// </summary>
    public ItemMedicine ItemMedicine;

    /// <summary>
    /// Can be the npc's own controller; that identity check is what sets Type to MEDICATE_MYSELF.
    /// </summary>
    public CreatureStatusController StatusControllerMedicate;
    public ItemContainer ItemContainerGround;

    /// <summary>
    /// Never read from the NTS or the save. It is derived in both ReInit and Load by comparing
    /// StatusControllerMedicate with CurrentNpc.NpcStatusController.
    /// </summary>
    public TYPE Type;
    public enum TYPE
    {
        MEDICATE_MYSELF,
        MEDICATE_OTHER
    }
	/// <summary>
	/// DEFAULT gates on IsToMedicate and sends MedicineValue. RADIATION gates on
	/// IsToMedicatePoisoning(204) and also sends RadiationRemoveFactor with ID 204.
	/// </summary>
	public MEDICATE_TYPE MedicateType;
    public enum MEDICATE_TYPE
    {
        DEFAULT,
        RADIATION
    }

    /// <summary>
    /// The select methods set HOSPITALBED and GROUND only when treating another creature; self jobs
    /// use DEFAULT. GROUND additionally locks the target's linked item container and applies
    /// ModifierOnGround to the DEFAULT dose.
    /// </summary>
    public JOB_TYPE JobType;
    public enum JOB_TYPE
    {
        DEFAULT,
        HOSPITALBED,
        GROUND
    }

	/// <summary>
	/// The update methods only move forward through these values. A self job goes straight from
	/// ITEMCONTAINER_COLLECTOR to MEDICATE, skipping GO_TO_LOCATION. The value is saved as is, so
	/// Load resumes mid-job.
	/// </summary>
	public PROGESSSTATE ProgressState;
	public enum PROGESSSTATE
    {
        ITEMCONTAINER_COLLECTOR,
        GO_TO_LOCATION,
        MEDICATE,
        FINISHED
    }

    public NpcJobMedicate() : base() { }

    /// <summary>
    /// Builds the live job from a validated NTS; called only from CreateFromNTS. The item and
    /// target locks are taken here, so every path that ends the job must pass through FinishJob to
    /// release them.
    /// </summary>
    protected void ReInit(Npc npc, NTS_NpcJobMedicateInit nts)
    {
        // The job info is chosen from the medicine level in the NTS, which CreateNTS copies from
        // the first collected container's item. Herbs, basic and modern medicine therefore show
        // different icons.
        base.ReInit(npc, GetRightJobInfo((MEDICATE_TYPE)nts.MedicateType, nts.MedicineLevel));
        InitNTSAndPath(nts.NTS_NpcJobNpcInit);

        MedicateType = (MEDICATE_TYPE)nts.MedicateType;

        JobType = (JOB_TYPE)nts.JobType;
        // Rebuilds the collector from its serialized form before locking it, so later
        // ItemContainerCollector calls act on locked containers.
        ItemContainerCollector = new ItemContainerCollector(nts.NTS_ItemContainerCollector);
        ItemContainerCollector.SetLockedNT(CurrentNpc, true, CurrentNpc.NTIdentity.OwnerID);
        // The cast assumes the collector's current container holds an ItemMedicine, which the
        // select methods ensure by building collectors only for medicine items.
        ItemMedicine = (ItemMedicine)ItemContainerCollector.GetCurrentItemContainer().ItemSlot.ItemUnit.Item;

        // Resolves the target by network identity ID and casts it; CheckNTSValidServer rejects the
        // job on the server when this is not a CreatureStatusController.
        StatusControllerMedicate = (CreatureStatusController)StatusController.GetStatusControllerOfNTIdentityID(nts.NTIdentityIDStatusControllerMedicate);
        // Holding TProgressLockMedicate on the target is what makes the select methods and
        // CheckNTSValidServer report it as used or LOCKED for other npcs.
        StatusControllerMedicate.TProgressLockMedicate.SetLockedNT(CurrentCreature, true, CurrentCreature.NTIdentity.OwnerID);
        // Does nothing unless JobType is GROUND.
        TryLockItemContainerGround(true);

        if(StatusControllerMedicate == CurrentNpc.NpcStatusController)
        {
            Type = TYPE.MEDICATE_MYSELF;
        }
        else
        {
            Type = TYPE.MEDICATE_OTHER;
        }
    }

    /// <summary>
    /// Restores a saved job without an NTS, so it repeats ReInit's work by hand. It must run on a
    /// job whose CurrentNpc is already set, because it touches CurrentNpc's UI and locks.
    /// </summary>
    public void Load(SaveNpcJobMedicate save)
    {
        ProgressState = save.ProgressState;
        MedicateType = save.MedicateType;
        JobType = save.JobType;
        ItemMedicine = ItemDataBase.GetItemByID<ItemMedicine>(save.ItemMedicineID);
        // ReInit is skipped on this path, so the work-progress icon is set here from the same
        // level-based job info that ReInit would have passed to the base class.
        JobInfo jobInfo = GetRightJobInfo(MedicateType, ItemMedicine.PSIMedicine.MedicineLevel);
        CurrentNpc.UIIconWorkProgressPanelScript.SetIcon(MainManager.NpcJobManager.GetJobTypeInfo(jobInfo.NpcJobIconType).SpriteValid, MainManager.NpcJobManager.GetJobTypeInfo(jobInfo.NpcJobIconType).SpriteInvalid);

        StatusControllerMedicate = (CreatureStatusController)StatusController.GetStatusControllerOfNTIdentityID(save.NTIdentidyIDStatusControllerMedicate);
        ItemContainerCollector = new ItemContainerCollector();
        ItemContainerCollector.Load(save.SaveItemContainerCollector);
        // Locks the collector again for the owner, as ReInit does.
        ItemContainerCollector.SetLockedNT(CurrentNpc, true, CurrentNpc.NTIdentity.OwnerID);
        // Takes the target's medicate lock only when it is not already held, so a lock that
        // already exists is not set a second time.
        if(!StatusControllerMedicate.TProgressLockMedicate.IsLocked())
        {
            StatusControllerMedicate.TProgressLockMedicate.SetLockedNT(CurrentCreature, true, CurrentCreature.NTIdentity.OwnerID);
        }
        // Only a job saved in MEDICATE shows its progress bar at once; earlier states show it on
        // reaching MEDICATE in the update methods.
        if (ProgressState == PROGESSSTATE.MEDICATE) CurrentNpc.UIIconWorkProgressPanelScript.ReInitTrue(StatusControllerMedicate.NTProgressControllerMedicate.GetProgressValue01());

        // Type is recomputed rather than saved; Save does not store it.
        if (StatusControllerMedicate == CurrentNpc.NpcStatusController)
        {
            Type = TYPE.MEDICATE_MYSELF;
        }
        else
        {
            Type = TYPE.MEDICATE_OTHER;
        }
    }

    /// <summary>
    /// The ground container lock is deferred to this hook instead of being taken in Load, because
    /// TryLockItemContainerGround reads the target creature's linked item container.
    /// </summary>
    public override void LoadAfterStatusItemLink()
    {
        base.LoadAfterStatusItemLink();
        TryLockItemContainerGround(true);
    }

    /// <summary>
    /// Locks or unlocks the item container of a target lying on the ground, for the current
    /// creature's owner. For HOSPITALBED and DEFAULT jobs it does nothing.
    /// </summary>
    private void TryLockItemContainerGround(bool value)
    {
        if (JobType == JOB_TYPE.GROUND)
        {
            Creature creature = StatusControllerMedicate.ReferencedObject as Creature;
            // A client tolerates a target without a linked container and simply skips the lock;
            // the server does not take this early return.
            if (!NTSettings.IsServer() && creature.LinkedMoveController.MoveControllerAsItemInfo.LinkedItemContainer == null) return;
            creature.LinkedMoveController.MoveControllerAsItemInfo.LinkedItemContainer.SetLockedNT(CurrentCreature, value, CurrentCreature.NTIdentity.OwnerID);
        }
    }

    /// <summary>
    /// Starts (value true) or stops (value false) the treatment effect on the npc. The transported
    /// item is hidden while the effect plays and shown again when it stops.
    /// </summary>
    private void TryStartEffectController(bool value)
    {
        if (JobType == JOB_TYPE.GROUND)
        {
            ItemFoodManager.TryMakeItemUnitTransportVisible(CurrentNpc, !value);

            if (value)
            {
                // Ground jobs use CToolKeyGround whether or not the target is the npc itself.
                CurrentNpc.NpcEffectController.Play(((ItemColonist)CurrentNpc.ItemCreature).GetPSIToolEffectInfoByKey(ItemMedicine.PSIMedicine.CToolKeyGround));
            }
            else CurrentNpc.NpcEffectController.Stop();
        }
        else
        {
            ItemFoodManager.TryMakeItemUnitTransportVisible(CurrentNpc, !value);

            // For non-ground jobs the effect key follows Type: CToolKeySelf for self treatment,
            // CToolKey for treating another creature.
            if (Type == TYPE.MEDICATE_MYSELF)
            {
                if (value)
                {
                    CurrentNpc.NpcEffectController.Play(((ItemColonist)CurrentNpc.ItemCreature).GetPSIToolEffectInfoByKey(ItemMedicine.PSIMedicine.CToolKeySelf));
                }
                else CurrentNpc.NpcEffectController.Stop();
            }
            else if(Type == TYPE.MEDICATE_OTHER)
            {
                if (value)
                {
                    CurrentNpc.NpcEffectController.Play(((ItemColonist)CurrentNpc.ItemCreature).GetPSIToolEffectInfoByKey(ItemMedicine.PSIMedicine.CToolKey));
                }
                else CurrentNpc.NpcEffectController.Stop();
            }
        }
    }

    /// <summary>
    /// Returns the localized status line for the current state, or null. Self jobs have no text for
    /// GO_TO_LOCATION or FINISHED, and other jobs have none for FINISHED.
    /// </summary>
    public override string GetDescriptionFromJob()
    {
        if (IsClientInvalid)
        {
            return null;
        }

        // Compares controllers directly instead of reading Type, which gives the same answer as
        // the test in ReInit and Load.
        if (StatusControllerMedicate == CurrentNpc.NpcStatusController)
        {
            if (MedicateType == MEDICATE_TYPE.DEFAULT)
            {
                if (ProgressState == PROGESSSTATE.ITEMCONTAINER_COLLECTOR)
                {
                    // Self texts take only the target name; the poisoning variants below also
                    // insert the title of item 204.
                    return LanguageManager.ReplaceValuesJob(LanguageManager.GetEntry("colonist_doing_medicate_self00"), StatusControllerMedicate.GetName());
                }
                else if (ProgressState == PROGESSSTATE.MEDICATE)
                {
                    return LanguageManager.ReplaceValuesJob(LanguageManager.GetEntry("colonist_doing_medicate_self01"), StatusControllerMedicate.GetName());
                }
            }
            else if(MedicateType == MEDICATE_TYPE.RADIATION)
            {
                if (ProgressState == PROGESSSTATE.ITEMCONTAINER_COLLECTOR)
                {
                    return LanguageManager.ReplaceValuesJob(LanguageManager.GetEntry("colonist_doing_medicate_poisoning_self00"), StatusControllerMedicate.GetName(), ItemDataBase.GetItemSEByID(204).Title);
                }
                else if (ProgressState == PROGESSSTATE.MEDICATE)
                {
                    return LanguageManager.ReplaceValuesJob(LanguageManager.GetEntry("colonist_doing_medicate_poisoning_self01"), StatusControllerMedicate.GetName(), ItemDataBase.GetItemSEByID(204).Title);
                }
            }
        }
        else
        {
            if (MedicateType == MEDICATE_TYPE.DEFAULT)
            {
                if (ProgressState == PROGESSSTATE.ITEMCONTAINER_COLLECTOR)
                {
                    // For another target, collecting and walking share the "00" text; only
                    // MEDICATE switches to "01".
                    return LanguageManager.ReplaceValuesJob(LanguageManager.GetEntry("colonist_doing_medicate_other00"), StatusControllerMedicate.GetName());
                }
                else if (ProgressState == PROGESSSTATE.GO_TO_LOCATION)
                {
                    return LanguageManager.ReplaceValuesJob(LanguageManager.GetEntry("colonist_doing_medicate_other00"), StatusControllerMedicate.GetName());
                }
                else if (ProgressState == PROGESSSTATE.MEDICATE)
                {
                    return LanguageManager.ReplaceValuesJob(LanguageManager.GetEntry("colonist_doing_medicate_other01"), StatusControllerMedicate.GetName());
                }
            }
            else if(MedicateType == MEDICATE_TYPE.RADIATION)
            {
                if (ProgressState == PROGESSSTATE.ITEMCONTAINER_COLLECTOR)
                {
                    return LanguageManager.ReplaceValuesJob(LanguageManager.GetEntry("colonist_doing_medicate_poisoning_other00"), StatusControllerMedicate.GetName(), ItemDataBase.GetItemSEByID(204).Title);
                }
                else if (ProgressState == PROGESSSTATE.GO_TO_LOCATION)
                {
                    return LanguageManager.ReplaceValuesJob(LanguageManager.GetEntry("colonist_doing_medicate_poisoning_other00"), StatusControllerMedicate.GetName(), ItemDataBase.GetItemSEByID(204).Title);
                }
                else if (ProgressState == PROGESSSTATE.MEDICATE)
                {
                    return LanguageManager.ReplaceValuesJob(LanguageManager.GetEntry("colonist_doing_medicate_poisoning_other01"), StatusControllerMedicate.GetName(), ItemDataBase.GetItemSEByID(204).Title);

                }
            }
        }

        return null;
    }

    /// <summary>
    /// One server tick of the state machine. The state checks are separate ifs, not else-ifs, so a
    /// state change made in one block is acted on by the next block in the same tick. For example,
    /// a self job whose collector turns ready enters MEDICATE and is advanced once straight away.
    /// </summary>
    public override void UpdateJobServer()
    {
        base.UpdateJobServer();
        // Runs before any state work, so a destroyed, dead, healed or moved target ends the job,
        // through FinishJobServer, before more progress is made.
        if (CheckJobBreakUpServer()) return;

        if (ProgressState == PROGESSSTATE.ITEMCONTAINER_COLLECTOR)
        {
            // Passes false as the second argument to the collector update; IS_INVALID ends this
            // tick with no state change.
            STATUS_PROGRESSSTATE statusProgress = UpdateNpcJobItemContainerCollectorServer(ItemContainerCollector, false);
            if (statusProgress == STATUS_PROGRESSSTATE.IS_INVALID) return;
            else if (statusProgress == STATUS_PROGRESSSTATE.IS_READY)
            {
                // A self job has nowhere to walk, so it enters MEDICATE directly and skips
                // GO_TO_LOCATION.
                if (Type == TYPE.MEDICATE_MYSELF)
                {
                    // Registers this npc as a worker on the target's medicate progress; FinishJob
                    // removes it again when the job ends before FINISHED.
                    NpcAttributeManager.NTProgressControllerAddWorkerServer(StatusControllerMedicate.GetNTIdentity().ID, StatusControllerMedicate.NTProgressControllerMedicate, NTP_OBJECTTYPE.MEDICATE, -1f);
                    CurrentNpc.UIIconWorkProgressPanelScript.ReInitTrue(StatusControllerMedicate.NTProgressControllerMedicate.GetProgressValue01());
                    ProgressState = PROGESSSTATE.MEDICATE;
                    // Starts the effect for the new MEDICATE state.
                    if (CurrentNpc != null)
                        TryStartEffectController(true);
                }
                else
                {
                    // Other targets first need a walk, to the bed-side block or to the melee-range
                    // block chosen at selection time.
                    ProgressState = PROGESSSTATE.GO_TO_LOCATION;
                }
            }
        }

        if (ProgressState == PROGESSSTATE.GO_TO_LOCATION)
        {
            // On IS_READY the npc has reached the path end and the same MEDICATE setup as the self
            // branch runs.
            STATUS_PROGRESSSTATE statusProgress = UpdateNpcJobGoingToTerrainBlock();
            if (statusProgress == STATUS_PROGRESSSTATE.IS_INVALID) return;
            else if (statusProgress == STATUS_PROGRESSSTATE.IS_READY)
            {
                NpcAttributeManager.NTProgressControllerAddWorkerServer(StatusControllerMedicate.GetNTIdentity().ID, StatusControllerMedicate.NTProgressControllerMedicate, NTP_OBJECTTYPE.MEDICATE, -1f);
                CurrentNpc.UIIconWorkProgressPanelScript.ReInitTrue(StatusControllerMedicate.NTProgressControllerMedicate.GetProgressValue01());
                ProgressState = PROGESSSTATE.MEDICATE;
                if (CurrentNpc != null)
                    TryStartEffectController(true);
            }
        }

        if (ProgressState == PROGESSSTATE.MEDICATE)
        {
            // The npc's medicate speed module advances the target's progress controller using game
            // time.
            bool result = CurrentNpc.NpcAttributeController.NpcAttributeSpeedModuleMedicate.UpdateProgressServer(StatusControllerMedicate.NTProgressControllerMedicate, NTTimeManager.NTTimeGame);

            // Mirrors progress on the work icon; GetProgressValue01 suggests a 0..1 fraction.
            CurrentNpc.UIIconWorkProgressPanelScript.SetFillAmount(StatusControllerMedicate.NTProgressControllerMedicate.GetProgressValue01());

            // The amount sent scales with how many units the npc actually carries, not with the
            // count planned at selection.
            if (StatusControllerMedicate.NTProgressControllerMedicate.IsFinished())
            {
                if (MedicateType == MEDICATE_TYPE.DEFAULT)
                {
                    if (JobType == JOB_TYPE.GROUND)
                    {
                        // Example: MedicineValue 20, ModifierOnGround -0.25, carrying 4 units
                        // gives 20 × 0.75 × 4 = 60.
                        StatusManager.NTSendMedicateServer(CurrentNpc, StatusControllerMedicate, (ItemMedicine.PSIMedicine.MedicineValue * (1 + ItemMedicine.PSIMedicine.ModifierOnGround)) * CurrentNpc.NpcItemUseController.ItemUnitTransport.Count);
                    }
                    else
                    {
                        // Example: MedicineValue 20 and 3 carried units send 60.
                        StatusManager.NTSendMedicateServer(CurrentNpc, StatusControllerMedicate, ItemMedicine.PSIMedicine.MedicineValue * CurrentNpc.NpcItemUseController.ItemUnitTransport.Count);
                    }
                }
                else
                {
                    // The RADIATION branch sends both the heal amount and RadiationRemoveFactor ×
                    // count for ID 204. ModifierOnGround is not applied in this branch, even for
                    // GROUND jobs.
                    StatusManager.NTSendMedicateServer(CurrentNpc, StatusControllerMedicate, ItemMedicine.PSIMedicine.MedicineValue * CurrentNpc.NpcItemUseController.ItemUnitTransport.Count, ItemMedicine.PSIMedicine.RadiationRemoveFactor * CurrentNpc.NpcItemUseController.ItemUnitTransport.Count, 204);
                }
                // Clears the carried units so nothing used here is dropped again by
                // DropDownItemContainer in FinishJob.
                CurrentNpc.NpcItemUseController.Clear();
                // Resets the target's progress so a later job starts from zero; FinishJob skips
                // removing the worker once the state is FINISHED.
                StatusControllerMedicate.NTProgressControllerMedicate.FullReset();
                ProgressState = PROGESSSTATE.FINISHED;
            }
        }

        if (ProgressState == PROGESSSTATE.FINISHED)
        {
            // Finishing hands control to NpcJobManager, which triggers FinishJob on this instance
            // to release the locks.
            NpcJobManager.FinishJobServer(CurrentCreature, JOB_FINISHREASON_FINISHED);
            return;
        }
    }

    /// <summary>
    /// Returns true after ending the job with a reason; the checks run from most to least severe,
    /// so the first failing one sets the reported reason.
    /// </summary>
    private bool CheckJobBreakUpServer()
    {
        // A missing or destroyed target is reported as CREATURE_DESTROYED, and this must run
        // before any member of the target is read.
        if (StatusControllerMedicate == null || StatusControllerMedicate.IsDestroyed)
        {
            NpcJobManager.FinishJobServer(CurrentCreature, JOB_FINISHREASON_CREATURE_DESTROYED);
            return true;
        }

        // Death and IsBlockedAll share the TARGET_DIED reason.
        if ((StatusControllerMedicate.IsDead()) || (StatusControllerMedicate.IsBlockedAll()))
        {
            NpcJobManager.FinishJobServer(CurrentCreature, JOB_FINISHREASON_TARGET_DIED);
            return true;
        }

        if(MedicateType == MEDICATE_TYPE.DEFAULT)
        {
            // Ends the job once the target no longer needs medication, for example because another
            // source already healed it.
            if (!StatusControllerMedicate.IsToMedicate())
            {
                NpcJobManager.FinishJobServer(CurrentCreature, JOB_FINISHREASON_NOT_TO_MEDICATE);
                return true;
            }
        }
        else if(MedicateType == MEDICATE_TYPE.RADIATION)
        {
            // Same rule for RADIATION, using the poisoning check with ID 204.
            if (!StatusControllerMedicate.IsToMedicatePoisoning(204)) 
            {
                NpcJobManager.FinishJobServer(CurrentCreature, JOB_FINISHREASON_NOT_TO_MEDICATE);
                return true;
            }
        }

        // Position checks apply only to other targets; a self job is never ended for lying
        // nowhere.
        if (Type == TYPE.MEDICATE_OTHER)
        {
            if (JobType == JOB_TYPE.GROUND)
            {
                // A ground target must stay immobilized; if it gets up the job ends, with the same
                // reason as a missing bed.
                if (!StatusControllerMedicate.IsImmobilized())
                {
                    NpcJobManager.FinishJobServer(CurrentCreature, JOB_FINISHREASON_MEDICATE_NOT_IN_BED);
                    return true;
                }
            }
            else
            {
                // A bed target that leaves its bed slot ends the job.
                if (StatusControllerMedicate.BedNpcSlotCurrent == null)
                {
                    NpcJobManager.FinishJobServer(CurrentCreature, JOB_FINISHREASON_MEDICATE_NOT_IN_BED);
                    return true;
                }
            }
        }

        return false;
    }

    /// <summary>
    /// Client mirror of UpdateJobServer: the same state transitions, UI and effects, but no worker
    /// registration, no medicate send and no finishing. FinishJobServer drives the end of the job
    /// from the server.
    /// </summary>
    public override void UpdateJobClient()
    {
        base.UpdateJobClient();
        // Stops all client updates once the job has been flagged invalid on this client.
        if (CheckClientInvalid())
            return;

        if (ProgressState == PROGESSSTATE.ITEMCONTAINER_COLLECTOR)
        {
            STATUS_PROGRESSSTATE statusProgress = UpdateNpcJobItemContainerCollectorClient(ItemContainerCollector, false);
            if (statusProgress == STATUS_PROGRESSSTATE.IS_INVALID) return;
            else if (statusProgress == STATUS_PROGRESSSTATE.IS_READY)
            {
                if (Type == TYPE.MEDICATE_MYSELF)
                {
                    CurrentNpc.UIIconWorkProgressPanelScript.ReInitTrue(StatusControllerMedicate.NTProgressControllerMedicate.GetProgressValue01());
                    ProgressState = PROGESSSTATE.MEDICATE;
                    if (CurrentNpc != null)
                        TryStartEffectController(true);
                }
                else
                {
                    ProgressState = PROGESSSTATE.GO_TO_LOCATION;
                }
            }
        }

        if (ProgressState == PROGESSSTATE.GO_TO_LOCATION)
        {
            STATUS_PROGRESSSTATE statusProgress = UpdateNpcJobGoingToTerrainBlock();
            if (statusProgress == STATUS_PROGRESSSTATE.IS_INVALID) return;
            else if (statusProgress == STATUS_PROGRESSSTATE.IS_READY)
            {
                CurrentNpc.UIIconWorkProgressPanelScript.ReInitTrue(StatusControllerMedicate.NTProgressControllerMedicate.GetProgressValue01());
                ProgressState = PROGESSSTATE.MEDICATE;
                if (CurrentNpc != null)
                    TryStartEffectController(true);
            }
        }

        if (ProgressState == PROGESSSTATE.MEDICATE)
        {
            // Advances the progress locally for display only; the server's UpdateProgressServer
            // result decides completion.
            CurrentNpc.NpcAttributeController.NpcAttributeSpeedModuleMedicate.UpdateProgressClient(StatusControllerMedicate.NTProgressControllerMedicate, NTTimeManager.NTTimeGame);

                CurrentNpc.UIIconWorkProgressPanelScript.SetFillAmount(StatusControllerMedicate.NTProgressControllerMedicate.GetProgressValue01());
        }

        // Left empty: the client reaches FINISHED only through the server, which ends the job.
        if (ProgressState == PROGESSSTATE.FINISHED)
        {
        }
    }

    protected override bool CheckClientInvalid()
    {
        // Checked before the base call so an already-flagged job skips the base checks.
        if (IsClientInvalid)
            return true;

        return base.CheckClientInvalid();
    }

    /// <summary>
    /// Reports ITEMCONTAINER_DESTROYED whenever the collector's CheckServerAlreadyValid returns
    /// true; null lets the job continue.
    /// </summary>
    public override JobFinishReason CheckIfJobAlreadyValidServer()
    {
        if (ItemContainerCollector.CheckServerAlreadyValid())
            return JOB_FINISHREASON_ITEMCONTAINER_DESTROYED;

        return null;
    }

    /// <summary>
    /// Tears down every piece of state set up in ReInit or Load and by the update loop. It runs on
    /// both server and client, so only the worker removal is guarded by IsServer.
    /// </summary>
    public override void FinishJob(JobFinishReason npcJobFinishReason, JobBase nextJob)
    {
        base.FinishJob(npcJobFinishReason, nextJob);
        CurrentNpc.UIIconWorkProgressPanelScript.ReInitFalse();

        // Drops whatever the npc still carries, for example if the job ends during GO_TO_LOCATION.
        CurrentNpc.NpcItemUseController.DropDownItemContainer();
        ItemContainerCollector.SetLockedNT(CurrentNpc, false, CurrentNpc.NTIdentity.OwnerID);

        if (StatusControllerMedicate != null)
        {
            // In FINISHED the progress was already reset after a completed treatment, so the
            // worker is removed only on the server and only when the job stops early.
            if (ProgressState != PROGESSSTATE.FINISHED && NTSettings.IsServer())
            {
                NpcAttributeManager.NTProgressControllerRemoveWorkerServer(StatusControllerMedicate.GetNTIdentity().ID, StatusControllerMedicate.NTProgressControllerMedicate, NTP_OBJECTTYPE.MEDICATE, -1f);
            }
            StatusControllerMedicate.NTProgressControllerMedicate.FullReset();
            // Released only when held, because Load may resume a job and takes the lock
            // conditionally.
            if (StatusControllerMedicate.TProgressLockMedicate.IsLocked())
                StatusControllerMedicate.TProgressLockMedicate.SetLockedNT(CurrentCreature, false, CurrentCreature.NTIdentity.OwnerID);
            // Releases the ground container lock taken for GROUND jobs.
            TryLockItemContainerGround(false);
        }
        if (CurrentNpc != null)
        {
            // Clears the speed module so that a later job starts with nothing left from this one.
            CurrentNpc.NpcAttributeController.NpcAttributeSpeedModuleMedicate.Clear();

            // Stops the effect and makes the transported item visible again.
            TryStartEffectController(false);
        }
    }

    /// <summary>
    /// Turns a received NTS into the npc's active job. The npc's current job is cleared before the
    /// new instance is built and set, and that order is kept on purpose.
    /// </summary>
    public static NpcJobMedicate CreateFromNTS(NTS_NpcJobMedicateInit nts)
    {
        // The npc is looked up from the identity ID inside the NTS.
        Npc npc = NTIdentityManager.GetObjectAs<Npc>(nts.NTS_NpcJobNpcInit.NTIdentityID);

        //WICHTIG, wegen AddObsoleteLog im NpcJobController.SetNewJob
        npc.NpcJobController.SetNewNpcJob(null, JobBase.GetJobFinishReasonOfIndex(nts.NTS_NpcJobNpcInit.LastFinishReason));

        NpcJobMedicate npcJob = new NpcJobMedicate();
        npcJob.ReInit(npc, nts);
        npc.NpcJobController.SetNewNpcJob(npcJob);
        return npcJob;
    }

    /// <summary>
    /// Server-side gate for a job requested over the network. It validates the npc, items, path and
    /// target, then overwrites nts by reference with a version rebuilt through CreateNTS, so the
    /// job runs from the server's own data.
    /// </summary>
    public static bool CheckNTSValidServer(ref NTS_NpcJobMedicateInit nts, ref JVF.INVALID invalid, int ownerID)
    {
        Npc npc = NTIdentityManager.GetObjectAs<Npc>(nts.NTS_NpcJobNpcInit.NTIdentityID);

        StatusController statusController = StatusController.GetStatusControllerOfNTIdentityID(nts.NTIdentityIDStatusControllerMedicate);

        MEDICATE_TYPE medicateType = (MEDICATE_TYPE)nts.MedicateType;
        JOB_TYPE jobType = (JOB_TYPE)nts.JobType;

        // General creature, ownership and path checks run first, and each one fills invalid with
        // its own reason.
        if (!JVF.CheckCreatureGeneralValid(npc, ownerID, nts.GetType(), ref invalid)) return false;

        // The last argument is true only for JOB_TYPE.DEFAULT, where the npc treats itself.
        if (!JVF.CheckNTSItemContainerCollectorValid(npc, nts.NTS_ItemContainerCollector, ref invalid, (jobType != JOB_TYPE.HOSPITALBED && jobType != JOB_TYPE.GROUND))) return false;

        if (!JVF.CheckNTSPathNavigatorInitValid(nts.NTS_NpcJobNpcInit.NTS_PathNavigatorInit, npc.NpcMoveController.TPNL, ref invalid)) return false;

        // The is-check also covers the later casts of statusController to
        // CreatureStatusController.
        if (statusController == null || !(statusController is CreatureStatusController))
        {
            invalid = JVF.INVALID.STATUSCONTROLLER_NULL;
            return false;
        }

        if (statusController.IsDead() || statusController.IsBlockedAll())
        {
            invalid = JVF.INVALID.TARGET_ISDEAD;
            return false;
        }

        // Rejects a target that another job already holds via its medicate lock, the lock ReInit
        // takes.
        if (((CreatureStatusController)statusController).TProgressLockMedicate.IsLocked())
        {
            invalid = JVF.INVALID.LOCKED;
            return false;
        }

        // A ground job needs a creature target whose linked item container exists and is unlocked,
        // the same container ReInit then locks.
        if(jobType == JOB_TYPE.GROUND)
        {
            Creature creature = statusController.ReferencedObject as Creature;
            if(creature == null)
            {
                invalid = JVF.INVALID.C_NOT_EXISTS;
                return false;
            }
            if (creature.LinkedMoveController.MoveControllerAsItemInfo.LinkedItemContainer == null)
            {
                invalid = JVF.INVALID.ITEMCONTAINER_INVALID;
                return false;
            }
            if (creature.LinkedMoveController.MoveControllerAsItemInfo.LinkedItemContainer.IsLocked())
            {
                invalid = JVF.INVALID.LOCKED;
                return false;
            }
        }

        // Self jobs get no terrain target, so the path runs only through the collector's points.
        if (npc.NpcStatusController == statusController)
        {
            nts = CreateNTS(npc, new ItemContainerCollector(nts.NTS_ItemContainerCollector), null, (CreatureStatusController)statusController, medicateType, jobType);
        }
        else
        {
            // For other targets the client's path end is converted into a terrain-block target,
            // and its end rotation is kept.
            nts = CreateNTS(npc, new ItemContainerCollector(nts.NTS_ItemContainerCollector), NTS_PathNavigatorInit.ConvertToTerrainBlockTarget(nts.NTS_NpcJobNpcInit.NTS_PathNavigatorInit), (CreatureStatusController)statusController, medicateType, jobType, nts.NTS_NpcJobNpcInit.NTS_PathNavigatorInit.EndRotation);
        }

        return true;
    }

    /// <summary>
    /// Maps a medicine type and level to the JobInfo that sets the icon. RADIATION always gets the
    /// MRP info. For DEFAULT, levels 1, 2 and 3 give herbs, basic and modern; any other level,
    /// including -1 used by the auto-select paths, falls back to the generic DOCTOR info.
    /// </summary>
    public static JobInfo GetRightJobInfo(MEDICATE_TYPE medicateType, int medicateLevel)
    {
        if(medicateType == MEDICATE_TYPE.DEFAULT)
        {
            if (medicateLevel == 1) return NpcJobInfoHerbs;
            else if (medicateLevel == 2) return NpcJobInfoBasic;
            else if (medicateLevel == 3) return NpcJobInfoModern;
            else return NpcJobInfo;
        }
        else
        {
            return NpcJobInfoMRP;
        }
    }

    /// <summary>
    /// These five infos share TypeJob and differ only in icon type; GetRightJobInfo chooses among
    /// them.
    /// </summary>
    public static JobInfo NpcJobInfo = new JobInfo()
    {
        TypeJob = typeof(NpcJobMedicate),
        NpcJobIconType = NpcJobManager.NPCJOB_ICONTYPE.DOCTOR
    };

    public static JobInfo NpcJobInfoMRP = new JobInfo()
    {
        TypeJob = typeof(NpcJobMedicate),
        NpcJobIconType = NpcJobManager.NPCJOB_ICONTYPE.MEDICATE_RADIATION_POISONING
    };

    public static JobInfo NpcJobInfoHerbs = new JobInfo()
    {
        TypeJob = typeof(NpcJobMedicate),
        NpcJobIconType = NpcJobManager.NPCJOB_ICONTYPE.MEDICATE_HERBS
    };

    public static JobInfo NpcJobInfoBasic = new JobInfo()
    {
        TypeJob = typeof(NpcJobMedicate),
        NpcJobIconType = NpcJobManager.NPCJOB_ICONTYPE.MEDICATE_BASIC
    };

    public static JobInfo NpcJobInfoModern = new JobInfo()
    {
        TypeJob = typeof(NpcJobMedicate),
        NpcJobIconType = NpcJobManager.NPCJOB_ICONTYPE.MEDICATE_MODERN
    };

    #region CreateJobSelectInfo
    /// <summary>
    /// Checks the target's per-level permission flags. Note the shift: level 1 reads
    /// MedicinLevelAllowed0, level 2 reads Allowed1 and level 3 reads Allowed2. Any other level is
    /// never allowed.
    /// </summary>
    private static bool CheckIfItemMedicineIsValid(CreatureStatusController statusController, ItemMedicine item)
    {
        if (item.PSIMedicine.MedicineLevel == 1 && statusController.MedicinLevelAllowed0) return true;
        if (item.PSIMedicine.MedicineLevel == 2 && statusController.MedicinLevelAllowed1) return true;
        if (item.PSIMedicine.MedicineLevel == 3 && statusController.MedicinLevelAllowed2) return true;

        return false;
    }

    /// <summary>
    /// Automatic self-treatment: general medication is tried first, radiation only if that fails
    /// and the npc needs it.
    /// </summary>
    public static JobSelectInfo CreateJobSelectInfoSelfServer(Npc npc)
    {
        JobSelectInfo result = CreateJobSelectInfoStatusControllerSelf(npc, npc.NpcStatusController, MEDICATE_TYPE.DEFAULT);
        // Any invalid result is passed over; when both tries fail, Null is returned instead of a
        // message.
        if (!result.IsInvalid()) return result;

        if (npc.NpcStatusController.IsMedicateRadiation)
        {
            result = CreateJobSelectInfoStatusControllerSelf(npc, npc.NpcStatusController, MEDICATE_TYPE.RADIATION);
            if (!result.IsInvalid()) return result;
        }

        return JobSelectInfo.Null();
    }

    /// <summary>
    /// Static scratch list reused by SearchNpcsMedicate and cleared at the start of each call.
    /// </summary>
    private static List<Npc> npsFinalSearch = new List<Npc>();

    /// <summary>
    /// Automatic search for another npc to treat. Without a medical board, own npcs and then
    /// prisoners are searched around the worker with no range limit. With a board, each diplomacy
    /// group allowed for medicate jobs is searched around the board within its own range, in a
    /// fixed order: main player, then allied, then neutral.
    /// </summary>
    public static JobSelectInfo CreateJobSelectInfoOtherServer(Npc npc)
    {
        BuildComponentNoticeBoard medicalBoard = AIMedicalManager.GetMedicalBoard(npc.NTIdentity.OwnerID);
        if(medicalBoard == null)
        {
            List<Npc> allAliveNpcs = NpcManager.GetAllAliveNpcsOfOwnerExcludeImprisoned(npc.NTIdentity.OwnerID);
            // float.MaxValue disables the range limit, so every listed npc is a candidate.
            JobSelectInfo result = SearchNpcsMedicate(npc, allAliveNpcs, npc.transform.position, float.MaxValue);
            if (!result.IsInvalid()) return result;

            // Prisoners are searched only after no own npc qualified, so own npcs always come
            // first.
            List<Npc> allIPrisonerOfAIPlayerNpcs = AIPrisonManager.GetAllNpcsPrisonerOfAIPlayer(npc.NTIdentity.OwnerID);
            JobSelectInfo prisonerResult = SearchNpcsMedicate(npc, allIPrisonerOfAIPlayerNpcs, npc.transform.position, float.MaxValue);
            if (!prisonerResult.IsInvalid()) return prisonerResult;

            return JobSelectInfo.Null();
        }
        else
        {
            bool containsMilitaryMedicate01 = AIMedicalManager.IsDiplomacyTypeMedicateJobAllowed(npc.NTIdentity.OwnerID, AIPlayerManager.DIPLOMACY_TYPE.MAINPLAYER);
            if (containsMilitaryMedicate01)
            {
                // Unlike the no-board branch, this list does not exclude imprisoned own npcs.
                List<Npc> allAliveNpcs = NpcManager.GetAllAliveNpcsOfOwner(npc.NTIdentity.OwnerID);
                JobSelectInfo result = SearchNpcsMedicate(npc, allAliveNpcs, medicalBoard.transform.position, AIMedicalManager.GetAIDiplomacyInfoSearchRange(npc.NTIdentity.OwnerID, AIPlayerManager.DIPLOMACY_TYPE.MAINPLAYER));
                if (!result.IsInvalid()) return result;

                List<Npc> allIPrisonerOfAIPlayerNpcs = AIPrisonManager.GetAllNpcsPrisonerOfAIPlayer(npc.NTIdentity.OwnerID);
                JobSelectInfo prisonerResult = SearchNpcsMedicate(npc, allIPrisonerOfAIPlayerNpcs, medicalBoard.transform.position, AIMedicalManager.GetAIDiplomacyInfoSearchRange(npc.NTIdentity.OwnerID, AIPlayerManager.DIPLOMACY_TYPE.MAINPLAYER));
                if (!prisonerResult.IsInvalid()) return prisonerResult;
            }

            bool containsMilitaryMedicate02 = AIMedicalManager.IsDiplomacyTypeMedicateJobAllowed(npc.NTIdentity.OwnerID, AIPlayerManager.DIPLOMACY_TYPE.ALLIED);
            if (containsMilitaryMedicate02)
            {
                List<Npc> allAliveNpcs = NpcManager.GetAllAliveNpcsOfDiplomacyTypeExcludeImprisoned(npc.NTIdentity.OwnerID, AIPlayerManager.DIPLOMACY_TYPE.ALLIED);
                JobSelectInfo result = SearchNpcsMedicate(npc, allAliveNpcs, medicalBoard.transform.position, AIMedicalManager.GetAIDiplomacyInfoSearchRange(npc.NTIdentity.OwnerID, AIPlayerManager.DIPLOMACY_TYPE.ALLIED));
                if (!result.IsInvalid()) return result;
            }

            bool containsMilitaryMedicate03 = AIMedicalManager.IsDiplomacyTypeMedicateJobAllowed(npc.NTIdentity.OwnerID, AIPlayerManager.DIPLOMACY_TYPE.NEUTRAL);
            if (containsMilitaryMedicate03)
            {
                List<Npc> allAliveNpcs = NpcManager.GetAllAliveNpcsOfDiplomacyTypeExcludeImprisoned(npc.NTIdentity.OwnerID, AIPlayerManager.DIPLOMACY_TYPE.NEUTRAL);
                JobSelectInfo result = SearchNpcsMedicate(npc, allAliveNpcs, medicalBoard.transform.position, AIMedicalManager.GetAIDiplomacyInfoSearchRange(npc.NTIdentity.OwnerID, AIPlayerManager.DIPLOMACY_TYPE.NEUTRAL));
                if (!result.IsInvalid()) return result;
            }

            return JobSelectInfo.Null();
        }
    }

    /// <summary>
    /// Collects npcs within maxRange of searchPosition through the shared TDistanceSearch, then
    /// tries bed-based treatment on them. General medication of every candidate is tried before
    /// radiation treatment of any, and the first valid result wins.
    /// </summary>
    private static JobSelectInfo SearchNpcsMedicate(Npc npc, List<Npc> npcs, Vector3 searchPosition, float maxRange)
    {
        // Both npsFinalSearch and TDistanceSearch are shared static state, so this method must not
        // run nested with another user of them.
        npsFinalSearch.Clear();
        TDistanceSearch.Clear();
        foreach (Npc chN in npcs)
        {
            // Each npc is added at its current position with 0 as the third argument.
            TDistanceSearch.Add(chN, chN.transform.position, 0f);
        }
        TDistanceSearch.SearchSL(searchPosition, maxRange);

        foreach (TDistanceMember obj in TDistanceSearch.TDistanceMembers)
        {
            npsFinalSearch.Add((Npc)obj.ReferencedObject);
        }

        // The worker itself is skipped; self-treatment is handled by
        // CreateJobSelectInfoSelfServer.
        foreach (Npc chNpc in npsFinalSearch)
        {
            if (chNpc == npc)
                continue;

            // Only the bed variant is used here, so automatically chosen other targets always have
            // to lie in a bed.
            JobSelectInfo result = CreateJobSelectInfoStatusControllerOtherBed(npc, chNpc.NpcStatusController, MEDICATE_TYPE.DEFAULT);
            if (!result.IsInvalid()) return result;
        }

        foreach (Npc chNpc in npsFinalSearch)
        {
            if (chNpc == npc)
                continue;

            // Radiation treatment is offered only to npcs flagged IsMedicateRadiation, which
            // avoids the poisoning check for all others.
            if (!chNpc.NpcStatusController.IsMedicateRadiation) continue;

            JobSelectInfo result = CreateJobSelectInfoStatusControllerOtherBed(npc, chNpc.NpcStatusController, MEDICATE_TYPE.RADIATION);
            if (!result.IsInvalid()) return result;
        }

        return JobSelectInfo.Null();
    }

    /// <summary>
    /// Static list returned by CreateJobSelectInfoStatusControllerFromUI. It is cleared on every
    /// call, so callers must use the result before the next call.
    /// </summary>
    private static List<JobSelectInfo> jobSelectInfos = new List<JobSelectInfo>();

    /// <summary>
    /// Builds the options shown in the UI for one target: one entry per medicine level 1..3 that
    /// can actually be started. Explicit levels return Null instead of a message, so only levels
    /// that can start are listed. When none is possible, a single call with level -1 is made, whose
    /// invalid result carries the message explaining why.
    /// </summary>
    public static List<JobSelectInfo> CreateJobSelectInfoStatusControllerFromUI(Npc npc, StatusController statusControllerTarget, MEDICATE_TYPE mediateType)
    {
        jobSelectInfos.Clear();
        Creature chCreature = statusControllerTarget.ReferencedObject as Creature;
        // Self, ground or bed is chosen by target: the npc's own controller means self, and a
        // creature with a linked item container lies on the ground.
        if (npc.NpcStatusController == statusControllerTarget)
        {
            for(int i = 1; i < 4; i++)
            {
                JobSelectInfo jobSelectInfo = CreateJobSelectInfoStatusControllerSelf(npc, statusControllerTarget, mediateType, i);
                if (!jobSelectInfo.IsNull) jobSelectInfos.Add(jobSelectInfo);
            }

            if(jobSelectInfos.Count == 0)
            {
                JobSelectInfo jobSelectInfo = CreateJobSelectInfoStatusControllerSelf(npc, statusControllerTarget, mediateType);
                if (!jobSelectInfo.IsNull) jobSelectInfos.Add(jobSelectInfo);
            }
        }
        else if (chCreature != null && chCreature.LinkedMoveController.MoveControllerAsItemInfo.LinkedItemContainer != null)
        {
            // Ground variant, for a creature lying as an item container; the loop over levels
            // follows the same pattern as the self branch.
            for (int i = 1; i < 4; i++)
            {
                JobSelectInfo jobSelectInfo = CreateJobSelectInfoStatusControllerOtherGround(npc, statusControllerTarget, mediateType, i);
                if (!jobSelectInfo.IsNull) jobSelectInfos.Add(jobSelectInfo);
            }

            if (jobSelectInfos.Count == 0)
            {
                JobSelectInfo jobSelectInfo = CreateJobSelectInfoStatusControllerOtherGround(npc, statusControllerTarget, mediateType);
                if (!jobSelectInfo.IsNull) jobSelectInfos.Add(jobSelectInfo);
            }
        }
        else
        {
            // Everything else is treated as a bed target; the bed variant itself rejects targets
            // that are not in a bed.
            for (int i = 1; i < 4; i++)
            {
                JobSelectInfo jobSelectInfo = CreateJobSelectInfoStatusControllerOtherBed(npc, statusControllerTarget, mediateType, i);
                if (!jobSelectInfo.IsNull) jobSelectInfos.Add(jobSelectInfo);
            }

            if (jobSelectInfos.Count == 0)
            {
                JobSelectInfo jobSelectInfo = CreateJobSelectInfoStatusControllerOtherBed(npc, statusControllerTarget, mediateType);
                if (!jobSelectInfo.IsNull) jobSelectInfos.Add(jobSelectInfo);
            }
        }

        return jobSelectInfos;
    }

    /// <summary>
    /// Plans treatment of another npc lying in a bed. With medicineLevel -1 it picks the best
    /// allowed medicine and returns an invalid result with a reason on failure. With an explicit
    /// level it uses only that level and returns a silent Null on failure.
    /// </summary>
    private static JobSelectInfo CreateJobSelectInfoStatusControllerOtherBed(Npc npc, StatusController statusControllerTarget, MEDICATE_TYPE medicateType, int medicineLevel = -1)
    {
        // The job info is chosen before any check, so even invalid results carry the right icon.
        JobSelectInfo jobSelectInfo = new JobSelectInfo(GetRightJobInfo(medicateType, medicineLevel));
        // Basic target checks always return silent Null, whatever medicineLevel is.
        if (statusControllerTarget == null || !(statusControllerTarget is CreatureStatusController) || !(statusControllerTarget.ReferencedObject is Npc)
            || statusControllerTarget.IsDead() || statusControllerTarget.IsBlockedAll()) return jobSelectInfo.RetNull();

        Npc npcTarget = (Npc)statusControllerTarget.ReferencedObject;
        // A target at full health yields no option at all, not an invalid message.
        if (npcTarget.NpcStatusController.IsMaxHealth()) return jobSelectInfo.RetNull();

        string description = string.Empty;

        // The description is built first because every later failure message appends its reason to
        // it.
        if (medicateType == MEDICATE_TYPE.DEFAULT)
        {
            description = LanguageManager.ReplaceValues(LanguageManager.GetEntry("colonist_job_medicate_other_command"), npcTarget.NpcStatusController.GetName());
        }
        else if(medicateType == MEDICATE_TYPE.RADIATION)
        {
            description = LanguageManager.ReplaceValues(LanguageManager.GetEntry("colonist_job_medicate_poisoning_other_command"),  npcTarget.NpcStatusController.GetName(), ItemDataBase.GetItemSEByID(204).Title);

        }

        if (medicateType == MEDICATE_TYPE.DEFAULT)
        {
            // A hostile target may only be treated by its captor; for DEFAULT that is checked with
            // IsNpcCaptiveOf.
            if(AIF.IsAIControllerHostileToAIPlayerID(statusControllerTarget.ReferencedObject, npc)
                && !AIPrisonManager.IsNpcCaptiveOf(npcTarget, npc.NTIdentity.OwnerID))
            {
                return medicineLevel == -1 ? jobSelectInfo.RetInvalidWithMsg(description + JobSelectInfo.MSG_NOMAIN, JVF.INVALID.UNKNOWN) : JobSelectInfo.Null();
            }
            else if (!npcTarget.NpcStatusController.IsToMedicate())
            {
                return medicineLevel == -1 ? jobSelectInfo.RetInvalidWithMsg(description + JobSelectInfo.MSG_NOTHING_TO_MEDICATE, JVF.INVALID.UNKNOWN) : JobSelectInfo.Null();
            }
        }

        if (medicateType == MEDICATE_TYPE.RADIATION)
        {
            // A target needing no radiation treatment is dropped silently, before the hostility
            // check.
            if (!npcTarget.NpcStatusController.IsToMedicatePoisoning(204)) return jobSelectInfo.RetNull();
            // For RADIATION the hostility exception uses the npc's prisoner controller,
            // IsNpcImprisonedBy, instead of IsNpcCaptiveOf.
            if(AIF.IsAIControllerHostileToAIPlayerID(statusControllerTarget.ReferencedObject, npc)
                && !npcTarget.NpcPrisonerController.IsNpcImprisonedBy(npc.NTIdentity.OwnerID))
            {
                return medicineLevel == -1 ? jobSelectInfo.RetInvalidWithMsg(description + JobSelectInfo.MSG_NOMAIN, JVF.INVALID.UNKNOWN) : JobSelectInfo.Null();
            }
        }

        // A bed is required here, because the walking target is a block next to the bed's build
        // component.
        if (npcTarget.NpcStatusController.BedNpcSlotCurrent == null)
        {
            return medicineLevel == -1 ? jobSelectInfo.RetInvalidWithMsg(description + JobSelectInfo.MSG_NOT_IN_BED, JVF.INVALID.UNKNOWN) : JobSelectInfo.Null();
        }

        // The message names the object currently holding the target's medicate lock.
        if (npcTarget.NpcStatusController.TProgressLockMedicate.IsLocked())
        {
            return medicineLevel == -1 ? jobSelectInfo.RetInvalidWithMsg(description + JobSelectInfo.MSG_USED(npcTarget.NpcStatusController.TProgressLockMedicate.GetReferencedObject()), JVF.INVALID.UNKNOWN) : JobSelectInfo.Null();
        }

        // Sorted by MedicineLevel from high to low, so the strongest usable medicine with a
        // reachable stock is preferred.
        List<Item> listMedicineAll = ItemDataBase.GetMedicineItemListSL();
        listMedicineAll.Sort((x, y) => ((ItemMedicine)y).PSIMedicine.MedicineLevel.CompareTo(((ItemMedicine)x).PSIMedicine.MedicineLevel));
        ItemContainerCollector itemContainerCollector = null;
        foreach (Item itemMedicine in listMedicineAll)
        {
            ItemMedicine chItemMedicine = (ItemMedicine)itemMedicine;

            // Auto mode filters by the target's allowed levels; an explicit level skips that
            // permission check and matches the level exactly.
            if (medicineLevel == -1)
            {
                if (!CheckIfItemMedicineIsValid(npcTarget.LinkedCreatureStatusController, chItemMedicine)) continue;
            }
            else
            {
                if (chItemMedicine.PSIMedicine.MedicineLevel != medicineLevel) continue;
            }

            // One unit more than whole doses fit into the need. For example, need 45 and
            // MedicineValue 20 gives (int)2.25 + 1 = 3; an exact 40 also gives 3.
            int intItemCount = 1;
            if (medicateType == MEDICATE_TYPE.DEFAULT)
            {
                float value = npcTarget.NpcStatusController.GetMedicateValue();
                float valueItem = chItemMedicine.PSIMedicine.MedicineValue;
                intItemCount = (int)(value / valueItem) + 1;
            }
            else if(medicateType == MEDICATE_TYPE.RADIATION)
            {
                // Medicine with RadiationRemoveFactor 0 cannot treat radiation and is skipped;
                // this also avoids dividing by zero.
                if (((ItemMedicine)itemMedicine).PSIMedicine.RadiationRemoveFactor == 0) continue;
                float value = npcTarget.NpcStatusController.GetMedicatePoisoningValue(204);
                float valueItem = chItemMedicine.PSIMedicine.RadiationRemoveFactor;
                intItemCount = (int)(value / valueItem) + 1;
            }

            ItemUnitResource priceUnit = ItemUnitResource.NewItemUnitResource(chItemMedicine, intItemCount);

            // Tries to gather priceUnit.Count units of this item reachable from the npc's block;
            // null moves on to the next, lower level.
            itemContainerCollector = MainManager.ItemContainerManager.TryCreateItemContainerCollectorForItem(npc.NpcMoveController.GetCurrentTerrainBlock(), npc.NpcMoveController.TPNL, priceUnit.Item, npc.NTIdentity.OwnerID, false, ItemContainerManager.ICValidFunctionAll, priceUnit.Count);

            if (itemContainerCollector != null)
                break;
        }
        // No level had reachable stock.
        if (itemContainerCollector == null)
        {
            return medicineLevel == -1 ? jobSelectInfo.RetInvalidWithMsg(description + JobSelectInfo.MSG_NOITEM, JVF.INVALID.UNKNOWN) : JobSelectInfo.Null();
        }

        // For DEFAULT the description is rebuilt to name the chosen item.
        if (medicateType == MEDICATE_TYPE.DEFAULT)
        {
            description = LanguageManager.ReplaceValues(LanguageManager.GetEntry("colonist_job_medicate_other_with_command"), npcTarget.LinkedCreatureStatusController.GetName(), itemContainerCollector.Item.PSIItem.Title);
        }

        float endRotation = -1f;

        // Asks the bed's build component for a block the npc can stand on; endRotation is filled
        // by reference for the path end.
        TerrainBlock validTerrainBlockCR = npcTarget.NpcStatusController.BedNpcSlotCurrent.BuildComponent.GetValidTerrainBlockForNpcJobActionDo(npc.NpcMoveController, ref endRotation);
        if (validTerrainBlockCR == null)
        {
            return medicineLevel == -1 ? jobSelectInfo.RetInvalidWithMsg(description + JobSelectInfo.MSG_NOPATH, JVF.INVALID.UNKNOWN) : JobSelectInfo.Null();
        }
        // The NTS path runs through the collector's points and ends at the bed-side block.
        jobSelectInfo.NTS = CreateNTS(npc, itemContainerCollector, validTerrainBlockCR, npcTarget.NpcStatusController, medicateType, JOB_TYPE.HOSPITALBED, endRotation);
        return jobSelectInfo.RetValidWithMsg(description);
    }

    /// <summary>
    /// Plans treatment of a creature lying on the ground as an item container. It follows the bed
    /// variant's flow, but requires the target to be immobilized, rejects a locked container,
    /// weakens the dose by ModifierOnGround, and walks to a melee-range block next to the
    /// container.
    /// </summary>
    private static JobSelectInfo CreateJobSelectInfoStatusControllerOtherGround(Npc npc, StatusController statusControllerTarget, MEDICATE_TYPE medicateType, int medicineLevel = -1)
    {
        JobSelectInfo jobSelectInfo = new JobSelectInfo(GetRightJobInfo(medicateType, medicineLevel));
        // Ground treatment needs an immobilized target; a target standing up yields silent Null.
        if (statusControllerTarget == null || !(statusControllerTarget is CreatureStatusController) || statusControllerTarget.IsDead() || !statusControllerTarget.IsImmobilized() || statusControllerTarget.IsBlockedAll()) return jobSelectInfo.RetNull();

        Creature creatureTarget = (Creature)statusControllerTarget.ReferencedObject;
        if (creatureTarget.LinkedCreatureStatusController.IsMaxHealth()) return jobSelectInfo.RetNull();

        // This linked container is the one ReInit locks for GROUND jobs.
        ItemContainer target = creatureTarget.LinkedMoveController.MoveControllerAsItemInfo.LinkedItemContainer;
        if (target == null) return jobSelectInfo.RetNull();


        string description = LanguageManager.ReplaceValues(LanguageManager.GetEntry("colonist_job_medicate_other_command"), creatureTarget.LinkedCreatureStatusController.GetName());

        if (medicateType == MEDICATE_TYPE.DEFAULT)
        {
            if (AIF.IsAIControllerHostileToAIPlayerID(statusControllerTarget.ReferencedObject, npc) && !AIPrisonManager.IsNpcCaptiveOf(creatureTarget, npc.NTIdentity.OwnerID))
            {
                return medicineLevel == -1 ? jobSelectInfo.RetInvalidWithMsg(description + JobSelectInfo.MSG_NOMAIN, JVF.INVALID.UNKNOWN) : JobSelectInfo.Null();
            }
            else if (!creatureTarget.LinkedCreatureStatusController.IsToMedicate())
            {
                return medicineLevel == -1 ? jobSelectInfo.RetInvalidWithMsg(description + JobSelectInfo.MSG_NOTHING_TO_MEDICATE, JVF.INVALID.UNKNOWN) : JobSelectInfo.Null();
            }
        }

        if (medicateType == MEDICATE_TYPE.RADIATION)
        {
            if (!creatureTarget.LinkedCreatureStatusController.IsToMedicatePoisoning(204)) return jobSelectInfo.RetNull();

            if (AIF.IsAIControllerHostileToAIPlayerID(statusControllerTarget.ReferencedObject, npc) && !AIPrisonManager.IsNpcCaptiveOf(creatureTarget, npc.NTIdentity.OwnerID))
            {
                return medicineLevel == -1 ? jobSelectInfo.RetInvalidWithMsg(description + JobSelectInfo.MSG_NOMAIN, JVF.INVALID.UNKNOWN) : JobSelectInfo.Null();
            }
        }

        if (creatureTarget.LinkedCreatureStatusController.TProgressLockMedicate.IsLocked())
        {
            return medicineLevel == -1 ? jobSelectInfo.RetInvalidWithMsg(description + JobSelectInfo.MSG_USED(creatureTarget.LinkedCreatureStatusController.TProgressLockMedicate.GetReferencedObject()), JVF.INVALID.UNKNOWN) : JobSelectInfo.Null();
        }

        // A container already locked, for example by another job, is reported with its holder.
        if (target.IsLocked())
        {
            return medicineLevel == -1 ? jobSelectInfo.RetInvalidWithMsg(description + JobSelectInfo.MSG_USED(target.GetLockedObject()), JVF.INVALID.UNKNOWN) : JobSelectInfo.Null();
        }

        List<Item> listMedicineAll = ItemDataBase.GetMedicineItemListSL();
        listMedicineAll.Sort((x, y) => ((ItemMedicine)y).PSIMedicine.MedicineLevel.CompareTo(((ItemMedicine)x).PSIMedicine.MedicineLevel));
        ItemContainerCollector itemContainerCollector = null;
        foreach (Item itemMedicine in listMedicineAll)
        {
            ItemMedicine chItemMedicine = (ItemMedicine)itemMedicine;

            if (medicineLevel == -1)
            {
                if (!CheckIfItemMedicineIsValid(creatureTarget.LinkedCreatureStatusController, chItemMedicine)) continue;
            }
            else
            {
                if (chItemMedicine.PSIMedicine.MedicineLevel != medicineLevel) continue;
            }

            int intItemCount = 1;
            if (medicateType == MEDICATE_TYPE.DEFAULT)
            {
                float value = creatureTarget.LinkedCreatureStatusController.GetMedicateValue();
                // Example: MedicineValue 20 with ModifierOnGround -0.25 counts 15 per unit; need
                // 45 gives (int)3 + 1 = 4 units.
                float valueItem = chItemMedicine.PSIMedicine.MedicineValue * (1 + chItemMedicine.PSIMedicine.ModifierOnGround);
                intItemCount = (int)(value / valueItem) + 1;
            }
            else if (medicateType == MEDICATE_TYPE.RADIATION)
            {
                if (((ItemMedicine)itemMedicine).PSIMedicine.RadiationRemoveFactor == 0) continue;
                float value = creatureTarget.LinkedCreatureStatusController.GetMedicatePoisoningValue(204);
                float valueItem = chItemMedicine.PSIMedicine.RadiationRemoveFactor;
                intItemCount = (int)(value / valueItem) + 1;
            }

            ItemUnitResource priceUnit = ItemUnitResource.NewItemUnitResource(chItemMedicine, intItemCount);

            itemContainerCollector = MainManager.ItemContainerManager.TryCreateItemContainerCollectorForItem(npc.NpcMoveController.GetCurrentTerrainBlock(), npc.NpcMoveController.TPNL, priceUnit.Item, npc.NTIdentity.OwnerID, false, ItemContainerManager.ICValidFunctionAll, priceUnit.Count);

            if (itemContainerCollector != null)
                break;
        }
        if (itemContainerCollector == null)
        {
            return medicineLevel == -1 ? jobSelectInfo.RetInvalidWithMsg(description + JobSelectInfo.MSG_NOITEM, JVF.INVALID.UNKNOWN) : jobSelectInfo.RetNull();
        }

        if (medicateType == MEDICATE_TYPE.DEFAULT)
        {
            description = LanguageManager.ReplaceValues(LanguageManager.GetEntry("colonist_job_medicate_other_with_command"), creatureTarget.LinkedCreatureStatusController.GetName(), itemContainerCollector.Item.PSIItem.Title);
        }

        float endRotation = -1f;
        // Picks a block in melee range of the container from the npc's current block and fills
        // endRotation.
        TerrainBlock validTB = CombatManager.CaluclateRangeItemContainerPositionMelee(npc.LinkedCreatureStatusController, target, npc.LinkedCreatureStatusController.GetTerrainBlockOfStatusController(), ref endRotation);
        if (validTB == null)
        {
            return jobSelectInfo.RetInvalidWithMsg(description + JobSelectInfo.MSG_NOPATH, JVF.INVALID.UNKNOWN);
        }

        // A negative ground modifier appends a note about the reduced medicine value to the
        // description.
        float modifierOnGround = ((ItemMedicine)itemContainerCollector.Item).PSIMedicine.ModifierOnGround;
        if(modifierOnGround < 0)
        {
            description += JobSelectInfo.MSG_MEDICINEVALUE_RED(modifierOnGround);
        }

        jobSelectInfo.NTS = CreateNTS(npc, itemContainerCollector, validTB, creatureTarget.LinkedCreatureStatusController, medicateType, JOB_TYPE.GROUND, endRotation);
        return jobSelectInfo.RetValidWithMsg(description);
    }

    /// <summary>
    /// Plans self-treatment with medicine gathered from reachable stock. It has no walking target,
    /// so the NTS path covers only the collector's points and JobType is DEFAULT.
    /// </summary>
    private static JobSelectInfo CreateJobSelectInfoStatusControllerSelf(Npc npc, StatusController statusControllerTarget, MEDICATE_TYPE medicateType, int medicineLevel = -1)
    {
        JobSelectInfo jobSelectInfo = new JobSelectInfo(GetRightJobInfo(medicateType, medicineLevel));

        // The target must be an npc's creature status controller; in both callers it is the
        // worker's own.
        if (statusControllerTarget == null || !(statusControllerTarget is CreatureStatusController) || !(statusControllerTarget.ReferencedObject is Npc)
		    || statusControllerTarget.IsDead() || statusControllerTarget.IsBlockedAll()) return jobSelectInfo.RetNull();

        Npc npcTarget = (Npc)statusControllerTarget.ReferencedObject;
        if (npcTarget.NpcStatusController.IsMaxHealth()) return jobSelectInfo.RetNull();

        string description = string.Empty;

        if (medicateType == MEDICATE_TYPE.DEFAULT)
        {
            description = LanguageManager.ReplaceValues(LanguageManager.GetEntry("colonist_job_medicate_self_command"), npcTarget.NpcStatusController.GetName());
        }
        else if (medicateType == MEDICATE_TYPE.RADIATION)
        {
            description = LanguageManager.ReplaceValues(LanguageManager.GetEntry("colonist_job_medicate_poisoning_self_command"), npcTarget.NpcStatusController.GetName(), ItemDataBase.GetItemSEByID(204).Title);
        }

        if (medicateType == MEDICATE_TYPE.DEFAULT)
        {
            if (!npcTarget.NpcStatusController.IsToMedicate())
            {
                return medicineLevel == -1 ? jobSelectInfo.RetInvalidWithMsg(description + JobSelectInfo.MSG_NOTHING_TO_MEDICATE, JVF.INVALID.UNKNOWN) : jobSelectInfo.RetNull();
            }
        }
        else if (medicateType == MEDICATE_TYPE.RADIATION)
        {
            if (!npcTarget.NpcStatusController.IsToMedicatePoisoning(204)) return medicineLevel == -1 ? jobSelectInfo.RetNull() : jobSelectInfo.RetNull();
        }

        if (npcTarget.NpcStatusController.TProgressLockMedicate.IsLocked())
        {
            return medicineLevel == -1 ? jobSelectInfo.RetInvalidWithMsg(description + JobSelectInfo.MSG_USED(npcTarget.NpcStatusController.TProgressLockMedicate.GetReferencedObject()), JVF.INVALID.UNKNOWN) : jobSelectInfo.RetNull();
        }

        List<Item> listMedicineAll = ItemDataBase.GetMedicineItemListSL();
        listMedicineAll.Sort((x, y) => ((ItemMedicine)y).PSIMedicine.MedicineLevel.CompareTo(((ItemMedicine)x).PSIMedicine.MedicineLevel));
        ItemContainerCollector itemContainerCollector = null;
        foreach (Item itemMedicine in listMedicineAll)
        {
            ItemMedicine chItemMedicine = (ItemMedicine)itemMedicine;
            if (medicineLevel == -1)
            {
                if(!CheckIfItemMedicineIsValid(npcTarget.LinkedCreatureStatusController, chItemMedicine)) continue;
            }
            else
            {
                if (chItemMedicine.PSIMedicine.MedicineLevel != medicineLevel) continue;
            }

            int intItemCount = 1;
            if (medicateType == MEDICATE_TYPE.DEFAULT)
            {
                float value = npcTarget.NpcStatusController.GetMedicateValue();
                float valueItem = ((ItemMedicine)itemMedicine).PSIMedicine.MedicineValue;
                intItemCount = (int)(value / valueItem) + 1;
            }
            else if (medicateType == MEDICATE_TYPE.RADIATION)
            {
                if (((ItemMedicine)itemMedicine).PSIMedicine.RadiationRemoveFactor == 0) continue;
                float value = npcTarget.NpcStatusController.GetMedicatePoisoningValue(204);
                float valueItem = ((ItemMedicine)itemMedicine).PSIMedicine.RadiationRemoveFactor;
                intItemCount = (int)(value / valueItem) + 1;
            }

            ItemUnitResource priceUnit = ItemUnitResource.NewItemUnitResource((ItemMedicine)itemMedicine, intItemCount);

            itemContainerCollector = MainManager.ItemContainerManager.TryCreateItemContainerCollectorForItem(npc.NpcMoveController.GetCurrentTerrainBlock(), npc.NpcMoveController.TPNL, priceUnit.Item, npc.NTIdentity.OwnerID, false, ItemContainerManager.ICValidFunctionAll, priceUnit.Count);

            if (itemContainerCollector != null)
                break;
        }
        if (itemContainerCollector == null)
        {
            return medicineLevel == -1 ? jobSelectInfo.RetInvalidWithMsg(description + JobSelectInfo.MSG_NOITEM, JVF.INVALID.UNKNOWN) : jobSelectInfo.RetNull();
        }

        if (medicateType == MEDICATE_TYPE.DEFAULT)
        {
            description = LanguageManager.ReplaceValues(LanguageManager.GetEntry("colonist_job_medicate_self_with_command"), npcTarget.LinkedCreatureStatusController.GetName(), itemContainerCollector.Item.PSIItem.Title);
        }

        // A null terrain target makes CreateNTS build the path from the collector's points alone.
        jobSelectInfo.NTS = CreateNTS(npc, itemContainerCollector, null, npcTarget.NpcStatusController, medicateType, JOB_TYPE.DEFAULT);
        return jobSelectInfo.RetValidWithMsg(description);
    }

    /// <summary>
    /// Plans self-treatment with one specific container picked by the player. No medicine search is
    /// run, and the stack is checked for owner, transport ban, locks and path before the dose is
    /// sized.
    /// </summary>
    public static JobSelectInfo CreateJobSelectInfo(Npc npc, ItemContainer itemContainer, MEDICATE_TYPE medicateType)
    {
        // Any failure of these basic checks returns a plain Null, without building a job info.
        if (itemContainer == null || !(itemContainer.ItemSlot.ItemUnit.Item is ItemMedicine) || npc.NpcStatusController.IsMaxHealth() || npc.NpcStatusController.IsDead() || npc.NpcStatusController.IsBlockedAll())
        {
            return JobSelectInfo.Null();
        }


        ItemMedicine itemMedicineSelf = (ItemMedicine)itemContainer.ItemSlot.ItemUnit.Item;
        // The icon follows the chosen container's medicine level, not an auto-selected one.
        JobSelectInfo jobSelectInfo = new JobSelectInfo(GetRightJobInfo(medicateType, itemMedicineSelf.PSIMedicine.MedicineLevel));
        string description = string.Empty;

        if (medicateType == MEDICATE_TYPE.DEFAULT)
        {
            description = LanguageManager.ReplaceValues(LanguageManager.GetEntry("colonist_job_medicate_self_command"), npc.NpcStatusController.GetName());
        }
        else if (medicateType == MEDICATE_TYPE.RADIATION)
        {
            description = LanguageManager.ReplaceValues(LanguageManager.GetEntry("colonist_job_medicate_poisoning_self_command"), npc.NpcStatusController.GetName(), ItemDataBase.GetItemSEByID(204).Title);
        }

        if (medicateType == MEDICATE_TYPE.RADIATION && !npc.NpcStatusController.IsToMedicatePoisoning(204)) return jobSelectInfo.RetNull();

        if (medicateType == MEDICATE_TYPE.DEFAULT)
        {
            // CheckOwner is given the shared JVF.DEAD_INVALID reference, so the reason it writes
            // is not used; the message here is generic.
            if (!JVF.CheckOwner(npc, itemContainer, ref JVF.DEAD_INVALID))
            {
                return jobSelectInfo.RetInvalidWithMsg(description + JobSelectInfo.MSG_NOMAIN, JVF.INVALID.UNKNOWN);
            }
            else if (itemContainer.IsNotTransportableForbidden())
            {
                return jobSelectInfo.RetInvalidWithMsg(description + JobSelectInfo.MSG_FORBIDDEN, JVF.INVALID.UNKNOWN);
            }
            else if (!npc.NpcStatusController.IsToMedicate())
            {
                return jobSelectInfo.RetInvalidWithMsg(description + JobSelectInfo.MSG_NOTHING_TO_MEDICATE, JVF.INVALID.UNKNOWN);
            }
        }

        if (medicateType == MEDICATE_TYPE.RADIATION)
        {
            if (!npc.NpcStatusController.IsToMedicatePoisoning(204)) return jobSelectInfo.RetNull();

            if (!JVF.CheckOwner(npc, itemContainer, ref JVF.DEAD_INVALID))
            {
                return jobSelectInfo.RetInvalidWithMsg(description + JobSelectInfo.MSG_NOMAIN, JVF.INVALID.UNKNOWN);
            }
            if (itemContainer.IsNotTransportableForbidden())
            {
                return jobSelectInfo.RetInvalidWithMsg(description + JobSelectInfo.MSG_FORBIDDEN, JVF.INVALID.UNKNOWN);
            }
            // Radiation treatment needs medicine with a nonzero RadiationRemoveFactor, which also
            // keeps the division below from using zero.
            if (itemMedicineSelf.PSIMedicine.RadiationRemoveFactor == 0)
            {
                return jobSelectInfo.RetInvalidWithMsg(description + JobSelectInfo.MSG_WRONG_MEDICINE, JVF.INVALID.UNKNOWN);
            }
        }

        if (npc.NpcStatusController.TProgressLockMedicate.IsLocked())
        {
            return jobSelectInfo.RetInvalidWithMsg(description + JobSelectInfo.MSG_USED(npc.NpcStatusController.TProgressLockMedicate.GetReferencedObject()), JVF.INVALID.UNKNOWN);
        }

        // A container held by another job is reported with the holder's name.
        if (itemContainer.IsLocked())
        {
            return jobSelectInfo.RetInvalidWithMsg(description + JobSelectInfo.MSG_USED(itemContainer.GetLockedObject()), JVF.INVALID.UNKNOWN);
        }

        // Only checks that a path exists; the actual path points come from the collector in
        // CreateNTS.
        bool validPath = TerrainPathManager.IsTerrainPathValidOnly(npc.NpcMoveController, itemContainer.TerrainBlock);
        if (!validPath)
        {
            return jobSelectInfo.RetInvalidWithMsg(description + JobSelectInfo.MSG_NOPATH, JVF.INVALID.UNKNOWN);
        }

        // Same sizing as the search methods: need 45 and value 20 gives 3 units.
        int intItemCount = 1;
        if (medicateType == MEDICATE_TYPE.DEFAULT)
        {
            float value = npc.NpcStatusController.GetMedicateValue();
            float valueItem = itemMedicineSelf.PSIMedicine.MedicineValue;
            intItemCount = (int)(value / valueItem) + 1;
        }
        else if (medicateType == MEDICATE_TYPE.RADIATION)
        {
            float value = npc.NpcStatusController.GetMedicatePoisoningValue(204);
            float valueItem = itemMedicineSelf.PSIMedicine.RadiationRemoveFactor;
            intItemCount = (int)(value / valueItem) + 1;
        }

        if (medicateType == MEDICATE_TYPE.DEFAULT)
        {
            description = LanguageManager.ReplaceValues(LanguageManager.GetEntry("colonist_job_medicate_self_with_command"), npc.LinkedCreatureStatusController.GetName(), itemMedicineSelf.PSIItem.Title);
        }

        // The collector takes at most what the stack holds: a stack of 2 with 3 needed collects 2,
        // and the dose shrinks to match.
        jobSelectInfo.NTS = CreateNTS(npc, new ItemContainerCollector(itemContainer, Mathf.Min(itemContainer.ItemSlot.ItemUnit.Count, intItemCount), false), null, npc.NpcStatusController, medicateType, JOB_TYPE.DEFAULT);
        return jobSelectInfo.RetValidWithMsg(description);
    }
    #endregion
    /// <summary>
    /// Packs a planned job into the init message that CheckNTSValidServer, CreateFromNTS and ReInit
    /// consume. The enum values are stored as bytes, and the collector must hold at least one
    /// container, because the first one supplies the medicine level.
    /// </summary>
    public static NTS_NpcJobMedicateInit CreateNTS(Npc npc, ItemContainerCollector itemContainerCollector, TerrainBlock terrainBlockTarget, CreatureStatusController statusController, MEDICATE_TYPE medicateType, JOB_TYPE jobType, float endRotation = -1f)
    {
        NTS_NpcJobMedicateInit nTS_NpcJobLumberjackInit = new NTS_NpcJobMedicateInit();
        // A target block extends the collector's path to that block; without one, the path ends at
        // the last item container.
        if (terrainBlockTarget != null)
        {
            nTS_NpcJobLumberjackInit.NTS_NpcJobNpcInit = NTS_CreatureJobNpcInit.ConvertFrom(npc, itemContainerCollector.GetPathPointsWithTarget(terrainBlockTarget), endRotation);
        }
        else
        {
            nTS_NpcJobLumberjackInit.NTS_NpcJobNpcInit = NTS_CreatureJobNpcInit.ConvertFrom(npc, itemContainerCollector.GetPathPoints(), endRotation);
        }

        nTS_NpcJobLumberjackInit.MedicateType = (byte)medicateType;
        // ReInit reads this level back to pick the job info, so it must match the medicine
        // actually collected.
        nTS_NpcJobLumberjackInit.MedicineLevel = ((ItemMedicine)itemContainerCollector.ItemContainers[0].ItemSlot.ItemUnit.Item).PSIMedicine.MedicineLevel;

        nTS_NpcJobLumberjackInit.JobType = (byte)jobType;
        nTS_NpcJobLumberjackInit.NTS_ItemContainerCollector = itemContainerCollector.CreateNTS();
        // The target is stored only by network identity ID and resolved again in ReInit.
        nTS_NpcJobLumberjackInit.NTIdentityIDStatusControllerMedicate = statusController.GetNTIdentity().ID;
        return nTS_NpcJobLumberjackInit;
    }

    /// <summary>
    /// Locks or unlocks, for the npc's owner, the containers referenced by the NTS collector,
    /// without building a job.
    /// </summary>
    public static void LockNTS(NTS_NpcJobMedicateInit nts, bool isLock)
    {
        Npc npc = NTIdentityManager.GetObjectAs<Npc>(nts.NTS_NpcJobNpcInit.NTIdentityID);
        NTS_ItemContainerCollector.LockNTS(nts.NTS_ItemContainerCollector, npc, isLock, npc.NTIdentity.OwnerID);
    }

    /// <summary>
    /// ProgressState, the collector, the target ID, the medicine ID and both enums are stored. Type
    /// is left out because Load derives it, and the target is saved by identity ID.
    /// </summary>
    public SaveNpcJobMedicate Save()
    {
        return new SaveNpcJobMedicate()
        {
            ProgressState = ProgressState,
            SaveItemContainerCollector = ItemContainerCollector.Save(),
            NTIdentidyIDStatusControllerMedicate = StatusControllerMedicate.GetNTIdentity().ID,
            ItemMedicineID = ItemMedicine.PSIItem.ID,
            MedicateType = MedicateType,
            JobType = JobType
        };
    }
}
