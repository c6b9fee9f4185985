/*
 * Runs one NPC job that either carries items off a construction blueprint so it can be built
 * (CLEAR_BC_PRE) or brings one food item to a prisoner's bed (FEED_PRISONER). The static search
 * methods find a candidate job and pack it into an NTS init struct with CreateNTS.
 * CheckNTSValidServer re-checks that struct and rebuilds it. CreateFromNTS then turns it into a
 * live job through ReInit. While the job runs, UpdateJobServer and UpdateJobClient move
 * ProgressState forward through the same sequence. The item collector, and for feeding the bed
 * component, are locked in ReInit or Load and unlocked again in FinishJob.
 */
using System.Collections.Generic;
using static JVF;
using UnityEngine;

public class NpcJobBuildClearItems : CreatureJob {
    /// <summary>
    /// Chooses which branch of the description, validation and finish logic applies; it is sent
    /// over the network as a byte.
    /// </summary>
    public enum TYPE { CLEAR_BC_PRE, FEED_PRISONER };
    /// <summary>
    /// Phases move only forward: first collecting items, then walking to the drop block, then the
    /// drop step, then finished.
    /// </summary>
    public enum PROGESSSTATE { ITEMCONTAINER_COLLECTOR, GOINGTO_TERRAINBLOCK, DROP_ITEM, FINISHED };
    /// <summary>
    /// FROM_COMBAT skips the combat checks during validation and puts the NPC into an unarmed
    /// combat state for as long as the job lasts.
    /// </summary>
    public enum CHECK_TYPE { NORMAL, FROM_COMBAT };

    /// <summary>
    /// Job info for the blueprint clearing variant; ReInit passes this one to the base for both
    /// types.
    /// </summary>
    public static JobInfo NpcJobInfo = new JobInfo() { TypeJob = typeof(NpcJobBuildClearItems),
                                                       NpcJobIconType = NpcJobManager.NPCJOB_ICONTYPE.BUILD_CLEAR };
    /// <summary>
    /// Job info with the eating icon, used only by the feed-prisoner selection path.
    /// </summary>
    public static JobInfo NpcJobInfoFeedPrisoner = new JobInfo() { TypeJob = typeof(NpcJobBuildClearItems),
                                                                   NpcJobIconType = NpcJobManager.NPCJOB_ICONTYPE.EAT };

    /// <summary>
    /// Tracks the item containers to pick up; it holds a lock taken for the current NPC until
    /// FinishJob.
    /// </summary>
    public ItemContainerCollector ItemContainerCollector;
    public TerrainBlock TerrainBlockTarget;
    public BuildComponentBase BuildComponentBase;
    /// <summary>
    /// Set only for FEED_PRISONER; the clearing path passes null.
    /// </summary>
    public Npc NpcPrisoner;
    /// <summary>
    /// For feeding, this is the prisoner's food time slot (0 or 1, or -1 from the bed-based menu),
    /// and server validation rejects values outside -1..1. The clearing path always passes 0.
    /// </summary>
    public int JobID;
    public TYPE Type;
    public CHECK_TYPE CheckType;
    /// <summary>
    /// Not filled in by ReInit, so a freshly created job starts at ITEMCONTAINER_COLLECTOR (the
    /// default value 0); Load restores it from the save.
    /// </summary>
    public PROGESSSTATE ProgressState;

    /// <summary>
    /// Builds the live job from an NTS that has already been checked. Every network ID is resolved
    /// back to its object, and the locks are taken. These locks are the ones FinishJob releases.
    /// </summary>
    protected void ReInit(Npc npc, NTS_NpcJobBuildClearItemsInit nts) {
        ReInit(npc, NpcJobInfo);

        // Sets up the NPC part and its path from the path points that CreateNTS packed into the
        // struct.
        InitNTSAndPath(nts.NTS_NpcJobNpcInit);

        this.Type = (TYPE)nts.Type;
        this.CheckType = (CHECK_TYPE)nts.CheckType;
        this.JobID = nts.JobID;
        this.ItemContainerCollector = new ItemContainerCollector(nts.NTS_ItemContainerCollector);
        this.TerrainBlockTarget = NTIdentityManager.GetObjectAs<TerrainBlock>(nts.TerrainBlockTarget);
        this.BuildComponentBase = NTIdentityManager.GetObjectAs<BuildComponentBase>(nts.NTIdentityIDBuildComponentBase);
        this.NpcPrisoner = NTIdentityManager.GetObjectAs<Npc>(nts.NTIdentityIDNpc);
        // Locks the collector's containers for this NPC and owner, so that no other job can take
        // the same items.
        this.ItemContainerCollector.SetLockedNT(CurrentNpc, true, CurrentNpc.NTIdentity.OwnerID);

        // Undone in FinishJob with the same CHECK_TYPE test.
        if (CurrentNpc != null && this.CheckType == CHECK_TYPE.FROM_COMBAT) {
            CurrentNpc.CreatureCombatController.SetIsUnArmedInCombatState(true);
        }

        // The feeding job also locks the prison bed. While it is locked,
        // CreateJobSelectInfoFeedPrisoner reports the bed as in use.
        if (Type == TYPE.FEED_PRISONER) {
            this.BuildComponentBase.SetLockedNT(CurrentNpc, true, CurrentNpc.NTIdentity.OwnerID);
        }
    }

