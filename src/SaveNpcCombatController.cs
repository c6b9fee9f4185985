/*
 * Snapshots an npc's combat state: mode flags for combat, hunting, fleeing, melee or ranged
 * fighting, pet behavior and fire avoidance, a target ID, melee progress, check flags with their
 * cooldown timers, an immobility timer, the IDs attacking in melee and an explosion-on-death
 * record. All timers and collections are created on construction; only CombatMeleeController
 * starts null.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class SaveNpcCombatController
{
	/// <summary>
	/// Explosion-on-death state: an active flag and an expire timer created with it.
	/// </summary>
	[Serializable]
	public class SaveCombatExplosionOnDeathController
	{
		public bool IsActive;

		public SaveNTTimerExpire NTTimerTime = new SaveNTTimerExpire();
	}

	public bool SaveCombatState;

	public bool IsUnArmedInCombatState;

	public bool SaveHuntingState;

	public bool IsInHuntingDirectState;

	public bool IsInBreakDownState;

	public bool IsFleeing;

	public bool IsFleeingActiveRunning;

	public bool IsFleeingCaptive;

	public bool IsInMeleeCombat;

	public bool IsInRangeCombat;

	public bool IsAttackAnimals;

	public bool IsAttackingOwnBCs;

	public bool IsEquipLostWeaponsPlayer;

	public bool IsPetFollowOwner;

	public bool IsPetDefendOnEnemyInNear;

	public bool IsTryPetAnimals;

	public bool IsInAvoidFire;

	/// <summary>
	/// Plain int, so it reads 0 until assigned.
	/// </summary>
	public int StatusControllerTargetID;

	/// <summary>
	/// No initializer, so it starts null, unlike every timer in this class.
	/// </summary>
	public SaveCombatMeleeController CombatMeleeController;

	/// <summary>
	/// Each of these four check flags has a cooldown timer of matching name below; the non-combat
	/// pair is spelled None here and Non on the timer.
	/// </summary>
	public bool IsCheckAttack;

	public bool IsCheckRangeAttack;

	public bool IsCheckNoneCombatAttack;

	public bool IsCheckAIControllerAttack;

	public SaveNTTimerExpire NTTimerImmoAfter = new SaveNTTimerExpire();

	/// <summary>
	/// Holds integer IDs; this type does not prevent duplicates.
	/// </summary>
	public List<int> StatusControllersAttackingThisMelee = new List<int>();

	public SaveNTTimerCoolDown NTTimerCheckAttack = new SaveNTTimerCoolDown();

	public SaveNTTimerCoolDown NTTimerCheckRangeAttack = new SaveNTTimerCoolDown();

	public SaveNTTimerCoolDown NTTimerCheckNonCombatAttack = new SaveNTTimerCoolDown();

	public SaveNTTimerCoolDown NTTimerCheckAIControllerAttack = new SaveNTTimerCoolDown();

	public SaveNTTimerCoolDown NTTimerCombatViewDisabled = new SaveNTTimerCoolDown();

	/// <summary>
	/// Created eagerly, so its timer is also present on a new instance.
	/// </summary>
	public SaveNpcCombatController.SaveCombatExplosionOnDeathController combatExplosionOnDeathController = new SaveNpcCombatController.SaveCombatExplosionOnDeathController();
}
