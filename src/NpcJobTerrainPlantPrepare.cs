/*
 * Runs an NPC job that walks a colonist to one plant slot of a planting zone, works the slot's
 * shared progress until it is prepared, and then spawns the plant there. SearchNpcJob or
 * CreateJobSelectInfo builds an init NTS for a usable slot. The server checks and rebuilds that
 * NTS in CheckNTSValidServer, and CreateFromNTS installs the job through ReInit, which locks the
 * slot. The server and client updates move ProgressState from GOINGTO_TERRAINBLOCK through
 * PREPARE_TERRAINBLOCK_PLANT to FINISHED. FinishJob undoes the worker registration and the lock,
 * and Save/Load keep the state and target across sessions.
 */
using UnityEngine;

public class NpcJobTerrainPlantPrepare : CreatureJob
{
	/// <summary>
	/// The slot this job works on, locked to CurrentNpc in ReInit and Load and unlocked in
	/// FinishJob.
	/// </summary>
	public PlantTerrainZoneTarget PlantTerrainZoneTarget;
	/// <summary>
	/// Only ever moves forward through the enum order, and is stored by Save.
	/// </summary>
	public PROGESSSTATE ProgressState = PROGESSSTATE.GOINGTO_TERRAINBLOCK;
	public NTProgressController NTProgressController = new NTProgressController();
	
	public enum PROGESSSTATE
	{
		GOINGTO_TERRAINBLOCK,
		PREPARE_TERRAINBLOCK_PLANT,
		FINISHED
	}
	
	public NpcJobTerrainPlantPrepare()
	{
		
	}
	
	/// <summary>
	/// Shared by every instance; it goes to base.ReInit and to each JobSelectInfo, so selection and
	/// the running job carry the same job type and planter icon.
	/// </summary>
	public static JobInfo NpcJobInfo = new JobInfo
	{
		TypeJob = typeof(NpcJobTerrainPlantPrepare),
		NpcJobIconType = NpcJobManager.NPCJOB_ICONTYPE.PLANTER
	};
	
	//##Init##
	protected void ReInit(Npc npc, NTS_NpcJobTerrainPlantPrepareInit nts)
	{
		// Runs before the lock below, which reads CurrentNpc and its owner ID.
		base.ReInit(npc, NpcJobInfo);
		InitNTSAndPath(nts.NTS_NpcJobNpcInit);
		
		PlantTerrainZoneTarget = new PlantTerrainZoneTarget(nts.NTS_PlantTerrainZoneTarget);
		
		//Lock
		PlantTerrainZoneTarget.SetLockedNT(CurrentNpc, true, CurrentNpc.NTIdentity.OwnerID);
	}
	
	/// <summary>
	/// ReInit is not called here, yet CurrentNpc is read below, so the job must already be bound to
	/// its NPC before Load runs.
	/// </summary>
	public void Load(SaveNpcJobTerrainPlantPrepare save)
	{
		ProgressState = save.ProgressState;
		PlantTerrainZoneTarget = new PlantTerrainZoneTarget();
		PlantTerrainZoneTarget.Load(save.SavePlantTerrainZoneTarget);
		//Lock
		PlantTerrainZoneTarget.SetLockedNT(CurrentNpc, true, CurrentNpc.NTIdentity.OwnerID);
		
		// The progress panel is restored only in the working state, filled with the slot's current
		// 0–1 progress. While walking it stays hidden until arrival.
		if(ProgressState == PROGESSSTATE.PREPARE_TERRAINBLOCK_PLANT)
			CurrentNpc.UIIconWorkProgressPanelScript.ReInitTrue(PlantTerrainZoneTarget.TerrainZonePlantSlot.NTProgressController.GetProgressValue01());
	}
	
