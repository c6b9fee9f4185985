/*
 * Runs a group of creatures raiding a target AI player. Init or Load sets the owners, the
 * create-info entry and the phase, and AddMember and LinkMember register each creature with the
 * shared creature state controller. SeachNewJobForServer then picks each creature's next job from
 * the controller-wide STATE, the creature's own JOB_STATE and the ATTACK_TYPE.
 * CaluclateEventUpdateAttackInfo sets the failure and success flags, and SetEventOver sends every
 * creature off the map. Job distances and wait times come from the create-info entry chosen by
 * AIInfoIndex, so that entry must resolve before any job search.
 */
using System.Collections.Generic;
using UnityEngine;


public class AIControllerAnimalAttack : AIControllerBase
{
	/// <summary>
	/// Controller-wide phase. SeachNewJobForServer branches on it first, and SetEventOver moves it
	/// to OVER.
	/// </summary>
	public enum STATE
	{
		PREPARE = 0,
		ATTACK = 1,
		OVER = 2,
	}

	public enum PREPARE_TYPE
	{
		DEFAULT = 0,
	}

	/// <summary>
	/// DEFAULT tries colonists of the default target and then any build component. BUILD_COMPONENT
	/// goes for the targets listed in AICAttackTargetsController and counts the event a success
	/// once IsAllDestroyed holds.
	/// </summary>
	public enum ATTACK_TYPE
	{
		DEFAULT = 0,
		BUILD_COMPONENT = 1,
	}

	/// <summary>
	/// Per-creature job kept in AICCreatureStateController. It selects the branch within a STATE
	/// and the job distance and wait time, and AddMember starts every creature in ATTACK.
	/// </summary>
	public enum JOB_STATE
	{
		PREPARE = 0,
		ATTACK = 1,
		LEAVEMAP = 2,
	}

	public ItemCreature ItemAnimal;

	public AIPlayer AIPlayerThis;
	public AIPlayer AIPlayerTarget;

	public STATE State;
	public PREPARE_TYPE PrepareType;
	public ATTACK_TYPE AttackType;

	public List<Creature> Creatures = new List<Creature>();

	/// <summary>
	/// Stays -1 until Init or Load sets it. GetAIInfo indexes the container with it, so it must be
	/// set before any lookup.
	/// </summary>
	public int AIInfoIndex = -1;

	/// <summary>
	/// Written by CaluclateEventUpdateAttackInfo and carried across save and load.
	/// </summary>
	public bool IsEventOverFailed = false;
	public bool IsEventOverSuccess = false;
	public bool IsEventTriggered = false;

	/// <summary>
	/// Keyed by creature and holds its job state plus its target, check and leave blocks. Entries
	/// are added in AddMember and removed in RemoveSomething.
	/// </summary>
	public AICCreatureStateController AICCreatureStateController = new AICCreatureStateController();
	public AICEventTriggerController AICEventTriggerController = new AICEventTriggerController();
	public AICAttackTargetsController AICAttackTargetsController = new AICAttackTargetsController();
	public AICNTUpdateController AICNTUpdateController = new AICNTUpdateController();

	public AIAnimalAttackCreateInfoContainer AIAnimalAttackCreateInfoContainer;


	//INIT
	public AIPlayer GetAIPlayerDefaultTarget()
	{
		return AIPlayerTarget;
	}

	public override int GetAIPlayerIDTarget()
	{
		// Dereferences AIPlayerTarget directly, so this throws while the target is null.
		return GetAIPlayerDefaultTarget().OwnerID;
	}

	public AIAnimalAttackCreateInfo GetAIInfo()
	{
		// With the default index -1 or a null container this throws, so call it only after Init or
		// Load.
		return AIAnimalAttackCreateInfoContainer.AIAnimalAttackCreateInfos[AIInfoIndex];
	}

