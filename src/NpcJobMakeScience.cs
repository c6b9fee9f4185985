/*
 * An NPC job that sends a colonist to a science build component, has it operate the component, and
 * then keeps it there while the work icon shows the owner's science point progress.
 * CreateJobSelectInfo runs the selection checks and builds an init packet. The server re-checks
 * and rebuilds that packet in CheckNTSValidServer, and CreateFromNTS then builds the job, which
 * ReInit binds to the component and locks. The server and client update loops both move the job
 * from BUILDCOMPONENT_NPCJOB to MAKESCIENCE, and only the server registers the NPC on the science
 * point. FinishJob undoes the lock, the effects and that registration, while Save and Load persist
 * the state and the component identity.
 */
using UnityEngine;

public class NpcJobMakeScience : CreatureJob
{
    /// <summary>
    /// The update methods only move the state forward, from BUILDCOMPONENT_NPCJOB to MAKESCIENCE.
    /// </summary>
    public enum PROGESSSTATE
    {
        BUILDCOMPONENT_NPCJOB,
        MAKESCIENCE,
        FINISHED
    }

    /// <summary>
    /// All four entries share the same job type and differ only in their icon, so this one class
    /// serves every science type; GetNpcJobInfo picks among them.
    /// </summary>
    public static JobInfo NpcJobInfoBasicScience = new JobInfo() {TypeJob = typeof(NpcJobMakeScience), NpcJobIconType = NpcJobManager.NPCJOB_ICONTYPE.BASIC_SCIENCE};
    public static JobInfo NpcJobInfoModernScience = new JobInfo() {TypeJob = typeof(NpcJobMakeScience), NpcJobIconType = NpcJobManager.NPCJOB_ICONTYPE.MODERN_SCIENCE};
    public static JobInfo NpcJobInfoComputerScience = new JobInfo() {TypeJob = typeof(NpcJobMakeScience), NpcJobIconType = NpcJobManager.NPCJOB_ICONTYPE.COMPUTER_SCIENCE};
    public static JobInfo NpcJobInfoNuclearScience = new JobInfo() {TypeJob = typeof(NpcJobMakeScience), NpcJobIconType = NpcJobManager.NPCJOB_ICONTYPE.NUCLEAR_SCIENCE};

    /// <summary>
    /// Resolved from its network identity in ReInit and Load, and locked to the NPC for as long as
    /// the job lives.
    /// </summary>
    public BuildComponentScience BuildComponentScience;
    public PROGESSSTATE ProgressState;

    /// <summary>
    /// Maps science item IDs 0 to 3 to the matching JobInfo. Any other ID falls back to basic
    /// science, so an ID of 7 yields NpcJobInfoBasicScience.
    /// </summary>
    public static JobInfo GetNpcJobInfo(ItemSP scienceType)
    {
        switch (scienceType.ID)
        {
            case 0:
                return NpcJobInfoBasicScience;
            case 1:
                return NpcJobInfoModernScience;
            case 2:
                return NpcJobInfoComputerScience;
            case 3:
                return NpcJobInfoNuclearScience;
        }
        return NpcJobInfoBasicScience;
    }

    /// <summary>
    /// Binds a newly created job to the component named in the init packet. If that ID no longer
    /// resolves, item 0 is used so a JobInfo can still be chosen, and the lock step is skipped.
    /// </summary>
    protected void ReInit(Npc npc, NTS_NpcJobMakeScienceInit nts)
    {
        BuildComponentScience = NTIdentityManager.GetObjectAs<BuildComponentScience>(nts.NTIdentityIDBuildComponentScience);
        ItemSP scienceType = (BuildComponentScience == null) ? ItemDataBase.GetItemSPByID(0) : BuildComponentScience.ScienceType;
        JobInfo jobInfo = GetNpcJobInfo(scienceType);

        // base.ReInit needs the JobInfo, which is why the component is looked up first.
        base.ReInit(npc, jobInfo);

        InitNTSAndPath(nts.NTS_NpcJobNpcInit);

        if (BuildComponentScience != null)
        {
            BuildComponentScience.SetLockedNT(CurrentNpc, true, CurrentNpc.NTIdentity.OwnerID);
        }
    }

