/*
 * Saves sleep progress: achieved and final values, start time, a recovering flag, and the last SE
 * and SM state changes.
 */
using System;

[Serializable]
public class SaveStatusSleepController
{
	public float AchievedValue;
	public float FinalValue;
	public long TimeStampStart;
	public bool IsRecovering;
	public int LastChangeStateSE;
	public int LastChangeStateSM;
}