	/// <summary>
	/// Only stores references and enums. Creatures join later through AddMember, and
	/// build-component targets through InitAsBuildComponentAttack.
	/// </summary>
	public void Init(AIPlayer aiPlayerThis, AIPlayer aiPlayerTarget, AIAnimalAttackCreateInfoContainer aiInfo, int aiInfoIndex, STATE state, PREPARE_TYPE prepareType, ATTACK_TYPE attackType, ItemCreature itemAnimal)
	{
		AIPlayerThis = aiPlayerThis;
		AIPlayerTarget = aiPlayerTarget;
		this.ItemAnimal = itemAnimal;

		AIAnimalAttackCreateInfoContainer = aiInfo;
		AIInfoIndex = aiInfoIndex;

		PrepareType = prepareType;
		AttackType = attackType;
		State = state;
	}

	/// <summary>
	/// Copies every target build component of aiis into the attack-target controller. Job search
	/// reads that list only under ATTACK_TYPE.BUILD_COMPONENT.
	/// </summary>
	public void InitAsBuildComponentAttack(AIIS aiis)
	{
		foreach (BuildComponent bc in aiis.BuildComponentsTarget)
		{
			AICAttackTargetsController.AddBuildComponent(bc);
		}
	}






	//SAVE LOAD
	public SaveAIControllerAnimalAttack Save()
	{
		// A null container is written as the literal string "null", and Load passes that key to
		// the container lookup. ItemAnimal, AIPlayerThis and AIPlayerTarget are dereferenced here
		// and must be set.
		SaveAIControllerAnimalAttack save = new SaveAIControllerAnimalAttack
		{
			AIAnimalAttackCreateInfoContainer = AIAnimalAttackCreateInfoContainer == null ? "null" : AIAnimalAttackCreateInfoContainer.KeyThis,
			AIInfoIndex = this.AIInfoIndex,
			NTIdentityIdsCreatures = new int[Creatures.Count],
			ItemIDAnimal = this.ItemAnimal.PSIItem.ID,
			State = this.State,
			PrepareType = this.PrepareType,
			AttackType = this.AttackType,
			AIPlayerThisID = this.AIPlayerThis.OwnerID,
			AIPlayerTargetID = this.AIPlayerTarget.OwnerID,
			IsEventOverFailed=this.IsEventOverFailed,
			IsEventOverSuccess=this.IsEventOverSuccess,
			IsEventTriggered = this.IsEventTriggered,
			AICCreatureStateController = this.AICCreatureStateController.Save(),
			AICEventTriggerController = this.AICEventTriggerController.Save(),
			AICAttackTargetsController = this.AICAttackTargetsController.Save()

		};
		// Creatures are stored by network identity id in list order so Load can resolve them
		// again.
		for (int i = 0; i < Creatures.Count; i++)
		{
			save.NTIdentityIdsCreatures[i] = Creatures[i].NTIdentity.ID;
		}

		// Passes the same object to the other Save overload so its fields are filled before
		// returning.
		Save(save);

		return save;
	}

	public void Load(SaveAIControllerAnimalAttack save)
	{
		base.Load(save);

		ItemAnimal = ItemDataBase.GetItemByID<ItemCreature>(save.ItemIDAnimal);

		State = save.State;
		PrepareType = save.PrepareType;
		AttackType = save.AttackType;

		AIPlayerThis = AIPlayerManager.GetAIPlayer(NTSettings.GetLoadMappedOwnerID(save.AIPlayerThisID));
		AIPlayerTarget = AIPlayerManager.GetAIPlayer(NTSettings.GetLoadMappedOwnerID(save.AIPlayerTargetID));
		AIAnimalAttackCreateInfoContainer = AINpcCreateManager.GetAIAnimalAttackdCreateInfoContainerByKey(save.AIAnimalAttackCreateInfoContainer);
		AIInfoIndex = save.AIInfoIndex;

		IsEventOverFailed = save.IsEventOverFailed;
		IsEventOverSuccess = save.IsEventOverSuccess;
		IsEventTriggered = save.IsEventTriggered;

		// Ids that no longer resolve are skipped, so Creatures can come back shorter than the
		// save. Each found creature is pointed back at this controller and its UI refreshed. The
		// list is appended to, not cleared first.
		for (int i = 0; i < save.NTIdentityIdsCreatures.Length; i++)
		{
			Creature creature = NTIdentityManager.GetObjectAs<Creature>(save.NTIdentityIdsCreatures[i]);
			if (creature == null)
			{
				continue;
			}

			Creatures.Add(creature);
			creature.AIController = this;
			creature.UpdateUI();
		}

		AICCreatureStateController.Load(save.AICCreatureStateController);
		AICEventTriggerController.Load(save.AICEventTriggerController);
		AICAttackTargetsController.Load(save.AICAttackTargetsController);
	}