    /// <summary>
    /// Unlike ReInit, this does not check for null: the saved component is expected to resolve, and
    /// it is locked to the NPC again.
    /// </summary>
    public void Load(SaveNpcJobMakeScience save)
    {
        this.ProgressState = save.ProgressState;

        this.BuildComponentScience = NTIdentityManager.GetObjectAs<BuildComponentScience>(save.SaveNTIdentityBuildComponentScience.ID);
        this.BuildComponentScience.SetLockedNT(CurrentNpc, true, CurrentNpc.NTIdentity.OwnerID);

        JobInfo jobInfo = GetNpcJobInfo(this.BuildComponentScience.ScienceType);
        // The valid and invalid sprites both come from the job type entry that matches the
        // component's science type.
        CurrentNpc.UIIconWorkProgressPanelScript.SetIcon(MainManager.NpcJobManager.GetJobTypeInfo(jobInfo.NpcJobIconType).SpriteValid, MainManager.NpcJobManager.GetJobTypeInfo(jobInfo.NpcJobIconType).SpriteInvalid);

        // A job saved mid-research reopens the progress panel with the owner's current progress as
        // a value from 0 to 1, so the fill matches the state before saving.
        if (this.ProgressState == PROGESSSTATE.MAKESCIENCE)
        {
            CurrentNpc.UIIconWorkProgressPanelScript.ReInitTrue(MainManager.ScienceManager.GetCurrentSciencePointProgressInfo(this.BuildComponentScience.ScienceType,CurrentNpc.NTIdentity.OwnerID).GetCurrentProgressValue01());
        }
    }

    /// <summary>
    /// Returns null once the job is invalid on the client. Otherwise it chooses the text entry by
    /// state and inserts the component's title.
    /// </summary>
    public override string GetDescriptionFromJob()
    {
        if (this.IsClientInvalid == true) return null;
        if (this.ProgressState == PROGESSSTATE.BUILDCOMPONENT_NPCJOB) return LanguageManager.ReplaceValuesJob(LanguageManager.GetEntry("colonist_doing_research00"), new string[] { this.BuildComponentScience.ItemBuildComponent.PSIItem.Title });
        if (this.ProgressState == PROGESSSTATE.MAKESCIENCE) return LanguageManager.ReplaceValuesJob(LanguageManager.GetEntry("colonist_doing_research01"), new string[] { this.BuildComponentScience.ItemBuildComponent.PSIItem.Title });

        return null;
    }

    /// <summary>
    /// Server tick, run after the base update. It stops early if the component is destroyed or
    /// burned.
    /// </summary>
    public override void UpdateJobServer()
    {
        base.UpdateJobServer();
        // The negation means the method returns when CheckServerValid fails.
        if (!CheckServerValid() == true) return;

        if (this.ProgressState == PROGESSSTATE.BUILDCOMPONENT_NPCJOB)
        {
            // The shared walk-and-operate routine returns IS_INVALID, which stops this tick, or
            // IS_READY; any other status means the NPC is still on its way.
            STATUS_PROGRESSSTATE status = UpdateNpcJobBuildComponentNpcJobServer(this.BuildComponentScience, BUILDCOMPONENT_ACTION_TYPE.DO);
            if (status == STATUS_PROGRESSSTATE.IS_INVALID) return;

            // On arrival the job plays the component effect, recomputes the NPC's status
            // attributes against the component, opens the progress panel and registers the NPC on
            // the science point. The state changes only after all of these steps.
            if (status == STATUS_PROGRESSSTATE.IS_READY)
            {
                this.CurrentNpc.NpcEffectController.Play(this.BuildComponentScience);
                StatusManager.NTCheckCreatureComponentAttributesUpdateServer(this.CurrentNpc.NpcStatusController, this.BuildComponentScience);
                this.CurrentNpc.UIIconWorkProgressPanelScript.ReInitTrue(MainManager.ScienceManager.GetCurrentSciencePointProgressInfo(this.BuildComponentScience.ScienceType,CurrentNpc.NTIdentity.OwnerID).GetCurrentProgressValue01());
                MainManager.ScienceManager.NTScienceSetNpcWorkingOnPointServer(this.CurrentNpc, this.BuildComponentScience.ScienceType, this.BuildComponentScience.NTIdentity.ID, true);
                this.ProgressState = PROGESSSTATE.MAKESCIENCE;
            }
        }


        // This is not an else branch, so the same tick that reaches MAKESCIENCE also sets the
        // first fill amount.
        if (this.ProgressState == PROGESSSTATE.MAKESCIENCE)
        {
            this.CurrentNpc.UIIconWorkProgressPanelScript.SetFillAmount(MainManager.ScienceManager.GetCurrentSciencePointProgressInfo(this.BuildComponentScience.ScienceType,CurrentNpc.NTIdentity.OwnerID).GetCurrentProgressValue01());
        }
    }