	//##Description##
	public override string GetDescriptionFromJob()
	{
		// Gives null when the client copy is invalid and also in the FINISHED state.
		if(IsClientInvalid)
			return null;
		if(ProgressState == PROGESSSTATE.GOINGTO_TERRAINBLOCK)
		{
			// Both states use the allowed plant's item title and differ only in the language
			// entry.
			return LanguageManager.ReplaceValuesJob(LanguageManager.GetEntry("colonist_doing_plantplant00"),
				PlantTerrainZoneTarget.TerrainZonePlantSlot.TerrainZonePlants.ItemTerrainPlantAllowed.PSIItem.Title);
		}
		else if(ProgressState == PROGESSSTATE.PREPARE_TERRAINBLOCK_PLANT)
		{
			return LanguageManager.ReplaceValuesJob(LanguageManager.GetEntry("colonist_doing_plantplant01"),
				PlantTerrainZoneTarget.TerrainZonePlantSlot.TerrainZonePlants.ItemTerrainPlantAllowed.PSIItem.Title);
		}
		return null;
	}
	
	//##SERVER##
	
	public override void UpdateJobServer()
	{
		base.UpdateJobServer();
		// These are separate ifs, not else-ifs, so one tick can arrive, switch to preparing and
		// add progress at once, and finishing can end the job in that same call.
		if(ProgressState == PROGESSSTATE.GOINGTO_TERRAINBLOCK)
		{
			JobBase.STATUS_PROGRESSSTATE statusProgressState = UpdateNpcJobGoingToTerrainBlock();
			// On IS_INVALID the rest of the update is skipped. While still walking, control falls
			// through, but no later state block matches.
			if(statusProgressState == JobBase.STATUS_PROGRESSSTATE.IS_INVALID)
				return;
			else if(statusProgressState == JobBase.STATUS_PROGRESSSTATE.IS_READY)
			{
				CurrentNpc.NpcEffectController.Play(((ItemColonist)CurrentNpc.ItemCreature).PSIToolEffectInfoSeedPlant);
				
				// Registers this NPC as a worker on the slot's progress controller, keyed by the
				// terrain block's NT ID. FinishJob removes it again if the job ends unfinished.
				NpcAttributeManager.NTProgressControllerAddWorkerServer(NTIdentityManager.GetTerrainBlockNTID(PlantTerrainZoneTarget.TerrainZonePlantSlot.TerrainBlock),
					PlantTerrainZoneTarget.TerrainZonePlantSlot.NTProgressController, NpcAttributeManager.NTP_OBJECTTYPE.TERRAINZONE_PLANTSLOT);
				CurrentNpc.UIIconWorkProgressPanelScript.ReInitTrue(PlantTerrainZoneTarget.TerrainZonePlantSlot.NTProgressController.GetProgressValue01());
				ProgressState = PROGESSSTATE.PREPARE_TERRAINBLOCK_PLANT;
			}
		}
		
		if(ProgressState == PROGESSSTATE.PREPARE_TERRAINBLOCK_PLANT)
		{
			// The farmer speed module advances the slot's shared controller and reports when it is
			// complete.
			bool Finished = CurrentNpc.NpcAttributeController.NpcAttributeSpeedModuleFarmer.UpdateProgressServer(PlantTerrainZoneTarget.TerrainZonePlantSlot.NTProgressController, NTTimeManager.NTTimeGame);
			CurrentNpc.UIIconWorkProgressPanelScript.SetFillAmount(PlantTerrainZoneTarget.TerrainZonePlantSlot.NTProgressController.GetProgressValue01());
			
			if(Finished)
			{
				// FINISHED is set before the plant spawns, so the block below ends the job in this
				// same update.
				ProgressState = PROGESSSTATE.FINISHED;
				MainManager.TerrainManager.TerrainPlantManager.NTTerrainPlantSpawnZoneServer(CurrentNpc, PlantTerrainZoneTarget.TerrainZonePlantSlot);
			}
		}
		
		if(ProgressState == PROGESSSTATE.FINISHED)
		{
			// Because ProgressState is already FINISHED, a following FinishJob skips the worker
			// removal.
			NpcJobManager.FinishJobServer(CurrentCreature, JOB_FINISHREASON_FINISHED);
		}
	}
	