	public override int GetLevel()
	{
		return GetAIInfo().Level;
	}





	//UPDATE
	public void UpdateServer()
	{
		// Only the ATTACK phase advances the recheck timer.
		if (State == STATE.ATTACK)
		{
			AICAttackTargetsController.NTTimerRecheck.Update();
			float normalized = AIF.CaluclateAIPlayerImmobilizedFactor(GetAIPlayerIDTarget());
			if (AICAttackTargetsController.NTTimerRecheck.CheckWithReset())
			{
			}
		}
	}





	//CLIENT
	public void UpdateClient()
	{
	}





	//MEMBERS
	public override void AddMember(object referencedobject)
	{
		// Throws on anything that is not a Creature. A new member always starts in
		// JOB_STATE.ATTACK, whatever the controller STATE is.
		Creature creature = (Creature)referencedobject;
		Creatures.Add(creature);

		AICCreatureStateController.AddEntry(creature, JOB_STATE.ATTACK);
	}

	/// <summary>
	/// The same block becomes both target and check block. PREPARE jobs and the final fallback
	/// watch around the check block, while ATTACK jobs watch around the target block.
	/// </summary>
	public void LinkMember(object referencedobject, TerrainBlock t)
	{
		AICCreatureStateController.SetTerrainBlockTarget((Creature)referencedobject, t);
		AICCreatureStateController.SetTerrainBlockCheck((Creature)referencedobject, t);
	}



	/// <summary>
	/// Refreshes UI, puts the animal into combat and starts its from-underground animation, passing
	/// normalizedTime as the offset.
	/// </summary>
	public void AddAnimalAfter(Animal animal, float normalizedTime)
	{
		animal.UpdateUI();
		animal.CreatureCombatController.SetCombatState(true);
		animal.AnimalAnimationContoller.SetInstantFromUnderGroundWithOffset(animal.AnimalAnimationContoller.GetFromUnderGroundIndex(), normalizedTime);
	}


	//EVENT
	public void SetOverFromMainEvent()
	{
		SetEventOver();
	}

	/// <summary>
	/// Iterates a copy so changes to Creatures during the loop cannot break the enumeration. Every
	/// creature is switched to LEAVEMAP with owner -1 on every peer. Only the server also sets its
	/// leave block and searches a new job.
	/// </summary>
	void SetEventOver()
	{
		State = STATE.OVER;
		List<Creature> creatures = new List<Creature>(Creatures);

		foreach (Creature creature in creatures)
		{
			AICCreatureStateController.ChangeState(creature, JOB_STATE.LEAVEMAP);
			NpcManager.ReAssignAnimalOwner(creature, -1);
			creature.UpdateUI();

			if (NTSettings.IsServer())
			{
				// A found leave block replaces all of the creature's blocks. Otherwise the old
				// blocks stay and the OVER branch of job search tries to reset the leave block.
				TerrainBlock bridge = AIMF.GetTerrainBlockLeaveMapCreature(creature);
				if (bridge != null)
				{
					AICCreatureStateController.SetTerrainBlocksAll(creature,bridge);
				}

				creature.AICVars.IsAfterEventOver = true;
				SeachNewJobForServer(creature);
			}
		}
	}

