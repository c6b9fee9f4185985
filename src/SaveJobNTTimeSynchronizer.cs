/*
 * Stores two long values, NTTimeInit and Overflow, for a job's time synchronizer.
 */
using System;

[Serializable]
public class SaveJobNTTimeSynchronizer
{
	public long NTTimeInit;
	public long Overflow;
}
