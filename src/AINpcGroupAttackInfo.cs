/*
 * Holds NPC group attack settings keyed by KeyThis. It has an equipment point minimum and
 * multiplier, prepare times and wait pair, probabilities for the prepare and attack strategies,
 * build components for the siege strategy, and event item ids. By default only the default prepare
 * and attack strategies have a nonzero probability, 1. Both event item ids start at -1.
 */
using System.Collections.Generic;
using UnityEngine;

public class AINpcGroupAttackInfo
{
	public string KeyThis = "default";

	public int MinEquipmentPoints = 75;
	public float EquipmentPointMultiplier = 1f; 

	public float PrepareTimeDefault = 15f;
	public float PrepareTimeSiege = 15f;
	public Vector2 PrepareColonistWaitTime = new Vector2(10f, 20f);

	public float PrepareStrategyProbabilityDefault = 1f;
	public float PrepareStrategyProbabilitySiege = 0f;

	public float AttackStrategyProbabilityDefault = 1f;
	public float AttackStrategyProbabilityDestruction = 0f;
	public float AttackStrategyProbabilityRevenge = 0f;
	public float AttackStrategyProbabilityBountyHunters = 0f;

	public List<ItemBuildComponent> ItemsBuildComponentStrategySiege = new List<ItemBuildComponent>();

	public int ItemAIEventAttack = -1;
	public float ItemAIEventRevengeTime = 60f;
	public int ItemAIEventRevenge = -1;
}