    /// <summary>
    /// Returns true unless the component is destroyed or burned.
    /// </summary>
    private bool CheckServerValid()
    {
        if (BMF.IsBCDestroyed(this.BuildComponentScience) == true)
        {
            return false;
        }
        if (BMF.IsBCBurned(this.BuildComponentScience) == true)
        {
            return false;
        }
        return true;
    }


    /// <summary>
    /// Client copy of the server tick with the same transition. It leaves out the status attribute
    /// update and the science point registration, which only the server performs.
    /// </summary>
    public override void UpdateJobClient()
    {
        base.UpdateJobClient();
        if (CheckClientInvalid() == true) return;

        if (this.ProgressState == PROGESSSTATE.BUILDCOMPONENT_NPCJOB)
        {
            STATUS_PROGRESSSTATE status = UpdateNpcJobBuildComponentNpcJobClient(this.BuildComponentScience, BUILDCOMPONENT_ACTION_TYPE.DO);
            if (status == STATUS_PROGRESSSTATE.IS_INVALID) return;

            if (status == STATUS_PROGRESSSTATE.IS_READY)
            {
                this.CurrentNpc.NpcEffectController.Play(this.BuildComponentScience);
                this.CurrentNpc.UIIconWorkProgressPanelScript.ReInitTrue(MainManager.ScienceManager.GetCurrentSciencePointProgressInfo(this.BuildComponentScience.ScienceType,CurrentNpc.NTIdentity.OwnerID).GetCurrentProgressValue01());
                this.ProgressState = PROGESSSTATE.MAKESCIENCE;
            }
        }


        if (this.ProgressState == PROGESSSTATE.MAKESCIENCE)
        {
            this.CurrentNpc.UIIconWorkProgressPanelScript.SetFillAmount(MainManager.ScienceManager.GetCurrentSciencePointProgressInfo(this.BuildComponentScience.ScienceType,CurrentNpc.NTIdentity.OwnerID).GetCurrentProgressValue01());
        }
    }

    /// <summary>
    /// Once the component is destroyed or burned, the job is flagged invalid on the client. The
    /// flag stays set, so later calls return true straight away; otherwise the base class decides.
    /// </summary>
    protected override bool CheckClientInvalid()
    {
        if (this.IsClientInvalid == true) return true;
        if (BMF.IsBCDestroyed(this.BuildComponentScience) == true)
        {
            SetIsClientInvalid();
        }

        if (BMF.IsBCBurned(this.BuildComponentScience) == true)
        {
            SetIsClientInvalid();
        }

        return base.CheckClientInvalid();
    }