	//##CLIENT##
	
	public override void UpdateJobClient()
	{
		base.UpdateJobClient();
		// Once the job is invalid on the client, nothing below runs, including the panel updates.
		if(CheckClientInvalid())
			return;
		
		if(ProgressState == PROGESSSTATE.GOINGTO_TERRAINBLOCK)
		{
			// Mirrors the server transition but does not register a worker. The client never sets
			// FINISHED and stays in preparing until the server ends the job.
			JobBase.STATUS_PROGRESSSTATE statusProgressState = UpdateNpcJobGoingToTerrainBlock();
			if(statusProgressState == JobBase.STATUS_PROGRESSSTATE.IS_INVALID)
				return;
			else if(statusProgressState == JobBase.STATUS_PROGRESSSTATE.IS_READY)
			{
				CurrentNpc.NpcEffectController.Play(((ItemColonist)CurrentNpc.ItemCreature).PSIToolEffectInfoSeedPlant);
				CurrentNpc.UIIconWorkProgressPanelScript.ReInitTrue(PlantTerrainZoneTarget.TerrainZonePlantSlot.NTProgressController.GetProgressValue01());
				ProgressState = PROGESSSTATE.PREPARE_TERRAINBLOCK_PLANT;
			}
		}
		
		if(ProgressState == PROGESSSTATE.PREPARE_TERRAINBLOCK_PLANT)
		{
			// The client only animates progress, and the returned value is not used.
			CurrentNpc.NpcAttributeController.NpcAttributeSpeedModuleFarmer.UpdateProgressClient(PlantTerrainZoneTarget.TerrainZonePlantSlot.NTProgressController, NTTimeManager.NTTimeGame);
			CurrentNpc.UIIconWorkProgressPanelScript.SetFillAmount(PlantTerrainZoneTarget.TerrainZonePlantSlot.NTProgressController.GetProgressValue01());
		}
	}
	
	/// <summary>
	/// Invalid stays invalid. A target that fails its own client check marks the whole job invalid
	/// before the base check.
	/// </summary>
	protected override bool CheckClientInvalid()
	{
		if(IsClientInvalid)
				return true;
		
		if(PlantTerrainZoneTarget.CheckClientInvalid())
			SetIsClientInvalid();
		
		return base.CheckClientInvalid();
	}
	
	/// <summary>
	/// Returns null when the job can go on. A missing plant item is checked before a missing zone,
	/// so it takes priority as the finish reason.
	/// </summary>
	public override JobFinishReason CheckIfJobAlreadyValidServer()
	{	
		if(PlantTerrainZoneTarget.NPC_CheckAlreadyValidItemNullServer())
			return JOB_FINISHREASON_PLANTZONE_NULL;
		
		if(PlantTerrainZoneTarget.NPC_CheckAlreadyValidServer())
			return JOB_FINISHREASON_NOZONE;
		
		return null;
	}
	
