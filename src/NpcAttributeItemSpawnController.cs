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
		float num = this.multiplierPerAction * value;
		int num2 = (int)num;
		this.overflow += num - (float)num2;
		if (this.overflow >= 1f)
		{
			int num3 = (int)this.overflow;
			this.overflow -= (float)num3;
			num2 += num3;
		}
		return num2;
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
