/*
 * Saves what an npc holds and uses: two weapon slots, body armor, transport, ammo and supply bag,
 * one controller per weapon kind, two remember IDs and holder flags. Item units and the ammo and
 * supply controllers start null, while the six weapon controllers are created with the object.
 */
using System;

[Serializable]
public class SaveNpcItemUseController
{
	/// <summary>
	/// These six fields, through SaveSupplyBagController, have no initializer and start null.
	/// </summary>
	public SaveItemUnitResource SaveItemUnitWeapon0;

	public SaveItemUnitResource SaveItemUnitWeapon1;

	public SaveItemUnitResource SaveItemUnitBodyArmor;

	public SaveItemUnitResource SaveItemUnitTransport;

	public SaveAmmoUseController SaveAmmoUseController;

	public SaveSupplyBagController SaveSupplyBagController;

	/// <summary>
	/// Bow, gun, RPG, minigun, flamethrower and throw controllers are each created here.
	/// </summary>
	public SaveWeaponBowController SaveWeaponBowController = new SaveWeaponBowController();

	public SaveWeaponGunController SaveWeaponGunController = new SaveWeaponGunController();

	public SaveWeaponRPGController SaveWeaponRPGController = new SaveWeaponRPGController();

	public SaveWeaponMiniGunController SaveWeaponMiniGunController = new SaveWeaponMiniGunController();

	public SaveWeaponFlameThrowerController SaveWeaponFlameThrowerController = new SaveWeaponFlameThrowerController();

	public SaveWeaponThrowController SaveWeaponThrowController = new SaveWeaponThrowController();

	/// <summary>
	/// Both remember IDs default to -1 rather than 0.
	/// </summary>
	public int CurrentRememberIDWeapon = -1;

	public int CurrentRememberIDBlock = -1;

	public bool IsItemHolderVisible;

	public bool IsHoldPriorityItem;
}
