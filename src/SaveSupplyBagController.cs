/*
 * Stores a supply bag's food, drink and animal feed units, a drink item ID, and a consume value
 * and time per kind.
 */
using System;

[Serializable]
public class SaveSupplyBagController
{
	public int UnitsFood;

	public int UnitsDrink;
	public int ItemSEIDDrink;

	public int UnitsAnimalFeed;

	/// <summary>
	/// Defaults are value 1400 with time 10 for food, 1400 with 20 for drink, and 2600 with 15 for
	/// animal feed.
	/// </summary>
	public float ConsumeValueFood = 1400f;

	public float ConsumeTimeFood = 10f;

	public float ConsumeValueDrink = 1400f;

	public float ConsumeTimeDrink = 20f;

	public float ConsumeValueAnimalFeed = 2600f;

	public float ConsumeTimeAnimalFeed = 15f;
}
