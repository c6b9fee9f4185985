/*
 * Expiring SM adding start and recover timestamps, a multiplier and a mood value.
 */
using System;

[Serializable]
public class SaveSMExpire : SaveSMBase
{
	public long TimeStampStart;

	public long TimeStampRecover;

	public int Multiplier;

	public int MoodValue;
}
