/*
 * Serializable turret consumer state: current and wanted X and Y angles, a start timestamp, four
 * want-bools for main and hostile npcs and animals, a combat target, lists of effect controllers
 * and gun shoot state.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class SaveBuildComponentTurret : SaveBuildComponentConsumer
{
	public float CurrentYAngle;

	public float CurrentXAngle;

	public float WantYAngle;

	public float WantXAngle;

	public long TimeStampStart;

	public SaveWantBool SaveWantBoolNpcsMain = new SaveWantBool();

	public SaveWantBool SaveWantBoolNpcsHostile = new SaveWantBool();

	public SaveWantBool SaveWantBoolAnimalsMain = new SaveWantBool();

	public SaveWantBool SaveWantBoolAnimalsHostile = new SaveWantBool();

	/// <summary>
	/// Holds only the target's int identity; like every nested member here, it is created on
	/// construction.
	/// </summary>
	public SaveBCCombatController SaveBCCombatController = new SaveBCCombatController();

	public List<SaveTransformShiftController> TransformShiftControllers = new List<SaveTransformShiftController>();

	public List<SaveWeaponLightMuzzleFlash> WeaponLightMuzzleFlashs = new List<SaveWeaponLightMuzzleFlash>();

	public List<SaveTParticleSystem> TParticleSystems = new List<SaveTParticleSystem>();

	public SaveWeaponGunShootController SaveWeaponGunShootController = new SaveWeaponGunShootController();
}
