/*
 * Holds default settings for an animal defend group. It has the creature item and level, number
 * pairs and distances for the start, attack, defend, leave map and jump phases, a tree-cutting
 * trigger range and a defend spawn slot list. It has no normal phase, equipment limits, corpse
 * values or nested objects. The slot list starts empty, not null.
 */
using System.Collections.Generic;
using UnityEngine;

public class AIAnimalDefendCreateInfo
{
	public string AITechKey = "start";
	public int MinEquipmentPointsRequired = 70;

	public int ItemCreatureID;
	public int Level;

	public Vector2 StartSpawnFactor = new Vector2(0.7f, 0.9f);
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
	public float TriggerRangeCutTree = 10f;

	public List<AIAnimalDefendSpawnSlot> AIAnimalDefendSpawnSlots = new List<AIAnimalDefendSpawnSlot>();
}
