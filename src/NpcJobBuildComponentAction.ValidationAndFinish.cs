/*
 * Decides when an NPC or animal action job tied to a building component, tree, terrain block,
 * animal or fire block has stopped being valid, tears the job down, and builds and checks the
 * network start data for such jobs. CheckClientInvalid only sets a sticky flag on the client side,
 * while CheckIfJobAlreadyValidServer returns a finish reason, or null while the job may go on.
 * FinishJob resets UI, releases progress workers on the server for unfinished work, drops locks
 * and clears speed modules. The static part collects candidate jobs for a selected object into one
 * shared list, and sends server checks of incoming data to a validator for each type that may
 * rebuild that data.
 */
using UnityEngine;
using System.Collections.Generic;

public partial class NpcJobBuildComponentAction : CreatureJob {

	#region checkInvalid

	/// <summary>
	/// Once IsClientInvalid is set, the method returns at once, so the checks below run only until
	/// the first failure. After that, base.CheckClientInvalid gives the final answer.
	/// </summary>
	protected override bool CheckClientInvalid() {
		if (IsClientInvalid) {
			return true;
		}

		// These seven job types work at a building component, so a destroyed or a burned component
		// makes the job invalid on the client.
		if (this.Type == TYPE.CRAFT || this.Type == TYPE.RESOURCE_BURN || this.Type == TYPE.CHANGE_CLOTHES || this.Type == TYPE.CHANGE_CLOTHES_PRISON || this.Type == TYPE.ENTERTAINMENT || this.Type == TYPE.GRAVE || this.Type == TYPE.CHANGE_STATE) {
			if (BMF.IsBCDestroyed(BuildComponent)) {
				SetIsClientInvalid();
			} else if (BMF.IsBCBurned(BuildComponent)) {
				SetIsClientInvalid();
			}
		}

		// Terrain-job types depend on their terrain job object rather than on BuildComponent. A
		// missing job and a destroyed job are treated the same here.
		if (this.Type == TYPE.CUT_TREE) {
			if (TerrainJobCutTree == null || TerrainJobCutTree.IsDestroyed) {
				SetIsClientInvalid();
			}
		} else if (this.Type == TYPE.MINE_BLOCK) {
			if (TerrainJobMineBlocks == null || TerrainJobMineBlocks.IsDestroyed) {
				SetIsClientInvalid();
			}
		} else if (this.Type == TYPE.DESTROY_BUILDCOMPONENT) {
			if (TerrainJobDestroyBuildComponent == null || TerrainJobDestroyBuildComponent.IsDestroyed || BMF.IsBCDestroyed(TerrainJobDestroyBuildComponent.BuildComponent)) {
				SetIsClientInvalid();
			}
		} else if (this.Type == TYPE.REPLACE_BUILDCOMPONENT) {
			if (TerrainJobReplaceBuildComponent == null || TerrainJobReplaceBuildComponent.IsDestroyed || BMF.IsBCDestroyed(TerrainJobReplaceBuildComponent.BuildComponent)) {
				SetIsClientInvalid();
			}
		} else if (this.Type == TYPE.BUTCHER_STATIC) {
			if (AnimalTarget == null || AnimalTarget.AnimalStatusController.IsDestroyed) {
				SetIsClientInvalid();
			}
		} else if (this.Type == TYPE.CLEAN_GROUND) {
			// Cleaning ground only makes sense while the fire block is in the RECOVER state. Any
			// other state, or no block, invalidates the job.
			if (FireBlock == null || FireBlock.State != global::FireBlock.STATE.RECOVER) {
				SetIsClientInvalid();
			}
		} else if (this.Type == TYPE.FIRE_EXTINGUISH) {
			// Extinguishing stays valid only while the block still reports fire, so the job ends
			// on the client once the fire is out.
			if (FireBlock == null || !FireBlock.IsOnFire()) {
				SetIsClientInvalid();
			}
		} else {
			// Every type not handled above falls back to checking that BuildComponent is
			// destroyed. This includes the seven types from the first check, so for them a
			// destroyed component is tested twice.
			if (BMF.IsBCDestroyed(this.BuildComponent)) {
				SetIsClientInvalid();
			}
		}

		// The SetIsClientInvalid calls above take effect through the base check, which produces
		// the returned value.
		return base.CheckClientInvalid();
	}

