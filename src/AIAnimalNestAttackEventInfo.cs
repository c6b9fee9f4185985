/*
 * Holds default numbers for a nest attack event: a respawn pair and factor, unit factors, a
 * minimum unit count and a target probability pair.
 */
using UnityEngine;

public class AIAnimalNestAttackEventInfo
{
	public Vector2 TimeRespawn = new Vector2(2520f, 3240f);
	public float FirstRespawnFactor = 1f;

	public float RequiredUnitsFactor = 0.7f;
	public float AttackUnitsFactor = 0.5f;

	public int MinUnits = 2;

	public Vector2 ProbabilityAttackDefaultTarget = new Vector2(0.75f, 0.85f);
}
