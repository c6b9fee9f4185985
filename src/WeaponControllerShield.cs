/*
 * Declares a shield as equipment with no behaviour beyond EquipmentBase.
 */
using UnityEngine;

public class WeaponControllerShield : EquipmentBase
{
}