	/// <summary>
	/// Returns the first reason the job must end, or null if it is still valid. The order matters:
	/// a component that is both destroyed and burned reports BUILDCOMPONENT_DESTROYED, because that
	/// test comes first.
	/// </summary>
	public override JobFinishReason CheckIfJobAlreadyValidServer() {
		if (this.Type == TYPE.CRAFT || this.Type == TYPE.RESOURCE_BURN || this.Type == TYPE.CHANGE_CLOTHES || this.Type == TYPE.CHANGE_CLOTHES_PRISON || this.Type == TYPE.ENTERTAINMENT || this.Type == TYPE.GRAVE || this.Type == TYPE.CHANGE_STATE) {
			if (BMF.IsBCDestroyed(this.BuildComponent)) { 
				return JOB_FINISHREASON_BUILDCOMPONENT_DESTROYED;
			} else if (BMF.IsBCBurned(this.BuildComponent)) {
				return JOB_FINISHREASON_BURNING;
			}
		}

		// A cancelled terrain job is reported separately from a tree that is gone. If
		// TerrainJobCutTree is null, the first test is skipped and only the tree's state decides.
		if (this.Type == TYPE.CUT_TREE) {
			if (TerrainJobCutTree != null && TerrainJobCutTree.IsDestroyed) {
				return JOB_FINISHREASON_TERRAINJOB_CANCELED;
			}
			if (TerrainTree == null || TerrainTree.TerrainTreeStatusController.IsDestroyed) {
				return JOB_FINISHREASON_OBJECT_DESTROYED;
			}
		} else if (this.Type == TYPE.MINE_BLOCK) {
			// Unlike the cut-tree branch, this one reads TerrainJobMineBlocks without a null test.
			// The mine-block type therefore expects the terrain job to be set.
			if (TerrainJobMineBlocks.IsDestroyed) {
				return JOB_FINISHREASON_TERRAINJOB_CANCELED;
			}
		} else if (this.Type == TYPE.REPAIR) {
			if (BMF.IsBCDestroyed(this.BuildComponent)) {
				return JOB_FINISHREASON_BUILDCOMPONENT_REPAIR_INVALID;
			}

			// A repair is also invalid when the terrain job manager already holds a terrain job
			// for this same component. In that case the repair returns the same reason as a
			// destroyed component.
			TerrainJobBase job = TerrainJobManager.CheckIfTerrainJobBuildComponentAlreadyExists(this.BuildComponent);
			if (job != null) {
				return JOB_FINISHREASON_BUILDCOMPONENT_REPAIR_INVALID;
			}
		} else if (this.Type == TYPE.DESTROY_BUILDCOMPONENT) {
			// The destroy and replace branches, like mine-block, expect their terrain job
			// reference to be non-null.
			if (TerrainJobDestroyBuildComponent.IsDestroyed) {
				return JOB_FINISHREASON_TERRAINJOB_CANCELED;
			}
		} else if (this.Type == TYPE.REPLACE_BUILDCOMPONENT) {
			if (TerrainJobReplaceBuildComponent.IsDestroyed) {
				return JOB_FINISHREASON_TERRAINJOB_CANCELED;
			}
		} else if (this.Type == TYPE.BUTCHER_STATIC) {
			if (AnimalTarget == null || AnimalTarget.AnimalStatusController.IsDestroyed) {
				return JOB_FINISHREASON_OBJECT_DESTROYED;
			}
		} else if (this.Type == TYPE.CLEAN_GROUND) {
			// This is the same RECOVER-state rule as the client check, but it is reported as
			// OBJECT_DESTROYED.
			if (FireBlock == null || FireBlock.State != global::FireBlock.STATE.RECOVER) {
				return JOB_FINISHREASON_OBJECT_DESTROYED;
			}
		} else if (this.Type == TYPE.FIRE_EXTINGUISH) {
			// On the server, extinguishing fails only when the fire block is missing. Whether the
			// block is still burning is checked only on the client side.
			if (FireBlock == null) {
				return JOB_FINISHREASON_OBJECT_DESTROYED;
			}
		} else {
			if (BMF.IsBCDestroyed(this.BuildComponent)) {
				return JOB_FINISHREASON_BUILDCOMPONENT_DESTROYED;
			}
		}
		// Null tells the caller that none of the type-specific conditions failed.
		return null;
	}

	#endregion