	/// <summary>
	/// The cleanup runs for every finish reason: drop any held container, hide the progress panel,
	/// stop the tool effect.
	/// </summary>
	public override void FinishJob(JobFinishReason npcJobFinishReason, JobBase nextJob)
	{
		base.FinishJob(npcJobFinishReason, nextJob);
		CurrentNpc.NpcItemUseController.DropDownItemContainer();
		CurrentNpc.UIIconWorkProgressPanelScript.ReInitFalse();
		CurrentNpc.NpcEffectController.Stop();
		
		//Check ProgressState
		if(ProgressState != PROGESSSTATE.FINISHED
			&& npcJobFinishReason != JOB_FINISHREASON_PLANTZONE_NULL
			&& NTSettings.IsServer())
		{
			NpcAttributeManager.NTProgressControllerRemoveWorkerServer(NTIdentityManager.GetTerrainBlockNTID(PlantTerrainZoneTarget.TerrainZonePlantSlot.TerrainBlock),
				PlantTerrainZoneTarget.TerrainZonePlantSlot.NTProgressController, NpcAttributeManager.NTP_OBJECTTYPE.TERRAINZONE_PLANTSLOT);
		}
		
		// Clears the farmer module's state so it does not carry into the next job.
		CurrentNpc.NpcAttributeController.NpcAttributeSpeedModuleFarmer.Clear();
		
		
		// Releases the lock taken in ReInit or Load, last, after the slot was used above.
		PlantTerrainZoneTarget.SetLockedNT(CurrentNpc, false, CurrentNpc.NTIdentity.OwnerID);
	}
	
	//##NTS##
	
	public static NpcJobTerrainPlantPrepare CreateFromNTS(NTS_NpcJobTerrainPlantPrepareInit nts)
	{
		Npc npc = NTIdentityManager.GetObjectAs<Npc>(nts.NTS_NpcJobNpcInit.NTIdentityID);
		// Ends any current job first, with the last finish reason decoded from its stored index,
		// and only then installs the new job.
		npc.NpcJobController.SetNewNpcJob(null, JobBase.GetJobFinishReasonOfIndex(nts.NTS_NpcJobNpcInit.LastFinishReason));
		
		NpcJobTerrainPlantPrepare npcJob = new NpcJobTerrainPlantPrepare();
		npcJob.ReInit(npc, nts);
		
		npc.NpcJobController.SetNewNpcJob(npcJob, null);
		
		return npcJob;
	}
	
	/// <summary>
	/// Checks run from general creature checks, through target, plant item, prepare state, fire and
	/// marking, to the path. On success, nts is replaced by one rebuilt from server state, so the
	/// caller keeps the server's version and not the incoming one.
	/// </summary>
	public static bool CheckNTSValidServer(ref NTS_NpcJobTerrainPlantPrepareInit nts, ref JVF.INVALID invalid, int ownerID)
	{
		Npc npc = NTIdentityManager.GetObjectAs<Npc>(nts.NTS_NpcJobNpcInit.NTIdentityID);
		
		//General Creature Checking
		if(!JVF.CheckCreatureGeneralValid(npc, ownerID, nts.GetType(), ref invalid, false))
			return false;
		
		if(!JVF.CheckNTS_PlantTerrainZoneTargetValid(npc, nts.NTS_PlantTerrainZoneTarget, ref invalid))
			return false;
		
		PlantTerrainZoneTarget plantTerrainZoneTarget = new PlantTerrainZoneTarget(nts.NTS_PlantTerrainZoneTarget);
		// This and the next three checks return false without setting invalid.
		if(plantTerrainZoneTarget.TerrainZonePlantSlot.TerrainZonePlants.ItemTerrainPlantAllowed == null)
			return false;
		
		if(!plantTerrainZoneTarget.TerrainZonePlantSlot.IsPrepareValid())
			return false;
		
		bool flag_isfireBlock = FireManager.IsFireBlock(plantTerrainZoneTarget.TerrainZonePlantSlot.TerrainBlock);
		if(flag_isfireBlock)
			return false;
		
		bool flag_isNotMarkedAllowed = NpcJobTerrainPlantHarvest.IsNotMarkedAllowed(plantTerrainZoneTarget.TerrainZonePlantSlot);
		if(flag_isNotMarkedAllowed)
			return false;
		
		if(!JVF.CheckNTSPathNavigatorInitValid(nts.NTS_NpcJobNpcInit.NTS_PathNavigatorInit, npc.NpcMoveController.TPNL, ref invalid))
			return false;
		
		nts = CreateNTS(npc, plantTerrainZoneTarget);
		
		return true;
	}
	
	//##JobSelectInfo##
	
