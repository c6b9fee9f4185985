/*
 * Turns a scaled yield into whole item counts. Execute multiplies value by multiplierPerAction
 * (reset to 1 by ResetForLoop, raised by AddAttributeValue), returns the integer part and carries
 * the fraction in overflow until it reaches 1. Example: multiplier 1.5 and value 1 give 1, then 2.
 */
using UnityEngine;

public class NpcAttributeItemSpawnController
{
	public void Load(SaveNpcAttributeItemSpawnController save)
	{
		this.multiplierPerAction = save.MultiplierPerAction;
		this.overflow = save.Overflow;
	}

	public SaveNpcAttributeItemSpawnController Save()
	{
		return new SaveNpcAttributeItemSpawnController
		{
			MultiplierPerAction = this.multiplierPerAction,
			Overflow = this.overflow
		};
	}

	public int Execute(float value)
	{
		float scaled = this.multiplierPerAction * value;
		int count = (int)scaled;
		this.overflow += scaled - (float)count;
		if (this.overflow >= 1f)
		{
			int carried = (int)this.overflow;
			this.overflow -= (float)carried;
			count += carried;
		}
		return count;
	}

	public void ResetForLoop()
	{
		this.multiplierPerAction = 1f;
	}

	public void AddAttributeValue(float value)
	{
		this.multiplierPerAction += value;
	}

	private float overflow;

	private float multiplierPerAction = 1f;
}
