/*
 * Saves whether an animal is armed and aiming, its particle system records and its gun shoot
 * controller state. The list and the shoot controller are created with the object.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class SaveAnimalRangeAttackController
{
	public bool IsArmed;
	public bool IsAiming;
	public List<SaveTParticleSystem> TParticleSystems = new List<SaveTParticleSystem>();
	public SaveWeaponGunShootController SaveWeaponGunShootController = new SaveWeaponGunShootController();
}
