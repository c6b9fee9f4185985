/*
 * Saves the mood value and total, breakdown flags and event id, a breakdown expiry timer and a
 * wait cooldown.
 */
using System;

[Serializable]
public class SaveStatusMoodController
{
	public float CurrentValue;
	public int TotalMood;
	public bool IsInBreakDown;
	public bool IsInBreakDownRS;
	public int EventIDBreakDown;
	public SaveNTTimerExpire NTTimerExpireBreakDown = new SaveNTTimerExpire();
	public SaveNTTimerCoolDown NTTimerCDWait = new SaveNTTimerCoolDown();
}
