/*
 * Runs an NPC job that walks to a terrain plant, works the plant's shared progress controller
 * until it completes, then harvests the plant, with server and client sides kept in step. Static
 * CreateJobSelectInfo overloads check ownership, sharing, forbid state, nearby enemies, marking,
 * growth, locks and path, and on success pack the NPC, plant and optional cut-plant job IDs into
 * an init struct through CreateNTS. CreateFromNTS turns that struct into a live job, and ReInit
 * resolves the IDs and locks both objects to the NPC. The update methods move ProgressState
 * forward from GOINGTO_TERRAINBLOCK to HARVEST_TERRAINPLANT to FINISHED. FinishJob releases the
 * worker slot, UI and locks, and Save and Load store the state and IDs and lock the objects again.
 */
using System.Collections.Generic;
using UnityEngine;
using static JVF;
using static TF;

public class NpcJobTerrainPlantHarvest : CreatureJob
{
    /// <summary>
    /// Job metadata shared by every instance; ReInit hands it to the base job and each
    /// JobSelectInfo is built from it.
    /// </summary>
    public static JobInfo NpcJobInfo = new JobInfo()
    {
        TypeJob = typeof(NpcJobTerrainPlantHarvest),
        NpcJobIconType = NpcJobManager.NPCJOB_ICONTYPE.PLANTER,
    };

    /// <summary>
    /// Resolved from a network identity ID; when it is null on a client, CheckClientInvalid flags
    /// the job invalid.
    /// </summary>
    public TerrainPlant TerrainPlant;
    /// <summary>
    /// Optional cut-plant terrain job; null when the job was built without one, and then saved and
    /// sent as ID -1.
    /// </summary>
    public TerrainJobCutPlant TerrainJobCutPlant;

    /// <summary>
    /// The update methods only ever move the state forward, in the order listed.
    /// </summary>
    public enum PROGESSSTATE
    {
        GOINGTO_TERRAINBLOCK,
        HARVEST_TERRAINPLANT,
        FINISHED,
    }

    public PROGESSSTATE ProgressState;

    public NpcJobTerrainPlantHarvest()
    {

    }

    /// <summary>
    /// Calls base ReInit first so CurrentNpc is set before the locks use it. Locking the plant and
    /// cut job makes IsLocked true, so CreateJobSelectInfo refuses the plant to other NPCs; any
    /// object that cannot be resolved is skipped.
    /// </summary>
    protected void ReInit(Npc npc, NTS_NpcJobTerrainPlantHarvestInit nts)
    {
        base.ReInit(npc, NpcJobInfo);

        InitNTSAndPath(nts.NTS_NpcJobNpcInit);

        TerrainPlant = NTIdentityManager.GetObjectAs<TerrainPlant>(nts.NTIdentityIDTerrainPlant);
        TerrainJobCutPlant = NTIdentityManager.GetObjectAs<TerrainJobCutPlant>(nts.NTIdentityIDTerrainJob);

        if (TerrainPlant != null)
        {
            TerrainPlant.SetLockedNT(CurrentNpc, true, CurrentNpc.NTIdentity.OwnerID);
        }

        if (TerrainJobCutPlant != null)
        {
            TerrainJobCutPlant.SetLockedNT(CurrentNpc, true, CurrentNpc.NTIdentity.OwnerID);
        }
    }

    /// <summary>
    /// Restores state and targets from a save and locks them again; SetLockedNT uses CurrentNpc, so
    /// the NPC must already be set on this job.
    /// </summary>
    public void Load(SaveNpcJobTerrainPlantHarvest save)
    {
        ProgressState = save.ProgressState;

        TerrainPlant = NTIdentityManager.GetObjectAs<TerrainPlant>(save.NTIdentityIDTerrainPlant);

        TerrainJobCutPlant = NTIdentityManager.GetObjectAs<TerrainJobCutPlant>(save.NTIdentityIDTerrainJob);

        if (TerrainPlant != null)
        {
            TerrainPlant.SetLockedNT(CurrentNpc, true, CurrentNpc.NTIdentity.OwnerID);
        }

        if (TerrainJobCutPlant != null)
        {
            TerrainJobCutPlant.SetLockedNT(CurrentNpc, true, CurrentNpc.NTIdentity.OwnerID);
        }

        // A job saved mid-harvest shows its progress bar again at the plant's current progress
        // value.
        if (ProgressState == PROGESSSTATE.HARVEST_TERRAINPLANT)
        {
            CurrentNpc.UIIconWorkProgressPanelScript.ReInitTrue(TerrainPlant.NTProgressController.GetProgressValue01());
        }
    }