	public void CaluclateEventUpdateAttackInfo()
	{
		// Failure means no creatures or all creatures immobilized. For example, with two creatures
		// and one immobilized, noCre and immob both end false, so the event has not failed. An
		// empty list leaves both true, so the event has failed.
		bool noCre = true;
		bool immob = true;
		foreach (Creature cre in Creatures)
		{
			noCre = false;
			CreatureStatusController csc = Creature.TryGetStatusControllerOfCreature(cre);
			if (!csc.IsImmobilized())
			{
				immob = false;
			}
		}
		IsEventOverFailed = noCre || immob;




		// Success is recomputed only for BUILD_COMPONENT attacks and left as it was for DEFAULT.
		if(AttackType == ATTACK_TYPE.BUILD_COMPONENT)
		{
			IsEventOverSuccess = AICAttackTargetsController.IsAllDestroyed();
		}

	}




	//REMOVE SOMETHING
	public override void RemoveSomething( object removeObject,long timeStamp)
	{
		// Non-creature removals only reach the base. A removed creature leaves both the list and
		// the state controller, and IsDestoyed turns true once the last one is gone.
		base.RemoveSomething(removeObject, timeStamp);
		if (!(removeObject is Creature))
		{
			return;
		}

		Creature cre = (Creature)removeObject;
		Creatures.Remove(cre);
		AICCreatureStateController.RemoveEntry(cre);
	}

	public override bool IsDestoyed()
	{
		return Creatures.Count==0; 
	}

	public override void Destroy(long timeStamp){
		base.Destroy(timeStamp);
	}
	
	/// <summary>
	/// A revived creature re-enters combat and is flagged IsAfterEventOver as in SetEventOver. On
	/// the server it gets a new job at once.
	/// </summary>
	public override void OnSetAliveCreature(Creature creature, long timeStamp)
	{
		base.OnSetAliveCreature(creature, timeStamp);
		CreatureCombatController combatController =Creature.TryGetCombatControllerOfCreature(creature);
		combatController.SetCombatState(true);

		creature.AICVars.IsAfterEventOver = true;
		
		if (NTSettings.IsServer())
		{
			SeachNewJobForServer(creature);
		}
	}
	
	

