/*
 * Minigun state: the same members as the gun save plus a list of barrel rotation states; the aim
 * controller starts null, all four lists start empty and the shoot controller is created with the
 * object.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class SaveWeaponMiniGunController : SaveEquipmentBase
{
	public SaveWeaponAimController WeaponAimController;

	public List<SaveTransformRotateController> TransformRotateControllersBarrels = new List<SaveTransformRotateController>();

	public List<SaveTransformShiftController> TransformShiftControllers = new List<SaveTransformShiftController>();

	public List<SaveWeaponLightMuzzleFlash> WeaponLightMuzzleFlashs = new List<SaveWeaponLightMuzzleFlash>();

	public List<SaveTParticleSystem> TParticleSystems = new List<SaveTParticleSystem>();

	public SaveWeaponGunShootController SaveWeaponGunShootController = new SaveWeaponGunShootController();
}
