/*
 * Saves blood effect state: two cooldown timers that start null, an on flag and three
 * alpha-related floats.
 */
using System;

[Serializable]
public class SaveCreatureBloodEffectController
{
	public SaveNTTimerCoolDown NTTimerCDActive;
	public SaveNTTimerCoolDown NTTimerCDRemove;
	public bool IsOn;
	public float LastAlphaValue;
	public float CurrentAlphaValue;
	public float LoadValue;
}
