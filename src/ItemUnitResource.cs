/*
 * ItemUnitResource is a value-type item stack: item type, count, a StatusX block and an optional
 * referenced object that marks a special item such as a creature. IF provides helpers that copy,
 * merge and split these stacks, using ref parameters to change the caller's copy. The instance
 * methods answer null, zero and capacity questions and build display strings, falling back to
 * "Unknown" when no item is set. The factories fill in full decay when none is given.
 */
using System;
using UnityEngine;

public static class IF
{
	/// <summary>
	/// Copies item, status and referenced object from iFrom into the caller's iThis through ref,
	/// keeps iThis's own Count, and returns the result.
	/// </summary>
	public static ItemUnitResource GetItemUnitWithCount(ref ItemUnitResource iThis, ItemUnitResource iFrom)
	{
		iThis.Item = iFrom.Item;
		iThis.Status = iFrom.Status;
		iThis.ReferencedObject = iFrom.ReferencedObject;
		return iThis;
	}

	/// <summary>
	/// iThis is passed by value, so only the returned value holds the summed Count.
	/// </summary>
	public static ItemUnitResource CombineItemUnitsResource(ItemUnitResource iThis, ItemUnitResource iFrom)
	{
		iThis.Count += iFrom.Count;
		return iThis;
	}

	/// <summary>
	/// Splits a stack: taking 4 from 10 returns a unit of 4 and leaves 6 in iFrom, with every other
	/// field copied.
	/// </summary>
	public static ItemUnitResource GetPartOfItemUnit(ref ItemUnitResource iFrom, int count)
	{
		ItemUnitResource result = iFrom;
		result.Count = count;
		iFrom.Count -= count;
		return result;
	}
}
public struct ItemUnitResource
{
	public ItemResource Item;

	public int Count;

	public StatusX Status;

	public object ReferencedObject;

	public const int SI_STATUS = 0;

	public const int SI_FUELROD = 1;

	/// <summary>
	/// Status and ReferencedObject are kept, so IsSpecialItem can still be true afterwards.
	/// </summary>
	public void SetNull()
	{
		Item = null;
		Count = 0;
	}

