/*
 * A tree's fire state: the same two fields as a plant's, plus one burn cooldown timer.
 */
using System;

[Serializable]
public class SaveStatusTreeFireController
{
	public bool IsActive;
	public float IngniteValue;
	public SaveNTTimerCoolDown SaveNTTimerBurn = new SaveNTTimerCoolDown();
}
