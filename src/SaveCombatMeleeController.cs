/*
 * Holds melee attack progress. NTTimerNextAttack has no initializer and starts null.
 */
using System;

[Serializable]
public class SaveCombatMeleeController
{
	public SaveNTTimerCoolDown NTTimerNextAttack;

	public int CurrentSeed;

	public float OffSetTime;

	public int AttacksCount;
}