    /// <summary>
    /// Restores a saved job. Unlike ReInit, it keeps the saved ProgressState and takes no path data
    /// from an NTS.
    /// </summary>
    public void Load(SaveNpcJobBuildClearItems save) {
        this.ProgressState = save.ProgressState;
        this.Type          = save.Type;
        this.CheckType     = save.CheckType;
        this.JobID         = save.JobID;
        // The collector is filled in from its own save data and does not come from an NTS.
        this.ItemContainerCollector = new ItemContainerCollector();
        this.ItemContainerCollector.Load(save.SaveItemContainerCollector);
        this.TerrainBlockTarget = NTIdentityManager.GetObjectAs<TerrainBlock>(save.TerrainBlockTarget);
        // Save stores a null identity when there is no build component, so this ID then resolves
        // through the null-identity record.
        this.BuildComponentBase = NTIdentityManager.GetObjectAs<BuildComponentBase>(save.SaveNTIdentityBuildComponentPre.ID);
        this.NpcPrisoner = NTIdentityManager.GetObjectAs<Npc>(save.NTIdentityIDNpcPrisoner);
        // Takes the same locks as ReInit, so FinishJob can release them whether the job came from
        // the network or from a save.
        this.ItemContainerCollector.SetLockedNT(CurrentNpc, true, CurrentNpc.NTIdentity.OwnerID);

        if (Type == TYPE.FEED_PRISONER) {
            this.BuildComponentBase.SetLockedNT(CurrentNpc, true, CurrentNpc.NTIdentity.OwnerID);
        }
    }

    /// <summary>
    /// Gives the localized status text for the current phase. Once the job reaches DROP_ITEM or
    /// FINISHED, or when the client job is invalid, it returns null.
    /// </summary>
    public override string GetDescriptionFromJob() {
        if (IsClientInvalid) return null;

        if (this.Type == TYPE.CLEAR_BC_PRE) {
            if (this.ProgressState == PROGESSSTATE.ITEMCONTAINER_COLLECTOR) {
                return LanguageManager.ReplaceValuesJob(LanguageManager.GetEntry("colonist_doing_clear_blueprint00"),
                                                        this.BuildComponentBase.ItemBuildComponent.PSIItem.Title);
            }
            if (this.ProgressState == PROGESSSTATE.GOINGTO_TERRAINBLOCK) {
                return LanguageManager.ReplaceValuesJob(LanguageManager.GetEntry("colonist_doing_clear_blueprint01"),
                                                        this.BuildComponentBase.ItemBuildComponent.PSIItem.Title);
            }
        } else if (this.Type == TYPE.FEED_PRISONER) {
            if (this.ProgressState == PROGESSSTATE.ITEMCONTAINER_COLLECTOR) {
                // While food is being collected, the text names the food that the collector is
                // still gathering.
                return LanguageManager.ReplaceValuesJob(LanguageManager.GetEntry("creature_doing_feed_prisoner_default00"),
                                                        this.NpcPrisoner.CreatureControlInfo.FirstName,
                                                        this.ItemContainerCollector.GetMsgStr());
            }
            if (this.ProgressState == PROGESSSTATE.GOINGTO_TERRAINBLOCK) {
                // On the way to the bed, the same entry instead shows what the NPC is carrying at
                // that moment.
                return LanguageManager.ReplaceValuesJob(LanguageManager.GetEntry("creature_doing_feed_prisoner_default00"),
                                                        this.NpcPrisoner.CreatureControlInfo.FirstName,
                                                        CurrentNpc.NpcItemUseController.GetMsgStrTransport());
            }
        }

        return null;
    }

    /// <summary>
    /// Advances the phases on the server. Each block falls through to the next one in the same
    /// call, so a collector that reports IS_READY lets the walking step run in that same tick.
    /// IS_INVALID stops the update for this tick and leaves the phase unchanged.
    /// </summary>
    public override void UpdateJobServer() {
        base.UpdateJobServer();

        if (ProgressState == PROGESSSTATE.ITEMCONTAINER_COLLECTOR) {
            // IS_READY here means the items are gathered, and the phase switches to walking.
            JobBase.STATUS_PROGRESSSTATE status = UpdateNpcJobItemContainerCollectorServer(this.ItemContainerCollector);
            if (status == JobBase.STATUS_PROGRESSSTATE.IS_INVALID) return;
            if (status == JobBase.STATUS_PROGRESSSTATE.IS_READY) this.ProgressState = PROGESSSTATE.GOINGTO_TERRAINBLOCK;
        }

        if (ProgressState == PROGESSSTATE.GOINGTO_TERRAINBLOCK) {
            JobBase.STATUS_PROGRESSSTATE status = UpdateNpcJobGoingToTerrainBlock();
            if (status == JobBase.STATUS_PROGRESSSTATE.IS_INVALID) return;
            if (status == JobBase.STATUS_PROGRESSSTATE.IS_READY) this.ProgressState = PROGESSSTATE.DROP_ITEM;
        }

        // The drop has no work of its own here, so DROP_ITEM passes straight to FINISHED in the
        // same call.
        if (ProgressState == PROGESSSTATE.DROP_ITEM) {
            this.ProgressState = PROGESSSTATE.FINISHED;
        }

        if (ProgressState == PROGESSSTATE.FINISHED) {
            if (Type == TYPE.FEED_PRISONER) {
                // For feeding, the food is put down with the FORBIDDEN_PRISONER transport type
                // before the job ends.
                CurrentNpc.NpcItemUseController.DropDownItemContainerAdvanced(ItemFunctions.ITEM_TRANSPORT_TYPE.FORBIDDEN_PRISONER);
                // Marks the food slot given by JobID as served, so that
                // SearchJobFeedPrisonerServer no longer treats it as due for execution.
                this.NpcPrisoner.NpcPrisonerController.SetFoodTimeSlotExecutedServer(JobID);
            }
            // Ends the job. FinishJob then releases the locks and drops anything still carried;
            // for a clearing job this is the step that leaves the items at the target block.
            NpcJobManager.FinishJobServer(CurrentCreature, JOB_FINISHREASON_FINISHED);
        }
    }

