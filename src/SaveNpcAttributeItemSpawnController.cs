/*
 * Keeps an item spawn tally: an Overflow value plus MultiplierPerAction, which defaults to 1.
 */
using System;

[Serializable]
public class SaveNpcAttributeItemSpawnController
{
	public float Overflow;

	public float MultiplierPerAction = 1f;
}
