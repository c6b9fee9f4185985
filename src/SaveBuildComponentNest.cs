/*
 * Serializable nest state: abandoned flag, a list of spawn slots, a respawn cooldown timer and
 * hatch particle state.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class SaveBuildComponentNest : SaveBuildComponent
{
	public bool IsAbandoned;

	public List<SaveBuildComponentNest.SaveNestUnitSlot> NestUnitSlots = new List<SaveBuildComponentNest.SaveNestUnitSlot>();

	public SaveNTTimerCoolDown ntTimerRespawn = new SaveNTTimerCoolDown();

	public SaveTParticleSystem TParticleSystemHatch = new SaveTParticleSystem();

	/// <summary>
	/// One spawn slot: creature item, unit cap, current count, evolve level, finish flag and expiry
	/// timer.
	/// </summary>
	[Serializable]
	public class SaveNestUnitSlot
	{
		public int ItemCreatureToSpawn;

		public int MaxUnits;

		public bool IsFinished;

		public int CurrentCreatures;

		public int EvolveLevel;

		public SaveNTTimerExpire NTTimerExpireNext = new SaveNTTimerExpire();
	}
}
