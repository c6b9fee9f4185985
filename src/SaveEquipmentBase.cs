/*
 * Base armed and aiming flags, inherited by the bow, flamethrower, gun, minigun, RPG and throw
 * controllers.
 */
using System;

[Serializable]
public class SaveEquipmentBase
{
	public bool IsArmed;

	public bool IsAiming;
}
