/*
 * Saves a creature's fire state: active flag, ignite value, burn particle record and two burn
 * cooldown timers, all created with the object.
 */
using System;

[Serializable]
public class SaveStatusFireController
{
	public bool IsActive;
	public float IngniteValue;
	public SaveTParticleSystem SaveTParticleSystemBurn = new SaveTParticleSystem();
	public SaveNTTimerCoolDown SaveNTTimerBurn = new SaveNTTimerCoolDown();
	public SaveNTTimerCoolDown SaveNTTimerAddSEBurn = new SaveNTTimerCoolDown();
}
