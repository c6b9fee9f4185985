/*
 * Builds and re-validates NPC jobs for special buildings: radio calls, opening and luring with
 * animal cages, entertainment, and building and boarding a space program. Each public
 * CreateJobSelectInfo method runs an ordered chain of checks on the target component. A RetNull
 * result means no job at all. A RetInvalidWithMsg result returns the localized command text plus a
 * reason. If every check passes, the method finds a standing block, confirms a path, stores an NTS
 * from CreateNTS and returns RetValidWithMsg. Each private CheckNTSValid method takes that NTS by
 * ref, looks the creature and component up again by NTIdentity ID, runs matching checks, and on
 * success overwrites the NTS with one rebuilt from the stored path target and end rotation.
 */
using System;
using UnityEngine;

public partial class NpcJobBuildComponentAction : CreatureJob
{
	/// <summary>
	/// Client-side builder for a radio-call job. RetNull hides the option entirely,
	/// RetInvalidWithMsg shows it greyed out with a reason, and RetValidWithMsg offers it. Only a
	/// STATION radio with a pending call for its owner produces anything visible.
	/// </summary>
	public static JobSelectInfo CreateJobSelectInfoRadioComponent(Creature creature, BuildComponent buildComponent, NpcJobBuildComponentAction.CHECK_TYPE checkType = NpcJobBuildComponentAction.CHECK_TYPE.NORMAL, bool isPlayerCommand = false)
	{
		JobSelectInfo jobSelectInfo = new JobSelectInfo(NpcJobBuildComponentAction.NpcJobInfoMakeRadioCall);
		BuildComponentRadioComponent buildComponentRadioComponent = buildComponent as BuildComponentRadioComponent;
		if (buildComponentRadioComponent == null)
		{
			return jobSelectInfo.RetNull();
		}
		if (buildComponentRadioComponent.Type != BuildComponentRadioComponent.TYPE.STATION)
		{
			return jobSelectInfo.RetNull();
		}
		// Pending calls are looked up by the station's OwnerID, not by the creature, so the option
		// depends on who owns the radio.
		if (!AIRadioMessageManager.IsMakeRadioCall(buildComponentRadioComponent.NTIdentity.OwnerID))
		{
			return jobSelectInfo.RetNull();
		}
		int radioCallID = -1;
		// radioCallID is filled by the manager and travels as the job ID in the NTS, so the server
		// receives which call to place. It stays -1 only when the lookup fills nothing.
		AIRadioMessageManager.MAKE_CALL_RETURN_TYPE makeRadioCallFirstID = AIRadioMessageManager.GetMakeRadioCallFirstID(buildComponentRadioComponent.NTIdentity.OwnerID, ref radioCallID);
		// Only these two results drop the job. NOT_ENOUGH_CURRENCY falls through and is reported
		// further down, after the device checks. So a radio with no power and too little currency
		// shows the no-power reason first.
		if (makeRadioCallFirstID == AIRadioMessageManager.MAKE_CALL_RETURN_TYPE.NOTHING_FOUND || makeRadioCallFirstID == AIRadioMessageManager.MAKE_CALL_RETURN_TYPE.AIPLAYER_NOT_EXISTS)
		{
			return jobSelectInfo.RetNull();
		}
		// This localized text is the prefix of every message returned below, with each reason
		// appended to it.
		string entry = LanguageManager.GetEntry("colonist_job_make_radiocall_00");
		if (buildComponentRadioComponent.IsLocked())
		{
			// MSG_USED is given the object holding the lock, so the message can name who is using
			// the radio.
			return jobSelectInfo.RetInvalidWithMsg(entry + JobSelectInfo.MSG_USED(buildComponentRadioComponent.GetLockedObject()), JVF.INVALID.UNKNOWN);
		}
		if (buildComponentRadioComponent.BCM.IsOverPowered())
		{
			return jobSelectInfo.RetInvalidWithMsg(entry + JobSelectInfo.MSG_OVERPOWERED, JVF.INVALID.UNKNOWN);
		}
		if (!buildComponentRadioComponent.BCM.IsPowerValid())
		{
			return jobSelectInfo.RetInvalidWithMsg(entry + JobSelectInfo.MSG_NO_POWER, JVF.INVALID.UNKNOWN);
		}
		if (!buildComponentRadioComponent.BCM.IsFuelValid())
		{
			// Fuel is the only failure here that carries its own JVF code, NO_FUEL. Every other
			// failure uses UNKNOWN.
			return jobSelectInfo.RetInvalidWithMsg(entry + JobSelectInfo.MSG_NO_FUEL, JVF.INVALID.NO_FUEL);
		}
		if (!buildComponentRadioComponent.BCM.BCMEffectTypeController.CheckIsFunctional())
		{
			return jobSelectInfo.RetInvalidWithMsg(entry + JobSelectInfo.MSG_NOT_WORKING, JVF.INVALID.UNKNOWN);
		}
		if (!buildComponentRadioComponent.IsAntennaValid())
		{
			return jobSelectInfo.RetInvalidWithMsg(entry + JobSelectInfo.MSG_NO_ANTENNA, JVF.INVALID.UNKNOWN);
		}
		if (makeRadioCallFirstID == AIRadioMessageManager.MAKE_CALL_RETURN_TYPE.NOT_ENOUGH_CURRENCY)
		{
			return jobSelectInfo.RetInvalidWithMsg(entry + JobSelectInfo.MSG_NOT_ENOUGH_CURRENCY, JVF.INVALID.UNKNOWN);
		}
		// The value starts at -1 and is written by the ref call. The same block and rotation are
		// stored in the NTS, and the server check later rebuilds the job from them.
		float endRotation = -1f;
		TerrainBlock validTerrainBlockForNpcJobActionDo = buildComponent.GetValidTerrainBlockForNpcJobActionDo(Creature.TryGetMoveControllerOfCreature(creature), ref endRotation);
		// The path is checked from the creature's current move controller to the chosen block. A
		// block with no valid path turns into the no-path message rather than a hidden job.
		if (!TerrainPathManager.IsTerrainPathValidOnly(Creature.TryGetMoveControllerOfCreature(creature), validTerrainBlockForNpcJobActionDo))
		{
			return jobSelectInfo.RetInvalidWithMsg(entry + JobSelectInfo.MSG_NOPATH, JVF.INVALID.UNKNOWN);
		}
		// The call ID found above becomes the job ID, which is how the chosen call reaches the
		// server side.
		jobSelectInfo.NTS = NpcJobBuildComponentAction.CreateNTS(creature, buildComponent, NpcJobBuildComponentAction.TYPE.MAKE_RADIOCALL, checkType, radioCallID, validTerrainBlockForNpcJobActionDo, endRotation, false);
		return jobSelectInfo.RetValidWithMsg(entry);
	}

