/*
 * Holds default settings for a quest animal group. It has creature and nest items, level, number
 * pairs and distances for each phase, a nest defense settings object and a quest spawn slot list.
 * It stores one EquipmentPoints value, starting at 0, where the other animal settings hold a
 * required minimum.
 */
using System.Collections.Generic;
using UnityEngine;

public class AIAnimalQuestCreateInfo
{
	public string AITechKey = "start";
	public int EquipmentPoints;

	public int ItemCreatureID;
	public int ItemNestID;
	public int Level;

	public Vector2 JobWaitTimeStart = new Vector2(1f, 2f);
	public int JobDistanceStart = 4;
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

	public AIAnimalNestDefenseEventInfo AIAnimalNestDefenseEventInfo = new AIAnimalNestDefenseEventInfo();
	public List<AIAnimalQuestSpawnSlot> AIAnimalQuestSpawnSlots = new List<AIAnimalQuestSpawnSlot>();
}
