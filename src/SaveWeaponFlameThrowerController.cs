/*
 * Flamethrower state: an aim controller that starts null, a seed, active and shot-started flags,
 * start, shot and next-shot timestamps, aiming time and factor, and a flame particle snapshot
 * created with the object.
 */
using System;

[Serializable]
public class SaveWeaponFlameThrowerController : SaveEquipmentBase
{
	public SaveWeaponAimController WeaponAimController;

	public int CurrentSeed;

	public bool IsActive;

	public long TimeStampStart;

	public long TimeAiming;

	public float AimingFactor;

	public long TimeStampShotStarted;

	public bool IsShotStarted;

	public long TimeStampNextShot;

	public SaveTParticleSystem TParticleSystemFlame = new SaveTParticleSystem();
}
