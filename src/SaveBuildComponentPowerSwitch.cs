/*
 * Serializable power switch state: current and wanted on flags, switch rotation, an int want state
 * and a time schedule.
 */
using System;

[Serializable]
public class SaveBuildComponentPowerSwitch : SaveBuildComponent
{
	public bool IsNewInit;

	public bool IsOnCurrent;

	public bool IsOnWant;

	public float RotationSwitch;

	public bool IsSwitchOn;

	public SaveWantInt WantIntState = new SaveWantInt();

	public SaveWantTimeSchedule WantTimeSchedule = new SaveWantTimeSchedule();
}