	public static JobSelectInfo SearchNpcJob(Npc npc, TerrainZonePlants terrainZone)
	{
		// Asks the zone for a slot to prepare, chosen from the NPC's current block, its path
		// navigator and its owner for coop sharing. The slot is then checked again in full by
		// CreateJobSelectInfo.
		TerrainZonePlantSlot terrainZonePlantSlot = terrainZone.TryGetTerrainZonePlantSlotToPrepareNTCoop(
			npc.NpcMoveController.GetCurrentTerrainBlock(), npc.NpcMoveController.TPNL, npc.NTIdentity.OwnerID);
			
		if(terrainZonePlantSlot != null)
			return CreateJobSelectInfo(npc, terrainZonePlantSlot.TerrainBlock);
		
		return JobSelectInfo.Null();
	}
	
	/// <summary>
	/// Finds the same kind of slot but returns a clean-ground selection for its block instead of a
	/// planting job.
	/// </summary>
	public static JobSelectInfo SerchNpcJobCleanGround(Npc npc, TerrainZonePlants terrainZone)
	{
		TerrainZonePlantSlot terrainZonePlantSlot = terrainZone.TryGetTerrainZonePlantSlotToPrepareNTCoop(
			npc.NpcMoveController.GetCurrentTerrainBlock(), npc.NpcMoveController.TPNL, npc.NTIdentity.OwnerID);
		if(terrainZonePlantSlot == null)
			return JobSelectInfo.Null();
		
		return NpcJobBuildComponentAction.CreateJobSelectInfoCleanGround(npc, terrainZonePlantSlot.TerrainBlock,
			null, NpcJobBuildComponentAction.CHECK_TYPE.NORMAL, false);
	}
	
