/*
 * Shift state with an up-down timer and a cooldown timer, both without initializers and starting
 * null.
 */
using System;

[Serializable]
public class SaveTransformShiftController
{
	public SaveNTTimerUpDown NTTimerMove;

	public SaveNTTimerCoolDown NTTimerOffset;
}
