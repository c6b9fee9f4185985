/*
 * Saves wants: flags for sleep, rest and entertainment, plus five cooldown timers created with the
 * object covering sleep and wake offsets, rest, food and entertainment; food has a timer but no
 * flag.
 */
using System;

[Serializable]
public class SaveStatusWantController
{
	public bool IsWantSleep;

	public bool IsWantRest;

	public bool IsWantEntertainment;

	public SaveNTTimerCoolDown NTTimerSleepOffset = new SaveNTTimerCoolDown();

	public SaveNTTimerCoolDown NTTimerWakeUpOffset = new SaveNTTimerCoolDown();

	public SaveNTTimerCoolDown NTTimerWantRest = new SaveNTTimerCoolDown();

	public SaveNTTimerCoolDown NTTimerWantFood = new SaveNTTimerCoolDown();

	public SaveNTTimerCoolDown NTTimerWantEntertainment = new SaveNTTimerCoolDown();
}