	/// <summary>
	/// The base finish runs first, then the type-specific teardown, then the lock release, and last
	/// the speed-module reset. Most per-type branches release a progress worker only on the server
	/// and only when ProgressState is not FINISHED. For finished work, the worker has already been
	/// dealt with elsewhere.
	/// </summary>
	public override void FinishJob(JobFinishReason npcJobFinishReason, JobBase nextJob) {
		base.FinishJob(npcJobFinishReason, nextJob);

		// The performer is either an Npc or an Animal. Only an Npc has name, progress and effect
		// panels to reset, while an animal just has its work panel turned off.
		if (CurrentNpc != null) {
			CurrentNpc.UIIconWorkProgressPanelScript.ReInitFalse();
			CurrentNpc.UIIconNpcNamePanelScript.SetEntertainmentActive(false, 0f);
			CurrentNpc.NpcEffectController.Stop();
		} else if (CurrentAnimal != null) {
			CurrentAnimal.TryReInitWorkPanelFalse();
		}

		//remove worker
		if (this.Type == TYPE.CRAFT) {
			
			//SERVERPART
			if (NTSettings.IsServer()) {
				//this works for both ... if it is worker or lock for standing in craft 
				StatusManager.NTCheckCreatureComponentAttributesUpdateServer(CurrentNpc.NpcStatusController, null);
				//if the npcjob is really from client cancelled the prog is removed instantly, in other cases here
				if (ProgressState != NpcJobBuildComponentAction.PROGESSSTATE.FINISHED) {
					// This branch reads CurrentNpc without a null test, so craft jobs expect an
					// Npc as performer.
					NpcAttributeManager.NTProgressControllerRemoveWorkerServer(BuildComponentCraft.NTIdentity.ID, BuildComponentCraft.NTProgressController, NpcAttributeManager.NTP_OBJECTTYPE.BUILDCOMPONENT_CRAFT, -1f);
				}
			}
		}

		// Resource burning follows the craft pattern. The attribute update runs on every server
		// finish, while the worker is removed only if the progress did not finish.
		if (this.Type == TYPE.RESOURCE_BURN) {
			if (NTSettings.IsServer()) {
				StatusManager.NTCheckCreatureComponentAttributesUpdateServer(CurrentNpc.NpcStatusController, null);
				if (ProgressState != NpcJobBuildComponentAction.PROGESSSTATE.FINISHED) {
					NpcAttributeManager.NTProgressControllerRemoveWorkerServer(BuildComponentRB.NTIdentity.ID, BuildComponentRB.NTProgressController, NpcAttributeManager.NTP_OBJECTTYPE.BUILDCOMPONENT_RESOURCEBURN, -1f);
				}
			}
		}

		// Grave, repair, tree, mine-block, destroy and butcher branches only remove the worker.
		// They do no attribute update.
		if (this.Type == TYPE.GRAVE) {
			if (ProgressState != NpcJobBuildComponentAction.PROGESSSTATE.FINISHED) {
				if (NTSettings.IsServer()) {
					NpcAttributeManager.NTProgressControllerRemoveWorkerServer(BuildComponentGrave.NTIdentity.ID, BuildComponentGrave.NTProgressController, NpcAttributeManager.NTP_OBJECTTYPE.BUILDCOMPONENT_GRAVE, -1f);
				}
			}
		}

		if (this.Type == TYPE.REPAIR) {
			//SERVERPART
			if (ProgressState != NpcJobBuildComponentAction.PROGESSSTATE.FINISHED) {
				if (NTSettings.IsServer()) {
					// Repair progress lives on the component's BCR repair controller, not on a
					// general progress controller.
					NpcAttributeManager.NTProgressControllerRemoveWorkerServer(BuildComponent.NTIdentity.ID, BuildComponent.BCR.NTProgressControllerRepair, NpcAttributeManager.NTP_OBJECTTYPE.BUILDCOMPONENT_REPAIR, -1f);
				}
			}
		}

		if (this.Type == TYPE.CUT_TREE) {
			//SERVERPART
			if (ProgressState != NpcJobBuildComponentAction.PROGESSSTATE.FINISHED) {
				if (NTSettings.IsServer()) {
					// The worker is removed from the tree's own progress controller, keyed by the
					// tree's identity rather than the terrain job's.
					NpcAttributeManager.NTProgressControllerRemoveWorkerServer(TerrainTree.NTIdentity.ID, TerrainTree.NTProgressController, NpcAttributeManager.NTP_OBJECTTYPE.TERRAINTREE, -1f);
				}
			}
		}

		if (this.Type == TYPE.MINE_BLOCK) {
			//SERVERPART
			if (ProgressState != NpcJobBuildComponentAction.PROGESSSTATE.FINISHED) {
				if (NTSettings.IsServer()) {
					// For mine-block and destroy jobs, progress is tracked on the terrain job
					// itself, so its identity and controller are used.
					NpcAttributeManager.NTProgressControllerRemoveWorkerServer(TerrainJobMineBlocks.NTIdentity.ID, TerrainJobMineBlocks.NTProgressController, NpcAttributeManager.NTP_OBJECTTYPE.TERRAINJOB_MINEBLOCK, -1f);
				}
			}
		}

		if (this.Type == TYPE.DESTROY_BUILDCOMPONENT) {
			//SERVERPART
			if (ProgressState != NpcJobBuildComponentAction.PROGESSSTATE.FINISHED) {
				if (NTSettings.IsServer()) {
					NpcAttributeManager.NTProgressControllerRemoveWorkerServer(TerrainJobDestroyBuildComponent.NTIdentity.ID, TerrainJobDestroyBuildComponent.NTProgressController, NpcAttributeManager.NTP_OBJECTTYPE.TERRAINJOB_DESTROYBUILDCOMPONENT, -1f);
				}
			}
		}

		if (this.Type == TYPE.REPLACE_BUILDCOMPONENT) {
			//SERVERPART
			if (ProgressState != NpcJobBuildComponentAction.PROGESSSTATE.FINISHED) {
				if (NTSettings.IsServer()) {
					// Replacing uses the fail variant of worker removal, which takes the NPC and
					// the terrain job object instead of an identity ID.
					NpcAttributeManager.NTProgressControllerRemoveWorkerFailServer(CurrentNpc, TerrainJobReplaceBuildComponent, TerrainJobReplaceBuildComponent.NTProgressController, NpcAttributeManager.NTP_OBJECTTYPE.TERRAINJOB_REPLACEBUILDCOMPONENT);
				}
			}
		}

		if (this.Type == TYPE.ENTERTAINMENT) {
			//SERVERPART
			if (ProgressState != NpcJobBuildComponentAction.PROGESSSTATE.FINISHED) {
				if (NTSettings.IsServer()) {
					// Entertainment has no progress worker. Instead, the NPC is unlinked from the
					// entertainment component under this JobID.
					BuildComponentEntertainment.NTBuildComponentEntertainmentLinkNpcServer(CurrentNpc, JobID, false, false);
				}
			}
		}

		if (this.Type == TYPE.BUTCHER_STATIC) {
			//SERVERPART
			if (ProgressState != NpcJobBuildComponentAction.PROGESSSTATE.FINISHED) {
				if (NTSettings.IsServer()) {
					// Butcher progress is kept on the animal's static position controller, not on
					// a build component.
					NpcAttributeManager.NTProgressControllerRemoveWorkerServer(AnimalTarget.NTIdentity.ID, AnimalTarget.CreatureStaticPositionController.NTProgressControllerButcher, NpcAttributeManager.NTP_OBJECTTYPE.BUTCHER_STATIC, -1f);
				}
			}
		}

		if (this.Type == TYPE.SPACE_PROGRAM_BUILD) {
			//SERVERPART
			if (ProgressState != NpcJobBuildComponentAction.PROGESSSTATE.FINISHED) {
				if (NTSettings.IsServer()) {
					// The identity comes from BuildComponent, while the progress controller comes
					// from BuildComponentSpaceProgram.
					NpcAttributeManager.NTProgressControllerRemoveWorkerServer(BuildComponent.NTIdentity.ID, BuildComponentSpaceProgram.NTProgressController, NpcAttributeManager.NTP_OBJECTTYPE.BUILDCOMPONENT_SP, -1f);
				}
			}
		}

		// Entering the space program needs no per-type teardown.
		if (this.Type == TYPE.SPACE_PROGRAM_ENTER) {
			//nothing
		}

		if (this.Type == TYPE.FIRE_EXTINGUISH) {
			if (CurrentNpc != null) {
				// This clears the NPC's extinguish flag on the fire-detection controller, whether
				// or not the fire was put out.
				CurrentNpc.LinkedCreatureStatusController.StatusFireDetectionController.IsExinguishFire = false;
			}
		}

		//dismiss global lock
		LockObjects(CurrentCreature, false, CurrentCreature.NTIdentity.OwnerID);

		//always clear modules, FOR ALL!
		if (CurrentNpc != null) {
			// All five NPC speed modules are cleared whatever the job type, so no bonus from this
			// job stays on for the next one. An animal only has its construction module cleared.
			CurrentNpc.NpcAttributeController.NpcAttributeSpeedModuleConstruction.Clear();
			CurrentNpc.NpcAttributeController.NpcAttributeSpeedModuleMiner.Clear();
			CurrentNpc.NpcAttributeController.NpcAttributeSpeedModuleCrafting.Clear();
			CurrentNpc.NpcAttributeController.NpcAttributeSpeedModuleCooking.Clear();
			CurrentNpc.NpcAttributeController.NpcAttributeSpeedModuleForester.Clear();
		} else if (CurrentAnimal != null) {
			CurrentAnimal.AnimalAttributeController.NpcAttributeSpeedModuleConstruction.Clear();
		}
	}

