/*
 * Saves ammo and fuel use for one user. SaveItemUnitAmmo has no initializer, so it starts null,
 * while MaxCount defaults to 10.
 */
using System;

[Serializable]
public class SaveAmmoUseController
{
	public SaveItemUnitResource SaveItemUnitAmmo;

	public int ItemWeaponFuel;

	public AmmoUseController.TYPE Type;

	public long TimeStampStartFuel;

	public bool IsActiveFuel;

	public float CurrentUnitsFuel;

	public float ItemLossPerSecond;

	public float MaxCount = 10f;
}