    /// <summary>
    /// A plant is marked when its zone slot allows exactly this plant's item. A harvest is forced
    /// when a cut job exists, when there is no slot, or when it is not marked. Forced harvests use
    /// texts 02 and 03 and normal ones use 00 and 01. FINISHED, or an invalid client, returns null.
    /// </summary>
    public override string GetDescriptionFromJob()
    {
        if (IsClientInvalid) return null;

        bool isMarked = TerrainPlant.TerrainZonePlantSlot != null && TerrainPlant.TerrainZonePlantSlot.TerrainZonePlants.ItemTerrainPlantAllowed == TerrainPlant.ItemTerrainPlant;

        bool isForced = TerrainJobCutPlant != null || TerrainPlant.TerrainZonePlantSlot == null || !isMarked;
        if (ProgressState == PROGESSSTATE.GOINGTO_TERRAINBLOCK)
        {
            return LanguageManager.ReplaceValuesJob((isForced) ? 
                LanguageManager.GetEntry("colonist_doing_harvestplant02") : LanguageManager.GetEntry("colonist_doing_harvestplant00"), 
                new string[] { TerrainPlant.ItemTerrainPlant.PSIItem.Title });
        }
        else if (ProgressState == PROGESSSTATE.HARVEST_TERRAINPLANT)
        {
            return LanguageManager.ReplaceValuesJob((isForced) ? 
                LanguageManager.GetEntry("colonist_doing_harvestplant03") : LanguageManager.GetEntry("colonist_doing_harvestplant01"), 
                new string[] { TerrainPlant.ItemTerrainPlant.PSIItem.Title });
        }
        return null;
    }

    /// <summary>
    /// The states are tested with separate ifs, so one tick can change state and then run the next
    /// state's step. Arriving also does a first progress step, and completing also calls
    /// FinishJobServer.
    /// </summary>
    public override void UpdateJobServer()
    {
		base.UpdateJobServer();

		if (ProgressState == PROGESSSTATE.GOINGTO_TERRAINBLOCK)
        {
            STATUS_PROGRESSSTATE ts = UpdateNpcJobGoingToTerrainBlock();
			// The travel step reported the job invalid, so this tick changes no progress.
			if (ts == STATUS_PROGRESSSTATE.IS_INVALID) return;
			else if (ts == STATUS_PROGRESSSTATE.IS_READY)
			{
                // Registers this NPC as a worker on the plant's progress controller; FinishJob
                // removes it if the job ends before FINISHED.
                NpcAttributeManager.NTProgressControllerAddWorkerServer(TerrainPlant.NTIdentity.ID,
                    TerrainPlant.NTProgressController, NpcAttributeManager.NTP_OBJECTTYPE.TERRAINPLANT);

                CurrentNpc.UIIconWorkProgressPanelScript.ReInitTrue(TerrainPlant.NTProgressController.GetProgressValue01());
                ProgressState = PROGESSSTATE.HARVEST_TERRAINPLANT;
            }
		}

        if (ProgressState == PROGESSSTATE.HARVEST_TERRAINPLANT)
		{
            // The farmer speed module advances the shared controller by game time and returns true
            // once the work is complete.
            bool isfinished = CurrentNpc.NpcAttributeController.NpcAttributeSpeedModuleFarmer.UpdateProgressServer(
                TerrainPlant.NTProgressController, NTTimeManager.NTTimeGame);

            CurrentNpc.UIIconWorkProgressPanelScript.SetFillAmount(TerrainPlant.NTProgressController.GetProgressValue01());

            if (isfinished)
			{
				// The state is set to FINISHED before harvesting and finishing, so FinishJob does
				// not try to remove the worker from the harvested plant.
				ProgressState = PROGESSSTATE.FINISHED;
                TerrainPlantManager.NTHarvestTerrainPlantServer(CurrentNpc, TerrainPlant);
            }
		}

        if (ProgressState == PROGESSSTATE.FINISHED)
        {
            NpcJobManager.FinishJobServer(CurrentCreature, JOB_FINISHREASON_FINISHED);
        }
		return;
    }