    /// <summary>
    /// Mirrors the server phase steps so the client's state follows along. The client does nothing
    /// at FINISHED: only the server path calls FinishJobServer.
    /// </summary>
    public override void UpdateJobClient() {
        base.UpdateJobClient();
        // Stops early once the client job is marked invalid or its build component has been
        // destroyed.
        if (CheckClientInvalid()) return;

        if (ProgressState == PROGESSSTATE.ITEMCONTAINER_COLLECTOR) {
            JobBase.STATUS_PROGRESSSTATE status = UpdateNpcJobItemContainerCollectorClient(this.ItemContainerCollector);
            if (status == JobBase.STATUS_PROGRESSSTATE.IS_INVALID) return;
            if (status == JobBase.STATUS_PROGRESSSTATE.IS_READY) this.ProgressState = PROGESSSTATE.GOINGTO_TERRAINBLOCK;
        }

        if (ProgressState == PROGESSSTATE.GOINGTO_TERRAINBLOCK) {
            JobBase.STATUS_PROGRESSSTATE status = UpdateNpcJobGoingToTerrainBlock();
            if (status == JobBase.STATUS_PROGRESSSTATE.IS_INVALID) return;
            if (status == JobBase.STATUS_PROGRESSSTATE.IS_READY) this.ProgressState = PROGESSSTATE.DROP_ITEM;
        }

        if (ProgressState == PROGESSSTATE.DROP_ITEM) {
            this.ProgressState = PROGESSSTATE.FINISHED;
        }

        if (ProgressState == PROGESSSTATE.FINISHED) {
        }
    }

    /// <summary>
    /// Marks the client job invalid when the build component is gone, and still passes control to
    /// the base check afterwards.
    /// </summary>
    protected override bool CheckClientInvalid() {
        if (IsClientInvalid) return true;
        if (BMF.IsBCDestroyed(BuildComponentBase)) {
            SetIsClientInvalid();
        }
        return base.CheckClientInvalid();
    }

    /// <summary>
    /// A null result means the job may keep running; any other result is the reason the server uses
    /// to end it.
    /// </summary>
    public override JobFinishReason CheckIfJobAlreadyValidServer() {
        if (BMF.IsBCDestroyed(BuildComponentBase)) {
            return JOB_FINISHREASON_BUILDCOMPONENT_DESTROYED;
        }
        // Returns the item-container reason whenever CheckServerAlreadyValid returns true.
        if (ItemContainerCollector.CheckServerAlreadyValid()) {
            return JOB_FINISHREASON_ITEMCONTAINER_DESTROYED;
        }
        return null;
    }

    /// <summary>
    /// When there is a collector, its own after-load check decides on its own and the base check is
    /// skipped.
    /// </summary>
    public override bool CheckValidAfterLoadServer() {
        if (this.ItemContainerCollector != null) {
            return this.ItemContainerCollector.CheckAfterLoadValid();
        }
        return base.CheckValidAfterLoadServer();
    }

    /// <summary>
    /// Undoes everything ReInit or Load set up. It unlocks the collector and drops any carried
    /// container. It also restores the combat state for FROM_COMBAT and unlocks the bed for
    /// feeding.
    /// </summary>
    public override void FinishJob(JobFinishReason npcJobFinishReason, JobBase nextJob) {
        base.FinishJob(npcJobFinishReason, nextJob);
        this.ItemContainerCollector.SetLockedNT(CurrentNpc, false, CurrentNpc.NTIdentity.OwnerID);

        // This runs on every finish reason, so a job that is cut short drops its load where the
        // NPC stands.
        CurrentNpc.NpcItemUseController.DropDownItemContainer();

        if (CurrentNpc != null && this.CheckType == CHECK_TYPE.FROM_COMBAT) {
            CurrentNpc.CreatureCombatController.SetIsUnArmedInCombatState(false);
        }

        if (Type == TYPE.FEED_PRISONER) {
            this.BuildComponentBase.SetLockedNT(CurrentNpc, false, CurrentNpc.NTIdentity.OwnerID);
        }
    }