    /// <summary>
    /// Gives the server a reason to end the job. Destruction is checked before burning, and null
    /// means the job is still valid.
    /// </summary>
    public override JobFinishReason CheckIfJobAlreadyValidServer()
    {
        if (BMF.IsBCDestroyed(this.BuildComponentScience) == true)
        {
            return JOB_FINISHREASON_BUILDCOMPONENT_DESTROYED;
        }
        if (BMF.IsBCBurned(this.BuildComponentScience) == true)
        {
            return JOB_FINISHREASON_BURNING;
        }
        return null;
    }


    /// <summary>
    /// Runs after the base teardown. It stops the effect, closes the progress panel and releases
    /// the lock, unless the component is destroyed.
    /// </summary>
    public override void FinishJob(JobFinishReason npcJobFinishReason, JobBase nextJob)
    {
        base.FinishJob(npcJobFinishReason, nextJob);

        CurrentNpc.NpcEffectController.Stop();
        CurrentNpc.UIIconWorkProgressPanelScript.ReInitFalse();
        if (BMF.IsBCDestroyed(this.BuildComponentScience) == false)
        {
            BuildComponentScience.SetLockedNT(CurrentNpc, false, CurrentNpc.NTIdentity.OwnerID);
        }


        // On the server the status attributes are recomputed with no component. Unless
        // ScienceManager.IS_BLOCK_NPC_FINISH is set, the NPC is also removed from the science
        // point.
        if (NTSettings.IsServer() == true) StatusManager.NTCheckCreatureComponentAttributesUpdateServer(CurrentNpc.NpcStatusController, null);
        if (NTSettings.IsServer() == true && ScienceManager.IS_BLOCK_NPC_FINISH == false) MainManager.ScienceManager.NTScienceSetNpcWorkingOnPointServer(this.CurrentNpc, this.BuildComponentScience.ScienceType, this.BuildComponentScience == null ? -1 : this.BuildComponentScience.NTIdentity.ID, false);
    }

    /// <summary>
    /// The NPC's current job is first replaced with null, passing the finish reason decoded from
    /// LastFinishReason. Only then is the new job built, bound through ReInit and installed.
    /// </summary>
    public static NpcJobMakeScience CreateFromNTS(NTS_NpcJobMakeScienceInit nts)
    {
        Npc npc = NTIdentityManager.GetObjectAs<Npc>(nts.NTS_NpcJobNpcInit.NTIdentityID);
        npc.NpcJobController.SetNewNpcJob(null, GetJobFinishReasonOfIndex(nts.NTS_NpcJobNpcInit.LastFinishReason));

        NpcJobMakeScience npcJobMakeScience = new NpcJobMakeScience();
        npcJobMakeScience.ReInit(npc, nts);
        npc.NpcJobController.SetNewNpcJob(npcJobMakeScience, null);
        return npcJobMakeScience;
    }

    /// <summary>
    /// Server check of a requested packet. The checks run in order, and the first one that fails
    /// returns false with invalid filled in by that check.
    /// </summary>
    public static bool CheckNTSValidServer(ref NTS_NpcJobMakeScienceInit nts, ref JVF.INVALID invalid, int ownerID)
    {
        Npc npc = NTIdentityManager.GetObjectAs<Npc>(nts.NTS_NpcJobNpcInit.NTIdentityID);
        BuildComponentScience buildComponentScience = NTIdentityManager.GetObjectAs<BuildComponentScience>(nts.NTIdentityIDBuildComponentScience);

        if (JVF.CheckCreatureGeneralValid(npc, ownerID, nts.GetType(), ref invalid, false) == false) return false;

        if (JVF.CheckBuildComponentValid(npc, buildComponentScience, ref invalid, true) == false) return false;
        if (JVF.CheckBuildComponentBCMValid(buildComponentScience, ref invalid) == false) return false;
        if (JVF.CheckBuildComponentBCMBurnControllerValid(buildComponentScience, ref invalid) == false) return false;

        if (JVF.CheckCraftMove(buildComponentScience, ref invalid) == false) return false;

        if (JVF.CheckCurrentScienceFieldProgressInfoSet(npc, ref invalid) == false) return false;
        if (JVF.CheckCurrentSciencePointRequired(npc, buildComponentScience.ScienceType, ref invalid) == false) return false;
        if (JVF.CheckNTSPathNavigatorInitValid(nts.NTS_NpcJobNpcInit.NTS_PathNavigatorInit, npc.NpcMoveController.TPNL, ref invalid) == false) return false;

        // On success the packet is rebuilt from server-side objects. Only the target block, the
        // end rotation and the continue flag are taken from the request.
        nts = CreateNTS(npc, buildComponentScience, NTS_PathNavigatorInit.ConvertToTerrainBlockTarget(nts.NTS_NpcJobNpcInit.NTS_PathNavigatorInit), nts.NTS_NpcJobNpcInit.NTS_PathNavigatorInit.EndRotation, nts.IsContinueJob);

        return true;
    }

