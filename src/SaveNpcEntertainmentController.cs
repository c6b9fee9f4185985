/*
 * Wraps one entertainment cooldown timer, created with the object.
 */
using System;

[Serializable]
public class SaveNpcEntertainmentController
{
	public SaveNTTimerCoolDown NTTimerEntertainment = new SaveNTTimerCoolDown();
}