    /// <summary>
    /// Creates the job on the receiving side. The NPC's old job is ended first with the finish
    /// reason carried in the NTS, and only then is the new one built and set. This way the old
    /// job's locks are released before ReInit takes new ones.
    /// </summary>
    public static NpcJobBuildClearItems CreateFromNTS(NTS_NpcJobBuildClearItemsInit nts) {
        Npc npc = NTIdentityManager.GetObjectAs<Npc>(nts.NTS_NpcJobNpcInit.NTIdentityID);
        npc.NpcJobController.SetNewNpcJob(null,
                                          GetJobFinishReasonOfIndex(nts.NTS_NpcJobNpcInit.LastFinishReason));
        NpcJobBuildClearItems newJob = new NpcJobBuildClearItems();
        newJob.ReInit(npc, nts);
        npc.NpcJobController.SetNewNpcJob(newJob, null);
        return newJob;
    }

    /// <summary>
    /// Used when the AI looks for work. It scans every blueprint with FROM_COMBAT checks and
    /// returns the first result that is both non-null and valid.
    /// </summary>
    public static JobSelectInfo CreateJobSelectInfoAIServer(Npc npc) {
        foreach (BuildComponentPre buildComponentPre in MainManager.BuildingManager.BuildPreManager.BuildComponentsPre) {
            JobSelectInfo jobSelectInfo = CreateJobSelectInfo(npc, buildComponentPre, CHECK_TYPE.FROM_COMBAT);
            if (!jobSelectInfo.IsNull && jobSelectInfo.IsValid) return jobSelectInfo;
        }
        return JobSelectInfo.Null();
    }

    public static JobSelectInfo SearchNpcJobServer(Npc npc) {
        return SearchNpcJobServer(npc, MainManager.BuildingManager.BuildPreManager.BuildComponentsPre);
    }

    /// <summary>
    /// Returns the first valid clearing job over the given blueprints in list order, or
    /// JobSelectInfo.Null when none is found.
    /// </summary>
    public static JobSelectInfo SearchNpcJobServer(Npc npc, List<BuildComponentPre> bPres) {
        foreach (BuildComponentPre buildComponentPre in bPres) {
            JobSelectInfo jobSelectInfo = CreateJobSelectInfo(npc, buildComponentPre);
            if (!jobSelectInfo.IsNull && jobSelectInfo.IsValid) return jobSelectInfo;
        }
        return JobSelectInfo.Null();
    }

    /// <summary>
    /// Sends the check to the branch for the job type; an unknown type byte is rejected.
    /// </summary>
    public static bool CheckNTSValidServer(ref NTS_NpcJobBuildClearItemsInit nts, ref JVF.INVALID invalid, int ownerID) {
        TYPE type = (TYPE)nts.Type;
        if (type == TYPE.CLEAR_BC_PRE) {
            return CheckNTSValidServerClear(ref nts, ref invalid, ownerID);
        } else if (type == TYPE.FEED_PRISONER) {
            return CheckNTSValidServerFeedPrisoner(ref nts, ref invalid, ownerID);
        }
        return false;
    }

    /// <summary>
    /// Rebuilds every referenced object from the client's NTS and checks it on the server. On
    /// success it replaces nts with a fresh struct from CreateNTS. On failure it returns false, and
    /// invalid holds the reason unless a shared check left it as it was.
    /// </summary>
    private static bool CheckNTSValidServerClear(ref NTS_NpcJobBuildClearItemsInit nts,
                                                 ref JVF.INVALID invalid, int ownerID) {

        Npc npc = NTIdentityManager.GetObjectAs<Npc>(nts.NTS_NpcJobNpcInit.NTIdentityID);
        // The clearing branch resolves the ID as a BuildComponentPre, while the feeding branch
        // resolves the same field as a BuildComponent.
        BuildComponentPre buildComponentPre = NTIdentityManager.GetObjectAs<BuildComponentPre>(nts.NTIdentityIDBuildComponentBase);
        TerrainBlock terrainBlockTarget = NTIdentityManager.GetObjectAs<TerrainBlock>(nts.TerrainBlockTarget);
        TerrainBlock terrainBlockPickUp = NTIdentityManager.GetObjectAs<TerrainBlock>(nts.TerrainBlockPickUp);
        TYPE type = (TYPE)nts.Type;
        CHECK_TYPE checkType = (CHECK_TYPE)nts.CheckType;
        // FROM_COMBAT jobs use the general check that ignores combat, so an NPC in combat can
        // still take them.
        if (checkType == CHECK_TYPE.NORMAL) {
            if (!CheckCreatureGeneralValid(npc, ownerID, nts.GetType(), ref invalid, false)) return false;
        } else {
            if (!CheckCreatureGeneralValidIgnoreCombat(npc, ownerID, nts.GetType(), ref invalid, false)) return false;
        }

        if (!CheckBuildComponentValid(npc, buildComponentPre, ref invalid, true)) return false;
        // The drop block must still be a block where this owner can place items.
        if (!ItemCreator.IsTerrainBlockValidForItem(terrainBlockTarget, npc.NTIdentity.OwnerID)) {
            invalid = JVF.INVALID.ITEMCONTAINER_TERRAINBLOCK_INVALID;
            return false;
        }
        if (!CheckNTSItemContainerCollectorValid(npc, nts.NTS_ItemContainerCollector, ref invalid, true)) return false;
        // The path sent from the client must still be usable on the NPC's current navigation
        // level.
        if (!CheckNTSPathNavigatorInitValid(nts.NTS_NpcJobNpcInit.NTS_PathNavigatorInit,
                                            npc.NpcMoveController.TPNL, ref invalid)) return false;

        // The struct is rebuilt from the checked objects, so the path points are computed again on
        // the server and not taken from the client.
        nts = CreateNTS(npc, type, checkType, new ItemContainerCollector(nts.NTS_ItemContainerCollector),
                        buildComponentPre, null, nts.JobID, terrainBlockTarget, terrainBlockPickUp);
        return true;
    }

