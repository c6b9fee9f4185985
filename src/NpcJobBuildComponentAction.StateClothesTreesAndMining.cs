/*
 * Builds and checks colonist jobs that act on build components, trees and mining marks: switching
 * a device's state or power, changing clothes (normal and prison), cutting trees, mining blocks,
 * and a server-side check for cleaning a burned component. Most job kinds follow the same pattern.
 * A Search method walks candidate targets and returns the first JobSelectInfo that is valid and
 * not null. A CreateJobSelectInfo method runs ordered checks and returns null when the job does
 * not apply, invalid with a message when it is blocked, or valid with an NTS built by CreateNTS
 * from a reachable terrain block and rotation. A CheckNTSValidServer method resolves the NPC and
 * target from identity IDs in a received NTS, re-runs validation, and on success overwrites the
 * ref nts with one rebuilt from the live objects.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public partial class NpcJobBuildComponentAction : CreatureJob {

	// CHANGE STATE

	public static JobSelectInfo SearchNpcJobChangeState(Npc npc)
	{
		// Groups are searched in a fixed order: generators, batteries, power consumers, switches,
		// turrets, lightning protectors, resource scanners, then reactor components. The first
		// valid job ends the search, so earlier groups take priority.
		foreach (BCMPowerGeneratorController powerGeneratorController in MainManager.BuildingManager.BCMPowerGeneratorControllers)
		{
			// A null result means nothing needs switching, and an invalid result means the switch
			// is blocked; in both cases the loop moves on to the next component.
			JobSelectInfo jobSelectInfo = CreateJobSelectInfoChangeState(npc, powerGeneratorController.BCM.buildComponent);
			if (jobSelectInfo.IsValid && !jobSelectInfo.IsNull)
			{
				return jobSelectInfo;
			}
		}
		foreach (BCMPowerController batteryController in MainManager.BuildingManager.BCMPowerBatteryControllers)
		{
			JobSelectInfo jobSelectInfo = CreateJobSelectInfoChangeState(npc, batteryController.BCM.buildComponent);
			if (jobSelectInfo.IsValid && !jobSelectInfo.IsNull)
			{
				return jobSelectInfo;
			}
		}
		foreach (BCMPowerController consumerController in MainManager.BuildingManager.BCMPowerConsumerControllers)
		{
			JobSelectInfo jobSelectInfo = CreateJobSelectInfoChangeState(npc, consumerController.BCM.buildComponent);
			if (jobSelectInfo.IsValid && !jobSelectInfo.IsNull)
			{
				return jobSelectInfo;
			}
		}
		foreach (BuildComponentPowerSwitch powerSwitch in MainManager.BuildingManager.BuildComponentsPowerSwitch)
		{
			JobSelectInfo jobSelectInfo = CreateJobSelectInfoChangeState(npc, powerSwitch);
			if (jobSelectInfo.IsValid && !jobSelectInfo.IsNull)
			{
				return jobSelectInfo;
			}
		}
		foreach (BuildComponentTurret turret in MainManager.BuildingManager.BuildComponentsTurret)
		{
			JobSelectInfo jobSelectInfo = CreateJobSelectInfoChangeState(npc, turret);
			if (jobSelectInfo.IsValid && !jobSelectInfo.IsNull)
			{
				return jobSelectInfo;
			}
		}
		foreach (BuildComponentLightningProtector lightningProtector in MainManager.BuildingManager.BuildComponentsLightningProtector)
		{
			JobSelectInfo jobSelectInfo = CreateJobSelectInfoChangeState(npc, lightningProtector);
			if (jobSelectInfo.IsValid && !jobSelectInfo.IsNull)
			{
				return jobSelectInfo;
			}
		}
		foreach (BuildComponentResourceScanner resourceScanner in MainManager.BuildingManager.BuildComponentsMineralResourceSensor)
		{
			JobSelectInfo jobSelectInfo = CreateJobSelectInfoChangeState(npc, resourceScanner);
			if (jobSelectInfo.IsValid && !jobSelectInfo.IsNull)
			{
				return jobSelectInfo;
			}
		}
		foreach (BuildComponentReactorComponent reactorComponent in MainManager.BuildingManager.BuildComponentsReactorComponent)
		{
			JobSelectInfo jobSelectInfo = CreateJobSelectInfoChangeState(npc, reactorComponent);
			if (jobSelectInfo.IsValid && !jobSelectInfo.IsNull)
			{
				return jobSelectInfo;
			}
		}
		// Returned when no list yields a valid job, including when every list is empty.
		return JobSelectInfo.Null();
	}

	/// <summary>
	/// Each check writes its reason into the ref invalid and stops at the first failure. The ref
	/// nts is replaced only when every check passes.
	/// </summary>
	public static bool CheckNTSValidServerChangeState(ref NTS_NpcJobBuildComponentActionInit nts, ref JVF.INVALID invalid, int ownerID)
	{
		Npc npc = NTIdentityManager.GetObjectAs<Npc>(nts.NTS_NpcJobNpcInit.NTIdentityID);
		BuildComponent buildComponent = NTIdentityManager.GetObjectAs<BuildComponent>(nts.NTIdentityIDBuildComponent);
		NpcJobBuildComponentAction.TYPE type = (NpcJobBuildComponentAction.TYPE)nts.Type;
		if (!JVF.CheckCreatureGeneralValid(npc, ownerID, nts.GetType(), ref invalid))
		{
			return false;
		}
		if (!JVF.CheckBuildComponentValid(npc, buildComponent, ref invalid))
		{
			return false;
		}
		if (!JVF.CheckBuildComponentBCMBurnControllerValid(buildComponent, ref invalid))
		{
			return false;
		}
		// Only CHANGE_STATE is re-tested for need here. A POWER_ON_OFF request is not re-tested
		// against the BCM's power state by this step.
		if (type == NpcJobBuildComponentAction.TYPE.CHANGE_STATE && !buildComponent.IsStateUpdateRequired())
		{
			invalid = JVF.INVALID.SWITCH_STATE_NOT_REQUIRED;
			return false;
		}
		if (!JVF.CheckNTSPathNavigatorInitValid(nts.NTS_NpcJobNpcInit.NTS_PathNavigatorInit, npc.NpcMoveController.TPNL, ref invalid))
		{
			return false;
		}
		// CreateJobSelectInfoChangeState passes power_ON as 1 or 0 in the argument slot that
		// receives nts.JobID here, so that value is carried through unchanged. The target block is
		// recovered from the path navigator data, and the end rotation is taken from it as well.
		nts = NpcJobBuildComponentAction.CreateNTS(npc, buildComponent, (NpcJobBuildComponentAction.TYPE)nts.Type, (NpcJobBuildComponentAction.CHECK_TYPE)nts.CheckType, nts.JobID, NTS_PathNavigatorInit.ConvertToTerrainBlockTarget(nts.NTS_NpcJobNpcInit.NTS_PathNavigatorInit), nts.NTS_NpcJobNpcInit.NTS_PathNavigatorInit.EndRotation, false);
		return true;
	}

	/// <summary>
	/// Chooses between a plain state change and a power job. For example, if the component needs no
	/// state update but BCM.IsStateUpdateRequired reports true with power_ON set to true, the type
	/// becomes POWER_ON_OFF, the info becomes NpcJobInfoPowerOn, and 1 is passed to CreateNTS.
	/// </summary>
	public static JobSelectInfo CreateJobSelectInfoChangeState(Npc npc, BuildComponent buildComponent)
	{
		JobSelectInfo jobSelectInfo = new JobSelectInfo(NpcJobBuildComponentAction.NpcJobInfoChangeState);
		if (buildComponent == null)
		{
			return jobSelectInfo.RetNull();
		}
		NpcJobBuildComponentAction.TYPE type = NpcJobBuildComponentAction.TYPE.CHANGE_STATE;
		bool power_ON = false;
		bool isUpdateRequired = false;
		if (buildComponent.IsStateUpdateRequired())
		{
			isUpdateRequired = true;
		}
		// This runs after the component check and overrides the type, so when both the component
		// and its BCM need an update, the power job is chosen.
		if (buildComponent.BCM.IsStateUpdateRequired(ref power_ON))
		{
			type = NpcJobBuildComponentAction.TYPE.POWER_ON_OFF;
			isUpdateRequired = true;
		}
		// Returning null rather than invalid lets the search skip components that need nothing,
		// without reporting a reason.
		if (!isUpdateRequired)
		{
			return jobSelectInfo.RetNull();
		}
		string title = buildComponent.ItemBuildComponent.PSIItem.Title;
		string msg = LanguageManager.ReplaceValues(LanguageManager.GetEntry("colonist_job_construction_switch_state_command"), new string[]
		{
			title
		});
		// invalidMsg starts equal to msg. Only invalidMsg gets a reason suffix appended on
		// failure.
		string invalidMsg = LanguageManager.ReplaceValues(LanguageManager.GetEntry("colonist_job_construction_switch_state_command"), new string[]
		{
			title
		});
		// CheckOwner writes its own reason into the shared JVF.DEAD_INVALID, which is not read
		// here. The returned reason is UNKNOWN.
		if (!JVF.CheckOwner(npc, buildComponent, ref JVF.DEAD_INVALID))
		{
			return jobSelectInfo.RetInvalidWithMsg(invalidMsg + JobSelectInfo.MSG_NOMAIN, JVF.INVALID.UNKNOWN);
		}
		// Reactor components need a working console for a state change but not for a power on/off
		// job.
		if (buildComponent is BuildComponentReactorComponent && type != NpcJobBuildComponentAction.TYPE.POWER_ON_OFF)
		{
			BuildComponentReactorComponent buildComponentReactorComponent = (BuildComponentReactorComponent)buildComponent;
			if (!buildComponentReactorComponent.IsConsoleWorking())
			{
				return jobSelectInfo.RetInvalidWithMsg(invalidMsg + JobSelectInfo.MSG_NOT_WORKING, JVF.INVALID.UNKNOWN);
			}
		}
		// The info and the messages are swapped for power jobs only after the ownership and
		// console checks. Failures up to this point are therefore reported under the change-state
		// info.
		if (type == NpcJobBuildComponentAction.TYPE.POWER_ON_OFF)
		{
			if (power_ON)
			{
				jobSelectInfo = new JobSelectInfo(NpcJobBuildComponentAction.NpcJobInfoPowerOn);
				msg = LanguageManager.ReplaceValues(LanguageManager.GetEntry("colonist_job_construction_switch_state_turn_on_command"), new string[]
				{
					title
				});
				invalidMsg = LanguageManager.ReplaceValues(LanguageManager.GetEntry("colonist_job_construction_switch_state_turn_on_command"), new string[]
				{
					title
				});
			}
			else
			{
				jobSelectInfo = new JobSelectInfo(NpcJobBuildComponentAction.NpcJobInfoPowerOff);
				msg = LanguageManager.ReplaceValues(LanguageManager.GetEntry("colonist_job_construction_switch_state_turn_off_command"), new string[]
				{
					title
				});
				invalidMsg = LanguageManager.ReplaceValues(LanguageManager.GetEntry("colonist_job_construction_switch_state_turn_off_command"), new string[]
				{
					title
				});
			}
		}
		// This compares owner IDs directly. It runs after the swap, so a mismatch on a power job
		// is reported under the power info.
		if (buildComponent.NTIdentity.OwnerID != npc.NTIdentity.OwnerID)
		{
			return jobSelectInfo.RetInvalidWithMsg(invalidMsg + JobSelectInfo.MSG_NOMAIN, JVF.INVALID.UNKNOWN);
		}
		// A lock held by another NPC's progress blocks the job. The message names the object
		// holding the lock.
		if (buildComponent.ProgressLockInNpcProgress.IsLocked())
		{
			return jobSelectInfo.RetInvalidWithMsg(invalidMsg + JobSelectInfo.MSG_USED(buildComponent.ProgressLockInNpcProgress.GetReferencedObject()), JVF.INVALID.UNKNOWN);
		}
		// endRotation is filled by the block lookup and becomes the start rotation in the job data; -1
		// stays only when no block is found, and that case returns before use.
		float endRotation = -1f;
		TerrainBlock terrainBlock = null;
		// A burning component gives reason UNKNOWN, while a burned one gives TOO_DIRTY, the only
		// distinct reason this method returns.
		if (buildComponent.BCM.BCMBurnController.IsBurning())
		{
			return jobSelectInfo.RetInvalidWithMsg(invalidMsg + JobSelectInfo.MSG_IS_BURNING, JVF.INVALID.UNKNOWN);
		}
		if (buildComponent.BCM.BCMBurnController.IsBurned())
		{
			return jobSelectInfo.RetInvalidWithMsg(invalidMsg + JobSelectInfo.MSG_TOO_DIRTY, JVF.INVALID.TOO_DIRTY);
		}
		// The place to stand is picked in three ways. Components that allow turning on or off from
		// build access points use the build lookup. Animal cages use their control index. All
		// other components use the general do lookup.
		if (buildComponent.ItemBuildComponent.PSIBuildModules.IsTurnOnOffOnBuildAccessPointsAllowed)
		{
			terrainBlock = buildComponent.GetValidTerrainBlockForNpcJobActionBuild(npc.NpcMoveController, ref endRotation, null);
		}
		else if (buildComponent is BuildComponentAnimalCage)
		{
			terrainBlock = buildComponent.GetValidTerrainBlockForNpcJobActionDoAtIndex(npc.NpcMoveController, (buildComponent as BuildComponentAnimalCage).TERRAINBLOCK_DO_INDEX_CONTROL, ref endRotation);
		}
		else
		{
			terrainBlock = buildComponent.GetValidTerrainBlockForNpcJobActionDo(npc.NpcMoveController, ref endRotation);
		}
		// No reachable block means no job; the NOPATH suffix reports this.
		if (terrainBlock == null)
		{
			return jobSelectInfo.RetInvalidWithMsg(invalidMsg + JobSelectInfo.MSG_NOPATH, JVF.INVALID.UNKNOWN);
		}
		// The trailing false is passed the same way by every build-component CreateNTS call in
		// this file.
		jobSelectInfo.NTS = NpcJobBuildComponentAction.CreateNTS(npc, buildComponent, type, NpcJobBuildComponentAction.CHECK_TYPE.NORMAL, power_ON ? 1 : 0, terrainBlock, endRotation, false);
		return jobSelectInfo.RetValidWithMsg(msg);
	}

	// CHANGE CLOTHES

	public static JobSelectInfo SearchNpcJobChangeClothes(Npc npc)
	{
		// If the NPC's look needs no change, the method returns null at once without scanning any
		// clothes component.
		JobSelectInfo jobSelectInfo = new JobSelectInfo(NpcJobBuildComponentAction.NpcJobInfoChangeClothes);
		if (!npc.NpcLookController.IsToChange())
		{
			return jobSelectInfo.RetNull();
		}
		foreach (BuildComponentClothes buildComponentClothes in MainManager.BuildingManager.BuildComponentsClothes)
		{
			// jobSelectInfo is overwritten on each pass. When nothing succeeds, a fresh Null is
			// returned, not the last invalid result.
			jobSelectInfo = NpcJobBuildComponentAction.CreateJobSelectInfoChangeClothes(npc, buildComponentClothes);
			if (jobSelectInfo.IsValid && !jobSelectInfo.IsNull)
			{
				return jobSelectInfo;
			}
		}
		return JobSelectInfo.Null();
	}

	/// <summary>
	/// Same sequence as the change-state server check, without the test for whether a state update
	/// is needed.
	/// </summary>
	public static bool CheckNTSValidServerChangeClothes(ref NTS_NpcJobBuildComponentActionInit nts, ref JVF.INVALID invalid, int ownerID)
	{
		Npc npc = NTIdentityManager.GetObjectAs<Npc>(nts.NTS_NpcJobNpcInit.NTIdentityID);
		BuildComponent buildComponent = NTIdentityManager.GetObjectAs<BuildComponent>(nts.NTIdentityIDBuildComponent);
		if (!JVF.CheckCreatureGeneralValid(npc, ownerID, nts.GetType(), ref invalid))
		{
			return false;
		}
		if (!JVF.CheckBuildComponentValid(npc, buildComponent, ref invalid))
		{
			return false;
		}
		if (!JVF.CheckBuildComponentBCMBurnControllerValid(buildComponent, ref invalid))
		{
			return false;
		}
		if (!JVF.CheckNTSPathNavigatorInitValid(nts.NTS_NpcJobNpcInit.NTS_PathNavigatorInit, npc.NpcMoveController.TPNL, ref invalid))
		{
			return false;
		}
		nts = NpcJobBuildComponentAction.CreateNTS(npc, buildComponent, (NpcJobBuildComponentAction.TYPE)nts.Type, (NpcJobBuildComponentAction.CHECK_TYPE)nts.CheckType, nts.JobID, NTS_PathNavigatorInit.ConvertToTerrainBlockTarget(nts.NTS_NpcJobNpcInit.NTS_PathNavigatorInit), nts.NTS_NpcJobNpcInit.NTS_PathNavigatorInit.EndRotation, false);
		return true;
	}

	/// <summary>
	/// The exact type comparison rejects any subclass of BuildComponentClothes, not only unrelated
	/// components.
	/// </summary>
	public static JobSelectInfo CreateJobSelectInfoChangeClothes(Npc npc, BuildComponent buildComponent)
	{
		JobSelectInfo jobSelectInfo = new JobSelectInfo(NpcJobBuildComponentAction.NpcJobInfoChangeClothes);
		if (buildComponent.GetType() != typeof(BuildComponentClothes))
		{
			return jobSelectInfo.RetNull();
		}
		// Repeats the look check from SearchNpcJobChangeClothes, so a direct call is held to the
		// same rule.
		if (!npc.NpcLookController.IsToChange())
		{
			return jobSelectInfo.RetNull();
		}
		string title = buildComponent.ItemBuildComponent.PSIItem.Title;
		string msg = LanguageManager.GetEntry("colonist_job_change_clothes_command");
		string invalidMsg = LanguageManager.GetEntry("colonist_job_change_clothes_command");
		if (!JVF.CheckOwner(npc, buildComponent, ref JVF.DEAD_INVALID))
		{
			return jobSelectInfo.RetInvalidWithMsg(invalidMsg + JobSelectInfo.MSG_NOMAIN, JVF.INVALID.UNKNOWN);
		}
		if (buildComponent.ProgressLockInNpcProgress.IsLocked())
		{
			return jobSelectInfo.RetInvalidWithMsg(invalidMsg + JobSelectInfo.MSG_USED(buildComponent.ProgressLockInNpcProgress.GetReferencedObject()), JVF.INVALID.UNKNOWN);
		}
		if (buildComponent.BCM.BCMBurnController.IsBurning())
		{
			return jobSelectInfo.RetInvalidWithMsg(invalidMsg + JobSelectInfo.MSG_IS_BURNING, JVF.INVALID.UNKNOWN);
		}
		if (buildComponent.BCM.BCMBurnController.IsBurned())
		{
			return jobSelectInfo.RetInvalidWithMsg(invalidMsg + JobSelectInfo.MSG_TOO_DIRTY, JVF.INVALID.TOO_DIRTY);
		}
		float endRotation = -1f;
		// Clothes always use the general do lookup, with no access-point or index variant.
		TerrainBlock validTerrainBlockForNpcJobActionDo = buildComponent.GetValidTerrainBlockForNpcJobActionDo(npc.NpcMoveController, ref endRotation);
		if (validTerrainBlockForNpcJobActionDo == null)
		{
			return jobSelectInfo.RetInvalidWithMsg(invalidMsg + JobSelectInfo.MSG_NOPATH, JVF.INVALID.UNKNOWN);
		}
		// The power argument is fixed at 0 because clothes have no on/off state.
		jobSelectInfo.NTS = NpcJobBuildComponentAction.CreateNTS(npc, buildComponent, NpcJobBuildComponentAction.TYPE.CHANGE_CLOTHES, NpcJobBuildComponentAction.CHECK_TYPE.NORMAL, 0, validTerrainBlockForNpcJobActionDo, endRotation, false);
		return jobSelectInfo.RetValidWithMsg(msg);
	}

	// CHANGE CLOTHES PRISON
	public static bool CheckNTSValidServerChangeClothesPrison(ref NTS_NpcJobBuildComponentActionInit nts, ref JVF.INVALID invalid, int ownerID)
	{
		Npc npc = NTIdentityManager.GetObjectAs<Npc>(nts.NTS_NpcJobNpcInit.NTIdentityID);
		BuildComponent buildComponent = NTIdentityManager.GetObjectAs<BuildComponent>(nts.NTIdentityIDBuildComponent);
		if (!JVF.CheckCreatureGeneralValid(npc, ownerID, nts.GetType(), ref invalid))
		{
			return false;
		}
		// Differs from the normal clothes check only by the extra false argument passed to
		// CheckBuildComponentValid.
		if (!JVF.CheckBuildComponentValid(npc, buildComponent, ref invalid, false))
		{
			return false;
		}
		if (!JVF.CheckBuildComponentBCMBurnControllerValid(buildComponent, ref invalid))
		{
			return false;
		}
		if (!JVF.CheckNTSPathNavigatorInitValid(nts.NTS_NpcJobNpcInit.NTS_PathNavigatorInit, npc.NpcMoveController.TPNL, ref invalid))
		{
			return false;
		}
		nts = NpcJobBuildComponentAction.CreateNTS(npc, buildComponent, (NpcJobBuildComponentAction.TYPE)nts.Type, (NpcJobBuildComponentAction.CHECK_TYPE)nts.CheckType, nts.JobID, NTS_PathNavigatorInit.ConvertToTerrainBlockTarget(nts.NTS_NpcJobNpcInit.NTS_PathNavigatorInit), nts.NTS_NpcJobNpcInit.NTS_PathNavigatorInit.EndRotation, false);
		return true;
	}

	/// <summary>
	/// Unlike the normal clothes job, this one has no look-change test and no ownership check. It
	/// applies whenever the NPC is not already wearing prison clothes.
	/// </summary>
	public static JobSelectInfo CreateJobSelectInfoChangeClothesPrison(Npc npc, BuildComponent buildComponent)
	{
		JobSelectInfo result = new JobSelectInfo(NpcJobBuildComponentAction.NpcJobInfoChangeClothesPrison);
		if (buildComponent.GetType() != typeof(BuildComponentClothes))
		{
			return result.RetNull();
		}
		// Already wearing prison clothes makes the job not applicable, so it returns null rather
		// than invalid.
		if (AIPrisonManager.CheckIfWearingPrisonClothes(npc))
		{
			return result.RetNull();
		}
		string title = buildComponent.ItemBuildComponent.PSIItem.Title;
		string msg = LanguageManager.GetEntry("colonist_job_change_clothes_command");
		string invalidMsg = LanguageManager.GetEntry("colonist_job_change_clothes_command");
		if (buildComponent.ProgressLockInNpcProgress.IsLocked())
		{
			return result.RetInvalidWithMsg(invalidMsg + JobSelectInfo.MSG_USED(buildComponent.ProgressLockInNpcProgress.GetReferencedObject()), JVF.INVALID.UNKNOWN);
		}
		if (buildComponent.BCM.BCMBurnController.IsBurning())
		{
			return result.RetInvalidWithMsg(invalidMsg + JobSelectInfo.MSG_IS_BURNING, JVF.INVALID.UNKNOWN);
		}
		if (buildComponent.BCM.BCMBurnController.IsBurned())
		{
			return result.RetInvalidWithMsg(invalidMsg + JobSelectInfo.MSG_TOO_DIRTY, JVF.INVALID.TOO_DIRTY);
		}
		float endRotation = -1f;
		TerrainBlock validTerrainBlockForNpcJobActionDo = buildComponent.GetValidTerrainBlockForNpcJobActionDo(npc.NpcMoveController, ref endRotation);
		if (validTerrainBlockForNpcJobActionDo == null)
		{
			return result.RetInvalidWithMsg(invalidMsg + JobSelectInfo.MSG_NOPATH, JVF.INVALID.UNKNOWN);
		}
		// Same build as the normal clothes job, but with type CHANGE_CLOTHES_PRISON.
		result.NTS = NpcJobBuildComponentAction.CreateNTS(npc, buildComponent, NpcJobBuildComponentAction.TYPE.CHANGE_CLOTHES_PRISON, NpcJobBuildComponentAction.CHECK_TYPE.NORMAL, 0, validTerrainBlockForNpcJobActionDo, endRotation, false);
		return result.RetValidWithMsg(msg);
	}

	// CUT TREE

	public static JobSelectInfo SearchNpcJobCutTree(Npc npc)
	{
		// The manager returns the NPC owner's cut marks as a list built from the NPC's current
		// block. They are tried in that order, and the first valid job wins.
		List<TerrainJobCutTree> sortedTerrainJobsCutTreeList = TerrainJobManager.GetSortedTerrainJobsCutTreeList(npc.NpcMoveController.GetCurrentTerrainBlock(), npc.NTIdentity.OwnerID);
		foreach (TerrainJobCutTree terrainJobCutTree in sortedTerrainJobsCutTreeList)
		{
			JobSelectInfo jobSelectInfo = CreateJobSelectInfoCutTree(npc, terrainJobCutTree.TerrainTree);
			if (jobSelectInfo.IsValid && !jobSelectInfo.IsNull)
			{
				return jobSelectInfo;
			}
		}
		return JobSelectInfo.Null();
	}

	public static bool CheckNTSValidServerCutTree(ref NTS_NpcJobBuildComponentActionInit nts, ref JVF.INVALID invalid, int ownerID)
	{
		Npc npc = NTIdentityManager.GetObjectAs<Npc>(nts.NTS_NpcJobNpcInit.NTIdentityID);
		// The tree's identity travels in the NTIdentityIDBuildComponent field. If the tree is
		// missing, the method returns false without setting invalid.
		TerrainTree terrainTree = NTIdentityManager.GetObjectAs<TerrainTree>(nts.NTIdentityIDBuildComponent);
		if (terrainTree == null)
		{
			return false;
		}
		// The cut mark is looked up before the general creature check, and may be null.
		TerrainJobCutTree terrainJobCutTree = TerrainJobManager.CheckIfTerrainJobsCutTreeAlreadyExists(terrainTree);
		if (!JVF.CheckCreatureGeneralValid(npc, ownerID, nts.GetType(), ref invalid))
		{
			return false;
		}
		// A missing cut job is tolerated only for trees on a fire block, which may be cut without a mark;
		// when a job exists it must still be valid for this colonist.
		if (terrainJobCutTree == null && !NpcJobBuildComponentAction.IsNotMarkedAllowed(terrainTree))
		{
			invalid = JVF.INVALID.UNKNOWN;
			return false;
		}
		if (terrainJobCutTree != null && !JVF.CheckTerrainJobValid(npc, terrainJobCutTree, ref invalid))
		{
			return false;
		}
		if (!JVF.CheckNTSPathNavigatorInitValid(nts.NTS_NpcJobNpcInit.NTS_PathNavigatorInit, npc.NpcMoveController.TPNL, ref invalid))
		{
			return false;
		}
		// The burning and lock failures return false and leave invalid unchanged.
		if (terrainTree.TerrainTreeStatusController.IsBurning())
		{
			return false;
		}
		if (terrainTree.IsLocked())
		{
			return false;
		}
		// Trees use the CreateNTS overload without the trailing bool.
		nts = NpcJobBuildComponentAction.CreateNTS(npc, terrainTree, (NpcJobBuildComponentAction.TYPE)nts.Type, (NpcJobBuildComponentAction.CHECK_TYPE)nts.CheckType, nts.JobID, NTS_PathNavigatorInit.ConvertToTerrainBlockTarget(nts.NTS_NpcJobNpcInit.NTS_PathNavigatorInit), nts.NTS_NpcJobNpcInit.NTS_PathNavigatorInit.EndRotation);
		return true;
	}

	/// <summary>
	/// Resolves the tree standing on a block and returns Null when there is none.
	/// </summary>
	public static JobSelectInfo CreateJobSelectInfoCutTree(Npc npc, TerrainBlock terrainBlock)
	{
		TerrainTree terrainTreeOnTerrainBlock = TerrainTreeManager.GetTerrainTreeOnTerrainBlock(terrainBlock);
		if (terrainTreeOnTerrainBlock != null)
		{
			return NpcJobBuildComponentAction.CreateJobSelectInfoCutTree(npc, terrainTreeOnTerrainBlock);
		}
		return JobSelectInfo.Null();
	}

	public static JobSelectInfo CreateJobSelectInfoCutTree(Npc npc, TerrainTree terrainTree)
	{
		JobSelectInfo jobSelectInfo = new JobSelectInfo(NpcJobBuildComponentAction.NpcJobInfoCutTree);
		if (terrainTree == null)
		{
			return jobSelectInfo.RetNull();
		}
		string title = terrainTree.ItemTerrainTree.PSIItem.Title;
		TerrainJobCutTree terrainJobCutTree = TerrainJobManager.CheckIfTerrainJobsCutTreeAlreadyExists(terrainTree);
		// treeTitle reads the same title as title and is the value inserted into both messages.
		string treeTitle = terrainTree.ItemTerrainTree.PSIItem.Title;
		string msg = LanguageManager.ReplaceValues(LanguageManager.GetEntry("colonist_job_cut_tree_command"), new string[]
		{
			treeTitle
		});
		string invalidMsg = LanguageManager.ReplaceValues(LanguageManager.GetEntry("colonist_job_cut_tree_command"), new string[]
		{
			treeTitle
		});
		// A tree on a fire block may be cut without a mark, and regardless of who owns the mark.
		bool isNotMarkedAllowed = NpcJobBuildComponentAction.IsNotMarkedAllowed(terrainTree);
		// The burning test comes before the mark tests, so a burning tree reports NOT_POSSIBLE
		// even when it is unmarked.
		if (terrainTree.TerrainTreeStatusController.IsBurning())
		{
			return jobSelectInfo.RetInvalidWithMsg(invalidMsg + JobSelectInfo.MSG_NOT_POSSIBLE, JVF.INVALID.UNKNOWN);
		}
		if (terrainJobCutTree == null && !isNotMarkedAllowed)
		{
			return jobSelectInfo.RetInvalidWithMsg(invalidMsg + JobSelectInfo.MSG_NOMARK, JVF.INVALID.UNKNOWN);
		}
		// A mark owned by another colonist's owner blocks the job, unless the fire exception
		// applies.
		if (terrainJobCutTree != null && terrainJobCutTree.NTIdentity.OwnerID != npc.NTIdentity.OwnerID && !isNotMarkedAllowed)
		{
			return jobSelectInfo.RetInvalidWithMsg(invalidMsg + JobSelectInfo.MSG_NOMAIN, JVF.INVALID.UNKNOWN);
		}
		if (terrainTree.IsLocked())
		{
			return jobSelectInfo.RetInvalidWithMsg(invalidMsg + JobSelectInfo.MSG_USED(terrainTree.GetLockedObject()), JVF.INVALID.UNKNOWN);
		}
		float endRotation = -1f;
		// Trees use their own cut lookup for the place to stand, separate from the build-component
		// lookups.
		TerrainBlock validTerrainBlockForNpcJobActionCut = terrainTree.GetValidTerrainBlockForNpcJobActionCut(npc.NpcMoveController, ref endRotation);
		if (validTerrainBlockForNpcJobActionCut == null)
		{
			return jobSelectInfo.RetInvalidWithMsg(invalidMsg + JobSelectInfo.MSG_NOPATH, JVF.INVALID.UNKNOWN);
		}
		jobSelectInfo.NTS = NpcJobBuildComponentAction.CreateNTS(npc, terrainTree, NpcJobBuildComponentAction.TYPE.CUT_TREE, NpcJobBuildComponentAction.CHECK_TYPE.NORMAL, 0, validTerrainBlockForNpcJobActionCut, endRotation);
		return jobSelectInfo.RetValidWithMsg(msg);
	}

	/// <summary>
	/// Returns true only when FireManager has a fire block at the tree's terrain block. A null tree
	/// returns false.
	/// </summary>
	public static bool IsNotMarkedAllowed(TerrainTree terrainTree)
	{
		if (terrainTree == null)
		{
			return false;
		}
		FireBlock fireBlockAtIndex = FireManager.GetFireBlockAtIndex(terrainTree.TerrainBlock);
		return !(fireBlockAtIndex == null);
	}

	// MINE BLOCK

	public static JobSelectInfo SearchNpcJobMineBlocks(Npc npc)
	{
		// Each mark is routed by IsRock. Rock marks go through the rock's status controller, and
		// other marks go through their indicator block.
		List<TerrainJobMineBlock> sortedTerrainJobsMineBlockList = TerrainJobManager.GetSortedTerrainJobsMineBlockList(npc.NpcMoveController.GetCurrentTerrainBlock(), npc.NTIdentity.OwnerID);
		foreach (TerrainJobMineBlock terrainJobMineBlock in sortedTerrainJobsMineBlockList)
		{
			JobSelectInfo jobSelectInfo = terrainJobMineBlock.IsRock ? NpcJobBuildComponentAction.CreateJobSelectInfoMineBlocks(npc, terrainJobMineBlock.TerrainRock.TerrainRockStatusController) : NpcJobBuildComponentAction.CreateJobSelectInfoMineBlocks(npc, terrainJobMineBlock.TerrainBlockIndicator);
			if (jobSelectInfo.IsValid && !jobSelectInfo.IsNull)
			{
				return jobSelectInfo;
			}
		}
		return JobSelectInfo.Null();
	}

	public static bool CheckNTSValidServerMineBlocks(ref NTS_NpcJobBuildComponentActionInit nts, ref JVF.INVALID invalid, int ownerID)
	{
		Npc npc = NTIdentityManager.GetObjectAs<Npc>(nts.NTS_NpcJobNpcInit.NTIdentityID);
		// The mine mark's identity travels in the NTIdentityIDBuildComponent field. No burn or
		// lock check is repeated here beyond CheckTerrainJobValid.
		TerrainJobMineBlock terrainJobMineBlock = NTIdentityManager.GetObjectAs<TerrainJobMineBlock>(nts.NTIdentityIDBuildComponent);
		if (!JVF.CheckCreatureGeneralValid(npc, ownerID, nts.GetType(), ref invalid))
		{
			return false;
		}
		if (!JVF.CheckTerrainJobValid(npc, terrainJobMineBlock, ref invalid))
		{
			return false;
		}
		if (!JVF.CheckNTSPathNavigatorInitValid(nts.NTS_NpcJobNpcInit.NTS_PathNavigatorInit, npc.NpcMoveController.TPNL, ref invalid))
		{
			return false;
		}
		nts = NpcJobBuildComponentAction.CreateNTS(npc, terrainJobMineBlock, (NpcJobBuildComponentAction.TYPE)nts.Type, (NpcJobBuildComponentAction.CHECK_TYPE)nts.CheckType, nts.JobID, NTS_PathNavigatorInit.ConvertToTerrainBlockTarget(nts.NTS_NpcJobNpcInit.NTS_PathNavigatorInit), nts.NTS_NpcJobNpcInit.NTS_PathNavigatorInit.EndRotation);
		return true;
	}

	/// <summary>
	/// Accepts only a TerrainRockStatusController; null or any other controller returns null.
	/// </summary>
	public static JobSelectInfo CreateJobSelectInfoMineBlocks(Npc npc, StatusController statusController)
	{
		JobSelectInfo result = new JobSelectInfo(NpcJobBuildComponentAction.NpcJobInfoMineBlocks);
		if (statusController == null)
		{
			return result.RetNull();
		}
		if (!(statusController is TerrainRockStatusController))
		{
			return result.RetNull();
		}
		// Assumes ReferencedObject is a TerrainRock, since the explicit cast throws for any other
		// type.
		TerrainRock terrainRock = (TerrainRock)statusController.ReferencedObject;
		// The mark is looked up on the top block of the rock's column, as returned by
		// TF.TerrainBlockTopBlock, not on the rock's own block.
		TerrainJobMineBlock terrainJobMineBlock = TerrainJobManager.CheckIfTerrainJobMineBlockAlreadyExists(TF.TerrainBlockTopBlock(terrainRock.TerrainBlock));
		if (terrainJobMineBlock == null)
		{
			return result.RetNull();
		}
		string msg = LanguageManager.GetEntry("colonist_job_mine_blocks_command");
		string invalidMsg = LanguageManager.GetEntry("colonist_job_mine_blocks_command");
		// Owner mismatch and lock are checked in the same order in both mining overloads.
		if (npc.NTIdentity.OwnerID != terrainJobMineBlock.NTIdentity.OwnerID)
		{
			return result.RetInvalidWithMsg(invalidMsg + JobSelectInfo.MSG_NOMAIN, JVF.INVALID.UNKNOWN);
		}
		if (terrainJobMineBlock.IsLocked())
		{
			return result.RetInvalidWithMsg(invalidMsg + JobSelectInfo.MSG_USED(terrainJobMineBlock.GetLockObject()), JVF.INVALID.UNKNOWN);
		}
		// Filled by GetTerrainBlockTarget and passed to CreateNTS in the same argument slot that
		// other jobs fill with endRotation.
		float startRotation = -1f;
		TerrainBlock terrainBlockTarget = terrainJobMineBlock.GetTerrainBlockTarget(npc.NpcMoveController, ref startRotation);
		if (terrainBlockTarget == null)
		{
			return result.RetInvalidWithMsg(invalidMsg + JobSelectInfo.MSG_NOPATH, JVF.INVALID.UNKNOWN);
		}
		result.NTS = NpcJobBuildComponentAction.CreateNTS(npc, terrainJobMineBlock, NpcJobBuildComponentAction.TYPE.MINE_BLOCK, NpcJobBuildComponentAction.CHECK_TYPE.NORMAL, 0, terrainBlockTarget, startRotation);
		return result.RetValidWithMsg(msg);
	}

	/// <summary>
	/// Block overload: a null or inactive block returns null before any mark lookup.
	/// </summary>
	public static JobSelectInfo CreateJobSelectInfoMineBlocks(Npc npc, TerrainBlock terrainBlock)
	{
		JobSelectInfo result = new JobSelectInfo(NpcJobBuildComponentAction.NpcJobInfoMineBlocks);
		if (terrainBlock == null || !terrainBlock.IsActive)
		{
			return result.RetNull();
		}
		// The mark is looked up on this exact block, with no top-block step.
		TerrainJobMineBlock terrainJobMineBlock = TerrainJobManager.CheckIfTerrainJobMineBlockAlreadyExists(terrainBlock);
		if (terrainJobMineBlock == null)
		{
			return result.RetNull();
		}
		string msg = LanguageManager.GetEntry("colonist_job_mine_blocks_command");
		string invalidMsg = LanguageManager.GetEntry("colonist_job_mine_blocks_command");
		if (npc.NTIdentity.OwnerID != terrainJobMineBlock.NTIdentity.OwnerID)
		{
			return result.RetInvalidWithMsg(invalidMsg + JobSelectInfo.MSG_NOMAIN, JVF.INVALID.UNKNOWN);
		}
		if (terrainJobMineBlock.IsLocked())
		{
			return result.RetInvalidWithMsg(invalidMsg + JobSelectInfo.MSG_USED(terrainJobMineBlock.GetLockObject()), JVF.INVALID.UNKNOWN);
		}
		float startRotation = -1f;
		TerrainBlock terrainBlockTarget = terrainJobMineBlock.GetTerrainBlockTarget(npc.NpcMoveController, ref startRotation);
		if (terrainBlockTarget == null)
		{
			return result.RetInvalidWithMsg(invalidMsg + JobSelectInfo.MSG_NOPATH, JVF.INVALID.UNKNOWN);
		}
		result.NTS = NpcJobBuildComponentAction.CreateNTS(npc, terrainJobMineBlock, NpcJobBuildComponentAction.TYPE.MINE_BLOCK, NpcJobBuildComponentAction.CHECK_TYPE.NORMAL, 0, terrainBlockTarget, startRotation);
		return result.RetValidWithMsg(msg);
	}

	// CLEAN BUILD COMPONENT

	public static bool CheckNTSValidServerCleanBuildComponent(ref NTS_NpcJobBuildComponentActionInit nts, ref JVF.INVALID invalid, int ownerID)
	{
		// Cleaning reverses the burn rule used elsewhere. The component must be burned, and there
		// is no CheckBuildComponentBCMBurnControllerValid step.
		Npc npc = NTIdentityManager.GetObjectAs<Npc>(nts.NTS_NpcJobNpcInit.NTIdentityID);
		BuildComponent buildComponent = NTIdentityManager.GetObjectAs<BuildComponent>(nts.NTIdentityIDBuildComponent);
		if (!JVF.CheckCreatureGeneralValid(npc, ownerID, nts.GetType(), ref invalid))
		{
			return false;
		}
		if (!JVF.CheckBuildComponentValid(npc, buildComponent, ref invalid))
		{
			return false;
		}
		// Returns false without writing a reason into invalid.
		if (!buildComponent.BCM.BCMBurnController.IsBurned())
		{
			return false;
		}
		if (!JVF.CheckNTSPathNavigatorInitValid(nts.NTS_NpcJobNpcInit.NTS_PathNavigatorInit, npc.NpcMoveController.TPNL, ref invalid))
		{
			return false;
		}
		// Rebuilt the same way as the other build-component checks, with type, check type and
		// JobID carried over from the received nts.
		nts = NpcJobBuildComponentAction.CreateNTS(npc, buildComponent, (NpcJobBuildComponentAction.TYPE)nts.Type, (NpcJobBuildComponentAction.CHECK_TYPE)nts.CheckType, nts.JobID, NTS_PathNavigatorInit.ConvertToTerrainBlockTarget(nts.NTS_NpcJobNpcInit.NTS_PathNavigatorInit), nts.NTS_NpcJobNpcInit.NTS_PathNavigatorInit.EndRotation, false);
		return true;
	}
}