    /// <summary>
    /// Mirrors the server's state flow only for display. It does not register a worker, harvest, or
    /// finish the job, and the FINISHED branch does nothing.
    /// </summary>
    public override void UpdateJobClient()
    {
		base.UpdateJobClient();
        // Stops all client work once the plant is missing or the job was already flagged invalid.
        if (CheckClientInvalid()) return;

        if (ProgressState == PROGESSSTATE.GOINGTO_TERRAINBLOCK)
        {
            STATUS_PROGRESSSTATE ts = UpdateNpcJobGoingToTerrainBlock();
            if (ts == STATUS_PROGRESSSTATE.IS_INVALID) return;
            else if (ts == STATUS_PROGRESSSTATE.IS_READY)
            {
                CurrentNpc.UIIconWorkProgressPanelScript.ReInitTrue(TerrainPlant.NTProgressController.GetProgressValue01());
                ProgressState = PROGESSSTATE.HARVEST_TERRAINPLANT;
            }
        }

        if (ProgressState == PROGESSSTATE.HARVEST_TERRAINPLANT)
        {
            CurrentNpc.NpcAttributeController.NpcAttributeSpeedModuleFarmer.UpdateProgressClient(
                TerrainPlant.NTProgressController, NTTimeManager.NTTimeGame);

            CurrentNpc.UIIconWorkProgressPanelScript.SetFillAmount(TerrainPlant.NTProgressController.GetProgressValue01());
        }

        if (ProgressState == PROGESSSTATE.FINISHED)
        {

        }
    }

    /// <summary>
    /// Returns true at once if already invalid; otherwise flags the job invalid when the plant is
    /// missing, then returns the base result.
    /// </summary>
    protected override bool CheckClientInvalid()
    {
        if(IsClientInvalid) return true;
        if (TerrainPlant == null) { SetIsClientInvalid(); }
        return base.CheckClientInvalid();
    }

    /// <summary>
    /// Returns null while the job may continue. A missing or destroyed plant ends it with
    /// PLANT_DESTROYED. NOPLANTSLOT ends it in two cases: with a cut job, when that job is
    /// destroyed and the plant has no zone slot; without one, when there is no slot and the plant
    /// is not allowed unmarked. Example: no cut job and no slot, but an own-owner BuildComponentPre
    /// on the block, so isNotMarked is true and the job stays valid.
    /// </summary>
    public override JobFinishReason CheckIfJobAlreadyValidServer()
    {
        bool isNotValid = (TerrainPlant == null) || (TerrainPlant != null && TerrainPlant.IsDestroyed);
        if (isNotValid) return JOB_FINISHREASON_PLANT_DESTROYED;

        bool isNotMarked = NpcJobTerrainPlantHarvest.IsNotMarkedAllowed(CurrentCreature, TerrainPlant);

        bool isForceInvalid = TerrainJobCutPlant != null && (TerrainJobCutPlant.IsDestroyed &&
            TerrainPlant.TerrainZonePlantSlot == null);

        bool isNormalInvalid = TerrainJobCutPlant == null && (TerrainPlant.TerrainZonePlantSlot == null && !isNotMarked); 
        
        if (isForceInvalid || isNormalInvalid)
            return JOB_FINISHREASON_NOPLANTSLOT;

        return null;
    }
    /// <summary>
    /// Runs base cleanup first, then drops any carried item container. The worker is removed only
    /// on the server and only for unfinished jobs. The speed module and progress bar are reset on
    /// both sides, and both locks taken in ReInit, Load or LockNTS are released.
    /// </summary>
    public override void FinishJob(JobFinishReason npcJobFinishReason, JobBase nextJob)
    {
        base.FinishJob(npcJobFinishReason, nextJob);

        CurrentNpc.NpcItemUseController.DropDownItemContainer();

        if (ProgressState != PROGESSSTATE.FINISHED)
        {
            if (NTSettings.IsServer() && TerrainPlant != null)
            {
                NpcAttributeManager.NTProgressControllerRemoveWorkerServer(TerrainPlant.NTIdentity.ID,
                    TerrainPlant.NTProgressController, NpcAttributeManager.NTP_OBJECTTYPE.TERRAINPLANT);
            }
        }
        CurrentNpc.NpcAttributeController.NpcAttributeSpeedModuleFarmer.Clear();

        CurrentNpc.UIIconWorkProgressPanelScript.ReInitFalse();

        if (TerrainPlant != null)
        {
            TerrainPlant.SetLockedNT(CurrentNpc, false, CurrentNpc.NTIdentity.OwnerID);
        }

        if (TerrainJobCutPlant != null)
        {
            TerrainJobCutPlant.SetLockedNT(CurrentNpc, false, CurrentNpc.NTIdentity.OwnerID);
        }
    }