	private static bool CheckNTSValidServerOpenCloseCage(ref NTS_NpcJobBuildComponentActionInit nts, ref JVF.INVALID invalid, int ownerID)
	{
		Creature creature = NTIdentityManager.GetObjectAs<Creature>(nts.NTS_NpcJobNpcInit.NTIdentityID);
		BuildComponentAnimalCage buildComponentAnimalCage = NTIdentityManager.GetObjectAs<BuildComponentAnimalCage>(nts.NTIdentityIDBuildComponent);
		// CheckType travels in the NTS as a number and is cast back here. NORMAL runs the full
		// general creature check, and any other value runs the variant that ignores combat.
		NpcJobBuildComponentAction.CHECK_TYPE checkType = (NpcJobBuildComponentAction.CHECK_TYPE)nts.CheckType;
		if (checkType == NpcJobBuildComponentAction.CHECK_TYPE.NORMAL)
		{
			if (!JVF.CheckCreatureGeneralValid(creature, ownerID, nts.GetType(), ref invalid, false))
			{
				return false;
			}
		}
		else if (!JVF.CheckCreatureGeneralValidIgnoreCombat(creature, ownerID, nts.GetType(), ref invalid, false))
		{
			return false;
		}
		if (!JVF.CheckBuildComponentValid(creature, buildComponentAnimalCage, ref invalid, true))
		{
			return false;
		}
		if (!JVF.CheckBuildComponentBCMValid(buildComponentAnimalCage, ref invalid))
		{
			return false;
		}
		// These three conditions mirror the ones that make the client builder return RetNull: the
		// cage must be closed, its WantValue must be true, and the component must not be
		// forbidden.
		if (!buildComponentAnimalCage.IsCageClosed())
		{
			return false;
		}
		if (!buildComponentAnimalCage.WantBoolTenseMechanism.WantValue)
		{
			return false;
		}
		if (buildComponentAnimalCage.BCM.IsForbid())
		{
			return false;
		}
		// The path data sent in the NTS is checked against the creature's own TPNL before the job
		// is accepted.
		if (!JVF.CheckNTSPathNavigatorInitValid(nts.NTS_NpcJobNpcInit.NTS_PathNavigatorInit, Creature.TryGetMoveControllerOfCreature(creature).TPNL, ref invalid))
		{
			return false;
		}
		// The NTS is replaced with one built from the server-side objects, keeping the sent type,
		// job ID, target block, end rotation and player-command flag.
		nts = NpcJobBuildComponentAction.CreateNTS(creature, buildComponentAnimalCage, (NpcJobBuildComponentAction.TYPE)nts.Type, checkType, nts.JobID, NTS_PathNavigatorInit.ConvertToTerrainBlockTarget(nts.NTS_NpcJobNpcInit.NTS_PathNavigatorInit), nts.NTS_NpcJobNpcInit.NTS_PathNavigatorInit.EndRotation, nts.IsPlayerCommand);
		return true;
	}