	/// <summary>
	/// Early failures such as no slot, no sharing or a slot not ready to prepare give RetNull with
	/// no message. Later failures give an invalid entry with the plant title plus a reason. A valid
	/// entry attaches the init NTS.
	/// </summary>
	public static JobSelectInfo CreateJobSelectInfo(Npc npc, TerrainBlock terrainBlock)
	{
		JobSelectInfo jobSelectInfo = new JobSelectInfo(NpcJobInfo);
		TerrainZonePlantSlot targetTerrainZonePlantSlot = MainManager
			.TerrainZoneManager.GetTerrainZonePlantSlotOnTerrainBlock(terrainBlock);
		
		if(targetTerrainZonePlantSlot == null)
			return jobSelectInfo.RetNull();
		
		//Check plantslot and npc are shared
		if(!NTCoop.IsShared(NTCoop.SHARE_TYPE.TERRAINZONE_PLANTS, npc.NTIdentity.OwnerID, targetTerrainZonePlantSlot.TerrainZonePlants.NTIdentity.OwnerID))
			return jobSelectInfo.RetNull();
		
		string ret = LanguageManager.GetEntry("colonist_job_plant_command");
		string inval = LanguageManager.GetEntry("colonist_job_plant_command_invalid");
		
		if(targetTerrainZonePlantSlot.TerrainZonePlants.ItemTerrainPlantAllowed == null)
			return jobSelectInfo.RetInvalidWithMsg(inval+JobSelectInfo.MSG_NO_PLANT_SELECTED, JVF.INVALID.UNKNOWN);
		
		if(targetTerrainZonePlantSlot.TerrainZonePlants.BCMForbidController.IsForbid)
			return jobSelectInfo.RetInvalidWithMsg(inval+JobSelectInfo.MSG_FORBIDDEN, JVF.INVALID.UNKNOWN);
		
		if(!targetTerrainZonePlantSlot.IsPrepareValid())
			return jobSelectInfo.RetNull();
		
		string itemTerrainPlantAllowedTitleTrans = targetTerrainZonePlantSlot.TerrainZonePlants.ItemTerrainPlantAllowed.PSIItem.Title;
		ret = LanguageManager.ReplaceValues(ret, itemTerrainPlantAllowedTitleTrans);
		
		// Enemies within 10 units of the block position, for the NPC's owner, block the job.
		if(AISF.CheckEnemiesNearby(npc.NTIdentity.OwnerID, (Vector3)targetTerrainZonePlantSlot.TerrainBlock.TerrainBlockIndex, 10f))
			return jobSelectInfo.RetInvalidWithMsg(ret+JobSelectInfo.MSG_ENEMIES_IN_NEAR, JVF.INVALID.UNKNOWN);
		
		bool flag_isNotMarkedAllowed = NpcJobTerrainPlantHarvest.IsNotMarkedAllowed(targetTerrainZonePlantSlot);
		if(flag_isNotMarkedAllowed)
			return jobSelectInfo.RetInvalidWithMsg(ret+JobSelectInfo.MSG_BLOCKED, JVF.INVALID.UNKNOWN);
		
		//TerrainZone must be reachable
		bool flag_isNPCPathValid = TerrainPathManager.IsTerrainPathValidOnly(npc.NpcMoveController, targetTerrainZonePlantSlot.TerrainBlock);
		if(!flag_isNPCPathValid)
			return jobSelectInfo.RetInvalidWithMsg(ret+JobSelectInfo.MSG_NOPATH, JVF.INVALID.UNKNOWN);
		
		// The message names whatever currently holds the lock.
		if(targetTerrainZonePlantSlot.IsLocked())
			return jobSelectInfo.RetInvalidWithMsg(ret+JobSelectInfo.MSG_USED(targetTerrainZonePlantSlot.GetLockedObject()), JVF.INVALID.UNKNOWN);
			
		bool flag_isfireBlock = FireManager.IsFireBlock(targetTerrainZonePlantSlot.TerrainBlock);
		if(flag_isfireBlock)
			return jobSelectInfo.RetInvalidWithMsg(ret+JobSelectInfo.MSG_BURNED_GROUND, JVF.INVALID.TOO_DIRTY);
		
		// The NTS is built only after all checks pass, so invalid entries carry none.
		jobSelectInfo.NTS = CreateNTS(npc, new PlantTerrainZoneTarget(targetTerrainZonePlantSlot));
		
		return jobSelectInfo.RetValidWithMsg(ret);
	}
	
	public static NTS_NpcJobTerrainPlantPrepareInit CreateNTS(Npc npc, PlantTerrainZoneTarget plantTerrainZoneTarget)
	{
		return new NTS_NpcJobTerrainPlantPrepareInit
		{
			NTS_NpcJobNpcInit = NTS_CreatureJobNpcInit.ConvertFrom(npc, plantTerrainZoneTarget.TerrainZonePlantSlot.TerrainBlock),
			NTS_PlantTerrainZoneTarget = plantTerrainZoneTarget.ConvertToNTS()
		};
	}
	
	/// <summary>
	/// Resolves the NPC from the NTS and locks or unlocks its target slot for that NPC's owner,
	/// without building a job.
	/// </summary>
	public static void LockNTS(NTS_NpcJobTerrainPlantPrepareInit nts, bool isLock)
	{
		Npc npc = NTIdentityManager.GetObjectAs<Npc>(nts.NTS_NpcJobNpcInit.NTIdentityID);
		
		NTS_PlantTerrainZoneTarget.LockNTS(nts.NTS_PlantTerrainZoneTarget, npc, isLock, npc.NTIdentity.OwnerID);
	}
	
	//##Save & Load##
	public SaveNpcJobTerrainPlantPrepare Save()
	{
		// Stores only the state and the target; the NPC binding and path are not part of this
		// save.
		return new SaveNpcJobTerrainPlantPrepare()
		{
			ProgressState = ProgressState,
			SavePlantTerrainZoneTarget = PlantTerrainZoneTarget.Save()
		};
	}
}