	#region managementStatic

	/// <summary>
	/// Rebuilds a job from received start data. The creature is found by identity and its current
	/// job is finished with the finish reason carried in the data. Only then is the new job
	/// initialised and made active, so the old job's FinishJob (including its lock release) runs
	/// before the new job is installed.
	/// </summary>
	public static NpcJobBuildComponentAction CreateFromNTS(NTS_NpcJobBuildComponentActionInit nts) {
		Creature npc = NTIdentityManager.GetObjectAs<Creature>(nts.NTS_NpcJobNpcInit.NTIdentityID);
		CreatureJobController npcJobController = Creature.TryGetCreatureJobController(npc);

		//if there is an npcjob it will be finished now
		npcJobController.SetNewNpcJob(null, GetJobFinishReasonOfIndex(nts.NTS_NpcJobNpcInit.LastFinishReason));

		NpcJobBuildComponentAction npcJob = new NpcJobBuildComponentAction();
		npcJob.ReInit(npc, nts);

		//set it now as new active
		npcJobController.SetNewNpcJob(npcJob, null);

		return npcJob;
	}

	/// <summary>
	/// Each builder returns a null info when its job does not apply, and only non-null infos are
	/// added. The order of the calls sets the order of the list. A BuildComponent is offered up to
	/// fourteen jobs, a TerrainTree one, and a TerrainBlock up to three.
	/// </summary>
	public static List<JobSelectInfo> CreateJobSelectInfos(Npc npc, object referencedObject, object referencedObject2 = null, bool isPlayerCommand = false) {
		// jobSelectInfos is a shared static list that is cleared here and returned itself. A
		// caller keeping the result will see its contents replaced by the next call.
		jobSelectInfos.Clear();
		JobSelectInfo jsi = JobSelectInfo.Null();

		if (referencedObject is BuildComponent) {
			BuildComponent bc = (BuildComponent)referencedObject;

			jsi = CreateJobSelectInfoSpaceProgramEnter(npc, bc);
			if (!jsi.IsNull) {
				jobSelectInfos.Add(jsi);
			}

			jsi = CreateJobSelectInfoSpaceProgramBuild(npc, bc);
			if (!jsi.IsNull) {
				jobSelectInfos.Add(jsi);
			}

			jsi = CreateJobSelectInfoRadioComponent(npc, bc, CHECK_TYPE.NORMAL, false);
			if (!jsi.IsNull) {
				jobSelectInfos.Add(jsi);
			}

			jsi = CreateJobSelectInfoLureAnimal(npc, bc, CHECK_TYPE.NORMAL, false);
			if (!jsi.IsNull) {
				jobSelectInfos.Add(jsi);
			}

			jsi = CreateJobSelectInfoOpenCage(npc, bc, CHECK_TYPE.NORMAL, false);
			if (!jsi.IsNull) {
				jobSelectInfos.Add(jsi);
			}

			jsi = CreateJobSelectInfoGrave(npc, bc);
			if (!jsi.IsNull) {
				jobSelectInfos.Add(jsi);
			}

			jsi = CreateJobSelectInfoCraft(npc, bc);
			if (!jsi.IsNull) {
				jobSelectInfos.Add(jsi);
			}

			jsi = CreateJobSelectInfoRecourceBurn(npc, bc);
			if (!jsi.IsNull) {
				jobSelectInfos.Add(jsi);
			}

			jsi = CreateJobSelectInfoRepair(npc, bc);
			if (!jsi.IsNull) {
				jobSelectInfos.Add(jsi);
			}

			jsi = CreateJobSelectInfoChangeState(npc, bc);
			if (!jsi.IsNull) {
				jobSelectInfos.Add(jsi);
			}

			jsi = CreateJobSelectInfoChangeClothes(npc, bc);
			if (!jsi.IsNull) {
				jobSelectInfos.Add(jsi);
			}

			jsi = CreateJobSelectInfoDestroyBuildComponent(npc, bc);
			if (!jsi.IsNull) {
				jobSelectInfos.Add(jsi);
			}

			jsi = CreateJobSelectInfoReplaceBuildComponent(npc, bc);
			if (!jsi.IsNull) {
				jobSelectInfos.Add(jsi);
			}

			jsi = CreateJobSelectInfoCleanBuildComponent(npc, bc);
			if (!jsi.IsNull) {
				jobSelectInfos.Add(jsi);
			}
		}

		if (referencedObject is TerrainTree) {
			jsi = CreateJobSelectInfoCutTree(npc, (TerrainTree)referencedObject);
			if (!jsi.IsNull) {
				jobSelectInfos.Add(jsi);
			}
		}

		if (referencedObject is TerrainBlock) {
			jsi = CreateJobSelectInfoMineBlocks(npc, (TerrainBlock)referencedObject);
			if (!jsi.IsNull) {
				jobSelectInfos.Add(jsi);
			}

			// Ground cleaning is not offered when a building component is passed as the second
			// reference. It is also the only builder here that receives isPlayerCommand.
			if (!(referencedObject2 is BuildComponent)) {
				jsi = CreateJobSelectInfoCleanGround(npc, (TerrainBlock)referencedObject, null, CHECK_TYPE.NORMAL, isPlayerCommand);
				if (!jsi.IsNull) {
					jobSelectInfos.Add(jsi);
				}
			}

			jsi = CreateJobSelectInfoExtinguishFire(npc, (TerrainBlock)referencedObject, null, CHECK_TYPE.NORMAL);
			if (!jsi.IsNull) {
				jobSelectInfos.Add(jsi);
			}
		}

		return jobSelectInfos;
	}

