/*
 * Equipment subtype adding only an armor-type tag, whose sole value is body armor.
 */
using UnityEngine;

public class EquipmentControllerArmor : EquipmentBase
{
	public ARMOR_TYPE ArmorType;

	public enum ARMOR_TYPE
	{
		BODY_ARMOR
	}
}
