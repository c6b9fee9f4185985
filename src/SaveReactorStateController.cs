/*
 * Serializable reactor state: state enum, event IDs for damage and explosion, explosion flags, two
 * smoke particle states and a delay cooldown.
 */
using System;

[Serializable]
public class SaveReactorStateController
{
	public ReactorStateController.STATE State;

	public int EventIDDamaged;

	public int EventIDExploded;

	public bool IsExplosionStarted;

	public bool IsWaitingForExplosion;

	public SaveTParticleSystem TParticleSystemSmokeDamaged = new SaveTParticleSystem();

	public SaveTParticleSystem TParticleSystemSmokeExploded = new SaveTParticleSystem();

	public SaveNTTimerCoolDown ntTimerDelay = new SaveNTTimerCoolDown();
}