	/// <summary>
	/// Sends the check to a validator for the job type. Each validator takes the data by ref and
	/// can replace it with a version rebuilt from server-side objects. CHANGE_STATE and
	/// POWER_ON_OFF share one validator. A type with no branch returns false without this method
	/// setting invalid.
	/// </summary>
	public static bool CheckNTSValidServer(ref NTS_NpcJobBuildComponentActionInit nts, ref JVF.INVALID invalid, int ownerID) {
		TYPE type = (TYPE)nts.Type;

		if (type == TYPE.CRAFT) {
			return CheckNTSValidCraft(ref nts, ref invalid, ownerID);
		} else if (type == TYPE.RESOURCE_BURN) {
			return CheckNTSValidRecourceBurn(ref nts, ref invalid, ownerID);
		} else if (type == TYPE.GRAVE) {
			return CheckNTSValidGrave(ref nts, ref invalid, ownerID);
		} else if (type == TYPE.REPAIR) {
			return CheckNTSValidRepair(ref nts, ref invalid, ownerID);
		} else if (type == TYPE.CHANGE_STATE || type == TYPE.POWER_ON_OFF) {
			return CheckNTSValidServerChangeState(ref nts, ref invalid, ownerID);
		} else if (type == TYPE.CHANGE_CLOTHES) {
			return CheckNTSValidServerChangeClothes(ref nts, ref invalid, ownerID);
		} else if (type == TYPE.CUT_TREE) {
			return CheckNTSValidServerCutTree(ref nts, ref invalid, ownerID);
		} else if (type == TYPE.MINE_BLOCK) {
			return CheckNTSValidServerMineBlocks(ref nts, ref invalid, ownerID);
		} else if (type == TYPE.DESTROY_BUILDCOMPONENT) {
			return CheckNTSValidServerDestroyBuildComponent(ref nts, ref invalid, ownerID);
		} else if (type == TYPE.REPLACE_BUILDCOMPONENT) {
			return CheckNTSValidServerReplaceBuildComponent(ref nts, ref invalid, ownerID);
		} else if (type == TYPE.LOOT) {
			return CheckNTSValidLoot(ref nts, ref invalid, ownerID);
		} else if (type == TYPE.ENTERTAINMENT) {
			return CheckNTSValidEntertainment(ref nts, ref invalid, ownerID);
		} else if (type == TYPE.MAKE_RADIOCALL) {
			return CheckNTSValidMakeRadioCall(ref nts, ref invalid, ownerID);
		} else if (type == TYPE.BUTCHER_STATIC) {
			return CheckNTSValidButcherStatic(ref nts, ref invalid, ownerID);
		} else if (type == TYPE.SPACE_PROGRAM_BUILD) {
			return CheckNTSValidSpaceProgramBuild(ref nts, ref invalid, ownerID);
		} else if (type == TYPE.EQUIP) {
			return CheckNTSValidServerEquip(ref nts, ref invalid, ownerID);
		} else if (type == TYPE.SPACE_PROGRAM_ENTER) {
			return CheckNTSValidSpaceProgramEnter(ref nts, ref invalid, ownerID);
		} else if (type == TYPE.CHANGE_CLOTHES_PRISON) {
			return CheckNTSValidServerChangeClothesPrison(ref nts, ref invalid, ownerID);
		} else if (type == TYPE.LURE_ANIMAL) {
			return CheckNTSValidServerLureAnimal(ref nts, ref invalid, ownerID);
		} else if (type == TYPE.OPEN_CLOSE_CAGE) {
			return CheckNTSValidServerOpenCloseCage(ref nts, ref invalid, ownerID);
		} else if (type == TYPE.CLEAN_GROUND) {
			return CheckNTSValidServerCleanGround(ref nts, ref invalid, ownerID);
		} else if (type == TYPE.CLEAN_BUILDCOMPONENT) {
			return CheckNTSValidServerCleanBuildComponent(ref nts, ref invalid, ownerID);
		} else if (type == TYPE.FIRE_EXTINGUISH) {
			return CheckNTSValidServerExtinguishFire(ref nts, ref invalid, ownerID);
		}

		return false;
	}