    /// <summary>
    /// Runs the same checks as the clearing branch, and also checks the prisoner and the food slot
    /// ID.
    /// </summary>
    private static bool CheckNTSValidServerFeedPrisoner(ref NTS_NpcJobBuildClearItemsInit nts,
                                                        ref JVF.INVALID invalid, int ownerID) {
        Npc npc = NTIdentityManager.GetObjectAs<Npc>(nts.NTS_NpcJobNpcInit.NTIdentityID);
        BuildComponent buildComponentPre = NTIdentityManager.GetObjectAs<BuildComponent>(nts.NTIdentityIDBuildComponentBase);
        Npc npcPrisoner = NTIdentityManager.GetObjectAs<Npc>(nts.NTIdentityIDNpc);
        TerrainBlock terrainBlockTarget = NTIdentityManager.GetObjectAs<TerrainBlock>(nts.TerrainBlockTarget);
        TerrainBlock terrainBlockPickUp = NTIdentityManager.GetObjectAs<TerrainBlock>(nts.TerrainBlockPickUp);
        TYPE type = (TYPE)nts.Type;
        CHECK_TYPE checkType = (CHECK_TYPE)nts.CheckType;
        if (checkType == CHECK_TYPE.NORMAL) {
            if (!CheckCreatureGeneralValid(npc, ownerID, nts.GetType(), ref invalid, false)) return false;
        } else {
            if (!CheckCreatureGeneralValidIgnoreCombat(npc, ownerID, nts.GetType(), ref invalid, false)) return false;
        }

        if (!CheckBuildComponentValid(npc, buildComponentPre, ref invalid, true)) return false;
        if (!ItemCreator.IsTerrainBlockValidForItem(terrainBlockTarget, npc.NTIdentity.OwnerID)) {
            invalid = JVF.INVALID.ITEMCONTAINER_TERRAINBLOCK_INVALID;
            return false;
        }
        if (!CheckNTSItemContainerCollectorValid(npc, nts.NTS_ItemContainerCollector, ref invalid, true)) return false;
        if (!CheckNTSPathNavigatorInitValid(nts.NTS_NpcJobNpcInit.NTS_PathNavigatorInit,
                                            npc.NpcMoveController.TPNL, ref invalid)) return false;

        // The prisoner must exist and must be held by the feeding NPC's owner.
        if (npcPrisoner == null || !npcPrisoner.NpcPrisonerController.IsNpcImprisonedBy(npc.NTIdentity.OwnerID)) {
            invalid = JVF.INVALID.UNKNOWN;
            return false;
        }
        // Accepts -1, 0 and 1. For example, JobID 2 fails here with INVALID.UNKNOWN.
        if (nts.JobID < -1 || nts.JobID > 1) {
            invalid = JVF.INVALID.UNKNOWN;
            return false;
        }

        nts = CreateNTS(npc, type, checkType, new ItemContainerCollector(nts.NTS_ItemContainerCollector),
                        buildComponentPre, npcPrisoner, nts.JobID, terrainBlockTarget, terrainBlockPickUp);
        return true;
    }