    /// <summary>
    /// Builds the command entry for one NPC and one component. Components of any other type return
    /// RetNull.
    /// </summary>
    public static JobSelectInfo CreateJobSelectInfo(Npc npc, BuildComponent buildComponent)
    {
        JobSelectInfo jsi = new JobSelectInfo(NpcJobInfoBasicScience);
        if (buildComponent.GetType() != typeof(BuildComponentScience)) return jsi.RetNull();

        BuildComponentScience buildComponentScience = (BuildComponentScience)buildComponent;
        jsi.JobInfo = GetNpcJobInfo(buildComponentScience.ScienceType);

        string itemName = buildComponentScience.ScienceType.Title;
        string description = LanguageManager.ReplaceValues(LanguageManager.GetEntry("colonist_job_research_command"), new string[] { itemName });
        // Every failing check below returns invalid with its reason appended to this text.
        string errorDescription = LanguageManager.ReplaceValues(LanguageManager.GetEntry("colonist_job_research_command"), new string[] { itemName });
        
        // JVF.DEAD_INVALID serves only as a ref argument here; the selection result is carried by
        // the message.
        if (JVF.CheckOwner(npc, buildComponentScience, ref JVF.DEAD_INVALID) == false) { return jsi.RetInvalidWithMsg(JobSelectInfo.MSG_NOMAIN); }
  
        if (buildComponentScience.BCM.IsForbid() == true) { return jsi.RetInvalidWithMsg(errorDescription + JobSelectInfo.MSG_FORBIDDEN); }
        if (buildComponentScience.BCM.IsOverPowered()) { return jsi.RetInvalidWithMsg(errorDescription + JobSelectInfo.MSG_OVERPOWERED); }

        if (buildComponentScience.BCM.IsFuelValid() == false) { return jsi.RetInvalidWithMsg(errorDescription + JobSelectInfo.MSG_NO_FUEL); }

        if (buildComponentScience.BCM.IsPowerValid() == false) { return jsi.RetInvalidWithMsg(errorDescription + JobSelectInfo.MSG_NO_POWER); }

        if (JVF.CheckCraftMove(buildComponentScience, ref JVF.DEAD_INVALID) == false) { return jsi.RetInvalidWithMsg(errorDescription + JobSelectInfo.MSG_IS_BLOCKED_BY_MOVE); }

        if (JVF.CheckCurrentScienceFieldProgressInfoSet(npc, ref JVF.DEAD_INVALID) == false) { return jsi.RetInvalidWithMsg(errorDescription + JobSelectInfo.MSG_NO_TEC_SELECTED); }
        if (JVF.CheckCurrentSciencePointRequired(npc, buildComponentScience.ScienceType, ref JVF.DEAD_INVALID) == false) { return jsi.RetInvalidWithMsg(errorDescription + JobSelectInfo.MSG_NO_TEC_POINT_REQ); }

        bool isContinueJob = CheckContinueScienceJob(npc, buildComponentScience);
        // A component locked by another job blocks selection. The exception is when this same NPC
        // is already making science on it, in which case the request is treated as a continuation.
        if (buildComponentScience.ProgressLockInNpcProgress.IsLocked() == true && isContinueJob == false) { return jsi.RetInvalidWithMsg(errorDescription + JobSelectInfo.MSG_USED(buildComponentScience.ProgressLockInNpcProgress.GetReferencedObject())); }

        if (buildComponentScience.BCM.BCMBurnController.IsBurning() == true) { return jsi.RetInvalidWithMsg(errorDescription + JobSelectInfo.MSG_IS_BURNING); }
        if (buildComponentScience.BCM.BCMBurnController.IsBurned() == true) { return jsi.RetInvalidWithMsg(errorDescription + JobSelectInfo.MSG_TOO_DIRTY); }

        // The value starts at -1. When a reachable block is found,
        // GetValidTerrainBlockForNpcJobActionDo writes the end rotation into it.
        float endRotation = -1f;
        TerrainBlock terrainBlockTarget = buildComponentScience.GetValidTerrainBlockForNpcJobActionDo(npc.NpcMoveController, ref endRotation);
        if (terrainBlockTarget == null) return jsi.RetInvalidWithMsg(errorDescription + JobSelectInfo.MSG_NOPATH);


        jsi.NTS = CreateNTS(npc, buildComponentScience, terrainBlockTarget, endRotation, isContinueJob);
        return jsi.RetValidWithMsg(description);
    }


