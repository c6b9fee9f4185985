/*
 * Holds default settings for an animal nest. It has creature and nest items, a next maximum
 * health, level, number pairs and distances for each phase including a nest phase, a unit slot
 * list, and nested attack, defense and reward settings. MinEquipmentPointsRequired and
 * NextMaxHealth have no initializer, so they start at 0, while the attack and defend settings
 * start their minimum at 70.
 */
using UnityEngine;
using System.Collections.Generic;

public class AIAnimalNestCreateInfo
{
	public string AITechKey = "start";
	public int MinEquipmentPointsRequired;

	public int ItemCreatureID;
	public int ItemNestID;
	public float NextMaxHealth;
	public int Level; 
	public Vector2 StartSpawnFactor = new Vector2(0.7f, 0.9f);
	public Vector2 JobWaitTimeStart = new Vector2(1f, 2f);
	public int JobDistanceStart = 4;
	public Vector2 JobWaitTimeNest = new Vector2(10f, 10f);
	public int JobDistanceNest = 4;
	public Vector2 JobWaitTimeAttack = new Vector2(5f, 5f); 
	public int JobDistanceAttack = 4;
	public Vector2 JobWaitTimeDefend = new Vector2(12f, 12f);
	public int JobDistanceDefend = 12;

	public List<AIAnimalNestUnitSlot> AIAnimalNestUnitSlots = new List<AIAnimalNestUnitSlot>();

	public AIAnimalNestAttackEventInfo AIAnimalNestAttackEventInfo = new AIAnimalNestAttackEventInfo();
	public AIAnimalNestDefenseEventInfo AIAnimalNestDefenseEventInfo = new AIAnimalNestDefenseEventInfo();

	public AIAnimalNestRewardInfo AIAnimalNestRewardInfo = new AIAnimalNestRewardInfo();
}