	/// <summary>
	/// The job only appears for a closed cage whose WantBoolTenseMechanism.WantValue is true. Later
	/// failures show as invalid with a reason.
	/// </summary>
	public static JobSelectInfo CreateJobSelectInfoOpenCage(Creature creature, BuildComponent buildComponent, NpcJobBuildComponentAction.CHECK_TYPE checkType = NpcJobBuildComponentAction.CHECK_TYPE.NORMAL, bool isPlayerCommand = false)
	{
		JobSelectInfo jobSelectInfo = new JobSelectInfo(NpcJobBuildComponentAction.NpcJobInfoOpenCloseCage);
		BuildComponentAnimalCage buildComponentAnimalCage = buildComponent as BuildComponentAnimalCage;
		if (buildComponentAnimalCage == null)
		{
			return jobSelectInfo.RetNull();
		}
		if (!buildComponentAnimalCage.IsCageClosed())
		{
			return jobSelectInfo.RetNull();
		}
		if (!buildComponentAnimalCage.WantBoolTenseMechanism.WantValue)
		{
			return jobSelectInfo.RetNull();
		}
		string entry = LanguageManager.GetEntry("colonist_job_interaction_animalcage_open_command");
		// The reason CheckOwner writes into the shared JVF.DEAD_INVALID is not read here. The
		// message and code below are fixed.
		if (!JVF.CheckOwner(creature, buildComponent, ref JVF.DEAD_INVALID))
		{
			return jobSelectInfo.RetInvalidWithMsg(entry + JobSelectInfo.MSG_NOMAIN, JVF.INVALID.UNKNOWN);
		}
		if (buildComponentAnimalCage.IsLocked())
		{
			return jobSelectInfo.RetInvalidWithMsg(entry + JobSelectInfo.MSG_USED(buildComponentAnimalCage.GetLockedObject()), JVF.INVALID.UNKNOWN);
		}
		if (buildComponentAnimalCage.BCM.IsOverPowered())
		{
			return jobSelectInfo.RetInvalidWithMsg(entry + JobSelectInfo.MSG_OVERPOWERED, JVF.INVALID.UNKNOWN);
		}
		if (!buildComponentAnimalCage.BCM.IsPowerValid())
		{
			return jobSelectInfo.RetInvalidWithMsg(entry + JobSelectInfo.MSG_NO_POWER, JVF.INVALID.UNKNOWN);
		}
		if (!buildComponentAnimalCage.BCM.IsFuelValid())
		{
			return jobSelectInfo.RetInvalidWithMsg(entry + JobSelectInfo.MSG_NO_FUEL, JVF.INVALID.NO_FUEL);
		}
		if (buildComponentAnimalCage.BCM.IsForbid())
		{
			return jobSelectInfo.RetInvalidWithMsg(entry + JobSelectInfo.MSG_FORBIDDEN, JVF.INVALID.UNKNOWN);
		}
		if (!buildComponentAnimalCage.BCM.BCMEffectTypeController.CheckIsFunctional())
		{
			return jobSelectInfo.RetInvalidWithMsg(entry + JobSelectInfo.MSG_NOT_WORKING, JVF.INVALID.UNKNOWN);
		}
		float endRotation = -1f;
		// The standing block is looked up at the cage's TERRAINBLOCK_DO_INDEX_CONTROL index, the
		// same index the lure job uses, so both jobs send the creature to that spot.
		TerrainBlock validTerrainBlockForNpcJobActionDoAtIndex = buildComponent.GetValidTerrainBlockForNpcJobActionDoAtIndex(Creature.TryGetMoveControllerOfCreature(creature), buildComponentAnimalCage.TERRAINBLOCK_DO_INDEX_CONTROL, ref endRotation);
		if (!TerrainPathManager.IsTerrainPathValidOnly(Creature.TryGetMoveControllerOfCreature(creature), validTerrainBlockForNpcJobActionDoAtIndex))
		{
			return jobSelectInfo.RetInvalidWithMsg(entry + JobSelectInfo.MSG_NOPATH, JVF.INVALID.UNKNOWN);
		}
		// A cage job needs no extra data, so the job ID is always 0.
		jobSelectInfo.NTS = NpcJobBuildComponentAction.CreateNTS(creature, buildComponent, NpcJobBuildComponentAction.TYPE.OPEN_CLOSE_CAGE, checkType, 0, validTerrainBlockForNpcJobActionDoAtIndex, endRotation, false);
		return jobSelectInfo.RetValidWithMsg(entry);
	}

	private static bool CheckNTSValidServerLureAnimal(ref NTS_NpcJobBuildComponentActionInit nts, ref JVF.INVALID invalid, int ownerID)
	{
		// Unlike the open-cage check, the actor here is resolved as an Npc, matching the Npc
		// parameter of the lure builder.
		Npc npc = NTIdentityManager.GetObjectAs<Npc>(nts.NTS_NpcJobNpcInit.NTIdentityID);
		BuildComponentAnimalCage buildComponentAnimalCage = NTIdentityManager.GetObjectAs<BuildComponentAnimalCage>(nts.NTIdentityIDBuildComponent);
		NpcJobBuildComponentAction.CHECK_TYPE checkType = (NpcJobBuildComponentAction.CHECK_TYPE)nts.CheckType;
		if (checkType == NpcJobBuildComponentAction.CHECK_TYPE.NORMAL)
		{
			if (!JVF.CheckCreatureGeneralValid(npc, ownerID, nts.GetType(), ref invalid, false))
			{
				return false;
			}
		}
		else if (!JVF.CheckCreatureGeneralValidIgnoreCombat(npc, ownerID, nts.GetType(), ref invalid, false))
		{
			return false;
		}
		if (!JVF.CheckBuildComponentValid(npc, buildComponentAnimalCage, ref invalid, true))
		{
			return false;
		}
		if (!JVF.CheckBuildComponentBCMValid(buildComponentAnimalCage, ref invalid))
		{
			return false;
		}
		// This check requires the opposite cage state from the open-cage check: the cage must be
		// open, hold a lure item, pass IsOverMax and have a free feed slot.
		if (buildComponentAnimalCage.IsAnimalLocked)
		{
			return false;
		}
		if (buildComponentAnimalCage.Type != BuildComponentAnimalCage.TYPE.LURE)
		{
			return false;
		}
		if (buildComponentAnimalCage.IsCageClosed())
		{
			return false;
		}
		if (buildComponentAnimalCage.ItemAnimalLure == null)
		{
			return false;
		}
		if (!buildComponentAnimalCage.IsOverMax())
		{
			return false;
		}
		if (buildComponentAnimalCage.IsFeedSlotLocked())
		{
			return false;
		}
		if (buildComponentAnimalCage.BCM.IsForbid())
		{
			return false;
		}
		// Only after every cage condition passes is the sent path checked against the Npc's TPNL.
		if (!JVF.CheckNTSPathNavigatorInitValid(nts.NTS_NpcJobNpcInit.NTS_PathNavigatorInit, Creature.TryGetMoveControllerOfCreature(npc).TPNL, ref invalid))
		{
			return false;
		}
		nts = NpcJobBuildComponentAction.CreateNTS(npc, buildComponentAnimalCage, (NpcJobBuildComponentAction.TYPE)nts.Type, checkType, nts.JobID, NTS_PathNavigatorInit.ConvertToTerrainBlockTarget(nts.NTS_NpcJobNpcInit.NTS_PathNavigatorInit), nts.NTS_NpcJobNpcInit.NTS_PathNavigatorInit.EndRotation, nts.IsPlayerCommand);
		return true;
	}

