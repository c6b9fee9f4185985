/*
 * Extends SaveBuildComponent with artillery state: current and target flight paths, current and
 * last ammo, lists of effect controllers, and the orientation and shooting sub-states.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class SaveBuildComponentArtillery : SaveBuildComponent
{
	/// <summary>
	/// Every nested object and list is created on construction, so a fresh instance has no null
	/// members to guard against.
	/// </summary>
	public SaveFlightPath SaveFlightPathCurrent = new SaveFlightPath();

	public SaveFlightPath SaveFlightPathTarget = new SaveFlightPath();

	public SaveItem SaveItemCurrentAmmo = new SaveItem();

	public SaveItem SaveItemLastAmmo = new SaveItem();

	public List<SaveTransformShiftController> TransformShiftControllers = new List<SaveTransformShiftController>();

	public List<SaveWeaponLightMuzzleFlash> WeaponLightMuzzleFlashs = new List<SaveWeaponLightMuzzleFlash>();

	public List<SaveTParticleSystem> TParticleSystems = new List<SaveTParticleSystem>();

	public SaveArtilleryOrientationController SaveArtilleryOrientationController = new SaveArtilleryOrientationController();

	public SaveArtilleryShootController SaveArtilleryShootController = new SaveArtilleryShootController();
}
