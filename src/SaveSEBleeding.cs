/*
 * Bleeding SE, adding recovery start and duration, damage totals, a state, a per-minute recover
 * rate defaulting to 0.5 and active injury IDs.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class SaveSEBleeding : SaveSEBase
{
	public long TimeStampRecoverStart;

	public long TimeRecover;

	public float BleedingDamageSEs;

	public float BleedingDamageRemaining;

	public SEBleeding.STATE State;

	public float BleedingRecoverPerMinute = 0.5f;

	public List<int> SEInjuriesActive = new List<int>();
}