    /// <summary>
    /// Plans a clearing job for one blueprint. The blueprint and its blocking container must belong
    /// to the NPC's owner, and the container must be transportable and not locked. If the NPC can
    /// reach the container, the drop block is searched for around it. If not, and the blueprint
    /// allows clearing from access points, the NPC goes to a build block of the blueprint and the
    /// drop block is searched for from there.
    /// </summary>
    public static JobSelectInfo CreateJobSelectInfo(Npc npc, BuildComponentPre buildComponentPre,
                                                    CHECK_TYPE checkType = CHECK_TYPE.NORMAL) {
        var ret = new JobSelectInfo(NpcJobInfo);
        if (buildComponentPre == null || buildComponentPre.NTIdentity.OwnerID != npc.NTIdentity.OwnerID) {
            return ret.RetNull();
        }

        // Only the container reported as blocking this blueprint is handled; the blueprint is
        // skipped if there is none or it belongs to another owner.
        ItemContainer itemContainer = buildComponentPre.GetBlockedItemContainer();
        if (itemContainer == null || itemContainer.NTIdentity.OwnerID != npc.NTIdentity.OwnerID) return ret.RetNull();

        string msgStr = buildComponentPre.ItemBuildComponent.PSIItem.Title;
        string processing = LanguageManager.ReplaceValues(LanguageManager.GetEntry("colonist_job_clear_blueprint_from_items_command"), msgStr);
        string invalidMsg = LanguageManager.ReplaceValues(LanguageManager.GetEntry("colonist_job_clear_blueprint_from_items_command"), msgStr);

        if (itemContainer.IsNotTransportableWeight()) {
            return ret.RetInvalidWithMsg(invalidMsg + JobSelectInfo.MSG_NOT_TRANSPORTABLE_WEIGHT, JVF.INVALID.UNKNOWN);
        }
        if (itemContainer.IsLocked()) {
            return ret.RetInvalidWithMsg(invalidMsg + JobSelectInfo.MSG_USED(itemContainer.GetLockedObject()),
                                         JVF.INVALID.UNKNOWN);
        }

        // This only checks whether a path from the NPC to the container exists.
        bool valid = TerrainPathManager.IsTerrainPathValidOnly(npc.NpcMoveController, itemContainer.TerrainBlock);
        if (!valid) {
            if (buildComponentPre.ItemBuildComponent.PSIBuildGeneral.IsItemClearFromAccessPointsAllowed) {
                float minLength = -1f;
                // Gives a block of the blueprint that this NPC can use for building; minLength
                // starts at -1 and is passed by reference.
                TerrainBlock terrainBlockBCTPre = buildComponentPre.GetValidTerrainBlockForNpcBuild(
                                                    npc, ref minLength, null, null);
                if (terrainBlockBCTPre == null) {
                    return ret.RetInvalidWithMsg(invalidMsg + JobSelectInfo.MSG_NOPATH, JVF.INVALID.UNKNOWN);
                }
                // Searches outward from that block, within a limit of 50, for the first block
                // where this owner can place items. The last argument is true here but false in
                // the direct-path search further down.
                TerrainBlock terrainBlockBCTTarget
                    = AIPathManager.GetFirstTerrainBlockWithValidFunction(terrainBlockBCTPre,
                                                                          npc.NpcMoveController.TPNL,
                                                                          50,
                                                                          ItemCreator.IsTerrainBlockValidForItem,
                                                                          npc.NTIdentity.OwnerID,
                                                                          true);
                if (terrainBlockBCTTarget == null) {
                    return ret.RetInvalidWithMsg(invalidMsg + " (???)", JVF.INVALID.UNKNOWN);
                }

                // Aims to collect the container's item up to the maximum amount an NPC can carry.
                ItemContainerCollector itemContainerCollector
                    = new ItemContainerCollector(itemContainer,
                                                 itemContainer.ItemSlot.ItemUnit.GetNpcMaxCount());
                // The pick-up block is passed in, so CreateNTS uses the two-point path: first the
                // pick-up block, then the target.
                ret.NTS = CreateNTS(npc, TYPE.CLEAR_BC_PRE, checkType, itemContainerCollector,
                                    buildComponentPre, null, 0, terrainBlockBCTTarget,
                                    terrainBlockBCTPre);
                return ret.RetValidWithMsg(processing);
            } else {
                return ret.RetInvalidWithMsg(invalidMsg + JobSelectInfo.MSG_NOPATH, JVF.INVALID.UNKNOWN);
            }
        }

        // Same search, but it starts from the container's own block and passes false as its last
        // argument.
        TerrainBlock terrainBlockPickUp2
            = AIPathManager.GetFirstTerrainBlockWithValidFunction(itemContainer.TerrainBlock,
                                                                  npc.NpcMoveController.TPNL,
                                                                  50,
                                                                  ItemCreator.IsTerrainBlockValidForItem,
                                                                  npc.NTIdentity.OwnerID,
                                                                  false);
        if (terrainBlockPickUp2 == null) {
            return ret.RetInvalidWithMsg(invalidMsg + " (???)", JVF.INVALID.UNKNOWN);
        }

        ItemContainerCollector itemContainerCollector2
            = new ItemContainerCollector(itemContainer, itemContainer.ItemSlot.ItemUnit.GetNpcMaxCount());
        // With no pick-up block, CreateNTS takes the path from the collector's own points and adds
        // the target.
        ret.NTS = CreateNTS(npc, TYPE.CLEAR_BC_PRE, checkType, itemContainerCollector2, buildComponentPre,
                            null, 0, terrainBlockPickUp2, null);
        return ret.RetValidWithMsg(processing);
    }

    /// <summary>
    /// Goes through all NPCs looking for prisoners held by this owner that are to be fed. For each
    /// one it tries slot 0 and then slot 1, if that slot is enabled and due. It returns the first
    /// result that is not invalid. For example, if slot 0 is disabled and slot 1 is due, a job with
    /// JobID 1 is returned.
    /// </summary>
    public static JobSelectInfo SearchJobFeedPrisonerServer(Npc npc) {
        foreach (Npc prisoner in NpcManager.Npcs) {
            if (!prisoner.NpcPrisonerController.IsNpcImprisonedBy(npc.NTIdentity.OwnerID)) continue;
            if (!prisoner.NpcPrisonerController.IsToFeed) continue;
            if (prisoner.NpcPrisonerController.FoodTimeSlot0.IsEnabled && prisoner.NpcPrisonerController.FoodTimeSlot0.IsToExecute) {
                JobSelectInfo ret = CreateJobSelectInfoFeedPrisoner(npc, prisoner, 0);
                if (!ret.IsInvalid()) return ret;
            }
            if (prisoner.NpcPrisonerController.FoodTimeSlot1.IsEnabled && prisoner.NpcPrisonerController.FoodTimeSlot1.IsToExecute) {
                JobSelectInfo ret = CreateJobSelectInfoFeedPrisoner(npc, prisoner, 1);
                if (!ret.IsInvalid()) return ret;
            }
        }
        return JobSelectInfo.Null();
    }

