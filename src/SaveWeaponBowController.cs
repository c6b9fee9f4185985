/*
 * Bow state: its aim controller starts null, while the shoot controller is created with the
 * object.
 */
using System;

[Serializable]
public class SaveWeaponBowController : SaveEquipmentBase
{
	public SaveWeaponAimController WeaponAimController;

	public SaveBowShootController SaveBowShootController = new SaveBowShootController();
}