	public static JobSelectInfo CreateJobSelectInfoLureAnimal(Npc npc, BuildComponent buildComponent, NpcJobBuildComponentAction.CHECK_TYPE checkType = NpcJobBuildComponentAction.CHECK_TYPE.NORMAL, bool isPlayerCommand = false)
	{
		JobSelectInfo jobSelectInfo = new JobSelectInfo(NpcJobBuildComponentAction.NpcJobInfoLureAnimal);
		BuildComponentAnimalCage buildComponentAnimalCage = buildComponent as BuildComponentAnimalCage;
		if (buildComponentAnimalCage == null)
		{
			return jobSelectInfo.RetNull();
		}
		// An animal-locked cage or one of another type hides the job. A closed lure cage stays
		// visible but invalid, with the cage-closed message.
		if (buildComponentAnimalCage.IsAnimalLocked)
		{
			return jobSelectInfo.RetNull();
		}
		if (buildComponentAnimalCage.Type != BuildComponentAnimalCage.TYPE.LURE)
		{
			return jobSelectInfo.RetNull();
		}
		string entry = LanguageManager.GetEntry("colonist_job_interaction_animalcage_lure_command");
		if (!JVF.CheckOwner(npc, buildComponent, ref JVF.DEAD_INVALID))
		{
			return jobSelectInfo.RetInvalidWithMsg(entry + JobSelectInfo.MSG_NOMAIN, JVF.INVALID.UNKNOWN);
		}
		if (buildComponentAnimalCage.IsCageClosed())
		{
			return jobSelectInfo.RetInvalidWithMsg(entry + JobSelectInfo.MSG_CAGE_CLOSED, JVF.INVALID.UNKNOWN);
		}
		if (buildComponentAnimalCage.ItemAnimalLure == null)
		{
			return jobSelectInfo.RetInvalidWithMsg(entry + JobSelectInfo.MSG_NOTHING_SELECTED, JVF.INVALID.UNKNOWN);
		}
		// A false IsOverMax is reported with the not-enough-item message.
		if (!buildComponentAnimalCage.IsOverMax())
		{
			return jobSelectInfo.RetInvalidWithMsg(entry + JobSelectInfo.MSG_NOT_ENOUGH_ITEM, JVF.INVALID.UNKNOWN);
		}
		if (buildComponentAnimalCage.IsLocked())
		{
			return jobSelectInfo.RetInvalidWithMsg(entry + JobSelectInfo.MSG_USED(buildComponentAnimalCage.GetLockedObject()), JVF.INVALID.UNKNOWN);
		}
		// Two separate locks are checked, the whole component and its feed slot. Each message
		// names the object that holds that particular lock.
		if (buildComponentAnimalCage.IsFeedSlotLocked())
		{
			return jobSelectInfo.RetInvalidWithMsg(entry + JobSelectInfo.MSG_USED(buildComponentAnimalCage.GetFeedSlotLockedObject()), JVF.INVALID.UNKNOWN);
		}
		if (buildComponentAnimalCage.BCM.IsOverPowered())
		{
			return jobSelectInfo.RetInvalidWithMsg(entry + JobSelectInfo.MSG_OVERPOWERED, JVF.INVALID.UNKNOWN);
		}
		if (!buildComponentAnimalCage.BCM.IsPowerValid())
		{
			return jobSelectInfo.RetInvalidWithMsg(entry + JobSelectInfo.MSG_NO_POWER, JVF.INVALID.UNKNOWN);
		}
		if (!buildComponentAnimalCage.BCM.IsFuelValid())
		{
			return jobSelectInfo.RetInvalidWithMsg(entry + JobSelectInfo.MSG_NO_FUEL, JVF.INVALID.NO_FUEL);
		}
		if (buildComponentAnimalCage.BCM.IsForbid())
		{
			return jobSelectInfo.RetInvalidWithMsg(entry + JobSelectInfo.MSG_FORBIDDEN, JVF.INVALID.UNKNOWN);
		}
		if (!buildComponentAnimalCage.BCM.BCMEffectTypeController.CheckIsFunctional())
		{
			return jobSelectInfo.RetInvalidWithMsg(entry + JobSelectInfo.MSG_NOT_WORKING, JVF.INVALID.UNKNOWN);
		}
		// The lure mechanism is tried here, during job selection, with true as its third argument.
		// A false result is shown with the lure-range message.
		if (!AITameManager.TryStartLureAnimalMechanism(buildComponentAnimalCage, npc, true))
		{
			return jobSelectInfo.RetInvalidWithMsg(entry + JobSelectInfo.MSG_NOANIMALLURERANGE, JVF.INVALID.UNKNOWN);
		}
		// The call returns the object blocking the cage from closing, or null when nothing blocks
		// it. That object is passed to the message so it can be named.
		object blockingObject = AITameManager.IsBuildComponentAnimalCageCloseCageBlocked(buildComponentAnimalCage);
		if (blockingObject != null)
		{
			return jobSelectInfo.RetInvalidWithMsg(entry + JobSelectInfo.MSG_CAGE_BLOCKED(blockingObject), JVF.INVALID.UNKNOWN);
		}
		float endRotation = -1f;
		TerrainBlock validTerrainBlockForNpcJobActionDoAtIndex = buildComponent.GetValidTerrainBlockForNpcJobActionDoAtIndex(Creature.TryGetMoveControllerOfCreature(npc), buildComponentAnimalCage.TERRAINBLOCK_DO_INDEX_CONTROL, ref endRotation);
		if (!TerrainPathManager.IsTerrainPathValidOnly(Creature.TryGetMoveControllerOfCreature(npc), validTerrainBlockForNpcJobActionDoAtIndex))
		{
			return jobSelectInfo.RetInvalidWithMsg(entry + JobSelectInfo.MSG_NOPATH, JVF.INVALID.UNKNOWN);
		}
		// As with opening, the job ID is 0 and the standing block comes from the control index.
		jobSelectInfo.NTS = NpcJobBuildComponentAction.CreateNTS(npc, buildComponent, NpcJobBuildComponentAction.TYPE.LURE_ANIMAL, checkType, 0, validTerrainBlockForNpcJobActionDoAtIndex, endRotation, false);
		return jobSelectInfo.RetValidWithMsg(entry);
	}

