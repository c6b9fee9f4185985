/*
 * Runs an NPC carrier job that takes items out of item containers and delivers them to build
 * component blueprints or to terrain replace jobs. Static search and create methods on the server
 * build an NTS init struct. CheckNTSValidServer checks that struct and rebuilds it, and
 * CreateFromNTS then turns it into a live job through ReInit. The job locks its container
 * collector and build targets for the NPC while it runs and unlocks them in FinishJob. Server and
 * client each advance ProgressState from collecting to delivering to finished, and Save and Load
 * persist that state along with both nested objects.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class NpcJobTransportItemToBuildComponentsPre : CreatureJob {
    public ItemContainerCollector ItemContainerCollector;
    public BuildComponentsPreNpcTargets BuildComponentsPreNpcTargets;
    public CHECK_TYPE CheckType;       //If Job is started directly from NPC-Combat
    /// <summary>
    /// Moves only forward, from ITEMCONTAINER_COLLECTOR to BUILD_COMPONENT_PRE to FINISHED, in both
    /// UpdateJobServer and UpdateJobClient. Save and Load persist it, but ReInit does not set it.
    /// </summary>
    public PROGESSSTATE ProgressState;
    public enum PROGESSSTATE { ITEMCONTAINER_COLLECTOR, BUILD_COMPONENT_PRE, FINISHED }
    public enum CHECK_TYPE { NORMAL, FROM_COMBAT }

    /// <summary>
    /// Shared job descriptor passed to base.ReInit and to every JobSelectInfo built by the static
    /// factory methods below.
    /// </summary>
    public static JobInfo NpcJobInfo = new JobInfo {
        TypeJob = typeof(NpcJobTransportItemToBuildComponentsPre),
        NpcJobIconType = NpcJobManager.NPCJOB_ICONTYPE.CARRIER,
    };
    /// <summary>
    /// One static list reused by both CreateJobSelectInfos overloads. Each call clears it, so a
    /// returned list is only valid until the next call to either overload.
    /// </summary>
    static List<JobSelectInfo> jobSelectInfos = new List<JobSelectInfo>();

    #region INIT
    /// <summary>
    /// Builds the live job from a network init struct. The base is initialised first, and then the
    /// NPC path comes from the nested NPC init. CheckType arrives as a byte and is cast back here.
    /// </summary>
    protected void ReInit(Npc npc, NTS_NpcJobTransportItemToBuildComponentPreInit nts) {
        base.ReInit(npc, NpcJobInfo);
        InitNTSAndPath(nts.NTS_NpcJobNpcInit);
        CheckType = (CHECK_TYPE)nts.CheckType;
        ItemContainerCollector = new ItemContainerCollector(nts.NTS_ItemContainerCollector);
        BuildComponentsPreNpcTargets = new BuildComponentsPreNpcTargets(nts.NTS_BuildComponentsPreNpcTargets);
		// Both objects must be constructed before locking. The locks are taken with the NPC's
		// owner id and are released with the same id in FinishJob.
		ItemContainerCollector.SetLockedNT(CurrentNpc, true, CurrentNpc.NTIdentity.OwnerID);
        BuildComponentsPreNpcTargets.SetLockedNT(CurrentNpc, true, CurrentNpc.NTIdentity.OwnerID);
        if (CurrentNpc != null) {
            // A job started from combat puts the NPC into the unarmed combat state, and FinishJob
            // reverts that state.
            if (CheckType == CHECK_TYPE.FROM_COMBAT) {
                CurrentNpc.CreatureCombatController.SetIsUnArmedInCombatState(true);
            }
        }
    }
    /// <summary>
    /// Restores a saved job by building the collector and the targets from their own save data
    /// instead of from an NTS. CurrentNpc must already be assigned, because the locks are reapplied
    /// with it.
    /// </summary>
    public void Load(SaveNpcJobTransportItemToBuildComponentPre save) {
        ProgressState = save.ProgressState;
        CheckType = save.CheckType;
        ItemContainerCollector = new ItemContainerCollector();
        ItemContainerCollector.Load(save.SaveItemContainerCollector);
        BuildComponentsPreNpcTargets = new BuildComponentsPreNpcTargets();
        BuildComponentsPreNpcTargets.Load(save.SaveBuildComponentsPreNpcTargets);
		ItemContainerCollector.SetLockedNT(CurrentNpc, true, CurrentNpc.NTIdentity.OwnerID);
		BuildComponentsPreNpcTargets.SetLockedNT(CurrentNpc, true, CurrentNpc.NTIdentity.OwnerID);
    }
    #endregion
    #region JOB

    /// <summary>
    /// Returns null when the client is invalid and also in the FINISHED state. The collecting phase
    /// fills the text with the collector's message. The delivery phase prefers what the NPC is
    /// carrying according to its item use controller and falls back to the collector's message when
    /// there is no NPC.
    /// </summary>
    public override string GetDescriptionFromJob() {
        if (IsClientInvalid) { return null; }
        if (ProgressState == PROGESSSTATE.ITEMCONTAINER_COLLECTOR) {
            return LanguageManager.ReplaceValuesJob(LanguageManager.GetEntry("colonist_doing_tranport_item_to_blueprint00"), new string[] { ItemContainerCollector.GetMsgStr(),
            BuildComponentsPreNpcTargets.GetCurrentDoingMgs()});
        } else if (ProgressState == PROGESSSTATE.BUILD_COMPONENT_PRE) {
            if(CurrentNpc != null) {
                return 
                LanguageManager.ReplaceValuesJob(LanguageManager.GetEntry("colonist_doing_tranport_item_to_blueprint01"), 
                new string[] { 
                    CurrentNpc.NpcItemUseController.GetMsgStrTransport(), 
                    BuildComponentsPreNpcTargets.GetCurrentDoingMgs() });
            } 
            return LanguageManager.ReplaceValuesJob(LanguageManager.GetEntry("colonist_doing_tranport_item_to_blueprint01"), new string[] { ItemContainerCollector.GetMsgStr(),
            BuildComponentsPreNpcTargets.GetCurrentDoingMgs()});
            
            
        }
        return null;
    }
    #endregion
    #region UPDATE


    /// <summary>
    /// The phases are checked one after another in the same call, not with else. When collecting
    /// reports IS_READY, delivery runs in that same tick, and a ready delivery finishes the job at
    /// once. An IS_INVALID result from either helper returns immediately and leaves ProgressState
    /// unchanged.
    /// </summary>
    public override void UpdateJobServer() {
        base.UpdateJobServer();

        if (ProgressState == PROGESSSTATE.ITEMCONTAINER_COLLECTOR) {
            var retValue = UpdateNpcJobItemContainerCollectorServer(ItemContainerCollector, false);
            if (retValue == STATUS_PROGRESSSTATE.IS_INVALID) { return; }
            else if (retValue == STATUS_PROGRESSSTATE.IS_READY) {
                ProgressState = PROGESSSTATE.BUILD_COMPONENT_PRE;
            }
        }
        if (ProgressState == PROGESSSTATE.BUILD_COMPONENT_PRE) {
            var retValue = UpdateNpcJobBuildComponentPreNpcTargetsServer(BuildComponentsPreNpcTargets, ItemContainerCollector);
            if (retValue == STATUS_PROGRESSSTATE.IS_INVALID) { return; }
            if (retValue == STATUS_PROGRESSSTATE.IS_READY) {
                ProgressState = PROGESSSTATE.FINISHED;
            }
        }
        if (ProgressState == PROGESSSTATE.FINISHED) {
            // Only the server ends the job. The client loop changes state but never calls a finish
            // method.
            NpcJobManager.FinishJobServer(CurrentCreature, JOB_FINISHREASON_FINISHED);
        }
    }

    /// <summary>
    /// Mirrors UpdateJobServer through the client helpers. It stops at once when the client job is
    /// marked invalid.
    /// </summary>
    public override void UpdateJobClient() {
        base.UpdateJobClient();
        if(CheckClientInvalid()) { return; }
        if (ProgressState == PROGESSSTATE.ITEMCONTAINER_COLLECTOR) {
            var retValue = UpdateNpcJobItemContainerCollectorClient(ItemContainerCollector, false);
            if (retValue == STATUS_PROGRESSSTATE.IS_INVALID) { return; }
            else if (retValue == STATUS_PROGRESSSTATE.IS_READY) {
                ProgressState = PROGESSSTATE.BUILD_COMPONENT_PRE;
            }
        }
        if (ProgressState == PROGESSSTATE.BUILD_COMPONENT_PRE) {
            var retValue = UpdateNpcJobBuildComponentPreNpcTargetsClient(BuildComponentsPreNpcTargets, ItemContainerCollector);
            if (retValue == STATUS_PROGRESSSTATE.IS_INVALID) { return; }
            if (retValue == STATUS_PROGRESSSTATE.IS_READY) {
                ProgressState = PROGESSSTATE.FINISHED;
            }
        }
        // On the client, reaching FINISHED has no effect of its own.
        if (ProgressState == PROGESSSTATE.FINISHED) {
        }
    }
    /// <summary>
    /// Stays invalid once marked. Otherwise, a target that reports itself invalid on the client
    /// marks the job, and the base check then decides the result.
    /// </summary>
    protected override bool CheckClientInvalid() {
        if (IsClientInvalid) { return true; }
        if (BuildComponentsPreNpcTargets.CheckClientInvalid()) {
            SetIsClientInvalid();
        }
        return base.CheckClientInvalid();
    }

    #region INVALID
    /// <summary>
    /// Returns null while the job can continue. The targets are checked before the collector, so
    /// when both fail the reason is BUILDCOMPONENT_DESTROYED. A true result from the collector
    /// check ends the job with the item container reason.
    /// </summary>
    public override JobFinishReason CheckIfJobAlreadyValidServer() {
        if (BuildComponentsPreNpcTargets.CheckServerInvalid()) { return JOB_FINISHREASON_BUILDCOMPONENT_DESTROYED; }
        if (ItemContainerCollector.CheckServerAlreadyValid()) { return JOB_FINISHREASON_ITEMCONTAINER_DESTROYED; }
        return null;
    }
    #endregion
    /// <summary>
    /// Runs after the base finish. It drops any container the NPC is holding, releases the locks
    /// taken in ReInit or Load, and undoes the unarmed combat state for FROM_COMBAT jobs.
    /// </summary>
    public override void FinishJob(JobFinishReason npcJobFinishReason, JobBase nextJob) {
        base.FinishJob(npcJobFinishReason, nextJob);
        CurrentNpc.NpcItemUseController.DropDownItemContainer();
        ItemContainerCollector.SetLockedNT(CurrentNpc, false, CurrentNpc.NTIdentity.OwnerID);
        BuildComponentsPreNpcTargets.SetLockedNT(CurrentNpc, false, CurrentNpc.NTIdentity.OwnerID);

        if (CurrentNpc != null) {
            if (CheckType == CHECK_TYPE.FROM_COMBAT) {
                CurrentNpc.CreatureCombatController.SetIsUnArmedInCombatState(false);
            }
        }
    }
    #endregion
    #region CREATE

    /// <summary>
    /// Resolves the NPC from the identity id in the NTS. It first sets the NPC's job to null,
    /// passing the last finish reason carried in the NTS, and only assigns the new job after ReInit
    /// has locked its objects.
    /// </summary>
    public static NpcJobTransportItemToBuildComponentsPre CreateFromNTS(NTS_NpcJobTransportItemToBuildComponentPreInit nts) {
        Npc npc = NTIdentityManager.GetObjectAs<Npc>(nts.NTS_NpcJobNpcInit.NTIdentityID);
        npc.NpcJobController.SetNewNpcJob(null, JobBase.GetJobFinishReasonOfIndex(nts.NTS_NpcJobNpcInit.LastFinishReason));
        NpcJobTransportItemToBuildComponentsPre npcJobTransportItemToBuildComponentsPre = new NpcJobTransportItemToBuildComponentsPre();
        npcJobTransportItemToBuildComponentsPre.ReInit(npc, nts);
        npc.NpcJobController.SetNewNpcJob(npcJobTransportItemToBuildComponentsPre);
        return npcJobTransportItemToBuildComponentsPre;
    }

    /// <summary>
    /// Checks a requested job step by step, and the first failed check returns false with invalid
    /// set by that check. FROM_COMBAT requests use the general check that ignores combat. The build
    /// targets are checked against the requested item and its RemoveCount. On success the caller's
    /// NTS is replaced with one rebuilt on the server, using the path init and the number of
    /// container ids.
    /// </summary>
    public static bool CheckNTSValidServer(ref NTS_NpcJobTransportItemToBuildComponentPreInit nts, ref JVF.INVALID invalid, int ownerID) {
        Npc npc = NTIdentityManager.GetObjectAs<Npc>(nts.NTS_NpcJobNpcInit.NTIdentityID);
        CHECK_TYPE type = (CHECK_TYPE)nts.CheckType;
        if (type == CHECK_TYPE.NORMAL) {
            if (!JVF.CheckCreatureGeneralValid(npc, ownerID, nts.GetType(), ref invalid)) { return false; }
        } else {
            if (!JVF.CheckCreatureGeneralValidIgnoreCombat(npc, ownerID, nts.GetType(), ref invalid)) { return false; }
        }
        if (!JVF.CheckNTSItemContainerCollectorValid(npc, nts.NTS_ItemContainerCollector, ref invalid, true)) { return false; }
        Item itemData = ItemDataBase.GetItemByID(nts.NTS_ItemContainerCollector.ItemID);
        if (!JVF.CheckNTSBuildComponentsPreNpcTargetsValid(npc, nts.NTS_BuildComponentsPreNpcTargets, itemData, nts.NTS_ItemContainerCollector.RemoveCount, ref invalid)) { return false; }
        if (!JVF.CheckNTSPathNavigatorInitValid(nts.NTS_NpcJobNpcInit.NTS_PathNavigatorInit,
            npc.NpcMoveController.TPNL, ref invalid)) { return false; }

        nts = CreateNTS(npc, type, new ItemContainerCollector(nts.NTS_ItemContainerCollector), 
            new BuildComponentsPreNpcTargets(nts.NTS_BuildComponentsPreNpcTargets, nts.NTS_NpcJobNpcInit.NTS_PathNavigatorInit, nts.NTS_ItemContainerCollector.NTIdentidyIDs.Length),
            nts.NTS_NpcJobNpcInit.NTS_PathNavigatorInit.EndRotation);
        return true;
    }
    /// <summary>
    /// Same search as SearchNpcJobServer but marked FROM_COMBAT. Validation then skips the combat
    /// check, and ReInit puts the NPC into the unarmed combat state.
    /// </summary>
    public static JobSelectInfo CreateJobSelectInfoAIServer(Npc npc) {
        ItemContainerCollector itemContainerCollector = null;
        BuildComponentsPreNpcTargets buildComponentsPreNpcTargets = null;
        float endRotation = -1;
        var result = MainManager.BuildingManager.BuildPreManager.TryCreateForNpcJobTransportItemToBuildComponentPre(
           npc.NpcMoveController.GetCurrentTerrainBlock(),
           npc.NpcMoveController.TPNL,
            ref itemContainerCollector, ref buildComponentsPreNpcTargets, ref endRotation, npc.NTIdentity.OwnerID);
        if (!result) { return JobSelectInfo.Null(); }
        JobSelectInfo jobSelectInfo = new JobSelectInfo(NpcJobInfo);
        jobSelectInfo.NTS = CreateNTS(npc, CHECK_TYPE.FROM_COMBAT, itemContainerCollector, buildComponentsPreNpcTargets, endRotation);
        return jobSelectInfo.RetValid();
    }


    /// <summary>
    /// Lets the build pre manager pick a blueprint and containers from the NPC's current terrain
    /// block and TPNL. Returns a null info when it finds nothing.
    /// </summary>
    public static JobSelectInfo SearchNpcJobServer(Npc npc) {
        ItemContainerCollector itemContainerCollector = null;
        BuildComponentsPreNpcTargets buildComponentsPreNpcTargets = null;
        float endRotation = -1;
        var result = MainManager.BuildingManager.BuildPreManager.TryCreateForNpcJobTransportItemToBuildComponentPre(
           npc.NpcMoveController.GetCurrentTerrainBlock(),
           npc.NpcMoveController.TPNL,
           ref itemContainerCollector, ref buildComponentsPreNpcTargets, ref endRotation, npc.NTIdentity.OwnerID);
        if (!result) { return JobSelectInfo.Null(); }
        JobSelectInfo jobSelectInfo = new JobSelectInfo(NpcJobInfo);
        jobSelectInfo.NTS = CreateNTS(npc, CHECK_TYPE.NORMAL, itemContainerCollector, buildComponentsPreNpcTargets, endRotation);
        return jobSelectInfo.RetValid();
    }
    /// <summary>
    /// Same as the overload above, but the build pre manager receives only the given blueprints to
    /// choose from.
    /// </summary>
    public static JobSelectInfo SearchNpcJobServer(Npc npc, List<BuildComponentPre> bPres) {
        ItemContainerCollector itemContainerCollector = null;
        BuildComponentsPreNpcTargets buildComponentsPreNpcTargets = null;
        float endRotation = -1;
        var result = MainManager.BuildingManager.BuildPreManager.TryCreateForNpcJobTransportItemToBuildComponentPre(
           npc.NpcMoveController.GetCurrentTerrainBlock(),
           npc.NpcMoveController.TPNL,
           ref itemContainerCollector, ref buildComponentsPreNpcTargets, ref endRotation, npc.NTIdentity.OwnerID, bPres);
        if (!result) { return JobSelectInfo.Null(); }
        JobSelectInfo jobSelectInfo = new JobSelectInfo(NpcJobInfo);
        jobSelectInfo.NTS = CreateNTS(npc, CHECK_TYPE.NORMAL, itemContainerCollector, buildComponentsPreNpcTargets, endRotation);
        return jobSelectInfo.RetValid();
    }

    /// <summary>
    /// Builds one entry per slot of the blueprint's BCIB. The list stays empty for a null blueprint
    /// or one already ready for build. Null results are skipped, while invalid results with their
    /// message are kept.
    /// </summary>
    public static List<JobSelectInfo> CreateJobSelectInfos(Npc npc, BuildComponentPre buildComponentPre) {
        jobSelectInfos.Clear();
        if (buildComponentPre == null) { return jobSelectInfos; }
        if (buildComponentPre.IsReadyForBuild()) {
            return jobSelectInfos;
        }
        for (int i = 0; i < buildComponentPre.BCIB.BCIBSlots.Count; i++) {
            var retValue = CreateJobSelectInfo(npc, buildComponentPre, i);
            if (!retValue.IsNull) {
                jobSelectInfos.Add(retValue);
            }

        }
        return jobSelectInfos;
    }
    /// <summary>
    /// Runs the checks in order: owner, slot lock, container search, and then a reachable terrain
    /// block. Each failure returns an invalid info whose message starts with masterMsg, built from
    /// the slot's resource title and the blueprint title. The reason is always UNKNOWN, and the
    /// owner check writes into JVF.DEAD_INVALID.
    /// </summary>
    static JobSelectInfo CreateJobSelectInfo(Npc npc, BuildComponentPre buildComponentPre, int slotIndex) {
        JobSelectInfo jobSelectInfo = new JobSelectInfo(NpcJobInfo);
        var buildPreTitle = buildComponentPre.ItemBuildComponent.PSIItem.Title;
        string masterMsg = LanguageManager.ReplaceValues(LanguageManager.GetEntry("colonist_job_transport_item_to_blueprint_command_invalid"),
            new string[] { buildComponentPre.BCIB.BCIBSlots[slotIndex].ItemUnitResource.Item.PSIItem.Title, buildPreTitle });
        if (!JVF.CheckOwner(npc, buildComponentPre, ref JVF.DEAD_INVALID)) {
            return jobSelectInfo.RetInvalidWithMsg(masterMsg + JobSelectInfo.MSG_NOMAIN, JVF.INVALID.UNKNOWN);
        }
        if (buildComponentPre.BCIB.IsLockedAtSlot(slotIndex)) {
            return jobSelectInfo.RetInvalidWithMsg(masterMsg + JobSelectInfo.MSG_USED(buildComponentPre.BCIB.GetLockedObjectAtSlot(slotIndex)), JVF.INVALID.UNKNOWN);
        }
        ItemContainerCollector itemContainerCollector = null;
        var itemContainerRetValue = buildComponentPre.BCIB.TryGetItemContainerCollector(ref itemContainerCollector, 
            npc.NpcMoveController.GetCurrentTerrainBlock(),
            npc.NpcMoveController.TPNL, npc.NTIdentity.OwnerID, slotIndex);
        // FULL returns a null info, not an invalid one, so CreateJobSelectInfos leaves the slot
        // out of its list.
        if (itemContainerRetValue == BCIB.ITEMCONTAINER_RETURN_TYPE.FULL) {
            return JobSelectInfo.Null();
        }
        if (itemContainerRetValue == BCIB.ITEMCONTAINER_RETURN_TYPE.NO_RES_FOUND) {
            return jobSelectInfo.RetInvalidWithMsg(masterMsg + JobSelectInfo.MSG_NOITEM,
                JVF.INVALID.UNKNOWN);
        }
        
        if (itemContainerRetValue == BCIB.ITEMCONTAINER_RETURN_TYPE.NULL) {
            return jobSelectInfo.RetInvalidWithMsg(masterMsg + JobSelectInfo.MSG_UNKNOWN, JVF.INVALID.UNKNOWN);
        }
        float endRotation = -1;
        // Also yields the end rotation that CreateNTS passes on as the final facing of the path.
        TerrainBlock terrainBlock = buildComponentPre.GetValidTerrainBlockForNpcBuild(npc, ref endRotation);
        if(terrainBlock == null) { return jobSelectInfo.RetInvalidWithMsg(masterMsg + JobSelectInfo.MSG_NOPATH, JVF.INVALID.UNKNOWN) ;}
        // The targets hold just this one blueprint and slot, while the search methods let the
        // build pre manager fill them.
        BuildComponentsPreNpcTargets buildComponentsPreNpcTargets = new BuildComponentsPreNpcTargets();
        buildComponentsPreNpcTargets.AddBuildComponentPre(buildComponentPre,
        terrainBlock, slotIndex);

        jobSelectInfo.NTS = CreateNTS(npc, CHECK_TYPE.NORMAL, itemContainerCollector, buildComponentsPreNpcTargets, endRotation);
        var buildResult = LanguageManager.ReplaceValues(LanguageManager.GetEntry("colonist_job_transport_item_to_blueprint_command"),
            new string[] { itemContainerCollector.GetMsgStr(), buildPreTitle });
        return jobSelectInfo.RetValidWithMsg(buildResult);
    }

    /// <summary>
    /// Terrain replace variant of SearchNpcJobServer. It asks the build pre manager for terrain
    /// replace jobs instead of blueprints.
    /// </summary>
    public static JobSelectInfo SearchNpcJobTerrainJobServer(Npc npc) {
        ItemContainerCollector itemContainerCollector = null;
        BuildComponentsPreNpcTargets buildComponentsPreNpcTargets = null;
        float endRotation = -1;
        var result = MainManager.BuildingManager.BuildPreManager.TryCreateForNpcJobTransportItemToTerrainJobsReplace(
           npc.NpcMoveController.GetCurrentTerrainBlock(),
           npc.NpcMoveController.TPNL,
           ref itemContainerCollector, ref buildComponentsPreNpcTargets, ref endRotation, npc.NTIdentity.OwnerID);
        if (!result) { return JobSelectInfo.Null(); }
        JobSelectInfo jobSelectInfo = new JobSelectInfo(NpcJobInfo);
        jobSelectInfo.NTS = CreateNTS(npc, CHECK_TYPE.NORMAL, itemContainerCollector, buildComponentsPreNpcTargets, endRotation);
        return jobSelectInfo.RetValid();
    }

    /// <summary>
    /// Same as the overload above, but limited to the given terrain replace jobs.
    /// </summary>
    public static JobSelectInfo SearchNpcJobTerrainJobServer(Npc npc, List<TerrainJobReplaceBuildComponent> terrainJobs) {
        ItemContainerCollector itemContainerCollector = null;
        BuildComponentsPreNpcTargets buildComponentsPreNpcTargets = null;
        float endRotation = -1;
        var result = MainManager.BuildingManager.BuildPreManager.TryCreateForNpcJobTransportItemToTerrainJobsReplace(
           npc.NpcMoveController.GetCurrentTerrainBlock(),
           npc.NpcMoveController.TPNL,
           ref itemContainerCollector, ref buildComponentsPreNpcTargets, ref endRotation, npc.NTIdentity.OwnerID, terrainJobs);
        if (!result) { return JobSelectInfo.Null(); }
        JobSelectInfo jobSelectInfo = new JobSelectInfo(NpcJobInfo);
        jobSelectInfo.NTS = CreateNTS(npc, CHECK_TYPE.NORMAL, itemContainerCollector, buildComponentsPreNpcTargets, endRotation);
        return jobSelectInfo.RetValid();
    }

    /// <summary>
    /// Works only when a terrain replace job already exists for the build component. Without one,
    /// or when that job is ready for build, the list is returned empty.
    /// </summary>
    public static List<JobSelectInfo> CreateJobSelectInfos(Npc npc, BuildComponent buildComponent) {
        jobSelectInfos.Clear();
        if (buildComponent == null) { return jobSelectInfos; }
        TerrainJobReplaceBuildComponent terrainJobBuildComponent = TerrainJobManager.CheckIfTerrainJobReplaceBuildComponentAlreadyExists(buildComponent);
        if (terrainJobBuildComponent == null) { return jobSelectInfos; }
        if (terrainJobBuildComponent.IsReadyForBuild()) {
            return jobSelectInfos;
        }
        for (int i = 0; i < terrainJobBuildComponent.BCIB.BCIBSlots.Count; i++) {
            var retValue = CreateJobSelectInfo(npc, terrainJobBuildComponent, i);
            if (!retValue.IsNull) {
                jobSelectInfos.Add(retValue);
            }
        }
        return jobSelectInfos;
    }
    /// <summary>
    /// Follows CreateJobSelectInfo for blueprints step for step. The title and the reachable block
    /// come from the terrain job's build component, and its BCIB supplies the slot data.
    /// </summary>
    static JobSelectInfo CreateJobSelectInfo(Npc npc, TerrainJobReplaceBuildComponent terrainJob, int slotIndex) {
        JobSelectInfo jobSelectInfo = new JobSelectInfo(NpcJobInfo);
        var buildPreTitle = terrainJob.BuildComponent.ItemBuildComponent.PSIItem.Title;
        string masterMsg = LanguageManager.ReplaceValues(LanguageManager.GetEntry("colonist_job_transport_item_to_blueprint_command_invalid"),
            new string[] { terrainJob.BCIB.BCIBSlots[slotIndex].ItemUnitResource.Item.PSIItem.Title, buildPreTitle });
        if (!JVF.CheckOwner(npc, terrainJob, ref JVF.DEAD_INVALID)) {
            return jobSelectInfo.RetInvalidWithMsg(masterMsg + JobSelectInfo.MSG_NOMAIN, JVF.INVALID.UNKNOWN);
        }
        if (terrainJob.BCIB.IsLockedAtSlot(slotIndex)) {
            return jobSelectInfo.RetInvalidWithMsg(masterMsg + JobSelectInfo.MSG_USED(terrainJob.BCIB.GetLockedObjectAtSlot(slotIndex)), JVF.INVALID.UNKNOWN);
        }
        ItemContainerCollector itemContainerCollector = null;
        var itemContainerRetValue = terrainJob.BCIB.TryGetItemContainerCollector(ref itemContainerCollector,
            npc.NpcMoveController.GetCurrentTerrainBlock(),
            npc.NpcMoveController.TPNL, npc.NTIdentity.OwnerID, slotIndex);
        if (itemContainerRetValue == BCIB.ITEMCONTAINER_RETURN_TYPE.FULL) {
            return JobSelectInfo.Null();
        }
        if (itemContainerRetValue == BCIB.ITEMCONTAINER_RETURN_TYPE.NO_RES_FOUND) {
            return jobSelectInfo.RetInvalidWithMsg(masterMsg + JobSelectInfo.MSG_NOITEM,
                JVF.INVALID.UNKNOWN);
        }
        
        if (itemContainerRetValue == BCIB.ITEMCONTAINER_RETURN_TYPE.NULL) {
            return jobSelectInfo.RetInvalidWithMsg(masterMsg + JobSelectInfo.MSG_UNKNOWN, JVF.INVALID.UNKNOWN);
        }
        float endRotation = -1;
        TerrainBlock terrainBlock = terrainJob.BuildComponent.GetValidTerrainBlockForNpcBuild(npc, ref endRotation);
        if (terrainBlock == null) { return jobSelectInfo.RetInvalidWithMsg(masterMsg + JobSelectInfo.MSG_NOPATH, JVF.INVALID.UNKNOWN); }
        // Type REPLACE marks these targets as terrain replace targets, not blueprint targets.
        BuildComponentsPreNpcTargets buildComponentsPreNpcTargets = new BuildComponentsPreNpcTargets() { Type = BuildComponentsPreNpcTargets.TYPE.REPLACE};
        buildComponentsPreNpcTargets.AddTerrainJobReplace(terrainJob, terrainBlock, slotIndex);

        jobSelectInfo.NTS = CreateNTS(npc, CHECK_TYPE.NORMAL, itemContainerCollector, buildComponentsPreNpcTargets, endRotation);
        var buildResult = LanguageManager.ReplaceValues(LanguageManager.GetEntry("colonist_job_transport_item_to_blueprint_command"),
            new string[] { itemContainerCollector.GetMsgStr(), buildPreTitle });
        return jobSelectInfo.RetValidWithMsg(buildResult);
    }
    /// <summary>
    /// Both objects must already be filled, because the NPC path is computed by the targets from
    /// the collector's item containers. The check type is stored as a byte and cast back in ReInit
    /// and CheckNTSValidServer.
    /// </summary>
    public static NTS_NpcJobTransportItemToBuildComponentPreInit CreateNTS(Npc npc, NpcJobTransportItemToBuildComponentsPre.CHECK_TYPE type, 
        ItemContainerCollector itemContainerCollector,
       BuildComponentsPreNpcTargets buildComponentsPreNpcTargets, float endRotation) {
        NTS_NpcJobTransportItemToBuildComponentPreInit nts = new NTS_NpcJobTransportItemToBuildComponentPreInit() {
            CheckType = (byte)type,
            NTS_NpcJobNpcInit = NTS_CreatureJobNpcInit.ConvertFrom(npc, buildComponentsPreNpcTargets.GetPathPointsWithPreTarget(itemContainerCollector.ItemContainers), endRotation),
            NTS_ItemContainerCollector = itemContainerCollector.CreateNTS(),
            NTS_BuildComponentsPreNpcTargets = buildComponentsPreNpcTargets.CreateNTS()
        };
        return nts;
    }
    /// <summary>
    /// Locks or unlocks the objects named in an NTS without a live job, resolving the NPC from its
    /// identity id and using its owner id for both locks.
    /// </summary>
    public static void LockNTS(NTS_NpcJobTransportItemToBuildComponentPreInit nts, bool isLock) {
        Npc npc = NTIdentityManager.GetObjectAs<Npc>(nts.NTS_NpcJobNpcInit.NTIdentityID);

        NTS_ItemContainerCollector.LockNTS(nts.NTS_ItemContainerCollector, npc, isLock, npc.NTIdentity.OwnerID);
        NTS_BuildComponentsPreNpcTargets.LockNTS(nts.NTS_BuildComponentsPreNpcTargets, npc, isLock, npc.NTIdentity.OwnerID);
    }

    #endregion
    #region SAVE/LOAD
    /// <summary>
    /// Captures everything Load reads back: check type, progress state and the save data of both
    /// nested objects.
    /// </summary>
    public SaveNpcJobTransportItemToBuildComponentPre  Save() {
        return new SaveNpcJobTransportItemToBuildComponentPre() {
            CheckType = this.CheckType,
            ProgressState = ProgressState,
            SaveItemContainerCollector = ItemContainerCollector.Save(),
            SaveBuildComponentsPreNpcTargets = BuildComponentsPreNpcTargets.Save(),
        };
    }

    #endregion

}
