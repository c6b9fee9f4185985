/*
 * Runs a creature's ranged attack job, covering direct shooting, executions, breakdown attacks and
 * hunting, for both colonists and animals. Static CreateJobSelectInfo factories check a target and
 * build an NTS_NpcJobCombatRangeInit. The server can recheck and rebuild that message in
 * CheckNTSValidServer, and CreateFromNTS installs a job from it by calling ReInit, which copies
 * target, type and flags onto the creature's combat controller and starts aiming or hunting. Each
 * server tick UpdateJobServer moves ProgressState from walking to a terrain block, through
 * attacking, to searching a new target or finishing, while UpdateJobClient only walks and aims.
 * Server-side aim, path and target changes are applied locally and also sent as update messages
 * whose handlers run the same code on clients, and FinishJob clears the combat-controller links,
 * aiming and hunting state that ReInit set.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class NpcJobCombatRange : CreatureJob
{

	/// <summary>
	/// Job phases in order: walk to the block, shoot, look for another target, idle, finish.
	/// UpdateJobServer tests them one after another in a single call, so a state set by an earlier
	/// block is handled by the later blocks in the same tick. WAIT_FOR_NEW_JOB has no behaviour
	/// there, and no method in this class sets it except Load.
	/// </summary>
	public enum PROGESSSTATE { GOINGTO_TERRAINBLOCK, ATTACK, SEARCH_NEW_TARGET, WAIT_FOR_NEW_JOB, FINISHED }
	public StatusController StatusControllerTarget;
	public TYPE Type;
	/// <summary>
	/// COMBAT and EXECUTE shoot from the block chosen at creation and start aiming right away in
	/// ReInit. HUNT, BREAKDOWN, HUNT_DIRECT and HUNT_EXECUTE form the hunt group: they use
	/// CombatHuntController to keep repositioning and only start aiming once the walk is done.
	/// CreateNTS sends this value as a byte and ReInit casts it back, so every value must stay
	/// below 256.
	/// </summary>
	public enum TYPE { COMBAT, HUNT, EXECUTE, BREAKDOWN, HUNT_DIRECT, HUNT_EXECUTE }
	public JOB_TYPE JobType;
	/// <summary>
	/// ANIMALCOMMAND marks a job started by a player command to an animal. ReInit then spends trust
	/// action points for TrustActionType and records the command.
	/// </summary>
	public enum JOB_TYPE { NORMAL, ANIMALCOMMAND }
	public AITameManager.TRUST_ACTION_TYPE TrustActionType;
	/// <summary>
	/// Used only by hunt-group jobs. UpdateHuntingControllerServer asks it whether a new hunting
	/// position is needed. It is reset whenever the target or position changes, and its state is
	/// written by Save and restored by Load.
	/// </summary>
	public CombatHuntController CombatHuntController = new CombatHuntController();
	/// <summary>
	/// Updated each server tick of the hunt-group attack phase by
	/// UpdateCombatTargetControllerServer. Its IsTargetValid result is passed into
	/// CombatHuntController.UpdateRange.
	/// </summary>
	public CombatTargetController CombatTargetController = new CombatTargetController();
	/// <summary>
	/// Copied from the init message onto the combat controller's IsInAvoidFire. The server clears
	/// that controller flag while it handles the walking phase, and FinishJob clears it again.
	/// </summary>
	public bool IsAvoidFire;
	public PROGESSSTATE ProgressState;

	/// <summary>
	/// Grace timer for losing sight of the target in CheckTargetAlreadyValidServer. It is reset
	/// every time the target is seen, so only a continuous period out of view counts toward expiry.
	/// </summary>
	private NTTimerCoolDown ntTimerCDVis = new NTTimerCoolDown(450);

	public NpcJobCombatRange()
	{
	}

	/// <summary>
	/// Rebuilds the job from an init message and runs before the job is handed to the job
	/// controller, as CreateFromNTS shows. It sets base job state and the path first. It then
	/// resolves the target by network identity and copies it onto whichever of CurrentNpc or
	/// CurrentAnimal is set, so combat, weapon and animation code all see the same target.
	/// </summary>
	protected void ReInit(Creature creature, NTS_NpcJobCombatRangeInit nts)
	{
		base.ReInit(creature, NpcJobInfo);
		InitNTSAndPath(nts.NTS_NpcJobNpcInit);
		// Type, job type and trust action travel as bytes (see CreateNTS) and are cast back to
		// their enums here.
		Type = (TYPE)nts.Type;
		JobType = (JOB_TYPE)nts.JobType;
		TrustActionType = (AITameManager.TRUST_ACTION_TYPE)nts.TrustActionType;
		IsAvoidFire = nts.IsAvoidFire;

		StatusControllerTarget = StatusController.GetStatusControllerOfNTIdentityID(nts.NTIdentityIDTarget);
		if (CurrentNpc != null)
		{
			CurrentNpc.CreatureCombatController.StatusControllerTarget = StatusControllerTarget;
			CurrentNpc.CreatureCombatController.IsInAvoidFire = IsAvoidFire;
		}
		else if (CurrentAnimal != null)
		{
			CurrentAnimal.CreatureCombatController.StatusControllerTarget = StatusControllerTarget;
			CurrentAnimal.CreatureCombatController.IsInAvoidFire = IsAvoidFire;
		}

		if (Type == TYPE.COMBAT || Type == TYPE.EXECUTE)
		{
			if (CurrentNpc != null)
			{
				// Aiming starts at the job's init time so every peer begins the aim at the same
				// moment. A RandomSeed of 0 means no seed was chosen, which is what the
				// select-info factories pass. In that case TRandom.MapULongToInt derives the seed
				// from NTTimeInit, so all peers get the same seed from the same timestamp. A
				// message rebuilt by CheckNTSValidServer carries a fresh network seed instead.
				CurrentNpc.NpcItemUseController.SetAimingAtTimeStamp(true, nts.NTS_NpcJobNpcInit.NTTimeInit, nts.RandomSeed != 0 ? nts.RandomSeed : TRandom.MapULongToInt(nts.NTS_NpcJobNpcInit.NTTimeInit));
			}
			else if (CurrentAnimal != null)
			{
				CurrentAnimal.AnimalRangeAttackController.SetAimingAtTimeStamp(true, nts.NTS_NpcJobNpcInit.NTTimeInit, nts.RandomSeed != 0 ? nts.RandomSeed : TRandom.MapULongToInt(nts.NTS_NpcJobNpcInit.NTTimeInit));
			}
		}
		else if (Type == TYPE.HUNT || Type == TYPE.BREAKDOWN || Type == TYPE.HUNT_DIRECT || Type == TYPE.HUNT_EXECUTE)
		{
			// Hunt-group jobs do not aim yet. The hunting controller is reset to the new target
			// and the combat controller enters hunting state. The second argument is true only for
			// HUNT_DIRECT and HUNT_EXECUTE. Aiming begins later through
			// SetAimingFromToAttackChangeServer, once the walk reports ready.
			CombatHuntController.ReInit(StatusControllerTarget);
			if (CurrentNpc != null)
			{
				CurrentNpc.CreatureCombatController.SetHuntingStateAction(true, Type == TYPE.HUNT_DIRECT || Type == TYPE.HUNT_EXECUTE);
			}
			else if (CurrentAnimal != null)
			{
				CurrentAnimal.CreatureCombatController.SetHuntingStateAction(true, Type == TYPE.HUNT_DIRECT || Type == TYPE.HUNT_EXECUTE);
			}
		}
		if (NTSettings.IsServer())
		{
			// Only the server does this. Other creatures whose last path target is the block this
			// creature now stands on are sent somewhere else.
			TryGetCreatureAway(CurrentCreature);
		}

		// animal command
		if (JobType == JOB_TYPE.ANIMALCOMMAND && CurrentAnimal != null)
		{
			// Runs on every peer that builds the job. Action points for TrustActionType are
			// removed for the animal's owner, and command info stamped with the job's init time is
			// added.
			AITameManager.TryRemoveActionPoints(CurrentAnimal, TrustActionType, CurrentAnimal.NTIdentity.OwnerID);
			AITameManager.TryAddAnimalAttributeCommandInfo(CurrentAnimal, TrustActionType, CurrentAnimal.NTIdentity.OwnerID, nts.NTS_NpcJobNpcInit.NTTimeInit);
		}
	}

	/// <summary>
	/// Gets the block the given creature currently stands on and returns false at once when there
	/// is none. For every colonist, then every animal, whose current job has a navigator with a
	/// last path target equal to that block, it first tries AIAT.TrySearchRangeJobGoAwayServer.
	/// Only when that finds nothing does it fall back to TryCreateJobGoAwayBlock. Creatures with no
	/// job, no navigator or no path target are skipped.
	/// </summary>
	public static bool TryGetCreatureAway(Creature creature)
	{
		TerrainBlock terrainBlockTarget = Creature.TryGetMoveControllerOfCreature(creature).GetCurrentTerrainBlock();
		if (terrainBlockTarget == null)
		{
			return false;
		}
		foreach (Npc npc in NpcManager.Npcs)
		{
			CreatureJobController cjc = npc.NpcJobController;
			if (cjc.CurrentJob != null && cjc.CurrentJob.TerrainPathNavigator != null)
			{
				if (cjc.CurrentJob.TerrainPathNavigator.LastTerrainBlockTargetAIPath == null)
				{
					continue;
				}
				if (cjc.CurrentJob.TerrainPathNavigator.LastTerrainBlockTargetAIPath == terrainBlockTarget)
				{
					if (AIAT.TrySearchRangeJobGoAwayServer(npc))
					{
						continue;
					}
					TryCreateJobGoAwayBlock(npc);
				}
			}
		}
		foreach (Animal animal in NpcManager.Animals)
		{
			CreatureJobController cjc = animal.AnimalJobController;
			if (cjc.CurrentJob != null && cjc.CurrentJob.TerrainPathNavigator != null)
			{
				if (cjc.CurrentJob.TerrainPathNavigator.LastTerrainBlockTargetAIPath == null)
				{
					continue;
				}
				if (cjc.CurrentJob.TerrainPathNavigator.LastTerrainBlockTargetAIPath == terrainBlockTarget)
				{
					if (AIAT.TrySearchRangeJobGoAwayServer(animal))
					{
						continue;
					}
					TryCreateJobGoAwayBlock(animal);
				}
			}
		}
		return false;
	}

	/// <summary>
	/// Searches for another terrain block from the creature's current block with
	/// AIPathManager.SearchNewTargetTerrainPath, then builds a go-to-terrain-block job for it. A
	/// creature in combat state gets the WATCH command type and any other creature gets NORMAL. The
	/// network message is sent only when the built JobSelectInfo is not invalid.
	/// </summary>
	private static void TryCreateJobGoAwayBlock(Creature creature)
	{
		CreatureCombatController ccc = Creature.TryGetCombatControllerOfCreature(creature);
		MoveController mc = Creature.TryGetMoveControllerOfCreature(creature);

		TerrainBlock terrainBlockTargetFound = null;
		AIPathManager.SearchNewTargetTerrainPath(mc.GetCurrentTerrainBlock(), ref terrainBlockTargetFound, mc.TPNL, 5, null);
		if (terrainBlockTargetFound == null || terrainBlockTargetFound == mc.GetCurrentTerrainBlock())
		{
			Log.Writeln("Cannot send Creature away");
		}

		JobSelectInfo jsi = CreatureJobGoToTerrainBlock.CreateJobSelectInfo(creature, terrainBlockTargetFound,
			ccc.IsInCombatState ? CreatureJobGoToTerrainBlock.COMMAND_TYPE.WATCH : CreatureJobGoToTerrainBlock.COMMAND_TYPE.NORMAL, 0,
			CreatureJobGoToTerrainBlock.WAITTIME_DONOTHING, -1, false);
		if (!jsi.IsInvalid())
		{
			MainManager.NetworkMainManager.NetworkNpcJobManager.SendJobGoToTerrainBlock((NTS_CreatureJobGoToTerrainBlockInit)jsi.NTS, false);
		}		
	}

	/// <summary>
	/// Restores the fields that Save writes. The target is stored as a network identity ID and
	/// resolved back to a status controller here. The hunting controller restores its own state
	/// from the nested save.
	/// </summary>
	public void Load(SaveNpcJobCombatRange save)
	{
		ProgressState = save.ProgressState;
		StatusControllerTarget = StatusController.GetStatusControllerOfNTIdentityID(save.NTIdentiyTarget);
		Type = save.Type;
		JobType = save.JobType;
		TrustActionType = save.TrustActionType;
		CombatHuntController.Load(save.SaveCombatHuntController);
		IsAvoidFire = save.IsAvoidFire;
	}

	/// <summary>
	/// Builds the job's status text from a language entry, with the target's name filled in.
	/// COMBAT, EXECUTE, BREAKDOWN and HUNT_DIRECT share the shooting text, HUNT and HUNT_EXECUTE
	/// each have their own, and a client-invalid job returns null.
	/// </summary>
	public override String GetDescriptionFromJob()
	{
		if (IsClientInvalid) return null;
		if (Type == TYPE.COMBAT || Type == TYPE.EXECUTE || Type == TYPE.BREAKDOWN)
		{
			return LanguageManager.ReplaceValuesJob(LanguageManager.GetEntry("colonist_doing_combatrange00"), new string[] { StatusControllerTarget.GetName() });
		}
		else if (Type == TYPE.HUNT)
		{
			return LanguageManager.ReplaceValuesJob(LanguageManager.GetEntry("colonist_doing_hunt00"), new string[] { StatusControllerTarget.GetName() });
		}
		else if (Type == TYPE.HUNT_DIRECT)
		{
			return LanguageManager.ReplaceValuesJob(LanguageManager.GetEntry("colonist_doing_combatrange00"), new string[] { StatusControllerTarget.GetName() });
		}
		else if (Type == TYPE.HUNT_EXECUTE)
		{
			return LanguageManager.ReplaceValuesJob(LanguageManager.GetEntry("colonist_doing_execute00"), new string[] { StatusControllerTarget.GetName() });
		}

		return base.GetDescriptionFromJob();
	}

	/// <summary>
	/// Sets the animal's shooter animation flag. It does nothing for colonists, so callers can use
	/// it whatever kind of creature holds the job.
	/// </summary>
	private void TrySetAnimalAnimationState(bool value)
	{
		if (CurrentAnimal != null)
		{
			CurrentAnimal.AnimalAnimationContoller.SetBoolShooter(0, value);
		}
	}

	/// <summary>
	/// Server tick. Before the state machine runs, two checks can end the tick: when the combat
	/// controller requests an attack check and AICF finds a ranged attack on a build component, the
	/// tick stops, and an empty weapon finishes the job with JOB_FINISHREASON_AMMO_EMPTY. Example
	/// of the fall-through: an ATTACK tick finds the target destroyed and sets SEARCH_NEW_TARGET,
	/// the search fails and sets FINISHED, and FinishJobServer runs, all before this call returns.
	/// </summary>
	public override void UpdateJobServer()
	{
		base.UpdateJobServer();
		CreatureCombatController ccc = CurrentCreature.LinkedCreatureCombatController;

		if (ccc.IsCheckAttack && AICF.AICF_TrySearchAttackJobRangeAttackBuildComponentServer(CurrentCreature, StatusControllerTarget))
		{
			return;
		}
		if (CombatManager.CheckAmmoEmpty(CurrentNpc))
		{
			NpcJobManager.FinishJobServer(CurrentCreature, JOB_FINISHREASON_AMMO_EMPTY);
			return;
		}

		if (ProgressState == PROGESSSTATE.GOINGTO_TERRAINBLOCK)
		{
			// IS_INVALID ends the tick and leaves the state unchanged. IS_READY means the creature
			// has reached its block.
			JobBase.STATUS_PROGRESSSTATE progressState = UpdateNpcJobGoingToTerrainBlock();
			if (progressState == JobBase.STATUS_PROGRESSSTATE.IS_INVALID)
			{
				return;
			}
			if (progressState == JobBase.STATUS_PROGRESSSTATE.IS_READY)
			{
				// Hunt-group jobs start aiming only at this point. The change is broadcast so
				// clients aim from the same server time and seed.
				if (Type == TYPE.HUNT || Type == TYPE.BREAKDOWN || Type == TYPE.HUNT_DIRECT || Type == TYPE.HUNT_EXECUTE)
				{
					SetAimingFromToAttackChangeServer();
				}

				// The ATTACK block comes next in this method, so the first aim and checks happen
				// in this same tick.
				ProgressState = PROGESSSTATE.ATTACK;
				TrySetAnimalAnimationState(true);
			}

			// Hunt-group jobs keep checking the hunting position while walking. This lets the path
			// be replaced mid-walk whenever CombatHuntController reports a change.
			if (Type == TYPE.HUNT || Type == TYPE.BREAKDOWN || Type == TYPE.HUNT_DIRECT || Type == TYPE.HUNT_EXECUTE)
			{
				UpdateHuntingControllerServer();
			}
			// Runs on every server tick the walking phase is handled, including the tick the walk
			// completes.
			if (CurrentNpc != null)
			{
				CurrentNpc.CreatureCombatController.IsInAvoidFire = false;
			}
			else if (CurrentAnimal != null)
			{
				CurrentAnimal.CreatureCombatController.IsInAvoidFire = false;
			}
		}
		if (ProgressState == PROGESSSTATE.ATTACK)
		{
			// A destroyed target skips aiming and goes straight to the new-target search below.
			if (StatusController.IsSCDestroyed(StatusControllerTarget))
			{
				ProgressState = PROGESSSTATE.SEARCH_NEW_TARGET;
			}
			else
			{
				// animal ranged attack
				if (CurrentAnimal != null)
				{
					// IsShotFired is reset to false here so each shot is checked only once. When
					// AICF_TrySearchMeleeAOEFromRangeAttackServer succeeds, the state becomes
					// FINISHED and the tick returns at once.
					if (CurrentAnimal.AnimalRangeAttackController.IsShotFired)
					{
						CurrentAnimal.AnimalRangeAttackController.IsShotFired = false;

						if (AICF.AICF_TrySearchMeleeAOEFromRangeAttackServer(CurrentAnimal))
						{
							ProgressState = PROGESSSTATE.FINISHED;
							return;
						}
					}
				}

				CaluclateAttack();

				// End rules for the hunt group. A jumping target always ends the job. BREAKDOWN
				// and HUNT_DIRECT also end when the target is dead, fully blocked or immobilized.
				// HUNT and HUNT_EXECUTE end only when the target dies. These types reach
				// SEARCH_NEW_TARGET only through a destroyed target.
				if (Type == TYPE.HUNT || Type == TYPE.BREAKDOWN || Type == TYPE.HUNT_DIRECT || Type == TYPE.HUNT_EXECUTE)
				{
					UpdateCombatTargetControllerServer();
					UpdateHuntingControllerServer();
					if (StatusControllerTarget.IsInJump())
					{
						ProgressState = PROGESSSTATE.FINISHED;
					}
					else
					{
						if (Type == TYPE.BREAKDOWN || Type == TYPE.HUNT_DIRECT)
						{
							if (StatusControllerTarget.IsDead() || StatusControllerTarget.IsBlockedAll() || StatusControllerTarget.IsImmobilized())
							{
								ProgressState = PROGESSSTATE.FINISHED;
							}
						}
						else if (StatusControllerTarget.IsDead())
						{
							if (Type == TYPE.HUNT)
							{
								// Create Job Transport Item to Zone if target is an animal
								ItemContainer itemContainer = Creature.TryGetMoveControllerOfCreature(StatusControllerTarget.ReferencedObject).MoveControllerAsItemInfo.LinkedItemContainer;
								// This path uses CurrentNpc. In this class, HUNT jobs are built
								// only for colonists, through CreateJobSelectInfoHunt or from a
								// message carrying that type.
								CurrentNpc.NpcJobController.CreartureJobRecommendationController.AddReJobTransportItemToZone(itemContainer);
							}

							ProgressState = PROGESSSTATE.FINISHED;
						}
					}
				}
				else
				{
					// COMBAT and EXECUTE keep the target only while all of these hold: it is in
					// range and visible (allowing for the grace timer); the burning rule passes
					// for fire weapons; and it is alive, not fully blocked and not jumping. An
					// immobilized target is allowed only for EXECUTE. The burning check runs only
					// when the sight check passes. Any failure leads to a new-target search rather
					// than finishing.
					bool progressState = CheckTargetAlreadyValidServer() && CheckTargetAlreadyValidBurningServer();
					if (!progressState || StatusControllerTarget.IsDead() || StatusControllerTarget.IsBlockedAll() || StatusControllerTarget.IsInJump()
						|| (Type != TYPE.EXECUTE && StatusControllerTarget.IsImmobilized()))
					{
						ProgressState = PROGESSSTATE.SEARCH_NEW_TARGET;
					}
				}
			}
		}
		if (ProgressState == PROGESSSTATE.SEARCH_NEW_TARGET)
		{
			// On success the state stays SEARCH_NEW_TARGET. On failure FINISHED is set, and the
			// finish block below handles it in the same tick.
			bool progressState = AIAT.TrySearchNewTargetRangeDirectServer(CurrentCreature);
			if (!progressState)
			{
				ProgressState = PROGESSSTATE.FINISHED;
			}
		}
		if (ProgressState == PROGESSSTATE.WAIT_FOR_NEW_JOB)
		{
			// nothing
		}
		if (ProgressState == PROGESSSTATE.FINISHED)
		{
			NpcJobManager.FinishJobServer(CurrentCreature, JOB_FINISHREASON_FINISHED);
		}
	}

	/// <summary>
	/// Client tick. It only mirrors walking and aiming. Target loss, new-target searches, finishing
	/// and hunting decisions all come from the server through the update handlers. The tick stops
	/// for good once CheckClientInvalid reports the target gone.
	/// </summary>
	public override void UpdateJobClient()
	{
		base.UpdateJobClient();
		if (CheckClientInvalid())
		{
			return;
		}

		if (ProgressState == PROGESSSTATE.GOINGTO_TERRAINBLOCK)
		{
			JobBase.STATUS_PROGRESSSTATE progressState = UpdateNpcJobGoingToTerrainBlock();
			if (progressState == JobBase.STATUS_PROGRESSSTATE.IS_INVALID)
			{
				return;
			}
			if (progressState == JobBase.STATUS_PROGRESSSTATE.IS_READY)
			{
				TrySetAnimalAnimationState(true);
				ProgressState = PROGESSSTATE.ATTACK;
			}
		}
		if (ProgressState == PROGESSSTATE.ATTACK)
		{
			CaluclateAttack();
		}
		if (ProgressState == PROGESSSTATE.FINISHED)
		{
			// nothing happens on finished on client
		}
	}

	/// <summary>
	/// Once the target's status controller is destroyed, the job is marked client-invalid for good.
	/// Later calls return true immediately on IsClientInvalid, and GetDescriptionFromJob then
	/// returns null.
	/// </summary>
	protected override bool CheckClientInvalid()
	{
		if (IsClientInvalid)
		{
			return true;
		}

		if (StatusController.IsSCDestroyed(StatusControllerTarget))
		{
			SetIsClientInvalid();
		}

		return base.CheckClientInvalid();
	}

	/// <summary>
	/// Runs after the base class finishes the job and undoes ReInit's effects on the creature.
	/// Aiming is stopped with a zero time and seed, the combat controller's target and avoid-fire
	/// flag are cleared, and hunt-group types leave hunting state. Animals also have their shooter
	/// animation flag turned off.
	/// </summary>
	public override void FinishJob(JobFinishReason npcJobFinishReason, JobBase nextJob)
	{
		base.FinishJob(npcJobFinishReason, nextJob);
		if (CurrentNpc != null)
		{
			CurrentNpc.NpcItemUseController.SetAimingAtTimeStamp(false, 0, 0);
			CurrentNpc.CreatureCombatController.StatusControllerTarget = null;
			CurrentNpc.CreatureCombatController.IsInAvoidFire = false;

			if (Type == TYPE.HUNT || Type == TYPE.BREAKDOWN || Type == TYPE.HUNT_DIRECT || Type == TYPE.HUNT_EXECUTE)
			{
				if (CurrentNpc != null)
				{
					CurrentNpc.CreatureCombatController.SetHuntingStateAction(false, false);
				}
			}
		}
		else if (CurrentAnimal != null)
		{
			TrySetAnimalAnimationState(false);
			CurrentAnimal.AnimalRangeAttackController.SetAimingAtTimeStamp(false, 0, 0);
			CurrentAnimal.CreatureCombatController.StatusControllerTarget = null;
			CurrentAnimal.CreatureCombatController.IsInAvoidFire = false;

			if (Type == TYPE.HUNT || Type == TYPE.BREAKDOWN || Type == TYPE.HUNT_DIRECT || Type == TYPE.HUNT_EXECUTE)
			{
				if (CurrentAnimal != null)
				{
					CurrentAnimal.CreatureCombatController.SetHuntingStateAction(false, false);
				}
			}
		}
	}

	/// <summary>
	/// Runs every ATTACK tick on both server and client. For a colonist it turns the weapon toward
	/// the aim point, tilts the head and sets the navigator's end rotation so the body faces the
	/// target; a colonist without a weapon is not aimed at all. For an animal only the head and end
	/// rotation are set.
	/// </summary>
	private void CaluclateAttack()
	{

		if (CurrentNpc != null)
		{
			if (CurrentNpc.NpcItemUseController.EquipmentBaseWeapon is WeaponControllerFlameThrower)
			{
				WeaponControllerFlameThrower weaponControllerFlameThrower = CurrentNpc.NpcItemUseController.EquipmentBaseWeapon as WeaponControllerFlameThrower;
				// Flames travel at a finite speed, so the aim point is the target position
				// predicted from the shooter position, FlamesSpeed and RotationPredictFactor. The
				// weapon, the head and the body facing all use that predicted point.
				Vector3 predictedTargetPosition = CombatManager.CalculatePredictedTargetPosition(
					CurrentNpc.transform.position,
					weaponControllerFlameThrower.FlamesSpeed,
					StatusControllerTarget,
					weaponControllerFlameThrower.RotationPredictFactor);
				CurrentNpc.NpcItemUseController.EquipmentBaseWeapon.CalculateAngleToTarget(CurrentNpc.NpcItemUseController.ItemHolderWeapon.Transform.position, predictedTargetPosition,
					CurrentNpc.NpcItemUseController.ItemHolderWeapon.Transform.forward);
				CurrentNpc.NpcAnimationController.CalculateHeadAngleXToTarget(CurrentNpc.NpcStatusController.GetAimMiddlePosition(), predictedTargetPosition);
				// The facing is the look rotation of the normalized vector from the creature to
				// the aim point, with world up as reference, converted to Euler angles for the
				// navigator.
				TerrainPathNavigator.SetEndRotation(Quaternion.LookRotation(
					(predictedTargetPosition - CurrentNpc.transform.position).normalized, Vector3.up).eulerAngles);
			}
			else if (CurrentNpc.NpcItemUseController.EquipmentBaseWeapon != null)
			{
				// Other weapons aim at the target's current aim middle position, while the body
				// faces the target's transform position.
				CurrentNpc.NpcItemUseController.EquipmentBaseWeapon.CalculateAngleToTarget(CurrentNpc.NpcItemUseController.ItemHolderWeapon.Transform.position,
					StatusControllerTarget.GetAimMiddlePosition(),
					CurrentNpc.NpcItemUseController.ItemHolderWeapon.Transform.forward);
				CurrentNpc.NpcAnimationController.CalculateHeadAngleXToTarget(CurrentNpc.NpcStatusController.GetAimMiddlePosition(), StatusControllerTarget.GetAimMiddlePosition());
				TerrainPathNavigator.SetEndRotation(Quaternion.LookRotation(
					(StatusControllerTarget.transform.position - CurrentNpc.transform.position).normalized, Vector3.up).eulerAngles);
			}
		}
		else if (CurrentAnimal != null)
		{
			CurrentAnimal.AnimalAnimationContoller.CalculateHeadAngleXToTarget(CurrentAnimal.AnimalStatusController.GetAimMiddlePosition(), StatusControllerTarget.GetAimMiddlePosition());
			TerrainPathNavigator.SetEndRotation(Quaternion.LookRotation(
				(StatusControllerTarget.transform.position - CurrentAnimal.transform.position).normalized, Vector3.up).eulerAngles);
		}
	}

	/// <summary>
	/// Decides whether the target still counts as in range and visible. A positive ray-cast check
	/// resets ntTimerCDVis with SetMin and returns true. A negative check advances the timer and
	/// still returns true until CheckWithMaxSet reports that the timer has run out. So a target
	/// that is briefly hidden is kept, and only a continuous loss of sight drops it.
	/// </summary>
	private bool CheckTargetAlreadyValidServer()
	{
		CreatureStatusController csc = CurrentCreature.LinkedCreatureStatusController;
		CreatureCombatController ccc = CurrentCreature.LinkedCreatureCombatController;

		// The range is the creature's final maximum range from CombatManager.GetFinalMaxRange, and
		// the ray cast skips the colliders listed in the creature's combat view controller.
		bool progressState = CombatManager.CheckInRangeAndVisibleRayCastAll(
			csc, StatusControllerTarget, CombatManager.GetFinalMaxRange(CurrentCreature, ccc.CombatInfoRangeFinal.RangeMax), CurrentCreature.NTIdentity.OwnerID,
			ccc.CombatViewController.CollidersdIgnoreRayCast);
		if (progressState)
		{
			ntTimerCDVis.SetMin();
		}
		else
		{
			ntTimerCDVis.Update();
			if (ntTimerCDVis.CheckWithMaxSet())
			{
				progressState = false;
			}
			else
			{
				progressState = true;
			}
		}
		return progressState;
	}

	/// <summary>
	/// For a colonist with a fire-dealing weapon, the target is kept only while
	/// CombatManager.CheckIfStatusControllerTargetIsAlreadyBurning allows it. The flag passed in is
	/// true only when the colonist is set to not attack burning targets and is also in combat
	/// state. Animals and colonists without fire weapons always pass.
	/// </summary>
	private bool CheckTargetAlreadyValidBurningServer()
	{
		if (CurrentNpc != null)
		{
			if (CurrentNpc.NpcItemUseController.IsFireDealingWeaponEquiped())
			{
				return CombatManager.CheckIfStatusControllerTargetIsAlreadyBurning(StatusControllerTarget,
					CurrentNpc.CreatureCombatController.IsNotAttackBurning && CurrentNpc.CreatureCombatController.IsInCombatState);
			}
			return true;
		}
		return true;
	}

	/// <summary>
	/// Server side of the switch from walking to attacking for hunt-group jobs. It builds an aiming
	/// update with the current server time and a fresh network seed, applies it locally, then sends
	/// it so clients apply the identical message through NTAimingUpdateClient.
	/// </summary>
	private void SetAimingFromToAttackChangeServer()
	{
		NTS_NpcJobCombatRangeAimingUpdate nts = new NTS_NpcJobCombatRangeAimingUpdate()
		{
			NTIdentityCreature = CurrentCreature.NTIdentity.ID,
			TimeStamp = NTTimeManager.NTTimeGame,
			IsAiming = true,
			RandomSeed = TRandom.GetRandomSeedNetwork()
		};
		NTAimingUpdate(nts);
		MainManager.NetworkMainManager.NetworkNpcJobManager.SendNpcJobCombatRangeAimingUpdateServer(nts);
	}

	public void NTAimingUpdateClient(NTS_NpcJobCombatRangeAimingUpdate nts)
	{
		NTAimingUpdate(nts);
	}

	/// <summary>
	/// Shared by server and client. It passes the aiming flag, time stamp and seed to the
	/// colonist's item-use controller or the animal's range attack controller, then forces ATTACK,
	/// so a client still walking switches straight to attacking.
	/// </summary>
	private void NTAimingUpdate(NTS_NpcJobCombatRangeAimingUpdate nts)
	{
		if (CurrentNpc != null)
		{
			CurrentNpc.NpcItemUseController.SetAimingAtTimeStamp(nts.IsAiming, nts.TimeStamp, nts.RandomSeed);
		}
		else if (CurrentAnimal != null)
		{
			CurrentAnimal.AnimalRangeAttackController.SetAimingAtTimeStamp(nts.IsAiming, nts.TimeStamp, nts.RandomSeed);
		}
		ProgressState = PROGESSSTATE.ATTACK;
	}

	/// <summary>
	/// Runs just before UpdateHuntingControllerServer in the ATTACK phase, so the IsTargetValid
	/// value the hunt check reads is from this tick.
	/// </summary>
	private void UpdateCombatTargetControllerServer()
	{
		CreatureStatusController csc = CurrentCreature.LinkedCreatureStatusController;
		CreatureCombatController ccc = CurrentCreature.LinkedCreatureCombatController;
		CombatTargetController.Update(csc, StatusControllerTarget, CombatManager.GetFinalMaxRange(CurrentCreature, ccc.CombatInfoRangeFinal.RangeMax));
	}

	/// <summary>
	/// Asks CombatHuntController whether a new hunting position is needed, passing the navigator's
	/// last block target, the target, the final hunting range and the target's validity. If one is
	/// needed, CaluclateRangeHuntingPositionRange picks a block using both the hunting range and
	/// the maximum range, the controller is reset, and a path update is sent. A static creature, a
	/// pet, or a failed search finishes the job with JOB_FINISHREASON_NOPATH instead.
	/// </summary>
	private void UpdateHuntingControllerServer()
	{
		CreatureStatusController csc = CurrentCreature.LinkedCreatureStatusController;
		CreatureCombatController ccc = CurrentCreature.LinkedCreatureCombatController;
		bool hasChanged = CombatHuntController.UpdateRange(TerrainPathNavigator.GetLastTerrainBlockTarget(), StatusControllerTarget,
			CombatManager.GetFinalMaxRange(CurrentCreature, ccc.CombatInfoRangeFinal.RangeHunting), CombatTargetController.IsTargetValid);
		if (hasChanged)
		{
			TerrainBlock tbHuntPos = CombatManager.CaluclateRangeHuntingPositionRange(
				CurrentCreature, StatusControllerTarget,
				CombatManager.GetFinalMaxRange(CurrentCreature, ccc.CombatInfoRangeFinal.RangeHunting), CombatManager.GetFinalMaxRange(CurrentCreature, ccc.CombatInfoRangeFinal.RangeMax));

			CombatHuntController.ReInit(StatusControllerTarget);
			if (tbHuntPos != null && !CurrentCreature.IsStatic() && !CurrentCreature.LinkedCreatureStatusController.IsPet())
			{
				SendPathUpdateServer(tbHuntPos);
			}
			else
			{
				NpcJobManager.FinishJobServer(CurrentCreature, JOB_FINISHREASON_NOPATH);
			}
		}
	}

	/// <summary>
	/// Builds a path update to the given block with end rotation -1, runs it locally through
	/// NTSPathUpdateAction, then sends it. Server and clients therefore reset their paths from the
	/// same message.
	/// </summary>
	private void SendPathUpdateServer(TerrainBlock terrainBlockTarget)
	{
		NTS_NpcJobCombatRangePathUpdate nts;
		nts = (new NTS_NpcJobCombatRangePathUpdate());
		nts.NTS_CreatureJobNpcInit = NTS_CreatureJobNpcInit.ConvertFrom(CurrentCreature, terrainBlockTarget, -1);
		NTSPathUpdateAction(nts);
		MainManager.NetworkMainManager.NetworkNpcJobManager.SendNpcJobCombatRangePathUpdateServer(nts);
	}

	/// <summary>
	/// Applied on both server and clients. It replaces the path, clears the reached-target flags,
	/// returns the job to GOINGTO_TERRAINBLOCK and stops aiming, stamped with the update's init
	/// time and a seed derived from that time. For hunt-group jobs, aiming restarts when this walk
	/// reports ready.
	/// </summary>
	public void NTSPathUpdateAction(NTS_NpcJobCombatRangePathUpdate nts)
	{
		ReInitPath(nts.NTS_CreatureJobNpcInit);
		ResetReachedTerrainPathTargets();
		ProgressState = PROGESSSTATE.GOINGTO_TERRAINBLOCK;
		if (CurrentNpc != null)
		{
			CurrentNpc.NpcItemUseController.SetAimingAtTimeStamp(false, nts.NTS_CreatureJobNpcInit.NTTimeInit, TRandom.MapULongToInt(nts.NTS_CreatureJobNpcInit.NTTimeInit));
		}
		if (CurrentAnimal != null)
		{
			CurrentAnimal.AnimalRangeAttackController.SetAimingAtTimeStamp(false, nts.NTS_CreatureJobNpcInit.NTTimeInit, TRandom.MapULongToInt(nts.NTS_CreatureJobNpcInit.NTTimeInit));
		}
	}

	public static NpcJobCombatRange CreateFromNTS(NTS_NpcJobCombatRangeInit nts)
	{
		Creature creature = NTIdentityManager.GetObjectAs<Creature>(nts.NTS_NpcJobNpcInit.NTIdentityID);
		CreatureJobController cjc = Creature.TryGetCreatureJobController(creature);
		// The creature's current job is first replaced with null, using the finish reason carried
		// in the message. Its cleanup therefore runs before the new job's ReInit writes the combat
		// controller fields.
		cjc.SetNewNpcJob(null, GetJobFinishReasonOfIndex(nts.NTS_NpcJobNpcInit.LastFinishReason));

		NpcJobCombatRange npcJob = new NpcJobCombatRange();
		npcJob.ReInit(creature, nts);
		cjc.SetNewNpcJob(npcJob);
		return npcJob;
	}

	/// <summary>
	/// Changes the target of the running job without a new path. It resolves the new target, points
	/// the combat controller and aiming at it with the message's time and seed, takes the message's
	/// Type and resumes ATTACK.
	/// </summary>
	public void NTTargetUpdate(NTS_NpcJobCombatRangeTargetUpdate nts)
	{
		StatusControllerTarget = StatusController.GetStatusControllerOfNTIdentityID(nts.NTIdentityTarget);
		if (CurrentNpc != null)
		{
			CurrentNpc.CreatureCombatController.StatusControllerTarget = StatusControllerTarget;
			CurrentNpc.NpcItemUseController.SetAimingAtTimeStamp(true, nts.TimeStamp, nts.RandomSeed);
		}
		else if (CurrentAnimal != null)
		{
			CurrentAnimal.CreatureCombatController.StatusControllerTarget = StatusControllerTarget;
			CurrentAnimal.AnimalRangeAttackController.SetAimingAtTimeStamp(true, nts.TimeStamp, nts.RandomSeed);
		}
		Type = (TYPE)nts.Type;
		ProgressState = PROGESSSTATE.ATTACK;
	}

	/// <summary>
	/// Server check for a target update. The creature must pass the general checks for the sender,
	/// the new target must not be destroyed, and the creature must still be running this job type.
	/// On success the time stamp is replaced with server time, which is why the message is passed
	/// by ref.
	/// </summary>
	public static bool CheckNTSValidServer(ref NTS_NpcJobCombatRangeTargetUpdate nts, ref JVF.INVALID invalid, int ownerID)
	{
		Creature creature = NTIdentityManager.GetObjectAs<Creature>(nts.NTIdentityCreature);
		StatusController statusControllerTarget = StatusController.GetStatusControllerOfNTIdentityID(nts.NTIdentityTarget);
		if (!JVF.CheckCreatureGeneralValid(creature, ownerID, nts.GetType(), ref invalid, false)) return false;
		if (StatusController.IsSCDestroyed(statusControllerTarget))
		{
			invalid = JVF.INVALID.STATUSCONTROLLER_NULL; return false;
		}
		CreatureJobController cjc = Creature.TryGetCreatureJobController(creature);
		if (!(cjc.CurrentJob is NpcJobCombatRange))
		{
			invalid = JVF.INVALID.WRONG_JOB; return false;
		}

		nts.TimeStamp = NTTimeManager.NTTimeGame;
		return true;
	}

	/// <summary>
	/// Returns true when the init names a creature that is in combat state and already running this
	/// job. Such an init can be turned into a target update by CreateNTSTargetUpdate instead of
	/// building a new job.
	/// </summary>
	public static bool IsNTSTargetUpdate(NTS_NpcJobCombatRangeInit nts)
	{
		Creature creature = NTIdentityManager.GetObjectAs<Creature>(nts.NTS_NpcJobNpcInit.NTIdentityID);
		if (creature != null)
		{
			if (Creature.TryGetCombatControllerOfCreature(creature).IsInCombatState)
			{
				CreatureJobController cjc = Creature.TryGetCreatureJobController(creature);
				if (cjc.CurrentJob is NpcJobCombatRange)
				{
					return true;
				}
			}
		}
		return false;
	}

	public static NTS_NpcJobCombatRangeTargetUpdate CreateNTSTargetUpdate(NTS_NpcJobCombatRangeInit nts)
	{
		// Only the creature, the target and Type carry over from the init. Path, job type, trust
		// action and avoid-fire are left out, and a server timestamp and a fresh network seed are
		// added.
		NTS_NpcJobCombatRangeTargetUpdate ntsTarget = new NTS_NpcJobCombatRangeTargetUpdate()
		{
			TimeStamp = NTTimeManager.NTTimeGame,
			NTIdentityCreature = nts.NTS_NpcJobNpcInit.NTIdentityID,
			NTIdentityTarget = nts.NTIdentityIDTarget,
			RandomSeed = TRandom.GetRandomSeedNetwork(),
			Type = nts.Type,
		};
		return ntsTarget;
	}

	// nts has a ref, because server is doing recalculation
	public static bool CheckNTSValidServer(ref NTS_NpcJobCombatRangeInit nts, ref JVF.INVALID invalid, int ownerID)
	{
		// Server check for a new job, in this order: general creature checks (with a flag set for
		// hunt-group types), target validity, ammo, the burning rule for colonists with fire
		// weapons, an equipped range attack, range, visibility and the path init. Range and
		// visibility failures are ignored for hunt-group types, because those walk to a hunting
		// position first.
		Creature creature = NTIdentityManager.GetObjectAs<Creature>(nts.NTS_NpcJobNpcInit.NTIdentityID);
		StatusController statusControllerTarget = StatusController.GetStatusControllerOfNTIdentityID(nts.NTIdentityIDTarget);

		TYPE type = (TYPE)nts.Type;
		JOB_TYPE jobType = (JOB_TYPE)nts.JobType;
		AITameManager.TRUST_ACTION_TYPE trustActionType = (AITameManager.TRUST_ACTION_TYPE)nts.TrustActionType;

		if (!JVF.CheckCreatureGeneralValid(creature, ownerID, nts.GetType(), ref invalid, nts.Type == (int)TYPE.HUNT || nts.Type == (int)TYPE.BREAKDOWN || nts.Type == (int)TYPE.HUNT_DIRECT
			|| nts.Type == (int)TYPE.HUNT_EXECUTE)) return false;
		if (!JVF.CheckStatusControllerValid(creature, statusControllerTarget, ref invalid)) return false;

		if (CombatManager.CheckAmmoEmpty(creature))
		{
			invalid = JVF.INVALID.NO_AMMO; return false;
		}

		if (creature is Npc)
		{
			Npc npcCreature = creature as Npc;
			if (npcCreature.NpcItemUseController.IsFireDealingWeaponEquiped())
			{
				// This check passes only IsNotAttackBurning, without the combat-state condition
				// that CheckTargetAlreadyValidBurningServer adds during the job.
				if (!CombatManager.CheckIfStatusControllerTargetIsAlreadyBurning(statusControllerTarget, npcCreature.CreatureCombatController.IsNotAttackBurning))
				{
					return false;
				}
			}
		}

		CreatureCombatController csc = Creature.TryGetCombatControllerOfCreature(creature);
		CreatureStatusController ccc = Creature.TryGetStatusControllerOfCreature(creature);
		MoveController mcc = Creature.TryGetMoveControllerOfCreature(creature);
		if (!csc.IsRangeAttack())
		{
			invalid = JVF.INVALID.NO_RANGE_WEAPON_EQUIPED; return false;
		}
		if (!CombatManager.IsStatusControllerInRange(ccc, statusControllerTarget, CombatManager.GetFinalMaxRange(creature, csc.CombatInfoRangeFinal.RangeMax)))
		{
			if (nts.Type != (int)TYPE.HUNT && nts.Type != (int)TYPE.BREAKDOWN && nts.Type != (int)TYPE.HUNT_DIRECT && nts.Type != (int)TYPE.HUNT_EXECUTE)
			{
				invalid = JVF.INVALID.NOT_IN_RANGE; return false;
			}
		}
		if (!CombatManager.IsStatusControllerVisibleRayCastAll(ccc, statusControllerTarget, out float distToTarget, creature.NTIdentity.OwnerID, csc.CombatViewController.CollidersdIgnoreRayCast))
		{
			if (nts.Type != (int)TYPE.HUNT && nts.Type != (int)TYPE.BREAKDOWN && nts.Type != (int)TYPE.HUNT_DIRECT && nts.Type != (int)TYPE.HUNT_EXECUTE)
			{
				invalid = JVF.INVALID.NOT_VISIBLE; return false;
			}
		}
		if (!JVF.CheckNTSPathNavigatorInitValid(nts.NTS_NpcJobNpcInit.NTS_PathNavigatorInit, mcc.TPNL, ref invalid)) return false;

		// The message is rebuilt from server-side data: the path target decoded from the path
		// init, the resolved target, the original type, job type and trust action, a fresh network
		// seed and the requested end rotation. The new seed replaces any 0 sent by the client, so
		// ReInit does not derive one from the time.
		nts = CreateNTS(creature, NTS_PathNavigatorInit.ConvertToTerrainBlockTarget(nts.NTS_NpcJobNpcInit.NTS_PathNavigatorInit), statusControllerTarget,
			type, jobType, trustActionType, TRandom.GetRandomSeedNetwork(), nts.NTS_NpcJobNpcInit.NTS_PathNavigatorInit.EndRotation);
		return true;
	}

	/// <summary>
	/// These job descriptors differ only in icon: plain ranged attack, burning with a flame
	/// thrower, hunting (also used for breakdown and direct hunts) and, further down, prisoner
	/// execution.
	/// </summary>
	public static JobInfo NpcJobInfo = new JobInfo
	{
		TypeJob = typeof(NpcJobCombatRange),
		NpcJobIconType = NpcJobManager.NPCJOB_ICONTYPE.ATTACK_RANGE,
	};
	public static JobInfo NpcJobInfoBurn = new JobInfo
	{
		TypeJob = typeof(NpcJobCombatRange),
		NpcJobIconType = NpcJobManager.NPCJOB_ICONTYPE.ATTACK_BURN,
	};
	public static JobInfo NpcJobInfoHunt = new JobInfo
	{
		TypeJob = typeof(NpcJobCombatRange),
		NpcJobIconType = NpcJobManager.NPCJOB_ICONTYPE.HUNTER,
	};
	/// <summary>
	/// Player-facing select info for a BREAKDOWN attack by a colonist. Each rejection returns a
	/// null result with no message. Rejections cover a colonist without range attack, a self,
	/// destroyed, dead, blocked or jumping target, a target already being attacked, empty ammo, a
	/// build component that fire cannot damage further, and no hunting position. Otherwise the job
	/// walks to the block found by CaluclateRangeHuntingPositionRange.
	/// </summary>
	public static JobSelectInfo CreateJobSelectInfoBreakDown(Npc npc, StatusController statusControllerTarget)
	{
		JobSelectInfo jsi = new JobSelectInfo(NpcJobInfoHunt);
		if (npc == null)
		{
			return jsi.RetNull();
		}
		if (!npc.CreatureCombatController.IsRangeAttack() || npc.NpcStatusController == statusControllerTarget || StatusController.IsSCDestroyed(statusControllerTarget)
			|| statusControllerTarget.IsDead() || statusControllerTarget.IsBlockedAll() || statusControllerTarget.IsInJump())
		{
			return jsi.RetNull();
		}
		if (npc.CreatureCombatController.StatusControllerTarget == statusControllerTarget)
		{
			return jsi.RetNull();	// already attack
		}
		if (CombatManager.CheckAmmoEmpty(npc))
		{
			return jsi.RetNull();
		}

		bool isBuildComponent = statusControllerTarget is BuildComponentStatusController;
		if (isBuildComponent)
		{
			CreatureCombatController csc = npc.CreatureCombatController;
			BuildComponent bc = ((BuildComponentStatusController)statusControllerTarget).BuildComponent;
			if (npc.NpcItemUseController.IsFireDealingWeaponEquiped())
			{
				if (!bc.BCM.BCMBurnController.IsFireDamageValid())
					return jsi.RetNull();
				if (bc.BCM.BCMBurnController.IsMaxDamage())
					return jsi.RetNull();
			}
		}

		TerrainBlock tbHuntPos = CombatManager.CaluclateRangeHuntingPositionRange(npc, statusControllerTarget, CombatManager.GetFinalMaxRange(npc, npc.CreatureCombatController.CombatInfoRangeFinal.RangeHunting),
			CombatManager.GetFinalMaxRange(npc, npc.CreatureCombatController.CombatInfoRangeFinal.RangeMax));
		if (tbHuntPos == null)
		{
			return jsi.RetNull();
		}

		jsi.NTS = CreateNTS(npc, tbHuntPos, statusControllerTarget, TYPE.BREAKDOWN, JOB_TYPE.NORMAL, AITameManager.TRUST_ACTION_TYPE.NULL, 0);
		return jsi.RetValid();
	}

	/// <summary>
	/// Goes through the owner's hunt marks, in the order TerrainJobManager sorts them from the
	/// colonist's current block. Returns the first one that CreateJobSelectInfoHunt accepts as
	/// valid and non-null. With no marks, or none accepted, it returns JobSelectInfo.Null().
	/// </summary>
	public static JobSelectInfo SearchJobHunt(Npc npc)
	{
		List<TerrainJobHuntAnimal> listTerrainJobsHunt = TerrainJobManager.GetSortedTerrainJobsHuntAnimalList(npc.NpcMoveController.GetCurrentTerrainBlock(), npc.NTIdentity.OwnerID);

		foreach (TerrainJobHuntAnimal terrainJobHunt in listTerrainJobsHunt)
		{
			JobSelectInfo jsi = CreateJobSelectInfoHunt(npc, terrainJobHunt.Animal.AnimalStatusController, false);
			if (jsi.IsValid && !jsi.IsNull)
			{
				return jsi;
			}
		}
		return JobSelectInfo.Null();
	}

	public static JobInfo NpcJobInfoPrisonerExecute = new JobInfo
	{
		TypeJob = typeof(NpcJobCombatRange),
		NpcJobIconType = NpcJobManager.NPCJOB_ICONTYPE.PRISONER_EXECUTE,
	};
	/// <summary>
	/// Execution of a prisoner by a ranged colonist. The target must be an Npc imprisoned for this
	/// colonist's owner. Early rejections return null. Partner, already-active, no-ammo and no-path
	/// cases return an invalid result made of the command text plus a reason.
	/// </summary>
	public static JobSelectInfo CreateJobSelectInfoHuntExecutePrisoner(Npc npc, StatusController statusControllerTarget)
	{
		JobSelectInfo jsi = new JobSelectInfo(NpcJobInfoPrisonerExecute);
		if (!(statusControllerTarget.ReferencedObject is Npc))
		{
			return jsi.RetNull();
		}
		if (!npc.CreatureCombatController.IsRangeAttack() || npc.NpcStatusController == statusControllerTarget || StatusController.IsSCDestroyed(statusControllerTarget)
			|| statusControllerTarget.IsDead() || statusControllerTarget.IsBlockedAll() || statusControllerTarget.IsInJump())
		{
			return jsi.RetNull();
		}
		Npc npcTarget = statusControllerTarget.ReferencedObject as Npc;
		if (npcTarget == null)
		{
			return jsi.RetNull(); ;
		}
		if (!npcTarget.NpcPrisonerController.IsNpcImprisoned() || npcTarget.NpcPrisonerController.GetAIPlayerOwnerPrisonerID() != npc.NTIdentity.OwnerID)
		{
			return jsi.RetNull();
		}
		string name = npcTarget.CreatureControlInfo.FirstName;
		string s = LanguageManager.ReplaceValues(LanguageManager.GetEntry("colonist_job_execute_ranged_command"), new string[] { name });

		if (!(JVF.CheckIsNotPartner(npc, npcTarget, ref JVF.DEAD_INVALID)))
		{
			return jsi.RetInvalidWithMsg(s + JobSelectInfo.MSG_IS_PARTNER);
		}
		if (npc.CreatureCombatController.StatusControllerTarget == statusControllerTarget)
		{
			return jsi.RetInvalidWithMsg(s + JobSelectInfo.MSG_ALREADY_ACTIVE);
		}
		if (CombatManager.CheckAmmoEmpty(npc))
		{
			return jsi.RetInvalidWithMsg(s + JobSelectInfo.MSG_NOAMMO);
		}
		TerrainBlock tbHuntPos = CombatManager.CaluclateRangeHuntingPositionRange(npc, statusControllerTarget, CombatManager.GetFinalMaxRange(npc, npc.CreatureCombatController.CombatInfoRangeFinal.RangeHunting),
			CombatManager.GetFinalMaxRange(npc, npc.CreatureCombatController.CombatInfoRangeFinal.RangeMax));
		if (tbHuntPos == null)
		{
			return jsi.RetInvalidWithMsg(s + JobSelectInfo.MSG_NOPATH);
		}
		jsi.NTS = CreateNTS(npc, tbHuntPos, statusControllerTarget, TYPE.HUNT_EXECUTE, JOB_TYPE.NORMAL, AITameManager.TRUST_ACTION_TYPE.NULL, 0);
		return jsi.RetValidWithMsg(s);
	}

	/// <summary>
	/// Hunt order on a marked animal. isPlayerCommand rules out pets. The animal needs a hunt mark
	/// whose owner matches the colonist's owner. The already-active test runs before the mark
	/// tests, so its message takes priority when both apply.
	/// </summary>
	public static JobSelectInfo CreateJobSelectInfoHunt(Npc npc, StatusController statusControllerTarget, bool isPlayerCommand = false)
	{
		JobSelectInfo jsi = new JobSelectInfo(NpcJobInfoHunt);
		if (!(statusControllerTarget.ReferencedObject is Animal))
		{
			return jsi.RetNull();
		}
		if (!npc.CreatureCombatController.IsRangeAttack() || npc.NpcStatusController == statusControllerTarget || StatusController.IsSCDestroyed(statusControllerTarget)
			|| statusControllerTarget.IsDead() || statusControllerTarget.IsBlockedAll() || statusControllerTarget.IsInJump())
		{
			return jsi.RetNull();
		}
		string animalName = statusControllerTarget.GetName();
		string s = LanguageManager.ReplaceValues(LanguageManager.GetEntry("colonist_job_hunt_command"), new string[] { animalName });

		Animal animal = (Animal)statusControllerTarget.ReferencedObject;
		if (isPlayerCommand && animal.AnimalStatusController.IsPet())
		{
			return jsi.RetNull();
		}
		TerrainJobHuntAnimal terrainJobHunt = TerrainJobManager.CheckIfTerrainJobsHuntAnimalAlreadyExists(animal);
		if (npc.CreatureCombatController.StatusControllerTarget == statusControllerTarget)
		{
			return jsi.RetInvalidWithMsg(s + JobSelectInfo.MSG_ALREADY_ACTIVE);
		}
		if (terrainJobHunt == null)
		{
			return jsi.RetInvalidWithMsg(s + JobSelectInfo.MSG_NOMARK);
		}
		if (terrainJobHunt.NTIdentity.OwnerID != npc.NTIdentity.OwnerID)
		{
			return jsi.RetInvalidWithMsg(s + JobSelectInfo.MSG_NOMAIN);
		}
		if (CombatManager.CheckAmmoEmpty(npc))
		{
			return jsi.RetInvalidWithMsg(s + JobSelectInfo.MSG_NOAMMO);
		}
		TerrainBlock tbHuntPos = CombatManager.CaluclateRangeHuntingPositionRange(npc, statusControllerTarget, CombatManager.GetFinalMaxRange(npc, npc.CreatureCombatController.CombatInfoRangeFinal.RangeHunting),
			CombatManager.GetFinalMaxRange(npc, npc.CreatureCombatController.CombatInfoRangeFinal.RangeMax));
		if (tbHuntPos == null)
		{
			return jsi.RetInvalidWithMsg(s + JobSelectInfo.MSG_NOPATH);
		}
		jsi.NTS = CreateNTS(npc, tbHuntPos, statusControllerTarget, TYPE.HUNT, JOB_TYPE.NORMAL, AITameManager.TRUST_ACTION_TYPE.NULL, 0);
		return jsi.RetValidWithMsg(s);
	}

	/// <summary>
	/// Direct hunt without a hunt mark. It accepts a target that is not the colonist itself, not
	/// destroyed, dead, blocked or jumping, and not already being attacked. The colonist needs ammo
	/// and a hunting position. The result is a HUNT_DIRECT job.
	/// </summary>
	public static JobSelectInfo CreateJobSelectInfoHuntInstant(Npc npc, StatusController statusControllerTarget)
	{
		JobSelectInfo jsi = new JobSelectInfo(NpcJobInfoHunt);
		if (!npc.CreatureCombatController.IsRangeAttack() || npc.NpcStatusController == statusControllerTarget || StatusController.IsSCDestroyed(statusControllerTarget)
			|| statusControllerTarget.IsDead() || statusControllerTarget.IsBlockedAll() || statusControllerTarget.IsInJump())
		{
			return jsi.RetNull();
		}
		string animalName = statusControllerTarget.GetName();
		string s = LanguageManager.ReplaceValues(LanguageManager.GetEntry("colonist_job_hunt_command"), new string[] { animalName });
		if (npc.CreatureCombatController.StatusControllerTarget == statusControllerTarget)
		{
			return jsi.RetInvalidWithMsg(s + JobSelectInfo.MSG_ALREADY_ACTIVE);
		}
		if (CombatManager.CheckAmmoEmpty(npc))
		{
			return jsi.RetInvalidWithMsg(s + JobSelectInfo.MSG_NOAMMO);
		}
		TerrainBlock tbHuntPos = CombatManager.CaluclateRangeHuntingPositionRange(npc, statusControllerTarget, CombatManager.GetFinalMaxRange(npc, npc.CreatureCombatController.CombatInfoRangeFinal.RangeHunting),
			CombatManager.GetFinalMaxRange(npc, npc.CreatureCombatController.CombatInfoRangeFinal.RangeMax));
		if (tbHuntPos == null)
		{
			return jsi.RetInvalidWithMsg(s + JobSelectInfo.MSG_NOPATH);
		}
		jsi.NTS = CreateNTS(npc, tbHuntPos, statusControllerTarget, TYPE.HUNT_DIRECT, JOB_TYPE.NORMAL, AITameManager.TRUST_ACTION_TYPE.NULL, 0);
		return jsi.RetValidWithMsg(s);
	}

	/// <summary>
	/// AI entry for hunting. Colonists go to CreateJobSelectInfoNpcAI, which builds COMBAT or
	/// EXECUTE jobs, while animals go to CreateJobSelectInfoAnimalHuntAI, which builds hunt-group
	/// types. Any other creature gets JobSelectInfo.Null().
	/// </summary>
	public static JobSelectInfo CreateJobSelectInfoHuntAI(Creature creature, TerrainBlock terrainBlockTargetMine, StatusController statusControllerTarget, bool isExecute, float endRotation = -1)
	{
		if (creature is Npc)
		{
			Npc npcCreature = creature as Npc;
			return CreateJobSelectInfoNpcAI(npcCreature, terrainBlockTargetMine, statusControllerTarget, isExecute, endRotation);
		}
		else if (creature is Animal)
		{
			Animal animalCreature = creature as Animal;
			return CreateJobSelectInfoAnimalHuntAI(animalCreature, terrainBlockTargetMine, statusControllerTarget, isExecute, endRotation);
		}
		return JobSelectInfo.Null();
	}

	/// <summary>
	/// AI hunting for an animal, from its current block or from a planned block. The target must
	/// not be dead, blocked, jumping, immobilized or the animal itself, and must be in range and
	/// visible from the test position. Trees are never targets. A planned block must also have a
	/// valid path.
	/// </summary>
	private static JobSelectInfo CreateJobSelectInfoAnimalHuntAI(Animal animal, TerrainBlock terrainBlockTargetMine, StatusController statusControllerTarget, bool isExecute, float endRotation = -1)
	{
		JobSelectInfo jsi = new JobSelectInfo(NpcJobInfo);
		if (!animal.CreatureCombatController.IsRangeAttack() || StatusController.IsSCDestroyed(statusControllerTarget))
		{
			return jsi.RetNull();
		}
		bool isBuildComponent = statusControllerTarget is BuildComponentStatusController;
		if (statusControllerTarget.IsDead() || statusControllerTarget.IsBlockedAll() || statusControllerTarget.IsInJump() || statusControllerTarget.IsImmobilized()
			|| animal.AnimalStatusController == statusControllerTarget)
		{
			return jsi.RetNull();
		}

		// The test position is the planned block's top middle raised by the animal's local Y
		// offset, or the animal's current aim middle when no block is given. For example, a block
		// top at y=4 with an offset of 1.5 makes the range and sight checks start at y=5.5.
		Vector3 pos = terrainBlockTargetMine != null ? TF.GetTerrainBlockGlobalTopMiddlePosition(terrainBlockTargetMine) + new Vector3(0, animal.AnimalStatusController.GetLocalYOffset(), 0) : animal.AnimalStatusController.GetAimMiddlePosition();
		bool isEnvironmentObject = statusControllerTarget is TerrainTreeStatusController;
		bool inRange = CombatManager.IsStatusControllerInRange(
			pos, statusControllerTarget, CombatManager.GetFinalMaxRange(animal, animal.CreatureCombatController.CombatInfoRangeFinal.RangeMax));
		bool inVisble = CombatManager.IsStatusControllerVisibleRayCastAll(
			pos, statusControllerTarget, out float distToTarget, animal.NTIdentity.OwnerID, animal.CreatureCombatController.CombatViewController.CollidersdIgnoreRayCast);
		float rangeMaxFinal = inRange ? distToTarget : CombatManager.GetFinalMaxRange(animal, animal.CreatureCombatController.CombatInfoRangeFinal.RangeMax);
		TerrainBlock terrainBlockTargetFinal = terrainBlockTargetMine == null ? animal.AnimalMoveController.GetCurrentTerrainBlock() : terrainBlockTargetMine;
		if (terrainBlockTargetFinal == null)
		{
			return jsi.RetNull();
		}
		if (isEnvironmentObject || !inRange || !inVisble)
		{
			return jsi.RetNull();
		}

		// Without a planned block the animal shoots from where it stands, so no path check is
		// needed.
		if (terrainBlockTargetMine != null)
		{
			bool isValidPath = TerrainPathManager.IsTerrainPathValidOnly(animal.AnimalMoveController, terrainBlockTargetFinal);
			if (!isValidPath)
			{
				return jsi.RetNull();
			}
		}

		TYPE type = statusControllerTarget.IsImmobilized() ? TYPE.HUNT_EXECUTE : TYPE.HUNT_DIRECT;
		jsi.NTS = CreateNTS(animal, terrainBlockTargetFinal, statusControllerTarget, type, JOB_TYPE.NORMAL, AITameManager.TRUST_ACTION_TYPE.NULL, 0, endRotation);
		return jsi.RetValid();
	}

	/// <summary>
	/// AI entry for ordinary ranged combat, dispatching by creature kind as
	/// CreateJobSelectInfoHuntAI does. isContinueJob and isAvoidFire are passed through to the
	/// colonist and animal variants.
	/// </summary>
	public static JobSelectInfo CreateJobSelectInfoAI(Creature creature, TerrainBlock terrainBlockTargetMine,
		StatusController statusControllerTarget, bool isExecute = false, float endRotation = -1, bool isContinueJob = false, bool isAvoidFire = false)
	{
		if (creature is Npc)
		{
			Npc npcCreature = creature as Npc;
			return CreateJobSelectInfoNpcAI(npcCreature, terrainBlockTargetMine, statusControllerTarget, isExecute, endRotation, isContinueJob, isAvoidFire);
		}
		else if (creature is Animal)
		{
			Animal animalCreature = creature as Animal;
			return CreateJobSelectInfoAnimalAI(animalCreature, terrainBlockTargetMine, statusControllerTarget, isExecute, endRotation, isContinueJob, isAvoidFire);
		}
		return JobSelectInfo.Null();
	}

	/// <summary>
	/// Same checks as the animal hunting variant, with three differences: the animal must also be
	/// in combat state, the job type is COMBAT or EXECUTE, and isAvoidFire is carried into the
	/// message.
	/// </summary>
	private static JobSelectInfo CreateJobSelectInfoAnimalAI(Animal animal, TerrainBlock terrainBlockTargetMine, StatusController statusControllerTarget, bool isExecute, float endRotation = -1, bool isContinueJob = false, bool isAvoidFire = false)
	{
		JobSelectInfo jsi = new JobSelectInfo(NpcJobInfo);
		if (!animal.CreatureCombatController.IsRangeAttack() || StatusController.IsSCDestroyed(statusControllerTarget) || !animal.CreatureCombatController.IsInCombatState)
		{
			return jsi.RetNull();
		}
		bool isBuildComponent = statusControllerTarget is BuildComponentStatusController;
		if (statusControllerTarget.IsDead() || statusControllerTarget.IsBlockedAll() || statusControllerTarget.IsInJump() || statusControllerTarget.IsImmobilized()
			|| animal.AnimalStatusController == statusControllerTarget)
		{
			return jsi.RetNull();
		}

		Vector3 pos = terrainBlockTargetMine != null ? TF.GetTerrainBlockGlobalTopMiddlePosition(terrainBlockTargetMine) + new Vector3(0, animal.AnimalStatusController.GetLocalYOffset(), 0) : animal.AnimalStatusController.GetAimMiddlePosition();
		bool isEnvironmentObject = statusControllerTarget is TerrainTreeStatusController;
		bool inRange = CombatManager.IsStatusControllerInRange(
			pos, statusControllerTarget, CombatManager.GetFinalMaxRange(animal, animal.CreatureCombatController.CombatInfoRangeFinal.RangeMax));
		bool inVisble = CombatManager.IsStatusControllerVisibleRayCastAll(
			pos, statusControllerTarget, out float distToTarget, animal.NTIdentity.OwnerID, animal.CreatureCombatController.CombatViewController.CollidersdIgnoreRayCast);
		float rangeMaxFinal = inRange ? distToTarget : CombatManager.GetFinalMaxRange(animal, animal.CreatureCombatController.CombatInfoRangeFinal.RangeMax);
		TerrainBlock terrainBlockTargetFinal = terrainBlockTargetMine == null ? animal.AnimalMoveController.GetCurrentTerrainBlock() : terrainBlockTargetMine;
		if (terrainBlockTargetFinal == null)
		{
			return jsi.RetNull();
		}
		if (isEnvironmentObject || !inRange || !inVisble)
		{
			return jsi.RetNull();
		}

		if (terrainBlockTargetMine != null)
		{
			bool isValidPath = TerrainPathManager.IsTerrainPathValidOnly(animal.AnimalMoveController, terrainBlockTargetFinal);
			if (!isValidPath)
			{
				return jsi.RetNull();
			}
		}

		TYPE type = statusControllerTarget.IsImmobilized() ? TYPE.EXECUTE : TYPE.COMBAT;
		jsi.NTS = CreateNTS(animal, terrainBlockTargetFinal, statusControllerTarget, type, JOB_TYPE.NORMAL, AITameManager.TRUST_ACTION_TYPE.NULL, 0, endRotation, isAvoidFire);
		return jsi.RetValid();
	}

	/// <summary>
	/// AI ranged combat for a colonist in combat or direct-hunting state. A build component target
	/// must be a valid attack target for the owner and, with a fire weapon, flammable and not at
	/// maximum fire damage. Immobilized targets need isExecute, and pacifists never attack. The
	/// target must be hostile, a test target or an animal, unless isContinueJob is set. Trees,
	/// empty ammo, failing range or sight from the test position, or an invalid path to a planned
	/// block all give null.
	/// </summary>
	private static JobSelectInfo CreateJobSelectInfoNpcAI(Npc npc, TerrainBlock terrainBlockTargetMine, StatusController statusControllerTarget, bool isExecute, float endRotation = -1, bool isContinueJob = false, bool isAvoidFire = false)
	{
		JobSelectInfo jsi = new JobSelectInfo(NpcJobInfo);
		if (!npc.CreatureCombatController.IsRangeAttack() || StatusController.IsSCDestroyed(statusControllerTarget)
			|| (!npc.CreatureCombatController.IsInCombatState && !npc.CreatureCombatController.IsInHuntingDirectState))
		{
			return jsi.RetNull();
		}
		bool isBuildComponent = statusControllerTarget is BuildComponentStatusController;
		if (isBuildComponent)
		{
			CreatureCombatController csc = npc.CreatureCombatController;
			BuildComponent bc = ((BuildComponentStatusController)statusControllerTarget).BuildComponent;
			if (!CombatManager.CheckAttackBuildComponentValid(bc, csc, npc.NTIdentity.OwnerID))
				return jsi.RetNull();
			if (npc.NpcItemUseController.IsFireDealingWeaponEquiped())
			{
				if (!bc.BCM.BCMBurnController.IsFireDamageValid())
					return jsi.RetNull();
				if (bc.BCM.BCMBurnController.IsMaxDamage())
					return jsi.RetNull();
			}
		}
		if (statusControllerTarget.IsDead() || statusControllerTarget.IsBlockedAll() || statusControllerTarget.IsInJump()
			|| (!isExecute && statusControllerTarget.IsImmobilized()) || npc.NpcStatusController == statusControllerTarget)
		{
			return jsi.RetNull();
		}
		if (NpcTraitManager.CheckTraitPacifist(npc))
		{
			return jsi.RetNull();
		}

		if (!AIF.IsAIControllerHostileToAIPlayerID(npc, statusControllerTarget.ReferencedObject)
			&& !(statusControllerTarget.ReferencedObject is BuildComponentTestTarget)
			&& !(statusControllerTarget.ReferencedObject is Animal) && !isContinueJob)
		{
			return jsi.RetNull();
		}

		Vector3 pos = terrainBlockTargetMine != null ? TF.GetTerrainBlockGlobalTopMiddlePosition(terrainBlockTargetMine) + new Vector3(0, npc.NpcStatusController.GetLocalYOffset(), 0) : npc.NpcStatusController.GetAimMiddlePosition();
		bool isEnvironmentObject = statusControllerTarget is TerrainTreeStatusController;
		bool noAmmo = CombatManager.CheckAmmoEmpty(npc);
		bool inRange = CombatManager.IsStatusControllerInRange(
			pos, statusControllerTarget, CombatManager.GetFinalMaxRange(npc, npc.CreatureCombatController.CombatInfoRangeFinal.RangeMax));
		bool inVisble = CombatManager.IsStatusControllerVisibleRayCastAll(
			pos, statusControllerTarget, out float distToTarget, npc.NTIdentity.OwnerID, npc.CreatureCombatController.CombatViewController.CollidersdIgnoreRayCast);
		float rangeMaxFinal = inRange ? distToTarget : CombatManager.GetFinalMaxRange(npc, npc.CreatureCombatController.CombatInfoRangeFinal.RangeMax);

		TerrainBlock terrainBlockTargetFinal = terrainBlockTargetMine == null ? npc.NpcMoveController.GetCurrentTerrainBlock() : terrainBlockTargetMine;
		if (terrainBlockTargetFinal == null)
		{
			return jsi.RetNull();
		}
		if (isEnvironmentObject || noAmmo || !inRange || !inVisble)
		{
			return jsi.RetNull();
		}

		if (terrainBlockTargetMine != null)
		{
			bool isValidPath = TerrainPathManager.IsTerrainPathValidOnly(npc.NpcMoveController, terrainBlockTargetFinal);
			if (!isValidPath)
			{
				return jsi.RetNull();
			}
		}

		// An immobilized target, which reaches this line only when isExecute is set, makes this an
		// EXECUTE job.
		TYPE type = statusControllerTarget.IsImmobilized() ? TYPE.EXECUTE : TYPE.COMBAT;
		jsi.NTS = CreateNTS(npc, terrainBlockTargetFinal, statusControllerTarget, type, JOB_TYPE.NORMAL, AITameManager.TRUST_ACTION_TYPE.NULL, 0, endRotation, isAvoidFire);
		return jsi.RetValid();
	}

	/// <summary>
	/// Player-command select info for a colonist, which also drives the aiming visualisation. Hard
	/// rejections, such as wrong target kinds or forbidden owners, return null. Soft failures
	/// return the command text plus a reason and redraw the range visualiser as invalid. When
	/// several soft checks fail, the first in this order sets the message: no block, pacifist, fire
	/// on a build component, another player's container, tree rules, ammo, range, visibility,
	/// thrown-weapon flight path.
	/// </summary>
	public static JobSelectInfo CreateJobSelectInfo(Npc npc, StatusController statusControllerTarget, float endRotation = -1, bool isPlayerCommand = false)
	{
		JobSelectInfo jsi = new JobSelectInfo(NpcJobInfo);
		if (!npc.CreatureCombatController.IsRangeAttack() || StatusController.IsSCDestroyed(statusControllerTarget) || !npc.CreatureCombatController.IsInCombatState)
		{
			return jsi.RetNull();
		}
		// Trees are offered only to fire weapons, and rocks are never offered.
		if (!npc.NpcItemUseController.IsFireDealingWeaponEquiped() && statusControllerTarget is TerrainTreeStatusController)
		{
			return jsi.RetNull();
		}

		if (statusControllerTarget is TerrainRockStatusController)
		{
			return jsi.RetNull();
		}

		string targetName = statusControllerTarget.GetName();
		string s = LanguageManager.ReplaceValues(LanguageManager.GetEntry("colonist_job_combatrange_shoot_command"), new string[] { targetName });
		// The command text is chosen in steps: shoot, then execute if the target is immobilized,
		// then burn for a flame thrower (which also switches to the burn icon). The breakdown
		// wording below can still override it.
		if (statusControllerTarget.IsImmobilized())
		{
			s = LanguageManager.ReplaceValues(LanguageManager.GetEntry("colonist_job_combatrange_execute_command"), new string[] { targetName });
		}
		if (npc.NpcItemUseController.EquipmentBaseWeapon is WeaponControllerFlameThrower)
		{
			jsi = new JobSelectInfo(NpcJobInfoBurn);
			s = LanguageManager.ReplaceValues(LanguageManager.GetEntry("colonist_job_combatrange_burn_command"), new string[] { targetName });
		}

		bool isBuildComponent = statusControllerTarget is BuildComponentStatusController;
		if (isBuildComponent)
		{
			CreatureCombatController csc = npc.CreatureCombatController;
			BuildComponent bc = ((BuildComponentStatusController)statusControllerTarget).BuildComponent;
			if (!CombatManager.CheckAttackBuildComponentValid(bc, csc, npc.NTIdentity.OwnerID))
				return jsi.RetNull();
		}

		if (statusControllerTarget.IsDead() || statusControllerTarget.IsBlockedAll() || statusControllerTarget.IsInJump()
			|| npc.NpcStatusController == statusControllerTarget)
		{
			return jsi.RetNull();
		}

		bool isItemContainer = statusControllerTarget is ItemContainerStatusController;
		// Creature targets owned by players are guarded unless the debug switch allows attacking
		// them. A same-owner target in breakdown gets breakdown wording and passes. Another
		// player's creature is refused. Own creatures need the killer trait and no partnership,
		// unless this is a main-owner player command on one of the owner's pets. Pacifists are
		// refused, with a message, for every creature target.
		if (!DebugSettings.IS_ALLOWED_ATTACK_OWN_COLONISTS && statusControllerTarget is CreatureStatusController)
		{
			Creature creatureTarget = statusControllerTarget.ReferencedObject as Creature;
			bool targetIsPlayer = AIPlayerManager.IsPlayer(statusControllerTarget.GetNTIdentity().OwnerID);
			bool targetIsSameOwner = npc.NTIdentity.OwnerID == statusControllerTarget.GetNTIdentity().OwnerID;

			if (targetIsSameOwner && statusControllerTarget.IsInBreakDown())
			{
				s = LanguageManager.ReplaceValues(LanguageManager.GetEntry("colonist_job_combatmelee_breakdown_command"), new string[] { targetName });
			}
			else if (targetIsPlayer)
			{
				if (!targetIsSameOwner)
				{
					return jsi.RetNull();
				}
				bool isOwnPetCommand = isPlayerCommand && creatureTarget.LinkedCreatureStatusController.IsPet() && npc.NTIdentity.IsMainOwner();
				if (!isOwnPetCommand)
				{
					if (!NpcTraitManager.CheckTraitKiller(npc))
					{
						return jsi.RetNull();
					}
					if (!(JVF.CheckIsNotPartner(npc, statusControllerTarget.ReferencedObject, ref JVF.DEAD_INVALID)))
					{
						return jsi.RetInvalidWithMsg(s + JobSelectInfo.MSG_IS_PARTNER);
					}
					s += JobSelectInfo.MSG_SET(NpcTraitManager.GetNameKiller());
				}
			}
			if (NpcTraitManager.CheckTraitPacifist(npc))
			{
				return jsi.RetInvalidWithMsg(s + JobSelectInfo.MSG_SET(NpcTraitManager.GetNamePacifist()));
			}
		}

		bool isEnvironmentObject = statusControllerTarget is TerrainTreeStatusController;
		bool noAmmo = CombatManager.CheckAmmoEmpty(npc);

		bool inRange = CombatManager.IsStatusControllerInRange(
			npc.NpcStatusController, statusControllerTarget, CombatManager.GetFinalMaxRange(npc, npc.CreatureCombatController.CombatInfoRangeFinal.RangeMax));
		bool inVisble = CombatManager.IsStatusControllerVisibleRayCastAll(
			npc.NpcStatusController, statusControllerTarget, out float distToTarget, npc.NTIdentity.OwnerID, npc.CreatureCombatController.CombatViewController.CollidersdIgnoreRayCast);
		// When the target is in range, the distance used for the hit check and drawing is the
		// measured distance to it; otherwise it is the maximum range. For example, with a maximum
		// range of 20, a target at 12 gives 12 and a target at 30 gives 20.
		float rangeMaxFinal = inRange ? distToTarget : CombatManager.GetFinalMaxRange(npc, npc.CreatureCombatController.CombatInfoRangeFinal.RangeMax);

		// IsHitCover produces the hit chance data for the range visualiser. This first ReInit
		// draws it as valid, and any later failure redraws it as invalid.
		CombatManager.CombatHitVizualizeInfo chvi = CombatManager.IsHitCover(npc.NpcStatusController, statusControllerTarget, rangeMaxFinal,
			npc.NTIdentity.OwnerID, npc.CreatureCombatController.CombatViewController.CollidersdIgnoreRayCast);
		MainManager.VisualisationManager.VizualizerCombatRange.ReInit(chvi,
			npc.NpcStatusController.GetAimMiddlePosition(), statusControllerTarget.GetAimMiddlePosition(), distToTarget, true);

		bool flightPathInvalid = false;
		if (npc.NpcItemUseController.EquipmentBaseWeapon is WeaponControllerThrow)
		{
			WeaponControllerThrow weaponControllerThrow = npc.NpcItemUseController.EquipmentBaseWeapon as WeaponControllerThrow;
			// For thrown weapons, the flight path is computed toward a point rangeMaxFinal along
			// the line from the shooter to the target. When CheckIfFlightPathIsValid fails, it
			// supplies a corrected start position and direction, and those are drawn instead.
			Vector3 startPosition = npc.NpcStatusController.GetAimMiddlePosition() + (statusControllerTarget.GetAimMiddlePosition() - npc.NpcStatusController.GetAimMiddlePosition()).normalized * rangeMaxFinal;
			Vector3 align = (statusControllerTarget.GetAimMiddlePosition() - npc.NpcStatusController.GetAimMiddlePosition()).normalized;
			BuildComponentArtillery.FLIGHT_PATH_VALID fpv = BuildComponentArtillery.FLIGHT_PATH_VALID.VALID;

			TFlightPath flightPath = CombatManager.RecalculateFlightPathThrow(npc, startPosition, weaponControllerThrow, ref fpv);
			if (fpv != BuildComponentArtillery.FLIGHT_PATH_VALID.VALID)
			{
				flightPathInvalid = true;
			}
			else
			{
				Vector3 startPositionCorrected = startPosition;
				Vector3 alignCorrected = align;
				bool isFlightPathValid = CombatManager.CheckIfFlightPathIsValid(flightPath, startPosition, align, statusControllerTarget, 1, ref startPositionCorrected, ref alignCorrected, npc.NTIdentity.OwnerID,
					npc.CreatureCombatController.CombatViewController.CollidersdIgnoreRayCast);
				if (!isFlightPathValid)
				{
					flightPathInvalid = true;
					startPosition = startPositionCorrected;
					align = alignCorrected;
				}
			}
			MainManager.VisualisationManager.VizualizerCombatRangeFlightPath.FlightPath = flightPath;
			MainManager.VisualisationManager.VizualizerCombatRangeFlightPath.VisualizeWithOutRayCastToEnd(startPosition, align);
			MainManager.VisualisationManager.VizualizerCombatRangeFlightPath.ReInitCombatThrowMaterial(true);
			// Marks in the job manager's selection info that the flight path visualiser is showing
			// for this selection.
			MainManager.NpcJobManager.NpcJobsSelectInfo.IS_VIS_COMBAT_FLIGHT_PATH = true;
		}

		TerrainBlock terrainBlock = npc.NpcMoveController.GetCurrentTerrainBlock();
		if (terrainBlock == null)
		{
			return jsi.RetInvalidWithMsg(s + JobSelectInfo.MSG_NOPATH);
		}
		if (NpcTraitManager.CheckTraitPacifist(npc))
		{
			return jsi.RetInvalidWithMsg(s + JobSelectInfo.MSG_SET(NpcTraitManager.GetNamePacifist()));
		}
		if (isBuildComponent && npc.NpcItemUseController.IsFireDealingWeaponEquiped())
		{
			BuildComponent bc = ((BuildComponentStatusController)statusControllerTarget).BuildComponent;
			if (!bc.BCM.BCMBurnController.IsFireDamageValid())
			{
				MainManager.VisualisationManager.VizualizerCombatRange.ReInit(chvi,
					npc.NpcStatusController.GetAimMiddlePosition(), statusControllerTarget.GetAimMiddlePosition(), rangeMaxFinal, false);
				MainManager.VisualisationManager.VizualizerCombatRangeFlightPath.ReInitCombatThrowMaterial(false);
				return jsi.RetInvalidWithMsg(s + JobSelectInfo.MSG_NON_FLAMABLE);
			}
			if (bc.BCM.BCMBurnController.IsMaxDamage())
			{
				MainManager.VisualisationManager.VizualizerCombatRange.ReInit(chvi,
					npc.NpcStatusController.GetAimMiddlePosition(), statusControllerTarget.GetAimMiddlePosition(), rangeMaxFinal, false);
				MainManager.VisualisationManager.VizualizerCombatRangeFlightPath.ReInitCombatThrowMaterial(false);
				return jsi.RetInvalidWithMsg(s + JobSelectInfo.MSG_MAX_FIREDAMAGE_REACHED);
			}
		}
		// A container owned by a player can be attacked only when its identity reports
		// IsMainOwner.
		if (isItemContainer && statusControllerTarget.GetNTIdentity().GetAIPlayer().IsPlayer && !statusControllerTarget.GetNTIdentity().IsMainOwner())
		{
			MainManager.VisualisationManager.VizualizerCombatRange.ReInit(chvi,
					npc.NpcStatusController.GetAimMiddlePosition(), statusControllerTarget.GetAimMiddlePosition(), rangeMaxFinal, false);
			MainManager.VisualisationManager.VizualizerCombatRangeFlightPath.ReInitCombatThrowMaterial(false);
			return jsi.RetInvalidWithMsg(s + JobSelectInfo.MSG_NOMAIN);
		}
		if (isEnvironmentObject)
		{
			TerrainTree terrainTree = (statusControllerTarget as TerrainTreeStatusController).TerrainTree;
			if (!npc.NpcItemUseController.IsFireDealingWeaponEquiped())
			{
				MainManager.VisualisationManager.VizualizerCombatRange.ReInit(chvi,
					npc.NpcStatusController.GetAimMiddlePosition(), statusControllerTarget.GetAimMiddlePosition(), rangeMaxFinal, false);
				MainManager.VisualisationManager.VizualizerCombatRangeFlightPath.ReInitCombatThrowMaterial(false);
				return jsi.RetInvalidWithMsg(s + JobSelectInfo.MSG_NOT_POSSIBLE);
			}
			if (terrainTree.TerrainTreeStatusController.IsBurning())
			{
				MainManager.VisualisationManager.VizualizerCombatRange.ReInit(chvi,
					npc.NpcStatusController.GetAimMiddlePosition(), statusControllerTarget.GetAimMiddlePosition(), rangeMaxFinal, false);
				MainManager.VisualisationManager.VizualizerCombatRangeFlightPath.ReInitCombatThrowMaterial(false);
				return jsi.RetInvalidWithMsg(s + JobSelectInfo.MSG_ALREADY_BURNS);
			}
			if (terrainTree.IsBurned())
			{
				MainManager.VisualisationManager.VizualizerCombatRange.ReInit(chvi,
					npc.NpcStatusController.GetAimMiddlePosition(), statusControllerTarget.GetAimMiddlePosition(), rangeMaxFinal, false);
				MainManager.VisualisationManager.VizualizerCombatRangeFlightPath.ReInitCombatThrowMaterial(false);
				return jsi.RetInvalidWithMsg(s + JobSelectInfo.MSG_ALREADY_BURNED);
			}
		}
		if (noAmmo)
		{
			MainManager.VisualisationManager.VizualizerCombatRange.ReInit(chvi,
					npc.NpcStatusController.GetAimMiddlePosition(), statusControllerTarget.GetAimMiddlePosition(), rangeMaxFinal, false);
			MainManager.VisualisationManager.VizualizerCombatRangeFlightPath.ReInitCombatThrowMaterial(false);
			return jsi.RetInvalidWithMsg(s + JobSelectInfo.MSG_NOAMMO);
		}
		if (!inRange)
		{
			MainManager.VisualisationManager.VizualizerCombatRange.ReInit(chvi,
					npc.NpcStatusController.GetAimMiddlePosition(), statusControllerTarget.GetAimMiddlePosition(),
					CombatManager.GetFinalMaxRange(npc, npc.CreatureCombatController.CombatInfoRangeFinal.RangeMax), false);
			MainManager.VisualisationManager.VizualizerCombatRangeFlightPath.ReInitCombatThrowMaterial(false);
			return jsi.RetInvalidWithMsg(s + JobSelectInfo.MSG_NOT_IN_RANGE(CombatManager.GetFinalMaxRange(npc, npc.CreatureCombatController.CombatInfoRangeFinal.RangeMax), npc));
		}
		if (!inVisble)
		{
			MainManager.VisualisationManager.VizualizerCombatRange.ReInit(chvi,
					npc.NpcStatusController.GetAimMiddlePosition(), statusControllerTarget.GetAimMiddlePosition(),
					distToTarget, false);
			MainManager.VisualisationManager.VizualizerCombatRangeFlightPath.ReInitCombatThrowMaterial(false);
			return jsi.RetInvalidWithMsg(s + JobSelectInfo.MSG_NOT_VISIBLE);
		}
		if (flightPathInvalid)
		{
			MainManager.VisualisationManager.VizualizerCombatRange.ReInit(chvi,
					npc.NpcStatusController.GetAimMiddlePosition(), statusControllerTarget.GetAimMiddlePosition(),
					rangeMaxFinal, false);
			MainManager.VisualisationManager.VizualizerCombatRangeFlightPath.ReInitCombatThrowMaterial(false);
			return jsi.RetInvalidWithMsg(s + JobSelectInfo.MSG_FLIGHTPATH_BLOCKED);
		}

		// A hit chance below certain is appended as a coloured percentage; for example,
		// ChanceOfThroughFinal 0.755 appends (75.50%).
		if (chvi.ChanceOfThroughFinal != 1)
		{
			string hex = ColorUtility.ToHtmlStringRGBA(MainManager.Constants.COLOR_KEY_TEXT);
			s += " <color=#" + hex + "><b>" + "(" + (chvi.ChanceOfThroughFinal * 100).ToString("0.00") + "%)";
		}

		MainManager.VisualisationManager.VizualizerCombatRange.ReInit(chvi,
					npc.NpcStatusController.GetAimMiddlePosition(), statusControllerTarget.GetAimMiddlePosition(), distToTarget, true);

		// Player-ordered shots are taken from the colonist's current block, never from a position
		// it walks to.
		TYPE type = statusControllerTarget.IsImmobilized() ? TYPE.EXECUTE : TYPE.COMBAT;
		jsi.NTS = CreateNTS(npc, terrainBlock, statusControllerTarget, type, JOB_TYPE.NORMAL, AITameManager.TRUST_ACTION_TYPE.NULL, 0, endRotation);
		return jsi.RetValidWithMsg(s);
	}

	/// <summary>
	/// Builds up to three animal command options for the same target: normal, heavy and static
	/// heavy ranged attacks. Null results are skipped. An animal not in combat state gets an empty
	/// list. The returned list is the shared static jobSelectInfos, cleared on each call, so a
	/// caller must copy it before calling again.
	/// </summary>
	public static List<JobSelectInfo> CreateJobSelectInfoAnimalCommands(Animal animal, StatusController statusControllerTarget, float endRotation = -1)
	{
		jobSelectInfos.Clear();
		JobSelectInfo jsi = JobSelectInfo.Null();
		if (!animal.CreatureCombatController.IsInCombatState)
		{
			return jobSelectInfos;
		}

		jsi = CreateJobSelectInfoAnimalCommand(animal, statusControllerTarget, JOB_TYPE.ANIMALCOMMAND, AITameManager.TRUST_ACTION_TYPE.COMMAND_ATTACK_RANGE, -1);
		if (!jsi.IsNull)
		{
			jobSelectInfos.Add(jsi);
		}
		jsi = CreateJobSelectInfoAnimalCommand(animal, statusControllerTarget, JOB_TYPE.ANIMALCOMMAND, AITameManager.TRUST_ACTION_TYPE.COMMAND_ATTACK_RANGE_HEAVY0, -1);
		if (!jsi.IsNull)
		{
			jobSelectInfos.Add(jsi);
		}
		jsi = CreateJobSelectInfoAnimalCommand(animal, statusControllerTarget, JOB_TYPE.ANIMALCOMMAND, AITameManager.TRUST_ACTION_TYPE.COMMAND_ATTACK_RANGE_STATICHEAVY0, -1);
		if (!jsi.IsNull)
		{
			jobSelectInfos.Add(jsi);
		}
		return jobSelectInfos;
	}

	/// <summary>
	/// Shared result buffer for CreateJobSelectInfoAnimalCommands; its contents are replaced on
	/// every call.
	/// </summary>
	static List<JobSelectInfo> jobSelectInfos = new List<JobSelectInfo>();

	/// <summary>
	/// Select info for one animal command. After basic target checks and the weapon interaction
	/// check, only creature targets qualify. A target owned by a player must share the animal's
	/// owner, and the owning colonist must be alive, have the killer trait and not be the target
	/// itself; such orders get an owner-trait note. CheckAnimalCommandInfo then decides
	/// availability, and its icons and message replace the defaults before the range checks run.
	/// </summary>
	public static JobSelectInfo CreateJobSelectInfoAnimalCommand(Animal animal, StatusController statusControllerTarget, JOB_TYPE jobType, AITameManager.TRUST_ACTION_TYPE trustActionType, float endRotation = -1)
	{
		JobSelectInfo jsi = new JobSelectInfo(NpcJobInfo);
		StatusController statusControllerOworner = Creature.TryGetStatusControllerOfCreature(animal);
		if (!animal.CreatureCombatController.IsRangeAttack() || statusControllerOworner == statusControllerTarget
			|| statusControllerTarget == null || statusControllerTarget.IsDead() || statusControllerTarget.IsBlockedAll()
			|| statusControllerTarget.IsInJump())
		{
			return jsi.RetNull();
		}
		if (!JVF.CheckNpcInteractionWeaponInvalid(animal, statusControllerTarget, ref JVF.DEAD_INVALID))
		{
			return jsi.RetNull();
		}
		if (!(statusControllerTarget is CreatureStatusController))
		{
			return jsi.RetNull();
		}
		string targetName = statusControllerTarget.GetName();
		string s = LanguageManager.ReplaceValues(LanguageManager.GetEntry("colonist_job_combatrange_shoot_command"), new string[] { targetName });

		bool hasToBeExecute = false;
		if (!DebugSettings.IS_ALLOWED_ATTACK_OWN_COLONISTS && statusControllerTarget is CreatureStatusController)
		{
			bool targetIsPlayer = AIPlayerManager.IsPlayer(statusControllerTarget.GetNTIdentity().OwnerID);
			bool targetIsSameOwner = animal.NTIdentity.OwnerID == statusControllerTarget.GetNTIdentity().OwnerID;
			if (targetIsPlayer)
			{
				if (!targetIsSameOwner)
				{
					return jsi.RetNull();
				}

				Npc npc = animal.AnimalStatusController.StatusTameController.NpcOwner;
				if (npc == null || npc.NpcStatusController.IsDead())
				{
					return jsi.RetNull();
				}
				if (!NpcTraitManager.CheckTraitKiller(npc))
				{
					return jsi.RetNull();
				}
				if (statusControllerTarget.ReferencedObject == npc)
				{
					return jsi.RetNull();
				}

				hasToBeExecute = true;
			}
		}

		// A NULL code returns a null result, so no option is shown. The codes checked below return
		// invalid options with a reason.
		AITameManager.AnimalCommandInfoStruct animalCommandInfo = AITameManager.CheckAnimalCommandInfo(animal, trustActionType, animal.NTIdentity.OwnerID, animal.AnimalMoveController.GetCurrentTerrainBlock());
		if (animalCommandInfo.AnimalCommandInvalid == AITameManager.ANIMAL_COMMAND_INVALID.NULL)
		{
			return jsi.RetNull();
		}

		s = LanguageManager.ReplaceValues(LanguageManager.GetEntry(animalCommandInfo.NpcTrustAction.CommandMsg), new string[] { targetName });
		if (statusControllerTarget.IsImmobilized())
		{
			s = LanguageManager.ReplaceValues(LanguageManager.GetEntry("colonist_job_combatmelee_execute_command"), new string[] { targetName });
		}
		if (hasToBeExecute)
		{
			s += JobSelectInfo.MSG_OWNER_HAS_TRAIT(NpcTraitManager.TRAIT_TYPE.KILLER);
		}
		jsi.JobInfo = jsi.JobInfo.GetCustomCopy(animalCommandInfo.NpcTrustAction.IconCommandValid, animalCommandInfo.NpcTrustAction.IconCommandInvalid);

		if (animalCommandInfo.AnimalCommandInvalid == AITameManager.ANIMAL_COMMAND_INVALID.TO_LOW_ACTION_POINTS)
		{
			return jsi.RetInvalidWithMsg(s + JobSelectInfo.MSG_ACTIONPOINTS_NOTENOUGH(animalCommandInfo.FullActionPoints, animalCommandInfo.RequiredActionPoints));
		}
		if (animalCommandInfo.AnimalCommandInvalid == AITameManager.ANIMAL_COMMAND_INVALID.OUT_OF_COLONISTRANGE_START)
		{
			return jsi.RetInvalidWithMsg(s + JobSelectInfo.MSG_ANIMALCOMMAND_COLONISTRANGESTART);
		}
		if (animalCommandInfo.AnimalCommandInvalid == AITameManager.ANIMAL_COMMAND_INVALID.OUT_OF_COLONISTRANGE_END)
		{
			return jsi.RetInvalidWithMsg(s + JobSelectInfo.MSG_ANIMALCOMMAND_COLONISTRANGEEND);
		}
		if (animalCommandInfo.AnimalCommandInvalid == AITameManager.ANIMAL_COMMAND_INVALID.STILL_ACTIVE)
		{
			return jsi.RetInvalidWithMsg(s + JobSelectInfo.MSG_ALREADY_ACTIVE + JobSelectInfo.MSG_TIMER(animalCommandInfo.TimeLeft));
		}
		else
		{
			s += JobSelectInfo.MSG_ACTIONPOINTS(animalCommandInfo.RequiredActionPoints);
		}

		bool isEnvironmentObject = statusControllerTarget is TerrainTreeStatusController;
		bool noAmmo = CombatManager.CheckAmmoEmpty(animal);
		bool inRange = CombatManager.IsStatusControllerInRange(
			animal.AnimalStatusController, statusControllerTarget, CombatManager.GetFinalMaxRange(animal, animal.CreatureCombatController.CombatInfoRangeFinal.RangeMax));
		bool inVisble = CombatManager.IsStatusControllerVisibleRayCastAll(
			animal.AnimalStatusController, statusControllerTarget, out float distToTarget, animal.NTIdentity.OwnerID, animal.CreatureCombatController.CombatViewController.CollidersdIgnoreRayCast);
		float rangeMaxFinal = inRange ? distToTarget : CombatManager.GetFinalMaxRange(animal, animal.CreatureCombatController.CombatInfoRangeFinal.RangeMax);
		CombatManager.CombatHitVizualizeInfo chvi = CombatManager.IsHitCover(animal.AnimalStatusController, statusControllerTarget, rangeMaxFinal,
			animal.NTIdentity.OwnerID, animal.CreatureCombatController.CombatViewController.CollidersdIgnoreRayCast);
		MainManager.VisualisationManager.VizualizerCombatRange.ReInit(chvi,
			animal.AnimalStatusController.GetAimMiddlePosition(), statusControllerTarget.GetAimMiddlePosition(), distToTarget, true);

		TerrainBlock terrainBlock = animal.AnimalMoveController.GetCurrentTerrainBlock();
		if (terrainBlock == null) return jsi.RetInvalidWithMsg(s + JobSelectInfo.MSG_NOPATH);
		if (isEnvironmentObject)
		{
			MainManager.VisualisationManager.VizualizerCombatRange.ReInit(chvi,
					animal.AnimalStatusController.GetAimMiddlePosition(), statusControllerTarget.GetAimMiddlePosition(),
					rangeMaxFinal, false);
			return jsi.RetInvalidWithMsg(s + JobSelectInfo.MSG_NOT_POSSIBLE);
		}
		if (noAmmo)
		{
			MainManager.VisualisationManager.VizualizerCombatRange.ReInit(chvi,
					animal.AnimalStatusController.GetAimMiddlePosition(), statusControllerTarget.GetAimMiddlePosition(),
					rangeMaxFinal, false);
			return jsi.RetInvalidWithMsg(s + JobSelectInfo.MSG_NOAMMO);
		}
		if (!inRange)
		{
			MainManager.VisualisationManager.VizualizerCombatRange.ReInit(chvi,
					animal.AnimalStatusController.GetAimMiddlePosition(), statusControllerTarget.GetAimMiddlePosition(),
					CombatManager.GetFinalMaxRange(animal, animal.CreatureCombatController.CombatInfoRangeFinal.RangeMax), false);
			return jsi.RetInvalidWithMsg(s + JobSelectInfo.MSG_NOT_IN_RANGE(CombatManager.GetFinalMaxRange(animal, animal.CreatureCombatController.CombatInfoRangeFinal.RangeMax)));
		}
		if (!inVisble)
		{
			MainManager.VisualisationManager.VizualizerCombatRange.ReInit(chvi,
					animal.AnimalStatusController.GetAimMiddlePosition(), statusControllerTarget.GetAimMiddlePosition(),
					distToTarget, false);
			return jsi.RetInvalidWithMsg(s + JobSelectInfo.MSG_NOT_VISIBLE);
		}

		if (chvi.ChanceOfThroughFinal != 1)
		{
			string hex = ColorUtility.ToHtmlStringRGBA(MainManager.Constants.COLOR_KEY_TEXT);
			s += " <color=#" + hex + "><b>" + "(" + (chvi.ChanceOfThroughFinal * 100).ToString("0.00") + "%)";
		}

		MainManager.VisualisationManager.VizualizerCombatRange.ReInit(chvi,
					animal.AnimalStatusController.GetAimMiddlePosition(), statusControllerTarget.GetAimMiddlePosition(), distToTarget, true);

		// The command's jobType and trustActionType stay in the message so ReInit can charge the
		// action points. Avoid-fire is always off for commands.
		TYPE type = statusControllerTarget.IsImmobilized() ? TYPE.EXECUTE : TYPE.COMBAT;
		jsi.NTS = CreateNTS(animal, terrainBlock, statusControllerTarget, type, jobType, trustActionType, 0, endRotation, false);
		return jsi.RetValidWithMsg(s);
	}

	/// <summary>
	/// Summary entry for a squad order. It shows the number of valid jobs against the total, and
	/// counts as valid when any squad job is valid.
	/// </summary>
	public static JobSelectInfo CreateJobSelectInfoSquad(JobSelectInfoSquad j)
	{
		JobSelectInfo jsi = new JobSelectInfo(NpcJobInfo);
		string s = LanguageManager.GetEntryAndReplaceValues("colonist_job_command_squad", new string[]
			{j.GetValidJobs().ToString(), j.GetAllJobs().ToString(), LanguageManager.GetEntry("colonist_job_combatrange_all_command")});
		return jsi.RetSquad(s, j.IsAnyJobValid());
	}

	/// <summary>
	/// Packs a job request into the network init message. The enums are narrowed to bytes, the
	/// target is stored by its network identity ID, and the creature and block go into the nested
	/// init through ConvertFrom together with endRotation, which defaults to -1.
	/// </summary>
	public static NTS_NpcJobCombatRangeInit CreateNTS(Creature creature, TerrainBlock terrainBlockTarget, StatusController statusControllerTarget,
		TYPE type, JOB_TYPE jobType, AITameManager.TRUST_ACTION_TYPE trustActionType, int randomSeed, float endRotation = -1, bool isAvoidFire = false)
	{
		return new NTS_NpcJobCombatRangeInit()
		{
			NTS_NpcJobNpcInit = NTS_CreatureJobNpcInit.ConvertFrom(creature, terrainBlockTarget, endRotation),
			NTIdentityIDTarget = statusControllerTarget.GetNTIdentity().ID,
			Type = (byte)type,
			JobType = (byte)jobType,
			TrustActionType = (byte)trustActionType,
			RandomSeed = randomSeed,
			IsAvoidFire = isAvoidFire
		};
	}

	public static void LockNTS(NTS_NpcJobCombatRangeInit nts, bool isLock)
	{
		Npc npc = NTIdentityManager.GetObjectAs<Npc>(nts.NTS_NpcJobNpcInit.NTIdentityID);
	}

	/// <summary>
	/// Snapshot for save games. The target is written as its network identity ID, and Load resolves
	/// that ID back to a status controller.
	/// </summary>
	public SaveNpcJobCombatRange Save()
	{
		return new SaveNpcJobCombatRange
		{
			ProgressState = ProgressState,
			NTIdentiyTarget = StatusControllerTarget.GetNTIdentity().ID,
			Type = Type,
			JobType = JobType,
			TrustActionType = TrustActionType,
			IsAvoidFire = IsAvoidFire,
			SaveCombatHuntController = CombatHuntController.Save()
		};
	}
}