	private static bool CheckNTSValidEntertainment(ref NTS_NpcJobBuildComponentActionInit nts, ref JVF.INVALID invalid, int ownerID)
	{
		Creature creature = NTIdentityManager.GetObjectAs<Creature>(nts.NTS_NpcJobNpcInit.NTIdentityID);
		BuildComponent buildComponent = NTIdentityManager.GetObjectAs<BuildComponent>(nts.NTIdentityIDBuildComponent);
		NpcJobBuildComponentAction.CHECK_TYPE checkType = (NpcJobBuildComponentAction.CHECK_TYPE)nts.CheckType;
		if (checkType == NpcJobBuildComponentAction.CHECK_TYPE.NORMAL)
		{
			if (!JVF.CheckCreatureGeneralValid(creature, ownerID, nts.GetType(), ref invalid, false))
			{
				return false;
			}
		}
		else if (!JVF.CheckCreatureGeneralValidIgnoreCombat(creature, ownerID, nts.GetType(), ref invalid, false))
		{
			return false;
		}
		// A creature that is not an Npc, or is null, counts as not imprisoned.
		bool isImprisoned = false;
		Npc npc = creature as Npc;
		if (npc && npc.NpcPrisonerController.IsNpcImprisoned())
		{
			isImprisoned = true;
		}
		// The flag given to both entertainment checks is the inverse of isImprisoned. This matches
		// the client builder, which skips the hostility filter for an imprisoned Npc.
		if (!JVF.CheckBuildComponentValidNotHostile(creature, buildComponent, ref invalid, !isImprisoned))
		{
			return false;
		}
		if (!JVF.CheckBuildComponentBCMBurnControllerValid(buildComponent, ref invalid))
		{
			return false;
		}
		// The job ID here is the table slot index chosen by the client builder, so the check
		// concerns that exact seat.
		if (!JVF.CheckBuildComponentEntertainmentValid(creature, buildComponent, nts.JobID, ref invalid, !isImprisoned))
		{
			return false;
		}
		if (!JVF.CheckNTSPathNavigatorInitValid(nts.NTS_NpcJobNpcInit.NTS_PathNavigatorInit, Creature.TryGetMoveControllerOfCreature(creature).TPNL, ref invalid))
		{
			return false;
		}
		// Unlike the space-program checks, this rebuild keeps the player-command flag the NTS
		// arrived with.
		nts = NpcJobBuildComponentAction.CreateNTS(creature, buildComponent, (NpcJobBuildComponentAction.TYPE)nts.Type, checkType, nts.JobID, NTS_PathNavigatorInit.ConvertToTerrainBlockTarget(nts.NTS_NpcJobNpcInit.NTS_PathNavigatorInit), nts.NTS_NpcJobNpcInit.NTS_PathNavigatorInit.EndRotation, nts.IsPlayerCommand);
		return true;
	}

