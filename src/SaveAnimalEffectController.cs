/*
 * Adds the effect type and an eat-corpse particle record to the empty creature effect base.
 */
using System;

[Serializable]
public class SaveAnimalEffectController : SaveCreatureEffectController
{
	public AnimalEffectController.TYPE Type;
	public SaveTParticleSystem SaveTParicleSystemEatCorpse = new SaveTParticleSystem();
}
