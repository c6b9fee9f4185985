/*
 * RPG state: aim controller and rocket item both start null, with seed, active flag, start,
 * next-shot and last-shot timestamps and a particle snapshot created eagerly.
 */
using System;

[Serializable]
public class SaveWeaponRPGController : SaveEquipmentBase
{
	public SaveWeaponAimController WeaponAimController;

	public SaveItem ItemRocket;

	public int CurrentSeed;

	public bool IsActive;

	public long TimeStampStart;

	public long TimeStampNextShot;

	public long TimeStampLastShot;

	public SaveTParticleSystem TParticleSystem = new SaveTParticleSystem();
}
