/*
 * Holds two cooldown timers for combat search: a default one and a longer one for defending.
 */
using UnityEngine;

public class AICCombatSearchController
{
	public NTTimerCoolDown ntTimerCDDefault = new NTTimerCoolDown(2000);
	public NTTimerCoolDown ntTimerCDDefend = new NTTimerCoolDown(10000);

	public AICCombatSearchController()
	{
	}
}