    /// <summary>
    /// True only when the NPC's current job is a make-science job on this exact component and has
    /// already reached MAKESCIENCE.
    /// </summary>
    private static bool CheckContinueScienceJob(Npc npc, BuildComponentScience buildComponentScience)
    {
        NpcJobMakeScience npcJobMakeScience = npc.NpcJobController.CurrentJob as NpcJobMakeScience;
        if (npcJobMakeScience == null) return false;

        if (npcJobMakeScience.BuildComponentScience != buildComponentScience) return false;
        if (npcJobMakeScience.ProgressState != PROGESSSTATE.MAKESCIENCE) return false;

        return true;
    }

    public static void CreateNTSContinue(bool isContinueJob)
    {
      
    }

    /// <summary>
    /// Packs the NPC, target block and end rotation through ConvertFrom, together with the
    /// component's network ID and the continue flag.
    /// </summary>
    public static NTS_NpcJobMakeScienceInit CreateNTS(Npc npc, BuildComponentScience buildComponentScience, TerrainBlock terrainBlockTarget, float endRotation, bool isContinueJob)
    {
        NTS_NpcJobMakeScienceInit nts = new NTS_NpcJobMakeScienceInit()
        {
            NTS_NpcJobNpcInit = NTS_CreatureJobNpcInit.ConvertFrom(npc, terrainBlockTarget, endRotation),
            NTIdentityIDBuildComponentScience = buildComponentScience.NTIdentity.ID,
            IsContinueJob = isContinueJob
        };
        return nts;
    }

    /// <summary>
    /// Locks or unlocks the component for the NPC named in the packet, using that NPC's owner. A
    /// component ID that no longer resolves is skipped.
    /// </summary>
    public static void LockNTS(NTS_NpcJobMakeScienceInit nts, bool isLock)
    {
        Npc npc = NTIdentityManager.GetObjectAs<Npc>(nts.NTS_NpcJobNpcInit.NTIdentityID);
        BuildComponentScience bc = NTIdentityManager.GetObjectAs<BuildComponentScience>(nts.NTIdentityIDBuildComponentScience);
        if (bc != null)
        {
            bc.SetLockedNT(npc, isLock, npc.NTIdentity.OwnerID);
        }
    }

    /// <summary>
    /// Stores the state and the component's network identity; Load resolves that identity back to
    /// the component.
    /// </summary>
    public SaveNpcJobMakeScience Save()
    {
        SaveNpcJobMakeScience save = new SaveNpcJobMakeScience()
        {
            ProgressState = this.ProgressState,
            SaveNTIdentityBuildComponentScience = NTIdentityManager.ConvertToSaveNTIdentity(this.BuildComponentScience.NTIdentity)
        };
        return save;
    }
}