	public static JobSelectInfo CreateJobSelectInfoEntertainment(Creature creature, BuildComponent buildComponent, NpcJobBuildComponentAction.CHECK_TYPE checkType = NpcJobBuildComponentAction.CHECK_TYPE.NORMAL, bool isPlayerCommand = false)
	{
		JobSelectInfo jobSelectInfo = new JobSelectInfo(NpcJobBuildComponentAction.NpcJobInfoEntertainment);
		BuildComponentEntertainment buildComponentEntertainment = buildComponent as BuildComponentEntertainment;
		if (buildComponentEntertainment == null)
		{
			return jobSelectInfo.RetNull();
		}
		// Icons and the command text are set up before any check, so invalid results carry them as
		// well.
		buildComponentEntertainment.CreateJobSelectInfoIcons(jobSelectInfo);
		string commandString = buildComponentEntertainment.CreateCommandMessage(creature);
		bool isImprisoned = false;
		Npc npc = creature as Npc;
		if (npc && npc.NpcPrisonerController.IsNpcImprisoned())
		{
			isImprisoned = true;
		}
		// Hostility hides the job only for a creature that is not imprisoned. An imprisoned Npc
		// goes on to the remaining checks.
		if (!isImprisoned && AIF.IsAIControllerHostileToAIPlayerID(creature, buildComponent))
		{
			return jobSelectInfo.RetNull();
		}
		if (buildComponentEntertainment.GameEventController.IsEntertainmentBlocked())
		{
			// While entertainment is blocked, the message shows the remaining blocked time through
			// MSG_TIMER.
			return jobSelectInfo.RetInvalidWithMsg(commandString + JobSelectInfo.MSG_TIMER(buildComponentEntertainment.GameEventController.GetBlockedTime()), JVF.INVALID.UNKNOWN);
		}
		if (buildComponent.IsLocked())
		{
			return jobSelectInfo.RetInvalidWithMsg(commandString + JobSelectInfo.MSG_USED(buildComponent.GetLockedObject()), JVF.INVALID.UNKNOWN);
		}
		// The table slot lookup replaces the usual terrain-block search. It supplies the standing
		// block, the end rotation and the slot index together.
		TableSlotController.TableSlotInfo tableSlotInfo = buildComponentEntertainment.TableSlotController.TryGetValidTableSlot(Creature.TryGetMoveControllerOfCreature(creature));
		if (!tableSlotInfo.IsValid)
		{
			// An invalid slot has two outcomes. If every seat is in use, the no-free-seat message
			// is shown; any other invalid slot is reported as no path.
			if (tableSlotInfo.AllSeatsUsed)
			{
				return jobSelectInfo.RetInvalidWithMsg(commandString + JobSelectInfo.MSG_BC_NO_FREE_SEAT, JVF.INVALID.UNKNOWN);
			}
			return jobSelectInfo.RetInvalidWithMsg(commandString + JobSelectInfo.MSG_NOPATH, JVF.INVALID.UNKNOWN);
		}
		else
		{
			float endRotation = tableSlotInfo.EndRotation;
			TerrainBlock terrainBlock = tableSlotInfo.TerrainBlock;
			if (!TerrainPathManager.IsTerrainPathValidOnly(Creature.TryGetMoveControllerOfCreature(creature), terrainBlock))
			{
				return jobSelectInfo.RetInvalidWithMsg(commandString + JobSelectInfo.MSG_NOPATH, JVF.INVALID.UNKNOWN);
			}
			// The burn checks run after the path check. A burning building gets its own message,
			// and an already burned one is reported with the TOO_DIRTY code.
			if (buildComponent.BCM.BCMBurnController.IsBurning())
			{
				return jobSelectInfo.RetInvalidWithMsg(commandString + JobSelectInfo.MSG_IS_BURNING, JVF.INVALID.UNKNOWN);
			}
			if (buildComponent.BCM.BCMBurnController.IsBurned())
			{
				return jobSelectInfo.RetInvalidWithMsg(commandString + JobSelectInfo.MSG_TOO_DIRTY, JVF.INVALID.TOO_DIRTY);
			}
			// The slot index becomes the job ID. This is the one builder here that forwards
			// isPlayerCommand into the NTS.
			jobSelectInfo.NTS = NpcJobBuildComponentAction.CreateNTS(creature, buildComponent, NpcJobBuildComponentAction.TYPE.ENTERTAINMENT, checkType, tableSlotInfo.SlotIndex, terrainBlock, endRotation, isPlayerCommand);
			return jobSelectInfo.RetValidWithMsg(commandString);
		}
	}

	private static bool CheckNTSValidSpaceProgramBuild(ref NTS_NpcJobBuildComponentActionInit nts, ref JVF.INVALID invalid, int ownerID)
	{
		Creature creature = NTIdentityManager.GetObjectAs<Creature>(nts.NTS_NpcJobNpcInit.NTIdentityID);
		BuildComponentSpaceProgram buildComponentSpaceProgram = NTIdentityManager.GetObjectAs<BuildComponentSpaceProgram>(nts.NTIdentityIDBuildComponent);
		NpcJobBuildComponentAction.CHECK_TYPE checkType = (NpcJobBuildComponentAction.CHECK_TYPE)nts.CheckType;
		if (checkType == NpcJobBuildComponentAction.CHECK_TYPE.NORMAL)
		{
			if (!JVF.CheckCreatureGeneralValid(creature, ownerID, nts.GetType(), ref invalid, false))
			{
				return false;
			}
		}
		else if (!JVF.CheckCreatureGeneralValidIgnoreCombat(creature, ownerID, nts.GetType(), ref invalid, false))
		{
			return false;
		}
		if (!JVF.CheckBuildComponentValid(creature, buildComponentSpaceProgram, ref invalid, true))
		{
			return false;
		}
		// The job ID holds the program state the client saw, cast to int, and it is handed to the
		// build check.
		if (!JVF.CheckBuildComponentSpaceProgramBuildValid(creature, buildComponentSpaceProgram, nts.JobID, ref invalid))
		{
			return false;
		}
		if (!JVF.CheckNTSPathNavigatorInitValid(nts.NTS_NpcJobNpcInit.NTS_PathNavigatorInit, Creature.TryGetMoveControllerOfCreature(creature).TPNL, ref invalid))
		{
			return false;
		}
		// This rebuild always passes false as the player-command flag, whatever the incoming NTS
		// carried.
		nts = NpcJobBuildComponentAction.CreateNTS(creature, buildComponentSpaceProgram, (NpcJobBuildComponentAction.TYPE)nts.Type, checkType, nts.JobID, NTS_PathNavigatorInit.ConvertToTerrainBlockTarget(nts.NTS_NpcJobNpcInit.NTS_PathNavigatorInit), nts.NTS_NpcJobNpcInit.NTS_PathNavigatorInit.EndRotation, false);
		return true;
	}

	public static JobSelectInfo SearchNpcJobSpaceProgramBuildServer(Npc npc)
	{
		// Programs are tried in collection order with a NORMAL check, so when several are valid
		// the first one in the collection wins.
		foreach (BuildComponentSpaceProgram buildComponentSpaceProgram in MainManager.BuildingManager.BuildComponentsSpaceProgram)
		{
			JobSelectInfo jobSelectInfo = NpcJobBuildComponentAction.CreateJobSelectInfoSpaceProgramBuild(npc, buildComponentSpaceProgram, NpcJobBuildComponentAction.CHECK_TYPE.NORMAL);
			// A RetNull result counts as invalid too (IsInvalid), so the scan goes on to the
			// next program.
			if (!jobSelectInfo.IsInvalid())
			{
				return jobSelectInfo;
			}
		}
		// An empty collection, or one where every program is invalid, ends in a null result.
		return JobSelectInfo.Null();
	}

