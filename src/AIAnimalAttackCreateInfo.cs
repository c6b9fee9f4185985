/*
 * Holds default settings for an animal attack: the creature item and level, number pairs and
 * distances for each job phase (start, normal, attack, defend, leave map, jump defend, jump
 * attack), equipment point limits, corpse eating values, a spawn slot list, and nested event and
 * leave-map settings. It has no methods. Every field is public and has a default, so a new
 * instance is usable without setup. The list and both nested objects are created up front, so they
 * start non-null.
 */
using System.Collections.Generic;
using UnityEngine;

public class AIAnimalAttackCreateInfo
{
	public string AITechKey = "start";
	public int MinEquipmentPointsRequired = 70;

	public int ItemCreatureID;
	public int Level;

	public Vector2 StartSpawnFactor = new Vector2(0.7f, 0.9f);
	public Vector2 JobWaitTimeStart = new Vector2(1f, 2f);
	public int JobDistanceStart = 4;

	public Vector2 JobWaitTimeNormal = new Vector2(1f, 2f);
	public int JobDistanceNormal = 4;
	public Vector2 JobWaitTimeAttack = new Vector2(5f, 5f); 
	public int JobDistanceAttack = 4;
	public Vector2 JobWaitTimeDefend = new Vector2(12f, 12f);
	public int JobDistanceDefend = 12;
	public Vector2 JobWaitTimeLeaveMap = new Vector2(20f, 40f);
	public int JobDistanceLeaveMap = 12;
	public Vector2 JobWaitTimeJobJumpDefend = new Vector2(120f, 240f);
	public int JobDistanceJumpDefend = 5;
	public Vector2 JobWaitTimeJobJumpAttack = new Vector2(20f, 40f);
	public int JobDistanceJumpAttack = 5; 
	public float TriggerRangeCutTree = 10f;
	/// <summary>
	/// The limits default to 0 and 10000, and the flag beside them defaults to false.
	/// </summary>
	public int EquipmentPointsLimitMin = 0;
	public int EquipmentPointsLimitMax = 10000;
	public bool IsUseCustomEquipmentPoints = false;
	public float EatCorpseJobRange = 10f;
	public float EatCorpseWaitTime = 60f;

	public List<AIAnimalAttackSpawnSlot> AIAnimalAttackSpawnSlots = new List<AIAnimalAttackSpawnSlot>();
	public AIAnimalHerdAttackEventInfo AIAnimalCarrionAttackEventInfo = new AIAnimalHerdAttackEventInfo();
	public AIAnimalLeaveMapInfo AIAnimalLeaveMapInfo = new AIAnimalLeaveMapInfo();
}