	public bool IsNullOrZero()
	{
		return IsNull() || IsZero();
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

	public void SetNullWhenZero()
	{
		if (IsZero())
		{
			SetNull();
		}
	}

	public int GetNpcMaxCount()
	{
		return (Count <= Item.PSIResource.MaxPerSlot) ? Count : Item.PSIResource.MaxPerSlot;
	}

	public bool IsSpecialItem()
	{
		return ReferencedObject != null;
	}

	public bool IsDestroyedOnNpcDrop()
	{
		if (Item != null)
		{
			return Item.PSIResource.IsRemovedOnNpcDrop;
		}
		return false;
	}

	public bool IsForbid()
	{
		return ItemFunctions.IsTransportTypeForbiddenAll(Status.TransportType);
	}

	public bool IsPriority()
	{
		return ItemFunctions.IsTransportTypePriority(Status.TransportType);
	}

	/// <summary>
	/// Same as default: null item, zero count, empty status and no referenced object.
	/// </summary>
	public static ItemUnitResource Null()
	{
		ItemUnitResource result = default(ItemUnitResource);
		result.Item = null;
		return result;
	}

	public static string GetNameOfItemUnit(ItemUnitResource itemUnit)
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

	public static string GetNameOfItemUnitQuaity(ItemUnitResource itemUnit, bool isQualityColored)
	{
		if (itemUnit.Item.PSIUpgrade.IsUpgrade)
		{
			return ItemQualityManager.CreateItemUnitResourceString(itemUnit, isQualityColored);
		}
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

	/// <summary>
	/// A customCount of -1 means use Count, so Count 5 gives "Title (5)". Currency counts go
	/// through AITradeManager's formatting, and special items show only the creature's name.
	/// </summary>
	public string GetMsgString(int customCount = -1)
	{
		if (IsSpecialItem())
		{
			return Creature.TryGetNemeOfCreature(ReferencedObject);
		}
		if (Item != null && Item.IsCurrency())
		{
			return Item.PSIItem.Title + " (" + AITradeManager.ConvertToCurrencyString((customCount == -1) ? Count : customCount) + ")";
		}
		if (Item != null)
		{
			return Item.PSIItem.Title + " (" + ((customCount == -1) ? Count : customCount) + ")";
		}
		return "Unknown";
	}

	/// <summary>
	/// Upgradeable items use the quality string first; otherwise it behaves like GetMsgString.
	/// </summary>
	public string GetMsgStringQuality(bool isQualityColored, int customCount = -1)
	{
		if (Item != null && Item.PSIUpgrade.IsUpgrade)
		{
			return ItemQualityManager.CreateItemUnitResourceString(this, isQualityColored);
		}
		if (IsSpecialItem())
		{
			return Creature.TryGetNemeOfCreature(ReferencedObject);
		}
		if (Item != null && Item.IsCurrency())
		{
			return Item.PSIItem.Title + " (" + AITradeManager.ConvertToCurrencyString((customCount == -1) ? Count : customCount) + ")";
		}
		if (Item != null)
		{
			return Item.PSIItem.Title + " (" + ((customCount == -1) ? Count : customCount) + ")";
		}
		return "Unknown";
	}

	public string GetMsgStringQualityNoCount(bool isQualityColored)
	{
		if (Item != null && Item.PSIUpgrade.IsUpgrade)
		{
			return ItemQualityManager.CreateItemUnitResourceString(this, isQualityColored);
		}
		if (IsSpecialItem())
		{
			return Creature.TryGetNemeOfCreature(ReferencedObject);
		}
		if (Item != null)
		{
			return Item.PSIItem.Title;
		}
		return "Unknown";
	}

	public string GetMsgStringWithOutCount()
	{
		if (IsSpecialItem())
		{
			return Creature.TryGetNemeOfCreature(ReferencedObject);
		}
		if (Item != null)
		{
			return Item.PSIItem.Title;
		}
		return "Unknown";
	}

	/// <summary>
	/// Unlike the other name methods, this ignores special items and uses only the item title.
	/// </summary>
	public string GetName()
	{
		if (Item != null)
		{
			return Item.PSIItem.Title;
		}
		return "Unknown";
	}

	/// <summary>
	/// A StatusDecay of 0 means no decay was given: the item's full decay value is filled in and
	/// Status2 is set to 1. Otherwise the passed status is kept.
	/// </summary>
	public static ItemUnitResource NewItemUnitResource(ItemResource item, int count, object referencedObject = null, StatusX status = default(StatusX))
	{
		ItemUnitResource result = default(ItemUnitResource);
		result.Item = item;
		result.Count = count;
		result.ReferencedObject = referencedObject;
		result.Status = status;
		if (status.StatusDecay != 0f)
		{
			result.Status = status;
		}
		else
		{
			result.Status.StatusDecay = ItemContainerDecayController.GetFullDecayValue(item);
			result.Status.Status2 = 1f;
		}
		return result;
	}

	public static ItemUnitResource NewItemUnitResourceQuality(ItemResource item, int count, byte quality, object referencedObject = null, StatusX status = default(StatusX))
	{
		ItemUnitResource result = default(ItemUnitResource);
		result.Item = item;
		result.Count = count;
		result.ReferencedObject = referencedObject;
		result.Status = status;
		result.Status.Quality = quality;
		// Quality is also written into the passed status, because when StatusDecay is non-zero
		// result.Status is replaced by it and would otherwise lose the quality.
		status.Quality = quality;
		if (status.StatusDecay != 0f)
		{
			result.Status = status;
		}
		else
		{
			result.Status.StatusDecay = ItemContainerDecayController.GetFullDecayValue(item);
			result.Status.Status2 = 1f;
		}
		return result;
	}

	public bool IsDecomposing()
	{
		if (ReferencedObject == null)
		{
			return false;
		}
		if (!(ReferencedObject is Creature))
		{
			return false;
		}
		return Creature.TryGetStatusControllerOfCreature(ReferencedObject).IsDecomposing();
	}
	
	[Serializable]
	public struct StatusX
	{
		public float StatusDecay;

		public float Status2;

		public byte TransportType;

		public byte Quality;

		public byte RelatedControllerType;

		public int RelatedControllerTypeID;
	}
}