	public static JobSelectInfo CreateJobSelectInfoSpaceProgramBuild(Creature creature, BuildComponent buildComponent, NpcJobBuildComponentAction.CHECK_TYPE checkType = NpcJobBuildComponentAction.CHECK_TYPE.NORMAL)
	{
		JobSelectInfo jobSelectInfo = new JobSelectInfo(NpcJobBuildComponentAction.NpcJobInfoSpaceProgramBuild);
		BuildComponentSpaceProgram buildComponentSpaceProgram = buildComponent as BuildComponentSpaceProgram;
		if (buildComponentSpaceProgram == null)
		{
			return jobSelectInfo.RetNull();
		}
		buildComponentSpaceProgram.CreateJobSelectInfoIcons(jobSelectInfo);
		// With no current module the job is hidden. Otherwise the module's PSI.Title is filled
		// into the localized command text.
		BuildComponentSpaceProgram.SPBuildModuleInfo currentSPBuildModuleInfo = buildComponentSpaceProgram.GetCurrentSPBuildModuleInfo();
		if (currentSPBuildModuleInfo == null)
		{
			return jobSelectInfo.RetNull();
		}
		string ti = LanguageManager.ReplaceValues(LanguageManager.GetEntry("colonist_job_build_construction_command"), new string[]
		{
			currentSPBuildModuleInfo.PSI.Title
		});
		if (!JVF.CheckOwner(creature, buildComponentSpaceProgram, ref JVF.DEAD_INVALID))
		{
			return jobSelectInfo.RetInvalidWithMsg(ti + JobSelectInfo.MSG_NOMAIN, JVF.INVALID.UNKNOWN);
		}
		// The order sets which reason is shown when several apply: paused, then not researched,
		// missing resources, no power, not functional, and finally locked.
		if (buildComponentSpaceProgram.IsPaused)
		{
			return jobSelectInfo.RetInvalidWithMsg(ti + JobSelectInfo.MSG_SPACEPROGRAM_DISABLED, JVF.INVALID.UNKNOWN);
		}
		if (!currentSPBuildModuleInfo.IsResearched())
		{
			return jobSelectInfo.RetInvalidWithMsg(ti + JobSelectInfo.MSG_NOT_RESEARCHED, JVF.INVALID.UNKNOWN);
		}
		if (!currentSPBuildModuleInfo.IsHaveAllResources())
		{
			return jobSelectInfo.RetInvalidWithMsg(ti + JobSelectInfo.MSG_NOT_PREPARED, JVF.INVALID.UNKNOWN);
		}
		if (!buildComponentSpaceProgram.BCM.IsPowerValid())
		{
			return jobSelectInfo.RetInvalidWithMsg(ti + JobSelectInfo.MSG_NO_POWER, JVF.INVALID.UNKNOWN);
		}
		if (!buildComponentSpaceProgram.BCM.BCMEffectTypeController.CheckIsFunctional())
		{
			return jobSelectInfo.RetInvalidWithMsg(ti + JobSelectInfo.MSG_NOT_WORKING, JVF.INVALID.UNKNOWN);
		}
		if (buildComponentSpaceProgram.IsLocked())
		{
			return jobSelectInfo.RetInvalidWithMsg(ti + JobSelectInfo.MSG_USED(buildComponentSpaceProgram.GetLockedObject()), JVF.INVALID.UNKNOWN);
		}
		float endRotation = -1f;
		// The build variant of the block lookup is used here, with null as its last argument.
		TerrainBlock validTerrainBlockForNpcJobActionBuild = buildComponentSpaceProgram.GetValidTerrainBlockForNpcJobActionBuild(Creature.TryGetMoveControllerOfCreature(creature), ref endRotation, null);
		if (!TerrainPathManager.IsTerrainPathValidOnly(Creature.TryGetMoveControllerOfCreature(creature), validTerrainBlockForNpcJobActionBuild))
		{
			return jobSelectInfo.RetInvalidWithMsg(ti + JobSelectInfo.MSG_NOPATH, JVF.INVALID.UNKNOWN);
		}
		// The program's current State becomes the job ID, and the server check reads it from
		// there.
		jobSelectInfo.NTS = NpcJobBuildComponentAction.CreateNTS(creature, buildComponentSpaceProgram, NpcJobBuildComponentAction.TYPE.SPACE_PROGRAM_BUILD, checkType, (int)buildComponentSpaceProgram.State, validTerrainBlockForNpcJobActionBuild, endRotation, false);
		return jobSelectInfo.RetValidWithMsg(ti);
	}

	private static bool CheckNTSValidSpaceProgramEnter(ref NTS_NpcJobBuildComponentActionInit nts, ref JVF.INVALID invalid, int ownerID)
	{
		Creature creature = NTIdentityManager.GetObjectAs<Creature>(nts.NTS_NpcJobNpcInit.NTIdentityID);
		BuildComponentSpaceProgram buildComponentSpaceProgram = NTIdentityManager.GetObjectAs<BuildComponentSpaceProgram>(nts.NTIdentityIDBuildComponent);
		NpcJobBuildComponentAction.CHECK_TYPE checkType = (NpcJobBuildComponentAction.CHECK_TYPE)nts.CheckType;
		if (checkType == NpcJobBuildComponentAction.CHECK_TYPE.NORMAL)
		{
			if (!JVF.CheckCreatureGeneralValid(creature, ownerID, nts.GetType(), ref invalid, false))
			{
				return false;
			}
		}
		else if (!JVF.CheckCreatureGeneralValidIgnoreCombat(creature, ownerID, nts.GetType(), ref invalid, false))
		{
			return false;
		}
		// The creature is passed as an Npc, and the job ID is the NPC slot index chosen by the
		// client builder.
		if (!JVF.CheckBuildComponentSpaceProgramEnterValid(creature as Npc, buildComponentSpaceProgram, nts.JobID, ref invalid))
		{
			return false;
		}
		if (!JVF.CheckNTSPathNavigatorInitValid(nts.NTS_NpcJobNpcInit.NTS_PathNavigatorInit, Creature.TryGetMoveControllerOfCreature(creature).TPNL, ref invalid))
		{
			return false;
		}
		nts = NpcJobBuildComponentAction.CreateNTS(creature, buildComponentSpaceProgram, (NpcJobBuildComponentAction.TYPE)nts.Type, checkType, nts.JobID, NTS_PathNavigatorInit.ConvertToTerrainBlockTarget(nts.NTS_NpcJobNpcInit.NTS_PathNavigatorInit), nts.NTS_NpcJobNpcInit.NTS_PathNavigatorInit.EndRotation, false);
		return true;
	}

