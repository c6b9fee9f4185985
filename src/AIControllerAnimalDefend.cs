/*
 * Runs a herd of creatures that first defends, may switch to attacking one NPC player, and finally
 * leaves the map. The controller's STATE moves from DEFEND to ATTACK to OVER, or from DEFEND
 * straight to OVER. Each creature's JOB_STATE, target block and check block live in
 * AICCreatureStateController. Attack starts on the server through CheckTriggerAttack or
 * TryAddDamageDealerInfo, which send an event that every peer then applies in
 * StartFromAttackEvent. Only the server picks jobs, through SeachNewJobForServer, which goes down
 * a fixed order of attempts. Save and Load turn object references into identity IDs and back.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class AIControllerAnimalDefend : AIControllerBase
{
	public ItemCreature ItemAnimal;
	public AIPlayer AIPlayerThis;
	/// <summary>
	/// Target player for attack jobs and GetAIPlayerIDTarget. It is set in Init and replaced
	/// whenever an attack starts, so it must be non-null before those calls.
	/// </summary>
	private AIPlayer AIPlayerDefaultTarget;
	/// <summary>
	/// Herd members in the order they were added. AddMember does not check for duplicates.
	/// RemoveSomething removes entries, and an empty list makes IsDestoyed return true.
	/// </summary>
	public List<Creature> Creatures = new List<Creature>();
	public Creature CreatureAlpha;
	public TerrainBlock TerrainBlockTarget;
	public TerrainBlock TerrainBlockTargetAttack;
	/// <summary>
	/// Init never sets this, so a new controller starts in DEFEND, the first enum value.
	/// </summary>
	public AIControllerAnimalDefend.STATE State;
	public AIControllerAnimalDefend.TYPE Type;
	/// <summary>
	/// In this class it is only saved and restored.
	/// </summary>
	public int EquipmentPoints;
	public int CurrentSeed;
	public bool IsDefendEventFailed;
	public bool IsAttackEventFailed;
	/// <summary>
	/// Recomputed by UpdateServer while in ATTACK.
	/// </summary>
	public bool IsAttackEventSuccess;
	public AICCreatureStateController AICCreatureStateController = new AICCreatureStateController();
	public AICAttackTargetsController AICAttackTargetsController = new AICAttackTargetsController();
	/// <summary>
	/// Holds -1 until StartFromMainEventDefend stores the linked event's ID. The attack ID does the
	/// same with StartFromAttackEvent.
	/// </summary>
	public int AIEventIDDefend = -1;
	public int AIEventIDAttack = -1;
	public AIAnimalDefendCreateInfoContainer AIAnimalDefendCreateInfoContainer;
	public int AIInfoIndex;
	public AIPlayer GetAIPlayerDefaultTarget()
	{
		return this.AIPlayerDefaultTarget;
	}

	public override int GetAIPlayerIDTarget()
	{
		return this.GetAIPlayerDefaultTarget().OwnerID;
	}

	public AIAnimalDefendCreateInfo GetAIInfo()
	{
		// Requires the container to be set and AIInfoIndex to be a valid index. Every tuning value
		// below comes through this call.
		return this.AIAnimalDefendCreateInfoContainer.AIAnimalDefendCreateInfos[this.AIInfoIndex];
	}

	public void Init(AIControllerAnimalDefend.TYPE type, AIPlayer aiPlayerThis, AIPlayer aiPlayerTarget, AIAnimalDefendCreateInfoContainer aiInfoContainer, int aiInfoIndex, ItemCreature itemAnimal, TerrainBlock terrainBlockTarget, int currentSeed)
	{
		this.Type = type;
		this.AIPlayerThis = aiPlayerThis;
		this.AIPlayerDefaultTarget = aiPlayerTarget;
		this.AIAnimalDefendCreateInfoContainer = aiInfoContainer;
		this.AIInfoIndex = aiInfoIndex;
		this.ItemAnimal = itemAnimal;
		this.TerrainBlockTarget = terrainBlockTarget;
		this.CurrentSeed = currentSeed;
	}

	public SaveAIControllerAnimalDefend Save()
	{
		// References are stored as IDs so Load can resolve them again. Creatures become identity
		// IDs, the item becomes its item ID, and the container becomes its key.
		SaveAIControllerAnimalDefend saveAIControllerAnimalDefend = new SaveAIControllerAnimalDefend();
		saveAIControllerAnimalDefend.State = this.State;
		saveAIControllerAnimalDefend.Type = this.Type;
		saveAIControllerAnimalDefend.NTIdentityIDAlpha = NTIdentityManager.GetIDOfObject(this.CreatureAlpha);
		saveAIControllerAnimalDefend.AIPlayerThisID = this.AIPlayerThis.OwnerID;
		saveAIControllerAnimalDefend.AIPlayerTargetID = this.AIPlayerDefaultTarget.OwnerID;
		saveAIControllerAnimalDefend.NTIdentityIdsCreatures = new int[this.Creatures.Count];
		for (int i = 0; i < this.Creatures.Count; i++)
		{
			saveAIControllerAnimalDefend.NTIdentityIdsCreatures[i] = this.Creatures[i].NTIdentity.ID;
		}
		saveAIControllerAnimalDefend.ItemIDAnimal = this.ItemAnimal.PSIItem.ID;
		saveAIControllerAnimalDefend.TerrainBlockTarget = NTIdentityManager.GetTerrainBlockNTID(this.TerrainBlockTarget);
		saveAIControllerAnimalDefend.TerrainBlockTargetAttack = NTIdentityManager.GetTerrainBlockNTID(this.TerrainBlockTargetAttack);
		saveAIControllerAnimalDefend.EquipmentPoints = this.EquipmentPoints;
		saveAIControllerAnimalDefend.CurrentSeed = this.CurrentSeed;
		saveAIControllerAnimalDefend.AIEventIDDefend = this.AIEventIDDefend;
		saveAIControllerAnimalDefend.AIEventIDAttack = this.AIEventIDAttack;
		saveAIControllerAnimalDefend.IsDefendEventFailed = this.IsDefendEventFailed;
		saveAIControllerAnimalDefend.IsAttackEventFailed = this.IsAttackEventFailed;
		saveAIControllerAnimalDefend.IsAttackEventSuccess = this.IsAttackEventSuccess;
		saveAIControllerAnimalDefend.AIAnimalDefendCreateInfoContainer = this.AIAnimalDefendCreateInfoContainer.KeyThis;
		saveAIControllerAnimalDefend.AIInfoIndex = this.AIInfoIndex;
		saveAIControllerAnimalDefend.AICCreatureStateController = this.AICCreatureStateController.Save();
		saveAIControllerAnimalDefend.AICAttackTargetsController = this.AICAttackTargetsController.Save();
		// Passes the filled object to the Save overload that takes it, so fields held in that
		// overload are written too.
		this.Save(saveAIControllerAnimalDefend);
		return saveAIControllerAnimalDefend;
	}

	public void Load(SaveAIControllerAnimalDefend save)
	{
		// Base state is restored before any field of this class.
		base.Load(save);
		this.State = save.State;
		this.Type = save.Type;
		this.CreatureAlpha = NTIdentityManager.GetObjectAs<Creature>(save.NTIdentityIDAlpha);
		this.ItemAnimal = ItemDataBase.GetItemByID<ItemCreature>(save.ItemIDAnimal);
		this.TerrainBlockTarget = NTIdentityManager.GetObjectAs<TerrainBlock>(save.TerrainBlockTarget);
		this.TerrainBlockTargetAttack = NTIdentityManager.GetObjectAs<TerrainBlock>(save.TerrainBlockTargetAttack);
		this.EquipmentPoints = save.EquipmentPoints;
		this.CurrentSeed = save.CurrentSeed;
		// Owner IDs go through the load mapping before lookup, because saved owner IDs may differ
		// from the current ones.
		this.AIPlayerThis = AIPlayerManager.GetAIPlayer(NTSettings.GetLoadMappedOwnerID(save.AIPlayerThisID));
		this.AIPlayerDefaultTarget = AIPlayerManager.GetAIPlayer(NTSettings.GetLoadMappedOwnerID(save.AIPlayerTargetID));
		this.AIAnimalDefendCreateInfoContainer = AINpcCreateManager.GetAIAnimalDefendCreateInfoContainerByKey(save.AIAnimalDefendCreateInfoContainer);
		this.AIInfoIndex = save.AIInfoIndex;
		this.AICCreatureStateController.Load(save.AICCreatureStateController);
		this.AICAttackTargetsController.Load(save.AICAttackTargetsController);
		// Creature IDs that no longer resolve are skipped, so the herd can come back smaller.
		// Resolved creatures are appended, not swapped in, and each is pointed back at this
		// controller.
		for (int i = 0; i < save.NTIdentityIdsCreatures.Length; i++)
		{
			Creature creature = NTIdentityManager.GetObjectAs<Creature>(save.NTIdentityIdsCreatures[i]);
			if (!(creature == null))
			{
				this.Creatures.Add(creature);
				creature.AIController = this;
				creature.UpdateUI();
			}
		}
		this.AIEventIDDefend = save.AIEventIDDefend;
		this.AIEventIDAttack = save.AIEventIDAttack;
		this.IsDefendEventFailed = save.IsDefendEventFailed;
		this.IsAttackEventFailed = save.IsAttackEventFailed;
		this.IsAttackEventSuccess = save.IsAttackEventSuccess;
	}

	public override int GetLevel()
	{
		return this.GetAIInfo().Level;
	}

	public void UpdateServer()
	{
		// Does work only in ATTACK. The recheck timer advances on every call, and only when
		// CheckWithReset reports the interval has passed does success get recomputed.
		if (this.State == AIControllerAnimalDefend.STATE.ATTACK)
		{
			this.AICAttackTargetsController.NTTimerRecheck.Update();
			float immobilizedFactor = AIF.CaluclateAIPlayerImmobilizedFactor(this.GetAIPlayerIDTarget());
			if (!this.AICAttackTargetsController.NTTimerRecheck.CheckWithReset())
			{
				return;
			}
			// Success needs an exact factor of 1. For example, 0.99 leaves the attack
			// unsuccessful.
			this.IsAttackEventSuccess = (immobilizedFactor == 1f);
		}
	}

	public void UpdateClient()
	{
	}

	public override void AddMember(object referencedobject)
	{
		// The cast throws for anything that is not a Creature. New members always start in the
		// DEFEND job state.
		Creature creature = (Creature)referencedobject;
		this.Creatures.Add(creature);
		this.AICCreatureStateController.AddEntry<AIControllerAnimalDefend.JOB_STATE>(creature, AIControllerAnimalDefend.JOB_STATE.DEFEND);
	}

	public void LinkMember(object referencedobject, TerrainBlock t)
	{
		// Both blocks are set to the same block. DEFEND jobs watch around the check block, while
		// ATTACK and OVER jobs use the target block, which attack logic can later move.
		this.AICCreatureStateController.SetTerrainBlockTarget((Creature)referencedobject, t);
		this.AICCreatureStateController.SetTerrainBlockCheck((Creature)referencedobject, t);
	}

	public void AddAnimalAfter(Animal animal, float normalizedTime)
	{
		animal.UpdateUI();
		// The animal starts its rise-from-underground animation partway through, at the given
		// normalized time.
		animal.AnimalAnimationContoller.SetInstantFromUnderGroundWithOffset(animal.AnimalAnimationContoller.GetFromUnderGroundIndex(), normalizedTime);
	}

	public void CaluclateEventUpdateDefendInfo()
	{
		bool allDestroyed = true;
		bool allImmobilized = true;
		foreach (Creature creature in this.Creatures)
		{
			allDestroyed = false;
			CreatureStatusController creatureStatusController = Creature.TryGetStatusControllerOfCreature(creature);
			if (!creatureStatusController.IsImmobilized())
			{
				allImmobilized = false;
			}
		}
		// An empty herd never clears allDestroyed, so it counts as failed; otherwise the event
		// fails only when every creature is immobilized. For example, 3 creatures with 2
		// immobilized is not failed, and 3 of 3 immobilized is failed.
		this.IsDefendEventFailed = (allDestroyed || allImmobilized);
	}

	public void CaluclateEventUpdateAttackInfo()
	{
		bool allDestroyed = true;
		bool allImmobilized = true;
		foreach (Creature creature in this.Creatures)
		{
			allDestroyed = false;
			CreatureStatusController creatureStatusController = Creature.TryGetStatusControllerOfCreature(creature);
			if (!creatureStatusController.IsImmobilized())
			{
				allImmobilized = false;
			}
		}
		// Same rule as the defend check, but it writes the attack flag. An empty herd or a fully
		// immobilized herd fails.
		this.IsAttackEventFailed = (allDestroyed || allImmobilized);
	}

	public void StartFromMainEventDefend(AIEvent linkedAIEvent, long timeStamp)
	{
		// Only the event ID and the creatures' UI change. State stays as it was, DEFEND for a
		// fresh controller.
		this.AIEventIDDefend = linkedAIEvent.EventID;
		foreach (Creature creature in this.Creatures)
		{
			creature.UpdateUI();
		}
	}

	public void StopFromEventDefend()
	{
		// The state guard stops a defend-event stop from ending an attack. StartAttackEventServer
		// sets ATTACK before it removes the defend event, so any stop that follows finds ATTACK
		// and returns.
		if (this.State != AIControllerAnimalDefend.STATE.DEFEND)
		{
			return;
		}
		this.SetEventOver();
	}

	public void StopFromEventAttack()
	{
		if (this.State != AIControllerAnimalDefend.STATE.ATTACK)
		{
			return;
		}
		this.SetEventOver();
	}

	private void SetEventOver()
	{
		this.State = AIControllerAnimalDefend.STATE.OVER;
		// Loops over a copy so the loop stays valid even if a call inside changes Creatures.
		List<Creature> list = new List<Creature>(this.Creatures);
		foreach (Creature creature in list)
		{
			// Job state changes on every peer. The leave block, the after-over flag and the job
			// search happen only on the server.
			this.AICCreatureStateController.ChangeState<AIControllerAnimalDefend.JOB_STATE>(creature, AIControllerAnimalDefend.JOB_STATE.LEAVEMAP);
			if (NTSettings.IsServer())
			{
				TerrainBlock terrainBlockLeaveMapCreature = AIMF.GetTerrainBlockLeaveMapCreature(creature);
				// If no leave block is found, the creature keeps its current blocks.
				if (terrainBlockLeaveMapCreature != null)
				{
					this.AICCreatureStateController.SetTerrainBlocksAll(creature, terrainBlockLeaveMapCreature);
				}
				creature.AICVars.IsAfterEventOver = true;
				this.SeachNewJobForServer(creature);
			}
		}
	}

	public bool CheckTriggerAttack(TerrainBlock t, int aiPlayerIDTarget)
	{
		// Only a controller still in DEFEND can be triggered.
		if (this.State == AIControllerAnimalDefend.STATE.ATTACK || this.State == AIControllerAnimalDefend.STATE.OVER)
		{
			return false;
		}
		AIPlayer aiplayer = AIPlayerManager.GetAIPlayer(aiPlayerIDTarget);
		// Targets that are not NPC players never trigger an attack. The player is looked up before
		// the null check on t.
		if (!aiplayer.IsNpcPlayer)
		{
			return false;
		}
		if (t == null)
		{
			return false;
		}
		bool creatureInRange = false;
		float triggerRangeCutTree = this.GetAIInfo().TriggerRangeCutTree;
		foreach (Creature creature in this.Creatures)
		{
			CreatureStatusController creatureStatusController = Creature.TryGetStatusControllerOfCreature(creature);
			if (!(creatureStatusController == null))
			{
				// Creatures without a status controller, and immobilized or dead ones, never count
				// as in range.
				if (!creatureStatusController.IsImmobilized() && !creatureStatusController.IsDead())
				{
					// Distances are compared squared, which avoids a square root. For example,
					// with a range of 10, a creature 8 units away gives 64 < 100 and triggers, and
					// one 12 away gives 144 and does not.
					if ((creature.transform.position - TF.GetTerrainBlockGlobalTopMiddlePosition(t)).sqrMagnitude < triggerRangeCutTree * triggerRangeCutTree)
					{
						creatureInRange = true;
						break;
					}
				}
			}
		}
		if (!creatureInRange)
		{
			return false;
		}
		// Returns true even on a non-server peer, where StartAttackEventServer does nothing.
		this.StartAttackEventServer(aiPlayerIDTarget);
		return true;
	}

	public void StartAttackEventServer(int aiPlayerIDTarget)
	{
		if (!NTSettings.IsServer())
		{
			return;
		}
		// State and target are set before the defend event is removed, so the defend stop guard
		// sees ATTACK.
		this.State = AIControllerAnimalDefend.STATE.ATTACK;
		this.AIPlayerDefaultTarget = AIPlayerManager.GetAIPlayer(aiPlayerIDTarget);
		AIEventManager.NT_AIEventRemoveServer(this.AIEventIDDefend, AIEvent.REMOVE_REASON.OVER);
		// Sending the attack event leads each peer into StartFromAttackEvent, which does the
		// per-creature switch.
		AIEventManager.NT_SendAIEventAnimalDefendAttackServer(this, aiPlayerIDTarget);
	}

	public void StartFromAttackEvent(AIEvent linkedAIEvent, long timeStamp, int aiPlayerIDTarget)
	{
		this.AIEventIDAttack = linkedAIEvent.EventID;
		this.AIPlayerDefaultTarget = AIPlayerManager.GetAIPlayer(aiPlayerIDTarget);
		// Attackers are regrouped under the AI player with owner ID 101, and each creature's owner
		// is reassigned to it below.
		this.AIPlayerThis = AIPlayerManager.GetAIPlayer(101);
		this.State = AIControllerAnimalDefend.STATE.ATTACK;
		List<Creature> list = new List<Creature>(this.Creatures);
		foreach (Creature creature in list)
		{
			this.AICCreatureStateController.ChangeState<AIControllerAnimalDefend.JOB_STATE>(creature, AIControllerAnimalDefend.JOB_STATE.ATTACK);
			NpcManager.ReAssignAnimalOwner(creature, this.AIPlayerThis.OwnerID);
			CreatureCombatController creatureCombatController = Creature.TryGetCombatControllerOfCreature(creature);
			// Combat mode is turned on and the view targets are refreshed first, so the random
			// target pick below uses the current list.
			creatureCombatController.SetCombatState(true);
			creatureCombatController.CombatViewController.UpdateViewControllerTargets();
			creature.UpdateUI();
			if (NTSettings.IsServer())
			{
				MoveController moveController = Creature.TryGetMoveControllerOfCreature(creature);
				// Moves each creature's target block to a valid map point near it, using the
				// target player's owner ID. If none is found, the old target block stays.
				TerrainBlock validAIMapPointInNear = AIMF.GetValidAIMapPointInNear(creature, moveController.GetCurrentTerrainBlock(), moveController.TPNL, this.GetAIPlayerDefaultTarget().OwnerID, 10);
				if (validAIMapPointInNear != null)
				{
					this.AICCreatureStateController.SetTerrainBlockTarget(creature, validAIMapPointInNear);
				}
				// A random visible target gets a direct melee attempt before the general job
				// search runs.
				StatusController randomValueOfList = TRandom.GetRandomValueOfList<StatusController>(creatureCombatController.CombatViewController.StatusControllerTargets);
				if (randomValueOfList != null)
				{
					AIAT.TrySearchMeleeAttackDirectJobServer(creature, randomValueOfList);
				}
				this.SeachNewJobForServer(creature);
			}
		}
	}

	public override void RemoveSomething(object removeObject, long timeStamp)
	{
		// The base handler always runs, even for objects that are not creatures.
		base.RemoveSomething(removeObject, timeStamp);
		if (!(removeObject is Creature))
		{
			return;
		}
		Creature creature = (Creature)removeObject;
		this.Creatures.Remove(creature);
		this.AICCreatureStateController.RemoveEntry(creature);
	}

	public override bool IsDestoyed()
	{
		return this.Creatures.Count == 0;
	}

	public override void Destroy(long timeStamp)
	{
		base.Destroy(timeStamp);
	}

	public override void OnSetAliveCreature(Creature creature, long timeStamp)
	{
		base.OnSetAliveCreature(creature, timeStamp);
		CreatureCombatController creatureCombatController = Creature.TryGetCombatControllerOfCreature(creature);
		creatureCombatController.SetCombatState(true);
		// A revived creature goes straight into combat and is marked as past the event, so the
		// after-over watch in SeachNewJobForServer can claim it.
		creature.AICVars.IsAfterEventOver = true;
		if (NTSettings.IsServer())
		{
			this.SeachNewJobForServer(creature);
		}
	}

	/// <summary>
	/// Tries jobs in a fixed order and stops at the first one created. First comes the after-over
	/// watch, then the branch for the current controller state, then a watch around the check
	/// block, then a plain watch. A creature whose job state does not match the controller state
	/// skips straight to the fallback steps.
	/// </summary>
	public override void SeachNewJobForServer(object referencedObject)
	{
		if (!NTSettings.IsServer())
		{
			return;
		}
		Creature creature = (Creature)referencedObject;
		if (!AICF.AICF_IsJobSearchValid(creature))
		{
			return;
		}
		// Creatures flagged IsAfterEventOver get this watch first, using their job distance.
		if (AICF.AICF_TryAfterOverEventWatch(creature, this.GetJobDistance(creature)))
		{
			return;
		}
		AIControllerAnimalDefend.JOB_STATE state = this.AICCreatureStateController.GetState<AIControllerAnimalDefend.JOB_STATE>(creature);
		if (this.State == AIControllerAnimalDefend.STATE.DEFEND)
		{
			if (state == AIControllerAnimalDefend.JOB_STATE.DEFEND)
			{
				// In defend mode, the creature first tries to meet a want at its current block,
				// then watches around its check block.
				if (AIAT.AIC_GENERAL_TryUpdateWant(creature, Creature.TryGetMoveControllerOfCreature(creature).GetCurrentTerrainBlock(), false))
				{
					return;
				}
				if (AICF.AICF_CreateDefaultJobAroundBlockWatch(creature, this.AICCreatureStateController.GetTerrainBlockCheck(creature), this.GetJobDistance(creature), this.GetJobWaitTime(creature), default(Vector2), false))
				{
					return;
				}
			}
		}
		else if (this.State == AIControllerAnimalDefend.STATE.ATTACK)
		{
			if (state == AIControllerAnimalDefend.JOB_STATE.ATTACK)
			{
				// Attack order: melee AOE, then the default target player through
				// AIC_GENERAL_TryAttackColonist, then that player's build components.
				if (AIAT.AIC_GENERAL_TrySearchMeleeAOEAttack(creature))
				{
					return;
				}
				if (AIAT.AIC_GENERAL_TryAttackColonist(creature, this.GetAIPlayerDefaultTarget(), this.GetJobWaitTime(creature)))
				{
					return;
				}
				Creature c = creature;
				List<int> aiPlayerIDTargets = new List<int>
				{
					this.GetAIPlayerDefaultTarget().OwnerID
				};
				if (AIAT.AIC_GENERAL_TryAttackBuildComponentDefault(c, aiPlayerIDTargets))
				{
					return;
				}
				// Only if every attack attempt fails is the target block checked, and replaced if
				// no path leads to it, before the creature watches around it.
				this.TryResetTerrainBlockTargetAttack(creature);
				if (AICF.AICF_CreateDefaultJobAroundBlockWatch(creature, this.AICCreatureStateController.GetTerrainBlockTarget(creature), this.GetJobDistance(creature), this.GetJobWaitTime(creature), default(Vector2), false))
				{
					return;
				}
			}
		}
		else if (this.State == AIControllerAnimalDefend.STATE.OVER)
		{
			// The leave block may be reset before a leave job is tried. If leaving fails, the
			// creature watches around its target block.
			AICF.AICF_TryResetTerrainBlockLeaveDefault(creature, this.AICCreatureStateController, this.AICCreatureStateController.GetTerrainBlockLeave(creature));
			if (state == AIControllerAnimalDefend.JOB_STATE.LEAVEMAP)
			{
				bool jobCreated = AICF.AICF_TryCreateLeaveJobDefault(creature, this.AICCreatureStateController.GetTerrainBlockLeave(creature));
				if (jobCreated)
				{
					return;
				}
				jobCreated = AICF.AICF_CreateDefaultJobAroundBlockWatch(creature, this.AICCreatureStateController.GetTerrainBlockTarget(creature), this.GetJobDistance(creature), this.GetJobWaitTime(creature), default(Vector2), false);
				if (jobCreated)
				{
					return;
				}
			}
		}
		if (AICF.AICF_CreateDefaultJobAroundBlockWatch(creature, this.AICCreatureStateController.GetTerrainBlockCheck(creature), this.GetJobDistance(creature), this.GetJobWaitTime(creature), default(Vector2), false))
		{
			return;
		}
		// Last resort when no block-based watch could be made.
		AICF.AICF_CreateDefaultJobWatch(creature, this.GetJobDistance(creature), this.GetJobWaitTime(creature), default(Vector2));
	}

	public override bool OnUnHatchServerZ(object removeObject)
	{
		return base.OnUnHatchServerZ(removeObject);
	}

	public override bool OnLeaveMapServerZ(object removeObject)
	{
		return base.OnLeaveMapServerZ(removeObject);
	}

	private void TryResetTerrainBlockTargetAttack(Creature creature)
	{
		// A target block with a valid path is kept as it is.
		if (TerrainPathManager.IsTerrainPathValidOnly(Creature.TryGetMoveControllerOfCreature(creature), this.AICCreatureStateController.GetTerrainBlockTarget(creature)))
		{
			return;
		}
		AIControllerAnimalDefend.JOB_STATE state = this.AICCreatureStateController.GetState<AIControllerAnimalDefend.JOB_STATE>(creature);
		TerrainBlock terrainBlock = null;
		// A new block is chosen only for creatures in the ATTACK job state. Others keep their
		// unreachable target.
		if (state == AIControllerAnimalDefend.JOB_STATE.ATTACK)
		{
			MoveController moveController = Creature.TryGetMoveControllerOfCreature(creature);
			terrainBlock = AIMF.GetValidAIMapPointInNear(creature, moveController.GetCurrentTerrainBlock(), moveController.TPNL, this.GetAIPlayerDefaultTarget().OwnerID, 10);
			if (terrainBlock == null)
			{
				Log.Writeln(Log.ATTSTS, "TerrainBlockTarget = null | cannot set new block");
				return;
			}
			this.AICCreatureStateController.SetTerrainBlockTarget(creature, terrainBlock);
		}
	}

	public float GetJobWaitTime(Creature creature)
	{
		// Draws a random value from the range that GetJobWaitTimeRange chooses for the creature's
		// state.
		return TRandom.Range(this.GetJobWaitTimeRange(creature));
	}

	public Vector2 GetJobWaitTimeRange(Creature creature)
	{
		AIControllerAnimalDefend.JOB_STATE state = this.AICCreatureStateController.GetState<AIControllerAnimalDefend.JOB_STATE>(creature);
		// Static creatures are checked first and get the jump ranges. For example, a static ATTACK
		// creature gets JobWaitTimeJobJumpAttack, never JobWaitTimeAttack. A static LEAVEMAP
		// creature has no jump variant and uses the leave-map range.
		if (state == AIControllerAnimalDefend.JOB_STATE.ATTACK && creature.IsStatic())
		{
			return this.GetAIInfo().JobWaitTimeJobJumpAttack;
		}
		if (state == AIControllerAnimalDefend.JOB_STATE.DEFEND && creature.IsStatic())
		{
			return this.GetAIInfo().JobWaitTimeJobJumpDefend;
		}
		if (state == AIControllerAnimalDefend.JOB_STATE.ATTACK)
		{
			return this.GetAIInfo().JobWaitTimeAttack;
		}
		if (state == AIControllerAnimalDefend.JOB_STATE.DEFEND)
		{
			return this.GetAIInfo().JobWaitTimeDefend;
		}
		if (state == AIControllerAnimalDefend.JOB_STATE.LEAVEMAP)
		{
			return this.GetAIInfo().JobWaitTimeLeaveMap;
		}
		// Reached only for a job state outside the three enum values.
		return this.GetAIInfo().JobWaitTimeDefend;
	}

	public int GetJobDistance(Creature creature)
	{
		AIControllerAnimalDefend.JOB_STATE state = this.AICCreatureStateController.GetState<AIControllerAnimalDefend.JOB_STATE>(creature);
		// Uses the same order as GetJobWaitTimeRange, with the static checks first, so distance
		// and wait time always come from the same case.
		if (state == AIControllerAnimalDefend.JOB_STATE.ATTACK && creature.IsStatic())
		{
			return this.GetAIInfo().JobDistanceJumpAttack;
		}
		if (state == AIControllerAnimalDefend.JOB_STATE.DEFEND && creature.IsStatic())
		{
			return this.GetAIInfo().JobDistanceJumpDefend;
		}
		if (state == AIControllerAnimalDefend.JOB_STATE.ATTACK)
		{
			return this.GetAIInfo().JobDistanceAttack;
		}
		if (state == AIControllerAnimalDefend.JOB_STATE.DEFEND)
		{
			return this.GetAIInfo().JobDistanceDefend;
		}
		if (state == AIControllerAnimalDefend.JOB_STATE.LEAVEMAP)
		{
			return this.GetAIInfo().JobDistanceLeaveMap;
		}
		return this.GetAIInfo().JobDistanceDefend;
	}

	public override List<int> GetCreatureInitIDList()
	{
		// Fills and returns one static list shared by all controllers. The next call on any
		// controller clears it, so callers must copy it if they keep it.
		AIControllerBase.creatureSpawnIdsDontForgetClearAtBegin.Clear();
		foreach (Creature creature in this.Creatures)
		{
			AIControllerBase.creatureSpawnIdsDontForgetClearAtBegin.Add(creature.NTIdentity.ID);
		}
		return AIControllerBase.creatureSpawnIdsDontForgetClearAtBegin;
	}

	private static AIControllerAnimalDefend GetController(object referencedObject)
	{
		// Returns null for any object that is not an Animal, and for animals run by a different
		// controller type.
		Animal animal = referencedObject as Animal;
		if (animal == null)
		{
			return null;
		}
		return animal.AIController as AIControllerAnimalDefend;
	}

	public static bool TrySearchAttackJobMeleeAttackFromMeleeJobServer(Creature creature, StatusController statusControllerTarget)
	{
		bool isMeleeTarget = false;
		// Turret build components are refused outright. Other build components and item containers
		// count as melee targets, and anything else returns false.
		if (statusControllerTarget is BuildComponentStatusController)
		{
			if (((BuildComponentStatusController)statusControllerTarget).ReferencedObject is BuildComponentTurret)
			{
				return false;
			}
			isMeleeTarget = true;
		}
		else if (statusControllerTarget is ItemContainerStatusController)
		{
			isMeleeTarget = true;
		}
		if (!isMeleeTarget)
		{
			return false;
		}
		AIControllerAnimalDefend controller = AIControllerAnimalDefend.GetController(creature);
		// The normal attack search runs only when the creature's controller is this type and in
		// ATTACK.
		return controller != null && controller.State == AIControllerAnimalDefend.STATE.ATTACK && AIAT.TrySearchAttackJobNormalServer(creature);
	}

	public override string GetName()
	{
		return ItemDataBase.TryGetItemNameCombined(this.ItemAnimal);
	}

	public void TryAddDamageDealerInfo(Creature creature, object damageDealer, float damage)
	{
		// Damage counts only while defending. Once attack or over has begun, it is ignored.
		if (this.State != AIControllerAnimalDefend.STATE.DEFEND)
		{
			return;
		}
		AIPlayer aiplayer = AIPlayerManager.GetAIPlayer(NTIdentityManager.GetOwnerIDOfObject(damageDealer));
		// On a FOREST_DEFEND herd, damage from a unit owned by an NPC player makes that player the
		// attack target right away, with no range check.
		if (this.Type == AIControllerAnimalDefend.TYPE.FOREST_DEFEND && aiplayer.IsNpcPlayer)
		{
			this.StartAttackEventServer(aiplayer.OwnerID);
		}
	}

	/// <summary>
	/// Per-creature job state kept in AICCreatureStateController. It differs from STATE, which
	/// belongs to the whole controller.
	/// </summary>
	public enum JOB_STATE
	{
		DEFEND,
		ATTACK,
		LEAVEMAP
	}

	/// <summary>
	/// Controller-wide phase. Shown code only moves it forward, through DEFEND, ATTACK and OVER.
	/// </summary>
	public enum STATE
	{
		DEFEND,
		ATTACK,
		OVER
	}

	public enum TYPE
	{
		FOREST_DEFEND
	}
}
