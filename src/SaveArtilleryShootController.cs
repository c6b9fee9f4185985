/*
 * Serializable shooting state: seed, active flag, long timestamps, two float factors and reload
 * time used.
 */
using System;

[Serializable]
public class SaveArtilleryShootController
{
	public int CurrentSeed;

	public bool IsActive;

	public long TimeStampStart;

	public long TimeStampNextShot;

	public long TimeStampLastShot;

	public float ReloadingFactor;

	public float AimingFactor;

	public long ReloadTimeUsed;
}