    /// <summary>
    /// Ends the NPC's current job with the finish reason carried in the struct before building the
    /// new job. ReInit therefore locks the targets before the new job is assigned.
    /// </summary>
    public static NpcJobTerrainPlantHarvest CreateFromNTS(NTS_NpcJobTerrainPlantHarvestInit nts)
    {
        Npc n = NTIdentityManager.GetObjectAs<Npc>(nts.NTS_NpcJobNpcInit.NTIdentityID);
        n.NpcJobController.SetNewNpcJob(null, GetJobFinishReasonOfIndex(nts.NTS_NpcJobNpcInit.LastFinishReason));
        NpcJobTerrainPlantHarvest ts = new NpcJobTerrainPlantHarvest();
        ts.ReInit(n, nts);
        n.NpcJobController.SetNewNpcJob(ts, null);
        return ts;
    }

    /// <summary>
    /// Server check of a requested job: creature, terrain targets and path init must each pass, and
    /// a failing check fills invalid. On success nts is replaced by one rebuilt from the live
    /// objects, so the incoming field values are not kept.
    /// </summary>
    public static bool CheckNTSValidServer(ref NTS_NpcJobTerrainPlantHarvestInit nts, ref INVALID invalid, int ownerID)
    {
        Npc npc = NTIdentityManager.GetObjectAs<Npc>(nts.NTS_NpcJobNpcInit.NTIdentityID);
        if (!CheckCreatureGeneralValid(npc, ownerID, nts.GetType(), ref invalid)) return false;

        TerrainPlant terrainPlant = NTIdentityManager.GetObjectAs<TerrainPlant>(nts.NTIdentityIDTerrainPlant);
        TerrainJobCutPlant tjPlant = NTIdentityManager.GetObjectAs<TerrainJobCutPlant>(nts.NTIdentityIDTerrainJob);
        if (!CheckTerrainJobValid(npc, terrainPlant, tjPlant, ref invalid)) return false;

        if (!CheckNTSPathNavigatorInitValid(nts.NTS_NpcJobNpcInit.NTS_PathNavigatorInit, 
            npc.NpcMoveController.TPNL, ref invalid)) return false;

        nts = CreateNTS(npc, terrainPlant, tjPlant); // RESET - to get the right npcExec TerrainBlock etc...
        return true;
    }

    /// <summary>
    /// Looks up the plant on the block; a block without a plant gives a null result from the plant
    /// overload.
    /// </summary>
    public static JobSelectInfo CreateJobSelectInfo(Npc npc, TerrainBlock t)
    {
        TerrainPlant tPlant = TerrainPlantManager.GetTerrainPlantOnTerrainBlock(t);
        return CreateJobSelectInfo(npc, tPlant);
    }

    /// <summary>
    /// True when a BuildComponentPre entry, on the top block or else the block itself, has the same
    /// owner as the creature, or when the block is burning. Such plants may be harvested without a
    /// zone mark. A null argument gives false.
    /// </summary>
    public static bool IsNotMarkedAllowed(Creature creature, TerrainPlant terrainPlant)
    {
        if (creature == null || terrainPlant == null) return false;
   
        BuildComponentPre bPre = MainManager.TerrainBlockInfoDataBase.GetEntryAsType<BuildComponentPre>(TF.TerrainBlockTopBlock(terrainPlant.TerrainBlock));
        if (bPre == null)
        {
            bPre = MainManager.TerrainBlockInfoDataBase.GetEntryAsType<BuildComponentPre>(terrainPlant.TerrainBlock);
        }
        bool unmark = bPre != null && bPre.NTIdentity.OwnerID == creature.NTIdentity.OwnerID;

        FireBlock fb = FireManager.GetFireBlockAtIndex(terrainPlant.TerrainBlock);
        bool isBurning = !(fb == null);

        return unmark || isBurning;
    }