	public static JobSelectInfo SearchNpcJobSpaceProgramEnterServer(Npc npc)
	{
		// This is the same first-match scan as the build search, using the enter builder instead.
		foreach (BuildComponentSpaceProgram buildComponentSpaceProgram in MainManager.BuildingManager.BuildComponentsSpaceProgram)
		{
			JobSelectInfo jobSelectInfo = NpcJobBuildComponentAction.CreateJobSelectInfoSpaceProgramEnter(npc, buildComponentSpaceProgram, NpcJobBuildComponentAction.CHECK_TYPE.NORMAL);
			if (!jobSelectInfo.IsInvalid())
			{
				return jobSelectInfo;
			}
		}
		return JobSelectInfo.Null();
	}

	public static JobSelectInfo CreateJobSelectInfoSpaceProgramEnter(Npc npc, BuildComponent buildComponent, NpcJobBuildComponentAction.CHECK_TYPE checkType = NpcJobBuildComponentAction.CHECK_TYPE.NORMAL)
	{
		JobSelectInfo jobSelectInfo = new JobSelectInfo(NpcJobBuildComponentAction.NpcJobInfoSpaceProgramEnter);
		BuildComponentSpaceProgram buildComponentSpaceProgram = buildComponent as BuildComponentSpaceProgram;
		if (buildComponentSpaceProgram == null)
		{
			return jobSelectInfo.RetNull();
		}
		buildComponentSpaceProgram.CreateJobSelectInfoIcons(jobSelectInfo);
		// Without crew info, or when entering is not currently valid, the job is hidden.
		BuildComponentSpaceProgram.SPNpcsInfo spnpcsInfoAll = buildComponentSpaceProgram.SPNpcsInfoAll;
		if (spnpcsInfoAll == null)
		{
			return jobSelectInfo.RetNull();
		}
		if (!spnpcsInfoAll.IsEnterValid())
		{
			return jobSelectInfo.RetNull();
		}
		string ti = LanguageManager.GetEntry("colonist_job_enter_spaceship");
		if (!JVF.CheckOwner(npc, buildComponentSpaceProgram, ref JVF.DEAD_INVALID))
		{
			return jobSelectInfo.RetInvalidWithMsg(ti + JobSelectInfo.MSG_NOMAIN, JVF.INVALID.UNKNOWN);
		}
		// An Npc missing from the crew selection gets an invalid result. An Npc that is in it but
		// has no slot gets RetNull instead.
		if (!spnpcsInfoAll.ContainsNpc(npc))
		{
			return jobSelectInfo.RetInvalidWithMsg(ti + JobSelectInfo.MSG_COLONIST_NOT_SELECTED, JVF.INVALID.UNKNOWN);
		}
		BuildComponentSpaceProgram.SPNpcSlot spnpcSlotByNpc = spnpcsInfoAll.GetSPNpcSlotByNpc(npc);
		if (spnpcSlotByNpc == null)
		{
			return jobSelectInfo.RetNull();
		}
		// The lock checked here is the Npc's own slot lock, not the component lock, and the
		// message names the object it refers to.
		if (spnpcSlotByNpc.ProgressLockNpc.IsLocked())
		{
			return jobSelectInfo.RetInvalidWithMsg(ti + JobSelectInfo.MSG_USED(spnpcSlotByNpc.ProgressLockNpc.GetReferencedObject()), JVF.INVALID.UNKNOWN);
		}
		if (!buildComponentSpaceProgram.BCM.IsPowerValid())
		{
			return jobSelectInfo.RetInvalidWithMsg(ti + JobSelectInfo.MSG_NO_POWER, JVF.INVALID.UNKNOWN);
		}
		float endRotation = -1f;
		TerrainBlock validTerrainBlockForNpcJobActionBuild = buildComponentSpaceProgram.GetValidTerrainBlockForNpcJobActionBuild(npc.NpcMoveController, ref endRotation, null);
		// Only a null block is reported as no path. This builder does not call
		// IsTerrainPathValidOnly, unlike the other builders.
		if (validTerrainBlockForNpcJobActionBuild == null)
		{
			return jobSelectInfo.RetInvalidWithMsg(ti + JobSelectInfo.MSG_NOPATH, JVF.INVALID.UNKNOWN);
		}
		// The Npc's slot index becomes the job ID, which ties the server check to that slot.
		jobSelectInfo.NTS = NpcJobBuildComponentAction.CreateNTS(npc, buildComponentSpaceProgram, NpcJobBuildComponentAction.TYPE.SPACE_PROGRAM_ENTER, checkType, spnpcSlotByNpc.Index, validTerrainBlockForNpcJobActionBuild, endRotation, false);
		return jobSelectInfo.RetValidWithMsg(ti);
	}
}
