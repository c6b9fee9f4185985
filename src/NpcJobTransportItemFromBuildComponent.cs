/*
 * Runs an NPC job that takes an item out of a building component and carries it to an item
 * container terrain zone target. The component can be a BuildComponentDeepDrilling,
 * BuildComponentCraft, BuildComponentResourceBurner, BuildComponentArtillery, BuildComponentGrave,
 * BuildComponentDisposal, BuildComponentFeeder or BuildComponentAnimalCage. Static per-kind
 * methods check a component and turn a valid case into an init struct through CreateNTS, for
 * either a player's selection list or an automatic search. On the server, CheckNTSValidServer
 * re-checks a requested struct and rebuilds it from live objects. CreateFromNTS ends the NPC's
 * current job and installs this one, and ReInit locks the component and the target. Each update
 * advances ProgressState from working at the component, through pick-up, to delivery, and
 * FinishJob drops the carried container and releases both locks.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One instance belongs to one NPC for the life of one transport; the static members are shared by
/// every instance and by the job-selection code.
/// </summary>
public class NpcJobTransportItemFromBuildComponent : CreatureJob
{
    /// <summary>
    /// Steps in the order the update methods walk them. Several steps can complete in one update
    /// call because each is tested with a separate if, not an else-if chain.
    /// </summary>
    public enum PROGESSSTATE
    {
        /// <summary>
        /// Walking to the component and performing its action there; ends when the base helper
        /// reports IS_READY.
        /// </summary>
        BUILDCOMPONENT_NPCJOB,
        /// <summary>
        /// Instant step: the server removes the item and hands it to the carrier, then the job
        /// moves on in the same update.
        /// </summary>
        PICK_UP_ITEM,
        /// <summary>
        /// Walking to the item container terrain zone target and delivering; ends when the base
        /// helper reports IS_READY.
        /// </summary>
        ITEMCONTAINER_TERRAINZONETARGET,
        FINISHED
    }

    /// <summary>
    /// Chooses how the item is taken out of the component in the PICK_UP_ITEM step; stored in the
    /// init struct and the save as a byte.
    /// </summary>
    public enum TYPE
    {
        DEFAULT,
        /// <summary>
        /// Only the disposal builders set this value. It makes the server use the special removal
        /// call, which takes a slot index and the game time.
        /// </summary>
        DISPOSAL
    }

    /// <summary>
    /// Job info for every kind except disposal; both infos name this class and differ only in the
    /// icon shown.
    /// </summary>
    public static JobInfo NpcJobInfo = new JobInfo()
    {
        TypeJob = typeof(NpcJobTransportItemFromBuildComponent),
        NpcJobIconType = NpcJobManager.NPCJOB_ICONTYPE.CARRIER_REMOVE
    };

    /// <summary>
    /// Job info used by CreateJobSelectInfoDisposal so disposal entries show their own icon.
    /// </summary>
    public static JobInfo NpcJobInfoDisposal = new JobInfo()
    {
        TypeJob = typeof(NpcJobTransportItemFromBuildComponent),
        NpcJobIconType = NpcJobManager.NPCJOB_ICONTYPE.DISPOSAL_TRANSPORTFROM
    };

    /// <summary>
    /// One list shared by every static builder below. Each builder clears it and returns this same
    /// instance, so a caller must read the result before it calls another builder, or the contents
    /// are replaced.
    /// </summary>
    private static List<JobSelectInfo> jobSelectInfos = new List<JobSelectInfo>();

    //Runtime/ShortSave
    public BuildComponent BuildComponent;
    /// <summary>
    /// Slot of the component to take the item from. The single-slot kinds always pass 0; disposal,
    /// craft and resource-burner jobs carry the chosen slot.
    /// </summary>
    public int SlotIndex;
    /// <summary>
    /// The unit to carry. In PICK_UP_ITEM the server passes it by ref to the removal call and then
    /// gives it to the NPC, so it holds whatever that call leaves in it.
    /// </summary>
    public ItemUnitResource ItemUnit;
    /// <summary>
    /// Delivery target; locked for this NPC from ReInit or Load until FinishJob.
    /// </summary>
    public ItemContainerTerrainZoneTarget ItemContainerTerrainZoneTarget;
    //LongSave
    public TYPE Type;
    public NpcJobTransportItemFromBuildComponent.PROGESSSTATE ProgressState;

    /// <summary>
    /// Builds a fresh job from a network init struct. The component is looked up by its network ID
    /// and may be null, so only a found component is locked. The target is always locked with the
    /// NPC's owner ID, and FinishJob releases both locks with the same owner ID.
    /// </summary>
    protected void ReInit(Npc npc, NTS_NpcJobTransportItemFromBuildComponentInit nts)
    {
        base.ReInit(npc, NpcJobInfo);
        this.InitNTSAndPath(nts.NTS_NpcJobNpcInit);
        // The init struct carries the type as a byte; CreateNTS wrote it with the reverse cast.
        this.Type = (NpcJobTransportItemFromBuildComponent.TYPE)nts.Type;
        this.BuildComponent = NTIdentityManager.GetObjectAs<BuildComponent>(nts.NTIdentityIDBuildComponent);
        this.ItemContainerTerrainZoneTarget = new ItemContainerTerrainZoneTarget(nts.NTS_ItemContainerTerrainZoneTarget);
        this.SlotIndex = nts.SlotIndex;
        // The unit comes from the struct as it was built at selection time, after any server
        // rebuild in CheckNTSValidServer.
        this.ItemUnit = NTS_ItemUnitResource.ConvertTo(nts.NTS_ItemUnit);

        if (this.BuildComponent != null)
            this.BuildComponent.SetLockedNT(this.CurrentNpc, true, this.CurrentNpc.NTIdentity.OwnerID);
        this.ItemContainerTerrainZoneTarget.SetLockedNT(this.CurrentNpc, true, this.CurrentNpc.NTIdentity.OwnerID);
    }

    /// <summary>
    /// Restores a saved job without going back through the network struct. It sets the same fields
    /// as ReInit plus ProgressState, so a job resumes at the step it was saved in, and it then
    /// reapplies both locks that FinishJob later releases.
    /// </summary>
    public void Load(SaveNpcJobTransportItemFromBuildComponent save)
    {
        this.ProgressState = save.ProgressState;
        this.Type = (NpcJobTransportItemFromBuildComponent.TYPE)save.Type;
        this.BuildComponent = NTIdentityManager.GetObjectAs<BuildComponent>(save.SaveNTIdentityBuildComponent.ID);
        // The target is created empty and then filled from its saved form, rather than built from
        // an NTS struct as in ReInit.
        this.ItemContainerTerrainZoneTarget = new ItemContainerTerrainZoneTarget();
        this.ItemContainerTerrainZoneTarget.Load(save.SaveItemContainerTerrainZoneTarget);
        this.SlotIndex = save.SlotIndex;
        this.ItemUnit = SaveItemUnitResource.ConvertTo(save.SaveItemUnit);

        this.BuildComponent.SetLockedNT(this.CurrentNpc, true, this.CurrentNpc.NTIdentity.OwnerID);
        this.ItemContainerTerrainZoneTarget.SetLockedNT(this.CurrentNpc, true, this.CurrentNpc.NTIdentity.OwnerID);
    }

    /// <summary>
    /// Returns the status text shown for the job. It returns null when the client copy is invalid
    /// and in the PICK_UP_ITEM and FINISHED steps. Both texts put the item with its quality first;
    /// the second value is the component's item title while working there, or the target's text
    /// while delivering.
    /// </summary>
    public override string GetDescriptionFromJob()
    {
        if (IsClientInvalid)
            return null;
        else if (ProgressState == PROGESSSTATE.BUILDCOMPONENT_NPCJOB)
        {
            return LanguageManager.ReplaceValuesJob(
                LanguageManager.GetEntry("colonist_doing_tranport_item_from_construction00"),
                new string[] { ItemUnit.GetMsgStringQuality(true), BuildComponent.ItemBuildComponent.PSIItem.Title });
        }
        else if (ProgressState == PROGESSSTATE.ITEMCONTAINER_TERRAINZONETARGET)
        {
            return LanguageManager.ReplaceValuesJob(
                LanguageManager.GetEntry("colonist_doing_tranport_item_from_construction01"),
                new string[] { ItemUnit.GetMsgStringQuality(true), ItemContainerTerrainZoneTarget.GetMsgString() });
        }
        return null;
    }

    /// <summary>
    /// Server-side step machine. An IS_INVALID result from a step helper returns at once and leaves
    /// ProgressState unchanged for the next call. Otherwise a finished step falls into the next if,
    /// so pick-up and the start of delivery happen in the same call that completes the work at the
    /// component.
    /// </summary>
    public override void UpdateJobServer()
    {
        base.UpdateJobServer();

        if (ProgressState == PROGESSSTATE.BUILDCOMPONENT_NPCJOB)
        {
            // Drives the DO action at the component; only IS_READY moves the job on.
            var res = UpdateNpcJobBuildComponentNpcJobServer(BuildComponent, BUILDCOMPONENT_ACTION_TYPE.DO);
            if (res == STATUS_PROGRESSSTATE.IS_INVALID)
                return;
            else if (res == STATUS_PROGRESSSTATE.IS_READY)
                ProgressState = PROGESSSTATE.PICK_UP_ITEM;
        }
        if (ProgressState == PROGESSSTATE.PICK_UP_ITEM)
        {
            // Disposal removal calls the component without a null check and passes the game time.
            // The default path removes only when the component still exists, so with a missing
            // component it still runs the lines after it with the unit as it was.
            if (this.Type == TYPE.DISPOSAL)
            {
                this.BuildComponent.BCI.NTRemoveItemSpecialServer(SlotIndex, ref ItemUnit, NTTimeManager.NTTimeGame);
                this.CurrentNpc.NpcItemUseController.ItemUnitTransport = ItemUnit;
            }
            else
            {
                if (this.BuildComponent != null)
                {
                    this.BuildComponent.BCI.NTRemoveItemServer(this.SlotIndex, ref ItemUnit);
                    this.CurrentNpc.NpcItemUseController.ItemUnitTransport = ItemUnit;
                }
            }

            // Registers the carried unit as a creature action in the item container manager. This
            // runs for both types, after the removal call has had a chance to rewrite ItemUnit.
            ItemContainerManager.ItemUnitAddCreatureActionServer(ItemUnit, CurrentNpc);

            // Moves the NPC's path on to the next target, the zone, before the state changes, so
            // the delivery step starts with a path already set.
            NextTerrainPathTarget();
            ProgressState = PROGESSSTATE.ITEMCONTAINER_TERRAINZONETARGET;
        }
        if (ProgressState == PROGESSSTATE.ITEMCONTAINER_TERRAINZONETARGET)
        {
            // Walks to and delivers into the zone target; IS_READY leads straight to FINISHED and
            // to the server finishing the job in the same call.
            var res = UpdateNpcJobItemContainerTerrainZoneTargetServer(ItemContainerTerrainZoneTarget);
            if (res == STATUS_PROGRESSSTATE.IS_INVALID)
                return;
            else if (res == STATUS_PROGRESSSTATE.IS_READY)
                ProgressState = PROGESSSTATE.FINISHED;
        }
        // Finishing is reported through the job manager with the normal finished reason, which
        // leads to FinishJob and the lock release.
        if (ProgressState == PROGESSSTATE.FINISHED)
            NpcJobManager.FinishJobServer(CurrentCreature, JOB_FINISHREASON_FINISHED);
    }

    /// <summary>
    /// Client mirror of the step machine. It only tracks steps and paths and never removes items.
    /// It stops early once CheckClientInvalid reports the job invalid.
    /// </summary>
    public override void UpdateJobClient()
    {
        base.UpdateJobClient();
        if (CheckClientInvalid())
            return;

        if (ProgressState == PROGESSSTATE.BUILDCOMPONENT_NPCJOB)
        {
            var res = UpdateNpcJobBuildComponentNpcJobClient(BuildComponent, BUILDCOMPONENT_ACTION_TYPE.DO);
            if (res == STATUS_PROGRESSSTATE.IS_INVALID)
                return;
            else if (res == STATUS_PROGRESSSTATE.IS_READY)
                ProgressState = PROGESSSTATE.PICK_UP_ITEM;
        }
        // Unlike the server, the client skips removal and the carrier hand-off and only moves the
        // path on to the zone.
        if (ProgressState == PROGESSSTATE.PICK_UP_ITEM)
        {
            NextTerrainPathTarget();
            ProgressState = PROGESSSTATE.ITEMCONTAINER_TERRAINZONETARGET;
        }
        if (ProgressState == PROGESSSTATE.ITEMCONTAINER_TERRAINZONETARGET)
        {
            var res = UpdateNpcJobItemContainerTerrainZoneTargetClient(ItemContainerTerrainZoneTarget);
            if (res == STATUS_PROGRESSSTATE.IS_INVALID)
                return;
            else if (res == STATUS_PROGRESSSTATE.IS_READY)
                ProgressState = PROGESSSTATE.FINISHED;
        }
        // The client takes no action at FINISHED; ending the job is done by the server's
        // FinishJobServer call.
        if (ProgressState == PROGESSSTATE.FINISHED)
        {

        }
    }

    /// <summary>
    /// Once IsClientInvalid is set it stays set, so later calls return true at once. The job is
    /// flagged when its component is gone or the target reports itself invalid on the client, and
    /// the result then comes from the base check.
    /// </summary>
    protected override bool CheckClientInvalid()
    {
        if (IsClientInvalid)
            return true;
        if (this.BuildComponent == null || ItemContainerTerrainZoneTarget.CheckClientInvalid())
            SetIsClientInvalid();

        return base.CheckClientInvalid();
    }

    /// <summary>
    /// Server check for whether the job can go on. A missing component gives the destroyed reason.
    /// A true result from the target's NPC_CheckAlreadyValidServer gives the no-zone reason. Null
    /// means the job continues.
    /// </summary>
    public override JobFinishReason CheckIfJobAlreadyValidServer()
    {
        if (this.BuildComponent == null)
            return JOB_FINISHREASON_BUILDCOMPONENT_DESTROYED;
        if (ItemContainerTerrainZoneTarget.NPC_CheckAlreadyValidServer())
            return JOB_FINISHREASON_NOZONE;
        return null;
    }

    /// <summary>
    /// Runs on every finish reason. The base finish runs first, then the NPC drops whatever
    /// container it carries, then the target and component locks taken in ReInit or Load are
    /// released with the same owner ID. The component is skipped if it no longer exists.
    /// </summary>
    public override void FinishJob(JobFinishReason npcJobFinishReason, JobBase nextJob)
    {
        base.FinishJob(npcJobFinishReason, nextJob);
        this.CurrentNpc.NpcItemUseController.DropDownItemContainer();

        ItemContainerTerrainZoneTarget.SetLockedNT(this.CurrentNpc, false, this.CurrentNpc.NTIdentity.OwnerID);
        if (this.BuildComponent != null)
            this.BuildComponent.SetLockedNT(this.CurrentNpc, false, this.CurrentNpc.NTIdentity.OwnerID);
    }

    /// <summary>
    /// Installs a validated init struct on its NPC. The NPC's current job is cleared first, using
    /// the finish reason index sent in the struct, and only then is the new job created,
    /// reinitialised (which takes the locks) and set.
    /// </summary>
    public static NpcJobTransportItemFromBuildComponent CreateFromNTS(NTS_NpcJobTransportItemFromBuildComponentInit nts)
    {
        // The target zone is drop-locked only while the previous job is being cleared, and the
        // lock is removed again before this job is built.
        ItemCreator.SetDropLock(nts.NTS_ItemContainerTerrainZoneTarget, true);
        Npc npc = NTIdentityManager.GetObjectAs<Npc>(nts.NTS_NpcJobNpcInit.NTIdentityID);
        npc.NpcJobController.SetNewNpcJob(null, JobBase.GetJobFinishReasonOfIndex(nts.NTS_NpcJobNpcInit.LastFinishReason));
        ItemCreator.SetDropLock(nts.NTS_ItemContainerTerrainZoneTarget, false);

        NpcJobTransportItemFromBuildComponent job = new NpcJobTransportItemFromBuildComponent();
        job.ReInit(npc, nts);
        npc.NpcJobController.SetNewNpcJob(job, null);
        return job;
    }

    /// <summary>
    /// Server entry point for a requested transport. It picks the per-kind check by the component's
    /// concrete type; the first matching branch wins. Each per-kind check can fail on its own or
    /// rebuild nts through CreateNTS. A component of none of these kinds, or none at all, returns
    /// false without writing invalid.
    /// </summary>
    public static bool CheckNTSValidServer(
                        ref NTS_NpcJobTransportItemFromBuildComponentInit nts,
                            ref JVF.INVALID invalid, int ownerID)
    {
        BuildComponent bc = NTIdentityManager.GetObjectAs<BuildComponent>(nts.NTIdentityIDBuildComponent);
        // A failed 'as' cast gives null, which tests false, so each branch works as a type test;
        // the last two branches use 'is' instead.
        if (bc as BuildComponentDeepDrilling)
            return CheckNTSValidServerDeepDrilling(ref nts, ref invalid, ownerID);
        else if (bc as BuildComponentCraft)
            return CheckNTSValidServerCraft(ref nts, ref invalid, ownerID);
        else if (bc as BuildComponentResourceBurner)
            return CheckNTSValidServerRecourceBurn(ref nts, ref invalid, ownerID);
        else if (bc as BuildComponentArtillery)
            return CheckNTSValidServerArtillery(ref nts, ref invalid, ownerID);
        else if (bc as BuildComponentGrave)
            return CheckNTSValidServerGrave(ref nts, ref invalid, ownerID);
        else if (bc as BuildComponentDisposal)
            return CheckNTSValidServerDisposal(ref nts, ref invalid, ownerID);
        else if (bc is BuildComponentFeeder)
            return CheckNTSValidServerFeeder(ref nts, ref invalid, ownerID);
        else if (bc is BuildComponentAnimalCage)
            return CheckNTSValidServerAnimalCage(ref nts, ref invalid, ownerID);
        return false;
    }

    /// <summary>
    /// Builds the entries for one component the player is looking at. Single-entry kinds add their
    /// info only when it is not Null. Craft, resource-burner and disposal components hand off to
    /// their list builders, which clear and refill the same shared list. The returned list is
    /// always jobSelectInfos.
    /// </summary>
    public static List<JobSelectInfo> CreateJobSelectInfos(Npc npc, BuildComponent buildComponent)
    {
        jobSelectInfos.Clear();
        if (buildComponent as BuildComponentDeepDrilling)
        {
            var info = CreateJobSelectInfoDeepDrilling(npc, buildComponent);
            if (!info.IsNull)
                jobSelectInfos.Add(info);
            return jobSelectInfos;
        }
        else if (buildComponent as BuildComponentCraft)
        {
            // Passes checkSearch true, so the per-slot craft checks run in search mode here as
            // well.
            return CreateJobSelectInfosCraft(npc, buildComponent, true);
        }
        else if (buildComponent as BuildComponentResourceBurner)
        {
            return CreateJobSelectInfosRecourceBurn(npc, buildComponent, true);
        }
        else if (buildComponent as BuildComponentArtillery)
        {
            var info = CreateJobSelectInfoArtillery(npc, buildComponent);
            if (!info.IsNull)
                jobSelectInfos.Add(info);
            return jobSelectInfos;
        }
        else if (buildComponent as BuildComponentGrave)
        {
            var info = CreateJobSelectInfoGrave(npc, buildComponent);
            if (!info.IsNull)
                jobSelectInfos.Add(info);
            return jobSelectInfos;
        }
        else if (buildComponent as BuildComponentDisposal)
        {
            return CreateJobSelectInfosDisposal(npc, buildComponent, true);
        }
        else if (buildComponent is BuildComponentFeeder)
        {
            var info = CreateJobSelectInfoFeeder(npc, buildComponent);
            if (!info.IsNull)
                jobSelectInfos.Add(info);
            return jobSelectInfos;
        }
        else if (buildComponent is BuildComponentAnimalCage)
        {
            var info = CreateJobSelectInfoAnimalCage(npc, buildComponent);
            if (!info.IsNull)
                jobSelectInfos.Add(info);
            return jobSelectInfos;
        }
        return jobSelectInfos;
    }

    //DeepDrilling
    //DeepDrilling
    //DeepDrilling

    public static JobSelectInfo SearchNpcJobDeepDrilling(Npc npc)
    {
        // Automatic search: returns the first pump-jack component whose info is not invalid, in
        // the order BuildComponentsPumpJack gives. With checkSearch true, a component below its
        // pick-up count yields Null. If none qualify, a Null info is returned.
        foreach (var buildComponent in MainManager.BuildingManager.BuildComponentsPumpJack)
        {
            var info = CreateJobSelectInfoDeepDrilling(npc, buildComponent, true);
            if (!info.IsInvalid())
                return info;
        }
        return JobSelectInfo.Null();
    }

    /// <summary>
    /// Server check for a deep-drilling request. It checks the NPC, the component, that slot 0 is
    /// not empty, that the requested zone can take the unit count, and that the requested path fits
    /// the NPC's navigator. The struct is then rebuilt with TYPE.DEFAULT and slot 0 whatever the
    /// client sent; the first path point becomes the pick-up tile and the path's end rotation is
    /// carried over.
    /// </summary>
    public static bool CheckNTSValidServerDeepDrilling(
                        ref NTS_NpcJobTransportItemFromBuildComponentInit nts,
                            ref JVF.INVALID invalid, int ownerID)
    {
        Npc npc = NTIdentityManager.GetObjectAs<Npc>(nts.NTS_NpcJobNpcInit.NTIdentityID);
        BuildComponentDeepDrilling buildComponent = NTIdentityManager.GetObjectAs<BuildComponentDeepDrilling>(nts.NTIdentityIDBuildComponent);
        if (!JVF.CheckCreatureGeneralValid(npc, ownerID, nts.GetType(), ref invalid, false))
            return false;
        if (!JVF.CheckBuildComponentValid(npc, buildComponent, ref invalid, true))
            return false;

        // Deep drilling always takes from slot 0; an empty slot refuses the request without
        // setting invalid.
        if (buildComponent.BCI.BCItemSlots[0].ItemUnit.IsZero())
            return false;

        if (!JVF.CheckNTSItemContainerTerrainZoneTargetValid(
                npc,
                nts.NTS_ItemContainerTerrainZoneTarget,
                nts.NTS_ItemUnit.Count,
                ref invalid))
            return false;

        if (!JVF.CheckNTSPathNavigatorInitValid(
            nts.NTS_NpcJobNpcInit.NTS_PathNavigatorInit,
            npc.NpcMoveController.TPNL,
            ref invalid))
            return false;

        // Rebuilding from server objects replaces the client's type and slot values, while the
        // unit, target, path point and rotation come from the request itself.
        nts = CreateNTS(
            npc,
            buildComponent,
            TYPE.DEFAULT,
            0,
            NTS_ItemUnitResource.ConvertTo(nts.NTS_ItemUnit),
            new ItemContainerTerrainZoneTarget(nts.NTS_ItemContainerTerrainZoneTarget),
            NTS_PathNavigatorInit.ConvertToTerrainBlockTargetAt(nts.NTS_NpcJobNpcInit.NTS_PathNavigatorInit, 0),
            nts.NTS_NpcJobNpcInit.NTS_PathNavigatorInit.EndRotation);
        return true;
    }

    /// <summary>
    /// Builds one entry for a deep-drilling component. A wrong type gives Null. Each failed check
    /// after that gives an invalid entry whose text is the slot-0 item plus a reason, checked in
    /// this order: owner, empty slot, progress lock, path, zone. The search threshold check sits
    /// between the empty-slot check and the lock check.
    /// </summary>
    public static JobSelectInfo CreateJobSelectInfoDeepDrilling(Npc npc, BuildComponent buildComponent, bool checkSearch = false)
    {
        var info = new JobSelectInfo(NpcJobInfo);

        if (!(buildComponent as BuildComponentDeepDrilling))
            return info.RetNull();
        var deepDrilling = (BuildComponentDeepDrilling)buildComponent;
        // Prefix for every invalid message below; the reason constant is appended to it.
        string msgEntry = LanguageManager.ReplaceValues(
                    LanguageManager.GetEntry("colonist_job_transport_item_from_construction_invalid"),
                    new string[] { deepDrilling.BCI.BCItemSlots[0].ItemUnit.GetMsgString() });

        if (!JVF.CheckOwner(npc, deepDrilling, ref JVF.DEAD_INVALID))
            return info.RetInvalidWithMsg(msgEntry + JobSelectInfo.MSG_NOMAIN, JVF.INVALID.UNKNOWN);

        if (deepDrilling.BCI.BCItemSlots[0].ItemUnit.IsZero())
            return info.RetInvalidWithMsg(msgEntry + JobSelectInfo.MSG_EMPTY, JVF.INVALID.UNKNOWN);
        // Only the automatic search applies the threshold. For example, with a WhenToPickUpCount
        // of 10 and a slot-0 count of 3, search gets Null and skips the drill, while the player's
        // list still offers it.
        if (checkSearch && deepDrilling.BCI.BCItemSlots[0].ItemUnit.Count < deepDrilling.DeepDrillingController.WhenToPickUpCount)
            return JobSelectInfo.Null();

        if (deepDrilling.ProgressLockInNpcProgress.IsLocked())
            return info.RetInvalidWithMsg(msgEntry + JobSelectInfo.MSG_USED(deepDrilling.ProgressLockInNpcProgress.GetReferencedObject()), JVF.INVALID.UNKNOWN);

        float distance = -1;
        // distance starts at -1 and is filled by the call; its final value is passed as
        // CreateNTS's last argument.
        TerrainBlock targetTB = deepDrilling.GetValidTerrainBlockForNpcJobActionDo(npc.NpcMoveController, ref distance);
        if (targetTB == null)
            return info.RetInvalidWithMsg(msgEntry + JobSelectInfo.MSG_NOPATH, JVF.INVALID.UNKNOWN);

        ItemUnitResource unit = new ItemUnitResource();
        // The component picks the zone target and writes the amount to carry into unit; a null
        // target means no zone can take the item.
        ItemContainerTerrainZoneTarget itemContainerTerrainZoneTarget = deepDrilling.GetItemContainerTerrainZoneTargetForRemove(npc, ref unit);

        if (itemContainerTerrainZoneTarget == null)
            return info.RetInvalidWithMsg(msgEntry + JobSelectInfo.MSG_NOZONE, JVF.INVALID.UNKNOWN);

        var msgSuccess = LanguageManager.ReplaceValues(
            LanguageManager.GetEntry("colonist_job_transport_item_from_construction"),
            new string[] { deepDrilling.BCI.BCItemSlots[0].ItemUnit.GetMsgString(), itemContainerTerrainZoneTarget.GetMsgString() });

        // Slot 0 and TYPE.DEFAULT are fixed for this kind; the entry is valid only once all checks
        // have passed.
        info.NTS = CreateNTS(npc, buildComponent, TYPE.DEFAULT, 0, unit, itemContainerTerrainZoneTarget, targetTB, distance);
        return info.RetValidWithMsg(msgSuccess);
    }

    //DeepDrilling
    //DeepDrilling
    //DeepDrilling

    //Disposal
    //Disposal
    //Disposal

    public static JobSelectInfo SearchNpcJobDisposal(Npc npc)
    {
        // Disposal search visits components in the order of a list built from the NPC's position
        // and returns the first slot entry that is not invalid. It runs the stricter search checks
        // on each slot.
        List<BuildComponent> disposals = TDistanceSearch.CreateSortedBuildComponentsListSL(npc.transform.position, MainManager.BuildingManager.BuildComponentsDisposal);
        foreach (BuildComponentDisposal buildComponent in disposals)
        {
            for (int i = 0; i < buildComponent.DisposalSlots.Count; i++)
            {
                var info = CreateJobSelectInfoDisposal(npc, buildComponent, i, true);
                if (!info.IsInvalid())
                    return info;
            }
        }
        return JobSelectInfo.Null();
    }

    /// <summary>
    /// Fills the shared list with one entry per disposal slot, skipping slots whose entry is Null;
    /// a component of another type yields an empty list.
    /// </summary>
    public static List<JobSelectInfo> CreateJobSelectInfosDisposal(Npc npc, BuildComponent buildComponent, bool checkSearch = false)
    {
        jobSelectInfos.Clear();
        if (!(buildComponent as BuildComponentDisposal))
            return jobSelectInfos;
        var buildComponentDisposal = (BuildComponentDisposal)buildComponent;
        for (int i = 0; i < buildComponentDisposal.DisposalSlots.Count; i++)
        {
            var info = CreateJobSelectInfoDisposal(npc, buildComponentDisposal, i);
            if (!info.IsNull)
                jobSelectInfos.Add(info);
        }
        return jobSelectInfos;
    }

    /// <summary>
    /// Server check for a disposal request. Unlike the single-slot kinds, it keeps the requested
    /// SlotIndex and rebuilds with TYPE.DISPOSAL, so the pick-up step uses the special removal
    /// call. A slot that is not valid to remove refuses the request without setting invalid.
    /// </summary>
    public static bool CheckNTSValidServerDisposal(
                        ref NTS_NpcJobTransportItemFromBuildComponentInit nts,
                            ref JVF.INVALID invalid, int ownerID)
    {
        Npc npc = NTIdentityManager.GetObjectAs<Npc>(nts.NTS_NpcJobNpcInit.NTIdentityID);
        BuildComponentDisposal buildComponent = NTIdentityManager.GetObjectAs<BuildComponentDisposal>(nts.NTIdentityIDBuildComponent);
        if (!JVF.CheckCreatureGeneralValid(npc, ownerID, nts.GetType(), ref invalid, false))
            return false;
        if (!JVF.CheckBuildComponentValid(npc, buildComponent, ref invalid, true))
            return false;

        if (!buildComponent.IsSlotIndexValidToRemove(nts.SlotIndex))
            return false;

        if (!JVF.CheckNTSItemContainerTerrainZoneTargetValid(
                npc,
                nts.NTS_ItemContainerTerrainZoneTarget,
                nts.NTS_ItemUnit.Count,
                ref invalid))
            return false;

        if (!JVF.CheckNTSPathNavigatorInitValid(
            nts.NTS_NpcJobNpcInit.NTS_PathNavigatorInit,
            npc.NpcMoveController.TPNL,
            ref invalid))
            return false;

        nts = CreateNTS(
            npc,
            buildComponent,
            TYPE.DISPOSAL,
            nts.SlotIndex,
            NTS_ItemUnitResource.ConvertTo(nts.NTS_ItemUnit),
            new ItemContainerTerrainZoneTarget(nts.NTS_ItemContainerTerrainZoneTarget),
            NTS_PathNavigatorInit.ConvertToTerrainBlockTargetAt(nts.NTS_NpcJobNpcInit.NTS_PathNavigatorInit, 0),
            nts.NTS_NpcJobNpcInit.NTS_PathNavigatorInit.EndRotation);
        return true;
    }

    /// <summary>
    /// Builds the entry for one disposal slot. An unusable slot gives Null, and in search mode so
    /// does one that fails the extra valid check. After the owner and lock checks, the zone target
    /// is created for the slot's full unit and count from the NPC's current tile before the path is
    /// checked. The carried unit is the slot's unit as it stands.
    /// </summary>
    public static JobSelectInfo CreateJobSelectInfoDisposal(Npc npc, BuildComponent buildComponent, int slotIndex, bool checkSearch = false)
    {
        var info = new JobSelectInfo(NpcJobInfoDisposal);

        if (!(buildComponent as BuildComponentDisposal))
            return info.RetNull();
        var disposal = (BuildComponentDisposal)buildComponent;

        if (!disposal.IsSlotIndexValidToRemove(slotIndex))
            return info.RetNull();
        if (checkSearch && !disposal.IsSlotIndexValidToRemoveWithValidCheck(slotIndex))
            return info.RetNull();

        string msgEntry = LanguageManager.ReplaceValues(
                    LanguageManager.GetEntry("colonist_job_transport_item_from_construction_invalid"),
                    new string[] { disposal.DisposalSlots[slotIndex].ItemUnit.GetMsgString() });

        if (!JVF.CheckOwner(npc, disposal, ref JVF.DEAD_INVALID))
            return info.RetInvalidWithMsg(msgEntry + JobSelectInfo.MSG_NOMAIN, JVF.INVALID.UNKNOWN);

        if (disposal.ProgressLockInNpcProgress.IsLocked())
            return info.RetInvalidWithMsg(msgEntry + JobSelectInfo.MSG_USED(disposal.ProgressLockInNpcProgress.GetReferencedObject()), JVF.INVALID.UNKNOWN);

        // The target is sized to the whole slot count, so a zone that cannot take all of it fails
        // with the no-zone message.
        ItemContainerTerrainZoneTarget itemContainerTerrainZoneTarget =
            ItemContainerManager.TryCreateItemContainerTerrainZoneTarget(
                npc.NpcMoveController.GetCurrentTerrainBlock(),
                npc.NpcMoveController.TPNL,
                disposal.DisposalSlots[slotIndex].ItemUnit,
                disposal.DisposalSlots[slotIndex].ItemUnit.Count,
                npc.NTIdentity.OwnerID);
        if (itemContainerTerrainZoneTarget == null)
            return info.RetInvalidWithMsg(msgEntry + JobSelectInfo.MSG_NOZONE, JVF.INVALID.UNKNOWN);

        float distance = -1;
        TerrainBlock targetTB = disposal.GetValidTerrainBlockForNpcJobActionDo(npc.NpcMoveController, ref distance);
        if (targetTB == null)
            return info.RetInvalidWithMsg(msgEntry + JobSelectInfo.MSG_NOPATH, JVF.INVALID.UNKNOWN);

        ItemUnitResource unit = disposal.DisposalSlots[slotIndex].ItemUnit;

        // The success text names the item without its count, unlike the other kinds.
        var msgSuccess = LanguageManager.ReplaceValues(
            LanguageManager.GetEntry("colonist_job_transport_item_from_construction"),
            new string[] { disposal.DisposalSlots[slotIndex].ItemUnit.GetMsgStringWithOutCount(), itemContainerTerrainZoneTarget.GetMsgString() });

        info.NTS = CreateNTS(npc, buildComponent, TYPE.DISPOSAL, slotIndex, unit, itemContainerTerrainZoneTarget, targetTB, distance);
        return info.RetValidWithMsg(msgSuccess);
    }

    //Disposal
    //Disposal
    //Disposal

    //Grave
    //Grave
    //Grave

    public static JobSelectInfo SearchNpcJobGrave(Npc npc)
    {
        // Returns the first grave in BuildComponentsGrave order whose entry is not invalid; graves
        // with nothing removable give Null and are passed over.
        foreach (BuildComponentGrave buildComponent in MainManager.BuildingManager.BuildComponentsGrave)
        {
            var info = CreateJobSelectInfoGrave(npc, buildComponent);
            if (!info.IsInvalid())
                return info;
        }
        return JobSelectInfo.Null();
    }

    /// <summary>
    /// Server check for a grave request. IsRemoveValid must still be true; then the zone and path
    /// are checked and the struct is rebuilt with TYPE.DEFAULT and slot 0.
    /// </summary>
    public static bool CheckNTSValidServerGrave(
                        ref NTS_NpcJobTransportItemFromBuildComponentInit nts,
                            ref JVF.INVALID invalid, int ownerID)
    {
        Npc npc = NTIdentityManager.GetObjectAs<Npc>(nts.NTS_NpcJobNpcInit.NTIdentityID);
        BuildComponentGrave buildComponent = NTIdentityManager.GetObjectAs<BuildComponentGrave>(nts.NTIdentityIDBuildComponent);
        if (!JVF.CheckCreatureGeneralValid(npc, ownerID, nts.GetType(), ref invalid, false))
            return false;
        if (!JVF.CheckBuildComponentValid(npc, buildComponent, ref invalid, true))
            return false;
        if (!buildComponent.IsRemoveValid())
            return false;
        if (!JVF.CheckNTSItemContainerTerrainZoneTargetValid(
                npc,
                nts.NTS_ItemContainerTerrainZoneTarget,
                nts.NTS_ItemUnit.Count,
                ref invalid))
            return false;

        if (!JVF.CheckNTSPathNavigatorInitValid(
            nts.NTS_NpcJobNpcInit.NTS_PathNavigatorInit,
            npc.NpcMoveController.TPNL,
            ref invalid))
            return false;

        nts = CreateNTS(
            npc,
            buildComponent,
            TYPE.DEFAULT,
            0,
            NTS_ItemUnitResource.ConvertTo(nts.NTS_ItemUnit),
            new ItemContainerTerrainZoneTarget(nts.NTS_ItemContainerTerrainZoneTarget),
            NTS_PathNavigatorInit.ConvertToTerrainBlockTargetAt(nts.NTS_NpcJobNpcInit.NTS_PathNavigatorInit, 0),
            nts.NTS_NpcJobNpcInit.NTS_PathNavigatorInit.EndRotation);
        return true;
    }

    /// <summary>
    /// Builds the entry for a grave. If nothing is removable it returns Null, so the grave is not
    /// listed at all. Otherwise the order of checks is owner, lock, path, then zone, with the grave
    /// choosing the target and filling unit.
    /// </summary>
    public static JobSelectInfo CreateJobSelectInfoGrave(Npc npc, BuildComponent buildComponent)
    {
        var info = new JobSelectInfo(NpcJobInfo);
        if (!(buildComponent as BuildComponentGrave))
            return info.RetNull();

        var grave = (BuildComponentGrave)buildComponent;
        if (!grave.IsRemoveValid())
            return info.RetNull();

        string msgEntry = LanguageManager.ReplaceValues(
                    LanguageManager.GetEntry("colonist_job_transport_item_from_construction_invalid"),
                    new string[] { grave.BCI.BCItemSlots[0].ItemUnit.GetMsgString() });

        if (!JVF.CheckOwner(npc, grave, ref JVF.DEAD_INVALID))
            return info.RetInvalidWithMsg(msgEntry + JobSelectInfo.MSG_NOMAIN, JVF.INVALID.UNKNOWN);

        if (grave.ProgressLockInNpcProgress.IsLocked())
            return info.RetInvalidWithMsg(msgEntry + JobSelectInfo.MSG_USED(grave.ProgressLockInNpcProgress.GetReferencedObject()), JVF.INVALID.UNKNOWN);

        float distance = -1;
        TerrainBlock targetTB = grave.GetValidTerrainBlockForNpcJobActionDo(npc.NpcMoveController, ref distance);
        if (targetTB == null)
            return info.RetInvalidWithMsg(msgEntry + JobSelectInfo.MSG_NOPATH, JVF.INVALID.UNKNOWN);

        ItemUnitResource unit = new ItemUnitResource();
        ItemContainerTerrainZoneTarget itemContainerTerrainZoneTarget = grave.GetItemContainerTerrainZoneTargetForNpcRemove(npc, ref unit);

        if (itemContainerTerrainZoneTarget == null)
            return info.RetInvalidWithMsg(msgEntry + JobSelectInfo.MSG_NOZONE, JVF.INVALID.UNKNOWN);

        var msgSuccess = LanguageManager.ReplaceValues(
            LanguageManager.GetEntry("colonist_job_transport_item_from_construction"),
            new string[] { grave.BCI.BCItemSlots[0].ItemUnit.GetMsgString(), itemContainerTerrainZoneTarget.GetMsgString() });

        info.NTS = CreateNTS(npc, buildComponent, TYPE.DEFAULT, 0, unit, itemContainerTerrainZoneTarget, targetTB, distance);
        return info.RetValidWithMsg(msgSuccess);
    }

    //Grave
    //Grave
    //Grave

    //Artillery
    //Artillery
    //Artillery

    public static bool CheckNTSValidServerArtillery(
                        ref NTS_NpcJobTransportItemFromBuildComponentInit nts,
                            ref JVF.INVALID invalid, int ownerID)
    {
        Npc npc = NTIdentityManager.GetObjectAs<Npc>(nts.NTS_NpcJobNpcInit.NTIdentityID);
        BuildComponentArtillery buildComponent = NTIdentityManager.GetObjectAs<BuildComponentArtillery>(nts.NTIdentityIDBuildComponent);
        if (!JVF.CheckCreatureGeneralValid(npc, ownerID, nts.GetType(), ref invalid, false))
            return false;
        if (!JVF.CheckBuildComponentValid(npc, buildComponent, ref invalid, true))
            return false;

        if (!JVF.CheckNTSItemContainerTerrainZoneTargetValid(
                npc,
                nts.NTS_ItemContainerTerrainZoneTarget,
                nts.NTS_ItemUnit.Count,
                ref invalid))
            return false;

        if (!JVF.CheckNTSPathNavigatorInitValid(
            nts.NTS_NpcJobNpcInit.NTS_PathNavigatorInit,
            npc.NpcMoveController.TPNL,
            ref invalid))
            return false;

        nts = CreateNTS(
            npc,
            buildComponent,
            TYPE.DEFAULT,
            0,
            NTS_ItemUnitResource.ConvertTo(nts.NTS_ItemUnit),
            new ItemContainerTerrainZoneTarget(nts.NTS_ItemContainerTerrainZoneTarget),
            NTS_PathNavigatorInit.ConvertToTerrainBlockTargetAt(nts.NTS_NpcJobNpcInit.NTS_PathNavigatorInit, 0),
            nts.NTS_NpcJobNpcInit.NTS_PathNavigatorInit.EndRotation);
        return true;
    }

    /// <summary>
    /// Server-side search over BuildComponentsArtillery. Components owned by another owner ID are
    /// skipped before any entry is built, and the first entry that is not invalid is returned.
    /// </summary>
    public static JobSelectInfo CreateJobSelectInfoArtilleryServer(Npc npc)
    {
        foreach (BuildComponentArtillery buildComponent in MainManager.BuildingManager.BuildComponentsArtillery)
        {
            if (buildComponent.NTIdentity.OwnerID != npc.NTIdentity.OwnerID)
                continue;
            var info = CreateJobSelectInfoArtillery(npc, buildComponent);
            if (!info.IsInvalid())
                return info;
        }
        return JobSelectInfo.Null();
    }

    /// <summary>
    /// Builds the entry for taking ammo out of artillery. No ammo, or IsUnderAmmoMaxAmmo returning
    /// true, gives Null. The unit to carry is decided by
    /// GetItemContainerTerrainZoneTargetForAmmoRemove, and the success text uses that unit rather
    /// than the slot-0 contents named in the invalid prefix.
    /// </summary>
    public static JobSelectInfo CreateJobSelectInfoArtillery(Npc npc, BuildComponent buildComponent)
    {
        var info = new JobSelectInfo(NpcJobInfo);

        if (!(buildComponent as BuildComponentArtillery))
            return info.RetNull();
        var artillery = (BuildComponentArtillery)buildComponent;

        if (!artillery.IsHasAmmo())
            return info.RetNull();
        if (artillery.IsUnderAmmoMaxAmmo())
            return info.RetNull();

        string msgEntry = LanguageManager.ReplaceValues(
                    LanguageManager.GetEntry("colonist_job_transport_item_from_construction_invalid"),
                    new string[] { artillery.BCI.BCItemSlots[0].ItemUnit.GetMsgString() });

        if (!JVF.CheckOwner(npc, artillery, ref JVF.DEAD_INVALID))
            return info.RetInvalidWithMsg(msgEntry + JobSelectInfo.MSG_NOMAIN, JVF.INVALID.UNKNOWN);

        if (artillery.ProgressLockInNpcProgress.IsLocked())
            return info.RetInvalidWithMsg(msgEntry + JobSelectInfo.MSG_USED(artillery.ProgressLockInNpcProgress.GetReferencedObject()), JVF.INVALID.UNKNOWN);

        float distance = -1;
        TerrainBlock targetTB = artillery.GetValidTerrainBlockForNpcJobActionDo(npc.NpcMoveController, ref distance);
        if (targetTB == null)
            return info.RetInvalidWithMsg(msgEntry + JobSelectInfo.MSG_NOPATH, JVF.INVALID.UNKNOWN);

        ItemUnitResource unit = new ItemUnitResource();
        ItemContainerTerrainZoneTarget itemContainerTerrainZoneTarget = artillery.GetItemContainerTerrainZoneTargetForAmmoRemove(npc, ref unit);

        if (itemContainerTerrainZoneTarget == null)
            return info.RetInvalidWithMsg(msgEntry + JobSelectInfo.MSG_NOZONE, JVF.INVALID.UNKNOWN);

        var msgSuccess = LanguageManager.ReplaceValues(
            LanguageManager.GetEntry("colonist_job_transport_item_from_construction"),
            new string[] { unit.GetMsgString(), itemContainerTerrainZoneTarget.GetMsgString() });

        info.NTS = CreateNTS(npc, buildComponent, TYPE.DEFAULT, 0, unit, itemContainerTerrainZoneTarget, targetTB, distance);
        return info.RetValidWithMsg(msgSuccess);
    }

    //Artillery
    //Artillery
    //Artillery

    //Feeder
    //Feeder
    //Feeder

    public static bool CheckNTSValidServerFeeder(
                        ref NTS_NpcJobTransportItemFromBuildComponentInit nts,
                            ref JVF.INVALID invalid, int ownerID)
    {
        Npc npc = NTIdentityManager.GetObjectAs<Npc>(nts.NTS_NpcJobNpcInit.NTIdentityID);
        BuildComponentFeeder buildComponent = NTIdentityManager.GetObjectAs<BuildComponentFeeder>(nts.NTIdentityIDBuildComponent);
        if (!JVF.CheckCreatureGeneralValid(npc, ownerID, nts.GetType(), ref invalid, false))
            return false;
        if (!JVF.CheckBuildComponentValid(npc, buildComponent, ref invalid, true))
            return false;

        if (buildComponent.IsAnyFeedSlotLocked())
            return false;

        if (!JVF.CheckNTSItemContainerTerrainZoneTargetValid(
                npc,
                nts.NTS_ItemContainerTerrainZoneTarget,
                nts.NTS_ItemUnit.Count,
                ref invalid))
            return false;

        if (!JVF.CheckNTSPathNavigatorInitValid(
            nts.NTS_NpcJobNpcInit.NTS_PathNavigatorInit,
            npc.NpcMoveController.TPNL,
            ref invalid))
            return false;

        nts = CreateNTS(
            npc,
            buildComponent,
            TYPE.DEFAULT,
            0,
            NTS_ItemUnitResource.ConvertTo(nts.NTS_ItemUnit),
            new ItemContainerTerrainZoneTarget(nts.NTS_ItemContainerTerrainZoneTarget),
            NTS_PathNavigatorInit.ConvertToTerrainBlockTargetAt(nts.NTS_NpcJobNpcInit.NTS_PathNavigatorInit, 0),
            nts.NTS_NpcJobNpcInit.NTS_PathNavigatorInit.EndRotation);
        return true;
    }

    /// <summary>
    /// Builds the entry for a feeder. The feeder's IsItemRemoveValid returns the unit to take, and
    /// a Null unit means there is nothing to take. A locked feed slot is reported with the object
    /// holding it, after the component's own progress lock is checked. The zone target is created
    /// for the whole unit count from the NPC's current tile.
    /// </summary>
    public static JobSelectInfo CreateJobSelectInfoFeeder(Npc npc, BuildComponent buildComponent)
    {
        var info = new JobSelectInfo(NpcJobInfo);

        if (!(buildComponent as BuildComponentFeeder))
            return info.RetNull();
        var feeder = (BuildComponentFeeder)buildComponent;

        ItemUnitResource removeUnit = feeder.IsItemRemoveValid();
        if (removeUnit.IsNull())
            return info.RetNull();

        string msgEntry = LanguageManager.ReplaceValues(
            LanguageManager.GetEntry("colonist_job_transport_item_from_construction_invalid"),
            new string[] { feeder.BCI.BCItemSlots[0].ItemUnit.GetMsgString() });

        if (!JVF.CheckOwner(npc, feeder, ref JVF.DEAD_INVALID))
            return info.RetInvalidWithMsg(msgEntry + JobSelectInfo.MSG_NOMAIN, JVF.INVALID.UNKNOWN);

        if (feeder.ProgressLockInNpcProgress.IsLocked())
            return info.RetInvalidWithMsg(msgEntry + JobSelectInfo.MSG_USED(feeder.ProgressLockInNpcProgress.GetReferencedObject()), JVF.INVALID.UNKNOWN);

        if (feeder.IsAnyFeedSlotLocked())
            return info.RetInvalidWithMsg(msgEntry + JobSelectInfo.MSG_USED(feeder.GetFeedSlotLockedObject()), JVF.INVALID.UNKNOWN);

        float distance = -1;
        TerrainBlock targetTB = feeder.GetValidTerrainBlockForNpcJobActionDo(npc.NpcMoveController, ref distance);
        if (targetTB == null)
            return info.RetInvalidWithMsg(msgEntry + JobSelectInfo.MSG_NOPATH, JVF.INVALID.UNKNOWN);

        ItemContainerTerrainZoneTarget itemContainerTerrainZoneTarget =
            ItemContainerManager.TryCreateItemContainerTerrainZoneTarget(
                npc.NpcMoveController.GetCurrentTerrainBlock(),
                npc.NpcMoveController.TPNL,
                removeUnit,
                removeUnit.Count,
                npc.NTIdentity.OwnerID);
        if (itemContainerTerrainZoneTarget == null)
            return info.RetInvalidWithMsg(msgEntry + JobSelectInfo.MSG_NOZONE, JVF.INVALID.UNKNOWN);

        var msgSuccess = LanguageManager.ReplaceValues(
            LanguageManager.GetEntry("colonist_job_transport_item_from_construction"),
            new string[] { removeUnit.GetMsgString(), itemContainerTerrainZoneTarget.GetMsgString() });

        info.NTS = CreateNTS(npc, buildComponent, TYPE.DEFAULT, 0, removeUnit, itemContainerTerrainZoneTarget, targetTB, distance);
        return info.RetValidWithMsg(msgSuccess);
    }

    //Feeder
    //Feeder
    //Feeder

    //Animal cage
    //Animal cage
    //Animal cage

    public static bool CheckNTSValidServerAnimalCage(
                        ref NTS_NpcJobTransportItemFromBuildComponentInit nts,
                            ref JVF.INVALID invalid, int ownerID)
    {
        Npc npc = NTIdentityManager.GetObjectAs<Npc>(nts.NTS_NpcJobNpcInit.NTIdentityID);
        BuildComponentAnimalCage buildComponent = NTIdentityManager.GetObjectAs<BuildComponentAnimalCage>(nts.NTIdentityIDBuildComponent);
        if (!JVF.CheckCreatureGeneralValid(npc, ownerID, nts.GetType(), ref invalid, false))
            return false;
        if (!JVF.CheckBuildComponentValid(npc, buildComponent, ref invalid, true))
            return false;
        if (!JVF.CheckBuildComponentBCMValid(buildComponent, ref invalid))
            return false;
        if (buildComponent.BCM.IsForbid())
            return false;

        if (!JVF.CheckNTSItemContainerTerrainZoneTargetValid(
                npc,
                nts.NTS_ItemContainerTerrainZoneTarget,
                nts.NTS_ItemUnit.Count,
                ref invalid))
            return false;

        if (!JVF.CheckNTSPathNavigatorInitValid(
            nts.NTS_NpcJobNpcInit.NTS_PathNavigatorInit,
            npc.NpcMoveController.TPNL,
            ref invalid))
            return false;

        nts = CreateNTS(
            npc,
            buildComponent,
            TYPE.DEFAULT,
            0,
            NTS_ItemUnitResource.ConvertTo(nts.NTS_ItemUnit),
            new ItemContainerTerrainZoneTarget(nts.NTS_ItemContainerTerrainZoneTarget),
            NTS_PathNavigatorInit.ConvertToTerrainBlockTargetAt(nts.NTS_NpcJobNpcInit.NTS_PathNavigatorInit, 0),
            nts.NTS_NpcJobNpcInit.NTS_PathNavigatorInit.EndRotation);
        return true;
    }

    /// <summary>
    /// Builds the entry for an animal cage. The unit comes from IsItemRemoveValid, and a Null unit
    /// gives a Null entry. The BCM is checked in this order: overpowered, power, fuel, forbidden;
    /// only the fuel failure carries its own invalid reason.
    /// </summary>
    public static JobSelectInfo CreateJobSelectInfoAnimalCage(Npc npc, BuildComponent buildComponent)
    {
        var info = new JobSelectInfo(NpcJobInfo);

        if (!(buildComponent as BuildComponentAnimalCage))
            return info.RetNull();
        var animalCage = (BuildComponentAnimalCage)buildComponent;

        ItemUnitResource removeUnit = animalCage.IsItemRemoveValid();
        if (removeUnit.IsNull())
            return info.RetNull();

        string msgEntry = LanguageManager.ReplaceValues(
            LanguageManager.GetEntry("colonist_job_transport_item_from_construction_invalid"),
            new string[] { animalCage.BCI.BCItemSlots[0].ItemUnit.GetMsgString() });

        if (!JVF.CheckOwner(npc, animalCage, ref JVF.DEAD_INVALID))
            return info.RetInvalidWithMsg(msgEntry + JobSelectInfo.MSG_NOMAIN, JVF.INVALID.UNKNOWN);

        if (animalCage.ProgressLockInNpcProgress.IsLocked())
            return info.RetInvalidWithMsg(msgEntry + JobSelectInfo.MSG_USED(animalCage.ProgressLockInNpcProgress.GetReferencedObject()), JVF.INVALID.UNKNOWN);

        if (animalCage.BCM.IsOverPowered())
            return info.RetInvalidWithMsg(msgEntry + JobSelectInfo.MSG_OVERPOWERED, JVF.INVALID.UNKNOWN);

        if (!animalCage.BCM.IsPowerValid())
            return info.RetInvalidWithMsg(msgEntry + JobSelectInfo.MSG_NO_POWER, JVF.INVALID.UNKNOWN);

        if (!animalCage.BCM.IsFuelValid())
            return info.RetInvalidWithMsg(msgEntry + JobSelectInfo.MSG_NO_FUEL, JVF.INVALID.NO_FUEL);

        if (animalCage.BCM.IsForbid())
            return info.RetInvalidWithMsg(msgEntry + JobSelectInfo.MSG_FORBIDDEN, JVF.INVALID.UNKNOWN);

        float distance = -1;
        // Uses the tile at the cage's animal-feed index rather than the default action tile the
        // other kinds use.
        TerrainBlock targetTB = animalCage.GetValidTerrainBlockForNpcJobActionDoAtIndex(npc.NpcMoveController, animalCage.TERRAINBLOCK_DO_INDEX_ANIMALFEED, ref distance);
        if (targetTB == null)
            return info.RetInvalidWithMsg(msgEntry + JobSelectInfo.MSG_NOPATH, JVF.INVALID.UNKNOWN);

        ItemContainerTerrainZoneTarget itemContainerTerrainZoneTarget =
            ItemContainerManager.TryCreateItemContainerTerrainZoneTarget(
                npc.NpcMoveController.GetCurrentTerrainBlock(),
                npc.NpcMoveController.TPNL,
                removeUnit,
                removeUnit.Count,
                npc.NTIdentity.OwnerID);
        if (itemContainerTerrainZoneTarget == null)
            return info.RetInvalidWithMsg(msgEntry + JobSelectInfo.MSG_NOZONE, JVF.INVALID.UNKNOWN);

        var msgSuccess = LanguageManager.ReplaceValues(
            LanguageManager.GetEntry("colonist_job_transport_item_from_construction"),
            new string[] { removeUnit.GetMsgString(), itemContainerTerrainZoneTarget.GetMsgString() });

        info.NTS = CreateNTS(npc, buildComponent, TYPE.DEFAULT, 0, removeUnit, itemContainerTerrainZoneTarget, targetTB, distance);
        return info.RetValidWithMsg(msgSuccess);
    }

    //Animal cage
    //Animal cage
    //Animal cage

    //BCCraft
    //BCCraft
    //BCCraft

    public static JobSelectInfo SearchNpcJobCraft(Npc npc, BuildComponentCraft.CRAFT_TYPE type)
    {
        foreach (BuildComponentCraft buildComponent in MainManager.BuildingManager.BuildComponentsCraft)
        {
            if (buildComponent.GetCraftType() != type)
                continue;
            // The list builder returns jobSelectInfos itself, so this assignment keeps the same
            // list and the loop reads the entries just built.
            jobSelectInfos = CreateJobSelectInfosCraft(npc, buildComponent, true);
            foreach (var info in jobSelectInfos)
            {
                if (!info.IsInvalid())
                    return info;
            }
        }
        return JobSelectInfo.Null();
    }

    /// <summary>
    /// Server check for a craft request. The component must allow transport out and must not be
    /// blocked by CheckCraftMove. The requested slot is then resolved again. Only the kind of
    /// result is used here: NULL sets TABLE_SLOT_EMPTY and NO_TARGET_FOUND sets
    /// ITEMCONTAINER_TERRAIN_ZONE_TARGET. The rebuild keeps the requested slot with TYPE.DEFAULT.
    /// </summary>
    public static bool CheckNTSValidServerCraft(
                        ref NTS_NpcJobTransportItemFromBuildComponentInit nts,
                            ref JVF.INVALID invalid, int ownerID)
    {
        Npc npc = NTIdentityManager.GetObjectAs<Npc>(nts.NTS_NpcJobNpcInit.NTIdentityID);
        BuildComponentCraft buildComponent = NTIdentityManager.GetObjectAs<BuildComponentCraft>(nts.NTIdentityIDBuildComponent);
        if (!JVF.CheckCreatureGeneralValid(npc, ownerID, nts.GetType(), ref invalid, false))
            return false;
        if (!JVF.CheckBuildComponentValid(npc, buildComponent, ref invalid, true))
            return false;

        if (!buildComponent.JVFIsTransportFromValid())
            return false;

        if (!JVF.CheckNTSItemContainerTerrainZoneTargetValid(
                npc,
                nts.NTS_ItemContainerTerrainZoneTarget,
                nts.NTS_ItemUnit.Count,
                ref invalid))
            return false;

        if (!JVF.CheckCraftMove(buildComponent, ref JVF.DEAD_INVALID))
            return false;

        ItemContainerTerrainZoneTarget itemContainerTerrainZoneTarget = null;
        ItemUnitResource removeUnit = ItemUnitResource.Null();
        var retValue = buildComponent.GetRequiredItemContainerTerrainZoneTarget(npc, nts.SlotIndex,
            ref itemContainerTerrainZoneTarget, ref removeUnit);
        if (retValue == BuildComponentCraft.ITEMTARGET_RETURN_TYPE.NULL)
        {
            invalid = JVF.INVALID.TABLE_SLOT_EMPTY;
            return false;
        }
        else if (retValue == BuildComponentCraft.ITEMTARGET_RETURN_TYPE.NO_TARGET_FOUND)
        {
            invalid = JVF.INVALID.ITEMCONTAINER_TERRAIN_ZONE_TARGET;
            return false;
        }

        if (!JVF.CheckNTSPathNavigatorInitValid(
            nts.NTS_NpcJobNpcInit.NTS_PathNavigatorInit,
            npc.NpcMoveController.TPNL,
            ref invalid))
            return false;

        nts = CreateNTS(
            npc,
            buildComponent,
            TYPE.DEFAULT,
            nts.SlotIndex,
            NTS_ItemUnitResource.ConvertTo(nts.NTS_ItemUnit),
            new ItemContainerTerrainZoneTarget(nts.NTS_ItemContainerTerrainZoneTarget),
            NTS_PathNavigatorInit.ConvertToTerrainBlockTargetAt(nts.NTS_NpcJobNpcInit.NTS_PathNavigatorInit, 0),
            nts.NTS_NpcJobNpcInit.NTS_PathNavigatorInit.EndRotation);
        return true;
    }

    /// <summary>
    /// Fills the shared list with one entry per item slot of a craft component, skipping Null
    /// entries. A component of another type, or one that does not allow transport out, yields an
    /// empty list.
    /// </summary>
    public static List<JobSelectInfo> CreateJobSelectInfosCraft(Npc npc, BuildComponent buildComponent, bool checkSearch = false)
    {
        jobSelectInfos.Clear();
        if (!(buildComponent as BuildComponentCraft))
            return jobSelectInfos;
        var buildComponentCraft = (BuildComponentCraft)buildComponent;
        if (!buildComponentCraft.JVFIsTransportFromValid())
            return jobSelectInfos;
        for (int i = 0; i < buildComponentCraft.BCI.BCItemSlots.Count; i++)
        {
            var info = CreateJobSelectInfoCraft(npc, buildComponentCraft, i, checkSearch);
            if (!info.IsNull)
                jobSelectInfos.Add(info);
        }
        return jobSelectInfos;
    }

    /// <summary>
    /// Builds the entry for one craft slot. The component picks both the target and the unit to
    /// remove. A NULL result means nothing to move, so no entry is made. NO_TARGET_FOUND becomes a
    /// no-zone entry, and after that come the owner, craft-move, lock and path checks. The struct
    /// is built before the success text, which needs the filled-in unit and target.
    /// </summary>
    public static JobSelectInfo CreateJobSelectInfoCraft(Npc npc, BuildComponentCraft buildComponentCraft, int itemIndex, bool checkSearch)
    {
        var info = new JobSelectInfo(NpcJobInfo);

        ItemContainerTerrainZoneTarget itemContainerTerrainZoneTarget = null;
        ItemUnitResource removeUnit = ItemUnitResource.Null();
        BuildComponentCraft.ITEMTARGET_RETURN_TYPE checkRet =
            buildComponentCraft.GetRequiredItemContainerTerrainZoneTarget(npc, itemIndex, ref itemContainerTerrainZoneTarget, ref removeUnit);
        if (checkRet == BuildComponentCraft.ITEMTARGET_RETURN_TYPE.NULL)
            return JobSelectInfo.Null();

        // The invalid prefix names the slot's item with quality but no count.
        string msgEntry = LanguageManager.ReplaceValues(
            LanguageManager.GetEntry("colonist_job_transport_item_from_construction_invalid"),
            new string[] { buildComponentCraft.BCI.BCItemSlots[itemIndex].ItemUnit.GetMsgStringQualityNoCount(false) });

        if (checkRet == BuildComponentCraft.ITEMTARGET_RETURN_TYPE.NO_TARGET_FOUND)
            return info.RetInvalidWithMsg(msgEntry + JobSelectInfo.MSG_NOZONE, JVF.INVALID.UNKNOWN);

        if (!JVF.CheckOwner(npc, buildComponentCraft, ref JVF.DEAD_INVALID))
            return info.RetInvalidWithMsg(msgEntry + JobSelectInfo.MSG_NOMAIN, JVF.INVALID.UNKNOWN);
        if (!JVF.CheckCraftMove(buildComponentCraft, ref JVF.DEAD_INVALID))
            return info.RetInvalidWithMsg(msgEntry + JobSelectInfo.MSG_IS_BLOCKED_BY_MOVE, JVF.INVALID.UNKNOWN);

        if (buildComponentCraft.ProgressLockInNpcProgress.IsLocked())
            return info.RetInvalidWithMsg(msgEntry + JobSelectInfo.MSG_USED(buildComponentCraft.ProgressLockInNpcProgress.GetReferencedObject()), JVF.INVALID.UNKNOWN);

        float distance = -1;
        TerrainBlock targetTB = buildComponentCraft.GetValidTerrainBlockForNpcJobActionDo(npc.NpcMoveController, ref distance);
        if (targetTB == null)
            return info.RetInvalidWithMsg(msgEntry + JobSelectInfo.MSG_NOPATH, JVF.INVALID.UNKNOWN);

        info.NTS = CreateNTS(npc, buildComponentCraft, TYPE.DEFAULT, itemIndex, removeUnit, itemContainerTerrainZoneTarget, targetTB, distance);

        var msgSuccess = LanguageManager.ReplaceValues(
            LanguageManager.GetEntry("colonist_job_transport_item_from_construction"),
            new string[] { removeUnit.GetMsgStringQuality(true), itemContainerTerrainZoneTarget.GetMsgString() });
        return info.RetValidWithMsg(msgSuccess);
    }

    //BCCraft
    //BCCraft
    //BCCraft

    //RecourceBurner
    //RecourceBurner
    //RecourceBurner

    public static JobSelectInfo SearchNpcJobReourceBurn(Npc npc)
    {
        foreach (BuildComponentResourceBurner buildComponent in MainManager.BuildingManager.BuildComponentsResourceBurner)
        {
            jobSelectInfos = CreateJobSelectInfosRecourceBurn(npc, buildComponent, true);
            foreach (var info in jobSelectInfos)
            {
                if (!info.IsInvalid())
                    return info;
            }
        }
        return JobSelectInfo.Null();
    }

    /// <summary>
    /// Server check for a resource-burner request. It follows the craft check without
    /// CheckCraftMove, maps NULL and NO_TARGET_FOUND to the same invalid reasons, and keeps the
    /// requested slot.
    /// </summary>
    public static bool CheckNTSValidServerRecourceBurn(
                        ref NTS_NpcJobTransportItemFromBuildComponentInit nts,
                            ref JVF.INVALID invalid, int ownerID)
    {
        Npc npc = NTIdentityManager.GetObjectAs<Npc>(nts.NTS_NpcJobNpcInit.NTIdentityID);
        BuildComponentResourceBurner buildComponent = NTIdentityManager.GetObjectAs<BuildComponentResourceBurner>(nts.NTIdentityIDBuildComponent);
        if (!JVF.CheckCreatureGeneralValid(npc, ownerID, nts.GetType(), ref invalid, false))
            return false;
        if (!JVF.CheckBuildComponentValid(npc, buildComponent, ref invalid, true))
            return false;

        if (!buildComponent.JVFIsTransportFromValid())
            return false;

        if (!JVF.CheckNTSItemContainerTerrainZoneTargetValid(
                npc,
                nts.NTS_ItemContainerTerrainZoneTarget,
                nts.NTS_ItemUnit.Count,
                ref invalid))
            return false;

        ItemContainerTerrainZoneTarget itemContainerTerrainZoneTarget = null;
        ItemUnitResource removeUnit = ItemUnitResource.Null();
        var retValue = buildComponent.GetRequiredItemContainerTerrainZoneTarget(npc, nts.SlotIndex,
            ref itemContainerTerrainZoneTarget, ref removeUnit);
        if (retValue == BuildComponentResourceBurner.ITEMTARGET_RETURN_TYPE.NULL)
        {
            invalid = JVF.INVALID.TABLE_SLOT_EMPTY;
            return false;
        }
        else if (retValue == BuildComponentResourceBurner.ITEMTARGET_RETURN_TYPE.NO_TARGET_FOUND)
        {
            invalid = JVF.INVALID.ITEMCONTAINER_TERRAIN_ZONE_TARGET;
            return false;
        }

        if (!JVF.CheckNTSPathNavigatorInitValid(
            nts.NTS_NpcJobNpcInit.NTS_PathNavigatorInit,
            npc.NpcMoveController.TPNL,
            ref invalid))
            return false;

        nts = CreateNTS(
            npc,
            buildComponent,
            TYPE.DEFAULT,
            nts.SlotIndex,
            NTS_ItemUnitResource.ConvertTo(nts.NTS_ItemUnit),
            new ItemContainerTerrainZoneTarget(nts.NTS_ItemContainerTerrainZoneTarget),
            NTS_PathNavigatorInit.ConvertToTerrainBlockTargetAt(nts.NTS_NpcJobNpcInit.NTS_PathNavigatorInit, 0),
            nts.NTS_NpcJobNpcInit.NTS_PathNavigatorInit.EndRotation);
        return true;
    }

    /// <summary>
    /// Shared-list builder for resource burners; it calls the slot overload below for each item
    /// slot and skips Null entries.
    /// </summary>
    public static List<JobSelectInfo> CreateJobSelectInfosRecourceBurn(Npc npc, BuildComponent buildComponent, bool checkSearch = false)
    {
        jobSelectInfos.Clear();
        if (!(buildComponent as BuildComponentResourceBurner))
            return jobSelectInfos;
        var buildComponentRB = (BuildComponentResourceBurner)buildComponent;
        if (!buildComponentRB.JVFIsTransportFromValid())
            return jobSelectInfos;
        for (int i = 0; i < buildComponentRB.BCI.BCItemSlots.Count; i++)
        {
            var info = CreateJobSelectInfosRecourceBurn(npc, buildComponentRB, i, checkSearch);
            if (!info.IsNull)
                jobSelectInfos.Add(info);
        }
        return jobSelectInfos;
    }

    /// <summary>
    /// Slot entry for a resource burner. It follows the craft slot builder without the craft-move
    /// check: NULL gives no entry, NO_TARGET_FOUND gives a no-zone entry, then owner, lock and path
    /// are checked.
    /// </summary>
    public static JobSelectInfo CreateJobSelectInfosRecourceBurn(Npc npc, BuildComponentResourceBurner buildComponentRB, int itemIndex, bool checkSearch)
    {
        var info = new JobSelectInfo(NpcJobInfo);

        ItemContainerTerrainZoneTarget itemContainerTerrainZoneTarget = null;
        ItemUnitResource removeUnit = ItemUnitResource.Null();
        BuildComponentResourceBurner.ITEMTARGET_RETURN_TYPE checkRet =
            buildComponentRB.GetRequiredItemContainerTerrainZoneTarget(npc, itemIndex, ref itemContainerTerrainZoneTarget, ref removeUnit);
        if (checkRet == BuildComponentResourceBurner.ITEMTARGET_RETURN_TYPE.NULL)
            return JobSelectInfo.Null();

        string msgEntry = LanguageManager.ReplaceValues(
            LanguageManager.GetEntry("colonist_job_transport_item_from_construction_invalid"),
            new string[] { buildComponentRB.BCI.BCItemSlots[itemIndex].ItemUnit.GetMsgStringQualityNoCount(false) });

        if (checkRet == BuildComponentResourceBurner.ITEMTARGET_RETURN_TYPE.NO_TARGET_FOUND)
            return info.RetInvalidWithMsg(msgEntry + JobSelectInfo.MSG_NOZONE, JVF.INVALID.UNKNOWN);

        if (!JVF.CheckOwner(npc, buildComponentRB, ref JVF.DEAD_INVALID))
            return info.RetInvalidWithMsg(msgEntry + JobSelectInfo.MSG_NOMAIN, JVF.INVALID.UNKNOWN);

        if (buildComponentRB.ProgressLockInNpcProgress.IsLocked())
            return info.RetInvalidWithMsg(msgEntry + JobSelectInfo.MSG_USED(buildComponentRB.ProgressLockInNpcProgress.GetReferencedObject()), JVF.INVALID.UNKNOWN);

        float distance = -1;
        TerrainBlock targetTB = buildComponentRB.GetValidTerrainBlockForNpcJobActionDo(npc.NpcMoveController, ref distance);
        if (targetTB == null)
            return info.RetInvalidWithMsg(msgEntry + JobSelectInfo.MSG_NOPATH, JVF.INVALID.UNKNOWN);

        info.NTS = CreateNTS(npc, buildComponentRB, TYPE.DEFAULT, itemIndex, removeUnit, itemContainerTerrainZoneTarget, targetTB, distance);

        var msgSuccess = LanguageManager.ReplaceValues(
            LanguageManager.GetEntry("colonist_job_transport_item_from_construction"),
            new string[] { removeUnit.GetMsgStringQuality(true), itemContainerTerrainZoneTarget.GetMsgString() });
        return info.RetValidWithMsg(msgSuccess);
    }

    //RecourceBurner
    //RecourceBurner
    //RecourceBurner

    public static NTS_NpcJobTransportItemFromBuildComponentInit CreateNTS(
                Npc npc,
                BuildComponent buildComponent,
                TYPE type,
                int slotIndex,
                ItemUnitResource itemUnit,
                ItemContainerTerrainZoneTarget itemContainerTerrainZoneTarget,
                TerrainBlock terrainBlockTarget,
                float endRotationY)
    {
        // Packs a job request for the network. The NPC path is the target's path points with the
        // pick-up tile placed ahead of them, and endRotationY is stored with that path. The
        // component travels by network ID and the type as a byte, and ReInit reverses these
        // conversions.
        return new NTS_NpcJobTransportItemFromBuildComponentInit()
        {
            NTS_NpcJobNpcInit = NTS_CreatureJobNpcInit.ConvertFrom(npc, itemContainerTerrainZoneTarget.GetPathPointsWithPreTarget(terrainBlockTarget), endRotationY),
            NTIdentityIDBuildComponent = buildComponent.NTIdentity.ID,
            SlotIndex = slotIndex,
            Type = (byte)type,
            NTS_ItemUnit = NTS_ItemUnitResource.ConvertFrom(itemUnit),
            NTS_ItemContainerTerrainZoneTarget = itemContainerTerrainZoneTarget.ConvertToNTS()
        };
    }

    /// <summary>
    /// Applies or releases, per isLock, the same locks that ReInit and FinishJob handle, using the
    /// struct alone and the NPC's owner ID. The target is always handled; the component only if its
    /// ID still resolves.
    /// </summary>
    public static void LockNTS(NTS_NpcJobTransportItemFromBuildComponentInit nts, bool isLock)
    {
        Npc npc = NTIdentityManager.GetObjectAs<Npc>(nts.NTS_NpcJobNpcInit.NTIdentityID);
        BuildComponent buildComponent = NTIdentityManager.GetObjectAs<BuildComponent>(nts.NTIdentityIDBuildComponent);
        NTS_ItemContainerTerrainZoneTarget.LockNTS(nts.NTS_ItemContainerTerrainZoneTarget, npc, isLock, npc.NTIdentity.OwnerID);
        if (buildComponent != null)
            buildComponent.SetLockedNT(npc, isLock, npc.NTIdentity.OwnerID);
    }

    /// <summary>
    /// Writes the fields that Load reads back, including ProgressState. BuildComponent must be set,
    /// since its identity is dereferenced here.
    /// </summary>
    public SaveNpcJobTransportItemFromBuildComponent Save()
    {
        return new SaveNpcJobTransportItemFromBuildComponent()
        {
            ProgressState = this.ProgressState,
            SaveNTIdentityBuildComponent = NTIdentityManager.ConvertToSaveNTIdentity(BuildComponent.NTIdentity),
            SaveItemContainerTerrainZoneTarget = this.ItemContainerTerrainZoneTarget.Save(),
            SlotIndex = this.SlotIndex,
            SaveItemUnit = SaveItemUnitResource.ConvertFrom(this.ItemUnit),
            Type = (byte)this.Type
        };
    }
}