    /// <summary>
    /// Slot version of the check: a BuildComponentPre of any owner counts, because no owner is
    /// compared.
    /// </summary>
    public static bool IsNotMarkedAllowed(TerrainZonePlantSlot terrainZonePlantSlot)
    {
        if (terrainZonePlantSlot == null) return false;
       
        BuildComponentPre bPre = MainManager.TerrainBlockInfoDataBase.GetEntryAsType<BuildComponentPre>(TF.TerrainBlockTopBlock(terrainZonePlantSlot.TerrainBlock));
        if (bPre == null)
        {
            bPre = MainManager.TerrainBlockInfoDataBase.GetEntryAsType<BuildComponentPre>(terrainZonePlantSlot.TerrainBlock);
        }
        bool unmark = bPre != null;

        FireBlock fb = FireManager.GetFireBlockAtIndex(terrainZonePlantSlot.TerrainBlock);
        bool isBurning = !(fb == null);

        return unmark || isBurning;
    }

    /// <summary>
    /// Walks the owner's cut-plant jobs in the order the manager returns for the NPC's current
    /// block and returns the first valid, non-null selection.
    /// </summary>
    public static JobSelectInfo SearchNpcJobDirectJob(Npc npc)
    {
        List<TerrainJobCutPlant> tjs = TerrainJobManager.GetSortedTerrainJobsCutPlantList(npc.NpcMoveController.GetCurrentTerrainBlock(), npc.NTIdentity.OwnerID);
        foreach (TerrainJobCutPlant t in tjs)
        {
            JobSelectInfo jsi = CreateJobSelectInfo(npc, t.TerrainPlant);
            if (jsi.IsValid && !jsi.IsNull) return jsi;
        }


        return JobSelectInfo.Null();
    }

    /// <summary>
    /// Lets the zone pick a slot to harvest for this NPC's position, path and owner, then runs the
    /// full checks on that slot's block.
    /// </summary>
    public static JobSelectInfo SearchNpcJob(Npc npc, TerrainZonePlants terrainZone)
    {
        TerrainZonePlantSlot markable = terrainZone.TryGetTerrainZonePlantSlotToHarvestNTCoop(
            npc.NpcMoveController.GetCurrentTerrainBlock(), npc.NpcMoveController.TPNL, npc.NTIdentity.OwnerID);

        if (markable != null)
        {
			return CreateJobSelectInfo(npc, markable.TerrainBlock);
		}

        return JobSelectInfo.Null();
    }

    /// <summary>
    /// This overload always reports no job.
    /// </summary>
    public static JobSelectInfo SearchNpcJobServer(Npc npc)
    {
        return JobSelectInfo.Null();
    }

    /// <summary>
    /// Returns the first valid selection among the plants blocking the given build components.
    /// </summary>
    public static JobSelectInfo SearchNpcJobServer(Npc npc, List<BuildComponentPre> bPres)
    {
        foreach (BuildComponentPre b in bPres)
        {
            JobSelectInfo findRes = CreateJobSelectInfo(npc, b);
            if (!findRes.IsNull && findRes.IsValid) return findRes;
        }

        return JobSelectInfo.Null();
    }

    public static JobSelectInfo CreateJobSelectInfo(Npc npc, BuildComponentPre bcPre)
    {
        TerrainPlant terrainPlant = bcPre.GetBlockedByTerrainPlant();
        return CreateJobSelectInfo(npc, terrainPlant);
    }

    public static JobSelectInfo CreateJobSelectInfoPlayerCommand(Npc npc, BuildComponentPre bcPre)
    {
        TerrainPlant terrainPlant = bcPre.IsBlockedByTerrainPlant();
        return CreateJobSelectInfo(npc, terrainPlant);
    }

