/*
 * Gun shot cycle: seed, active flag, start and next-shot timestamps, bullets in the current burst,
 * aiming and full-circle durations.
 */
using System;

[Serializable]
public class SaveWeaponGunShootController
{
	public int CurrentSeed;

	public bool IsActive;

	public long TimeStampStart;

	public long TimeStampNextShot;

	public int BulletInBurstCount;

	public long TimeAiming;

	public long TimeFullCircle;
}
