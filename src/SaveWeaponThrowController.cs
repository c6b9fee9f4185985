/*
 * Throw state: the gun shot cycle's fields plus invisible time, visible timestamp, a flame
 * particle snapshot and a visibility flag; the aim controller starts null.
 */
using System;

[Serializable]
public class SaveWeaponThrowController : SaveEquipmentBase
{
	public SaveWeaponAimController WeaponAimController;

	public int CurrentSeed;

	public bool IsActive;

	public long TimeStampStart;

	public long TimeStampNextShot;

	public int BulletInBurstCount;

	public long TimeAiming;

	public long TimeFullCircle;

	public long TimeThrowInvisible;

	public long TimeStampThrowVisible;

	public SaveTParticleSystem TParticleSystemFlame = new SaveTParticleSystem();

	/// <summary>
	/// Starts true, unlike the other flags here.
	/// </summary>
	public bool IsThrowVisible = true;
}
