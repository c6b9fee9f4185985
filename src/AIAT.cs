/*
 * Server-side creature AI that reacts to hits and chooses jobs. When a creature is hit, it decides
 * between fleeing, fighting back, alerting its group or resuming a job. Other entry points pick
 * melee, ranged, area, jump, feeding, resting, siege, nest-building and entertainment jobs for
 * NPCs and animals. Most action methods build a JobSelectInfo through a job class factory and,
 * when it is valid, either send its network init through NetworkNpcJobManager or select it through
 * NpcJobManager, returning true on the first success so callers can chain attempts with ||.
 * Candidates are usually ordered nearest-first through TDistanceSearch, or shuffled, and a search
 * stops at the first job that can be created. Many methods reuse private static lists and one
 * static BuildFurnitureInfoTotal as scratch buffers, so a returned list is valid only until the
 * next call that fills the same buffer, and calls must not overlap.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public static class AIAT
{
	/// <summary>
	/// Orders feeders for List.Sort so the best one comes first. Feeders with a higher trust value
	/// come first; trust counts only when the feeder's BCM power is valid and is 0 otherwise. Ties
	/// go to the feeder with more food units, capped at MaxSearchCount, then to the one with the
	/// smaller DistanceCheckSearch. Returning -1 puts x before y.
	/// </summary>
	public class FeederComparer : System.Collections.Generic.IComparer<BuildComponentFeeder>
	{
		/// <summary>
		/// Cap applied to both feeders' food unit counts before they are compared.
		/// AIC_GENERAL_TryUpdateAnimalFeed sets it from the animal's ConsumeUnitsFeeder, so any two
		/// feeders holding at least that many units tie on stock.
		/// </summary>
		public int MaxSearchCount;

		public FeederComparer(int maxCount)
		{
			this.MaxSearchCount = maxCount;
		}

		public int Compare(BuildComponentFeeder x, BuildComponentFeeder y)
		{
			// A feeder whose power is not valid competes with trust 0, so an unpowered high-trust
			// feeder sorts like one with no trust at all.
			float trustValue = 0.0f;
			float trustValueY = 0.0f;
			if (x.BCM.IsPowerValid())
			{
				trustValue = x.ItemBuildComponentFeeder.PSIBuildComponentFeeder.TrustValue;
			}
			if (y.BCM.IsPowerValid())
			{
				trustValueY = y.ItemBuildComponentFeeder.PSIBuildComponentFeeder.TrustValue;
			}
			if (trustValue > trustValueY)
			{
				return -1;
			}
			if (trustValueY > trustValue)
			{
				return 1;
			}
			// Example with MaxSearchCount 5: counts 8 and 12 both become 5 and tie, so distance
			// decides. Counts 3 and 5 do not tie, and the feeder with 5 comes first.
			ItemUnitResource foodUnitsLeftWithOtherSlots = x.GetFoodUnitsLeftWithOtherSlots();
			ItemUnitResource foodUnitsLeftWithOtherSlotsY = y.GetFoodUnitsLeftWithOtherSlots();
			if (foodUnitsLeftWithOtherSlots.Count > this.MaxSearchCount)
			{
				foodUnitsLeftWithOtherSlots.Count = this.MaxSearchCount;
			}
			if (foodUnitsLeftWithOtherSlotsY.Count > this.MaxSearchCount)
			{
				foodUnitsLeftWithOtherSlotsY.Count = this.MaxSearchCount;
			}
			if (foodUnitsLeftWithOtherSlots.Count > foodUnitsLeftWithOtherSlotsY.Count)
			{
				return -1;
			}
			if (foodUnitsLeftWithOtherSlotsY.Count > foodUnitsLeftWithOtherSlots.Count)
			{
				return 1;
			}
			// DistanceCheckSearch holds a squared distance written by
			// AIC_GENERAL_TryUpdateAnimalFeed just before sorting, so this comparer depends on
			// that step having run. The nearer feeder wins and equal distances return 0.
			float distanceCheckSearch = x.DistanceCheckSearch;
			float distanceCheckSearchY = y.DistanceCheckSearch;
			if (distanceCheckSearch < distanceCheckSearchY)
			{
				return -1;
			}
			if (distanceCheckSearchY < distanceCheckSearch)
			{
				return 1;
			}
			return 0;
		}
	}
	/// <summary>
	/// Entry point after a creature is hit by damageDealer. It dispatches on the runtime type, so a
	/// creature that is neither an Animal nor an Npc gets no reaction.
	/// </summary>
	public static void AGCheckCreatureActionAfterSEServer(object creature, object damageDealer)
	{
		if (creature is Animal)
		{
			AIAT.AGCheckCreatureActionAfterSEServerAnimal(creature, damageDealer);
		}
		if (creature is Npc)
		{
			AIAT.AGCheckCreatureActionAfterSEServerNpc(creature, damageDealer);
		}
	}

	/// <summary>
	/// Npc reaction to a hit. Nothing happens when the attacker has no status controller or the NPC
	/// is dead or immobilized. A prisoner that is not currently imprisoned ignores hits from an
	/// owner its controller is hostile to. Otherwise the group reacts, and unless the NPC is
	/// already in combat, fleeing, in melee, hunting or fleeing as a captive, it flees from the
	/// attacker's block.
	/// </summary>
	private static void AGCheckCreatureActionAfterSEServerNpc(object creature, object damageDealer)
	{
		StatusController statusControllerOfObject = StatusController.GetStatusControllerOfObject(damageDealer);
		if (statusControllerOfObject == null)
		{
			return;
		}
		Npc npc = (Npc)creature;
		if (npc.NpcStatusController.IsDead() || npc.NpcStatusController.IsImmobilized())
		{
			return;
		}
		bool isPrisoner = npc.AIController is AIControllerNpcPrisoner;
		if (isPrisoner && !npc.NpcPrisonerController.IsNpcImprisoned())
		{
			if (AIF.IsAIControllerHostileToAIPlayerID(npc, statusControllerOfObject.GetNTIdentity().OwnerID))
			{
				return;
			}
		}
		// Group handling runs before the combat-state checks, so group members react even when
		// this NPC is already busy fighting.
		AIAT.CheckOnSENpcGroupDefendMode(npc, statusControllerOfObject);
		AIAT.CheckOnSENpcGroup(npc, statusControllerOfObject);
		if (npc.CreatureCombatController.IsInCombatState)
		{
			return;
		}
		if (npc.CreatureCombatController.IsFleeingActiveRunning)
		{
			return;
		}
		if (npc.CreatureCombatController.IsInMeleeCombat)
		{
			return;
		}
		if (npc.CreatureCombatController.IsInHuntingDirectState)
		{
			return;
		}
		if (npc.CreatureCombatController.IsFleeingCaptive)
		{
			return;
		}
		AIAT.AGTryFlee(npc, statusControllerOfObject);
	}

	/// <summary>
	/// Reaction for an animal run by an AIControllerNpcGroup, reached from
	/// AGCheckCreatureActionAfterSEServerAnimal with a StatusController passed as damageDealer. It
	/// follows the Npc path without the prisoner check and without the defend-mode switch, and ends
	/// in a flee job when no combat state is active.
	/// </summary>
	private static void AGCheckCreatureActionAfterSEServerNpcAnimal(object creature, object damageDealer)
	{
		StatusController statusControllerOfObject = StatusController.GetStatusControllerOfObject(damageDealer);
		if (statusControllerOfObject == null)
		{
			return;
		}
		Animal animal = (Animal)creature;
		if (animal.AnimalStatusController.IsDead() || animal.AnimalStatusController.IsImmobilized())
		{
			return;
		}
		// Group animals hostile to the attacker's owner alert the group but do not flee.
		AIAT.CheckOnSENpcGroup(animal, statusControllerOfObject);
		if (AIF.IsAIControllerHostileToAIPlayerID(animal, statusControllerOfObject.GetNTIdentity().OwnerID))
		{
			return;
		}
		if (animal.CreatureCombatController.IsInCombatState)
		{
			return;
		}
		if (animal.CreatureCombatController.IsFleeingActiveRunning)
		{
			return;
		}
		if (animal.CreatureCombatController.IsInMeleeCombat)
		{
			return;
		}
		if (animal.CreatureCombatController.IsInHuntingDirectState)
		{
			return;
		}
		if (animal.CreatureCombatController.IsFleeingCaptive)
		{
			return;
		}
		AIAT.AGTryFlee(animal, statusControllerOfObject);
	}

	/// <summary>
	/// Animal reaction to a hit; the return value reports whether a new job or event was started. A
	/// hit from another animal counts only when that animal's AI player is a player, and lured or
	/// cage-locked animals never react. The handler is chosen by the concrete AI controller type.
	/// Controllers not listed, and the NpcGroup case, return false.
	/// </summary>
	private static bool AGCheckCreatureActionAfterSEServerAnimal(object creature, object damageDealer)
	{
		StatusController statusControllerOfObject = StatusController.GetStatusControllerOfObject(damageDealer);
		if (statusControllerOfObject == null)
		{
			return false;
		}
		if (statusControllerOfObject.ReferencedObject is Animal)
		{
			if (!((Animal)statusControllerOfObject.ReferencedObject).NTIdentity.GetAIPlayer().IsPlayer)
			{
				return false;
			}
		}
		Animal animal = (Animal)creature;
		AIControllerAnimalHerd aicontrollerAnimalHerd = animal.AIController as AIControllerAnimalHerd;
		if (animal.AnimalStatusController.IsLured() || animal.AnimalStatusController.IsCageLocked())
		{
			return false;
		}
		if (animal.AIController is AIControllerAnimalHerd)
		{
			return AIAT.OnAGCheckCreatureActionAfterSEServerAnimalHerd(animal, statusControllerOfObject);
		}
		if (animal.AIController is AIControllerAnimalNest)
		{
			return AIAT.OnAGCheckCreatureActionAfterSEServerAnimalNest(animal, statusControllerOfObject);
		}
		if (animal.AIController is AIControllerAnimalCarrion)
		{
			return AIAT.OnAGCheckCreatureActionAfterSEServerAnimalCarrion(animal, statusControllerOfObject);
		}
		if (animal.AIController is AIControllerAnimalGroup)
		{
			return AIAT.OnAGCheckCreatureActionAfterSEServerAnimalGroup(animal, statusControllerOfObject);
		}
		if (animal.AIController is AIControllerAnimalPet)
		{
			return AIAT.OnAGCheckCreatureActionAfterSEServerAnimalPet(animal, statusControllerOfObject);
		}
		if (animal.AIController is AIControllerNpcGroup)
		{
			AIAT.AGCheckCreatureActionAfterSEServerNpcAnimal(animal, statusControllerOfObject);
		}
		return false;
	}

	/// <summary>
	/// Nest animal reaction. It is ignored when the animal is dead, immobilized, leaving the map,
	/// or already counted as a combat target by AIF.IsCreatureCombatControllerTarget. It first
	/// tries a watch job at the attacker's block; the || runs the nest controller's default job
	/// only when that watch job cannot be built.
	/// </summary>
	private static bool OnAGCheckCreatureActionAfterSEServerAnimalNest(Animal animal, StatusController sController)
	{
		AIControllerAnimalNest aicontrollerAnimalNest = animal.AIController as AIControllerAnimalNest;
		if (sController == null)
		{
			return false;
		}
		if (aicontrollerAnimalNest == null)
		{
			return false;
		}
		if (animal.AnimalStatusController.IsDead() || animal.AnimalStatusController.IsImmobilized())
		{
			return false;
		}
		AIControllerAnimalNest.JOB_STATE state = aicontrollerAnimalNest.AICCreatureStateController.GetState<AIControllerAnimalNest.JOB_STATE>(animal);
		if (state == AIControllerAnimalNest.JOB_STATE.LEAVEMAP)
		{
			return false;
		}
		if (AIF.IsCreatureCombatControllerTarget(animal))
		{
			return false;
		}
		return AIAT.AIC_AnimalNest_GoToStatusControllerBlock(aicontrollerAnimalNest, animal, sController) || aicontrollerAnimalNest.DF_CreateDefaultJob(animal);
	}

	/// <summary>
	/// Builds a WATCH go-to job toward the target's block. The job uses the creature's combat
	/// wander animation, a wait drawn by TRandom.Range from the nest controller's job wait time,
	/// and its job distance, and is sent over the network when valid.
	/// </summary>
	private static bool AIC_AnimalNest_GoToStatusControllerBlock(AIControllerAnimalNest aiController, Creature creature, StatusController statusControllerTarget)
	{
		TerrainBlock terrainBlockOfStatusController = statusControllerTarget.GetTerrainBlockOfStatusController();
		JobSelectInfo jobSelectInfo = CreatureJobGoToTerrainBlock.CreateJobSelectInfoNpc(creature, terrainBlockOfStatusController, CreatureJobGoToTerrainBlock.COMMAND_TYPE.WATCH, AIAnimalManager.GetAnimationGoingAroundCombatOfAnimal(creature), global::TRandom.Range(aiController.GetJobWaitTime(creature)), aiController.GetJobDistance(creature), null);
		if (!jobSelectInfo.IsInvalid())
		{
			MainManager.NetworkMainManager.NetworkNpcJobManager.SendJobGoToTerrainBlock((NTS_CreatureJobGoToTerrainBlockInit)jobSelectInfo.NTS, false);
			return true;
		}
		return false;
	}

	/// <summary>
	/// Herd animal reaction; true only when a melee job, a herd attack event or a flee job was
	/// started. When the herd controller reports a state not valid for updates, the reaction
	/// depends on that state. Otherwise the animal either fights back on a chance roll or flees.
	/// </summary>
	private static bool OnAGCheckCreatureActionAfterSEServerAnimalHerd(Animal animal, StatusController statusControllerDamageDealer)
	{
		AIControllerAnimalHerd aicontrollerAnimalHerd = animal.AIController as AIControllerAnimalHerd;
		if (aicontrollerAnimalHerd == null || animal.AnimalStatusController.IsDead())
		{
			return false;
		}
		if (animal.AnimalStatusController.IsImmobilized())
		{
			return false;
		}
		// Busy-state branch. In ATTACK and DEFEND_NEST the animal turns on its attacker with a
		// melee job; if that fails the herd controller searches a fresh job, and the method still
		// reports false.
		if (aicontrollerAnimalHerd.IsInNotValidUpdateState())
		{
			if (aicontrollerAnimalHerd.State == AIControllerAnimalHerd.STATE.ATTACK)
			{
				if (animal.CreatureCombatController.IsFleeingActiveRunning)
				{
					return false;
				}
				if (animal.CreatureCombatController.IsInMeleeCombat)
				{
					return false;
				}
				if (AIAT.AGSearchDefaultJobWhenHit(animal, statusControllerDamageDealer))
				{
					return true;
				}
				aicontrollerAnimalHerd.SeachNewJobForServer(animal);
				return false;
			}
			else
			{
				// While attacking plants, melee against a plant does not block switching to the
				// attacker, but melee against any other target does.
				if (aicontrollerAnimalHerd.State == AIControllerAnimalHerd.STATE.ATTACK_PLANT)
				{
					if (animal.CreatureCombatController.IsFleeingActiveRunning)
					{
						return false;
					}
					if (animal.CreatureCombatController.IsInMeleeCombat)
					{
						if (!(animal.CreatureCombatController.StatusControllerTarget is TerrainPlantStatusController))
						{
							return false;
						}
					}
					return AIAT.AAPSearchDefaultJobWhenHit(animal, statusControllerDamageDealer);
				}
				// Defending the nest is skipped when the animal is already a combat target or in
				// melee.
				if (aicontrollerAnimalHerd.State == AIControllerAnimalHerd.STATE.DEFEND_NEST)
				{
					if (AIF.IsCreatureCombatControllerTarget(animal))
					{
						return false;
					}
					if (animal.CreatureCombatController.IsInMeleeCombat)
					{
						return false;
					}
					if (AIAT.AGSearchDefaultJobWhenHit(animal, statusControllerDamageDealer))
					{
						return true;
					}
					aicontrollerAnimalHerd.SeachNewJobForServer(animal);
					return false;
				}
				else if (aicontrollerAnimalHerd.State == AIControllerAnimalHerd.STATE.LEAVEMAP)
				{
					return false;
				}
				return false;
			}
		}
		else
		{
			// Nest-type herds do not react at all on this path.
			if (aicontrollerAnimalHerd.Type == AIControllerAnimalHerd.TYPE.NEST)
			{
				return false;
			}
			ItemCreature itemCreature = animal.ItemCreature;
			// Fight-back chance is ChanceHCDefaultAttackBackGroup times the difficulty modifier,
			// clamped to 0..1. Example: 0.4 × 1.5 = 0.6, so a roll of 0.5 starts a herd attack
			// event and a roll of 0.7 makes the animal flee. A herd type other than DEFAULT or
			// PREDATOR that wins the roll does neither and returns false.
			float roll = TRandom.Random01();
			if (aicontrollerAnimalHerd.Type != AIControllerAnimalHerd.TYPE.NEST)
			{
				if (roll < UnityEngine.Mathf.Clamp01(itemCreature.PSICreatureCombatInfo.PSICreatureAIHitInfo.ChanceHCDefaultAttackBackGroup * AIDifficultyManager.DIFF_MODIFIER_ANIMAL_FIGHTBACK_PROBABILITY))
				{
					if (aicontrollerAnimalHerd.Type == AIControllerAnimalHerd.TYPE.DEFAULT)
					{
						return AIEventManager.TryAddAIEventAnimalHerdAttack(aicontrollerAnimalHerd, statusControllerDamageDealer);
					}
					if (aicontrollerAnimalHerd.Type == AIControllerAnimalHerd.TYPE.PREDATOR)
					{
						return AIEventManager.TryAddAIEventAnimalHerdAttack(aicontrollerAnimalHerd, statusControllerDamageDealer);
					}
				}
				else
				{
					if (animal.CreatureCombatController.IsFleeingActiveRunning)
					{
						return false;
					}
					if (animal.CreatureCombatController.IsInMeleeCombat)
					{
						return false;
					}
					return AIAT.AGTryFlee(animal, statusControllerDamageDealer);
				}
			}
		}
		return false;
	}

	/// <summary>
	/// Carrion animal reaction. When the controller is busy, only the ATTACK state reacts, by
	/// turning on the attacker or else searching a new job. Otherwise a carrion attack event is
	/// requested against the attacker through AIEventManager.
	/// </summary>
	private static bool OnAGCheckCreatureActionAfterSEServerAnimalCarrion(Animal animal, StatusController statusControllerDamageDealer)
	{
		AIControllerAnimalCarrion aicontrollerAnimalCarrion = animal.AIController as AIControllerAnimalCarrion;
		if (aicontrollerAnimalCarrion == null)
		{
			return false;
		}
		if (animal.AnimalStatusController.IsDead())
		{
			return false;
		}
		if (animal.AnimalStatusController.IsImmobilized())
		{
			return false;
		}
		if (aicontrollerAnimalCarrion.IsInNotValidUpdateState())
		{
			if (aicontrollerAnimalCarrion.State == AIControllerAnimalCarrion.STATE.ATTACK)
			{
				if (animal.CreatureCombatController.IsFleeingActiveRunning)
				{
					return false;
				}
				if (animal.CreatureCombatController.IsInMeleeCombat)
				{
					return false;
				}
				if (AIAT.AGSearchDefaultJobWhenHit(animal, statusControllerDamageDealer))
				{
					return true;
				}
				aicontrollerAnimalCarrion.SeachNewJobForServer(animal);
				return false;
			}
			else if (aicontrollerAnimalCarrion.State == AIControllerAnimalCarrion.STATE.LEAVEMAP)
			{
				return false;
			}
			return false;
		}
		else
		{
			return AIEventManager.TryAddAIEventAnimalCarrionAttack(aicontrollerAnimalCarrion, statusControllerDamageDealer, 71);
		}
	}

	/// <summary>
	/// Group animal reaction, with the same structure as the carrion one. A busy ATTACK state turns
	/// on the attacker or searches a new job; an idle group requests a group attack event.
	/// </summary>
	private static bool OnAGCheckCreatureActionAfterSEServerAnimalGroup(Animal animal, StatusController statusControllerDamageDealer)
	{
		AIControllerAnimalGroup aicontrollerAnimalGroup = animal.AIController as AIControllerAnimalGroup;
		if (aicontrollerAnimalGroup == null)
		{
			return false;
		}
		if (animal.AnimalStatusController.IsDead())
		{
			return false;
		}
		if (animal.AnimalStatusController.IsImmobilized())
		{
			return false;
		}
		if (aicontrollerAnimalGroup.IsInNotValidUpdateState())
		{
			if (aicontrollerAnimalGroup.State == AIControllerAnimalGroup.STATE.ATTACK)
			{
				if (animal.CreatureCombatController.IsFleeingActiveRunning)
				{
					return false;
				}
				if (animal.CreatureCombatController.IsInMeleeCombat)
				{
					return false;
				}
				if (AIAT.AGSearchDefaultJobWhenHit(animal, statusControllerDamageDealer))
				{
					return true;
				}
				aicontrollerAnimalGroup.SeachNewJobForServer(animal);
				return false;
			}
			else if (aicontrollerAnimalGroup.State == AIControllerAnimalGroup.STATE.LEAVEMAP)
			{
				return false;
			}
			return false;
		}
		else
		{
			return AIEventManager.TryAddAIEventAnimalGroupAttack(aicontrollerAnimalGroup, statusControllerDamageDealer, 77);
		}
	}

	/// <summary>
	/// Pet reaction, gated by AICF_IsJobSearchValid and by trust toward the pet's owner. A pet
	/// trusted to flee on attack flees; otherwise one trusted to defend attacks back, falling back
	/// to a new job search. Flee trust is checked first, so a pet that qualifies for both flees.
	/// Without either trust level nothing happens.
	/// </summary>
	private static bool OnAGCheckCreatureActionAfterSEServerAnimalPet(Animal animal, StatusController statusControllerDamageDealer)
	{
		AIControllerAnimalPet aicontrollerAnimalPet = animal.AIController as AIControllerAnimalPet;
		if (aicontrollerAnimalPet == null)
		{
			return false;
		}
		if (!AICF.AICF_IsJobSearchValid(animal))
		{
			return false;
		}
		bool isFleeTrustValid = AITameManager.IsTrustTypeValid(animal, AITameManager.TRUST_ACTION_TYPE.FLEES_ON_ATTACK, animal.NTIdentity.OwnerID);
		bool isDefendTrustValid = AITameManager.IsTrustTypeValid(animal, AITameManager.TRUST_ACTION_TYPE.DEFENDS_ON_ATTACK, animal.NTIdentity.OwnerID);
		if (isFleeTrustValid)
		{
			if (animal.CreatureCombatController.IsFleeingActiveRunning)
			{
				return false;
			}
			if (animal.CreatureCombatController.IsInMeleeCombat)
			{
				return false;
			}
			return AIAT.AGTryFlee(animal, statusControllerDamageDealer);
		}
		else if (isDefendTrustValid)
		{
			if (animal.CreatureCombatController.IsFleeingActiveRunning)
			{
				return false;
			}
			if (animal.CreatureCombatController.IsInMeleeCombat)
			{
				return false;
			}
			if (AIAT.AGSearchDefaultJobWhenHit(animal, statusControllerDamageDealer))
			{
				return true;
			}
			aicontrollerAnimalPet.SeachNewJobForServer(animal);
		}
		return false;
	}

	/// <summary>
	/// Flee job away from the target's terrain block with a fixed wait time of 7 and range of 10.
	/// It is sent over the network when valid; true means a flee job was started.
	/// </summary>
	public static bool AGTryFlee(Creature creature, StatusController statusControllerTarget)
	{
		TerrainBlock terrainBlockOfStatusController = statusControllerTarget.GetTerrainBlockOfStatusController();
		JobSelectInfo jobSelectInfo = CreatureJobGoToTerrainBlock.CreateJobSelectInfoFleeing(creature, terrainBlockOfStatusController, CreatureJobGoToTerrainBlock.COMMAND_TYPE.FLEE, 7f, 10, null);
		if (jobSelectInfo.IsValid)
		{
			MainManager.NetworkMainManager.NetworkNpcJobManager.SendJobGoToTerrainBlock((NTS_CreatureJobGoToTerrainBlockInit)jobSelectInfo.NTS, false);
			return true;
		}
		return false;
	}

	/// <summary>
	/// Flee along a given direction instead of away from a target; the caller chooses the wait time
	/// and the range.
	/// </summary>
	public static bool AGTryFlee(Creature creature, Vector3 fleeDirection, float waitTime, int range)
	{
		JobSelectInfo jobSelectInfo = CreatureJobGoToTerrainBlock.CreateJobSelectInfoFleeing(creature, fleeDirection, CreatureJobGoToTerrainBlock.COMMAND_TYPE.FLEE, waitTime, range, null, false);
		if (jobSelectInfo.IsValid)
		{
			MainManager.NetworkMainManager.NetworkNpcJobManager.SendJobGoToTerrainBlock((NTS_CreatureJobGoToTerrainBlockInit)jobSelectInfo.NTS, false);
			return true;
		}
		return false;
	}

	/// <summary>
	/// Flee for static-position creatures. Instead of a walking job, it searches a fleeing path end
	/// from the current block toward fleeDirection within range, honouring the creature's TPNL, and
	/// makes the creature jump there with waitTime. The cast requires the creature to be an Animal.
	/// </summary>
	public static bool AGTryFleeSPM(Creature creature, Vector3 fleeDirection, float waitTime, int range)
	{
		TerrainBlock tsearch = null;
		AIPathManager.SearchFleeingPathSPM(creature.LinkedMoveController.GetCurrentTerrainBlock(), ref tsearch, fleeDirection, creature.LinkedMoveController.TPNL, range, null);
		if (tsearch != null)
		{
			((Animal)creature).CreatureStaticPositionController.NTJumpToPositionServer(tsearch, waitTime, -1f);
			return true;
		}
		return false;
	}

	/// <summary>
	/// Makes each attacker that is in the ATTACK phase of a melee job against this creature search
	/// a new target. Attackers with another job or no job controller are left alone.
	/// </summary>
	public static void AGTryCheckFleeActionServer(Creature creature)
	{
		CreatureCombatController creatureCombatController = Creature.TryGetCombatControllerOfCreature(creature);
		foreach (StatusController statusController in creatureCombatController.StatusControllersAttackingThisMelee)
		{
			CreatureJobController creatureJobController = Creature.TryGetCreatureJobController(statusController.ReferencedObject);
			if (!(creatureJobController == null))
			{
				CreatureJobCombatMelee creatureJobCombatMelee = creatureJobController.CurrentJob as CreatureJobCombatMelee;
				if (creatureJobCombatMelee != null)
				{
					if (creatureJobCombatMelee.ProgressState == CreatureJobCombatMelee.PROGESSSTATE.ATTACK)
					{
						creatureJobCombatMelee.SetSearchNewTargetServer();
					}
				}
			}
		}
	}

	/// <summary>
	/// Starts a melee job back at the attacker and sends its init over the network; false when the
	/// factory reports the job invalid.
	/// </summary>
	public static bool AGSearchDefaultJobWhenHit(Creature creature, StatusController statusControllerTarget)
	{
		JobSelectInfo jobSelectInfo = CreatureJobCombatMelee.CreateJobSelectInfoAI(creature, statusControllerTarget, false, -1f);
		if (!jobSelectInfo.IsInvalid())
		{
			MainManager.NetworkMainManager.NetworkNpcJobManager.SendCreatureJobCombatMeleeInit((NTS_CreatureJobCombatMeleeInit)jobSelectInfo.NTS, false);
			return true;
		}
		return false;
	}

	/// <summary>
	/// Starts an immediate melee hunt on creatureTarget, but only when AIF allows a combat attack
	/// from break-down against that target.
	/// </summary>
	public static bool TryAttackMeleeHuntDirectServer(Npc npc, Creature creatureTarget)
	{
		if (!AIF.IsCreateCombatAttackFromBreakDownAllowed(creatureTarget))
		{
			return false;
		}
		JobSelectInfo jobSelectInfo = CreatureJobCombatMelee.CreateJobSelectInfoHuntInstant(npc, Creature.TryGetStatusControllerOfCreature(creatureTarget));
		if (!jobSelectInfo.IsInvalid())
		{
			MainManager.NetworkMainManager.NetworkNpcJobManager.SendCreatureJobCombatMeleeInit((NTS_CreatureJobCombatMeleeInit)jobSelectInfo.NTS, false);
			return true;
		}
		return false;
	}

	/// <summary>
	/// Ranged counterpart of TryAttackMeleeHuntDirectServer; it uses the range job's own network
	/// init.
	/// </summary>
	public static bool TryAttackRangeHuntDirectServer(Npc npc, Creature creatureTarget)
	{
		if (!AIF.IsCreateCombatAttackFromBreakDownAllowed(creatureTarget))
		{
			return false;
		}
		JobSelectInfo jobSelectInfo = NpcJobCombatRange.CreateJobSelectInfoHuntInstant(npc, Creature.TryGetStatusControllerOfCreature(creatureTarget));
		if (!jobSelectInfo.IsInvalid())
		{
			MainManager.NetworkMainManager.NetworkNpcJobManager.SendNpcJobCombatRangeInit((NTS_NpcJobCombatRangeInit)jobSelectInfo.NTS);
			return true;
		}
		return false;
	}

	/// <summary>
	/// Retargets a melee creature. If an attacker is in the ATTACK phase of a melee job, this
	/// creature is forced into a melee job against it from its current block, using a network
	/// random seed. Only when no attacker qualifies does it refresh viewed targets and take the
	/// first one a melee job can be built for. Melee-static creatures never retarget.
	/// </summary>
	public static bool TrySearchNewTargetMeleeDirectServer(Creature creature)
	{
		if (creature.IsMeleeCombatStatic())
		{
			return false;
		}
		CreatureCombatController creatureCombatController = Creature.TryGetCombatControllerOfCreature(creature);
		using (List<StatusController>.Enumerator enumerator = creatureCombatController.StatusControllersAttackingThisMelee.GetEnumerator())
		{
			while (enumerator.MoveNext())
			{
				StatusController statusController = enumerator.Current;
				CreatureJobController creatureJobController = Creature.TryGetCreatureJobController(statusController.ReferencedObject);
				if (!(creatureJobController == null))
				{
					CreatureJobCombatMelee creatureJobCombatMelee = creatureJobController.CurrentJob as CreatureJobCombatMelee;
					if (creatureJobCombatMelee != null)
					{
						if (creatureJobCombatMelee.ProgressState == CreatureJobCombatMelee.PROGESSSTATE.ATTACK)
						{
							JobSelectInfo jobSelectInfo = CreatureJobCombatMelee.CreateJobSelectInfoForcedMelee(creature, statusController, Creature.TryGetMoveControllerOfCreature(creature).GetCurrentTerrainBlock(), TRandom.GetRandomSeedNetwork(), CreatureJobCombatMelee.TYPE.COMBAT, CreatureJobCombatMelee.JOB_TYPE.NORMAL, AITameManager.TRUST_ACTION_TYPE.NULL);
							if (!jobSelectInfo.IsInvalid())
							{
								// Forced jobs are selected locally through NpcJobManager rather
								// than sent through NetworkNpcJobManager.
								MainManager.NpcJobManager.NpcJobsSelectInfo.SelectNpcJob(jobSelectInfo);
								return true;
							}
						}
					}
				}
			}
		}
		// Targets are refreshed before the fallback, which iterates
		// CombatViewController.StatusControllerTargets.
		creatureCombatController.CombatViewController.UpdateViewControllerTargets();
		return AIAT.TrySearchMeleeAttackJobServer(creature);
	}

	/// <summary>
	/// Npc version of TrySearchNewTargetMeleeDirectServer, without the melee-static check. After
	/// the attacker scan, NPCs with a range attack get a ranged search and all others a melee
	/// search.
	/// </summary>
	public static bool TrySearchNewTargetMeleeDirectNpcServer(Npc npc)
	{
		CreatureCombatController creatureCombatController = Creature.TryGetCombatControllerOfCreature(npc);
		using (List<StatusController>.Enumerator enumerator = creatureCombatController.StatusControllersAttackingThisMelee.GetEnumerator())
		{
			while (enumerator.MoveNext())
			{
				StatusController statusController = enumerator.Current;
				CreatureJobController creatureJobController = Creature.TryGetCreatureJobController(statusController.ReferencedObject);
				if (!(creatureJobController == null))
				{
					CreatureJobCombatMelee creatureJobCombatMelee = creatureJobController.CurrentJob as CreatureJobCombatMelee;
					if (creatureJobCombatMelee != null)
					{
						if (creatureJobCombatMelee.ProgressState == CreatureJobCombatMelee.PROGESSSTATE.ATTACK)
						{
							JobSelectInfo jobSelectInfo = CreatureJobCombatMelee.CreateJobSelectInfoForcedMelee(npc, statusController, Creature.TryGetMoveControllerOfCreature(npc).GetCurrentTerrainBlock(), TRandom.GetRandomSeedNetwork(), CreatureJobCombatMelee.TYPE.COMBAT, CreatureJobCombatMelee.JOB_TYPE.NORMAL, AITameManager.TRUST_ACTION_TYPE.NULL);
							if (!jobSelectInfo.IsInvalid())
							{
								MainManager.NpcJobManager.NpcJobsSelectInfo.SelectNpcJob(jobSelectInfo);
								return true;
							}
						}
					}
				}
			}
		}
		creatureCombatController.CombatViewController.UpdateViewControllerTargets();
		if (npc.CreatureCombatController.IsRangeAttack())
		{
			return AIAT.TrySearchRangeAttackJobServer(npc);
		}
		return AIAT.TrySearchMeleeAttackJobServer(npc);
	}

	/// <summary>
	/// Refreshes viewed targets, then starts a ranged job on the first target that accepts one.
	/// </summary>
	public static bool TrySearchNewTargetRangeDirectServer(Creature creature)
	{
		CreatureCombatController creatureCombatController = Creature.TryGetCombatControllerOfCreature(creature);
		creatureCombatController.CombatViewController.UpdateViewControllerTargets();
		return AIAT.TrySearchRangeAttackJobServer(creature);
	}

	/// <summary>
	/// The four FromWatch wrappers let a watching creature start combat by delegating to the
	/// matching private search.
	/// </summary>
	public static bool TrySearchMeleeJobFromWatchServer(Creature creature)
	{
		return AIAT.TrySearchMeleeAttackJobServer(creature);
	}

	public static bool TrySearchMeleeJobHuntFromWatchServer(Creature creature)
	{
		return AIAT.TrySearchMeleeAttackJobHuntServer(creature);
	}

	public static bool TrySearchRangeJobFromWatchServer(Creature creature)
	{
		return AIAT.TrySearchRangeAttackJobServer(creature);
	}

	public static bool TrySearchRangeJobHuntFromWatchServer(Creature creature)
	{
		return AIAT.TrySearchRangeAttackJobHuntServer(creature);
	}

	/// <summary>
	/// Searches only while the creature is in combat state, and only for ranged jobs.
	/// </summary>
	public static bool TrySearchAttackJobPlayerServer(Creature creature)
	{
		CreatureCombatController creatureCombatController = Creature.TryGetCombatControllerOfCreature(creature);
		return creatureCombatController.IsInCombatState && AIAT.TrySearchRangeAttackJobServer(creature);
	}

	/// <summary>
	/// Ranged is preferred; melee is tried only when no ranged job could be built.
	/// </summary>
	public static bool TrySearchAttackJobNormalServer(Creature creature)
	{
		CreatureCombatController creatureCombatController = Creature.TryGetCombatControllerOfCreature(creature);
		return creatureCombatController.IsInCombatState && (AIAT.TrySearchRangeAttackJobServer(creature) || AIAT.TrySearchMeleeAttackJobServer(creature));
	}

	/// <summary>
	/// Walks viewed targets in list order and starts a melee job on the first valid one. Returns
	/// false for a null or melee-static creature and when the list is empty.
	/// </summary>
	private static bool TrySearchMeleeAttackJobServer(Creature creature)
	{
		if (creature == null)
		{
			return false;
		}
		if (creature.IsMeleeCombatStatic())
		{
			return false;
		}
		CreatureCombatController creatureCombatController = Creature.TryGetCombatControllerOfCreature(creature);
		foreach (StatusController sController in creatureCombatController.CombatViewController.StatusControllerTargets)
		{
			if (AIAT.TrySearchMeleeAttackDirectJobServer(creature, sController))
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Melee gate used by most attack paths here. It rejects dead, fully blocked, immobilized or
	/// jumping targets, then asks CreatureJobCombatMelee for an AI job with false as the third
	/// argument and selects it locally.
	/// </summary>
	public static bool TrySearchMeleeAttackDirectJobServer(Creature creature, StatusController sController)
	{
		if (creature == null)
		{
			return false;
		}
		if (creature.IsMeleeCombatStatic())
		{
			return false;
		}
		if (sController == null)
		{
			return false;
		}
		if (sController.IsDead() || sController.IsBlockedAll() || sController.IsImmobilized() || sController.IsInJump())
		{
			return false;
		}
		JobSelectInfo jobSelectInfo = CreatureJobCombatMelee.CreateJobSelectInfoAI(creature, sController, false, -1f);
		if (jobSelectInfo.IsValid)
		{
			MainManager.NpcJobManager.NpcJobsSelectInfo.SelectNpcJob(jobSelectInfo);
			return true;
		}
		return false;
	}

	/// <summary>
	/// Hunt variant of TrySearchMeleeAttackJobServer: same target order, but each target goes
	/// through the hunt gate.
	/// </summary>
	private static bool TrySearchMeleeAttackJobHuntServer(Creature creature)
	{
		if (creature == null)
		{
			return false;
		}
		if (creature.IsMeleeCombatStatic())
		{
			return false;
		}
		CreatureCombatController creatureCombatController = Creature.TryGetCombatControllerOfCreature(creature);
		foreach (StatusController sController in creatureCombatController.CombatViewController.StatusControllerTargets)
		{
			if (AIAT.TrySearchMeleeAttackDirectJobHuntServer(creature, sController))
			{
				return true;
			}
		}
		return false;
	}

	public static bool TrySearchMeleeAttackDirectJobHuntServer(Creature creature, StatusController sController)
	{
		if (creature == null)
		{
			return false;
		}
		if (creature.IsMeleeCombatStatic())
		{
			return false;
		}
		if (sController == null)
		{
			return false;
		}
		if (sController.IsDead() || sController.IsBlockedAll() || sController.IsImmobilized() || sController.IsInJump())
		{
			return false;
		}
		JobSelectInfo jobSelectInfo = CreatureJobCombatMelee.CreateJobSelectInfoHuntAI(creature, sController, false, -1f);
		if (jobSelectInfo.IsValid)
		{
			MainManager.NpcJobManager.NpcJobsSelectInfo.SelectNpcJob(jobSelectInfo);
			return true;
		}
		return false;
	}

	/// <summary>
	/// Execute variant. Unlike the other melee gates it accepts immobilized targets, and it passes
	/// true as the factory's third argument.
	/// </summary>
	public static bool TrySearchMeleeAttackDirectJobExecuteServer(Creature creature, StatusController sController)
	{
		if (creature == null)
		{
			return false;
		}
		if (creature.IsMeleeCombatStatic())
		{
			return false;
		}
		if (sController == null)
		{
			return false;
		}
		if (sController.IsDead() || sController.IsBlockedAll() || sController.IsInJump())
		{
			return false;
		}
		JobSelectInfo jobSelectInfo = CreatureJobCombatMelee.CreateJobSelectInfoAI(creature, sController, true, -1f);
		if (jobSelectInfo.IsValid)
		{
			MainManager.NpcJobManager.NpcJobsSelectInfo.SelectNpcJob(jobSelectInfo);
			return true;
		}
		return false;
	}

	/// <summary>
	/// Break-down variant: same target gate as TrySearchMeleeAttackDirectJobServer, but it uses the
	/// break-down job factory.
	/// </summary>
	public static bool TrySearchMeleeAttackDirectJobBreakDownServer(Creature creature, StatusController sController)
	{
		if (creature == null)
		{
			return false;
		}
		if (creature.IsMeleeCombatStatic())
		{
			return false;
		}
		if (sController == null)
		{
			return false;
		}
		if (sController.IsDead() || sController.IsBlockedAll() || sController.IsImmobilized() || sController.IsInJump())
		{
			return false;
		}
		JobSelectInfo jobSelectInfo = CreatureJobCombatMelee.CreateJobSelectInfoBreakDown(creature, sController, -1f);
		if (jobSelectInfo.IsValid)
		{
			MainManager.NpcJobManager.NpcJobsSelectInfo.SelectNpcJob(jobSelectInfo);
			return true;
		}
		return false;
	}

	/// <summary>
	/// Area melee runs only for creatures whose final melee info is AOE, and only when a roll
	/// against ChanceAOE succeeds. For example, ChanceAOE 0.25 attempts the attack on about one
	/// call in four.
	/// </summary>
	public static bool TrySearchMeleeAttackDirectAOEJobServer(Creature creature)
	{
		CreatureCombatController creatureCombatController = Creature.TryGetCombatControllerOfCreature(creature);
		if (creatureCombatController == null)
		{
			return false;
		}
		if (!creatureCombatController.CombatInfoMeleeFinal.IsAOE)
		{
			return false;
		}
		if (!TRandom.GetRandomCheck01(creatureCombatController.CombatInfoMeleeFinal.ChanceAOE))
		{
			return false;
		}
		return AIAT.MakeMeleeAttackDirectAOEJobServer(creature);
	}

	/// <summary>
	/// Collects viewed targets that stand on blocks of the radius-1 cubic border around the
	/// creature, then aims at the one closest to the creature's facing. The yaw of that heading
	/// goes to the AOE job factory. Returns false when no viewed target is adjacent.
	/// </summary>
	public static bool MakeMeleeAttackDirectAOEJobServer(Creature creature)
	{
		CreatureCombatController creatureCombatController = Creature.TryGetCombatControllerOfCreature(creature);
		MoveController moveController = Creature.TryGetMoveControllerOfCreature(creature);
		if (creatureCombatController == null || moveController == null)
		{
			return false;
		}
		creatureCombatController.CombatViewController.UpdateViewControllerTargets();
		// statusControllersAOE is a shared buffer; clearing it keeps targets from an earlier call
		// out.
		AIAT.statusControllersAOE.Clear();
		for (int i = 0; i < 3; i++)
		{
			List<TerrainBlock> terrainBlocksInCubicBorder = TF.GetTerrainBlocksInCubicBorder(moveController.GetCurrentTerrainBlock(), 1);
			foreach (TerrainBlock terrainBlock in terrainBlocksInCubicBorder)
			{
				if (!(terrainBlock == null))
				{
					// Only border blocks that have a nav level are matched against targets.
					if (terrainBlock.TerrainNavLevel != null)
					{
						foreach (StatusController target in creatureCombatController.CombatViewController.StatusControllerTargets)
						{
							if (target.GetTerrainBlockOfStatusController() == terrainBlock)
							{
								AIAT.statusControllersAOE.Add(target);
							}
						}
					}
				}
			}
		}
		if (AIAT.statusControllersAOE.Count == 0)
		{
			return false;
		}
		// The heading starts as the current facing and minAngle as the largest float, so the first
		// candidate always replaces them. Example: targets 30° and 100° off forward give a heading
		// toward the 30° one.
		Vector3 heading = creatureCombatController.transform.forward;
		float minAngle = 3.40282347E+38f;
		foreach (StatusController statusController in AIAT.statusControllersAOE)
		{
			float angle = Vector3.Angle(creatureCombatController.transform.forward, statusController.transform.position - creatureCombatController.transform.position);
			if (angle < minAngle)
			{
				minAngle = angle;
				heading = statusController.transform.position - creatureCombatController.transform.position;
			}
		}
		// Only the yaw of the chosen heading is used; any pitch from a height difference is
		// dropped.
		float y = Quaternion.LookRotation(heading).eulerAngles.y;
		JobSelectInfo jobSelectInfo = CreatureJobCombatMelee.CreateJobSelectInfoAOE(creature, y);
		if (jobSelectInfo.IsValid)
		{
			MainManager.NpcJobManager.NpcJobsSelectInfo.SelectNpcJob(jobSelectInfo);
			return true;
		}
		return false;
	}

	/// <summary>
	/// Ranged search over viewed targets. It requires combat state and a range attack, and passes
	/// null for terrainBlockTargetMine.
	/// </summary>
	private static bool TrySearchRangeAttackJobServer(Creature creature)
	{
		CreatureCombatController creatureCombatController = Creature.TryGetCombatControllerOfCreature(creature);
		if (!creatureCombatController.IsInCombatState)
		{
			return false;
		}
		if (!creatureCombatController.IsRangeAttack())
		{
			return false;
		}
		foreach (StatusController sController in creatureCombatController.CombatViewController.StatusControllerTargets)
		{
			if (AIAT.TrySearchRangeAttackDirectJobServer(creature, null, sController))
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Ranged gate: rejects dead, fully blocked, immobilized or burning targets.
	/// terrainBlockTargetMine goes to NpcJobCombatRange unchanged and may be null.
	/// </summary>
	public static bool TrySearchRangeAttackDirectJobServer(Creature creature, TerrainBlock terrainBlockTargetMine, StatusController sController)
	{
		if (creature == null)
		{
			return false;
		}
		if (sController == null)
		{
			return false;
		}
		if (sController.IsDead() || sController.IsBlockedAll() || sController.IsImmobilized() || sController.IsBurning())
		{
			return false;
		}
		JobSelectInfo jobSelectInfo = NpcJobCombatRange.CreateJobSelectInfoAI(creature, terrainBlockTargetMine, sController, false, -1f, false, false);
		if (jobSelectInfo.IsValid)
		{
			MainManager.NpcJobManager.NpcJobsSelectInfo.SelectNpcJob(jobSelectInfo);
			return true;
		}
		return false;
	}

	/// <summary>
	/// Hunt ranged search; unlike TrySearchRangeAttackJobServer it does not require combat state.
	/// </summary>
	private static bool TrySearchRangeAttackJobHuntServer(Creature creature)
	{
		CreatureCombatController creatureCombatController = Creature.TryGetCombatControllerOfCreature(creature);
		if (!creatureCombatController.IsRangeAttack())
		{
			return false;
		}
		foreach (StatusController sController in creatureCombatController.CombatViewController.StatusControllerTargets)
		{
			if (AIAT.TrySearchRangeAttackDirectJobHuntServer(creature, null, sController))
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Hunt ranged gate; unlike the normal ranged gate it does not reject burning targets.
	/// </summary>
	public static bool TrySearchRangeAttackDirectJobHuntServer(Creature creature, TerrainBlock terrainBlockTargetMine, StatusController sController)
	{
		if (creature == null)
		{
			return false;
		}
		if (sController == null)
		{
			return false;
		}
		if (sController.IsDead() || sController.IsBlockedAll() || sController.IsImmobilized())
		{
			return false;
		}
		JobSelectInfo jobSelectInfo = NpcJobCombatRange.CreateJobSelectInfoHuntAI(creature, terrainBlockTargetMine, sController, false, -1f);
		if (jobSelectInfo.IsValid)
		{
			MainManager.NpcJobManager.NpcJobsSelectInfo.SelectNpcJob(jobSelectInfo);
			return true;
		}
		return false;
	}

	/// <summary>
	/// Execute ranged gate: accepts immobilized and burning targets, and passes true as the
	/// factory's fourth argument.
	/// </summary>
	public static bool TrySearchRangeAttackDirectJobExecuteServer(Creature creature, TerrainBlock terrainBlockTargetMine, StatusController sController)
	{
		if (creature == null)
		{
			return false;
		}
		if (sController == null)
		{
			return false;
		}
		if (sController.IsDead() || sController.IsBlockedAll())
		{
			return false;
		}
		JobSelectInfo jobSelectInfo = NpcJobCombatRange.CreateJobSelectInfoAI(creature, terrainBlockTargetMine, sController, true, -1f, false, false);
		if (jobSelectInfo.IsValid)
		{
			MainManager.NpcJobManager.NpcJobsSelectInfo.SelectNpcJob(jobSelectInfo);
			return true;
		}
		return false;
	}

	/// <summary>
	/// Ranged break-down job. The creature is cast with as, so a non-Npc reaches the factory as
	/// null.
	/// </summary>
	public static bool TrySearchRangeAttackDirectJobBreakDownServer(Creature creature, TerrainBlock terrainBlockTargetMine, StatusController sController)
	{
		if (creature == null)
		{
			return false;
		}
		if (sController == null)
		{
			return false;
		}
		if (sController.IsDead() || sController.IsBlockedAll() || sController.IsImmobilized())
		{
			return false;
		}
		JobSelectInfo jobSelectInfo = NpcJobCombatRange.CreateJobSelectInfoBreakDown(creature as Npc, sController);
		if (jobSelectInfo.IsValid)
		{
			MainManager.NpcJobManager.NpcJobsSelectInfo.SelectNpcJob(jobSelectInfo);
			return true;
		}
		return false;
	}

	/// <summary>
	/// Repositions a creature that is running a ranged job. It finds a target block within 6,
	/// builds a path to it, and walks the path for the first block from which the current ranged
	/// target is within RangeMax and visible. A ranged job from that block is then selected with
	/// SelectNpcJobRangeWithout. Returns false when the job is not ranged, no path exists, or no
	/// block on the path qualifies.
	/// </summary>
	public static bool TrySearchRangeJobGoAwayServer(Creature creature)
	{
		CreatureJobController creatureJobController = Creature.TryGetCreatureJobController(creature);
		MoveController moveController = Creature.TryGetMoveControllerOfCreature(creature);
		CreatureStatusController creatureStatusController = Creature.TryGetStatusControllerOfCreature(creature);
		CreatureCombatController creatureCombatController = Creature.TryGetCombatControllerOfCreature(creature);
		if (creature == null || !(creatureJobController.CurrentJob is NpcJobCombatRange))
		{
			return false;
		}
		TerrainBlock terrainBlock = null;
		AIPathManager.SearchNewTargetTerrainPath(moveController.GetCurrentTerrainBlock(), ref terrainBlock, moveController.TPNL, 6, null);
		if (terrainBlock == null)
		{
			return false;
		}
		if (!TerrainNavigationManager.TryCreateValidTerrainPath(moveController.GetCurrentTerrainBlock(), terrainBlock, moveController.TPNL, TerrainNavigationManager.TERRAINPATHSEARCHTYPE.DEFAULT))
		{
			return false;
		}
		// TerrainNavigationManager.TerrainPath holds the path produced by
		// TryCreateValidTerrainPath just above, so it has to be read right after that call.
		List<TerrainNavLevel> terrainNavLevelsPath = TerrainNavigationManager.TerrainPath.TerrainNavLevelsPath;
		if (terrainNavLevelsPath.Count <= 1)
		{
			return false;
		}
		// The first level is dropped. A two-level path therefore leaves one candidate, and a
		// single-level path was already rejected above.
		terrainNavLevelsPath.RemoveAt(0);
		StatusController statusControllerTarget = ((NpcJobCombatRange)creatureJobController.CurrentJob).StatusControllerTarget;
		if (statusControllerTarget == null)
		{
			return false;
		}
		for (int i = 0; i < terrainNavLevelsPath.Count; i++)
		{
			if (terrainNavLevelsPath[i].TerrainBlock == null)
			{
				continue;
			}
			// Range and sight are tested from the block's top middle raised by the creature's
			// local Y offset, roughly where the creature would stand.
			if (CombatManager.IsStatusControllerInRange(TF.GetTerrainBlockGlobalTopMiddlePosition(terrainNavLevelsPath[i].TerrainBlock) + new Vector3(0f, creatureStatusController.GetLocalYOffset(), 0f), statusControllerTarget, creatureCombatController.CombatInfoRangeFinal.RangeMax))
			{
				if (CombatManager.IsStatusControllerVisible(TF.GetTerrainBlockGlobalTopMiddlePosition(terrainNavLevelsPath[i].TerrainBlock) + new Vector3(0f, creatureStatusController.GetLocalYOffset(), 0f), statusControllerTarget))
				{
					JobSelectInfo jobSelectInfo = NpcJobCombatRange.CreateJobSelectInfoAI(creature, terrainNavLevelsPath[i].TerrainBlock, statusControllerTarget, false, -1f, false, false);
					if (jobSelectInfo.IsValid)
					{
						MainManager.NpcJobManager.NpcJobsSelectInfo.SelectNpcJobRangeWithout(jobSelectInfo);
						return true;
					}
				}
			}
		}
		return false;
	}

	public static bool AIC_GENERAL_TrySearchMeleeAOEAttack(Creature creature)
	{
		return AIAT.TrySearchMeleeAttackDirectAOEJobServer(creature);
	}

	/// <summary>
	/// Toggle that allows a jump attempt on every other call. When the flag is clear it is set and
	/// true is returned; when it is set it is cleared and false is returned. Successive calls
	/// return true, false, true.
	/// </summary>
	private static bool AIC_CheckCreatureJumpAgain(Creature creature)
	{
		if (!creature.AICVars.IsJumpedChecked)
		{
			creature.AICVars.IsJumpedChecked = true;
			return true;
		}
		creature.AICVars.IsJumpedChecked = false;
		return false;
	}

	/// <summary>
	/// Attacks NPCs of the given AI controller. The order is ranged on each NPC, then jump attacks
	/// if a combat jump is rolled and the toggle allows it, then melee on each NPC, then melee on a
	/// door on the way to each NPC. When the jump roll succeeds, the melee and door steps are
	/// skipped even if no jump was made. isExecute switches to the execute gates, which accept
	/// immobilized targets.
	/// </summary>
	public static bool AIC_GENERAL_TryAttackColonistsFromAIController(Creature creature, int aiControllerIDTarget, float waitTime, bool isExecute)
	{
		MoveController moveController = Creature.TryGetMoveControllerOfCreature(creature);
		// Sorted by distance from the creature, so nearer NPCs are tried first in every stage.
		List<Npc> sortedNpcs = TDistanceSearch.CreateSortedNpcsListSL(creature.transform.position, NpcManager.GetAllNpcsOfAIController(aiControllerIDTarget));
		foreach (Npc npc in sortedNpcs)
		{
			if ((!isExecute) ? AIAT.TrySearchRangeAttackDirectJobServer(creature, null, npc.NpcStatusController) : AIAT.TrySearchRangeAttackDirectJobExecuteServer(creature, null, npc.NpcStatusController))
			{
				return true;
			}
		}
		if (AIAT.TryGetJumpProbablitlityCombat(creature))
		{
			// When the toggle refuses, the call returns false without trying melee.
			if (!AIAT.AIC_CheckCreatureJumpAgain(creature))
			{
				return false;
			}
			foreach (Npc npc in sortedNpcs)
			{
				if (!npc.NpcStatusController.IsAfterImmobilized())
				{
					if (AIAT.TrySearchJumpToBlockAttackServer(creature, npc.NpcStatusController, waitTime, 25, false))
					{
						return true;
					}
				}
			}
			return false;
		}
		foreach (Npc npc in sortedNpcs)
		{
			if ((!isExecute) ? AIAT.TrySearchMeleeAttackDirectJobServer(creature, npc.NpcStatusController) : AIAT.TrySearchMeleeAttackDirectJobExecuteServer(creature, npc.NpcStatusController))
			{
				return true;
			}
		}
		foreach (Npc npc in sortedNpcs)
		{
			BuildComponent buildComponent = AIAT.AIC_TryGetDoorOnWay(moveController.GetCurrentTerrainBlock(), npc.NpcMoveController.GetCurrentTerrainBlock());
			if (!(buildComponent == null))
			{
				if (AIAT.TrySearchMeleeAttackDirectJobServer(creature, buildComponent.BuildComponentStatusController))
				{
					return true;
				}
			}
		}
		return false;
	}

	/// <summary>
	/// Same order as AIC_GENERAL_TryAttackColonistsFromAIController, for the alive and mobile NPCs
	/// of aiPlayerTarget. Each stage skips NPCs still in the after-immobilized state, and there is
	/// no execute mode.
	/// </summary>
	public static bool AIC_GENERAL_TryAttackColonist(Creature creature, AIPlayer aiPlayerTarget, float waitTime)
	{
		MoveController moveController = Creature.TryGetMoveControllerOfCreature(creature);
		List<Npc> sortedNpcs = TDistanceSearch.CreateSortedNpcsListSL(creature.transform.position, NpcManager.GetAllAliveAndNotImmobilizedNpcsOfOwner(aiPlayerTarget.OwnerID));
		using (List<Npc>.Enumerator enumerator = sortedNpcs.GetEnumerator())
		{
			while (enumerator.MoveNext())
			{
				Npc npc = enumerator.Current;
				if (!npc.NpcStatusController.IsAfterImmobilized())
				{
					if (AIAT.TrySearchRangeAttackDirectJobServer(creature, null, npc.NpcStatusController))
					{
						return true;
					}
				}
			}
		}
		if (AIAT.TryGetJumpProbablitlityCombat(creature))
		{
			if (!AIAT.AIC_CheckCreatureJumpAgain(creature))
			{
				return false;
			}
			foreach (Npc npc in sortedNpcs)
			{
				if (!npc.NpcStatusController.IsAfterImmobilized())
				{
					if (AIAT.TrySearchJumpToBlockAttackServer(creature, npc.NpcStatusController, waitTime, 25, false))
					{
						return true;
					}
				}
			}
			return false;
		}
		foreach (Npc npc in sortedNpcs)
		{
			if (!npc.NpcStatusController.IsAfterImmobilized())
			{
				if (AIAT.TrySearchMeleeAttackDirectJobServer(creature, npc.NpcStatusController))
				{
					return true;
				}
			}
		}
		foreach (Npc npc in sortedNpcs)
		{
			if (!npc.NpcStatusController.IsAfterImmobilized())
			{
				BuildComponent buildComponent = AIAT.AIC_TryGetDoorOnWay(moveController.GetCurrentTerrainBlock(), npc.NpcMoveController.GetCurrentTerrainBlock());
				if (!(buildComponent == null))
				{
					if (AIAT.TrySearchMeleeAttackDirectJobServer(creature, buildComponent.BuildComponentStatusController))
					{
						return true;
					}
				}
			}
		}
		return false;
	}

	/// <summary>
	/// Puts a static-position animal into a cage. If its current go-to job allows a jump-stay, it
	/// stays in the cage at the given block. A sleeping creature, or one in an IMMOBILIZED
	/// off-state, gets a cage go-to job. Otherwise it jumps into the cage at terrainBlockJumpTo, or
	/// at its current block when that is null. The last two branches always report true.
	/// </summary>
	public static bool AIC_GENERAL_SPM_JumpInCage(TerrainBlock terrainBlockJumpTo, Creature creature, byte jobType, float time, float endRotation)
	{
		if (creature.LinkedCreatureJobController.CurrentJob is CreatureJobGoToTerrainBlock)
		{
			CreatureJobGoToTerrainBlock creatureJobGoToTerrainBlock = creature.LinkedCreatureJobController.CurrentJob as CreatureJobGoToTerrainBlock;
			if (creatureJobGoToTerrainBlock.IsJumpStayValid())
			{
				((Animal)creature).CreatureStaticPositionController.NTStayInCageServer(terrainBlockJumpTo, jobType, time, endRotation);
				return true;
			}
		}
		CreatureStatusController creatureStatusController = Creature.TryGetStatusControllerOfCreature(creature);
		if (creature.LinkedCreatureStatusController.IsSleeping())
		{
			JobSelectInfo jobSelectInfo = CreatureJobGoToTerrainBlock.CreateJobSelectInfoInCage(creature, jobType, time, endRotation);
			if (!jobSelectInfo.IsInvalid())
			{
				MainManager.NetworkMainManager.NetworkNpcJobManager.SendJobGoToTerrainBlock((NTS_CreatureJobGoToTerrainBlockInit)jobSelectInfo.NTS, false);
				return true;
			}
		}
		if (creature.LinkedCreatureJobController.CurrentJob is CreatureJobOffState)
		{
			CreatureJobOffState creatureJobOffState = creature.LinkedCreatureJobController.CurrentJob as CreatureJobOffState;
			if (creatureJobOffState.Type == CreatureJobOffState.TYPE.IMMOBILIZED)
			{
				JobSelectInfo jobSelectInfo = CreatureJobGoToTerrainBlock.CreateJobSelectInfoInCage(creature, jobType, time, endRotation);
				if (!jobSelectInfo.IsInvalid())
				{
					MainManager.NetworkMainManager.NetworkNpcJobManager.SendJobGoToTerrainBlock((NTS_CreatureJobGoToTerrainBlockInit)jobSelectInfo.NTS, false);
					return true;
				}
			}
		}
		TerrainBlock terrainBlock = terrainBlockJumpTo;
		if (terrainBlock != null)
		{
			((Animal)creature).CreatureStaticPositionController.NTJumpInCageServer(terrainBlock, jobType, time, -1f);
			return true;
		}
		((Animal)creature).CreatureStaticPositionController.NTJumpInCageServer(Creature.TryGetMoveControllerOfCreature(creature).GetCurrentTerrainBlock(), jobType, time, -1f);
		return true;
	}

	/// <summary>
	/// Jumps a static animal to a block around terrainBlockJumpTo. It searches the nav mesh within
	/// rangeNav first, then a grid within rangeDefault, scoring up to maxSearch candidates each
	/// time; without a result it jumps in place. Always returns true.
	/// </summary>
	public static bool AIC_GENERAL_SPM_JumpToTarget(TerrainBlock terrainBlockJumpTo, Creature creature, int rangeNav, int rangeDefault, float time, int maxSearch = 25)
	{
		TerrainBlock terrainBlock = AIAT.AIC_GENERAL_SPM_SearchTerrainBlockAroundTerrainBlock(terrainBlockJumpTo, creature, rangeNav, rangeDefault, maxSearch, false);
		if (terrainBlock != null)
		{
			((Animal)creature).CreatureStaticPositionController.NTJumpToPositionServer(terrainBlock, time, -1f);
			return true;
		}
		((Animal)creature).CreatureStaticPositionController.NTJumpToPositionServer(Creature.TryGetMoveControllerOfCreature(creature).GetCurrentTerrainBlock(), time, -1f);
		return true;
	}

	/// <summary>
	/// Like AIC_GENERAL_SPM_JumpToTarget but with an explicit jump time. It returns false when the
	/// creature is dead, blocked, immobilized or already jumping.
	/// </summary>
	public static bool AIC_GENERAL_SPM_JumpToTargetWithJumpTime(TerrainBlock terrainBlockJumpTo, Creature creature, int rangeNav, int rangeDefault, float time, float jumpTime, int maxSearch = 25)
	{
		StatusController linkedCreatureStatusController = creature.LinkedCreatureStatusController;
		if (linkedCreatureStatusController == null || linkedCreatureStatusController.IsDead() || linkedCreatureStatusController.IsBlockedAll() || linkedCreatureStatusController.IsImmobilized() || linkedCreatureStatusController.IsInJump())
		{
			return false;
		}
		TerrainBlock terrainBlock = AIAT.AIC_GENERAL_SPM_SearchTerrainBlockAroundTerrainBlock(terrainBlockJumpTo, creature, rangeNav, rangeDefault, maxSearch, false);
		if (terrainBlock != null)
		{
			((Animal)creature).CreatureStaticPositionController.NTJumpToPositionWithJumpTimeServer(terrainBlock, time, jumpTime, -1f);
			return true;
		}
		((Animal)creature).CreatureStaticPositionController.NTJumpToPositionWithJumpTimeServer(Creature.TryGetMoveControllerOfCreature(creature).GetCurrentTerrainBlock(), time, jumpTime, -1f);
		return true;
	}

	/// <summary>
	/// Decides whether combat should use a jump. It returns false without a static position
	/// controller, when jumping is not possible, or when the combat jump probability is exactly 0.
	/// Static creatures always jump; others roll the probability, so 0.3 jumps on about three calls
	/// in ten.
	/// </summary>
	private static bool TryGetJumpProbablitlityCombat(Creature creature)
	{
		CreatureStaticPositionController creatureStaticPositionController = Creature.TryGetStaticPositionControllerOfCreature(creature);
		if (creatureStaticPositionController == null)
		{
			return false;
		}
		if (!creatureStaticPositionController.IsCanJump())
		{
			return false;
		}
		if (creatureStaticPositionController.GetJumpProbabilityCombat() == 0f)
		{
			return false;
		}
		if (creatureStaticPositionController.IsStatic())
		{
			return true;
		}
		return TRandom.GetRandomCheck01(creatureStaticPositionController.GetJumpProbabilityCombat());
	}

	/// <summary>
	/// Jump attack, for Animals only. It looks for a landing block around the target's block using
	/// the creature's nav and default jump search ranges, then starts a jump-to-attack there with
	/// waitTime. isSearch3D widens the grid fallback to a cube.
	/// </summary>
	private static bool TrySearchJumpToBlockAttackServer(Creature creature, StatusController sController, float waitTime, int maxSearch = 25, bool isSearch3D = false)
	{
		if (creature == null)
		{
			return false;
		}
		if (!(creature is Animal))
		{
			return false;
		}
		if (sController == null)
		{
			return false;
		}
		if (sController.IsDead() || sController.IsBlockedAll() || sController.IsImmobilized())
		{
			return false;
		}
		TerrainBlock terrainBlockOfStatusController = sController.GetTerrainBlockOfStatusController();
		if (terrainBlockOfStatusController != null)
		{
			TerrainBlock terrainBlock = AIAT.AIC_GENERAL_SPM_SearchTerrainBlockAroundTerrainBlock(terrainBlockOfStatusController, creature, creature.GetJumpRangeNavSearch(), creature.GetJumpRangeDefaultSearch(), maxSearch, isSearch3D);
			if (terrainBlock != null)
			{
				((Animal)creature).CreatureStaticPositionController.NTJumpToPositionAttackServer(terrainBlock, sController, waitTime);
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// For static spawn/despawn creatures: jump attacks toward each undestroyed build component in
	/// list order, searched in 3D with a wait of 5. Attempts happen only on calls where the jump
	/// toggle allows them.
	/// </summary>
	public static bool AIC_GENERAL_TryJumpNearBuildComponentsDirectSTATIC(Creature creature, List<BuildComponent> buildComponents)
	{
		MoveController moveController = Creature.TryGetMoveControllerOfCreature(creature);
		if (moveController == null || moveController.GetCurrentTerrainBlock() == null)
		{
			return false;
		}
		if (!creature.IsStaticSpawnDespawn())
		{
			return false;
		}
		if (!AIAT.AIC_CheckCreatureJumpAgain(creature))
		{
			return false;
		}
		foreach (BuildComponent buildComponent in buildComponents)
		{
			if (!BMF.IsBCDestroyed(buildComponent))
			{
				if (AIAT.TrySearchJumpToBlockAttackServer(creature, buildComponent.BuildComponentStatusController, 5f, 25, true))
				{
					return true;
				}
			}
		}
		return false;
	}

	/// <summary>
	/// Tries ranged, then melee, on each undestroyed component in list order; false when none
	/// accepts either.
	/// </summary>
	public static bool AIC_GENERAL_TryAttackBuildComponentsDirect(Creature creature, List<BuildComponent> buildComponents)
	{
		MoveController moveController = Creature.TryGetMoveControllerOfCreature(creature);
		if (moveController == null || moveController.GetCurrentTerrainBlock() == null)
		{
			return false;
		}
		foreach (BuildComponent buildComponent in buildComponents)
		{
			if (!BMF.IsBCDestroyed(buildComponent))
			{
				if (AIAT.TrySearchRangeAttackDirectJobServer(creature, null, buildComponent.BuildComponentStatusController))
				{
					return true;
				}
				if (AIAT.TrySearchMeleeAttackDirectJobServer(creature, buildComponent.BuildComponentStatusController))
				{
					return true;
				}
			}
		}
		foreach (BuildComponent buildComponent in buildComponents)
		{
			if (!BMF.IsBCDestroyed(buildComponent))
			{
				BuildComponent door = AIAT.AIC_TryGetDoorOnWay(moveController.GetCurrentTerrainBlock(), buildComponent.GetRandomTerrainBlockForNpcActionAttack());
				if (AIAT.TrySearchRangeAttackDirectJobServer(creature, null, buildComponent.BuildComponentStatusController))
				{
					return true;
				}
				if (AIAT.TrySearchMeleeAttackDirectJobServer(creature, buildComponent.BuildComponentStatusController))
				{
					return true;
				}
			}
		}
		return false;
	}

	/// <summary>
	/// Gathers up to 100 build components owned by any of aiPlayerIDs from the 5 map points nearest
	/// the creature. It sorts them by distance and starts a ranged or melee job on the first that
	/// accepts one.
	/// </summary>
	public static bool AIC_GENERAL_TryAttackBuildComponentDefault(Creature creature, List<int> aiPlayerIDs)
	{
		MoveController moveController = Creature.TryGetMoveControllerOfCreature(creature);
		if (moveController == null || moveController.GetCurrentTerrainBlock() == null)
		{
			return false;
		}
		// buildComponentsNestAttack is shared scratch; it is cleared so only this search's
		// components are sorted.
		AIAT.buildComponentsNestAttack.Clear();
		AIAT.AIC_GENERAL_BCAttackCheckLowPriorityAttack(moveController.GetCurrentTerrainBlock(), aiPlayerIDs, AIAT.buildComponentsNestAttack, 5, 100);
		List<BuildComponent> sortedBuildComponents = TDistanceSearch.CreateSortedBuildComponentsListSL<BuildComponent>(TF.GetTerrainBlockGlobalTopMiddlePosition(moveController.GetCurrentTerrainBlock()), AIAT.buildComponentsNestAttack);
		// Ranged is tried before melee for each component.
		foreach (BuildComponent buildComponent in sortedBuildComponents)
		{
			if (AIAT.TrySearchRangeAttackDirectJobServer(creature, null, buildComponent.BuildComponentStatusController))
			{
				return true;
			}
			if (AIAT.TrySearchMeleeAttackDirectJobServer(creature, buildComponent.BuildComponentStatusController))
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Fills buildComponents from map points that hold build components, visiting at most
	/// limitAIPoints points nearest tStart. It stops as soon as the list reaches
	/// limitBuildComponents. A null start returns at once, and an empty map adds nothing.
	/// </summary>
	private static void AIC_GENERAL_BCAttackCheckLowPriorityAttack(TerrainBlock tStart, List<int> aiPlayerIDs, List<BuildComponent> buildComponents, int limitAIPoints = 5, int limitBuildComponents = 25)
	{
		if (tStart == null)
		{
			return;
		}
		List<AIMapPoint> aiMapPoints = AIMF.CreateAIMapPointsDefaultListOnlyWithBCs(aiPlayerIDs);
		List<AIMapPoint> sortedAIMapPoints = TDistanceSearch.CreateSortedAIMapPointListSL(TF.GetTerrainBlockGlobalTopMiddlePosition(tStart), aiMapPoints);
		for (int i = 0; i < limitAIPoints; i++)
		{
			if (i >= sortedAIMapPoints.Count)
			{
				break;
			}
			if (AIAT.AIC_GENERAL_BCAttackGetBuildCOmponentsByAIMapPoint(sortedAIMapPoints[i], buildComponents, aiPlayerIDs, ref limitBuildComponents))
			{
				return;
			}
		}
	}

	/// <summary>
	/// Scans one map point's footprint on the layer just above its lowest Y, with exclusive upper
	/// bounds on x and z. Example: x range (10,14) and z range (20,22) check 4 × 2 = 8 blocks.
	/// Blocks that are inactive and have no nav level yield their registered build component, which
	/// must pass the floor filter, belong to one of aiPlayerIDs and not already be listed. Returns
	/// true once the limit is reached, which ends the caller's loop.
	/// </summary>
	private static bool AIC_GENERAL_BCAttackGetBuildCOmponentsByAIMapPoint(AIMapPoint aiMapPoint, List<BuildComponent> buildComponents, List<int> aiPlayerIDs, ref int limitBuildComponents)
	{
		Vector2Int xrange = aiMapPoint.GetXRange();
		Vector2Int yrange = aiMapPoint.GetYRange();
		Vector2Int zrange = aiMapPoint.GetZRange();
		int layerY = yrange.x + 1;
		for (int i = xrange.x; i < xrange.y; i++)
		{
			for (int j = zrange.x; j < zrange.y; j++)
			{
				TerrainBlock terrainBlockAtIndex = TF.GetTerrainBlockAtIndex(new Vector3Int(i, layerY, j));
				if (!(terrainBlockAtIndex == null))
				{
					if (!terrainBlockAtIndex.IsActive)
					{
						if (terrainBlockAtIndex.TerrainNavLevel == null)
						{
							BuildComponent buildComponent = MainManager.TerrainBlockInfoDataBase.GetEntryAsType<BuildComponent>(terrainBlockAtIndex);
							if (buildComponent != null)
							{
								if (AIAT.AIC_GENERAL_BCAttackCheckBuildComponentValid(buildComponent))
								{
									if (aiPlayerIDs.Contains(buildComponent.NTIdentity.OwnerID))
									{
										if (!buildComponents.Contains(buildComponent))
										{
											buildComponents.Add(buildComponent);
										}
									}
								}
							}
							// The limit check runs for every inactive, nav-less block even when
							// nothing was added, so a list already at the limit returns on the
							// first such block.
							if (buildComponents.Count >= limitBuildComponents)
							{
								return true;
							}
						}
					}
				}
			}
		}
		return false;
	}

	/// <summary>
	/// Excludes construction floors; the Unity object-to-bool conversion makes the negated as-cast
	/// true for any other component type.
	/// </summary>
	private static bool AIC_GENERAL_BCAttackCheckBuildComponentValid(BuildComponent b)
	{
		return !(b as BuildComponentConstructionFloor);
	}

	/// <summary>
	/// For an NPC in a group whose attack type is DEFEND: joins the fight by attacking a target
	/// another member already has.
	/// </summary>
	public static bool TrySearchAttackJobNpcGroupDefend(Creature creature)
	{
		if (!(creature.AIController is AIControllerNpcGroup))
		{
			return false;
		}
		if (!(creature is Npc))
		{
			return false;
		}
		AIControllerNpcGroup aicontrollerNpcGroup = creature.AIController as AIControllerNpcGroup;
		if (aicontrollerNpcGroup.AttackType != AIControllerNpcGroup.ATTACK_TYPE.DEFEND)
		{
			return false;
		}
		Npc npcThis = creature as Npc;
		return AIAT.TryAttackStatusControllerTargetOfAnyMember(npcThis, aicontrollerNpcGroup.Npcs);
	}

	/// <summary>
	/// Collects the distinct current targets of every other member, then tries ranged before melee
	/// on each, in collection order. An NPC already in any combat does nothing.
	/// </summary>
	public static bool TryAttackStatusControllerTargetOfAnyMember(Npc npc, List<Npc> npcs)
	{
		if (npc.LinkedCreatureCombatController.IsInAnyCombat())
		{
			return false;
		}
		AIAT.statusControllerTargetsFound.Clear();
		foreach (Npc member in npcs)
		{
			if (!(npc == member))
			{
				if (member.LinkedCreatureCombatController.StatusControllerTarget != null)
				{
					if (!AIAT.statusControllerTargetsFound.Contains(member.LinkedCreatureCombatController.StatusControllerTarget))
					{
						AIAT.statusControllerTargetsFound.Add(member.LinkedCreatureCombatController.StatusControllerTarget);
					}
				}
			}
		}
		foreach (StatusController sController in AIAT.statusControllerTargetsFound)
		{
			bool isAttackStarted = false;
			isAttackStarted = AIAT.TrySearchRangeAttackDirectJobServer(npc, null, sController);
			if (isAttackStarted)
			{
				return true;
			}
			isAttackStarted = AIAT.TrySearchMeleeAttackDirectJobServer(npc, sController);
			if (isAttackStarted)
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Returns the defend candidates near tSearch, sorted by distance from the creature. On the
	/// early exit it returns the cleared shared buffer itself, so the result is empty.
	/// </summary>
	private static List<BuildComponent> AIC_GENERAL_GetBuildComponentToDefend(Creature creature, TerrainBlock tSearch, List<int> aiPlayerIDs)
	{
		AIAT.buildComponentsNestDefend.Clear();
		MoveController moveController = Creature.TryGetMoveControllerOfCreature(creature);
		if (moveController == null || moveController.GetCurrentTerrainBlock() == null || tSearch == null || tSearch.TerrainNavLevel == null)
		{
			return AIAT.buildComponentsNestDefend;
		}
		AIAT.AIC_AnimalNest_CheckLowPriorityDefend(moveController.GetCurrentTerrainBlock(), tSearch, 20f, aiPlayerIDs, AIAT.buildComponentsNestDefend, 5, 100);
		return TDistanceSearch.CreateSortedBuildComponentsListSL<BuildComponent>(TF.GetTerrainBlockGlobalTopMiddlePosition(moveController.GetCurrentTerrainBlock()), AIAT.buildComponentsNestDefend);
	}

	/// <summary>
	/// Melee on the nearest build component of the listed owners found in up to 5 map points within
	/// 20 of tSearch, capped at 100 components.
	/// </summary>
	public static bool AIC_AnimalNest_GetBuildComponentToAttackFromDefend(Creature creature, TerrainBlock tSearch, List<int> aiPlayerIDs)
	{
		MoveController moveController = Creature.TryGetMoveControllerOfCreature(creature);
		if (moveController == null || moveController.GetCurrentTerrainBlock() == null || tSearch == null || tSearch.TerrainNavLevel == null)
		{
			return false;
		}
		AIAT.buildComponentsNestDefend.Clear();
		AIAT.AIC_AnimalNest_CheckLowPriorityDefend(moveController.GetCurrentTerrainBlock(), tSearch, 20f, aiPlayerIDs, AIAT.buildComponentsNestDefend, 5, 100);
		List<BuildComponent> sortedBuildComponents = TDistanceSearch.CreateSortedBuildComponentsListSL<BuildComponent>(TF.GetTerrainBlockGlobalTopMiddlePosition(moveController.GetCurrentTerrainBlock()), AIAT.buildComponentsNestDefend);
		foreach (BuildComponent buildComponent in sortedBuildComponents)
		{
			if (AIAT.TrySearchMeleeAttackDirectJobServer(creature, buildComponent.BuildComponentStatusController))
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Defend variant of the low-priority scan. Map points are limited to those within range of
	/// tSearch and sorted by distance from tStart, and both blocks need nav levels.
	/// </summary>
	private static void AIC_AnimalNest_CheckLowPriorityDefend(TerrainBlock tStart, TerrainBlock tSearch, float range, List<int> aiPlayerIDs, List<BuildComponent> buildComponents, int limitAIPoints = 5, int limitBuildComponents = 25)
	{
		if (tStart == null || tSearch == null)
		{
			return;
		}
		if (tStart.TerrainNavLevel == null || tSearch.TerrainNavLevel == null)
		{
			return;
		}
		List<AIMapPoint> aiMapPoints = AIMF.CreateAIMapPointsDefaultInAreaListOnlyWithBCs(tSearch, range, aiPlayerIDs);
		List<AIMapPoint> sortedAIMapPoints = TDistanceSearch.CreateSortedAIMapPointListSL(TF.GetTerrainBlockGlobalTopMiddlePosition(tStart), aiMapPoints);
		for (int i = 0; i < limitAIPoints; i++)
		{
			if (i >= sortedAIMapPoints.Count)
			{
				break;
			}
			if (AIAT.AIC_GENERAL_BCAttackGetBuildCOmponentsByAIMapPoint(sortedAIMapPoints[i], buildComponents, aiPlayerIDs, ref limitBuildComponents))
			{
				return;
			}
		}
	}

	/// <summary>
	/// Raids food containers of aiPlayerTarget. Meal items are shuffled so each call starts with a
	/// random item, and for each item up to 10 containers, sorted by distance, are checked. A
	/// container already linked to an attack object is skipped and raises the limit by one, so
	/// three linked containers among the first ten stretch the scan to thirteen. Reachable
	/// containers get a melee job; unreachable ones get one on a door on the way.
	/// </summary>
	private static bool AIC_GENERAL_TryAttackItemContainer(Creature creature, AIPlayer aiPlayerTarget)
	{
		MoveController moveController = Creature.TryGetMoveControllerOfCreature(creature);
		List<ItemFood> allExistingInsectAttackMealItems = MainManager.ItemContainerManager.GetAllExistingInsectAttackMealItems(aiPlayerTarget.OwnerID);
		TRandom.ShuffleListRandom<ItemFood>(allExistingInsectAttackMealItems);
		using (List<ItemFood>.Enumerator enumerator = allExistingInsectAttackMealItems.GetEnumerator())
		{
			while (enumerator.MoveNext())
			{
				ItemResource itemFood = enumerator.Current;
				List<ItemContainer> sortedContainers = MainManager.ItemContainerManager.CreateSortedItemContainerListOfItemWithoutTPNLAndPriorityCheckCheck(moveController.GetCurrentTerrainBlock(), itemFood, aiPlayerTarget.OwnerID, new Func<ItemContainer, Item, int, bool>(ItemContainerManager.ICValidFunctionAll), 1000f, true);
				int checkLimit = 10;
				int index = 0;
				while (index < checkLimit && index < sortedContainers.Count)
				{
					if (sortedContainers[index].ItemContainerStatusController.LinkedAttackObject != null)
					{
						checkLimit++;
					}
					else
					{
						if (TerrainPathManager.IsTerrainPathValidOnly(moveController, sortedContainers[index].TerrainBlock))
						{
							if (AIAT.TrySearchMeleeAttackDirectJobServer(creature, sortedContainers[index].ItemContainerStatusController))
							{
								return true;
							}
						}
						else
						{
							BuildComponent buildComponent = AIAT.AIC_TryGetDoorOnWay(moveController.GetCurrentTerrainBlock(), sortedContainers[index].TerrainBlock);
							if (!(buildComponent == null))
							{
								if (AIAT.TrySearchMeleeAttackDirectJobServer(creature, buildComponent.BuildComponentStatusController))
								{
									return true;
								}
							}
						}
					}
					index++;
				}
			}
		}
		return false;
	}

	/// <summary>
	/// Defend action for nest animals. Static creatures try ranged on viewed targets, then the
	/// static damage-dealer routine. Mobile creatures try ranged, then melee on viewed targets,
	/// then the full damage-dealer routine.
	/// </summary>
	public static bool AIC_GENERAL_TryMakeMainActionDefendNest(List<object> damageDealers, Creature creature, float waitTime)
	{
		if (creature.IsStatic())
		{
			return AIAT.TrySearchRangeAttackJobServer(creature) || AIAT.AIC_AnimalNest_TryMakeMainActionDefendFromDamageDealersIsStatic(damageDealers, creature, waitTime);
		}
		return AIAT.TrySearchRangeAttackJobServer(creature) || AIAT.TrySearchMeleeAttackJobServer(creature) || AIAT.AIC_AnimalNest_TryMakeMainActionDefendFromDamageDealers(damageDealers, creature, waitTime);
	}

	/// <summary>
	/// Escalating defence against damage dealers, nearest to the creature's aim point first. Each
	/// stage considers only dealers that are not null, destroyed, dead, blocked, immobilized or
	/// after-immobilized. Stages: ranged or melee on a dealer; a jump attack when rolled; melee on
	/// a door toward a dealer; melee on build components near each dealer; then melee on build
	/// components near each viewed target.
	/// </summary>
	public static bool AIC_AnimalNest_TryMakeMainActionDefendFromDamageDealers(List<object> damageDealers, Creature creature, float waitTime)
	{
		List<StatusController> sortedDamageDealers = TDistanceSearch.CreateSortedStatusControllerListSL(Creature.TryGetStatusControllerOfCreature(creature).GetAimMiddlePosition(), damageDealers);
		foreach (StatusController statusController in sortedDamageDealers)
		{
			if (!(statusController == null))
			{
				if (!statusController.IsDestroyed)
				{
					if (!statusController.IsDead())
					{
						if (!statusController.IsBlockedAll())
						{
							if (!statusController.IsImmobilized())
							{
								if (!statusController.IsAfterImmobilized())
								{
									if (AIAT.TrySearchRangeAttackDirectJobServer(creature, null, statusController))
									{
										return true;
									}
									if (AIAT.TrySearchMeleeAttackDirectJobServer(creature, statusController))
									{
										return true;
									}
								}
							}
						}
					}
				}
			}
		}
		// Unlike the colonist attacks, a failed jump roll here does not end the search.
		if (AIAT.TryGetJumpProbablitlityCombat(creature))
		{
			foreach (StatusController statusController in sortedDamageDealers)
			{
				if (!(statusController == null))
				{
					if (!statusController.IsDestroyed)
					{
						if (!statusController.IsDead())
						{
							if (!statusController.IsBlockedAll())
							{
								if (!statusController.IsImmobilized())
								{
									if (!statusController.IsAfterImmobilized())
									{
										if (AIAT.TrySearchJumpToBlockAttackServer(creature, statusController, waitTime, 25, false))
										{
											return true;
										}
									}
								}
							}
						}
					}
				}
			}
		}
		MoveController moveController = Creature.TryGetMoveControllerOfCreature(creature);
		if (moveController == null)
		{
			return false;
		}
		foreach (StatusController statusController in sortedDamageDealers)
		{
			if (!(statusController == null))
			{
				if (!statusController.IsDestroyed)
				{
					if (!statusController.IsDead())
					{
						if (!statusController.IsBlockedAll())
						{
							if (!statusController.IsImmobilized())
							{
								if (!statusController.IsAfterImmobilized())
								{
									BuildComponent buildComponent = AIAT.AIC_TryGetDoorOnWay(moveController.GetCurrentTerrainBlock(), statusController.GetTerrainBlockOfStatusController());
									if (!(buildComponent == null))
									{
										if (AIAT.TrySearchMeleeAttackDirectJobServer(creature, buildComponent.BuildComponentStatusController))
										{
											return true;
										}
									}
								}
							}
						}
					}
				}
			}
		}
		foreach (StatusController statusController in sortedDamageDealers)
		{
			if (!(statusController == null))
			{
				if (!statusController.IsDestroyed)
				{
					if (!statusController.IsDead())
					{
						if (!statusController.IsBlockedAll())
						{
							if (!statusController.IsImmobilized())
							{
								if (!statusController.IsAfterImmobilized())
								{
									// Build components of every AI player are candidates here, not
									// only one owner's.
									if (AIAT.AIC_AnimalNest_GetBuildComponentToAttackFromDefend(creature, statusController.GetTerrainBlockOfStatusController(), AIPlayerManager.GetAllAIPlayerIDs()))
									{
										return true;
									}
								}
							}
						}
					}
				}
			}
		}
		CreatureCombatController creatureCombatController = Creature.TryGetCombatControllerOfCreature(creature);
		if (creatureCombatController == null)
		{
			return false;
		}
		using (List<StatusController>.Enumerator enumerator = creatureCombatController.CombatViewController.StatusControllerTargets.GetEnumerator())
		{
			while (enumerator.MoveNext())
			{
				StatusController viewedTarget = enumerator.Current;
				if (!(viewedTarget == null))
				{
					if (!viewedTarget.IsDestroyed)
					{
						if (!viewedTarget.IsDead())
						{
							if (!viewedTarget.IsBlockedAll())
							{
								if (!viewedTarget.IsImmobilized())
								{
									if (!viewedTarget.IsAfterImmobilized())
									{
										if (AIAT.AIC_AnimalNest_GetBuildComponentToAttackFromDefend(creature, viewedTarget.GetTerrainBlockOfStatusController(), AIPlayerManager.GetAllAIPlayerIDs()))
										{
											return true;
										}
									}
								}
							}
						}
					}
				}
			}
		}
		return false;
	}

	/// <summary>
	/// Defence for static creatures: ranged on each valid dealer, then jump attacks toward each,
	/// then a stage driven by the build components found near each dealer.
	/// </summary>
	public static bool AIC_AnimalNest_TryMakeMainActionDefendFromDamageDealersIsStatic(List<object> damageDealers, Creature creature, float waitTime)
	{
		List<StatusController> sortedDamageDealers = TDistanceSearch.CreateSortedStatusControllerListSL(Creature.TryGetStatusControllerOfCreature(creature).GetAimMiddlePosition(), damageDealers);
		foreach (StatusController statusController in sortedDamageDealers)
		{
			if (!(statusController == null))
			{
				if (!statusController.IsDestroyed)
				{
					if (!statusController.IsDead())
					{
						if (!statusController.IsBlockedAll())
						{
							if (!statusController.IsImmobilized())
							{
								if (!statusController.IsAfterImmobilized())
								{
									if (AIAT.TrySearchRangeAttackDirectJobServer(creature, null, statusController))
									{
										return true;
									}
								}
							}
						}
					}
				}
			}
		}
		foreach (StatusController statusController in sortedDamageDealers)
		{
			if (!(statusController == null))
			{
				if (!statusController.IsDestroyed)
				{
					if (!statusController.IsDead())
					{
						if (!statusController.IsBlockedAll())
						{
							if (!statusController.IsImmobilized())
							{
								if (!statusController.IsAfterImmobilized())
								{
									if (AIAT.TrySearchJumpToBlockAttackServer(creature, statusController, waitTime, 25, false))
									{
										return true;
									}
								}
							}
						}
					}
				}
			}
		}
		foreach (StatusController statusController in sortedDamageDealers)
		{
			if (!(statusController == null))
			{
				if (!statusController.IsDestroyed)
				{
					if (!statusController.IsDead())
					{
						if (!statusController.IsBlockedAll())
						{
							if (!statusController.IsImmobilized())
							{
								if (!statusController.IsAfterImmobilized())
								{
									List<BuildComponent> buildComponentsToDefend = AIAT.AIC_GENERAL_GetBuildComponentToDefend(creature, statusController.GetTerrainBlockOfStatusController(), AIPlayerManager.GetAllAIPlayerIDs());
									using (List<BuildComponent>.Enumerator enumerator = buildComponentsToDefend.GetEnumerator())
									{
										while (enumerator.MoveNext())
										{
											if (AIAT.TrySearchRangeAttackDirectJobServer(creature, null, statusController))
											{
												return true;
											}
										}
									}
									foreach (BuildComponent buildComponent in buildComponentsToDefend)
									{
										if (AIAT.TrySearchJumpToBlockAttackServer(creature, statusController, waitTime, 25, false))
										{
											return true;
										}
									}
								}
							}
						}
					}
				}
			}
		}
		return false;
	}

	/// <summary>
	/// Default defend job for herd animals. Static creatures use the herd's static nest job. Others
	/// watch around a block near the nest when one exists, else around the alpha, else around
	/// themselves, with a wait drawn from WaitTimeJobDefend and range RANGE_BETAS.
	/// </summary>
	public static bool AIC_GENERAL_TryMakeDefendActionDefault(AIControllerAnimalHerd aiController, Creature creature, float waitTime)
	{
		if (creature.IsStatic())
		{
			return CreatureJobGoToTerrainBlock.AIC_AnimalHerd_CreateStaticCreatureJobDefaultNest(aiController, creature, waitTime);
		}
		TerrainBlock terrainBlock = aiController.TryGetTerrainBlockAroundNest();
		TerrainBlock alphaBlock = (aiController.CreatureAlpha != null) ? Creature.TryGetMoveControllerOfCreature(aiController.CreatureAlpha).GetCurrentTerrainBlock() : null;
		JobSelectInfo jobSelectInfo;
		if (terrainBlock != null)
		{
			jobSelectInfo = CreatureJobGoToTerrainBlock.CreateJobSelectInfoAnimalFrom(creature, terrainBlock, CreatureJobGoToTerrainBlock.COMMAND_TYPE.WATCH, AIAnimalManager.GetAnimationGoingAroundOfAnimal(creature), TRandom.Range(aiController.GetAIInfoAny().WaitTimeJobDefend), aiController.RANGE_BETAS, null);
		}
		else if (alphaBlock != null)
		{
			jobSelectInfo = CreatureJobGoToTerrainBlock.CreateJobSelectInfoAnimalFrom(creature, alphaBlock, CreatureJobGoToTerrainBlock.COMMAND_TYPE.WATCH, AIAnimalManager.GetAnimationGoingAroundOfAnimal(creature), TRandom.Range(aiController.GetAIInfoAny().WaitTimeJobDefend), aiController.RANGE_BETAS, null);
		}
		else
		{
			jobSelectInfo = CreatureJobGoToTerrainBlock.CreateJobSelectInfoAnimal(creature, CreatureJobGoToTerrainBlock.COMMAND_TYPE.WATCH, AIAnimalManager.GetAnimationGoingAroundOfAnimal(creature), TRandom.Range(aiController.GetAIInfoAny().WaitTimeJobDefend), aiController.RANGE_BETAS, null);
		}
		if (!jobSelectInfo.IsInvalid())
		{
			MainManager.NetworkMainManager.NetworkNpcJobManager.SendJobGoToTerrainBlock((NTS_CreatureJobGoToTerrainBlockInit)jobSelectInfo.NTS, false);
			return true;
		}
		return false;
	}

	/// <summary>
	/// Fills the shared terrainBlockAIC_SPM_Search list with jump-valid blocks in a square of width
	/// 2·range+1 on the start block's layer, or a cube of that width when isSearch3D is set. Range
	/// 2 checks 25 blocks flat or 125 in 3D. The returned list is the shared buffer, overwritten by
	/// the next call to either creator.
	/// </summary>
	private static List<TerrainBlock> AIC_GENERAL_SPM_CreateTerrainBlocks(TerrainBlock terrainBlock, int range, bool isBreakThroughConstructions, bool isSearch3D)
	{
		AIAT.terrainBlockAIC_SPM_Search.Clear();
		if (terrainBlock == null)
		{
			return AIAT.terrainBlockAIC_SPM_Search;
		}
		if (isSearch3D)
		{
			for (int i = 0; i < range * 2 + 1; i++)
			{
				for (int j = 0; j < range * 2 + 1; j++)
				{
					for (int k = 0; k < range * 2 + 1; k++)
					{
						TerrainBlock terrainBlockAtIndex = TF.GetTerrainBlockAtIndex(terrainBlock.TerrainBlockIndex + new Vector3Int(i - range, j - range, k - range));
						if (AIAT.CheckTerrainBlockValidForJump(terrainBlockAtIndex, isBreakThroughConstructions, false))
						{
							AIAT.terrainBlockAIC_SPM_Search.Add(terrainBlockAtIndex);
						}
					}
				}
			}
		}
		else
		{
			for (int l = 0; l < range * 2 + 1; l++)
			{
				for (int m = 0; m < range * 2 + 1; m++)
				{
					TerrainBlock terrainBlockAtIndex = TF.GetTerrainBlockAtIndex(terrainBlock.TerrainBlockIndex + new Vector3Int(l - range, 0, m - range));
					if (AIAT.CheckTerrainBlockValidForJump(terrainBlockAtIndex, isBreakThroughConstructions, false))
					{
						AIAT.terrainBlockAIC_SPM_Search.Add(terrainBlockAtIndex);
					}
				}
			}
		}
		return AIAT.terrainBlockAIC_SPM_Search;
	}

	/// <summary>
	/// Nav-mesh variant: keeps the jump-valid blocks among every nav level within range of the
	/// start, with all TPNL flags allowed. Returns the empty buffer when the start has no nav
	/// level.
	/// </summary>
	private static List<TerrainBlock> AIC_GENERAL_SPM_CreateTerrainBlocksOnNavMesh(TerrainBlock terrainBlock, int range, bool isBreakThroughConstructions)
	{
		AIAT.terrainBlockAIC_SPM_Search.Clear();
		if (terrainBlock == null || terrainBlock.TerrainNavLevel == null)
		{
			return AIAT.terrainBlockAIC_SPM_Search;
		}
		List<TerrainNavLevel> terrainNavLevelsInRadius = AIPathManager.GetTerrainNavLevelsInRadius(terrainBlock, uint.MaxValue, range, int.MaxValue);
		foreach (TerrainNavLevel terrainNavLevel in terrainNavLevelsInRadius)
		{
			TerrainBlock navLevelBlock = terrainNavLevel.TerrainBlock;
			if (AIAT.CheckTerrainBlockValidForJump(navLevelBlock, isBreakThroughConstructions, false))
			{
				AIAT.terrainBlockAIC_SPM_Search.Add(navLevelBlock);
			}
		}
		return AIAT.terrainBlockAIC_SPM_Search;
	}

	/// <summary>
	/// Best landing block around terrainBlockStart. Nav-mesh candidates within rangeNav come first;
	/// grid candidates within rangeDefault are used only when none of those scores. Null when both
	/// searches fail.
	/// </summary>
	public static TerrainBlock AIC_GENERAL_SPM_SearchTerrainBlockAroundTerrainBlock(TerrainBlock terrainBlockStart, Creature creature, int rangeNav, int rangeDefault, int maxSearch, bool isSearch3D = false)
	{
		List<TerrainBlock> terrainBlocks = AIAT.AIC_GENERAL_SPM_CreateTerrainBlocksOnNavMesh(terrainBlockStart, rangeNav, creature.IsCanBreakThroughConstructions());
		TerrainBlock terrainBlock = AIAT.AIC_GENERAL_SPM_SearchTerrainBlocksInList(terrainBlocks, maxSearch);
		if (terrainBlock != null)
		{
			return terrainBlock;
		}
		terrainBlocks = AIAT.AIC_GENERAL_SPM_CreateTerrainBlocks(terrainBlockStart, rangeDefault, creature.IsCanBreakThroughConstructions(), isSearch3D);
		terrainBlock = AIAT.AIC_GENERAL_SPM_SearchTerrainBlocksInList(terrainBlocks, maxSearch);
		if (terrainBlock != null)
		{
			return terrainBlock;
		}
		return null;
	}

	/// <summary>
	/// Returns up to maxCount blocks in descending priority, scoring a random sample of at most
	/// maxSearch grid blocks around the start. Blocks holding build components are always excluded.
	/// The returned list is the shared search buffer, so callers must copy it before another
	/// search.
	/// </summary>
	public static List<TerrainBlock> AIC_GENERAL_SPM_SearchTerrainBlocksAroundTerrainBlock(TerrainBlock terrainBlockStart, int rangeDefault, int maxSearch, int maxCount, bool isSearch3D = false)
	{
		List<TerrainBlock> terrainBlocks = AIAT.AIC_GENERAL_SPM_CreateTerrainBlocks(terrainBlockStart, rangeDefault, false, isSearch3D);
		TRandom.ShuffleListRandom<TerrainBlock>(terrainBlocks);
		AIAT.AIC_SMP_PriorityInfos.Clear();
		for (int i = 0; i < terrainBlocks.Count; i++)
		{
			if (i >= maxSearch)
			{
				break;
			}
			int priority = AIAT.AIC_SPM_GetTerrainBlockValidForFromUnderGroundPriority(terrainBlocks[i]);
			if (priority != -1)
			{
				AIAT.AIC_SMP_PriorityInfos.Add(new AIAT.AIC_SMP_PriorityInfo
				{
					TerrainBlock = terrainBlocks[i],
					Priority = priority
				});
			}
		}
		// Highest priority first; the earlier shuffle spreads equal-priority choices randomly.
		AIAT.AIC_SMP_PriorityInfos.Sort((AIAT.AIC_SMP_PriorityInfo x, AIAT.AIC_SMP_PriorityInfo y) => y.Priority.CompareTo(x.Priority));
		terrainBlocks.Clear();
		for (int j = 0; j < AIAT.AIC_SMP_PriorityInfos.Count && j < maxCount; j++)
		{
			terrainBlocks.Add(AIAT.AIC_SMP_PriorityInfos[j].TerrainBlock);
		}
		return terrainBlocks;
	}

	/// <summary>
	/// Shuffles the list, scores at most maxSearch candidates and returns the highest-priority one,
	/// or null when none has a nav level. The shuffle lets maxSearch cap the cost on a large list
	/// while still sampling the whole list.
	/// </summary>
	private static TerrainBlock AIC_GENERAL_SPM_SearchTerrainBlocksInList(List<TerrainBlock> terrainBlocks, int maxSearch)
	{
		TRandom.ShuffleListRandom<TerrainBlock>(terrainBlocks);
		AIAT.AIC_SMP_PriorityInfos.Clear();
		for (int i = 0; i < terrainBlocks.Count; i++)
		{
			if (i >= maxSearch)
			{
				break;
			}
			int priority = AIAT.AIC_SPM_GetTerrainBlockValidForFromUnderGroundPriority(terrainBlocks[i]);
			if (priority != -1)
			{
				AIAT.AIC_SMP_PriorityInfos.Add(new AIAT.AIC_SMP_PriorityInfo
				{
					TerrainBlock = terrainBlocks[i],
					Priority = priority
				});
			}
		}
		AIAT.AIC_SMP_PriorityInfos.Sort((AIAT.AIC_SMP_PriorityInfo x, AIAT.AIC_SMP_PriorityInfo y) => y.Priority.CompareTo(x.Priority));
		if (AIAT.AIC_SMP_PriorityInfos.Count != 0)
		{
			return AIAT.AIC_SMP_PriorityInfos[0].TerrainBlock;
		}
		return null;
	}

	/// <summary>
	/// A block is a valid landing target when it is active and has a nav level that is not a TPNL
	/// level. It must also not be CSP-blocked, not already be the jump target of a jump-capable
	/// animal unless isIgnoreJumpTarget, and hold no build component unless isBreakThrough.
	/// </summary>
	public static bool CheckTerrainBlockValidForJump(TerrainBlock terrainBlock, bool isBreakThrough = false, bool isIgnoreJumpTarget = false)
	{
		if (terrainBlock == null)
		{
			return false;
		}
		if (!terrainBlock.IsActive)
		{
			return false;
		}
		if (terrainBlock.TerrainNavLevel == null)
		{
			return false;
		}
		if (terrainBlock.TerrainNavLevel.IsTPNL)
		{
			return false;
		}
		if (AICSPManager.IsCSPBlocked(terrainBlock))
		{
			return false;
		}
		if (!isIgnoreJumpTarget)
		{
			// Scans every animal, so the cost grows with the animal count.
			foreach (Animal animal in NpcManager.Animals)
			{
				if (animal.CreatureStaticPositionController.IsCanJump())
				{
					if (animal.CreatureStaticPositionController.TerrainBlockJumpTarget == terrainBlock)
					{
						return false;
					}
				}
			}
		}
		if (!isBreakThrough)
		{
			BuildComponent buildComponent = MainManager.TerrainBlockInfoDataBase.GetEntryAsType<BuildComponent>(terrainBlock);
			return buildComponent == null;
		}
		return true;
	}

	/// <summary>
	/// Scores a landing block, higher being better, and -1 without a nav level. When every block of
	/// its Y-radius-1 border has a nav level it scores 10, 8, 6 or 4; otherwise 9, 7, 5 or 3. In
	/// each set the order is: neither plant nor used path end, plant only, used path end only,
	/// both. So a plant-free unused block with a gap in its border (9) beats a fully surrounded
	/// block with a plant (8).
	/// </summary>
	private static int AIC_SPM_GetTerrainBlockValidForFromUnderGroundPriority(TerrainBlock terrainBlock)
	{
		if (terrainBlock.TerrainNavLevel == null)
		{
			return -1;
		}
		bool hasPlant = TerrainPlantManager.GetTerrainPlantOnTerrainBlock(terrainBlock) != null;
		bool isPathEndUsed = AIPathManager.IsTerrainPathEndUsed(terrainBlock);
		bool isNavRingFull = true;
		List<TerrainBlock> terrainBlocksInYRadiusBorder = TF.GetTerrainBlocksInYRadiusBorder(terrainBlock, 1);
		foreach (TerrainBlock borderBlock in terrainBlocksInYRadiusBorder)
		{
			if (borderBlock.TerrainNavLevel == null)
			{
				isNavRingFull = false;
				break;
			}
		}
		if (isNavRingFull)
		{
			if (!hasPlant && !isPathEndUsed)
			{
				return 10;
			}
			if (!isPathEndUsed)
			{
				return 8;
			}
			if (!hasPlant)
			{
				return 6;
			}
			return 4;
		}
		else
		{
			if (!hasPlant && !isPathEndUsed)
			{
				return 9;
			}
			if (!isPathEndUsed)
			{
				return 7;
			}
			if (!hasPlant)
			{
				return 5;
			}
			return 3;
		}
	}

	/// <summary>
	/// Called when a jump lands. It keeps the block if it is still valid, ignoring jump-target
	/// reservations. Otherwise it logs a warning and searches within 5 on the nav mesh and grid. If
	/// that fails it returns the creature's current block, or the original block when there is no
	/// move controller.
	/// </summary>
	public static TerrainBlock AIC_SMP_CheckTerrainBlockStillValidOnFinishJump(Creature creature, TerrainBlock terrainBlock)
	{
		if (AIAT.CheckTerrainBlockValidForJump(terrainBlock, creature.IsCanBreakThroughConstructions(), true))
		{
			return terrainBlock;
		}
		Log.Writeln(Log.WARN, "Block Not Valid AnyMore - Search New!");
		TerrainBlock foundBlock = AIAT.AIC_GENERAL_SPM_SearchTerrainBlockAroundTerrainBlock(terrainBlock, creature, 5, 5, 25, false);
		if (foundBlock != null)
		{
			return foundBlock;
		}
		MoveController moveController = Creature.TryGetMoveControllerOfCreature(creature);
		if (moveController == null)
		{
			return terrainBlock;
		}
		return moveController.GetCurrentTerrainBlock();
	}

	/// <summary>
	/// Feeds a tame animal that wants feed units. Same-owner feeders within 200 units are ranked by
	/// FeederComparer. Feeders holding the animal's preferred feed item are tried first, then the
	/// other feeders, then food reached directly. Static animals jump into place with a consume
	/// setup; mobile ones get a consume job sent over the network.
	/// </summary>
	public static bool AIC_GENERAL_TryUpdateAnimalFeed(Creature creature)
	{
		ItemAnimal itemAnimal = creature.ItemCreature as ItemAnimal;
		Animal animal = creature as Animal;
		if (animal == null || itemAnimal == null)
		{
			return false;
		}
		int wantAnimalFeedUnits = creature.LinkedCreatureStatusController.StatusTameController.GetWantAnimalFeedUnits();
		if (wantAnimalFeedUnits == 0)
		{
			return false;
		}
		// TDistanceSearch is a shared searcher; clearing it keeps earlier entries out of this
		// feeder search.
		AIAT.buildComponentFeedersSearch.Clear();
		TDistanceSearch.Clear();
		foreach (BuildComponentFeeder buildComponentFeeder in MainManager.BuildingManager.BuildComponentsFeeder)
		{
			if (!(buildComponentFeeder.NTIdentity.OwnerID != creature.NTIdentity.OwnerID))
			{
				TDistanceSearch.Add(buildComponentFeeder, buildComponentFeeder.transform.position, 0f);
			}
		}
		TDistanceSearch.SearchSL(creature.transform.position, 200f, TDistanceSearch.MODE.SEARCH_3D, false);
		foreach (TDistanceMember tdistanceMember in TDistanceSearch.TDistanceMembers)
		{
			BuildComponentFeeder buildComponentFeeder = (BuildComponentFeeder)tdistanceMember.ReferencedObject;
			// Stores the squared distance on the feeder for FeederComparer, which reads it during
			// the Sort below, so this step must come first.
			buildComponentFeeder.DistanceCheckSearch = tdistanceMember.SqrDistance;
			AIAT.buildComponentFeedersSearch.Add(buildComponentFeeder);
		}
		AIAT.FeederComparer feederComparer = new AIAT.FeederComparer(itemAnimal.PSIAnimalFoodInfo.ConsumeUnitsFeeder);
		AIAT.buildComponentFeedersSearch.Sort(feederComparer);
		foreach (BuildComponentFeeder buildComponentFeeder in AIAT.buildComponentFeedersSearch)
		{
			if (buildComponentFeeder.IsOfItem(itemAnimal.PSIAnimalFoodInfo.ItemIDAnimalFeed))
			{
				if (creature.IsStatic())
				{
					JobSelectInfo jobSelectInfo = CreatureJobConsume.SearchCreatureJobFeederStaticAI(creature, buildComponentFeeder);
					if (!jobSelectInfo.IsInvalid())
					{
						// A static animal jumps to the feeder using the units, slot, target block
						// and end rotation from the job's init data instead of walking there.
						CreatureStaticPositionController creatureStaticPositionController = Creature.TryGetStaticPositionControllerOfCreature(creature);
						NTS_CreatureJobConsumeInit nts_CreatureJobConsumeInit = (NTS_CreatureJobConsumeInit)jobSelectInfo.NTS;
						creatureStaticPositionController.NTJumpToPositionConsumeServer(buildComponentFeeder, nts_CreatureJobConsumeInit.UnitsInUse, nts_CreatureJobConsumeInit.SlotIndex, NTS_PathNavigatorInit.ConvertToTerrainBlockTarget(nts_CreatureJobConsumeInit.NTS_NpcJobNpcInit.NTS_PathNavigatorInit), CreatureStaticPositionController.TYPE.ANIMAL_FEEDER, CreatureJobConsume.TYPE.ANIMAL_FOOD_FEEDER, 10f, nts_CreatureJobConsumeInit.NTS_NpcJobNpcInit.NTS_PathNavigatorInit.EndRotation);
						return true;
					}
				}
				else
				{
					JobSelectInfo jobSelectInfo = CreatureJobConsume.SearchCreatureJobFeederAI(creature, buildComponentFeeder);
					if (!jobSelectInfo.IsInvalid())
					{
						MainManager.NetworkMainManager.NetworkNpcJobManager.SendCreatureJobConsumeInit((NTS_CreatureJobConsumeInit)jobSelectInfo.NTS, false);
						return true;
					}
				}
			}
		}
		// Second pass: feeders without the preferred feed item, in the same ranked order.
		foreach (BuildComponentFeeder buildComponentFeeder in AIAT.buildComponentFeedersSearch)
		{
			if (!buildComponentFeeder.IsOfItem(itemAnimal.PSIAnimalFoodInfo.ItemIDAnimalFeed))
			{
				if (creature.IsStatic())
				{
					JobSelectInfo jobSelectInfo = CreatureJobConsume.SearchCreatureJobFeederStaticAI(creature, buildComponentFeeder);
					if (!jobSelectInfo.IsInvalid())
					{
						CreatureStaticPositionController creatureStaticPositionController = Creature.TryGetStaticPositionControllerOfCreature(creature);
						NTS_CreatureJobConsumeInit nts_CreatureJobConsumeInit = (NTS_CreatureJobConsumeInit)jobSelectInfo.NTS;
						creatureStaticPositionController.NTJumpToPositionConsumeServer(buildComponentFeeder, nts_CreatureJobConsumeInit.UnitsInUse, nts_CreatureJobConsumeInit.SlotIndex, NTS_PathNavigatorInit.ConvertToTerrainBlockTarget(nts_CreatureJobConsumeInit.NTS_NpcJobNpcInit.NTS_PathNavigatorInit), CreatureStaticPositionController.TYPE.ANIMAL_FEEDER, CreatureJobConsume.TYPE.ANIMAL_FOOD_FEEDER, 10f, nts_CreatureJobConsumeInit.NTS_NpcJobNpcInit.NTS_PathNavigatorInit.EndRotation);
						return true;
					}
				}
				else
				{
					JobSelectInfo jobSelectInfo = CreatureJobConsume.SearchCreatureJobFeederAI(creature, buildComponentFeeder);
					if (!jobSelectInfo.IsInvalid())
					{
						MainManager.NetworkMainManager.NetworkNpcJobManager.SendCreatureJobConsumeInit((NTS_CreatureJobConsumeInit)jobSelectInfo.NTS, false);
						return true;
					}
				}
			}
		}
		// Last resort: the owner's food items, sorted for this pet.
		List<ItemFood> sortedFoods = ItemFoodManager.CreatuedSortedItemFoodListPet(animal, animal.NTIdentity.OwnerID);
		foreach (ItemFood itemFoodDirect in sortedFoods)
		{
			if (creature.IsStatic())
			{
				JobSelectInfo jobSelectInfo = CreatureJobConsume.SearchNpcJobServerAnimalFoodDirectStatic(creature, itemFoodDirect, true, animal.NTIdentity.OwnerID);
				if (!jobSelectInfo.IsInvalid())
				{
					CreatureStaticPositionController creatureStaticPositionController = Creature.TryGetStaticPositionControllerOfCreature(creature);
					NTS_CreatureJobConsumeInit nts_CreatureJobConsumeInit = (NTS_CreatureJobConsumeInit)jobSelectInfo.NTS;
					// The container is taken from the first NTIdentity ID in the job's collector
					// data.
					creatureStaticPositionController.NTJumpToPositionConsumeServer(NTIdentityManager.GetObjectAs<ItemContainer>(nts_CreatureJobConsumeInit.NTS_ItemContainerCollector.NTIdentidyIDs[0]), nts_CreatureJobConsumeInit.UnitsInUse, nts_CreatureJobConsumeInit.SlotIndex, NTS_PathNavigatorInit.ConvertToTerrainBlockTarget(nts_CreatureJobConsumeInit.NTS_NpcJobNpcInit.NTS_PathNavigatorInit), CreatureStaticPositionController.TYPE.ANIMAL_FEED_DIRECT, CreatureJobConsume.TYPE.ANIMAL_FOOD_DIRECT, 10f, nts_CreatureJobConsumeInit.NTS_NpcJobNpcInit.NTS_PathNavigatorInit.EndRotation);
					return true;
				}
			}
			else
			{
				JobSelectInfo jobSelectInfo = CreatureJobConsume.SearchNpcJobServerAnimalFoodDirect(animal, itemFoodDirect, true, animal.NTIdentity.OwnerID);
				if (!jobSelectInfo.IsInvalid())
				{
					MainManager.NetworkMainManager.NetworkNpcJobManager.SendCreatureJobConsumeInit((NTS_CreatureJobConsumeInit)jobSelectInfo.NTS, false);
					return true;
				}
			}
		}
		return false;
	}

	public static Creature AIC_GENERAL_TRYCreatePredatorAttack(AIControllerAnimalHerd aiController)
	{
		Creature result = AIAT.GetValidPredatorTargets(aiController);
		return result;
	}

	/// <summary>
	/// Prey is an animal with a valid job search whose item ID is in the herd item's predator
	/// target IDs. It is accepted as soon as one herd member can search jobs, is not in a combat
	/// action, sees the prey in range and has a valid path to it.
	/// </summary>
	private static Creature GetValidPredatorTargets(AIControllerAnimalHerd aiController)
	{
		AIAT.creaturesPredatorTargets.Clear();
		ItemAnimal itemAnimal = aiController.ItemAnimal as ItemAnimal;
		if (itemAnimal == null)
		{
			return null;
		}
		foreach (Animal animal in NpcManager.Animals)
		{
			if (AICF.AICF_IsJobSearchValid(animal))
			{
				if (itemAnimal.PSIAnimalFoodInfo.PredatorTargetIDs.Contains(animal.ItemCreature.PSIItem.ID))
				{
					foreach (Creature creature in aiController.Creatures)
					{
						if (AICF.AICF_IsJobSearchValid(creature))
						{
							if (AICF.AICF_IsInNoCombatAction(creature))
							{
								if (CombatManager.IsCombatControllerTargetInRangeAndVisible(creature.LinkedCreatureCombatController.CombatViewController, animal.LinkedCreatureStatusController))
								{
									if (TerrainPathManager.IsTerrainPathValidOnly(creature.LinkedMoveController, animal.LinkedMoveController.GetCurrentTerrainBlock()))
									{
										return animal;
									}
								}
							}
						}
					}
				}
			}
		}
		return null;
	}

	/// <summary>
	/// Pet rest. Static pets use the static variant; mobile pets act only when they want sleep,
	/// settling near their owner's bed.
	/// </summary>
	public static bool AIC_GENERAL_TryUpdateWantPet(Creature creature, TerrainBlock terrainBlockTarget)
	{
		if (creature.IsStatic())
		{
			return AIAT.AIC_AnimalHerdNest_SMP_TryUpdateWantPet(creature, terrainBlockTarget);
		}
		CreatureStatusController creatureStatusController = Creature.TryGetStatusControllerOfCreature(creature);
		return creatureStatusController.StatusWantController.IsWantSleep() && AIAT.AIC_GENERAL_TrySearchTerrainBlockNearPetOwnerBed(creature);
	}

	/// <summary>
	/// A static pet that wants sleep stays on its current block, with 0 passed as the search range.
	/// </summary>
	public static bool AIC_AnimalHerdNest_SMP_TryUpdateWantPet(Creature creature, TerrainBlock terrainBlockTarget)
	{
		if (!creature.IsStatic())
		{
			return false;
		}
		CreatureStatusController creatureStatusController = Creature.TryGetStatusControllerOfCreature(creature);
		if (creatureStatusController.StatusWantController.IsWantSleep())
		{
			JobSelectInfo jobSelectInfo = CreatureJobStay.CreateJobSelectInfoAIDefault(creature, Creature.TryGetMoveControllerOfCreature(creature).GetCurrentTerrainBlock(), 0, null);
			if (!jobSelectInfo.IsInvalid())
			{
				MainManager.NetworkMainManager.NetworkNpcJobManager.SendCreatureJobStayInit((NTS_CreatureJobStayInit)jobSelectInfo.NTS);
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Searches in order: a free block within 5 of the action block of the owner's current bed, the
	/// same for the owner's linked bed, a free block within 6 of the pet, and finally a plain stay
	/// job within 6. The bed searches pass 0 as the TPNL, while the search near the pet passes the
	/// pet's own TPNL.
	/// </summary>
	private static bool AIC_GENERAL_TrySearchTerrainBlockNearPetOwnerBed(Creature creature)
	{
		Npc npcOwner = creature.LinkedCreatureStatusController.StatusTameController.NpcOwner;
		if (npcOwner != null)
		{
			BedNpcSlot bedNpcSlotCurrent = npcOwner.LinkedCreatureStatusController.BedNpcSlotCurrent;
			if (bedNpcSlotCurrent != null && bedNpcSlotCurrent.BuildComponent != null)
			{
				TerrainBlock validTerrainBlockForNpcJobActionDo = bedNpcSlotCurrent.BuildComponent.GetValidTerrainBlockForNpcJobActionDo(creature.LinkedMoveController);
				TerrainBlock firstTerrainBlockWithValidFunction = AIPathManager.GetFirstTerrainBlockWithValidFunction(validTerrainBlockForNpcJobActionDo, 0u, 5, new Func<TerrainBlock, int, bool>(AIAT.VF_CheckTerrainBlockPetOwnerBed), creature.NTIdentity.OwnerID, false);
				if (firstTerrainBlockWithValidFunction != null)
				{
					JobSelectInfo jobSelectInfo = CreatureJobStay.CreateJobSelectInfoAIDefaultHere(creature, firstTerrainBlockWithValidFunction);
					if (!jobSelectInfo.IsInvalid())
					{
						MainManager.NetworkMainManager.NetworkNpcJobManager.SendCreatureJobStayInit((NTS_CreatureJobStayInit)jobSelectInfo.NTS);
						return true;
					}
				}
			}
			BedNpcSlot bedNpcSlotLinked = npcOwner.LinkedCreatureStatusController.BedNpcSlotLinked;
			if (bedNpcSlotLinked != null && bedNpcSlotLinked.BuildComponent != null)
			{
				TerrainBlock validTerrainBlockForNpcJobActionDo = bedNpcSlotLinked.BuildComponent.GetValidTerrainBlockForNpcJobActionDo(creature.LinkedMoveController);
				TerrainBlock firstTerrainBlockWithValidFunction = AIPathManager.GetFirstTerrainBlockWithValidFunction(validTerrainBlockForNpcJobActionDo, 0u, 5, new Func<TerrainBlock, int, bool>(AIAT.VF_CheckTerrainBlockPetOwnerBed), creature.NTIdentity.OwnerID, false);
				if (firstTerrainBlockWithValidFunction != null)
				{
					JobSelectInfo jobSelectInfo = CreatureJobStay.CreateJobSelectInfoAIDefaultHere(creature, firstTerrainBlockWithValidFunction);
					if (!jobSelectInfo.IsInvalid())
					{
						MainManager.NetworkMainManager.NetworkNpcJobManager.SendCreatureJobStayInit((NTS_CreatureJobStayInit)jobSelectInfo.NTS);
						return true;
					}
				}
			}
		}
		TerrainBlock terrainBlock = Creature.TryGetMoveControllerOfCreature(creature).GetCurrentTerrainBlock();
		TerrainBlock spotNearPet = AIPathManager.GetFirstTerrainBlockWithValidFunction(terrainBlock, creature.LinkedMoveController.TPNL, 6, new Func<TerrainBlock, int, bool>(AIAT.VF_CheckTerrainBlockPetOwnerBed), creature.NTIdentity.OwnerID, false);
		if (spotNearPet != null)
		{
			JobSelectInfo jobSelectInfo = CreatureJobStay.CreateJobSelectInfoAIDefaultHere(creature, spotNearPet);
			if (!jobSelectInfo.IsInvalid())
			{
				MainManager.NetworkMainManager.NetworkNpcJobManager.SendCreatureJobStayInit((NTS_CreatureJobStayInit)jobSelectInfo.NTS);
				return true;
			}
		}
		JobSelectInfo plainStayJob = CreatureJobStay.CreateJobSelectInfoAIDefault(creature, Creature.TryGetMoveControllerOfCreature(creature).GetCurrentTerrainBlock(), 6, null);
		if (!plainStayJob.IsInvalid())
		{
			MainManager.NetworkMainManager.NetworkNpcJobManager.SendCreatureJobStayInit((NTS_CreatureJobStayInit)plainStayJob.NTS);
			return true;
		}
		return false;
	}

	/// <summary>
	/// Free-spot test for a resting pet: the block must exist, not be blocked by an item, and not
	/// already be used as a path end.
	/// </summary>
	private static bool VF_CheckTerrainBlockPetOwnerBed(TerrainBlock terrainBlock, int ownerID)
	{
		if (terrainBlock == null)
		{
			return false;
		}
		if (terrainBlock.IsBlockedByItem)
		{
			return false;
		}
		if (AIPathManager.IsTerrainPathEndUsed(terrainBlock))
		{
			return false;
		}
		return true;
	}

	/// <summary>
	/// Food goes before sleep. A creature that wants food gets a consume job searched within 4,
	/// unless isSleepOnly is set. Sleep within 6 is tried only when food is not wanted or no food
	/// job could be built.
	/// </summary>
	public static bool AIC_GENERAL_TryUpdateWant(Creature creature, TerrainBlock terrainBlockTarget, bool isSleepOnly = false)
	{
		if (creature.IsStatic())
		{
			return AIAT.AIC_AnimalHerdNest_SMP_TryUpdateWant(creature, terrainBlockTarget, isSleepOnly);
		}
		CreatureStatusController creatureStatusController = Creature.TryGetStatusControllerOfCreature(creature);
		if (creatureStatusController.StatusWantController.IsWantFood() && !isSleepOnly)
		{
			JobSelectInfo jobSelectInfo = CreatureJobConsume.SearchAnimalJobAI(creature, Creature.TryGetMoveControllerOfCreature(creature).GetCurrentTerrainBlock(), 4);
			if (!jobSelectInfo.IsInvalid())
			{
				MainManager.NetworkMainManager.NetworkNpcJobManager.SendCreatureJobConsumeInit((NTS_CreatureJobConsumeInit)jobSelectInfo.NTS, false);
				return true;
			}
		}
		if (creatureStatusController.StatusWantController.IsWantSleep())
		{
			JobSelectInfo jobSelectInfo = CreatureJobStay.CreateJobSelectInfoAIDefault(creature, Creature.TryGetMoveControllerOfCreature(creature).GetCurrentTerrainBlock(), 6, null);
			if (!jobSelectInfo.IsInvalid())
			{
				MainManager.NetworkMainManager.NetworkNpcJobManager.SendCreatureJobStayInit((NTS_CreatureJobStayInit)jobSelectInfo.NTS);
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Static variant of the want update, using 0 as the search range for both food and sleep.
	/// </summary>
	public static bool AIC_AnimalHerdNest_SMP_TryUpdateWant(Creature creature, TerrainBlock terrainBlockTarget, bool sleepOnly = false)
	{
		if (!creature.IsStatic())
		{
			return false;
		}
		CreatureStatusController creatureStatusController = Creature.TryGetStatusControllerOfCreature(creature);
		if (creatureStatusController.StatusWantController.IsWantFood() && !sleepOnly)
		{
			JobSelectInfo jobSelectInfo = CreatureJobConsume.SearchAnimalJobAI(creature, Creature.TryGetMoveControllerOfCreature(creature).GetCurrentTerrainBlock(), 0);
			if (!jobSelectInfo.IsInvalid())
			{
				MainManager.NetworkMainManager.NetworkNpcJobManager.SendCreatureJobConsumeInit((NTS_CreatureJobConsumeInit)jobSelectInfo.NTS, false);
				return true;
			}
		}
		if (creatureStatusController.StatusWantController.IsWantSleep())
		{
			JobSelectInfo jobSelectInfo = CreatureJobStay.CreateJobSelectInfoAIDefault(creature, Creature.TryGetMoveControllerOfCreature(creature).GetCurrentTerrainBlock(), 0, null);
			if (!jobSelectInfo.IsInvalid())
			{
				MainManager.NetworkMainManager.NetworkNpcJobManager.SendCreatureJobStayInit((NTS_CreatureJobStayInit)jobSelectInfo.NTS);
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Once the creature no longer wants sleep, a new job is searched and true is returned; while
	/// it still wants sleep nothing happens.
	/// </summary>
	public static bool AIC_GENERAL_TryWakeUp(AIControllerBase aiController, Creature creature)
	{
		CreatureStatusController creatureStatusController = Creature.TryGetStatusControllerOfCreature(creature);
		if (!creatureStatusController.StatusWantController.IsWantSleep())
		{
			aiController.SeachNewJobForServer(creature);
			return true;
		}
		return false;
	}

	/// <summary>
	/// Picks a prepare type and an attack type by weighted chance, using the weights from the group
	/// attack info. TChance is shared, so it is cleared before each pick and again after the last.
	/// Always returns true.
	/// </summary>
	public static bool AIC_CreateStrategyModifiersGroup(AINpcGroupAttackInfo a, ref AIControllerNpcAttack.PREPARE_TYPE prepareType, ref AIControllerNpcAttack.ATTACK_TYPE attackType)
	{
		TChance.Clear();
		TChance.AddTProbability(AIControllerNpcAttack.PREPARE_TYPE.DEFAULT, a.PrepareStrategyProbabilityDefault);
		TChance.AddTProbability(AIControllerNpcAttack.PREPARE_TYPE.SIEGE, a.PrepareStrategyProbabilitySiege);
		TChance.Calculate();
		prepareType = (AIControllerNpcAttack.PREPARE_TYPE)TChance.GetWithProbability();
		TChance.Clear();
		TChance.AddTProbability(AIControllerNpcAttack.ATTACK_TYPE.DEFAULT, a.AttackStrategyProbabilityDefault);
		TChance.AddTProbability(AIControllerNpcAttack.ATTACK_TYPE.DESTRUCTION, a.AttackStrategyProbabilityDestruction);
		TChance.AddTProbability(AIControllerNpcAttack.ATTACK_TYPE.REVENGE, a.AttackStrategyProbabilityRevenge);
		TChance.Calculate();
		attackType = (AIControllerNpcAttack.ATTACK_TYPE)TChance.GetWithProbability();
		TChance.Clear();
		return true;
	}

	/// <summary>
	/// Refreshes the target set if every target in it was destroyed. It then gives the artillery
	/// the aim point of the first undestroyed target, in random order, that the artillery accepts.
	/// </summary>
	public static bool AIC_PrepareSiege_SearchArtilleryTargetServer(AICAttackTargetsController aicT, AIPlayer aiPlayerTarget, AICItemsController.AICBuildComponentInfo aicBI)
	{
		AIAT.AIC_ObjectiveDestruction_RecheckTargets(aicT, aiPlayerTarget);
		List<BuildComponent> randomListValueOfHashSet = TRandom.GetRandomListValueOfHashSet<BuildComponent>(aicT.BuildComponents);
		foreach (BuildComponent buildComponent in randomListValueOfHashSet)
		{
			if (!BMF.IsBCDestroyed(buildComponent))
			{
				if (((BuildComponentArtillery)aicBI.BuildComponent).NTSetNewTargetAIServer(buildComponent.BuildComponentStatusController.GetAimMiddlePosition()))
				{
					return true;
				}
			}
		}
		return false;
	}

	/// <summary>
	/// Spawns a container at terrainBlock owned by aiPlayerThis. It holds the resources required by
	/// the first siege build component plus 15 of its first ammo item. The loop runs once.
	/// </summary>
	public static void AIC_PrepareSiege_TryCreateItems(AIPlayer aiPlayerThis, AINpcGroupAttackInfo a, TerrainBlock terrainBlock, long timeStamp)
	{
		int repeatCount = 1;
		for (int i = 0; i < repeatCount; i++)
		{
			ItemBuildComponent itemBuildComponent = a.ItemsBuildComponentStrategySiege[0];
			List<ItemUnitResource> itemUnits = new List<ItemUnitResource>();
			foreach (PSIItemUnit psiitemUnit in itemBuildComponent.PSIBuildInfo.RequiredItemUnits)
			{
				itemUnits.Add(ItemUnitResource.NewItemUnitResource(ItemDataBase.GetItemByID<ItemResource>(psiitemUnit.IDItem), psiitemUnit.Count, null, default(ItemUnitResource.StatusX)));
			}
			itemUnits.Add(ItemUnitResource.NewItemUnitResource(((ItemBuildComponentArtillery)itemBuildComponent).PSIWeaponAmmoItemsInfo.AmmoItems[0].Item, 15, null, default(ItemUnitResource.StatusX)));
			ItemCreator.ItemContainerActionAfterAfterNTInitBoth(itemUnits, terrainBlock, aiPlayerThis.OwnerID, timeStamp);
		}
	}

	/// <summary>
	/// Places a siege blueprint. It loads the owner and item into the shared
	/// BuildFurnitureInfoTotal, tries each layer within Y radius 4 of the top block, and builds a
	/// pre-component on the first valid one for the controller to track. IS_INSTANT_BUILD is forced
	/// off during placement and restored afterwards; the instant-nest methods below force it on and
	/// cast the result to BuildComponent instead.
	/// </summary>
	public static void AIC_PrepareSiege_TryAddSiegeBluePrints(AIControllerNpcAttack aiController, ItemBuildComponent itemBuildComponent, TerrainBlock terrainBlock, long timeStamp)
	{
		AIAT.aicBuildFurnitureInfoTotal.OwnerID = aiController.AIPlayerThis.OwnerID;
		AIAT.aicBuildFurnitureInfoTotal.ItemBuildComponent = itemBuildComponent;
		List<TerrainBlock> terrainBlocksInYRadius = TF.GetTerrainBlocksInYRadius(TF.TerrainBlockTopBlock(terrainBlock), 4);
		bool is_INSTANT_BUILD = DebugSettings.IS_INSTANT_BUILD;
		DebugSettings.IS_INSTANT_BUILD = false;
		foreach (TerrainBlock layerBlock in terrainBlocksInYRadius)
		{
			AIAT.aicBuildFurnitureInfoTotal.RecalculateTerrainBlockArea(layerBlock, layerBlock);
			AIAT.aicBuildFurnitureInfoTotal.RecalculateBuildModeInfosSingle();
			BuildingManager.CheckBuildFurnitureBlocksValid(AIAT.aicBuildFurnitureInfoTotal, true);
			Log.Writeln(layerBlock.TerrainBlockIndex + " ");
			Log.Writeln("aicBuildFurnitureInfoTotal.IsAnyValid() " + AIAT.aicBuildFurnitureInfoTotal.IsAnyValid());
			if (AIAT.aicBuildFurnitureInfoTotal.IsAnyValid())
			{
				BuildComponentPre buildComponentPre = MainManager.BuildingManager.BuildPreManager.BuildBuildComponentPreDirectBoth(AIAT.aicBuildFurnitureInfoTotal) as BuildComponentPre;
				aiController.AICItemsController.AddBuildComponentPre(buildComponentPre, aiController);
				break;
			}
		}
		DebugSettings.IS_INSTANT_BUILD = is_INSTANT_BUILD;
	}

	/// <summary>
	/// Picks a siege spot around position. Twelve spokes 30° apart are each sampled at 75, 65, 55
	/// and 45 units at y 47, giving 48 points. Each point inside the border drops to the first
	/// walkable block below and needs a free 2×2 footprint. The highest such block is registered as
	/// a siege map point and returned, or null when none fits.
	/// </summary>
	public static TerrainBlock AIC_PrepareSiege_CreateSiegePoints(Vector3 position)
	{
		AIAT.aicTerrainBlocksSiege.Clear();
		AIAT.aicPointsSiege.Clear();
		float spokeCount = 12f;
		float angleStep = 360f / spokeCount;
		Vector3 a = new Vector3(position.x, 47f, position.z);
		float angle = 0f;
		for (int i = 0; i < 12; i++)
		{
			float f = angle * 0.017453292f;
			// Example: angle 90 turns forward into +x, so that spoke's first sample lies at
			// (position.x + 75, 47, position.z).
			Vector3 a2 = Quaternion.Euler(0f, angle, 0f) * Vector3.forward;
			a2.Normalize();
			AIAT.aicPointsSiege.Add(a + a2 * 75f);
			AIAT.aicPointsSiege.Add(a + a2 * 65f);
			AIAT.aicPointsSiege.Add(a + a2 * 55f);
			AIAT.aicPointsSiege.Add(a + a2 * 45f);
			angle += angleStep;
		}
		for (int j = 0; j < AIAT.aicPointsSiege.Count; j++)
		{
			// The int casts truncate toward zero, so a coordinate of 12.7 becomes index 12.
			Vector3Int vector3Int = new Vector3Int((int)AIAT.aicPointsSiege[j].x, (int)AIAT.aicPointsSiege[j].y, (int)AIAT.aicPointsSiege[j].z);
			if (!TF.IsOutSideBorder(vector3Int))
			{
				TerrainBlock terrainBlockAtIndex = TF.GetTerrainBlockAtIndex(vector3Int);
				TerrainBlock walkableTerrainBlockInYMinus = TF.GetWalkableTerrainBlockInYMinus(terrainBlockAtIndex);
				if (walkableTerrainBlockInYMinus != null)
				{
					TerrainBlock tstart = walkableTerrainBlockInYMinus;
					List<Vector3Int> points = new List<Vector3Int>
					{
						new Vector3Int(0, 0, 0),
						new Vector3Int(1, 0, 0),
						new Vector3Int(0, 0, 1),
						new Vector3Int(1, 0, 1)
					};
					if (AIAT.AIC_PrepareSiege_ScanFreeSpots(tstart, points))
					{
						AIAT.aicTerrainBlocksSiege.Add(walkableTerrainBlockInYMinus);
					}
				}
			}
		}
		if (AIAT.aicTerrainBlocksSiege.Count == 0)
		{
			return null;
		}
		// Sorted descending by block Y, so the highest candidate wins.
		AIAT.aicTerrainBlocksSiege.Sort((TerrainBlock x, TerrainBlock y) => y.TerrainBlockIndex.y.CompareTo(x.TerrainBlockIndex.y));
		AIMapPointStructureManager.AddMapPointSiege(AIAT.aicTerrainBlocksSiege[0]);
		return AIAT.aicTerrainBlocksSiege[0];
	}

	/// <summary>
	/// True when some layer within Y radius 4 of the block has every offset both active and
	/// walkable; the caller's offsets form a 2×2 square.
	/// </summary>
	private static bool AIC_PrepareSiege_ScanFreeSpots(TerrainBlock terrainBlock, List<Vector3Int> points)
	{
		List<TerrainBlock> terrainBlocksInYRadius = TF.GetTerrainBlocksInYRadius(terrainBlock, 4);
		foreach (TerrainBlock layerBlock in terrainBlocksInYRadius)
		{
			bool isLayerFree = true;
			using (List<Vector3Int>.Enumerator enumerator = points.GetEnumerator())
			{
				while (enumerator.MoveNext())
				{
					Vector3Int b = enumerator.Current;
					TerrainBlock terrainBlockAtIndex = TF.GetTerrainBlockAtIndex(layerBlock.TerrainBlockIndex + b);
					if (!terrainBlockAtIndex.IsActive)
					{
						isLayerFree = false;
						break;
					}
					if (!terrainBlockAtIndex.IsWalkable)
					{
						isLayerFree = false;
						break;
					}
				}
			}
			if (isLayerFree)
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Builds an artillery flight path to positionTarget. The horizontal distance, clamped to
	/// MaxShootRange and mapped to 0..1, interpolates between MaxShootAngles; with range 10..50, a
	/// distance of 30 gives the midpoint angle. Speed is derived from the target point and angle,
	/// then clamped to MaxShootSpeed.
	/// </summary>
	private static TFlightPath RecalculateFlightPath(BuildComponentArtillery buildComponent, Vector3 positionTarget, ref bool isFlightPathValid)
	{
		Vector3 position = buildComponent.TransformShootPoint.position;
		// This vector points from the target to the shoot point; its yaw sets the rotation and its
		// horizontal length the distance.
		Vector3 forward = position - positionTarget;
		Quaternion quaternion = Quaternion.LookRotation(forward, Vector3.up);
		TFlightPath tflightPath = new TFlightPath();
		tflightPath.FTargetPoint = TFlightPath.GetXYCoords(position, positionTarget);
		forward.y = 0f;
		float shootDistance = Mathf.Clamp(forward.magnitude, buildComponent.MaxShootRange.x, buildComponent.MaxShootRange.y);
		tflightPath.Angle = Mathf.Lerp(buildComponent.MaxShootAngles.x, buildComponent.MaxShootAngles.y, MathFunctions.Map0To1(shootDistance, buildComponent.MaxShootRange.x, buildComponent.MaxShootRange.y));
		tflightPath.Speed = Mathf.Clamp(TFlightPath.GetShootSpeed(tflightPath.FTargetPoint, tflightPath.Angle), buildComponent.MaxShootSpeed.x, buildComponent.MaxShootSpeed.y);
		Quaternion rotation = Quaternion.Euler(0f, quaternion.eulerAngles.y, 0f);
		tflightPath.Rotation = rotation;
		tflightPath.Position = position;
		// Mathf.Clamp passes NaN through because both of its comparisons fail, so an unsolvable
		// shot shows up here as invalid.
		isFlightPathValid = !float.IsNaN(tflightPath.Speed);
		return tflightPath;
	}

	/// <summary>
	/// Sums MaxHealth over every build component of aiPlayerTarget visited by
	/// IterateThroughListAIAttack, then multiplies by a random factor from the difficulty range.
	/// The callback receives only the component, so the owner and the running total travel through
	/// static fields, and calls must not overlap.
	/// </summary>
	public static float AIC_ObjectiveDestruction_TryCalculateDestructionValueServer(AIPlayer aiPlayerTarget)
	{
		AIAT.destructionValue = 0f;
		AIAT.destructionOwnerID = aiPlayerTarget.OwnerID;
		MainManager.BuildingManager.IterateThroughListAIAttack(new Action<BuildComponent>(AIAT.AIC_ObjectiveDestruction_TryAddDestructionValueServer));
		return AIAT.destructionValue * global::TRandom.Range(AIDifficultyManager.DIFF_MODIFIER_AIC_NA_DESTRUCTION_VALUE);
	}

	private static void AIC_ObjectiveDestruction_TryAddDestructionValueServer(BuildComponent b)
	{
		if (b.NTIdentity.OwnerID != AIAT.destructionOwnerID)
		{
			return;
		}
		AIAT.destructionValue += b.BuildComponentStatusController.MaxHealth;
	}

	/// <summary>
	/// Adds damage toward the destruction objective. Foundations, roofs, walls, window frames,
	/// fences and stairs count at 5%, so 200 damage to a wall adds 10, while 200 to any other
	/// component adds 200.
	/// </summary>
	public static void AIC_ObjectiveDestruction_TryAddDoneDamageServer(AICAttackTargetsController aicT, BuildComponent b, float value)
	{
		float damageFactor = 1f;
		if (b is BuildComponentFoundation || b is BuildComponentRoof || b is BuildComponentWall || b is BuildComponentWindowFrame || b is BuildComponentFence || b is BuildComponentStair)
		{
			damageFactor = 0.05f;
		}
		aicT.DestructionValueCurrent += value * damageFactor;
	}

	/// <summary>
	/// Returns true at once while any target still stands. Only when all targets are destroyed, or
	/// the set is empty, are they recalculated, and the result then says whether any were found.
	/// </summary>
	public static bool AIC_ObjectiveDestruction_RecheckTargets(AICAttackTargetsController aicT, AIPlayer aiPlayerTarget)
	{
		bool isAllDestroyed = true;
		foreach (BuildComponent b in aicT.BuildComponents)
		{
			if (!BMF.IsBCDestroyed(b))
			{
				isAllDestroyed = false;
				break;
			}
		}
		if (!isAllDestroyed)
		{
			return true;
		}
		AIAT.AIC_ObjectiveDestruction_TryRecalculateRelevantTargets(aicT, aiPlayerTarget);
		return aicT.BuildComponents.Count != 0;
	}

	/// <summary>
	/// Rebuilds the target set from every build component of aiPlayerTarget; aictSearch and
	/// destructionOwnerID carry the state into the callback.
	/// </summary>
	public static void AIC_ObjectiveDestruction_TryRecalculateRelevantTargets(AICAttackTargetsController aicT, AIPlayer aiPlayerTarget)
	{
		aicT.Clear();
		AIAT.destructionOwnerID = aiPlayerTarget.OwnerID;
		AIAT.aictSearch = aicT;
		MainManager.BuildingManager.IterateThroughListAIAttack(new Action<BuildComponent>(AIAT.AIC_ObjectiveDestruction_TryAddBuildComponent));
	}

	private static void AIC_ObjectiveDestruction_TryAddBuildComponent(BuildComponent b)
	{
		if (b.NTIdentity.OwnerID != AIAT.destructionOwnerID)
		{
			return;
		}
		AIAT.aictSearch.AddBuildComponent(b);
	}

	/// <summary>
	/// Chooses a build component target for an NPC: the standing objective targets nearest first,
	/// then components from up to 15 of the target player's map points.
	/// </summary>
	public static void AIC_ObjectiveDestruction_TryGetTargetForNpc(AICCreatureStateController aicC, AICAttackTargetsController aicT, Npc npc, AIPlayer aiPlayerTarget)
	{
		AIAT.AIC_ObjectiveDestruction_SortBuildComponents(AIAT.destructionBuildComponents, aicT, npc.NpcStatusController.GetAimMiddlePosition());
		if (AIAT.AIC_ObjectiveDestruction_CheckBCListValid(AIAT.destructionBuildComponents, aicC, aicT, npc, aiPlayerTarget))
		{
			return;
		}
		if (AIAT.AIC_ObjectiveDestruction_CheckLowPriorityAttck(aicC, aicT, npc, aiPlayerTarget, 15))
		{
			return;
		}
	}

	/// <summary>
	/// Range NPCs first look for a component reachable by range from their planned target block.
	/// Every NPC then tries melee from its current block. The melee result is written even when
	/// null, which clears any earlier target.
	/// </summary>
	private static bool AIC_ObjectiveDestruction_CheckBCListValid(List<BuildComponent> buildComponents, AICCreatureStateController aicC, AICAttackTargetsController aicT, Npc npc, AIPlayer aiPlayerTarget)
	{
		if (npc.CreatureCombatController.IsRangeAttack())
		{
			BuildComponent buildComponent = AIAT.AIC_ObjectiveDestruction_TrySearchBuildComponentRange(buildComponents, npc, aicC.GetTerrainBlockTarget(npc), 15, npc.NpcMoveController.TPNL);
			if (buildComponent != null)
			{
				aicC.SetBuildComponentTarget(npc, buildComponent);
				return true;
			}
		}
		BuildComponent meleeTarget = AIAT.AIC_ObjectiveDestruction_TrySearchBuildComponentMelee(buildComponents, npc.NpcMoveController.GetCurrentTerrainBlock(), 15, npc.NpcMoveController.TPNL);
		aicC.SetBuildComponentTarget(npc, meleeTarget);
		return meleeTarget != null;
	}

	/// <summary>
	/// For each map point, nearest first, tries window frames, then walls, fences and stairs,
	/// stopping at the first type with a usable target. Each step refills
	/// destructionBuildComponents.
	/// </summary>
	private static bool AIC_ObjectiveDestruction_CheckLowPriorityAttck(AICCreatureStateController aicC, AICAttackTargetsController aicT, Npc npc, AIPlayer aiPlayerTarget, int limit)
	{
		List<AIMapPoint> sortedAIMapPoints = AIAT.AIC_ObjectiveDestruction_GetAllAIMapPointsSorted(aicT, npc.NpcStatusController.GetAimMiddlePosition(), aiPlayerTarget);
		bool isTargetFound = false;
		for (int i = 0; i < limit; i++)
		{
			if (i >= sortedAIMapPoints.Count)
			{
				break;
			}
			AIAT.AIC_ObjectiveDestruction_GetBuildComponentOfAIPoint<BuildComponentWindowFrame>(AIAT.destructionBuildComponents, sortedAIMapPoints[i]);
			isTargetFound = AIAT.AIC_ObjectiveDestruction_CheckBCListValid(AIAT.destructionBuildComponents, aicC, aicT, npc, aiPlayerTarget);
			if (isTargetFound)
			{
				return isTargetFound;
			}
			AIAT.AIC_ObjectiveDestruction_GetBuildComponentOfAIPoint<BuildComponentWall>(AIAT.destructionBuildComponents, sortedAIMapPoints[i]);
			isTargetFound = AIAT.AIC_ObjectiveDestruction_CheckBCListValid(AIAT.destructionBuildComponents, aicC, aicT, npc, aiPlayerTarget);
			if (isTargetFound)
			{
				return isTargetFound;
			}
			AIAT.AIC_ObjectiveDestruction_GetBuildComponentOfAIPoint<BuildComponentFence>(AIAT.destructionBuildComponents, sortedAIMapPoints[i]);
			isTargetFound = AIAT.AIC_ObjectiveDestruction_CheckBCListValid(AIAT.destructionBuildComponents, aicC, aicT, npc, aiPlayerTarget);
			if (isTargetFound)
			{
				return isTargetFound;
			}
			AIAT.AIC_ObjectiveDestruction_GetBuildComponentOfAIPoint<BuildComponentStair>(AIAT.destructionBuildComponents, sortedAIMapPoints[i]);
			isTargetFound = AIAT.AIC_ObjectiveDestruction_CheckBCListValid(AIAT.destructionBuildComponents, aicC, aicT, npc, aiPlayerTarget);
			if (isTargetFound)
			{
				return isTargetFound;
			}
		}
		return false;
	}

	/// <summary>
	/// Sorts the target player's map points by distance from position into a new list, then clears
	/// TDistanceSearch.
	/// </summary>
	private static List<AIMapPoint> AIC_ObjectiveDestruction_GetAllAIMapPointsSorted(AICAttackTargetsController aicT, Vector3 position, AIPlayer aiPlayerTarget)
	{
		List<AIMapPoint> aiMapPoints = AIMF.CreateAiMapPointsDefaultListOnlyWithBCs(aiPlayerTarget.OwnerID);
		List<AIMapPoint> sortedAIMapPoints = new List<AIMapPoint>();
		TDistanceSearch.Clear();
		foreach (AIMapPoint aimapPoint in aiMapPoints)
		{
			TDistanceSearch.Add(aimapPoint, aimapPoint.GetMiddlePoint(), 0f);
		}
		TDistanceSearch.SearchSL(position, TDistanceSearch.MODE.SEARCH_3D, false);
		foreach (TDistanceMember tdistanceMember in TDistanceSearch.TDistanceMembers)
		{
			sortedAIMapPoints.Add((AIMapPoint)tdistanceMember.ReferencedObject);
		}
		TDistanceSearch.Clear();
		return sortedAIMapPoints;
	}

	/// <summary>
	/// Refills buildComponents with distinct components of type T on the layer above the point's
	/// lowest Y. It uses the same inactive, nav-less block test as the attack scan, but has no
	/// owner filter and no limit.
	/// </summary>
	private static void AIC_ObjectiveDestruction_GetBuildComponentOfAIPoint<T>(List<BuildComponent> buildComponents, AIMapPoint aiMapPoint) where T : BuildComponent
	{
		buildComponents.Clear();
		Vector2Int xrange = aiMapPoint.GetXRange();
		Vector2Int yrange = aiMapPoint.GetYRange();
		Vector2Int zrange = aiMapPoint.GetZRange();
		int layerY = yrange.x + 1;
		for (int i = xrange.x; i < xrange.y; i++)
		{
			for (int j = zrange.x; j < zrange.y; j++)
			{
				TerrainBlock terrainBlockAtIndex = TF.GetTerrainBlockAtIndex(new Vector3Int(i, layerY, j));
				if (!(terrainBlockAtIndex == null))
				{
					if (!terrainBlockAtIndex.IsActive)
					{
						if (terrainBlockAtIndex.TerrainNavLevel == null)
						{
							BuildComponent buildComponent = (BuildComponent)MainManager.TerrainBlockInfoDataBase.GetEntryOfType<T>(terrainBlockAtIndex);
							if (buildComponent != null)
							{
								if (!buildComponents.Contains(buildComponent))
								{
									buildComponents.Add(buildComponent);
								}
							}
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// Returns the first of at most limit components that is within ViewRange and visible from the
	/// NPC's target block.
	/// </summary>
	private static BuildComponent AIC_ObjectiveDestruction_TrySearchBuildComponentRange(List<BuildComponent> buildComponents, Npc npc, TerrainBlock terrainBlock, int limit, uint tpnl)
	{
		for (int i = 0; i < limit; i++)
		{
			if (i >= buildComponents.Count)
			{
				break;
			}
			BuildComponent buildComponent = AIAT.AIC_ObjectiveDestruction_CaluclateRangePositionToBuildComponent(npc, terrainBlock, buildComponents[i], npc.CreatureCombatController.CombatViewController.ViewRange);
			if (buildComponent != null)
			{
				return buildComponent;
			}
		}
		return null;
	}

	/// <summary>
	/// Tests from the block's top middle raised by the NPC's local Y offset; null when the block is
	/// null, out of range or not visible.
	/// </summary>
	private static BuildComponent AIC_ObjectiveDestruction_CaluclateRangePositionToBuildComponent(Npc npc, TerrainBlock terrainBlockTarget, BuildComponent buildComponent, float maxRange)
	{
		if (terrainBlockTarget == null)
		{
			return null;
		}
		if (!CombatManager.IsStatusControllerInRange(TF.GetTerrainBlockGlobalTopMiddlePosition(terrainBlockTarget) + new Vector3(0f, npc.NpcStatusController.GetLocalYOffset(), 0f), buildComponent.BuildComponentStatusController, maxRange))
		{
			return null;
		}
		if (!CombatManager.IsStatusControllerVisible(TF.GetTerrainBlockGlobalTopMiddlePosition(terrainBlockTarget) + new Vector3(0f, npc.NpcStatusController.GetLocalYOffset(), 0f), buildComponent.BuildComponentStatusController))
		{
			return null;
		}
		return buildComponent;
	}

	/// <summary>
	/// Two passes over at most limit components. The first returns a component whose action block
	/// the NPC can reach with its own tpnl. The second ignores tpnl (all flags), finds a door on
	/// the way to the action block, and returns the door when the NPC can reach the door's own
	/// action block.
	/// </summary>
	private static BuildComponent AIC_ObjectiveDestruction_TrySearchBuildComponentMelee(List<BuildComponent> buildComponents, TerrainBlock terrainBlock, int limit, uint tpnl)
	{
		Vector3 endRotation = Vector3.zero;
		for (int i = 0; i < limit; i++)
		{
			if (i >= buildComponents.Count)
			{
				break;
			}
			TerrainBlock actionBlock = AIAT.AIC_GetValidTerrainBlockForNpcJobActionAttack(buildComponents[i], terrainBlock, tpnl, ref endRotation);
			if (actionBlock != null)
			{
				return buildComponents[i];
			}
		}
		for (int j = 0; j < limit; j++)
		{
			if (j >= buildComponents.Count)
			{
				break;
			}
			TerrainBlock actionBlock = AIAT.AIC_GetValidTerrainBlockForNpcJobActionAttack(buildComponents[j], terrainBlock, uint.MaxValue, ref endRotation);
			if (actionBlock != null)
			{
				BuildComponent buildComponent = AIAT.AIC_TryGetDoorOnWay(terrainBlock, actionBlock);
				if (buildComponent != null)
				{
					Log.Writeln("DOOR FOUND");
					TerrainBlock doorActionBlock = AIAT.AIC_GetValidTerrainBlockForNpcJobActionAttack(buildComponent, terrainBlock, tpnl, ref endRotation);
					if (doorActionBlock != null)
					{
						return buildComponent;
					}
				}
			}
		}
		return null;
	}

	/// <summary>
	/// Among the component's action blocks that have a nav level and are not used as a path end,
	/// returns the one nearest t that has a valid path under tpnl and writes its EndRotation.
	/// Returns null, with a zero rotation, when none qualifies.
	/// </summary>
	private static TerrainBlock AIC_GetValidTerrainBlockForNpcJobActionAttack(BuildComponent b, TerrainBlock t, uint tpnl, ref Vector3 endRotation)
	{
		endRotation = Vector3.zero;
		TDistanceSearch.Clear();
		foreach (TerrainBlocKNpcJobAction terrainBlocKNpcJobAction in b.TerrainBlockBuildResultInfo.TerrainBlockNpcJobActionsBuild)
		{
			if (!(terrainBlocKNpcJobAction.TerrainBlock.TerrainNavLevel == null))
			{
				if (!AIPathManager.IsTerrainPathEndUsed(terrainBlocKNpcJobAction.TerrainBlock))
				{
					TDistanceSearch.Add(terrainBlocKNpcJobAction, TF.GetTerrainBlockGlobalPosition(terrainBlocKNpcJobAction.TerrainBlock), 0f);
				}
			}
		}
		List<TDistanceMember> sortedMembers = TDistanceSearch.SearchSL(TF.GetTerrainBlockGlobalPosition(t), TDistanceSearch.MODE.SEARCH_3D, false);
		using (List<TDistanceMember>.Enumerator enumerator = sortedMembers.GetEnumerator())
		{
			while (enumerator.MoveNext())
			{
				TDistanceMember tdistanceMember = enumerator.Current;
				TerrainBlocKNpcJobAction terrainBlocKNpcJobAction = (TerrainBlocKNpcJobAction)tdistanceMember.ReferencedObject;
				if (TerrainPathManager.IsTerrainPathValidOnly(t, terrainBlocKNpcJobAction.TerrainBlock, tpnl))
				{
					endRotation = terrainBlocKNpcJobAction.EndRotation;
					return terrainBlocKNpcJobAction.TerrainBlock;
				}
			}
		}
		TDistanceSearch.Clear();
		return null;
	}

	/// <summary>
	/// Refills sortedBuildComponents with aicT's standing targets, sorted by aim-point distance
	/// from position.
	/// </summary>
	private static void AIC_ObjectiveDestruction_SortBuildComponents(List<BuildComponent> sortedBuildComponents, AICAttackTargetsController aicT, Vector3 position)
	{
		sortedBuildComponents.Clear();
		TDistanceSearch.Clear();
		foreach (BuildComponent buildComponent in aicT.BuildComponents)
		{
			if (!BMF.IsBCDestroyed(buildComponent))
			{
				TDistanceSearch.Add(buildComponent, buildComponent.BuildComponentStatusController.GetAimMiddlePosition(), 0f);
			}
		}
		TDistanceSearch.SearchSL(position, TDistanceSearch.MODE.SEARCH_3D, false);
		foreach (TDistanceMember tdistanceMember in TDistanceSearch.TDistanceMembers)
		{
			sortedBuildComponents.Add(tdistanceMember.ReferencedObject as BuildComponent);
		}
		TDistanceSearch.Clear();
	}

	/// <summary>
	/// Same sort over an arbitrary list.
	/// </summary>
	private static void AIC_ObjectiveDestruction_SortBuildComponents(List<BuildComponent> sortedBuildComponents, List<BuildComponent> listToSearch, Vector3 position)
	{
		sortedBuildComponents.Clear();
		TDistanceSearch.Clear();
		foreach (BuildComponent buildComponent in listToSearch)
		{
			if (!BMF.IsBCDestroyed(buildComponent))
			{
				TDistanceSearch.Add(buildComponent, buildComponent.BuildComponentStatusController.GetAimMiddlePosition(), 0f);
			}
		}
		TDistanceSearch.SearchSL(position, TDistanceSearch.MODE.SEARCH_3D, false);
		foreach (TDistanceMember tdistanceMember in TDistanceSearch.TDistanceMembers)
		{
			sortedBuildComponents.Add(tdistanceMember.ReferencedObject as BuildComponent);
		}
		TDistanceSearch.Clear();
	}

	/// <summary>
	/// Builds an instant path with every TPNL flag allowed. Returns the build component on top of
	/// the first TPNL nav level along it, or null when there is no path or no such level.
	/// </summary>
	private static BuildComponent AIC_TryGetDoorOnWay(TerrainBlock tStart, TerrainBlock tEnd)
	{
		TerrainPath terrainPath = TerrainPathManager.TryCreateTerrainPathInstant(tStart, tEnd, uint.MaxValue, TerrainNavigationManager.TERRAINPATHSEARCHTYPE.DEFAULT);
		if (terrainPath == null)
		{
			return null;
		}
		foreach (TerrainNavLevel terrainNavLevel in terrainPath.TerrainNavLevelsPath)
		{
			if (terrainNavLevel.IsTPNL)
			{
				BuildComponent buildComponent = MainManager.TerrainBlockInfoDataBase.GetEntryAsType<BuildComponent>(TF.TerrainBlockTopBlock(terrainNavLevel.TerrainBlock));
				if (buildComponent != null)
				{
					return buildComponent;
				}
			}
		}
		return null;
	}

	/// <summary>
	/// Like AIC_TryGetDoorOnWay, but returns only a component on a TPNL level whose flags share no
	/// bit with tpnl. Example: tpnl 0b01 against a level with 0b10 gives 0, so that component is
	/// returned.
	/// </summary>
	public static BuildComponent AIC_TryGetClosedDoorOnWay(TerrainBlock tStart, TerrainBlock tEnd, uint tpnl)
	{
		TerrainPath terrainPath = TerrainPathManager.TryCreateTerrainPathInstant(tStart, tEnd, uint.MaxValue, TerrainNavigationManager.TERRAINPATHSEARCHTYPE.DEFAULT);
		if (terrainPath == null)
		{
			return null;
		}
		foreach (TerrainNavLevel terrainNavLevel in terrainPath.TerrainNavLevelsPath)
		{
			if (terrainNavLevel.IsTPNL)
			{
				BuildComponent buildComponent = MainManager.TerrainBlockInfoDataBase.GetEntryAsType<BuildComponent>(TF.TerrainBlockTopBlock(terrainNavLevel.TerrainBlock));
				if (buildComponent != null)
				{
					if ((terrainNavLevel.TPNL & tpnl) == 0u)
					{
						return buildComponent;
					}
				}
			}
		}
		return null;
	}

	/// <summary>
	/// Switches an NPC group into defend mode when a member is hit by a creature whose owner the
	/// group is hostile to. Hits whose source is not a Creature do not trigger it.
	/// </summary>
	public static void CheckOnSENpcGroupDefendMode(Creature creature, StatusController statusControllerDamageDealer)
	{
		if (!(creature.AIController is AIControllerNpcGroup))
		{
			return;
		}
		if (!AIF.IsAIControllerHostileToAIPlayerID(creature, statusControllerDamageDealer.GetNTIdentity().OwnerID))
		{
			return;
		}
		Creature attacker = statusControllerDamageDealer.ReferencedObject as Creature;
		if (attacker == null)
		{
			return;
		}
		AICF.TrySetDefendModeOnHit(creature.AIController as AIControllerNpcGroup);
	}

	/// <summary>
	/// Alerts the hit creature's group. Each other NPC and animal that is currently on a go-to job
	/// tries a melee job against the attacker. Only hits from an owner the group is hostile to
	/// count.
	/// </summary>
	public static void CheckOnSENpcGroup(Creature creature, StatusController statusControllerDamageDealer)
	{
		if (!(creature.AIController is AIControllerNpcGroup))
		{
			return;
		}
		if (!AIF.IsAIControllerHostileToAIPlayerID(creature, statusControllerDamageDealer.GetNTIdentity().OwnerID))
		{
			return;
		}
		AIControllerNpcGroup aicontrollerNpcGroup = (AIControllerNpcGroup)creature.AIController;
		foreach (Npc npc in aicontrollerNpcGroup.Npcs)
		{
			if (!(npc == creature))
			{
				if (npc.NpcJobController.CurrentJob is CreatureJobGoToTerrainBlock)
				{
					AIAT.TrySearchMeleeAttackDirectJobServer(npc, statusControllerDamageDealer);
				}
			}
		}
		foreach (Animal animal in aicontrollerNpcGroup.Animals)
		{
			if (!(animal == creature))
			{
				if (animal.AnimalJobController.CurrentJob is CreatureJobGoToTerrainBlock)
				{
					AIAT.TrySearchMeleeAttackDirectJobServer(animal, statusControllerDamageDealer);
				}
			}
		}
	}

	/// <summary>
	/// Finds a resting place for an animal group. The search radius is the most dangerous section
	/// value divided by 2.5, clamped to 25..115, so 100 gives 40 and 500 gives 115. Up to
	/// sortedIterations sorted sections are searched with free-area range 5, then up to
	/// randomIterations shuffled border sections with range 0.
	/// </summary>
	public static AIMF_Info AIC_AnimalGroup_SearchNicePlace(uint tpnl, int sortedIterations, int randomIterations, AIMapManager.SORT_MODE sortMode, AIMapManager.SORT_MODE2 sortMode2)
	{
		float searchRadius = AIMapManager.GetMostDangerousSection() / 2.5f;
		searchRadius = Mathf.Clamp(searchRadius, 25f, 115f);
		List<AIMapManager.AIMapSection> aimapSectionsSorted = AIMapManager.GetAIMapSectionsSorted(searchRadius, null, sortMode, sortMode2);
		AIMF_Info aimf_Info = AIAT.AIC_AnimalNest_SearchAIMF_Info(aimapSectionsSorted, sortedIterations, tpnl, 5, false);
		if (aimf_Info != null)
		{
			return aimf_Info;
		}
		List<AIMapManager.AIMapSection> aimapSectionsBorder = AIMapManager.GetAIMapSectionsBorder();
		TRandom.ShuffleListRandom<AIMapManager.AIMapSection>(aimapSectionsBorder);
		aimf_Info = AIAT.AIC_AnimalNest_SearchAIMF_Info(aimapSectionsBorder, randomIterations, tpnl, 0, false);
		if (aimf_Info != null)
		{
			return aimf_Info;
		}
		return null;
	}

	/// <summary>
	/// An attack is worth making while the target owner has any insect-attack meal items or any
	/// alive, mobile NPC.
	/// </summary>
	public static bool AIC_AnimalNest_CheckAttackValid(int aiklayerIDTarget)
	{
		List<ItemFood> allExistingInsectAttackMealItems = MainManager.ItemContainerManager.GetAllExistingInsectAttackMealItems(aiklayerIDTarget);
		List<Npc> allAliveAndNotImmobilizedNpcsOfOwner = NpcManager.GetAllAliveAndNotImmobilizedNpcsOfOwner(aiklayerIDTarget);
		return allExistingInsectAttackMealItems.Count != 0 || allAliveAndNotImmobilizedNpcsOfOwner.Count != 0;
	}

	/// <summary>
	/// Nest placement search. It loads owner, item and rotation into the shared
	/// BuildFurnitureInfoTotal, which the section search reads when testing placement. The radius
	/// is clamped to 40..115, and the free-area range is 4 for sorted sections and 0 for the border
	/// fallback.
	/// </summary>
	public static AIMF_Info AIC_AnimalNest_SearchBuildComponentPlace(ItemBuildComponent itemBuildComponent, int aiPlayerID, uint tpnl, int sortedIterations, int randomIterations, BuildComponentBase.ROATATION_TYPE rotationType, AIMapManager.SORT_MODE sortMode, AIMapManager.SORT_MODE2 sortMode2)
	{
		if (itemBuildComponent == null)
		{
			return null;
		}
		AIAT.aicBuildFurnitureInfoTotal.OwnerID = aiPlayerID;
		AIAT.aicBuildFurnitureInfoTotal.ItemBuildComponent = itemBuildComponent;
		AIAT.aicBuildFurnitureInfoTotal.RotationType = rotationType;
		float searchRadius = AIMapManager.GetMostDangerousSection() / 2.5f;
		searchRadius = Mathf.Clamp(searchRadius, 40f, 115f);
		List<AIMapManager.AIMapSection> aimapSectionsSorted = AIMapManager.GetAIMapSectionsSorted(searchRadius, null, sortMode, sortMode2);
		AIMF_Info aimf_Info = AIAT.AIC_AnimalNest_SearchAIMF_Info(aimapSectionsSorted, sortedIterations, tpnl, 4, true);
		if (aimf_Info != null)
		{
			return aimf_Info;
		}
		List<AIMapManager.AIMapSection> aimapSectionsBorder = AIMapManager.GetAIMapSectionsBorder();
		TRandom.ShuffleListRandom<AIMapManager.AIMapSection>(aimapSectionsBorder);
		aimf_Info = AIAT.AIC_AnimalNest_SearchAIMF_Info(aimapSectionsBorder, randomIterations, tpnl, 0, true);
		if (aimf_Info != null)
		{
			return aimf_Info;
		}
		return null;
	}

	/// <summary>
	/// Collects at most one candidate per section, for up to maxIterations sections. It orders the
	/// candidates by free area and returns info for the first one that has a nearest map-point
	/// border block.
	/// </summary>
	private static AIMF_Info AIC_AnimalNest_SearchAIMF_Info(List<AIMapManager.AIMapSection> aiMapSections, int maxIterations, uint tpnl, int range, bool isSearchBuildComponents)
	{
		AIAT.aicTerrainBlocksBuildComponentPlaceFound.Clear();
		for (int i = 0; i < maxIterations; i++)
		{
			if (i >= aiMapSections.Count)
			{
				break;
			}
			// 6.25 is passed on as rangeNests, the minimum distance from existing nests.
			TerrainBlock terrainBlock = AIAT.AIC_AnimalNest_SearchBuildComponentPlaceInAIMapSection(aiMapSections[i], tpnl, range, 6.25f, isSearchBuildComponents);
			if (terrainBlock != null)
			{
				AIAT.aicTerrainBlocksBuildComponentPlaceFound.Add(terrainBlock);
			}
		}
		AIAT.AIC_AnimalNest_SortTerrainBlockByFreeArea(AIAT.aicTerrainBlocksBuildComponentPlaceFound, tpnl, range);
		foreach (TerrainBlock site in AIAT.aicTerrainBlocksBuildComponentPlaceFound)
		{
			TerrainBlock borderBlock = AIMF.TryGetNearestAIMapPointBorderTerrainBlock(site, tpnl);
			if (borderBlock != null)
			{
				return AIMF.CreateAIMF_Info(null, null, borderBlock, site);
			}
		}
		return null;
	}

	/// <summary>
	/// Reorders the list in place by the number of nav levels within range of each block, most
	/// first.
	/// </summary>
	private static void AIC_AnimalNest_SortTerrainBlockByFreeArea(List<TerrainBlock> terrainBlocks, uint tpnl, int range)
	{
		AIAT.aicTerrainBlockAreaInfos.Clear();
		foreach (TerrainBlock terrainBlock in terrainBlocks)
		{
			AIAT.aicTerrainBlockAreaInfos.Add(new AIAT.TerrainBlockAreaInfo
			{
				TerrainBlock = terrainBlock,
				TerrainNavBlocksCount = AIPathManager.GetTerrainNavLevelsInRadiusValue(terrainBlock, tpnl, range, int.MaxValue)
			});
		}
		AIAT.aicTerrainBlockAreaInfos.Sort((AIAT.TerrainBlockAreaInfo x, AIAT.TerrainBlockAreaInfo y) => y.TerrainNavBlocksCount.CompareTo(x.TerrainNavBlocksCount));
		terrainBlocks.Clear();
		foreach (AIAT.TerrainBlockAreaInfo terrainBlockAreaInfo in AIAT.aicTerrainBlockAreaInfos)
		{
			terrainBlocks.Add(terrainBlockAreaInfo.TerrainBlock);
		}
	}

	/// <summary>
	/// True when any undestroyed nest or nest blueprint lies closer than range. It compares squared
	/// lengths against range squared, for example 6.25² = 39.0625.
	/// </summary>
	private static bool CheckNestsInDistance(TerrainBlock t, float range)
	{
		foreach (BuildComponentNest buildComponentNest in MainManager.BuildingManager.BuildComponentsNest)
		{
			if (!BMF.IsBCDestroyed(buildComponentNest))
			{
				if ((TF.GetTerrainBlockGlobalPosition(buildComponentNest.TerrainBlock) - TF.GetTerrainBlockGlobalPosition(t)).sqrMagnitude < range * range)
				{
					return true;
				}
			}
		}
		foreach (BuildComponentPreNest buildComponentPreNest in MainManager.BuildingManager.BuildPreManager.BuildComponentsPreNest)
		{
			if (!BMF.IsBCDestroyed(buildComponentPreNest))
			{
				if ((TF.GetTerrainBlockGlobalPosition(buildComponentPreNest.TerrainBlock) - TF.GetTerrainBlockGlobalPosition(t)).sqrMagnitude < range * range)
				{
					return true;
				}
			}
		}
		return false;
	}

	/// <summary>
	/// Samples square rings around the section's XZ position at spacing 2. Ring sizes 4, 8, 12 and
	/// 16 give 4, 12, 20 and 28 samples (64 in all) over offsets -8 to +6; the size-0 first pass
	/// samples nothing. Each sample drops from y 47 to the walkable block below and is skipped near
	/// a nest. Candidates are tried by free area: the first with a top block and an unused path end
	/// wins, and must also accept the build component when isSearchBuildComponent is set.
	/// </summary>
	private static TerrainBlock AIC_AnimalNest_SearchBuildComponentPlaceInAIMapSection(AIMapManager.AIMapSection aiMapSection, uint tpnl, int range, float rangeNests, bool isSearchBuildComponent)
	{
		AIAT.aicTerrainBlocksSearchBuildComponentPlaceInAIMapSection.Clear();
		int ringStartX = (int)aiMapSection.PositionXZ.x;
		int ringStartZ = (int)aiMapSection.PositionXZ.y;
		int ringSize = 0;
		for (int i = 0; i < 10; i++)
		{
			for (int j = 0; j < ringSize; j += 2)
			{
				for (int k = 0; k < ringSize; k += 2)
				{
					// Only ring border cells are sampled, since the smaller rings already covered
					// the inner cells.
					if (k == 0 || k == ringSize - 2 || j == 0 || j == ringSize - 2)
					{
						int blockX = ringStartX + j;
						int blockZ = ringStartZ + k;
						TerrainBlock terrainBlockAtIndex = TF.GetTerrainBlockAtIndex(new Vector3Int(blockX, 47, blockZ));
						TerrainBlock walkableTerrainBlockInYMinus = TF.GetWalkableTerrainBlockInYMinus(terrainBlockAtIndex);
						if (walkableTerrainBlockInYMinus != null)
						{
							if (!AIAT.CheckNestsInDistance(walkableTerrainBlockInYMinus, rangeNests))
							{
								AIAT.aicTerrainBlocksSearchBuildComponentPlaceInAIMapSection.Add(walkableTerrainBlockInYMinus);
							}
						}
					}
				}
			}
			ringStartX -= 2;
			ringStartZ -= 2;
			ringSize += 4;
			if (ringSize > 16)
			{
				break;
			}
		}
		AIAT.AIC_AnimalNest_SortTerrainBlockByFreeArea(AIAT.aicTerrainBlocksSearchBuildComponentPlaceInAIMapSection, tpnl, range);
		foreach (TerrainBlock terrainBlock in AIAT.aicTerrainBlocksSearchBuildComponentPlaceInAIMapSection)
		{
			TerrainBlock topBlock = TF.TerrainBlockTopBlock(terrainBlock);
			if (!(topBlock == null))
			{
				if (!AIPathManager.IsTerrainPathEndUsed(terrainBlock))
				{
					if (!isSearchBuildComponent)
					{
						return terrainBlock;
					}
					// Relies on the owner, item and rotation the caller set on
					// aicBuildFurnitureInfoTotal.
					AIAT.aicBuildFurnitureInfoTotal.RecalculateTerrainBlockArea(topBlock, topBlock);
					AIAT.aicBuildFurnitureInfoTotal.RecalculateBuildModeInfosSingle();
					BuildingManager.CheckBuildFurnitureBlocksValid(AIAT.aicBuildFurnitureInfoTotal, false);
					if (AIAT.aicBuildFurnitureInfoTotal.IsAnyValid())
					{
						return terrainBlock;
					}
				}
			}
		}
		return null;
	}

	/// <summary>
	/// Places a nest blueprint for a quest controller at the top block of terrainBlock, with
	/// instant building forced off during placement and restored afterwards. Nothing is placed when
	/// the spot is invalid.
	/// </summary>
	public static void AIC_AnimalNest_TryAddNestBluePrints(AIControllerAnimalQuest aiController, ItemBuildComponent itemBuildComponent, TerrainBlock terrainBlock, BuildComponentBase.ROATATION_TYPE rotationType, long timeStamp)
	{
		TerrainBlock topBlock = TF.TerrainBlockTopBlock(terrainBlock);
		AIAT.aicBuildFurnitureInfoTotal.OwnerID = aiController.AIPlayerThis.OwnerID;
		AIAT.aicBuildFurnitureInfoTotal.ItemBuildComponent = itemBuildComponent;
		AIAT.aicBuildFurnitureInfoTotal.RotationType = rotationType;
		bool is_INSTANT_BUILD = DebugSettings.IS_INSTANT_BUILD;
		DebugSettings.IS_INSTANT_BUILD = false;
		AIAT.aicBuildFurnitureInfoTotal.RecalculateTerrainBlockArea(topBlock, topBlock);
		AIAT.aicBuildFurnitureInfoTotal.RecalculateBuildModeInfosSingle();
		BuildingManager.CheckBuildFurnitureBlocksValid(AIAT.aicBuildFurnitureInfoTotal, false);
		if (AIAT.aicBuildFurnitureInfoTotal.IsAnyValid())
		{
			BuildComponentPre buildComponentPre = MainManager.BuildingManager.BuildPreManager.BuildBuildComponentPreDirectBoth(AIAT.aicBuildFurnitureInfoTotal) as BuildComponentPre;
			aiController.AICItemsController.AddBuildComponentPre(buildComponentPre, aiController);
		}
		DebugSettings.IS_INSTANT_BUILD = is_INSTANT_BUILD;
	}

	/// <summary>
	/// Same blueprint placement for a nest controller.
	/// </summary>
	public static void AIC_AnimalNest_TryAddNestBluePrints(AIControllerAnimalNest aiController, ItemBuildComponent itemBuildComponent, TerrainBlock terrainBlock, BuildComponentBase.ROATATION_TYPE rotationType, long timeStamp)
	{
		TerrainBlock topBlock = TF.TerrainBlockTopBlock(terrainBlock);
		AIAT.aicBuildFurnitureInfoTotal.OwnerID = aiController.AIPlayerThis.OwnerID;
		AIAT.aicBuildFurnitureInfoTotal.ItemBuildComponent = itemBuildComponent;
		AIAT.aicBuildFurnitureInfoTotal.RotationType = rotationType;
		bool is_INSTANT_BUILD = DebugSettings.IS_INSTANT_BUILD;
		DebugSettings.IS_INSTANT_BUILD = false;
		AIAT.aicBuildFurnitureInfoTotal.RecalculateTerrainBlockArea(topBlock, topBlock);
		AIAT.aicBuildFurnitureInfoTotal.RecalculateBuildModeInfosSingle();
		BuildingManager.CheckBuildFurnitureBlocksValid(AIAT.aicBuildFurnitureInfoTotal, false);
		if (AIAT.aicBuildFurnitureInfoTotal.IsAnyValid())
		{
			BuildComponentPre buildComponentPre = MainManager.BuildingManager.BuildPreManager.BuildBuildComponentPreDirectBoth(AIAT.aicBuildFurnitureInfoTotal) as BuildComponentPre;
			aiController.AICItemsController.AddBuildComponentPre(buildComponentPre, aiController);
		}
		DebugSettings.IS_INSTANT_BUILD = is_INSTANT_BUILD;
	}

	/// <summary>
	/// When the roll is at most 1, food containers are raided before colonists; otherwise colonists
	/// come first.
	/// </summary>
	public static bool AIC_AnimalNest_TryMakeMainActionAttack(Creature creature, AIPlayer aiPlayerTarget, float waitTime)
	{
		float roll = TRandom.Random01();
		if (roll <= 1f)
		{
			if (AIAT.AIC_GENERAL_TryAttackItemContainer(creature, aiPlayerTarget))
			{
				return true;
			}
			if (AIAT.AIC_GENERAL_TryAttackColonist(creature, aiPlayerTarget, waitTime))
			{
				return true;
			}
		}
		else
		{
			if (AIAT.AIC_GENERAL_TryAttackColonist(creature, aiPlayerTarget, waitTime))
			{
				return true;
			}
			if (AIAT.AIC_GENERAL_TryAttackItemContainer(creature, aiPlayerTarget))
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Picks up to count GUARD creatures, healthiest first. Health fractions are bucketed in tenths
	/// from (0.9, 1] down to (0, 0.1] and shuffled within each bucket, so a creature at 0 health
	/// falls in no bucket. Creatures are added before the count check, so a count of 0 still yields
	/// one creature when any exist. The returned list is shared with
	/// AIC_AnimalNest_GetDefendCreatures.
	/// </summary>
	public static List<Creature> AIC_AnimalNest_GetAttackCreatures(AIControllerAnimalNest aiController, int count)
	{
		AIAT.creaturesCheckAttackTotal.Clear();
		AIAT.creaturesCheckAttackFinal.Clear();
		List<Creature> notImmobilizedCreaturesOfType = aiController.GetNotImmobilizedCreaturesOfType(AIControllerAnimalNest.JOB_STATE.GUARD);
		for (int i = 0; i < 10; i++)
		{
			// Example: i = 0 covers health in (0.9, 1], and i = 9 covers (0, 0.1].
			float bucketMax = 1f - 0.1f * (float)i;
			float bucketMin = 1f - 0.1f * ((float)i + 1f);
			AIAT.creaturesCheckAttackSection.Clear();
			foreach (Creature creature in notImmobilizedCreaturesOfType)
			{
				float healthValue = Creature.TryGetStatusControllerOfCreature(creature).GetHealthValue01();
				if (healthValue <= bucketMax && healthValue > bucketMin)
				{
					AIAT.creaturesCheckAttackSection.Add(creature);
				}
			}
			TRandom.ShuffleListRandom<Creature>(AIAT.creaturesCheckAttackSection);
			foreach (Creature creature in AIAT.creaturesCheckAttackSection)
			{
				AIAT.creaturesCheckAttackTotal.Add(creature);
			}
		}
		foreach (Creature creature in AIAT.creaturesCheckAttackTotal)
		{
			AIAT.creaturesCheckAttackFinal.Add(creature);
			if (AIAT.creaturesCheckAttackFinal.Count >= count)
			{
				break;
			}
		}
		return AIAT.creaturesCheckAttackFinal;
	}

	/// <summary>
	/// Same selection as AIC_AnimalNest_GetAttackCreatures, also drawn from GUARD creatures and
	/// returned in the same shared list.
	/// </summary>
	public static List<Creature> AIC_AnimalNest_GetDefendCreatures(AIControllerAnimalNest aiController, int count)
	{
		AIAT.creaturesCheckAttackTotal.Clear();
		AIAT.creaturesCheckAttackFinal.Clear();
		List<Creature> notImmobilizedCreaturesOfType = aiController.GetNotImmobilizedCreaturesOfType(AIControllerAnimalNest.JOB_STATE.GUARD);
		for (int i = 0; i < 10; i++)
		{
			float bucketMax = 1f - 0.1f * (float)i;
			float bucketMin = 1f - 0.1f * ((float)i + 1f);
			AIAT.creaturesCheckAttackSection.Clear();
			foreach (Creature creature in notImmobilizedCreaturesOfType)
			{
				float healthValue = Creature.TryGetStatusControllerOfCreature(creature).GetHealthValue01();
				if (healthValue <= bucketMax && healthValue > bucketMin)
				{
					AIAT.creaturesCheckAttackSection.Add(creature);
				}
			}
			TRandom.ShuffleListRandom<Creature>(AIAT.creaturesCheckAttackSection);
			foreach (Creature creature in AIAT.creaturesCheckAttackSection)
			{
				AIAT.creaturesCheckAttackTotal.Add(creature);
			}
		}
		foreach (Creature creature in AIAT.creaturesCheckAttackTotal)
		{
			AIAT.creaturesCheckAttackFinal.Add(creature);
			if (AIAT.creaturesCheckAttackFinal.Count >= count)
			{
				break;
			}
		}
		return AIAT.creaturesCheckAttackFinal;
	}

	/// <summary>
	/// Melee on the first door found on the path to terrainBlockTarget; false when there is none.
	/// </summary>
	public static bool AIC_NpcGroup_TryAttackDoorOnWay(Creature creature, TerrainBlock terrainBlockTarget)
	{
		MoveController moveController = Creature.TryGetMoveControllerOfCreature(creature);
		BuildComponent buildComponent = AIAT.AIC_TryGetDoorOnWay(moveController.GetCurrentTerrainBlock(), terrainBlockTarget);
		if (buildComponent == null)
		{
			return false;
		}
		return AIAT.TrySearchMeleeAttackDirectJobServer(creature, buildComponent.BuildComponentStatusController);
	}

	/// <summary>
	/// Same search as AIC_GENERAL_TryAttackBuildComponentDefault, but with its own scratch list.
	/// </summary>
	public static bool AIC_All_GetBuildComponentToAttack(Creature creature, List<int> aiPlayerIDs)
	{
		MoveController moveController = Creature.TryGetMoveControllerOfCreature(creature);
		if (moveController == null || moveController.GetCurrentTerrainBlock() == null)
		{
			return false;
		}
		AIAT.buildComponentsAllAttack.Clear();
		AIAT.AIC_GENERAL_BCAttackCheckLowPriorityAttack(moveController.GetCurrentTerrainBlock(), aiPlayerIDs, AIAT.buildComponentsAllAttack, 5, 100);
		List<BuildComponent> sortedBuildComponents = TDistanceSearch.CreateSortedBuildComponentsListSL<BuildComponent>(TF.GetTerrainBlockGlobalTopMiddlePosition(moveController.GetCurrentTerrainBlock()), AIAT.buildComponentsAllAttack);
		foreach (BuildComponent buildComponent in sortedBuildComponents)
		{
			if (AIAT.TrySearchRangeAttackDirectJobServer(creature, null, buildComponent.BuildComponentStatusController))
			{
				return true;
			}
			if (AIAT.TrySearchMeleeAttackDirectJobServer(creature, buildComponent.BuildComponentStatusController))
			{
				return true;
			}
		}
		return false;
	}

	public static bool AIC_AnimalHerd_TrySearchPredatorHuntJob(Creature creatureThis, Creature creatureTarget)
	{
		if (creatureTarget == null)
		{
			return false;
		}
		JobSelectInfo jobSelectInfo = CreatureJobCombatMelee.CreateJobSelectInfoHuntAnimal(creatureThis, creatureTarget.LinkedCreatureStatusController);
		if (!jobSelectInfo.IsInvalid())
		{
			MainManager.NetworkMainManager.NetworkNpcJobManager.SendCreatureJobCombatMeleeInit((NTS_CreatureJobCombatMeleeInit)jobSelectInfo.NTS, false);
			return true;
		}
		return false;
	}

	/// <summary>
	/// Eats a corpse only after enough time has passed since this creature last consumed. The time
	/// difference is divided by 1000, so 45000 elapsed against a limit of 60 gives 45, which is too
	/// soon.
	/// </summary>
	public static bool AIC_AnimalHerd_TrySearchPredatorEatJob(Creature creatureThis, Creature creatureTarget, float timeLastConsumedLimit)
	{
		if (creatureTarget == null)
		{
			return false;
		}
		float secondsSinceConsumed = (float)(NTTimeManager.NTTimeGame - creatureThis.LinkedCreatureStatusController.StatusCorpseController.TimeStampLastConsumed) / 1000f;
		if (secondsSinceConsumed < timeLastConsumedLimit)
		{
			return false;
		}
		JobSelectInfo jobSelectInfo = CreatureJobConsume.SearchJobEatCorpse(creatureThis, creatureTarget.LinkedCreatureStatusController);
		if (!jobSelectInfo.IsInvalid())
		{
			MainManager.NetworkMainManager.NetworkNpcJobManager.SendCreatureJobConsumeInit((NTS_CreatureJobConsumeInit)jobSelectInfo.NTS, false);
			return true;
		}
		return false;
	}

	/// <summary>
	/// Moves the creature to watch around the prey's block within the herd's predator range.
	/// </summary>
	public static bool AIC_AnimalHerd_TrySearchPredatorDefaultAroundTarget(AIControllerAnimalHerd aiController, Creature creatureThis, Creature creatureTarget)
	{
		if (creatureTarget == null)
		{
			return false;
		}
		JobSelectInfo jobSelectInfo = CreatureJobGoToTerrainBlock.CreateJobSelectInfoAnimalFrom(creatureThis, creatureTarget.LinkedMoveController.GetCurrentTerrainBlock(), Creature.GetCommandType(creatureThis), AIAnimalManager.GetAnimationGoingAroundOfAnimal(creatureThis), aiController.GetJobWaitTime(creatureThis), aiController.GetAIInfoAny().RangePredators, null);
		if (jobSelectInfo.IsValid)
		{
			MainManager.NetworkMainManager.NetworkNpcJobManager.SendJobGoToTerrainBlock((NTS_CreatureJobGoToTerrainBlockInit)jobSelectInfo.NTS, false);
			return true;
		}
		return false;
	}

	/// <summary>
	/// Herd attack stance: watch around the alpha when it has a block, otherwise around the
	/// creature itself, with a wait drawn from WaitTimeJobAttack.
	/// </summary>
	public static bool AIC_AnimalHerd_TryMakeMainActionAttack(AIControllerAnimalHerd aiController, Creature creature)
	{
		TerrainBlock terrainBlock = (aiController.CreatureAlpha != null) ? Creature.TryGetMoveControllerOfCreature(aiController.CreatureAlpha).GetCurrentTerrainBlock() : null;
		JobSelectInfo jobSelectInfo;
		if (terrainBlock != null)
		{
			jobSelectInfo = CreatureJobGoToTerrainBlock.CreateJobSelectInfoAnimalFrom(creature, terrainBlock, CreatureJobGoToTerrainBlock.COMMAND_TYPE.WATCH, AIAnimalManager.GetAnimationGoingAroundOfAnimal(creature), global::TRandom.Range(aiController.GetAIInfoAny().WaitTimeJobAttack), aiController.RANGE_BETAS, null);
		}
		else
		{
			jobSelectInfo = CreatureJobGoToTerrainBlock.CreateJobSelectInfoAnimal(creature, CreatureJobGoToTerrainBlock.COMMAND_TYPE.WATCH, AIAnimalManager.GetAnimationGoingAroundOfAnimal(creature), global::TRandom.Range(aiController.GetAIInfoAny().WaitTimeJobAttack), aiController.RANGE_BETAS, null);
		}
		if (!jobSelectInfo.IsInvalid())
		{
			MainManager.NetworkMainManager.NetworkNpcJobManager.SendJobGoToTerrainBlock((NTS_CreatureJobGoToTerrainBlockInit)jobSelectInfo.NTS, false);
			return true;
		}
		return false;
	}

	public static bool AAPSearchDefaultJobWhenHit(Creature creature, StatusController statusControllerTarget)
	{
		JobSelectInfo jobSelectInfo = CreatureJobCombatMelee.CreateJobSelectInfoAI(creature, statusControllerTarget, false, -1f);
		if (!jobSelectInfo.IsInvalid())
		{
			MainManager.NetworkMainManager.NetworkNpcJobManager.SendCreatureJobCombatMeleeInit((NTS_CreatureJobCombatMeleeInit)jobSelectInfo.NTS, false);
			return true;
		}
		return false;
	}

	/// <summary>
	/// Plant-raid step for one herd animal; false once the herd has destroyed enough plants. The
	/// alpha attacks a plant near the target, or creates a new target block, stores it on the
	/// controller and falls back to the nearest map point and wander jobs. Other members attack a
	/// plant near themselves or wander around the given target. The final wander attempts do not
	/// change the false result.
	/// </summary>
	public static bool AIC_AnimalHerd_TryMakeMainActionAttackPlants(AIControllerAnimalHerd aiController, Creature creature, TerrainBlock terrainBlockTarget)
	{
		if (aiController.AICAnimalHerdAttackEventController.IsEnoughPlantsDestroyed())
		{
			return false;
		}
		// With no target, a wander job around the creature ends the step; when it cannot be built,
		// the plant search continues.
		if (terrainBlockTarget == null && AIAT.AAPSearchDefaultJob(creature, null))
		{
			return true;
		}
		if (AIAT.AAPTryGreatePlantAttackJob(creature, terrainBlockTarget))
		{
			return true;
		}
		if (creature == aiController.CreatureAlpha)
		{
			TerrainBlock terrainBlock = AISF.AAPTryCreateNewTargetTerrainBlock(creature);
			if (terrainBlock != null)
			{
				aiController.TerrainBlockTarget = terrainBlock;
				if (AIAT.AAPTryGreatePlantAttackJob(creature, aiController.TerrainBlockTarget))
				{
					return true;
				}
			}
			terrainBlock = AIMF.APP_TryGetPointNearest(creature);
			if (terrainBlock != null)
			{
				aiController.TerrainBlockTarget = terrainBlock;
			}
			if (AIAT.AAPTryGreatePlantAttackJob(creature, null))
			{
				return true;
			}
			if (AIAT.AAPSearchDefaultJob(creature, aiController.TerrainBlockTarget))
			{
				return true;
			}
			AIAT.AAPSearchDefaultJob(creature, null);
		}
		else
		{
			if (AIAT.AAPTryGreatePlantAttackJob(creature, null))
			{
				return true;
			}
			if (AIAT.AAPSearchDefaultJob(creature, terrainBlockTarget))
			{
				return true;
			}
			AIAT.AAPSearchDefaultJob(creature, null);
		}
		return false;
	}

	/// <summary>
	/// Finds a plant near the target block, or near the creature when there is none, using the
	/// creature's TPNL, and starts a melee job on it.
	/// </summary>
	private static bool AAPTryGreatePlantAttackJob(Creature creature, TerrainBlock terrainBlockTarget)
	{
		MoveController moveController = Creature.TryGetMoveControllerOfCreature(creature);
		TerrainPlant terrainPlant = AISF.AAPTryGetNearPlant(moveController.GetCurrentTerrainBlock(), (terrainBlockTarget != null) ? terrainBlockTarget : moveController.GetCurrentTerrainBlock(), moveController.TPNL);
		if (terrainPlant != null)
		{
			JobSelectInfo jobSelectInfo = CreatureJobCombatMelee.CreateJobSelectInfoAI(creature, terrainPlant.TerrainPlantStatusController, false, -1f);
			if (!jobSelectInfo.IsInvalid())
			{
				MainManager.NetworkMainManager.NetworkNpcJobManager.SendCreatureJobCombatMeleeInit((NTS_CreatureJobCombatMeleeInit)jobSelectInfo.NTS, false);
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Wander job using the combat animation and a random attack-nothing time: around
	/// terrainBlockTarget within 6, or around the creature when the target is null.
	/// </summary>
	public static bool AAPSearchDefaultJob(Creature creature, TerrainBlock terrainBlockTarget)
	{
		if (terrainBlockTarget != null)
		{
			JobSelectInfo jobSelectInfo = CreatureJobGoToTerrainBlock.CreateJobSelectInfoNpc(creature, terrainBlockTarget, CreatureJobGoToTerrainBlock.COMMAND_TYPE.WATCH, AIAnimalManager.GetAnimationGoingAroundCombatOfAnimal(creature), CreatureJobGoToTerrainBlock.GET_RANDOM_ATTACK_NOTHING_TIME(), 6, null);
			if (!jobSelectInfo.IsInvalid())
			{
				MainManager.NetworkMainManager.NetworkNpcJobManager.SendJobGoToTerrainBlock((NTS_CreatureJobGoToTerrainBlockInit)jobSelectInfo.NTS, false);
				return true;
			}
		}
		else
		{
			JobSelectInfo jobSelectInfo = CreatureJobGoToTerrainBlock.CreateJobSelectInfoNpc(creature, CreatureJobGoToTerrainBlock.COMMAND_TYPE.WATCH, AIAnimalManager.GetAnimationGoingAroundCombatOfAnimal(creature), CreatureJobGoToTerrainBlock.GET_RANDOM_ATTACK_NOTHING_TIME(), 6, null);
			if (!jobSelectInfo.IsInvalid())
			{
				MainManager.NetworkMainManager.NetworkNpcJobManager.SendJobGoToTerrainBlock((NTS_CreatureJobGoToTerrainBlockInit)jobSelectInfo.NTS, false);
				return true;
			}
		}
		return false;
	}

	public static bool AGCheckAnyAnimalsAttacking(AIControllerAnimalHerd aiController)
	{
		foreach (Creature creature in aiController.Creatures)
		{
			CreatureCombatController creatureCombatController = Creature.TryGetCombatControllerOfCreature(creature);
			if (creatureCombatController.IsInAnyCombat())
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// True only when every member is immobilized, which also holds for an empty herd.
	/// </summary>
	public static bool AGCheckAllAnimalsImmobilized(AIControllerAnimalHerd aiController)
	{
		foreach (Creature creature in aiController.Creatures)
		{
			CreatureStatusController creatureStatusController = Creature.TryGetStatusControllerOfCreature(creature);
			if (!creatureStatusController.IsImmobilized())
			{
				return false;
			}
		}
		return true;
	}

	public static bool AGCheckAnyAnimalsImmobilized(AIControllerAnimalHerd aiController)
	{
		foreach (Creature creature in aiController.Creatures)
		{
			CreatureStatusController creatureStatusController = Creature.TryGetStatusControllerOfCreature(creature);
			if (creatureStatusController.IsImmobilized())
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Builds a nest immediately. Instant building is forced on, the result is cast to
	/// BuildComponent and reported to the controller. Null when the spot is invalid.
	/// </summary>
	public static BuildComponent AIC_AnimalHerdNest_TryAddNestInstant(AIControllerAnimalQuest aiController, ItemBuildComponent itemBuildComponent, TerrainBlock terrainBlock, BuildComponentBase.ROATATION_TYPE rotationType, long timeStamp)
	{
		TerrainBlock topBlock = TF.TerrainBlockTopBlock(terrainBlock);
		AIAT.aicBuildFurnitureInfoTotal.OwnerID = aiController.AIPlayerThis.OwnerID;
		AIAT.aicBuildFurnitureInfoTotal.ItemBuildComponent = itemBuildComponent;
		AIAT.aicBuildFurnitureInfoTotal.RotationType = rotationType;
		bool is_INSTANT_BUILD = DebugSettings.IS_INSTANT_BUILD;
		DebugSettings.IS_INSTANT_BUILD = true;
		AIAT.aicBuildFurnitureInfoTotal.RecalculateTerrainBlockArea(topBlock, topBlock);
		AIAT.aicBuildFurnitureInfoTotal.RecalculateBuildModeInfosSingle();
		BuildingManager.CheckBuildFurnitureBlocksValid(AIAT.aicBuildFurnitureInfoTotal, false);
		BuildComponent result = null;
		if (AIAT.aicBuildFurnitureInfoTotal.IsAnyValid())
		{
			result = (MainManager.BuildingManager.BuildPreManager.BuildBuildComponentPreDirectBoth(AIAT.aicBuildFurnitureInfoTotal) as BuildComponent);
			aiController.OnAddBuildComponentAction(null, result, timeStamp);
		}
		DebugSettings.IS_INSTANT_BUILD = is_INSTANT_BUILD;
		return result;
	}

	/// <summary>
	/// Herd variant. For a new game it also resets the nest's production controllers with a random
	/// factor from StartBCMProductionsFactor before reporting.
	/// </summary>
	public static BuildComponent AIC_AnimalHerdNest_TryAddNestInstant(AIControllerAnimalHerd aiController, ItemBuildComponent itemBuildComponent, TerrainBlock terrainBlock, BuildComponentBase.ROATATION_TYPE rotationType, long timeStamp, bool isNewGame)
	{
		TerrainBlock topBlock = TF.TerrainBlockTopBlock(terrainBlock);
		AIAT.aicBuildFurnitureInfoTotal.OwnerID = aiController.AIPlayerThis.OwnerID;
		AIAT.aicBuildFurnitureInfoTotal.ItemBuildComponent = itemBuildComponent;
		AIAT.aicBuildFurnitureInfoTotal.RotationType = rotationType;
		bool is_INSTANT_BUILD = DebugSettings.IS_INSTANT_BUILD;
		DebugSettings.IS_INSTANT_BUILD = true;
		AIAT.aicBuildFurnitureInfoTotal.RecalculateTerrainBlockArea(topBlock, topBlock);
		AIAT.aicBuildFurnitureInfoTotal.RecalculateBuildModeInfosSingle();
		BuildingManager.CheckBuildFurnitureBlocksValid(AIAT.aicBuildFurnitureInfoTotal, false);
		BuildComponent result = null;
		if (AIAT.aicBuildFurnitureInfoTotal.IsAnyValid())
		{
			result = (MainManager.BuildingManager.BuildPreManager.BuildBuildComponentPreDirectBoth(AIAT.aicBuildFurnitureInfoTotal) as BuildComponent);
			if (isNewGame)
			{
				result.BCM.ResetBCMPruduceControllersNewGame(global::TRandom.Range(aiController.AIHerdSpawnInfoContainer.StartBCMProductionsFactor), timeStamp);
			}
			aiController.OnAddBuildComponentAction(null, result, timeStamp);
		}
		DebugSettings.IS_INSTANT_BUILD = is_INSTANT_BUILD;
		return result;
	}

	/// <summary>
	/// Entertainment in the room of the first notice board owned by aiPlayerID; false when there is
	/// no such board or it has no room.
	/// </summary>
	public static bool SearchEntertainmentJobCommunityRoom(Npc npc, int aiPlayerID, float chance)
	{
		AIAT.buildComponentsEntertainment0.Clear();
		BuildComponentNoticeBoard buildComponentNoticeBoard = null;
		foreach (BuildComponentNoticeBoard noticeBoard in MainManager.BuildingManager.BuildComponentsNoticeBoard)
		{
			if (noticeBoard.NTIdentity.OwnerID == aiPlayerID)
			{
				buildComponentNoticeBoard = noticeBoard;
				break;
			}
		}
		if (buildComponentNoticeBoard == null || buildComponentNoticeBoard.ReferencedRoom == null)
		{
			return false;
		}
		List<BuildComponent> roomBuildComponents = Room.RoomTotalInfo.CreateFullBuildComponentListSL(buildComponentNoticeBoard.ReferencedRoom.TotalRoomInfo);
		foreach (BuildComponent buildComponent in roomBuildComponents)
		{
			if (buildComponent is BuildComponentEntertainment)
			{
				AIAT.buildComponentsEntertainment0.Add(buildComponent);
			}
		}
		TRandom.ShuffleListRandom<BuildComponent>(AIAT.buildComponentsEntertainment0);
		return AIAT.SearchEntertainmentInBuildComponentList(npc, AIAT.buildComponentsEntertainment0, chance);
	}

	/// <summary>
	/// Entertainment in the room of the NPC's linked bed.
	/// </summary>
	public static bool SearchEntertainmentJobOwnRoom(Npc npc, float chance)
	{
		AIAT.buildComponentsEntertainment0.Clear();
		if (npc.NpcStatusController.BedNpcSlotLinked == null || npc.NpcStatusController.BedNpcSlotLinked.BuildComponent.ReferencedRoom == null)
		{
			return false;
		}
		List<BuildComponent> roomBuildComponents = Room.RoomTotalInfo.CreateFullBuildComponentListSL(npc.NpcStatusController.BedNpcSlotLinked.BuildComponent.ReferencedRoom.TotalRoomInfo);
		foreach (BuildComponent buildComponent in roomBuildComponents)
		{
			if (buildComponent is BuildComponentEntertainment)
			{
				AIAT.buildComponentsEntertainment0.Add(buildComponent);
			}
		}
		TRandom.ShuffleListRandom<BuildComponent>(AIAT.buildComponentsEntertainment0);
		return AIAT.SearchEntertainmentInBuildComponentList(npc, AIAT.buildComponentsEntertainment0, chance);
	}

	/// <summary>
	/// Like SearchEntertainmentJobOwnRoom, but only for imprisoned NPCs.
	/// </summary>
	public static bool SearchEntertainmentJobImprioned(Npc npc, float chance)
	{
		if (!npc.NpcPrisonerController.IsNpcImprisoned())
		{
			return false;
		}
		AIAT.buildComponentsEntertainment0.Clear();
		if (npc.NpcStatusController.BedNpcSlotLinked == null || npc.NpcStatusController.BedNpcSlotLinked.BuildComponent.ReferencedRoom == null)
		{
			return false;
		}
		List<BuildComponent> roomBuildComponents = Room.RoomTotalInfo.CreateFullBuildComponentListSL(npc.NpcStatusController.BedNpcSlotLinked.BuildComponent.ReferencedRoom.TotalRoomInfo);
		foreach (BuildComponent buildComponent in roomBuildComponents)
		{
			if (buildComponent is BuildComponentEntertainment)
			{
				AIAT.buildComponentsEntertainment0.Add(buildComponent);
			}
		}
		TRandom.ShuffleListRandom<BuildComponent>(AIAT.buildComponentsEntertainment0);
		return AIAT.SearchEntertainmentInBuildComponentList(npc, AIAT.buildComponentsEntertainment0, chance);
	}

	/// <summary>
	/// Splits the owner's entertainment components. Those in a room that contains a bed go to
	/// buildComponentsEntertainment1; the rest, including those outside any room, go to
	/// buildComponentsEntertainment0, which is the only list searched here.
	/// </summary>
	public static bool SearchEntertainmentJobFree(Npc npc, int aiPlayerID, float chance)
	{
		AIAT.buildComponentsEntertainment0.Clear();
		AIAT.buildComponentsEntertainment1.Clear();
		foreach (BuildComponentEntertainment buildComponentEntertainment in MainManager.BuildingManager.BuildComponentsEntertainment)
		{
			if (buildComponentEntertainment.NTIdentity.OwnerID == aiPlayerID)
			{
				if (buildComponentEntertainment.ReferencedRoom != null)
				{
					List<BuildComponent> roomBuildComponents = Room.RoomTotalInfo.CreateFullBuildComponentListSL(buildComponentEntertainment.ReferencedRoom.TotalRoomInfo);
					bool hasBed = false;
					foreach (BuildComponent buildComponent in roomBuildComponents)
					{
						if (buildComponent is BuildComponentBed)
						{
							hasBed = true;
							break;
						}
					}
					if (hasBed)
					{
						AIAT.buildComponentsEntertainment1.Add(buildComponentEntertainment);
					}
					else
					{
						AIAT.buildComponentsEntertainment0.Add(buildComponentEntertainment);
					}
				}
				else
				{
					AIAT.buildComponentsEntertainment0.Add(buildComponentEntertainment);
				}
			}
		}
		TRandom.ShuffleListRandom<BuildComponent>(AIAT.buildComponentsEntertainment0);
		return AIAT.SearchEntertainmentInBuildComponentList(npc, AIAT.buildComponentsEntertainment0, chance);
	}

	/// <summary>
	/// Runs two passes over the list after moving the last-used component to its end, which
	/// reorders the list in place. The first pass skips the last-used component and considers only
	/// components with a table slot in use, each gated by a chance roll; 0.3 passes about three in
	/// ten. The second pass tries every component without a roll.
	/// </summary>
	private static bool SearchEntertainmentInBuildComponentList(Npc npc, List<BuildComponent> buildComponentsCheck, float chance)
	{
		for (int i = 0; i < buildComponentsCheck.Count; i++)
		{
			if (buildComponentsCheck[i] == npc.NpcAttributeController.NpcEntertainmentController.BuildComponentCheckLastUsed)
			{
				BuildComponent lastUsed = buildComponentsCheck[i];
				buildComponentsCheck.RemoveAt(i);
				buildComponentsCheck.Add(lastUsed);
				break;
			}
		}
		foreach (BuildComponent buildComponent in buildComponentsCheck)
		{
			BuildComponentEntertainment buildComponentEntertainment = buildComponent as BuildComponentEntertainment;
			// The last-used component is skipped in this preferred pass.
			if (!(buildComponentEntertainment == npc.NpcAttributeController.NpcEntertainmentController.BuildComponentCheckLastUsed))
			{
				if (buildComponentEntertainment.TableSlotController.CheckIfInUseAnyone())
				{
					if (TRandom.GetRandomCheck01(chance))
					{
						JobSelectInfo jobSelectInfo = NpcJobBuildComponentAction.CreateJobSelectInfoEntertainment(npc, buildComponentEntertainment, NpcJobBuildComponentAction.CHECK_TYPE.NORMAL, false);
						if (!jobSelectInfo.IsInvalid())
						{
							MainManager.NetworkMainManager.NetworkNpcJobManager.SendNpcJobBuildComponentAction((NTS_NpcJobBuildComponentActionInit)jobSelectInfo.NTS, false);
							return true;
						}
						// A component rejected as too dirty gets a cleaning job instead, if one
						// can be built.
						if (jobSelectInfo.InvalidType == JVF.INVALID.TOO_DIRTY)
						{
							jobSelectInfo = NpcJobBuildComponentAction.CreateJobSelectInfoCleanBuildComponent(npc, buildComponentEntertainment);
							if (!jobSelectInfo.IsInvalid())
							{
								MainManager.NetworkMainManager.NetworkNpcJobManager.SendNpcJobBuildComponentAction((NTS_NpcJobBuildComponentActionInit)jobSelectInfo.NTS, false);
								return true;
							}
						}
					}
				}
			}
		}
		foreach (BuildComponent buildComponent in buildComponentsCheck)
		{
			BuildComponentEntertainment buildComponentEntertainment = buildComponent as BuildComponentEntertainment;
			JobSelectInfo jobSelectInfo = NpcJobBuildComponentAction.CreateJobSelectInfoEntertainment(npc, buildComponentEntertainment, NpcJobBuildComponentAction.CHECK_TYPE.NORMAL, false);
			if (!jobSelectInfo.IsInvalid())
			{
				MainManager.NetworkMainManager.NetworkNpcJobManager.SendNpcJobBuildComponentAction((NTS_NpcJobBuildComponentActionInit)jobSelectInfo.NTS, false);
				return true;
			}
			if (jobSelectInfo.InvalidType == JVF.INVALID.TOO_DIRTY)
			{
				jobSelectInfo = NpcJobBuildComponentAction.CreateJobSelectInfoCleanBuildComponent(npc, buildComponentEntertainment);
				if (!jobSelectInfo.IsInvalid())
				{
					MainManager.NetworkMainManager.NetworkNpcJobManager.SendNpcJobBuildComponentAction((NTS_NpcJobBuildComponentActionInit)jobSelectInfo.NTS, false);
					return true;
				}
			}
		}
		return false;
	}

	/// <summary>
	/// Trade NPCs that are searching for a market table try interaction components nearest first;
	/// the first valid trader job is sent.
	/// </summary>
	public static bool SearchMarketTableJobForNpc(Npc npc, int aiPlayerIDTarget)
	{
		if (!npc.NpcTradeController.IsSearchMarketTable)
		{
			return false;
		}
		List<BuildComponent> sortedInteractions = TDistanceSearch.CreateSortedBuildComponentsListSL<BuildComponentInteraction>(npc.transform.position, MainManager.BuildingManager.BuildComponentsInteraction);
		foreach (BuildComponentInteraction buildComponentInteraction in sortedInteractions)
		{
			JobSelectInfo jobSelectInfo = CreatureJobInteract.CreateJobSelectInfoMarketTableTrader(npc, buildComponentInteraction, aiPlayerIDTarget);
			if (!jobSelectInfo.IsInvalid())
			{
				MainManager.NetworkMainManager.NetworkNpcJobManager.SendCreatureJobInteractInit((NTS_CreatureJobInteractInit)jobSelectInfo.NTS, false);
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Scratch buffer of adjacent targets for MakeMeleeAttackDirectAOEJobServer.
	/// </summary>
	private static List<StatusController> statusControllersAOE = new List<StatusController>();

	/// <summary>
	/// Scratch list for AIC_GENERAL_TryAttackBuildComponentDefault.
	/// </summary>
	private static List<BuildComponent> buildComponentsNestAttack = new List<BuildComponent>();

	/// <summary>
	/// Distinct targets of group members, rebuilt by TryAttackStatusControllerTargetOfAnyMember.
	/// </summary>
	private static List<StatusController> statusControllerTargetsFound = new List<StatusController>();

	/// <summary>
	/// Defend candidates; AIC_GENERAL_GetBuildComponentToDefend can return this list itself.
	/// </summary>
	private static List<BuildComponent> buildComponentsNestDefend = new List<BuildComponent>();

	/// <summary>
	/// Landing candidates filled by both SPM creators and handed back to their callers.
	/// </summary>
	private static List<TerrainBlock> terrainBlockAIC_SPM_Search = new List<TerrainBlock>();

	/// <summary>
	/// Scored landing candidates, cleared at the start of each scoring search.
	/// </summary>
	private static List<AIAT.AIC_SMP_PriorityInfo> AIC_SMP_PriorityInfos = new List<AIAT.AIC_SMP_PriorityInfo>();

	/// <summary>
	/// Feeders ranked by AIC_GENERAL_TryUpdateAnimalFeed.
	/// </summary>
	private static List<BuildComponentFeeder> buildComponentFeedersSearch = new List<BuildComponentFeeder>();

	private static List<Creature> creaturesPredatorTargets = new List<Creature>();

	/// <summary>
	/// Shared placement configuration for siege and nest blueprints. Each placing method sets
	/// owner, item and rotation before use, and the section search reads values set by its caller.
	/// </summary>
	private static BuildFurnitureInfoTotal aicBuildFurnitureInfoTotal = new BuildFurnitureInfoTotal();

	/// <summary>
	/// Sample points and accepted blocks for AIC_PrepareSiege_CreateSiegePoints.
	/// </summary>
	private static List<Vector3> aicPointsSiege = new List<Vector3>();

	private static List<TerrainBlock> aicTerrainBlocksSiege = new List<TerrainBlock>();

	/// <summary>
	/// Running total and owner filter for the destruction callbacks, which receive only the
	/// BuildComponent.
	/// </summary>
	private static float destructionValue = 0f;

	private static int destructionOwnerID = 0;

	/// <summary>
	/// Target set filled by AIC_ObjectiveDestruction_TryAddBuildComponent during a recalculation.
	/// </summary>
	private static AICAttackTargetsController aictSearch;

	/// <summary>
	/// Candidates for the destruction target search, refilled at each step.
	/// </summary>
	private static List<BuildComponent> destructionBuildComponents = new List<BuildComponent>();

	/// <summary>
	/// Buffers for the nest and resting-place search: candidates found per section, area scores,
	/// and ring samples within a section.
	/// </summary>
	private static List<TerrainBlock> aicTerrainBlocksBuildComponentPlaceFound = new List<TerrainBlock>();

	private static List<AIAT.TerrainBlockAreaInfo> aicTerrainBlockAreaInfos = new List<AIAT.TerrainBlockAreaInfo>();

	private static List<TerrainBlock> aicTerrainBlocksSearchBuildComponentPlaceInAIMapSection = new List<TerrainBlock>();

	/// <summary>
	/// Creature selection buffers shared by the attack and defend creature pickers.
	/// </summary>
	private static List<Creature> creaturesCheckAttackFinal = new List<Creature>();

	private static List<Creature> creaturesCheckAttackTotal = new List<Creature>();

	private static List<Creature> creaturesCheckAttackSection = new List<Creature>();

	private static List<BuildComponent> buildComponentsAllAttack = new List<BuildComponent>();

	/// <summary>
	/// Entertainment candidates: list 0 is searched, and list 1 holds components in rooms that
	/// contain a bed.
	/// </summary>
	private static List<BuildComponent> buildComponentsEntertainment0 = new List<BuildComponent>();

	private static List<BuildComponent> buildComponentsEntertainment1 = new List<BuildComponent>();

	/// <summary>
	/// Landing block paired with its score from
	/// AIC_SPM_GetTerrainBlockValidForFromUnderGroundPriority.
	/// </summary>
	private struct AIC_SMP_PriorityInfo
	{
		public TerrainBlock TerrainBlock;

		public int Priority;
	}

	/// <summary>
	/// Block paired with its count of nav levels in radius, used to order candidates by free area.
	/// </summary>
	private struct TerrainBlockAreaInfo
	{
		public TerrainBlock TerrainBlock;

		public int TerrainNavBlocksCount;
	}
}