	#endregion

	#region specialJobCheck

	static private bool CheckNTSValidButcherStatic(ref NTS_NpcJobBuildComponentActionInit nts, ref JVF.INVALID invalid, int ownerID) {
		Creature npc = NTIdentityManager.GetObjectAs<Creature>(nts.NTS_NpcJobNpcInit.NTIdentityID);
		// For butchering, the animal's identity travels in the NTIdentityIDBuildComponent field.
		Animal animal = NTIdentityManager.GetObjectAs<Animal>(nts.NTIdentityIDBuildComponent);
		CHECK_TYPE checkType = (CHECK_TYPE)nts.CheckType;

		// A NORMAL check runs the full creature checks. Any other check type marks a priority job,
		// so the combat-related checks are skipped.
		if (checkType == CHECK_TYPE.NORMAL) {
			if (!JVF.CheckCreatureGeneralValid(npc, ownerID, nts.GetType(), ref invalid)) {
				return false;
			}
		} else {
			//skip combat stuff here, cause this is prio job
			if (!JVF.CheckCreatureGeneralValidIgnoreCombat(npc, ownerID, nts.GetType(), ref invalid)) {
				return false;
			}
		}

		if (!JVF.CheckAnimalButcherStatic(npc, animal, ref invalid)) {
			return false;
		}

		//check path, no startrotation, use rotation from info!
		if (!JVF.CheckNTSPathNavigatorInitValid(nts.NTS_NpcJobNpcInit.NTS_PathNavigatorInit, Creature.TryGetMoveControllerOfCreature(npc).TPNL, ref invalid)) {
			return false;
		}

		//after all checks recreate as normal with reference on animal!
		nts = NpcJobBuildComponentAction.CreateNTS(npc, animal.AnimalStatusController, (TYPE)nts.Type, checkType, nts.JobID, NTS_PathNavigatorInit.ConvertToTerrainBlockTarget(nts.NTS_NpcJobNpcInit.NTS_PathNavigatorInit), nts.NTS_NpcJobNpcInit.NTS_PathNavigatorInit.EndRotation);

		return true;
	}

