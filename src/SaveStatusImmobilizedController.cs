/*
 * Two cooldown timers, active and wait, for immobilization by injuries. Both are created with the
 * object.
 */
using System;

[Serializable]
public class SaveStatusImmobilizedController
{
	public SaveNTTimerCoolDown NTTimerCDImmobilizedByInjuriesActive = new SaveNTTimerCoolDown();
	public SaveNTTimerCoolDown NTTimerCDImmobilizedByInjuriesWait = new SaveNTTimerCoolDown();
}
