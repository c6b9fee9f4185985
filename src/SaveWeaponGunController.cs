/*
 * Gun state: an aim controller that starts null, per-part lists for shifting transforms, muzzle
 * flash lights and particle systems, all created empty, and a shoot controller created with the
 * object, so a new instance has no parts until entries are added.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class SaveWeaponGunController : SaveEquipmentBase
{
	public SaveWeaponAimController WeaponAimController;

	public List<SaveTransformShiftController> TransformShiftControllers = new List<SaveTransformShiftController>();

	public List<SaveWeaponLightMuzzleFlash> WeaponLightMuzzleFlashs = new List<SaveWeaponLightMuzzleFlash>();

	public List<SaveTParticleSystem> TParticleSystems = new List<SaveTParticleSystem>();

	public SaveWeaponGunShootController SaveWeaponGunShootController = new SaveWeaponGunShootController();
}