    /// <summary>
    /// Finds the bed the prisoner is linked to and plans the feeding job at that bed slot. It
    /// returns Null when the prisoner has no linked bed component.
    /// </summary>
    private static JobSelectInfo CreateJobSelectInfoFeedPrisoner(Npc npc, Npc npcPrisoner,
                                                                 int foodTimeID, CHECK_TYPE checkType = CHECK_TYPE.NORMAL) {
        if (npcPrisoner.NpcStatusController.BedNpcSlotLinked == null ||
            npcPrisoner.NpcStatusController.BedNpcSlotLinked.BuildComponent == null) {

            return JobSelectInfo.Null();
        }
        // The slot's Index selects the prisoner in the bed overload further down.
        return CreateJobSelectInfoFeedPrisoner(npc, npcPrisoner.NpcStatusController.BedNpcSlotLinked.BuildComponent,
                                               npcPrisoner.NpcStatusController.BedNpcSlotLinked.Index,
                                               foodTimeID, checkType);
    }

    /// <summary>
    /// Shared buffer that every call to CreateNpcJobFeedPrisoner clears and refills. A caller must
    /// use or copy the returned list before the next call.
    /// </summary>
    private static List<JobSelectInfo> jobSelectInfos = new List<JobSelectInfo>();
    /// <summary>
    /// Builds one feeding option for each slot of a bed that has a prisoner in it, always with food
    /// slot ID -1. A component that is not a bed gives an empty list.
    /// </summary>
    public static List<JobSelectInfo> CreateNpcJobFeedPrisoner(Npc npc, BuildComponent buildComponent) {
        jobSelectInfos.Clear();
        BuildComponentBed buildComponentToFeed = buildComponent as BuildComponentBed;
        if (buildComponentToFeed == null) {
            return jobSelectInfos;
        }
        for (int i = 0; i < buildComponentToFeed.BedSlots.Count; ++i) {
            JobSelectInfo ret = CreateJobSelectInfoFeedPrisoner(npc, buildComponentToFeed, i, -1);
            if (!ret.IsNull) jobSelectInfos.Add(ret);
        }
        return jobSelectInfos;
    }

    /// <summary>
    /// Plans feeding the prisoner in one prison bed slot. It checks ownership, the bed type and the
    /// bed lock. It then takes the first food in the prisoner's sorted list that can be gathered,
    /// finds a block next to the bed from which the NPC can act, and looks near that block for a
    /// spot where the food can be put down.
    /// </summary>
    private static JobSelectInfo CreateJobSelectInfoFeedPrisoner(Npc npc, BuildComponentBed buildComponent,
                                                                 int bedSlotIndex, int foodTimeID, CHECK_TYPE checkType = CHECK_TYPE.NORMAL) {
        var ret = new JobSelectInfo(NpcJobInfoFeedPrisoner);
        // Only prison beds owned by the NPC's owner count; any other component gives Null and no
        // invalid message.
        if (buildComponent == null || buildComponent.NTIdentity.OwnerID != npc.NTIdentity.OwnerID ||
            buildComponent.Type != BuildComponentBed.BED_TYPE.PRISON) {
            return ret.RetNull();
        }

        Npc npcPrisoner = buildComponent.BedSlots[bedSlotIndex].ReferencedNpc;
        if (npcPrisoner == null) return ret.RetNull();

        string firstName = npcPrisoner.CreatureControlInfo.FirstName;
        string invalidMsg = LanguageManager.GetEntryAndReplaceValues("colonist_job_feed_prisoner_command_invalid", firstName);
        // A bed that is locked, for example by another running feeding job, is reported as in use.
        if (buildComponent.IsLocked()) {
            return ret.RetInvalidWithMsg(invalidMsg + JobSelectInfo.MSG_USED(buildComponent.GetLockedObject()),
                                         JVF.INVALID.UNKNOWN);
        }
        ItemContainerCollector itemContainerCollector = null;

        // The list is sorted for this prisoner and uses an owner ID taken from the prisoner
        // controller. The first food for which a collector of count 1 can be made from the NPC's
        // current block is chosen.
        List<ItemFood> foodList = ItemFoodManager.CreateSortedFoodItemListPrisoner(
                                    npcPrisoner, npcPrisoner.NpcPrisonerController.GetAIPlayerOwnerPrisonerID());
        foreach (ItemFood item in foodList) {
            itemContainerCollector = MainManager.ItemContainerManager.TryCreateItemContainerCollectorForConsumableItem(
                                                npc.NpcMoveController.GetCurrentTerrainBlock(),
                                                npc.NpcMoveController.TPNL, item,
                                                npc.NTIdentity.OwnerID, 1);
            if (itemContainerCollector != null) break;
        }
        if (itemContainerCollector == null) {
            return ret.RetInvalidWithMsg(invalidMsg + JobSelectInfo.MSG_NOITEM, JVF.INVALID.UNKNOWN);
        }

        string processing = LanguageManager.ReplaceValues(LanguageManager.GetEntry("colonist_job_feed_prisoner_command"),
                                                          npcPrisoner.CreatureControlInfo.FirstName,
                                                          itemContainerCollector.GetMsgStrWithOutCount());

        // minLength is passed by reference to GetValidTerrainBlockForNpcJobActionDo.
        float minLength = 0f;
        TerrainBlock terrainBlock = buildComponent.GetValidTerrainBlockForNpcJobActionDo(npc.NpcMoveController, ref minLength);
        if (terrainBlock == null) {
            return ret.RetInvalidWithMsg(processing + JobSelectInfo.MSG_NOPATH, JVF.INVALID.UNKNOWN);
        }
        // From the action block, looks within a limit of 10 for a block where this owner can place
        // the food; a null result is reported as "no place".
        terrainBlock = ItemContainerManager.TrySearchValidItemTerrainBlockOnNavSearch(terrainBlock, 0u, 10, npc.NTIdentity.OwnerID);
        if (terrainBlock == null) {
            return ret.RetInvalidWithMsg(processing + JobSelectInfo.MSG_IS_NOPLACE, JVF.INVALID.UNKNOWN);
        }

        // No pick-up block is given, so the path runs over the collector's points and ends at the
        // spot next to the bed.
        ret.NTS = CreateNTS(npc, TYPE.FEED_PRISONER, checkType, itemContainerCollector, buildComponent,
                            npcPrisoner, foodTimeID, terrainBlock, null);
        return ret.RetValidWithMsg(processing);
    }