	/// <summary>
	/// The checks that return JobSelectInfo.Null hide the job entirely: no creature item, a
	/// creature that is not dead, or an animal that is not butcher-static. The later failures
	/// return an invalid info with a message that names the animal.
	/// </summary>
	public static JobSelectInfo CreateJobSelectInfoButcherStatic(Creature creature, ItemContainer itemContainer, CHECK_TYPE checkType = CHECK_TYPE.NORMAL, bool isPlayerCommand = false) {
		JobSelectInfo jsi = new JobSelectInfo(NpcJobInfoButcherStatic);

		if (itemContainer == null || !(itemContainer.ItemSlot.ItemUnit.ReferencedObject is Creature)) {
			return JobSelectInfo.Null();
		}

		CreatureStatusController creatureStatusController = Creature.TryGetStatusControllerOfCreature(itemContainer.ItemSlot.ItemUnit.ReferencedObject);
		if (creatureStatusController == null || !creatureStatusController.IsDead()) {
			return JobSelectInfo.Null();
		}

		Animal animal = (creatureStatusController.ReferencedObject as Animal);
		if (animal == null || !animal.IsButcherStatic()) {
			return JobSelectInfo.Null();
		}

		// The label is built before the ownership, lock and path checks, so each invalid message
		// starts with the animal's name.
		string staticName = LanguageManager.GetEntryAndReplaceValues("colonist_job_butcher_item_static", animal.CreatureControlInfo.FirstName);
		if (itemContainer.NTIdentity.OwnerID != creature.NTIdentity.OwnerID) {
			return jsi.RetInvalidWithMsg(staticName + JobSelectInfo.MSG_NOMAIN);
		}

		// If another worker holds the butcher lock, the message names the object that holds it.
		if (animal.CreatureStaticPositionController.TProgressLockButcher.IsLocked()) {
			return jsi.RetInvalidWithMsg(staticName + JobSelectInfo.MSG_USED(animal.CreatureStaticPositionController.TProgressLockButcher.GetReferencedObject()));
		}

		// endRotation starts at -1 and is filled in by reference when a valid block is found. For
		// example, a found block yields a real rotation, while a null block returns NOPATH before
		// the value is used.
		float endRotation = -1;
		TerrainBlock targetTB = animal.CreatureStaticPositionController.GetValidTerrainBlockForNpcJobActionCut(Creature.TryGetMoveControllerOfCreature(creature), ref endRotation);
		if (targetTB == null) {
			return jsi.RetInvalidWithMsg(staticName + JobSelectInfo.MSG_NOPATH);
		}

		// JobID 0 is used here. The server validator later passes the received JobID through when
		// it rebuilds the data.
		jsi.NTS = (object)NpcJobBuildComponentAction.CreateNTS(creature, creatureStatusController, NpcJobBuildComponentAction.TYPE.BUTCHER_STATIC, checkType, 0, targetTB, endRotation);

		return jsi.RetValidWithMsg(staticName);
	}