    /// <summary>
    /// Main selection check. The checks run in a fixed order and the first failure decides the
    /// message. isForce also counts plants allowed unmarked, which the running job's description
    /// does not. The enemy failure uses doingText and every other failure uses failText.
    /// </summary>
    public static JobSelectInfo CreateJobSelectInfo(Npc npc, TerrainPlant terrainPlant)
    {
        JobSelectInfo ts = new JobSelectInfo(NpcJobInfo);
        if (terrainPlant == null) return ts.RetNull();

        TerrainJobCutPlant terrainJobAlreadyExists = TerrainJobManager.CheckIfTerrainJobsCutPlantAlreadyExists(terrainPlant);
        TerrainZonePlantSlot terrainZone = terrainPlant.TerrainZonePlantSlot;

        bool isNotMarkedAllowed = IsNotMarkedAllowed(npc, terrainPlant);

        bool isMarked = terrainZone != null && terrainZone.TerrainZonePlants.ItemTerrainPlantAllowed == terrainPlant.ItemTerrainPlant;
        bool isForce = terrainJobAlreadyExists != null || terrainZone == null || !isMarked || isNotMarkedAllowed;

        string npcName = terrainPlant.ItemTerrainPlant.PSIItem.Title;
        string doingText = (isForce) ? LanguageManager.GetEntry("colonist_job_harvest2_command") : LanguageManager.GetEntry("colonist_job_harvest_command");
        doingText = LanguageManager.ReplaceValues(doingText, new string[] { npcName });

        string failText = LanguageManager.GetEntry((isForce) ? "colonist_job_harvest2_command" : "colonist_job_harvest_command");
        failText = LanguageManager.ReplaceValues(failText, new string[] { npcName });

        // A cut job belonging to another owner cannot be taken.
        if (terrainJobAlreadyExists != null &&
            terrainJobAlreadyExists.NTIdentity.OwnerID != npc.NTIdentity.OwnerID)
        {
            return ts.RetInvalidWithMsg(failText + JobSelectInfo.MSG_NOMAIN, INVALID.UNKNOWN);
        }

        // A zoned plant needs its zone shared with the NPC's owner and not forbidden.
        if (terrainZone != null)
        {
            if (!NTCoop.IsShared(NTCoop.SHARE_TYPE.TERRAINZONE_PLANTS, terrainZone.TerrainZonePlants.NTIdentity.OwnerID, npc.NTIdentity.OwnerID))
            {
                return ts.RetInvalidWithMsg(failText + JobSelectInfo.MSG_NOMAIN, INVALID.UNKNOWN);
            }

            if (terrainZone.TerrainZonePlants.BCMForbidController.IsForbid)
            {
                return ts.RetInvalidWithMsg(failText + JobSelectInfo.MSG_FORBIDDEN, INVALID.UNKNOWN);
            }
        }

        // Rejects the plant while enemies are found near its block, using a range of 10f.
        if (AISF.CheckEnemiesNearby(npc.NTIdentity.OwnerID, terrainPlant.TerrainBlock.TerrainBlockIndex, 10f))
        {
            return ts.RetInvalidWithMsg(doingText + JobSelectInfo.MSG_ENEMIES_IN_NEAR, INVALID.UNKNOWN);
        }

        // With no cut job and no zone, the plant must be allowed unmarked.
        if (terrainJobAlreadyExists == null && terrainZone == null && !isNotMarkedAllowed)
        {
            return ts.RetInvalidWithMsg(failText + JobSelectInfo.MSG_NOMARK, INVALID.UNKNOWN);
        }

        // Growth is checked only for normal marked harvests. Example: a marked zone plant with
        // IsToHarvest false fails here, but the same plant with a cut job passes.
        if (terrainJobAlreadyExists == null && !terrainPlant.IsToHarvest && isMarked &&
            !isNotMarkedAllowed)
        {
            return ts.RetInvalidWithMsg(failText + JobSelectInfo.MSG_NOT_FULLGROWN, INVALID.UNKNOWN);
        }

        // A plant locked by another job's ReInit or LockNTS is reported with its locking object.
        if (terrainPlant.IsLocked())
        {
            return ts.RetInvalidWithMsg(failText + JobSelectInfo.MSG_USED(terrainPlant.GetLockedObject()), INVALID.UNKNOWN);
        }

        bool hasPath = TerrainPathManager.IsTerrainPathValidOnly(npc.NpcMoveController, terrainPlant.TerrainBlock);
        if (!hasPath)
        {
            return ts.RetInvalidWithMsg(failText + JobSelectInfo.MSG_NOPATH, INVALID.UNKNOWN);
        }

        // The init struct is filled only when every check passes.
        ts.NTS = CreateNTS(npc, terrainPlant, terrainJobAlreadyExists);
        return ts.RetValidWithMsg(doingText);
    }

