/*
 * A plain item stack value with health and infection fields, offering null, zero, capacity and
 * name checks.
 */
using UnityEngine;

public struct ItemUnit
{
	public ItemResource Item;

	public object ReferencedObject;

	public int Count;

	public float CurrentHealth;

	public float CurrentInfectionFactor;

	/// <summary>
	/// Health and infection keep their values.
	/// </summary>
	public void SetNull()
	{
		Item = null;
		ReferencedObject = null;
		Count = 0;
	}

	public bool IsNull()
	{
		return Item == null;
	}

	public bool IsZero()
	{
		return Count <= 0;
	}

	public bool IsMax()
	{
		return Count >= Item.PSIResource.MaxPerSlot;
	}

	public bool IsSpecialItem()
	{
		return ReferencedObject != null;
	}

	public bool IsInfected()
	{
		// Only an infection factor of exactly 1 counts as infected.
		return !IsNull() && CurrentInfectionFactor == 1f;
	}

	public int GetNpcMaxCount()
	{
		// Count capped at MaxPerSlot; 30 with a maximum of 20 gives 20.
		return (Count <= Item.PSIResource.MaxPerSlot) ? Count : Item.PSIResource.MaxPerSlot;
	}

	public static string GetNameOfItemUnit(ItemUnit itemUnit)
	{
		if (itemUnit.IsSpecialItem())
		{
			return Creature.TryGetNemeOfCreature(itemUnit.ReferencedObject);
		}
		if (itemUnit.Item != null)
		{
			return itemUnit.Item.PSIItem.Title;
		}
		return "Unknown";
	}
}