	#endregion

	#region makeRadioCall

	// MAKE RADIO CALLS

	static private bool CheckNTSValidMakeRadioCall(ref NTS_NpcJobBuildComponentActionInit nts, ref JVF.INVALID invalid, int ownerID) {
		// The radio-call check runs these steps in order, and any failure returns false with
		// invalid filled in: the creature check (combat skipped for non-NORMAL types), the
		// component's general and BCM validity, the radio-specific check with JobID and owner, and
		// then the path.
		Creature npc = NTIdentityManager.GetObjectAs<Creature>(nts.NTS_NpcJobNpcInit.NTIdentityID);
		BuildComponentRadioComponent buildComponent = NTIdentityManager.GetObjectAs<BuildComponentRadioComponent>(nts.NTIdentityIDBuildComponent);
		CHECK_TYPE checkType = (CHECK_TYPE)nts.CheckType;

		if (checkType == CHECK_TYPE.NORMAL) {
			if (!JVF.CheckCreatureGeneralValid(npc, ownerID, nts.GetType(), ref invalid)) {
				return false;
			}
		} else {
			//skip combat stuff here, cause this is prio job
			if (!JVF.CheckCreatureGeneralValidIgnoreCombat(npc, ownerID, nts.GetType(), ref invalid)) {
				return false;
			}
		}

		if (!JVF.CheckBuildComponentValid(npc, buildComponent, ref invalid)) {
			return false;
		}

		if (!JVF.CheckBuildComponentBCMValid(buildComponent, ref invalid)) {
			return false;
		}

		// The radio-specific check also receives JobID and ownerID, which the general component
		// checks do not.
		if (!JVF.CheckBuildComponentRadioComponentValid(npc, buildComponent, nts.JobID, ownerID, ref invalid)) {
			return false;
		}

		//check path to buildcomponent extra for this job - needed
		if (!JVF.CheckNTSPathNavigatorInitValid(nts.NTS_NpcJobNpcInit.NTS_PathNavigatorInit, Creature.TryGetMoveControllerOfCreature(npc).TPNL, ref invalid)) {
			return false;
		}

		//recreate with actual values
		nts = NpcJobBuildComponentAction.CreateNTS(npc, buildComponent, (TYPE)nts.Type, checkType, nts.JobID, NTS_PathNavigatorInit.ConvertToTerrainBlockTarget(nts.NTS_NpcJobNpcInit.NTS_PathNavigatorInit), nts.NTS_NpcJobNpcInit.NTS_PathNavigatorInit.EndRotation, nts.IsPlayerCommand);

		return true;
	}

	#endregion
}
