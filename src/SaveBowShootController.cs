/*
 * Captures a bow's shot cycle: random seed, active flag, start and next-shot timestamps, aiming,
 * bending, cooldown and full-circle durations, bend factor and arrow visibility.
 */
using System;

[Serializable]
public class SaveBowShootController
{
	public int CurrentSeed;

	public bool IsActive;

	public long TimeStampStart;

	public long TimeStampNextShot;

	public long TimeAiming;
	public long aimingTimeStatic;

	public long TimeBending;

	public long TimeCDAfterShot;

	public long TimeFullCircle;

	/// <summary>
	/// Defaults to 0.35 on a freshly constructed instance.
	/// </summary>
	public float BendFactorNormal = 0.35f;

	public bool IsArrowVisible;
}
