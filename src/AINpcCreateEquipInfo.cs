/*
 * Holds equipment settings keyed by KeyThis: probability pairs for melee-to-range, shields and
 * body armor, an armor type and a list of equipment chances.
 */
using System.Collections.Generic;
using UnityEngine;

public class AINpcCreateEquipInfo
{
	public string KeyThis = "default";
	public Vector2 MeleeToRangeProbability = new Vector2(1f, 1f);
	public Vector2 MeleeHasShieldProbability = new Vector2(1f, 1f);
	public int BodyArmorType = 0;
	public Vector2 BodyArmorProbability = new Vector2(0f, 0f);

	public List<AINpcCreateEquipChance> AIEquipChances = new List<AINpcCreateEquipChance>();
}
