/*
 * Expiring SE with a start timestamp, recover duration, current value and int state.
 */
using System;

[Serializable]
public class SaveSEExpire : SaveSEBase
{
	public long TimeStampStart;

	public long TimeRecover;

	public float CurrentValue;

	public int State;
}
