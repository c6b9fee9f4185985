/*
 * Poisoning SE holding state, start and end timestamps, current, last and peak values and stand,
 * withdrawal and immune flags.
 */
using System;

[Serializable]
public class SaveSEPoisoning : SaveSEBase
{
	public int State;

	public long TimeStampStart;

	public long TimeStampEnd;

	public float Value;

	public float LastValue;

	public float PeakValue;

	public bool IsStand;

	public bool HasWithdrawal;

	public bool IsImmune;

	/// <summary>
	/// Defaults: recover multiplier 1, current max recover time -1.
	/// </summary>
	public float RecoverTimeMultiplier = 1f;

	public float CurrentMaxRecoverTime = -1f;
}