    /// <summary>
    /// Packs a planned job into its network struct, including the path points. The collector and
    /// the build component must not be null, because both are dereferenced here. Target, pick-up
    /// block and prisoner may be null and are turned into IDs.
    /// </summary>
    public static NTS_NpcJobBuildClearItemsInit CreateNTS(Npc npc, TYPE type, CHECK_TYPE checkType,
                                    ItemContainerCollector itemContainerCollector, BuildComponentBase buildComponent,
                                    Npc npcPrisoner, int jobID, TerrainBlock terrainBlockTarget, TerrainBlock terrainBlockPickUp) {
        NTS_NpcJobBuildClearItemsInit nts = new NTS_NpcJobBuildClearItemsInit();
        Npc npcTmp = npc;
        List<TerrainBlock> terrainBlocks;
        // Without a pick-up block, the collector decides the path points and ends them at the
        // target.
        if (terrainBlockPickUp == null) {
            terrainBlocks = itemContainerCollector.GetPathPointsWithTarget(terrainBlockTarget);
        } else {
            // With a pick-up block, the path is exactly two points: pick-up and then target.
            List<TerrainBlock> list = new List<TerrainBlock>();
            list.Add(terrainBlockPickUp);
            list.Add(terrainBlockTarget);
            terrainBlocks = list;
        }
        // The -1f is passed on to ConvertFrom together with the NPC and the path points.
        nts.NTS_NpcJobNpcInit = NTS_CreatureJobNpcInit.ConvertFrom(npcTmp, terrainBlocks, -1f);
        nts.NTS_ItemContainerCollector = itemContainerCollector.CreateNTS();
        nts.TerrainBlockTarget = NTIdentityManager.GetTerrainBlockNTID(terrainBlockTarget);
        nts.TerrainBlockPickUp = NTIdentityManager.GetTerrainBlockNTID(terrainBlockPickUp);
        nts.NTIdentityIDBuildComponentBase = buildComponent.NTIdentity.ID;
        nts.NTIdentityIDNpc = NTIdentityManager.GetIDOfObject(npcPrisoner);
        nts.JobID = jobID;
        nts.Type = (byte)type;
        nts.CheckType = (byte)checkType;
        return nts;
    }

    /// <summary>
    /// Locks or unlocks only the collector's containers listed in an NTS, for the NPC it names and
    /// that NPC's owner. No job is needed for this, and the bed is not touched.
    /// </summary>
    public static void LockNTS(NTS_NpcJobBuildClearItemsInit nts, bool isLock) {
        Npc npc = NTIdentityManager.GetObjectAs<Npc>(nts.NTS_NpcJobNpcInit.NTIdentityID);
        NTS_ItemContainerCollector.LockNTS(nts.NTS_ItemContainerCollector, npc,
                                           isLock, npc.NTIdentity.OwnerID);
    }

    /// <summary>
    /// Stores the state that Load reads back. Objects are kept as network IDs, and a missing build
    /// component is saved as a null identity.
    /// </summary>
    public SaveNpcJobBuildClearItems Save() {
        return new SaveNpcJobBuildClearItems() {
            ProgressState = this.ProgressState,
            SaveItemContainerCollector = this.ItemContainerCollector.Save(),
            TerrainBlockTarget = NTIdentityManager.GetTerrainBlockNTID(this.TerrainBlockTarget),
            SaveNTIdentityBuildComponentPre = BuildComponentBase == null ?
                                              NTIdentityManager.SaveNTIdentityNull() :
                                              NTIdentityManager.ConvertToSaveNTIdentity(this.BuildComponentBase.NTIdentity),
            NTIdentityIDNpcPrisoner = NTIdentityManager.GetIDOfObject(NpcPrisoner),
            Type = Type, CheckType = CheckType, JobID = this.JobID
        };
    }

    static List<TerrainNavLevel> openTerrainNavLevels = new List<TerrainNavLevel>();
}
