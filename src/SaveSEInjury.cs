/*
 * Injury SE adding recovery and bleeding timing, damage values, a body part key and state.
 */
using System;

[Serializable]
public class SaveSEInjury : SaveSEBase
{
	public long TimeRecover;

	/// <summary>
	/// Both this and TimeStampRecoverFinished default to -1; BodyPartNameKey starts null.
	/// </summary>
	public long TimeStampBleedingStart = -1L;

	public long TimeStampRecoverStart;

	public long TimeStampRecoverFinished = -1L;

	public long BleedingTime;

	public float BleedingDamagePerMinute;

	public int BleedingMedicateValue;

	public float Damage;

	public string BodyPartNameKey;

	public SEInjury.STATE State;
}