    /// <summary>
    /// Reduced check that skips the cut-job, zone, mark and growth tests, always uses the normal
    /// text and never attaches a cut job.
    /// </summary>
    public static JobSelectInfo CreateJobSelectInfoPlantOnly(Npc npc, TerrainPlant terrainPlant)
    {
        JobSelectInfo ts = new JobSelectInfo(NpcJobInfo);
        if (terrainPlant == null) return ts.RetNull();

        string npcName = terrainPlant.ItemTerrainPlant.PSIItem.Title;
        string doingText = LanguageManager.ReplaceValues(LanguageManager.GetEntry("colonist_job_harvest_command"),
            new string[] { npcName });

        string failText = LanguageManager.ReplaceValues(LanguageManager.GetEntry("colonist_job_harvest_command"),
            new string[] { npcName });

        if (AISF.CheckEnemiesNearby(npc.NTIdentity.OwnerID, terrainPlant.TerrainBlock.TerrainBlockIndex, 10f))
        {
            return ts.RetInvalidWithMsg(doingText + JobSelectInfo.MSG_ENEMIES_IN_NEAR, INVALID.UNKNOWN);
        }

        if (terrainPlant.IsLocked())
        {
            return ts.RetInvalidWithMsg(failText + JobSelectInfo.MSG_USED(terrainPlant.GetLockedObject()), INVALID.UNKNOWN);
        }

        bool hasPath = TerrainPathManager.IsTerrainPathValidOnly(npc.NpcMoveController, terrainPlant.TerrainBlock);
        if (!hasPath)
        {
            return ts.RetInvalidWithMsg(failText + JobSelectInfo.MSG_NOPATH, INVALID.UNKNOWN);
        }

        ts.NTS = NpcJobTerrainPlantHarvest.CreateNTS(npc, terrainPlant, null);
        return ts.RetValidWithMsg(doingText);
    }

    /// <summary>
    /// Builds the init struct from the NPC and plant block; ID -1 stands for no cut job, the same
    /// convention Save uses.
    /// </summary>
    public static NTS_NpcJobTerrainPlantHarvestInit CreateNTS(Npc npc, TerrainPlant terrainPlant, TerrainJobCutPlant terrainJob)
    {
        NTS_NpcJobTerrainPlantHarvestInit nts = new NTS_NpcJobTerrainPlantHarvestInit
        {
            NTS_NpcJobNpcInit = NTS_CreatureJobNpcInit.ConvertFrom(npc, terrainPlant.TerrainBlock),

            NTIdentityIDTerrainPlant = terrainPlant.NTIdentity.ID,
            NTIdentityIDTerrainJob = (terrainJob == null) ? -1 : terrainJob.NTIdentity.ID,
        };
        return nts;
    }

    /// <summary>
    /// Locks or unlocks the plant and cut job named in a struct without needing a job instance;
    /// targets that cannot be resolved are skipped.
    /// </summary>
    public static void LockNTS(NTS_NpcJobTerrainPlantHarvestInit nts, bool isLock)
    {
        Npc npc = NTIdentityManager.GetObjectAs<Npc>(nts.NTS_NpcJobNpcInit.NTIdentityID);
  
        TerrainPlant terrainPlant = NTIdentityManager.GetObjectAs<TerrainPlant>(nts.NTIdentityIDTerrainPlant);
        TerrainJobCutPlant terrainJob = NTIdentityManager.GetObjectAs<TerrainJobCutPlant>(nts.NTIdentityIDTerrainJob);

        if (terrainPlant != null)
        {
            terrainPlant.SetLockedNT(npc, isLock, npc.NTIdentity.OwnerID);
        }

        if (terrainJob != null)
        {
            terrainJob.SetLockedNT(npc, isLock, npc.NTIdentity.OwnerID);
        }
    }

    /// <summary>
    /// Counterpart of Load: stores the state and both IDs, with -1 when there is no cut job.
    /// </summary>
    public SaveNpcJobTerrainPlantHarvest Save()
    {
        SaveNpcJobTerrainPlantHarvest save = new SaveNpcJobTerrainPlantHarvest
        {
            ProgressState = ProgressState,

            NTIdentityIDTerrainPlant = TerrainPlant.NTIdentity.ID,
            NTIdentityIDTerrainJob = (TerrainJobCutPlant == null) ? -1 : TerrainJobCutPlant.NTIdentity.ID,
        };
        return save;
    }
}