	//JOB SEARCH
	public override void SeachNewJobForServer(object referencedObject)
	{
		// Tries jobs in priority order and stops at the first call that returns true. Any case
		// that sets nothing, including a JOB_STATE that does not match STATE, falls through to
		// watching around the check block and finally to a plain watch job. For example, ATTACK
		// with BUILD_COMPONENT tries melee AOE, then the listed targets, then jumping near them,
		// then any build component of all players, before re-picking the target block.
		if (!NTSettings.IsServer())
		{
			return;
		}

		Creature cre = (Creature)referencedObject;
		if (!AICF.AICF_IsJobSearchValid(cre))
		{
			return;
		}
		// The distance used here comes from the creature's current JOB_STATE.
		if (AICF.AICF_TryAfterOverEventWatch(cre, GetJobDistance(cre)))
		{
			return;
		}

		JOB_STATE creatureState = AICCreatureStateController.GetState<JOB_STATE>(cre);
		if (State == STATE.PREPARE)
		{
			if (creatureState == JOB_STATE.PREPARE)
			{
				if (AIAT.AIC_GENERAL_TryUpdateWant(cre, Creature.TryGetMoveControllerOfCreature(cre).GetCurrentTerrainBlock(), false))
				{
					return;
				}
				if (AICF.AICF_CreateDefaultJobAroundBlockWatch(cre, AICCreatureStateController.GetTerrainBlockCheck(cre), GetJobDistance(cre), GetJobWaitTime(cre), new Vector2(-1f, -1f), false))
				{
					return;
				}

			}
		}
		else if (State == STATE.ATTACK)
		{
			if (creatureState == JOB_STATE.ATTACK)
			{
				if ( AttackType == ATTACK_TYPE.DEFAULT)
				{
					if (AIAT.AIC_GENERAL_TrySearchMeleeAOEAttack(cre))
					{
						return;
					}
					if (AIAT.AIC_GENERAL_TryAttackColonist(cre, GetAIPlayerDefaultTarget(), GetJobWaitTime(cre)))
					{
						return;
					}
					if (AIAT.AIC_GENERAL_TryAttackBuildComponentDefault(cre, AIPlayerManager.GetAllAIPlayerIDs()))
					{
						return;
					}
				}
				else if (AttackType == ATTACK_TYPE.BUILD_COMPONENT)
				{
					if (AIAT.AIC_GENERAL_TrySearchMeleeAOEAttack(cre))
					{
						return;
					}
					if (AIAT.AIC_GENERAL_TryAttackBuildComponentsDirect(cre, AICAttackTargetsController.GetBuildComponentList()))
					{
						return;
					}
					if (AIAT.AIC_GENERAL_TryJumpNearBuildComponentsDirectSTATIC(cre, AICAttackTargetsController.GetBuildComponentList()))
					{
						return;
					}
					if (AIAT.AIC_GENERAL_TryAttackBuildComponentDefault(cre, AIPlayerManager.GetAllAIPlayerIDs()))
					{
						return;
					}
				}

				// Reached when no attack job was set. It re-picks the target block if the path to
				// it is no longer valid, then watches around that block.
				TryResetTerrainBlockTargetAttack(cre);
				if (AICF.AICF_CreateDefaultJobAroundBlockWatch(cre, AICCreatureStateController.GetTerrainBlockTarget(cre), GetJobDistance(cre), GetJobWaitTime(cre), new Vector2(-1f, -1f), false))
				{
					return;
				}

			}
		}

		else if (State == STATE.OVER)
		{
			// Runs before the LEAVEMAP check so the leave block is reset before it is read.
			AICF.AICF_TryResetTerrainBlockLeaveDefault(cre,AICCreatureStateController,AICCreatureStateController.GetTerrainBlockLeave(cre));

			if (creatureState == JOB_STATE.LEAVEMAP)
			{
				bool set=AICF.AICF_TryCreateLeaveJobDefault(cre, AICCreatureStateController.GetTerrainBlockLeave(cre));
				if(set){ return; }
				set= AICF.AICF_CreateDefaultJobAroundBlockWatch(cre, AICCreatureStateController.GetTerrainBlockTarget(cre), GetJobDistance(cre), GetJobWaitTime(cre), new Vector2(-1f, -1f), false);
				if(set){ return; }
			}
		}

		if (AICF.AICF_CreateDefaultJobAroundBlockWatch(cre, AICCreatureStateController.GetTerrainBlockCheck(cre), GetJobDistance(cre), GetJobWaitTime(cre), new Vector2(-1f, -1f), false))
		{
			return;
		}
		AICF.AICF_CreateDefaultJobWatch(cre, GetJobDistance(cre), GetJobWaitTime(cre), new Vector2(-1f, -1f));
	}




	//OUTSIDE DESTORY and LEAVE	
	public override bool OnUnHatchServerZ( object removeObject)
	{
		return base.OnUnHatchServerZ( removeObject);
	}

	public override bool OnLeaveMapServerZ( object removeObject)
	{

		return base.OnLeaveMapServerZ( removeObject);
	}





	//AICCreatureControl
	void TryResetTerrainBlockTargetAttack(Creature creature)
	{
		// Keeps the current target block while a path to it is still valid. Otherwise, for ATTACK
		// creatures only, it picks a nearby valid map point for the default target's owner,
		// passing 10. If none is found it logs and leaves the old block.
		if (TerrainPathManager.IsTerrainPathValidOnly(Creature.TryGetMoveControllerOfCreature(creature), AICCreatureStateController.GetTerrainBlockTarget(creature)))
		{ return; }
		JOB_STATE jobState = AICCreatureStateController.GetState<JOB_STATE>(creature);
		TerrainBlock targetTerrainBlock = null;
		if (jobState == JOB_STATE.ATTACK)
		{
			MoveController moveController = Creature.TryGetMoveControllerOfCreature(creature);
			targetTerrainBlock = AIMF.GetValidAIMapPointInNear(creature,moveController.GetCurrentTerrainBlock(),moveController.TPNL,GetAIPlayerDefaultTarget().OwnerID,10);
			if (targetTerrainBlock == null)
			{
				Log.Writeln(Log.ATTSTS, "TerrainBlockTarget = null | cannot set new block");
				return;
			}
			AICCreatureStateController.SetTerrainBlockTarget(creature, targetTerrainBlock);
		}
	}

