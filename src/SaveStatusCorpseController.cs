/*
 * Stores corpse consumption: an init flag, last-consumed time, max and current value both
 * defaulting to 100, and amounts taken by eating, explosion and acid.
 */
using System;

[Serializable]
public class SaveStatusCorpseController
{
	public bool IsInit;

	public long TimeStampLastConsumed;
	
	public int MaxValue = 100;

	public int CurrentValue = 100;

	public int ValueEatenTakenByEat;

	public int ValueEatenTakenByExplosion;

	public int ValueEatenTakenByAcid;
}
