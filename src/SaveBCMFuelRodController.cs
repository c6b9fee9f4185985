/*
 * Serializable fuel rod state: two item IDs, refuel limit, consume time, enable flag and one item
 * unit.
 */
using System;

[Serializable]
public class SaveBCMFuelRodController
{
	public int ItemDefault;

	public int ItemAfter;

	public float RefuelLimit;

	public float ConsumeTimeCurrent;

	public bool IsEnabled;

	public SaveItemUnitResource ItemUnit = new SaveItemUnitResource();
}