	public float GetJobWaitTime(Creature creature)
	{
		// Draws a fresh random time from the range on each call.
		return TRandom.Range(GetJobWaitTimeRange(creature));
	}

	public Vector2 GetJobWaitTimeRange(Creature creature)
	{
		JOB_STATE cre_CreaturejobType_State = AICCreatureStateController.GetState<JOB_STATE>(creature);
		// A static creature in ATTACK uses the jump-attack range. Any JOB_STATE other than ATTACK
		// or LEAVEMAP, such as PREPARE, falls back to the attack range.
		if (cre_CreaturejobType_State == JOB_STATE.ATTACK && creature.IsStatic())
		{
			return GetAIInfo().JobWaitTimeJobJumpAttack;
		}
		else if (cre_CreaturejobType_State == JOB_STATE.ATTACK)
		{
			return GetAIInfo().JobWaitTimeAttack;
		}
		else if (cre_CreaturejobType_State == JOB_STATE.LEAVEMAP)
		{
			return GetAIInfo().JobWaitTimeLeaveMap;
		}
		
		return GetAIInfo().JobWaitTimeAttack;
	}

	public int GetJobDistance(Creature creature)
	{
		JOB_STATE cre_CreaturejobType_State = AICCreatureStateController.GetState<JOB_STATE>(creature);
		// Uses the same selection table as GetJobWaitTimeRange, but for distances.
		if (cre_CreaturejobType_State == JOB_STATE.ATTACK && creature.IsStatic())
		{
			return GetAIInfo().JobDistanceJumpAttack;
		}
		else if (cre_CreaturejobType_State == JOB_STATE.ATTACK)
		{
			return GetAIInfo().JobDistanceAttack;
		}
		else if (cre_CreaturejobType_State == JOB_STATE.LEAVEMAP)
		{
			return GetAIInfo().JobDistanceLeaveMap;
		}
		
		return GetAIInfo().JobDistanceAttack;
	}


	public override List<int> GetCreatureInitIDList()
	{
		// Reuses the inherited list, cleared first, so the returned list is overwritten by the
		// next call.
		creatureSpawnIdsDontForgetClearAtBegin.Clear();
		foreach (Creature cre in Creatures)
		{
			creatureSpawnIdsDontForgetClearAtBegin.Add(cre.NTIdentity.ID);
		}
		return creatureSpawnIdsDontForgetClearAtBegin;
	}

	public override string GetName()
	{
		return ItemDataBase.TryGetItemNameCombined(ItemAnimal);
	}

	/// <summary>
	/// Returns null for non-Animal objects and for animals driven by another controller type.
	/// </summary>
	static AIControllerAnimalAttack GetController(object referencedObject)
	{
		Animal a = referencedObject as Animal;
		if (a == null)
		{
			return null;
		}
		AIControllerBase ai = a.AIController;
		return ai as AIControllerAnimalAttack;
	}






	public static bool TrySearchAttackJobMeleeAttackFromMeleeJobServer(Creature creature, StatusController statusControllerTarget)
	{
		// Only non-turret build components and item containers qualify as targets. The creature
		// must then be an Animal under this controller in STATE.ATTACK before the normal attack
		// search runs, and every other case returns false.
		bool buildingOrContainer = false;
		if (statusControllerTarget is BuildComponentStatusController)
		{
			if (((BuildComponentStatusController)statusControllerTarget).ReferencedObject is BuildComponentTurret)
			{
				return false;
			}
			buildingOrContainer = true;
		}
		else if (statusControllerTarget is ItemContainerStatusController)
		{
			buildingOrContainer = true;
		}

		if (!buildingOrContainer)
		{
			return false;
		}

		AIControllerAnimalAttack controller = GetController(creature);
		if (controller == null)
		{
			return false;
		}
		if (controller.State != STATE.ATTACK)
		{
			return false;
		}

		return AIAT.TrySearchAttackJobNormalServer(creature);
	}
}
