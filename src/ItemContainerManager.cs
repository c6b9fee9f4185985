/*
 * Keeps a registry of the item containers on the terrain, keyed by TerrainBlock, and answers the
 * searches that NPCs use to find, reserve, carry, equip and drop items. Searches walk that
 * dictionary and filter containers with an ICValidFunction delegate, whose behaviour the static
 * ICVALID_ flags adjust. Results come back either as shared list fields or as
 * ItemContainerCollector objects, so a list result is only good until the next call that clears
 * the same buffer. Pickup, equip, unequip and overtake actions follow one pattern: the server
 * checks and applies the change, packs it into an NTS_ packet and sends it, and the client entry
 * point replays the same routine. A server update pass destroys containers whose decay has reached
 * zero. The nav-level searches mark TerrainNavLevel nodes as they walk and clear those marks
 * before returning.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Runs as a MonoBehaviour so that added containers can be parented under its transform. Many
/// members are static; the static searches reach the instance through
/// MainManager.ItemContainerManager.
/// </summary>
public class ItemContainerManager : MonoBehaviour {
	/// <summary>
	/// Holds one container per TerrainBlock, because Dictionary.Add throws if the block is already
	/// taken. Each key must stay equal to its container's TerrainBlock: the searches measure
	/// distance from the key but place the search entry at the container's block.
	/// RelinkItemContainer keeps the two in step.
	/// </summary>
	public Dictionary<TerrainBlock, ItemContainer> itemContainers = new Dictionary<TerrainBlock, ItemContainer>();
	/// <summary>
	/// Holds only containers whose unit references a Creature. TryAddSpecialItemContainer keeps it
	/// free of duplicates.
	/// </summary>
	public List<ItemContainer> ItemContainersSpecial = new List<ItemContainer>();
	/// <summary>
	/// Holds containers whose unit passes ItemFunctions.IsRelatedItem. Unlike the special list,
	/// adds to this list are not checked for duplicates.
	/// </summary>
	public List<ItemContainer> ItemContainersRelated = new List<ItemContainer>();

	/// <summary>
	/// UpdateItemContainerManagerServer checks these containers for full decay on each server
	/// update. Being a HashSet, adding the same container twice has no effect.
	/// </summary>
	public HashSet<ItemContainer> itemContainersToUpdate = new HashSet<ItemContainer>();

	/// <summary>
	/// Shared result buffer of the CreateSorted... searches. Every such call clears and refills it,
	/// and the weapon and quest-marked searches clear it too, so callers must copy whatever they
	/// need before the next search.
	/// </summary>
	public List<ItemContainer> SortedItemContainers = new List<ItemContainer>(1024);

	private List<ItemContainer> itemContainersToDestroy = new List<ItemContainer>();

	/// <summary>
	/// Queue of the breadth-first nav searches. It is static, so both nav searches share it and
	/// cannot run nested inside each other.
	/// </summary>
	private static List<TerrainNavLevel> openTerrainNavLevels = new List<TerrainNavLevel>();

	/// <summary>
	/// Reused result list of GetAllValidItemsZoneSearch; each call clears and overwrites it.
	/// </summary>
	private List<Item> existingItems = new List<Item>();
	private ItemComparer itemComparer = new ItemComparer();
	private struct ItemSortHelper {
		public Item item;
		public float MinDist;
		public bool IsPriority;
	}
	/// <summary>
	/// Orders priority items first, then by ascending SEARCH_MinDist. Example: A priority at 90, B
	/// priority at 40 and C non-priority at 10 sort as B, A, C.
	/// </summary>
	public class ItemComparer : IComparer<Item> {
		public int Compare(Item i0, Item i1) {
			// Two priority items fall back to distance, just as two non-priority items do.
			if (i0.SEARCH_IsPriority == true && i1.SEARCH_IsPriority == true) return i0.SEARCH_MinDist.CompareTo(i1.SEARCH_MinDist);
			if (i0.SEARCH_IsPriority == true) return -1;
			if (i1.SEARCH_IsPriority == true) return 1;
			return i0.SEARCH_MinDist.CompareTo(i1.SEARCH_MinDist);
		}
	}

	/// <summary>
	/// Reused result buffers for the food and substance queries.
	/// GetAllExistingInsectAttackMealItems filters existingItemsFood in place.
	/// </summary>
	private List<ItemFood> existingItemsFood = new List<ItemFood>();
	private List<ItemSubstance> existingItemsSubstance = new List<ItemSubstance>();

	/// <summary>
	/// GetDecayPlaceType maps text keys onto these values. NEVER has no key there.
	/// </summary>
	public enum DECAY_PLACE_TYPE {
		NULL,
		ITEMZONE,
		ROOM,
		TEMPERATURE,
		ALWAYS,
		NEVER
	};
	/// <summary>
	/// GetDecayRotType maps text keys onto these values; an unknown key yields ROT.
	/// </summary>
	public enum DECAY_ROT_TYPE {
		ROT,
		DECOMPOSE,
		SPOIL,
		DECAY,
		SKELETON
	};
	public enum DECAY_STATUS {
		OK,
		ROTTING,
		STATIC
	}

	/// <summary>
	/// TryCreateICC_1 assigns this field, and TryCreateICC_2 and TryCreateICC_2ValidQuality read
	/// it.
	/// </summary>
	private List<ItemContainer> itemContainersSortedIC = new List<ItemContainer>();
	/// <summary>
	/// Caches the path-check result per container between TryCreateICC_0 calls, so each container's
	/// path is tested once per batch.
	/// </summary>
	private Dictionary<ItemContainer, bool> itemContainersPathFound = new Dictionary<ItemContainer, bool>();
	/// <summary>
	/// Collects the piles chosen for a collector. It is cleared at the start of each collector
	/// build.
	/// </summary>
	private List<ItemContainer> neededItemContainers = new List<ItemContainer>();

	/// <summary>
	/// Filter for CheckICValid_LookingForType. IsNull turns the check off, IsSpecial demands a
	/// decomposing creature, and Type is compared with the 0 or 1 that IsType returns.
	/// </summary>
	public struct ICValidType {
		public bool IsNull;
		public byte Type;
		public bool IsSpecial;
	}

	/// <summary>
	/// Filter for CheckICValid_Quality. IsNull turns the check off; otherwise the item's quality
	/// must fall inside QualityRange.
	/// </summary>
	public struct ICValidQuality {
		public bool IsNull;
		public Vector2Byte QualityRange;
	}

	/// <summary>
	/// ICVALIDTYPENULL and ICVALIDQUALITYNULL hold the off state. Assigning them to the two active
	/// filters below switches those checks off again.
	/// </summary>
	public static ICValidType ICVALIDTYPENULL = new ICValidType {
		IsNull = true
	};
	/// <summary>
	/// Active type filter read by the ICValid functions. It is static, so once a caller sets it, it
	/// applies to every later search until it is set back.
	/// </summary>
	public static ICValidType ICVALID_ISLOOKINGFORTYPE = new ICValidType {
		IsNull = true
	};
	public static ICValidQuality ICVALIDQUALITYNULL = new ICValidQuality {
		IsNull = true
	};
	public static ICValidQuality ICVALID_QUALITY = new ICValidQuality {
		IsNull = true
	};

	/// <summary>
	/// Sentinel for the two Status2 bounds: while a bound equals float.MinValue, its check lets
	/// every container through. Both bounds start at the sentinel.
	/// </summary>
	public const float IC_STATUS_CHECK_INVALID = float.MinValue;
	public static float ICVALID_UNDERSTATUS2 = float.MinValue;
	public static float ICVALID_OVERSTATUS2 = float.MinValue;
	/// <summary>
	/// Static switches read by the CheckICValid_ helpers. With the defaults, the spoiling check is
	/// off, containers holding a creature that is not dead are rejected, and forbidden transport
	/// types are rejected.
	/// </summary>
	public static bool ICVALID_ISONLYSPOILINGCREATURESALLOWED = false;
	public static bool ICVALID_ISITEMCONTAINERIMMIBILIZEDALLOWED = false;
	public static bool IC_VALID_ISITEMCONTAINERIGNOREFORBID = false;

	/// <summary>
	/// Scratch lists that the equip, unequip and death-drop methods clear at their start and then
	/// hand to ItemCreator. The change list and its count list are parallel by index.
	/// </summary>
	private List<ItemContainer> itemContainersEquipToDestroy = new List<ItemContainer>();
	private List<ItemContainer> itemContainersEquipToChange = new List<ItemContainer>();
	private List<int> itemContainersEquipToChangeCount = new List<int>();
	private List<ItemUnitResource> itemUnitsToSpawn = new List<ItemUnitResource>();

	/// <summary>
	/// Destroys each container's GameObject immediately, then empties every registry, including the
	/// static overtake set, so no pending overtake ID survives the reset.
	/// </summary>
	public void DestroyAll() {
		foreach (KeyValuePair<TerrainBlock, ItemContainer> pair in itemContainers) {
			pair.Value.DestroyAll();
			DestroyImmediate(pair.Value.gameObject);
		}
		ItemsWFSVOverTake.Clear();
		itemContainers.Clear();
		itemContainersToUpdate.Clear();
		SortedItemContainers.Clear();
		ItemContainersSpecial.Clear();
		ItemContainersRelated.Clear();
	}

	//Item Container Special
	public void TryAddSpecialItemContainer(ItemContainer itemContainer) {
		// Only containers holding a Creature join the special list. The Contains test keeps one
		// entry per container, and the owner's zone achievements are refreshed only when an entry
		// is actually added.
		if (itemContainer.ItemSlot.ItemUnit.ReferencedObject is Creature && ItemContainersSpecial.Contains(itemContainer) == false) {
			ItemContainersSpecial.Add(itemContainer);
			AIAchievementManager.UpdateZoneAchievements(itemContainer.NTIdentity.OwnerID);
		}
	}
	/// <summary>
	/// Removes without checking membership; List.Remove just returns false when the container is
	/// absent. For a creature container, the owner's zone achievements are refreshed either way.
	/// </summary>
	private void TryRemoveSpecialItemContainer(ItemContainer itemContainer) {
		if (itemContainer.ItemSlot.ItemUnit.ReferencedObject is Creature) {
			ItemContainersSpecial.Remove(itemContainer);
			AIAchievementManager.UpdateZoneAchievements(itemContainer.NTIdentity.OwnerID);
		}
	}

	//Item Container Related
	public void TryAddReleatedItemContainer(ItemContainer itemContainer) {
		// The related list only takes units that ItemFunctions.IsRelatedItem accepts.
		if (ItemFunctions.IsRelatedItem(itemContainer.ItemSlot.ItemUnit)) {
			// Outside item loading, CheckIfReleatedItemAddIsValid can veto the add. The unit is
			// passed by ref, so the check may change the unit stored in the slot. While
			// IS_LOADING_ITEMS is set, the add is accepted without that check.
			if (NTSettings.IS_LOADING_ITEMS == false && ItemFunctions.CheckIfReleatedItemAddIsValid(ref itemContainer.ItemSlot.ItemUnit) == false) return;
			ItemContainersRelated.Add(itemContainer);
		}
	}
	public void TryRemoveReleatedItemContainer(ItemContainer itemContainer) {
		if (ItemFunctions.IsRelatedItem(itemContainer.ItemSlot.ItemUnit)) {
			ItemContainersRelated.Remove(itemContainer);
		}
	}

	/// <summary>
	/// Registers the container under its block, parents it under this manager's transform, then
	/// sorts it into the special and related lists. Dictionary.Add throws ArgumentException if the
	/// block already holds a container.
	/// </summary>
	public void AddItemContainer(ItemContainer itemContainer) {
		itemContainers.Add(itemContainer.TerrainBlock, itemContainer);

		itemContainer.transform.SetParent(transform);
		TryAddSpecialItemContainer(itemContainer);
		TryAddReleatedItemContainer(itemContainer);
	}
	/// <summary>
	/// Mirrors AddItemContainer. A block with no entry is ignored by Dictionary.Remove.
	/// </summary>
	public void RemoveItemContainer(ItemContainer itemContainer) {
		itemContainers.Remove(itemContainer.TerrainBlock);

		TryRemoveSpecialItemContainer(itemContainer);
		TryRemoveReleatedItemContainer(itemContainer);
	}
	/// <summary>
	/// Must run after the container's TerrainBlock has been set to the new block, because the new
	/// key is read from it. Removing first means the old and new blocks may be the same without a
	/// duplicate-key exception.
	/// </summary>
	public void RelinkItemContainer(ItemContainer itemContainer, TerrainBlock oldTerrainBlock) {
		itemContainers.Remove(oldTerrainBlock);
		itemContainers.Add(itemContainer.TerrainBlock, itemContainer);
	}


	//Update ItemContainers
	public void AddItemContainerToUpdate(ItemContainer itemContainer) {
		itemContainersToUpdate.Add(itemContainer);
	}
	public void RemoveItemContainerToUpdate(ItemContainer itemContainer) {
		itemContainersToUpdate.Remove(itemContainer);
	}
	/// <summary>
	/// Collects the containers first, so the HashSet is not changed while it is being enumerated.
	/// Each container with full decay at or below zero is reported to NpcJobManager before any is
	/// destroyed; then all of them go to ItemCreator in one DECAYED batch, which is skipped when
	/// the batch is empty.
	/// </summary>
	public void UpdateItemContainerManagerServer() {
		itemContainersToDestroy.Clear();

		foreach (ItemContainer itemContainer in itemContainersToUpdate) {
			if (itemContainer.GetFullDecayValue() <= 0f) {
				itemContainersToDestroy.Add(itemContainer);
			}
		}

		foreach (ItemContainer itemContainer in itemContainersToDestroy) {
			NpcJobManager.CheckItemContainerDestroyServer(itemContainer);
		}
		if (itemContainersToDestroy.Count != 0) ItemCreator.DestroyItemContainerServer(itemContainersToDestroy, ItemCreator.DESTROY_TYPE.DECAYED);
	}

	//ItemContainer Transparency
	public void ResetTransparency() {
		foreach (KeyValuePair<TerrainBlock, ItemContainer> itemContainer in itemContainers) {
			itemContainer.Value.ResetTransparency();
		}
	}



	//Searching Items
	public List<Item> GetAllValidItemsZoneSearch(Vector3 searchPosition, bool isSearchPriorityFirst) {
		// Returns each distinct Item held by containers that are not valid on a terrain zone item
		// slot, ordered by ItemComparer. Several containers can share one Item, so the loop folds
		// them into that Item's SEARCH_ fields: the smallest squared distance to searchPosition,
		// and priority if any of its containers is priority. Example: piles of one Item at squared
		// distances 25 and 9 leave SEARCH_MinDist at 9. The fold needs those fields at their reset
		// values when the call starts; the last loop restores them after sorting.
		existingItems.Clear();
		foreach (KeyValuePair<TerrainBlock, ItemContainer> pair in itemContainers) {
			if (pair.Value.IsValidOnTerrainZoneItemSlot() == true) continue;
			Item item = pair.Value.ItemSlot.ItemUnit.Item;
			float minDist = float.MaxValue;
			// A destroyed Unity object compares equal to null. Such a container keeps
			// float.MaxValue as its distance and sorts last within its group.
			if (pair.Value.transform != null) {
				minDist = (searchPosition - pair.Value.transform.position).sqrMagnitude;
			}
			// Only ever switches priority on, so a single priority container is enough to mark the
			// Item.
			if (item.SEARCH_IsPriority == false && pair.Value.ItemSlot.ItemUnit.IsPriority() == true) item.SEARCH_IsPriority = true;
			if (item.SEARCH_MinDist > minDist) item.SEARCH_MinDist = minDist;
			if (existingItems.Contains(pair.Value.ItemSlot.ItemUnit.Item) == false) existingItems.Add(pair.Value.ItemSlot.ItemUnit.Item);
		}
		existingItems.Sort(itemComparer);
		foreach (Item item in existingItems) {
			item.SEARCH_IsPriority = false;
			item.SEARCH_MinDist = float.MaxValue;
		}
		return existingItems;
	}

	/// <summary>
	/// Lists distinct ItemFood entries held by containers of ownerID, leaving out food whose
	/// FoodType is NOT_AUTO_CONSUME. The result is the shared existingItemsFood buffer, which the
	/// next food query overwrites.
	/// </summary>
	public List<ItemFood> GetAllExistingFoodItemsWOAutoConsume(int ownerID) {
		existingItemsFood.Clear();
		foreach (KeyValuePair<TerrainBlock, ItemContainer> pair in itemContainers) {
			if (pair.Value.ItemSlot.ItemUnit.Item is ItemFood == false) continue;
			if (((ItemFood)pair.Value.ItemSlot.ItemUnit.Item).PSIFood.FoodType == ItemFoodManager.FOOD_TYPE.NOT_AUTO_CONSUME) continue;
			if (pair.Value.NTIdentity.OwnerID != ownerID) continue;
			if (existingItemsFood.Contains((ItemFood)pair.Value.ItemSlot.ItemUnit.Item)) continue;
			existingItemsFood.Add((ItemFood)pair.Value.ItemSlot.ItemUnit.Item);
		}
		return existingItemsFood;
	}


	/// <summary>
	/// Same as the query above, further narrowed to the given foodTypes. If no foodTypes are
	/// passed, ok stays false for every container and the result is empty.
	/// </summary>
	public List<ItemFood> GetAllExistingFoodItemsOnly(int ownerID, params ItemFoodManager.FOOD_TYPE[] foodTypes) {
		existingItemsFood.Clear();
		foreach (KeyValuePair<TerrainBlock, ItemContainer> pair in itemContainers) {
			if (pair.Value.ItemSlot.ItemUnit.Item is ItemFood == false) continue;
			if (((ItemFood)pair.Value.ItemSlot.ItemUnit.Item).PSIFood.FoodType == ItemFoodManager.FOOD_TYPE.NOT_AUTO_CONSUME) continue;

			bool ok = false;
			foreach (ItemFoodManager.FOOD_TYPE foodType in foodTypes) {
				if (((ItemFood)pair.Value.ItemSlot.ItemUnit.Item).PSIFood.FoodType == foodType) {
					ok = true;
					break;
				}
			}
			if (ok == false) continue;

			if (pair.Value.NTIdentity.OwnerID != ownerID) continue;
			if (existingItemsFood.Contains((ItemFood)pair.Value.ItemSlot.ItemUnit.Item)) continue;
			existingItemsFood.Add((ItemFood)pair.Value.ItemSlot.ItemUnit.Item);
		}
		return existingItemsFood;
	}

	/// <summary>
	/// Reads the item database rather than the placed containers. The result therefore lists every
	/// substance item that allows break down, whether or not any of it lies on the terrain.
	/// </summary>
	public List<ItemSubstance> GetAllExistingSubstanceItems() {
		existingItemsSubstance.Clear();
		List<Item> substanceItems = ItemDataBase.GetAllSubstanceItemListSL();
		foreach (Item item in substanceItems) {
			ItemSubstance itemSubstance = item as ItemSubstance;
			if (itemSubstance == null) continue;
			if (itemSubstance.PSIConsume.IsAllowedBreakDown == false) continue;
			existingItemsSubstance.Add(item as ItemSubstance);
		}
		return existingItemsSubstance;
	}

	/// <summary>
	/// Filters the shared existingItemsFood list in place, so it returns the same list object that
	/// the food query returned.
	/// </summary>
	public List<ItemFood> GetAllExistingInsectAttackMealItems(int ownerID) {
		List<ItemFood> items = GetAllExistingFoodItemsWOAutoConsume(ownerID);
		for (int i = 0; i < items.Count; i++) {
			if (ItemFoodManager.IsInsectTargetItem(items[i].PSIFood.FoodType) == false) {
				// The post-decrement keeps i on the element that slid into the removed position.
				// Example: removing index 2 of [a,b,c,d] moves d to index 2, which is checked
				// next.
				items.RemoveAt(i--);
			}
		}
		return items;
	}














	//Actions ItemContainers
	public static void ItemContainerCollectorActionDirectServer(ItemContainerCollector itemContainerCollector, Creature creature) {
		// A direct pickup only lowers the pile; the creature's transport unit is left unchanged.
		ItemContainerCollectorActionServer(itemContainerCollector, creature, true);
	}

	/// <summary>
	/// The server applies the packet through the same routine the client will replay, then
	/// broadcasts it, so both sides make the same change to the pile and the NPC.
	/// </summary>
	public static void ItemContainerCollectorActionServer(ItemContainerCollector itemContainerCollector, Creature creature, bool isDirect = false) {
		ItemContainer itemContainer = itemContainerCollector.GetCurrentItemContainer();
		ItemUnitResource itemUnit = itemContainer.ItemSlot.ItemUnit;
		// Takes the smaller of what the pile holds and what the collector still needs. Example: a
		// pile of 7 with RemoveCount 10 gives count 7 and leaves RemoveCount at 3 for the
		// collector's next container.
		int count = itemUnit.Count < itemContainerCollector.RemoveCount ? itemUnit.Count : itemContainerCollector.RemoveCount;
		itemContainerCollector.RemoveCount -= count;


		NTS_CreaturePickUpItemContainer ntsClient = new NTS_CreaturePickUpItemContainer {
			TimeStamp = NTTimeManager.NTTimeGame,
			NTIdentityIDCreature = creature.NTIdentity.ID,
			NTIdentityIDItemContainer = itemContainer.NTIdentity.ID,
			Count = count,
			IsDirect = isDirect
		};
		ItemContainerCollectorAction(ntsClient);

		MainManager.NetworkMainManager.NetworkNpcManager.SendCreaturePickUpItemContainer(ntsClient);

		// itemUnit was read before the action, so the combat check still sees the picked unit's
		// ReferencedObject even after the pile has been destroyed.
		CombatManager.CheckCombatStopWhenImmobilizeChange(itemUnit.ReferencedObject);
	}

	/// <summary>
	/// Client entry point. It replays the server's packet and relies on the NPC and the container
	/// existing under the packet's identity IDs.
	/// </summary>
	public static void ItemContainerCollectorActionClient(NTS_CreaturePickUpItemContainer nts) {
		ItemContainerCollectorAction(nts);
	}

	/// <summary>
	/// Lowers the pile by nts.Count and destroys it at zero; the creature receives nothing.
	/// </summary>
	private static void ItemContainerCollectorActionDirect(NTS_CreaturePickUpItemContainer nts) {
		ItemContainer itemContainer = NTIdentityManager.GetObjectAs<ItemContainer>(nts.NTIdentityIDItemContainer);

		// The count changes only while the terrain zone item slot link is released. The slot is
		// then relinked at the packet's timestamp and sees the new count.
		itemContainer.ReLinkTerrainZoneItemSlot(false, nts.TimeStamp);
		itemContainer.ItemSlot.ItemUnit.Count -= nts.Count;
		itemContainer.ReLinkTerrainZoneItemSlot(true, nts.TimeStamp);
		itemContainer.ItemSlot.UpdateUIIconItemCountPanelScript();
		// Exactly zero destroys the container. The server limits count to the pile size, so this
		// branch runs when the whole pile is taken.
		if (itemContainer.ItemSlot.ItemUnit.Count == 0) {
			ItemCreator.DestroyItemContainer(itemContainer, nts.TimeStamp);
		}
	}

	/// <summary>
	/// Adds the picked units to the NPC's transport unit. Count uses +=, so units from successive
	/// containers of one collector pile into one carried stack, while the other fields are
	/// overwritten from the latest container.
	/// </summary>
	private static void ItemContainerCollectorAction(NTS_CreaturePickUpItemContainer nts) {
		if (nts.IsDirect) {
			ItemContainerCollectorActionDirect(nts);
			return;
		}
		Npc npc = NTIdentityManager.GetObjectAs<Npc>(nts.NTIdentityIDCreature);
		ItemContainer itemContainer = NTIdentityManager.GetObjectAs<ItemContainer>(nts.NTIdentityIDItemContainer);

		npc.NpcItemUseController.ItemUnitTransport.Item = itemContainer.ItemSlot.ItemUnit.Item;
		npc.NpcItemUseController.ItemUnitTransport.Count += nts.Count;
		// Decay is evaluated at the packet's timestamp rather than the local clock, so the server
		// and the client store the same value.
		npc.NpcItemUseController.ItemUnitTransport.Status.StatusDecay = itemContainer.GetDecayValueAtTimeStamp(nts.TimeStamp);
		npc.NpcItemUseController.ItemUnitTransport.Status.Status2 = itemContainer.ItemSlot.ItemUnit.Status.Status2;
		npc.NpcItemUseController.ItemUnitTransport.Status.TransportType = (byte)ItemFunctions.ITEM_TRANSPORT_TYPE.DEFAULT;
		npc.NpcItemUseController.ItemUnitTransport.Status.Quality = itemContainer.ItemSlot.ItemUnit.Status.Quality;
		npc.NpcItemUseController.ItemUnitTransport.Status.RelatedControllerType = itemContainer.ItemSlot.ItemUnit.Status.RelatedControllerType;
		npc.NpcItemUseController.ItemUnitTransport.Status.RelatedControllerTypeID = itemContainer.ItemSlot.ItemUnit.Status.RelatedControllerTypeID;
		npc.NpcItemUseController.ItemUnitTransport.ReferencedObject = itemContainer.ItemSlot.ItemUnit.ReferencedObject;

		npc.NpcItemUseController.IsHoldPriorityItem = itemContainer.ItemSlot.ItemUnit.IsPriority();
		npc.NpcItemUseController.TryResetItemUnitTransport();
		npc.NpcItemUseController.TryRadiationSourceAction();

		itemContainer.ReLinkTerrainZoneItemSlot(false, nts.TimeStamp);
		itemContainer.ItemSlot.ItemUnit.Count -= nts.Count;
		itemContainer.ReLinkTerrainZoneItemSlot(true, nts.TimeStamp);
		itemContainer.ItemSlot.UpdateUIIconItemCountPanelScript();
		if (itemContainer.ItemSlot.ItemUnit.Count == 0) {
			ItemCreator.DestroyItemContainer(itemContainer, nts.TimeStamp);
		}
	}


	//ITEM UNIT ADD 
	public static void ItemUnitAddCreatureActionServer(ItemUnitResource itemUnit, Creature creature) {
		// The unit travels serialized. The server decodes its own packet as well, so both sides
		// build the carried unit the same way.
		NTS_CreaturePickUpItemUnit ntsClient = new NTS_CreaturePickUpItemUnit {
			NTIdentityIDCreature = creature.NTIdentity.ID,
			NTS_ItemUnitResource = NTS_ItemUnitResource.ConvertFrom(itemUnit)
		};
		ItemUnitAddCreatureAction(ntsClient);

		MainManager.NetworkMainManager.NetworkNpcManager.SendCreaturePickUpItemUnit(ntsClient);
	}

	public static void ItemUnitAddCreatureActionClient(NTS_CreaturePickUpItemUnit nts) {
		ItemUnitAddCreatureAction(nts);
	}

	/// <summary>
	/// Replaces the NPC's transport unit with the decoded unit rather than adding to it, then runs
	/// the same reset and radiation hooks as a container pickup.
	/// </summary>
	private static void ItemUnitAddCreatureAction(NTS_CreaturePickUpItemUnit nts) {
		Npc npc = NTIdentityManager.GetObjectAs<Npc>(nts.NTIdentityIDCreature);
		ItemUnitResource itemUnit = NTS_ItemUnitResource.ConvertTo(nts.NTS_ItemUnitResource);
		npc.NpcItemUseController.ItemUnitTransport = itemUnit;

		npc.NpcItemUseController.TryResetItemUnitTransport();
		npc.NpcItemUseController.TryRadiationSourceAction();
	}








	/// <summary>
	/// Drops a carried unit into the target's zone slot. An empty slot, a special unit or a
	/// different Item spawns a new container; the same Item merges into the existing pile by
	/// raising its count. Example: a pile of 12 and a unit of 5 of the same Item become one
	/// container of 17. The target is unlocked for the npc before the change and locked again after
	/// it.
	/// </summary>
	public static void ItemContainerTerrainZoneTargetAction(ItemContainerTerrainZoneTarget itemContainerTerrainZoneTarget, ItemUnitResource itemUnit, Npc npc) {
		TerrainZoneItemSlot terrainZoneItemSlot = itemContainerTerrainZoneTarget.TerrainZoneItemSlot;
		ItemContainer itemContainer = terrainZoneItemSlot.ItemContainer;

		itemContainerTerrainZoneTarget.SetLockedNT(npc, false, npc.NTIdentity.OwnerID);
		if (itemContainer == null) {
			ItemCreator.TrySpawnItemUnitServer(itemUnit, terrainZoneItemSlot.TerrainBlock, npc.NTIdentity.OwnerID);
		} else if (itemUnit.IsSpecialItem() || (itemContainer.ItemSlot != null && itemContainer.ItemSlot.ItemUnit.Item != itemUnit.Item)) {
			ItemCreator.TrySpawnItemUnitServer(itemUnit, terrainZoneItemSlot.TerrainBlock, npc.NTIdentity.OwnerID);
		} else {
			ItemCreator.ChangeItemContainerServer(itemContainer, itemContainer.ItemSlot.ItemUnit.Count + itemUnit.Count);
		}
		itemContainerTerrainZoneTarget.SetLockedNT(npc, true, npc.NTIdentity.OwnerID);
	}














	//Create SortedItemContainerList
	public List<ItemContainer> CreateSortedItemContainerListOfItemsIC(TerrainBlock terrainBlock, List<Item> items, int ownerID, Func<ItemContainer, Item, int, bool> ICValidFunction, float maxDist = float.MaxValue, bool isSearchPriority = false) {
		// A container qualifies when ICValidFunction accepts it for any one of the items; the
		// inner loop stops at the first item that is accepted. TDistanceSearch is cleared here and
		// filled with the qualifying containers, so its contents belong to this call.
		SortedItemContainers.Clear();
		TDistanceSearch.Clear();

		foreach (KeyValuePair<TerrainBlock, ItemContainer> pair in itemContainers) {
			bool foundItem = false;
			foreach (Item item in items) {
				//Basic Check
				if (ICValidFunction(pair.Value, item, ownerID) == false) continue;
				foundItem = true;
				break;
			}
			if (foundItem == false) continue;

			//Distance
			float dist = (pair.Key.TerrainBlockIndex - terrainBlock.TerrainBlockIndex).sqrMagnitude;
			// Compares the squared block-index distance with maxDist squared, which avoids a
			// square root. Example: maxDist 1000 allows a squared distance of up to 1,000,000.
			// With the default float.MaxValue, the square overflows to infinity and nothing is
			// filtered out.
			if (dist > maxDist * maxDist) continue;

			//Add
			TDistanceSearch.Add(pair.Value, TF.GetTerrainBlockGlobalPosition(pair.Value.TerrainBlock), 0);
		}

		// Members come back in the order SearchSL gives, and the result keeps that order. With
		// isSearchPriority, two passes put every priority container before every non-priority one
		// while keeping the order inside each group.
		List<TDistanceMember> members = TDistanceSearch.SearchSL(TF.GetTerrainBlockGlobalPosition(terrainBlock), TDistanceSearch.MODE.SEARCH_3D, false);

		if (isSearchPriority == true) {
			foreach (TDistanceMember member in members) {
				ItemContainer itemContainer = (ItemContainer)(member.ReferencedObject);
				if (itemContainer.ItemSlot.ItemUnit.IsPriority() == true) SortedItemContainers.Add(itemContainer);
			}
			foreach (TDistanceMember member in members) {
				ItemContainer itemContainer = (ItemContainer)(member.ReferencedObject);
				if (itemContainer.ItemSlot.ItemUnit.IsPriority() == false) SortedItemContainers.Add(itemContainer);
			}
		} else {
			foreach (TDistanceMember member in members) {
				ItemContainer itemContainer = (ItemContainer)(member.ReferencedObject);
				SortedItemContainers.Add(itemContainer);
			}
		}
		return SortedItemContainers;
	}

	/// <summary>
	/// Like the multi-item search, plus a reachability test for each container. With isJump, a jump
	/// check on the container's block replaces the path check from terrainBlock under tpnl. The
	/// result order is then rebuilt around the nearest surviving container, so it ranks containers
	/// by closeness to that pile rather than to terrainBlock.
	/// </summary>
	public List<ItemContainer> CreateSortedItemContainerListOfItem(TerrainBlock terrainBlock, uint tpnl, Item item, int ownerID, Func<ItemContainer, Item, int, bool> ICValidFunction, float maxDist = float.MaxValue, bool isSearchPriority = false, bool isJump = false) {
		SortedItemContainers.Clear();
		TDistanceSearch.Clear();

		foreach (KeyValuePair<TerrainBlock, ItemContainer> pair in itemContainers) {
			//Basic Check
			if (ICValidFunction(pair.Value, item, ownerID) == false) continue;
			if (isJump) {
				bool ok = AIAT.CheckTerrainBlockValidForJump(pair.Value.TerrainBlock, true, false);
				if (ok == false) continue;
			} else {
				bool ok = TerrainPathManager.IsTerrainPathValidOnly(terrainBlock, pair.Value.TerrainBlock, tpnl);
				if (ok == false) continue;
			}

			//Distance
			float dist = (pair.Key.TerrainBlockIndex - terrainBlock.TerrainBlockIndex).sqrMagnitude;
			if (dist > maxDist * maxDist) continue;

			//Add
			TDistanceSearch.Add(pair.Value, TF.GetTerrainBlockGlobalPosition(pair.Value.TerrainBlock), 0);
		}

		List<TDistanceMember> members = TDistanceSearch.SearchSL(TF.GetTerrainBlockGlobalPosition(terrainBlock), TDistanceSearch.MODE.SEARCH_3D, false);
		// Returns the cleared shared buffer to signal no match; callers test Count.
		if (members.Count == 0) return SortedItemContainers;

		//Distance Sorted robust - Start in the terrainBlock of the itemcontainer with minimal distance and search around
		ItemContainer nearestItemContainer = (ItemContainer)(members[0].ReferencedObject);
		members = TDistanceSearch.SearchSL(TF.GetTerrainBlockGlobalPosition(nearestItemContainer.TerrainBlock), Settings.MAX_ITEMFOUND_SEARCH_SOUROUND, TDistanceSearch.MODE.SEARCH_3D, false);

		if (isSearchPriority == true) {
			foreach (TDistanceMember member in members) {
				ItemContainer itemContainer = (ItemContainer)(member.ReferencedObject);
				if (itemContainer.ItemSlot.ItemUnit.IsPriority() == true) SortedItemContainers.Add(itemContainer);
			}
			foreach (TDistanceMember member in members) {
				ItemContainer itemContainer = (ItemContainer)(member.ReferencedObject);
				if (itemContainer.ItemSlot.ItemUnit.IsPriority() == false) SortedItemContainers.Add(itemContainer);
			}
		} else {
			foreach (TDistanceMember member in members) {
				ItemContainer itemContainer = (ItemContainer)(member.ReferencedObject);
				SortedItemContainers.Add(itemContainer);
			}
		}

		return SortedItemContainers;
	}

	/// <summary>
	/// Skips both the path test and priority ordering. With isIgnoreForbid, the static forbid flag
	/// is raised only for the filtering loop and lowered before the distance search, so later
	/// validity checks do not see it.
	/// </summary>
	public List<ItemContainer> CreateSortedItemContainerListOfItemWithoutTPNLAndPriorityCheckCheck(TerrainBlock terrainBlock, Item item, int ownerID, Func<ItemContainer, Item, int, bool> ICValidFunction, float maxDist = float.MaxValue, bool isIgnoreForbid = false) {
		SortedItemContainers.Clear();

		TDistanceSearch.Clear();
		if (isIgnoreForbid == true) IC_VALID_ISITEMCONTAINERIGNOREFORBID = true;
		foreach (KeyValuePair<TerrainBlock, ItemContainer> pair in itemContainers) {
			//Basic Check
			if (ICValidFunction(pair.Value, item, ownerID) == false) continue;

			//Distance
			float dist = (pair.Key.TerrainBlockIndex - terrainBlock.TerrainBlockIndex).sqrMagnitude;
			if (dist > maxDist * maxDist) continue;

			//Add
			TDistanceSearch.Add(pair.Value, TF.GetTerrainBlockGlobalPosition(pair.Value.TerrainBlock), 0);
		}
		if (isIgnoreForbid == true) IC_VALID_ISITEMCONTAINERIGNOREFORBID = false;

		List<TDistanceMember> members = TDistanceSearch.SearchSL(TF.GetTerrainBlockGlobalPosition(terrainBlock), TDistanceSearch.MODE.SEARCH_3D, false);

		//Distance Sorted
		foreach (TDistanceMember member in members) {
			ItemContainer itemContainer = (ItemContainer)(member.ReferencedObject);
			SortedItemContainers.Add(itemContainer);
		}

		return SortedItemContainers;
	}


	//Types
	public static bool IsSpecial(ItemUnitResource itemUnit) {
		// A unit counts as special only while it references a Creature whose status controller
		// reports that it is decomposing.
		if (itemUnit.IsNull() == true) return false;

		if (itemUnit.ReferencedObject is Creature) {
			if (Creature.TryGetStatusControllerOfCreature(itemUnit.ReferencedObject).IsDecomposing() == true) return true;
		}
		return false;
	}

	/// <summary>
	/// Returns 1 for a unit referencing an Npc of ownerID, and 0 otherwise, including for null
	/// units. CheckICValid_LookingForType compares this value with the filter's Type.
	/// </summary>
	public static byte IsType(ItemUnitResource itemUnit, int ownerID) {
		if (itemUnit.IsNull() == true) return 0;

		if (itemUnit.ReferencedObject is Npc) {
			if (((Npc)itemUnit.ReferencedObject).NTIdentity.OwnerID == ownerID) return 1;
		}
		return 0;
	}

	//ICValidActions
	public static bool CheckICValid_LookingForType(ItemContainer itemContainer, int ownerID) {
		// With the filter on, both parts must hold: a decomposing creature when IsSpecial is set,
		// and a matching IsType value. Example: Type 1 keeps only containers holding an Npc of
		// ownerID.
		if (ICVALID_ISLOOKINGFORTYPE.IsNull == true) return true;

		if (ICVALID_ISLOOKINGFORTYPE.IsSpecial == true && itemContainer != null && IsSpecial(itemContainer.ItemSlot.ItemUnit) == false) return false;
		if (ICVALID_ISLOOKINGFORTYPE.Type != IsType(itemContainer.ItemSlot.ItemUnit, ownerID)) return false;

		return true;
	}

	/// <summary>
	/// Items that have no quality always pass. Quality items must lie inside QualityRange as judged
	/// by ItemQualityManager.IsInQualityRange.
	/// </summary>
	public static bool CheckICValid_Quality(ItemContainer itemContainer) {
		if (ICVALID_QUALITY.IsNull == true) return true;

		if (ItemQualityManager.IsQualityItem(itemContainer.ItemSlot.ItemUnit.Item) == false) return true;
		if (ItemQualityManager.IsInQualityRange(itemContainer.ItemSlot.ItemUnit.Status.Quality, ICVALID_QUALITY.QualityRange) == true) return true;
		return false;
	}

	/// <summary>
	/// Keeps containers whose Status2 is at or below the bound. Example: a bound of 0.5 keeps 0.5
	/// and rejects 0.6.
	/// </summary>
	public static bool CheckICValid_UnderStatus2(ItemContainer itemContainer) {
		if (ICVALID_UNDERSTATUS2 == IC_STATUS_CHECK_INVALID) return true;
		return (itemContainer.ItemSlot.ItemUnit.Status.Status2 <= ICVALID_UNDERSTATUS2);
	}

	/// <summary>
	/// Keeps only values strictly above the bound: with a bound of 0.5, Status2 0.5 is rejected and
	/// 0.6 is kept. Setting both bounds to the same value therefore splits containers with no
	/// overlap.
	/// </summary>
	public static bool CheckICValid_OverStatus2(ItemContainer itemContainer) {
		if (ICVALID_OVERSTATUS2 == IC_STATUS_CHECK_INVALID) return true;
		return (itemContainer.ItemSlot.ItemUnit.Status.Status2 > ICVALID_OVERSTATUS2);
	}

	/// <summary>
	/// With the flag raised, a container holding a decomposing creature is rejected. With the flag
	/// lowered, as by default, every container passes.
	/// </summary>
	public static bool CheckICValid_IsOnlySpoilingCreaturesAllowed(ItemContainer itemContainer) {
		if (ICVALID_ISONLYSPOILINGCREATURESALLOWED == true && itemContainer != null 
			&& itemContainer.ItemSlot.ItemUnit.ReferencedObject is Creature
			&& Creature.TryGetStatusControllerOfCreature(itemContainer.ItemSlot.ItemUnit.ReferencedObject).IsDecomposing() == true) {
			return false;
		}
		return true;
	}

	/// <summary>
	/// With the flag lowered, as by default, a container holding a creature that is not dead is
	/// rejected. Raising the flag lets such containers through.
	/// </summary>
	public static bool CheckICValid_IsItemContainerImmobilizedAllowed(ItemContainer itemContainer) {
		if (ICVALID_ISITEMCONTAINERIMMIBILIZEDALLOWED == false && itemContainer != null
			&& itemContainer.ItemSlot.ItemUnit.ReferencedObject is Creature
			&& Creature.TryGetStatusControllerOfCreature(itemContainer.ItemSlot.ItemUnit.ReferencedObject).IsDead() == false) {
			return false;
		}
		return true;
	}

	/// <summary>
	/// Unless the ignore flag is raised, containers whose transport type ItemFunctions reports as
	/// forbidden for all are rejected.
	/// </summary>
	public static bool CheckICValid_IsItemContainerIgnoreForbid(ItemContainer itemContainer) {
		if (IC_VALID_ISITEMCONTAINERIGNOREFORBID == false && itemContainer != null) {
			if (ItemFunctions.IsTransportTypeForbiddenAll(itemContainer.ItemSlot.ItemUnit.Status.TransportType) == true) {
				return false;
			}
		}
		return true;
	}



	/// <summary>
	/// Applies only the immobilized-creature rule, for callers that need no owner, item or lock
	/// test.
	/// </summary>
	public static bool ICCheckItemContainerValid(ItemContainer itemContainer) {
		if (CheckICValid_IsItemContainerImmobilizedAllowed(itemContainer) == false) return false;
		return true;
	}

	/// <summary>
	/// This variant ignores the item argument, which is why the weapon searches pass null. It
	/// accepts any unlocked, transportable container of ownerID that also passes the shared flag
	/// checks.
	/// </summary>
	public static bool ICValidFunctionAllNIC(ItemContainer itemContainer, Item item, int ownerID) {
		if (itemContainer.NTIdentity.OwnerID != ownerID || itemContainer.IsLocked() == true) return false;

		if (itemContainer.IsNotTransportableGeneral() == true) return false;

		//Other Checks
		if (CheckICValid_IsOnlySpoilingCreaturesAllowed(itemContainer) == false) return false;

		if (CheckICValid_IsItemContainerImmobilizedAllowed(itemContainer) == false) return false;


		if (CheckICValid_IsItemContainerIgnoreForbid(itemContainer) == false) return false;

		if (CheckICValid_LookingForType(itemContainer, ownerID) == false) return false;
		if (CheckICValid_Quality(itemContainer) == false) return false;



		if (CheckICValid_UnderStatus2(itemContainer) == false) return false;
		if (CheckICValid_OverStatus2(itemContainer) == false) return false;


		return true;
	}


	/// <summary>
	/// Full check for one Item: owner, exact Item reference, unlocked and transportable, followed
	/// by the same flag checks as the other variants. The cheap field tests run first, so most
	/// containers are rejected before any helper is called.
	/// </summary>
	public static bool ICValidFunctionAll(ItemContainer itemContainer, Item item, int ownerID) {
		if (itemContainer.NTIdentity.OwnerID != ownerID || itemContainer.ItemSlot.ItemUnit.Item != item || itemContainer.IsLocked() == true) return false;

		if (itemContainer.IsNotTransportableGeneral() == true) return false;

		//Other Checks
		if (CheckICValid_IsOnlySpoilingCreaturesAllowed(itemContainer) == false) return false;

		if (CheckICValid_IsItemContainerImmobilizedAllowed(itemContainer) == false) return false;


		if (CheckICValid_IsItemContainerIgnoreForbid(itemContainer) == false) return false;

		if (CheckICValid_LookingForType(itemContainer, ownerID) == false) return false;
		if (CheckICValid_Quality(itemContainer) == false) return false;



		if (CheckICValid_UnderStatus2(itemContainer) == false) return false;
		if (CheckICValid_OverStatus2(itemContainer) == false) return false;


		return true;
	}

	/// <summary>
	/// Same as ICValidFunctionAll, but it also rejects containers for which
	/// IsValidOnTerrainZoneItemSlot is true.
	/// </summary>
	public static bool ICValidFunctionNotInRightZone(ItemContainer itemContainer, Item item, int ownerID) {
		if (itemContainer.NTIdentity.OwnerID != ownerID || itemContainer.ItemSlot.ItemUnit.Item != item || itemContainer.IsLocked() == true || itemContainer.IsValidOnTerrainZoneItemSlot() == true) return false;

		if (itemContainer.IsNotTransportableGeneral() == true) return false;

		//Other Checks
		if (CheckICValid_IsOnlySpoilingCreaturesAllowed(itemContainer) == false) return false;

		if (CheckICValid_IsItemContainerImmobilizedAllowed(itemContainer) == false) return false;


		if (CheckICValid_IsItemContainerIgnoreForbid(itemContainer) == false) return false;

		if (CheckICValid_LookingForType(itemContainer, ownerID) == false) return false;
		if (CheckICValid_Quality(itemContainer) == false) return false;



		if (CheckICValid_UnderStatus2(itemContainer) == false) return false;
		if (CheckICValid_OverStatus2(itemContainer) == false) return false;


		return true;
	}

	/// <summary>
	/// Consumption variant. An ownerID of -5 skips the owner test. Instead of the lock test, it
	/// requires a positive multi-lock count and no full multi-lock. The Status2 bounds are not
	/// applied.
	/// </summary>
	public static bool ICValidFunctionAllConsumeable(ItemContainer itemContainer, Item item, int ownerID) {
		if ((ownerID != -5 && itemContainer.NTIdentity.OwnerID != ownerID) || (itemContainer.ItemSlot.ItemUnit.Item != item || itemContainer.GetCountMultiLock() <= 0 || itemContainer.IsMultiLocked() == true)) return false;

		if (itemContainer.IsNotTransportableGeneral() == true) return false;

		//Other Checks
		if (CheckICValid_IsOnlySpoilingCreaturesAllowed(itemContainer) == false) return false;

		if (CheckICValid_IsItemContainerImmobilizedAllowed(itemContainer) == false) return false;


		if (CheckICValid_IsItemContainerIgnoreForbid(itemContainer) == false) return false;

		if (CheckICValid_LookingForType(itemContainer, ownerID) == false) return false;
		if (CheckICValid_Quality(itemContainer) == false) return false;


		return true;
	}

	/// <summary>
	/// Clears the path cache. Call it before each batch, because cache entries are keyed by
	/// container only and do not record the terrainBlock or tpnl they were computed for.
	/// </summary>
	public void TryCreateICC_0() {
		itemContainersPathFound.Clear();
	}

	/// <summary>
	/// Stores a reference to the shared SortedItemContainers buffer, not a copy, using maxDist 1000
	/// and no priority ordering. Any later CreateSorted..., weapon or quest-marked search changes
	/// what TryCreateICC_2 and TryCreateICC_2ValidQuality see.
	/// </summary>
	public void TryCreateICC_1(TerrainBlock terrainBlock, List<Item> items, int ownerID, Func<ItemContainer, Item, int, bool> ICValidFunction) {
		itemContainersSortedIC = CreateSortedItemContainerListOfItemsIC(terrainBlock, items, ownerID, ICValidFunction, 1000f, false);
	}
		
	/// <summary>
	/// Counts containers, not units, that hold item at exactly the given quality and are reachable
	/// from terrainBlock, and returns true once toFind of them have been seen. Example: toFind 2
	/// with matching piles of 30 and 1 returns true. Because count is raised before the comparison,
	/// a toFind of 0 or below never matches and the method returns false.
	/// </summary>
	public bool TryCreateICC_2ValidQuality(TerrainBlock terrainBlock, uint tpnl, ItemResource item, int ownerID, int toFind, byte quality) {
		if (terrainBlock == null || item == null) return false;

		//Search and sort
		if (itemContainersSortedIC.Count == 0) return false;

		int count = 0;
		foreach (ItemContainer itemContainer in itemContainersSortedIC) {
			// The first time a container is seen, its path result is computed and cached; later
			// calls in the same batch reuse it.
			if (itemContainersPathFound.ContainsKey(itemContainer) == true) {
				if (itemContainersPathFound[itemContainer] == false) continue;
			} else {
				itemContainersPathFound.Add(itemContainer, TerrainPathManager.IsTerrainPathValidOnly(terrainBlock, itemContainer.TerrainBlock, tpnl));
			}
			if (itemContainersPathFound[itemContainer] == false) continue;
			if (itemContainer.ItemSlot.ItemUnit.Item != item) continue;
			if (itemContainer.ItemSlot.ItemUnit.Status.Quality != quality) continue;
			count++;
			if (count == toFind) return true;
		}
		return false;
	}

	/// <summary>
	/// Gathers reachable piles of item in stored order until their total reaches maxCount. Example:
	/// MaxPerSlot 50, maxCount -1, piles of 20, 20 and 15: after the third pile the total of 55
	/// reaches 50, fitMaxCount is set and count is trimmed to 50.
	/// </summary>
	public ItemContainerCollector TryCreateICC_2(TerrainBlock terrainBlock, uint tpnl, ItemResource item, int ownerID, bool mustFitMaxCount, int maxCount = -1) {
		if (terrainBlock == null || item == null) return null;
		// Both -1 and any request above one slot become MaxPerSlot, so a collector never asks for
		// more than one slot can hold.
		if (maxCount == -1 || maxCount > item.PSIResource.MaxPerSlot) maxCount = item.PSIResource.MaxPerSlot;

		//Search and sort
		if (itemContainersSortedIC.Count == 0) return null;

		neededItemContainers.Clear();

		int count = 0;
		bool fitMaxCount = false;
		foreach (ItemContainer itemContainer in itemContainersSortedIC) {
			if (itemContainersPathFound.ContainsKey(itemContainer) == true) {
				if (itemContainersPathFound[itemContainer] == false) continue;
			} else {
				itemContainersPathFound.Add(itemContainer, TerrainPathManager.IsTerrainPathValidOnly(terrainBlock, itemContainer.TerrainBlock, tpnl));
			}
			if (itemContainersPathFound[itemContainer] == false) continue;

			if (itemContainer.ItemSlot.ItemUnit.Item != item) continue;

			neededItemContainers.Add(itemContainer);

			//Count
			count += itemContainer.ItemSlot.ItemUnit.Count;

			// At most NPCJOB_MAX_ITEMCONTAINERS piles per job. When this cap is hit before maxCount
			// is reached, fitMaxCount stays false, so a mustFitMaxCount request returns null.
			if (neededItemContainers.Count >= Settings.NPCJOB_MAX_ITEMCONTAINERS && count < maxCount) break;

			if (count >= maxCount) {
				fitMaxCount = true;
				count = maxCount;
				break;
			}
		}

		// Without mustFitMaxCount, a partial collector is returned with whatever was found, even
		// if it covers fewer units than requested.
		if (mustFitMaxCount == true && fitMaxCount == false) return null;

		ItemContainerCollector itemContainerCollector = new ItemContainerCollector(neededItemContainers, count);
		return itemContainerCollector;
	}

	//Special - ignore TPNL
	public ItemContainerCollector TryCreateItemContainerCollectorForSpecialItem(TerrainBlock terrainBlock, uint tpnl, object specialObject) {
		// Ownership and locks are not checked here. The first container referencing specialObject
		// decides the result: if it is unreachable the method returns null at once, and if it is
		// reachable it yields a collector for one unit.
		foreach (KeyValuePair<TerrainBlock, ItemContainer> pair in itemContainers) {
			if (pair.Value.ItemSlot.ItemUnit.ReferencedObject == specialObject) {
				bool toPositionTPNLOk = TerrainPathManager.IsTerrainPathValidOnly(terrainBlock, pair.Value.TerrainBlock, tpnl);
				if (toPositionTPNLOk == false) return null;

				ItemContainerCollector itemContainerCollector = new ItemContainerCollector();
				itemContainerCollector.Item = pair.Value.ItemSlot.ItemUnit.Item;
				itemContainerCollector.RemoveCount = 1;
				itemContainerCollector.ItemContainers.Add(pair.Value);
				return itemContainerCollector;
			}
		}
		return null;
	}

	//Normal Item
	public ItemContainerCollector TryCreateItemContainerCollectorForItem(TerrainBlock terrainBlock, uint tpnl, ItemResource item, int ownerID, bool mustFitMaxCount, Func<ItemContainer, Item, int, bool> ICValidFunction, int maxCount = -1, bool isSearchPriority = false) {
		// Same gathering as TryCreateICC_2, but over a fresh search that uses the given delegate,
		// a 1000-block radius and optional priority ordering. No path cache is needed, because the
		// search has already tested paths.
		if (terrainBlock == null || item == null) return null;
		if (maxCount == -1 || maxCount > item.PSIResource.MaxPerSlot) maxCount = item.PSIResource.MaxPerSlot;

		List<ItemContainer> sortedItemConatinersForType = CreateSortedItemContainerListOfItem(terrainBlock, tpnl, item, ownerID, ICValidFunction, 1000f, isSearchPriority);
		if (sortedItemConatinersForType.Count == 0) return null;

		//TryTake the items
		neededItemContainers.Clear();

		int count = 0;
		bool fitMaxCount = false;
		foreach (ItemContainer itemContainer in sortedItemConatinersForType) {
			neededItemContainers.Add(itemContainer);

			//Count
			count += itemContainer.ItemSlot.ItemUnit.Count;

			if (neededItemContainers.Count >= Settings.NPCJOB_MAX_ITEMCONTAINERS && count < maxCount) break;
			
			if (count >= maxCount) {
				fitMaxCount = true;
				count = maxCount;
				break;
			}
		}

		if (mustFitMaxCount == true && fitMaxCount == false) return null;

		ItemContainerCollector itemContainerCollector = new ItemContainerCollector(neededItemContainers, count);
		return itemContainerCollector;
	}

	/// <summary>
	/// Takes the first container of the sorted search whole, with no MaxPerSlot cap.
	/// </summary>
	public ItemContainerCollector TryCreateItemContainerCollectorForOneItem(TerrainBlock terrainBlock, uint tpnl, Item item, int ownerID, Func<ItemContainer, Item, int, bool> ICValidFunction) {
		if (terrainBlock == null || item == null) return null;

		List<ItemContainer> items = CreateSortedItemContainerListOfItem(terrainBlock, tpnl, item, ownerID, ICValidFunction, 1000f, false);
		if (items.Count == 0) return null;

		return new ItemContainerCollector(items[0], items[0].ItemSlot.ItemUnit.Count, false);
	}

	//Item Food
	public ItemContainerCollector TryCreateItemContainerCollectorForConsumableItem(TerrainBlock terrainBlock, uint tpnl, ItemResource item, int ownerID, int count = 1, bool isJump = false) {
		// Searches with ICValidFunctionAllConsumeable and takes a single container: the first with
		// a non-zero multi-lock count, capped at count. Example: 3 free units and count 5 give a
		// collector of 3; count 0 returns null.
		if (terrainBlock == null || item == null) return null;

		List<ItemContainer> sortedItemConatinersForType = CreateSortedItemContainerListOfItem(terrainBlock, tpnl, item, ownerID, (ICValidFunctionAllConsumeable), 1000f, false, isJump);
		if (sortedItemConatinersForType.Count == 0) return null;

		//TryTake the items
		neededItemContainers.Clear();

		int countToTake = 0;
		foreach (ItemContainer itemContainer in sortedItemConatinersForType) {
			if (itemContainer.GetCountMultiLock() == 0) continue;
			neededItemContainers.Add(itemContainer);
			countToTake = Mathf.Min(itemContainer.GetCountMultiLock(), count);
			break;
		}
		if (countToTake == 0) return null;

		ItemContainerCollector itemContainerCollector = new ItemContainerCollector(neededItemContainers, countToTake);
		return itemContainerCollector;
	}

	//Item extra
	public ItemContainerCollector TryCreateItemContainerCollectorQuestMarkedItem(TerrainBlock terrainBlock, Item item, int maxCount, uint tpnl, float maxDist, int ownerID) {
		// Indexes only quest-marked containers that pass ICValidFunctionAll, are reachable and lie
		// within maxDist. The nearest one wins and its count is clamped into 1..maxCount; for
		// example, a pile of 12 with maxCount 5 gives 5. Clearing SortedItemContainers here also
		// empties the list stored by TryCreateICC_1.
		SortedItemContainers.Clear();
		TDistanceSearch.Clear();
		foreach (KeyValuePair<TerrainBlock, ItemContainer> pair in itemContainers) {
			if (pair.Value.ItemSlot.ItemUnit.Status.TransportType != (byte)ItemFunctions.ITEM_TRANSPORT_TYPE.QUESTMARKED) continue;
			//Basic Check
			if (ICValidFunctionAll(pair.Value, item, ownerID) == false) continue;
			bool ok = TerrainPathManager.IsTerrainPathValidOnly(terrainBlock, pair.Value.TerrainBlock, tpnl);
			if (ok == false) continue;
			//Distance
			float dist = (pair.Key.TerrainBlockIndex - terrainBlock.TerrainBlockIndex).sqrMagnitude;
			if (dist > maxDist * maxDist) continue;

			//Add
			TDistanceSearch.Add(pair.Value, TF.GetTerrainBlockGlobalPosition(pair.Value.TerrainBlock), 0);
		}

		List<TDistanceMember> members = TDistanceSearch.SearchSL(TF.GetTerrainBlockGlobalPosition(terrainBlock), TDistanceSearch.MODE.SEARCH_3D, false);
		if (members.Count == 0) return null;

		//Distance Sorted

		ItemContainer itemContainer = members[0].ReferencedObject as ItemContainer;

		ItemContainerCollector itemContainerCollector = new ItemContainerCollector(itemContainer, Mathf.Clamp(itemContainer.ItemSlot.ItemUnit.Count, 1, maxCount), false);

		return itemContainerCollector;
	}

	/// <summary>
	/// Finds the nearest quest-marked weapon of the chosen kind. RANGE and ALL both use
	/// IsItemTypeWeapon, MELEE and BLOCK use their own tests, and any other search type applies no
	/// kind filter. The collector takes a single unit.
	/// </summary>
	public ItemContainerCollector TryCreateItemContainerCollectorQuestMarkedWeapon(TerrainBlock terrainBlock, uint tpnl, float maxDist, int ownerID, ItemFunctions.WEAPON_SEARCH_TYPE weaponSearchType) {
		SortedItemContainers.Clear();
		TDistanceSearch.Clear();
		foreach (KeyValuePair<TerrainBlock, ItemContainer> pair in itemContainers) {
			if (pair.Value.ItemSlot.ItemUnit.Status.TransportType != (byte)ItemFunctions.ITEM_TRANSPORT_TYPE.QUESTMARKED) continue;

			if (weaponSearchType == ItemFunctions.WEAPON_SEARCH_TYPE.RANGE || weaponSearchType == ItemFunctions.WEAPON_SEARCH_TYPE.ALL) {
				if (ItemFunctions.IsItemTypeWeapon(pair.Value.ItemSlot.ItemUnit.Item) == false) continue;
			} else if (weaponSearchType == ItemFunctions.WEAPON_SEARCH_TYPE.MELEE) {
				if (ItemFunctions.IsItemTypeWeaponMelee(pair.Value.ItemSlot.ItemUnit.Item) == false) continue;
			} else if (weaponSearchType == ItemFunctions.WEAPON_SEARCH_TYPE.BLOCK) {
				if (ItemFunctions.IsItemTypeWeaponBlock(pair.Value.ItemSlot.ItemUnit.Item) == false) continue;
			}

			//Basic Check
			if (ICValidFunctionAllNIC(pair.Value, null, ownerID) == false) continue;
			bool ok = TerrainPathManager.IsTerrainPathValidOnly(terrainBlock, pair.Value.TerrainBlock, tpnl);
			if (ok == false) continue;
			//Distance
			float dist = (pair.Key.TerrainBlockIndex - terrainBlock.TerrainBlockIndex).sqrMagnitude;
			if (dist > maxDist * maxDist) continue;

			//Add
			TDistanceSearch.Add(pair.Value, TF.GetTerrainBlockGlobalPosition(pair.Value.TerrainBlock), 0);
		}

		List<TDistanceMember> members = TDistanceSearch.SearchSL(TF.GetTerrainBlockGlobalPosition(terrainBlock), TDistanceSearch.MODE.SEARCH_3D, false);
		if (members.Count == 0) return null;

		//Distance Sorted

		ItemContainer itemContainer = members[0].ReferencedObject as ItemContainer;
		ItemContainerCollector itemContainerCollector = new ItemContainerCollector(itemContainer, 1, false);
		return itemContainerCollector;
	}

	/// <summary>
	/// Same as the quest-marked weapon search without the QUESTMARKED filter, so any owned,
	/// reachable weapon within maxDist qualifies.
	/// </summary>
	public ItemContainerCollector TryCreateItemContainerCollectorWeapon(TerrainBlock terrainBlock, uint tpnl, float maxDist, int ownerID, ItemFunctions.WEAPON_SEARCH_TYPE weaponSearchType) {
		SortedItemContainers.Clear();
		TDistanceSearch.Clear();
		foreach (KeyValuePair<TerrainBlock, ItemContainer> pair in itemContainers) {

			if (weaponSearchType == ItemFunctions.WEAPON_SEARCH_TYPE.RANGE || weaponSearchType == ItemFunctions.WEAPON_SEARCH_TYPE.ALL) {
				if (ItemFunctions.IsItemTypeWeapon(pair.Value.ItemSlot.ItemUnit.Item) == false) continue;
			} else if (weaponSearchType == ItemFunctions.WEAPON_SEARCH_TYPE.MELEE) {
				if (ItemFunctions.IsItemTypeWeaponMelee(pair.Value.ItemSlot.ItemUnit.Item) == false) continue;
			} else if (weaponSearchType == ItemFunctions.WEAPON_SEARCH_TYPE.BLOCK) {
				if (ItemFunctions.IsItemTypeWeaponBlock(pair.Value.ItemSlot.ItemUnit.Item) == false) continue;
			}

			//Basic Check
			if (ICValidFunctionAllNIC(pair.Value, null, ownerID) == false) continue;
			bool ok = TerrainPathManager.IsTerrainPathValidOnly(terrainBlock, pair.Value.TerrainBlock, tpnl);
			if (ok == false) continue;
			//Distance
			float dist = (pair.Key.TerrainBlockIndex - terrainBlock.TerrainBlockIndex).sqrMagnitude;
			if (dist > maxDist * maxDist) continue;

			//Add
			TDistanceSearch.Add(pair.Value, TF.GetTerrainBlockGlobalPosition(pair.Value.TerrainBlock), 0);
		}

		List<TDistanceMember> members = TDistanceSearch.SearchSL(TF.GetTerrainBlockGlobalPosition(terrainBlock), TDistanceSearch.MODE.SEARCH_3D, false);
		if (members.Count == 0) return null;

		//Distance Sorted

		ItemContainer itemContainer = members[0].ReferencedObject as ItemContainer;
		ItemContainerCollector itemContainerCollector = new ItemContainerCollector(itemContainer, 1, false);
		return itemContainerCollector;
	}



	/// <summary>
	/// Breadth-first walk over TerrainNavLevel links, starting at terrainBlock's level and crossing
	/// only links that are valid for tpnl. It returns a one-unit collector for the first level
	/// whose block holds a qualifying weapon container. Levels are flagged with IsMarkedPathSearch
	/// as they are queued, and every flag is cleared before returning; otherwise later searches
	/// would skip those levels.
	/// </summary>
	public static ItemContainerCollector TryCreateItemContainerCollectorWeaponNavSearch(TerrainBlock terrainBlock, uint tpnl, int range, int ownerID, ItemFunctions.WEAPON_SEARCH_TYPE weaponSearchType) {
		ItemContainerCollector itemContainerCollector = null;

		if (terrainBlock == null || terrainBlock.TerrainNavLevel == null) return null;
		openTerrainNavLevels.Clear();
		int rangeC = 0;
		int indexNewLevel = 1;

		terrainBlock.TerrainNavLevel.IsMarkedPathSearch = true;
		openTerrainNavLevels.Add(terrainBlock.TerrainNavLevel);

		int errorbreak = 1000;
		for (int i = 0; i < openTerrainNavLevels.Count; i++) {
			TerrainNavLevel openTerrainNavLevel = openTerrainNavLevels[i];

			// Hard cap: levels past index 1000 are not checked, so at most 1001 levels are
			// examined whatever range says.
			if (i > errorbreak) break;

			ItemContainer ic = MainManager.ItemContainerManager.GetItemContainerAtTerrainBlock(openTerrainNavLevel.TerrainBlock);
			ItemContainer icTop = MainManager.ItemContainerManager.GetItemContainerAtTerrainBlock(TF.TerrainBlockTopBlock(openTerrainNavLevel.TerrainBlock));

			if (CheckItemContaineNavMeshSearchValid(ic, ownerID, weaponSearchType) == true) {
				itemContainerCollector = new ItemContainerCollector(ic, 1, false);
				break;
			}


			foreach (TerrainNavLevel terrainNavLevel in openTerrainNavLevel.TerrainNavLevelLinks) {
				// Marking a level when it is queued, not when it is processed, keeps a level
				// reached through two links from entering the queue twice.
				if (terrainNavLevel.IsMarkedPathSearch == false && TerrainNavigationManager.IsTerrainNavLevelCrossingValid(terrainNavLevel, tpnl) == true) {
					terrainNavLevel.IsMarkedPathSearch = true;
					openTerrainNavLevels.Add(terrainNavLevel);
				}
			}


			// indexNewLevel marks where the current ring ends. Example with range 1: after the
			// start level, rangeC becomes 1 and indexNewLevel becomes the queue length. When the
			// last level of that first ring is processed, rangeC becomes 2 and the walk stops, so
			// range 0 checks only the start level.
			if (i + 1 == indexNewLevel) {
				rangeC++;
				indexNewLevel = openTerrainNavLevels.Count;
				if (rangeC == range + 1) {
					break;
				}
			}
		}

		// Flags of levels that were queued but never processed are cleared too, since every level
		// was marked when it was added.
		foreach (TerrainNavLevel terrainNavLevel in openTerrainNavLevels) {
			terrainNavLevel.IsMarkedPathSearch = false;
		}
		openTerrainNavLevels.Clear();

		return itemContainerCollector;
	}



	/// <summary>
	/// Same ring-limited walk as the weapon search. It returns the block of the first level that
	/// ItemCreator.IsTerrainBlockValidForItem accepts for ownerID, or null.
	/// </summary>
	public static TerrainBlock TrySearchValidItemTerrainBlockOnNavSearch(TerrainBlock terrainBlock, uint tpnl, int range, int ownerID) {
		if (terrainBlock == null || terrainBlock.TerrainNavLevel == null) return null;

		TerrainBlock terrainBlockResult = null;

		openTerrainNavLevels.Clear();
		int rangeC = 0;
		int indexNewLevel = 1;

		terrainBlock.TerrainNavLevel.IsMarkedPathSearch = true;
		openTerrainNavLevels.Add(terrainBlock.TerrainNavLevel);

		int errorbreak = 1000;
		for (int i = 0; i < openTerrainNavLevels.Count; i++) {
			TerrainNavLevel openTerrainNavLevel = openTerrainNavLevels[i];

			if (i > errorbreak) break;


			if (ItemCreator.IsTerrainBlockValidForItem(openTerrainNavLevel.TerrainBlock, ownerID) == true) {
				terrainBlockResult = openTerrainNavLevel.TerrainBlock;
				break;
			}


			foreach (TerrainNavLevel terrainNavLevel in openTerrainNavLevel.TerrainNavLevelLinks) {
				if (terrainNavLevel.IsMarkedPathSearch == false && TerrainNavigationManager.IsTerrainNavLevelCrossingValid(terrainNavLevel, tpnl) == true) {
					terrainNavLevel.IsMarkedPathSearch = true;
					openTerrainNavLevels.Add(terrainNavLevel);
				}
			}

			if (i + 1 == indexNewLevel) {
				rangeC++;
				indexNewLevel = openTerrainNavLevels.Count;
				if (rangeC == range + 1) {
					break;
				}
			}
		}

		foreach (TerrainNavLevel terrainNavLevel in openTerrainNavLevels) {
			terrainNavLevel.IsMarkedPathSearch = false;
		}
		openTerrainNavLevels.Clear();

		return terrainBlockResult;
	}

	/// <summary>
	/// A null container or the wrong weapon kind fails. After that, ICValidFunctionAllNIC applies
	/// the owner, lock, transport and flag rules.
	/// </summary>
	private static bool CheckItemContaineNavMeshSearchValid(ItemContainer itemContainer, int ownerID, ItemFunctions.WEAPON_SEARCH_TYPE weaponSearchType) {
		if (itemContainer == null) return false;

		if (weaponSearchType == ItemFunctions.WEAPON_SEARCH_TYPE.RANGE || weaponSearchType == ItemFunctions.WEAPON_SEARCH_TYPE.ALL) {
			if (ItemFunctions.IsItemTypeWeapon(itemContainer.ItemSlot.ItemUnit.Item) == false) return false;
		} else if (weaponSearchType == ItemFunctions.WEAPON_SEARCH_TYPE.MELEE) {
			if (ItemFunctions.IsItemTypeWeaponMelee(itemContainer.ItemSlot.ItemUnit.Item) == false) return false;
		} else if (weaponSearchType == ItemFunctions.WEAPON_SEARCH_TYPE.BLOCK) {
			if (ItemFunctions.IsItemTypeWeaponBlock(itemContainer.ItemSlot.ItemUnit.Item) == false) return false;
		}

		//Basic Check
		if (ICValidFunctionAllNIC(itemContainer, null, ownerID) == false) return false;

		return true;
	}

	//ItemContainerTerrainZoneTargets
	public static ItemContainerTerrainZoneTarget TryCreateItemContainerTerrainZoneTarget(TerrainBlock terrainBlock, uint tpnl, ItemUnitResource itemUnit, int count, int ownerID) {
		if (terrainBlock == null || itemUnit.Item == null) return null;

		List<TerrainZone> terrainZonesItemPriorityList = CreateTerrainZonesItemPriorityList(terrainBlock, itemUnit, ownerID);
		TerrainZoneItemSlot terrainZoneItemSlot = null;
		// The list only holds TerrainZoneItems entries, which the foreach cast to TerrainZoneItems
		// depends on.
		foreach (TerrainZoneItems terrainZoneItems in terrainZonesItemPriorityList) {
			terrainZoneItemSlot = terrainZoneItems.GetNextValidTerrainBlockForItemAndValidPath(terrainBlock, tpnl, itemUnit, count);
			if (terrainZoneItemSlot != null) {
				break;
			}
		}
		if (terrainZoneItemSlot == null) return null;

		ItemContainerTerrainZoneTarget itemContainerTerrainZoneTarget = new ItemContainerTerrainZoneTarget();
		itemContainerTerrainZoneTarget.TerrainZoneItemSlot = terrainZoneItemSlot;

		return itemContainerTerrainZoneTarget;
	}

	/// <summary>
	/// Static buffers, so the zone list returned below is shared and rebuilt on each call.
	/// </summary>
	private static List<TerrainZone> terrainZonesSearch = new List<TerrainZone>();
	private static TPriorityInstance TPriorityInstanceTarget = new TPriorityInstance();
	/// <summary>
	/// Collects the owner's zones that accept the unit, keyed by priority and middle point. It then
	/// reads levels 9 down to 0, so higher levels come first; within a level, members come in the
	/// distance order that GetTPriorityMembersListByDistance gives relative to terrainBlock.
	/// </summary>
	private static List<TerrainZone> CreateTerrainZonesItemPriorityList(TerrainBlock terrainBlock, ItemUnitResource itemUnit, int ownerID) {
		terrainZonesSearch.Clear();
		TPriorityInstanceTarget.Clear();

		foreach (TerrainZoneItems terrainItemsZone in MainManager.TerrainZoneManager.TerrainZonesItems) {
			if (terrainItemsZone.NTIdentity.OwnerID != ownerID) continue;
			if (terrainItemsZone.CheckItemUnitValidOnZone(itemUnit) == false) continue;
			TPriorityInstanceTarget.Add(terrainItemsZone, terrainItemsZone.BCMPriorityController.Priority, terrainItemsZone.MiddlePoint);
		}
		for (int i = 9; i >= 0; i--) {
			List<TPriorityMember> members = TPriorityInstanceTarget.GetTPriorityMembersListByDistance(i, TF.GetTerrainBlockGlobalTopMiddlePosition(terrainBlock));
			foreach (TPriorityMember member in members) {
				terrainZonesSearch.Add((TerrainZone)member.ReferencedObject);
			}
		}
		TPriorityInstanceTarget.Clear();
		return terrainZonesSearch;
	}







	/// <summary>
	/// Returns the first unlocked, reachable container of item in dictionary enumeration order,
	/// which is not distance order. TryGetItemContainerWithItem below applies the same test.
	/// </summary>
	public ItemContainer GetItemContainerWithItem(TerrainBlock terrainBlock, uint tpnl, Item item) {
		foreach (KeyValuePair<TerrainBlock, ItemContainer> pair in itemContainers) {
			if (pair.Value.ItemSlot.ItemUnit.Item != item || pair.Value.IsLocked() == true) continue;
			bool ok = TerrainPathManager.IsTerrainPathValidOnly(terrainBlock, pair.Value.TerrainBlock, tpnl);
			if (ok == false) continue;
			return pair.Value;
		}
		return null;
	}

	/// <summary>
	/// Matches by reference equality on ReferencedObject and ignores owner and lock.
	/// GetItemContainerOfSpecialType below does the same.
	/// </summary>
	public ItemContainer GetItemContainerWithSpecialItem(object referecnedObject) {
		foreach (KeyValuePair<TerrainBlock, ItemContainer> pair in itemContainers) {
			if (pair.Value.ItemSlot.ItemUnit.ReferencedObject == referecnedObject) {
				return pair.Value;
			}
		}
		return null;
	}

	/// <summary>
	/// maxCount -1 takes the whole pile. Any other value is used as given and is not clamped to the
	/// pile, so a request of 10 from a pile of 4 yields RemoveCount 10.
	/// </summary>
	public ItemContainerCollector TryCreateItemContainerCollectorForItemContainer(TerrainBlock terrainBlock, uint tpnl, ItemContainer itemContainer, int maxCount = -1) {
		bool ok = TerrainPathManager.IsTerrainPathValidOnly(terrainBlock, itemContainer.TerrainBlock, tpnl);
		if (ok == false) return null;

		ItemContainerCollector icc = new ItemContainerCollector();
		icc.ItemContainers.Add(itemContainer);
		icc.RemoveCount = maxCount == -1 ? itemContainer.ItemSlot.ItemUnit.Count : maxCount;
		return icc;
	}












	/// <summary>
	/// Links both ways, slot to container and then container to slot, and only then rechecks decay
	/// at timeStamp, so the recheck sees the new link.
	/// </summary>
	public void InitTerrainZoneItemSlotWithItemContainer(TerrainZoneItemSlot terrainZoneItemSlot, long timeStamp) {
		if (terrainZoneItemSlot == null) return;
		ItemContainer itemContainer = GetItemContainerAtTerrainBlock(terrainZoneItemSlot.TerrainBlock);
		if (itemContainer == null) return;
		terrainZoneItemSlot.RelinkNewItemContainer(itemContainer, timeStamp);
		itemContainer.LinkTerrainZoneItemSlot(terrainZoneItemSlot);		
		itemContainer.ReCheckDecayStatus(timeStamp);
	}

	public ItemContainer TryGetItemContainerWithItem(TerrainBlock terrainBlock, uint tpnl, Item item) {
		foreach (KeyValuePair<TerrainBlock, ItemContainer> pair in itemContainers) {
			if (pair.Value.ItemSlot.ItemUnit.Item != item || pair.Value.IsLocked() == true) continue;
			bool ok = TerrainPathManager.IsTerrainPathValidOnly(terrainBlock, pair.Value.TerrainBlock, tpnl);
			if (ok == false) continue;
			return pair.Value;
		}
		return null;
	}

	/// <summary>
	/// Null-safe lookup: a null block and a block without a container both return null.
	/// </summary>
	public ItemContainer GetItemContainerAtTerrainBlock(TerrainBlock terrainBlock) {
		if (terrainBlock == null || itemContainers.ContainsKey(terrainBlock) == false) return null;
		return itemContainers[terrainBlock];
	}

	public ItemContainer GetItemContainerOfSpecialType(object referenedObject) {
		foreach (KeyValuePair<TerrainBlock, ItemContainer> pair in itemContainers) {
			if (pair.Value.ItemSlot.ItemUnit.ReferencedObject == referenedObject) {
				return pair.Value;
			}
		}
		return null;
	}



	//Equip ITEMCONTAINERS
	//Weapon From Overlay Panel
	public void EquipItemContainerWeaponServer(Npc npc, BuildComponent buildComponent, int slotIndex, byte type, int equipCount) {
		// Equips equipCount units from a build component slot. In this overload the destroy and
		// change lists stay empty, so the packet carries only spawned containers. The slot itself
		// is reduced through NTRemoveItemFromOtherwhere, which the client repeats using SlotIndex
		// and RemoveCount.
		itemContainersEquipToDestroy.Clear();
		itemContainersEquipToChange.Clear();
		itemContainersEquipToChangeCount.Clear();
		itemUnitsToSpawn.Clear();


		NTS_CreatureEquipItem ntsClient;
		ntsClient = new NTS_CreatureEquipItem();
		ntsClient.NTIdentityIDCreature = npc.NTIdentity.ID;
		ntsClient.TimeStamp = NTTimeManager.NTTimeGame;
		ntsClient.Type = type;
		ntsClient.IsEquipFromBuildComponent = true;
		ntsClient.NTItendityIDBuildComponent = buildComponent.NTIdentity.ID;
		ntsClient.SlotIndex = slotIndex;
		ntsClient.RemoveCount = equipCount;


		//Spawn old
		ItemUnitResource itemUnit = buildComponent.BCI.BCItemSlots[slotIndex].ItemUnit;
		//Weapon spawning
		if (itemUnit.Item is ItemWeaponMelee && npc.NpcItemUseController.ItemUnitWeapon.IsNull() == false) {
			itemUnitsToSpawn.Add(npc.NpcItemUseController.ItemUnitWeapon);
		} else if (itemUnit.Item is ItemWeaponBlock) {
			if (npc.NpcItemUseController.ItemUnitWeaponBlock.IsNull() == false) itemUnitsToSpawn.Add(npc.NpcItemUseController.ItemUnitWeaponBlock);
			if (npc.NpcItemUseController.ItemUnitWeapon.IsNull() == false && npc.NpcItemUseController.ItemUnitWeapon.Item is ItemWeaponRange) itemUnitsToSpawn.Add(npc.NpcItemUseController.ItemUnitWeapon);
		} else if (itemUnit.Item is ItemWeaponRange) {
			if (npc.NpcItemUseController.ItemUnitWeapon.IsNull() == false) itemUnitsToSpawn.Add(npc.NpcItemUseController.ItemUnitWeapon);
			if (npc.NpcItemUseController.ItemUnitWeaponBlock.IsNull() == false) itemUnitsToSpawn.Add(npc.NpcItemUseController.ItemUnitWeaponBlock);
		}
		//Ammo Spawning
		if (type == 0 || type == 3 || (type == 1 && npc.NpcItemUseController.AmmoUseController.GetAmmoItem() != itemUnit.Item)) {
			bool isBodyArmor = itemUnit.Item is ItemBodyArmor;
			if (isBodyArmor == false && npc.NpcItemUseController.AmmoUseController.IsNull() == false) {
				itemUnitsToSpawn.Add(npc.NpcItemUseController.AmmoUseController.GetItemUnitAmmo());
				npc.NpcItemUseController.UnequipAmmo(ntsClient.TimeStamp);
			}
		}


		//WeaponUnit Create
		ItemUnitResource itemUnitTemp = itemUnit;
		// itemUnitTemp carries equipCount into both the packet and the equip call.
		itemUnitTemp.Count = equipCount;
		ntsClient.NTS_ItemUnitResource = NTS_ItemUnitResource.ConvertFrom(itemUnitTemp);
		ntsClient.NTS_ItemContainersDestroy = ItemCreator.DestroyItemContainerServerWithoutSend(itemContainersEquipToDestroy, ntsClient.TimeStamp, ItemCreator.DESTROY_TYPE.NULL);
		ntsClient.NTS_ItemContainersChange = ItemCreator.ChangeItemContainerServerWithoutSend(itemContainersEquipToChange, itemContainersEquipToChangeCount, ntsClient.TimeStamp);
		ntsClient.NTS_ItemContainersSpawn = ItemCreator.TrySpawnItemContainerWithoutSend(itemUnitsToSpawn, npc.NpcMoveController.GetCurrentTerrainBlock(), npc.NTIdentity.OwnerID);


		// In this overload, any type other than 0 equips as ammo.
		if (type == 0) npc.NpcItemUseController.EquipWeapon(itemUnitTemp, ntsClient.TimeStamp);
		else npc.NpcItemUseController.EquipAmmo(itemUnitTemp, ntsClient.TimeStamp);

		buildComponent.BCI.NTRemoveItemFromOtherwhere(ntsClient.SlotIndex, ntsClient.RemoveCount, ntsClient.TimeStamp);

		ItemExplorationManager.RecheckItemUnitSpawn(itemUnitTemp, npc.NpcMoveController.GetCurrentTerrainBlock(), npc.NTIdentity.OwnerID);

		MainManager.NetworkMainManager.NetworkNpcManager.SendCreatureEquipItemServer(ntsClient);

		AudioKeys.Play("aui_colonist_equip", npc.transform.position);
	}



	/// <summary>
	/// Equips from a placed container. Old gear goes into itemUnitsToSpawn first, then the
	/// container change is computed, ItemCreator applies destroy, change and spawn without sending,
	/// the NPC equips, and one packet carrying all three lists goes out.
	/// </summary>
	public void EquipItemContainerWeaponServer(Npc npc, ItemContainer itemContainer, byte type, int equipCount, bool isPlayerCommand) {
		itemContainersEquipToDestroy.Clear();
		itemContainersEquipToChange.Clear();
		itemContainersEquipToChangeCount.Clear();
		itemUnitsToSpawn.Clear();


		NTS_CreatureEquipItem ntsClient;
		ntsClient = new NTS_CreatureEquipItem();
		ntsClient.NTIdentityIDCreature = npc.NTIdentity.ID;
		ntsClient.TimeStamp = NTTimeManager.NTTimeGame;
		ntsClient.Type = type;

		// A pile no larger than equipCount is destroyed; a bigger pile is lowered to what remains.
		// Example: pile 10 with equipCount 4 leaves a pile of 6, while pile 3 with equipCount 4 is
		// destroyed.
		if (itemContainer.ItemSlot.ItemUnit.Count <= equipCount) {
			itemContainersEquipToDestroy.Add(itemContainer);
		} else {
			itemContainersEquipToChange.Add(itemContainer);
			itemContainersEquipToChangeCount.Add(itemContainer.ItemSlot.ItemUnit.Count - equipCount);
		}

		//Spawn old
		//Weapon spawning
		if (itemContainer.ItemSlot.ItemUnit.Item is ItemWeaponMelee && npc.NpcItemUseController.ItemUnitWeapon.IsNull() == false) {
			itemUnitsToSpawn.Add(npc.NpcItemUseController.ItemUnitWeapon);
		} else if (itemContainer.ItemSlot.ItemUnit.Item is ItemBodyArmor && npc.NpcItemUseController.ItemUnitBodyArmor.IsNull() == false) {
			itemUnitsToSpawn.Add(npc.NpcItemUseController.ItemUnitBodyArmor);
		} else if (itemContainer.ItemSlot.ItemUnit.Item is ItemWeaponBlock) {
			if (npc.NpcItemUseController.ItemUnitWeaponBlock.IsNull() == false) itemUnitsToSpawn.Add(npc.NpcItemUseController.ItemUnitWeaponBlock);
			if (npc.NpcItemUseController.ItemUnitWeapon.IsNull() == false && npc.NpcItemUseController.ItemUnitWeapon.Item is ItemWeaponRange) itemUnitsToSpawn.Add(npc.NpcItemUseController.ItemUnitWeapon);
		} else if (itemContainer.ItemSlot.ItemUnit.Item is ItemWeaponRangeThrow) {
			if (npc.NpcItemUseController.ItemUnitWeapon.IsNull() == false && npc.NpcItemUseController.ItemUnitWeapon.Item != itemContainer.ItemSlot.ItemUnit.Item) itemUnitsToSpawn.Add(npc.NpcItemUseController.ItemUnitWeapon);
			if (npc.NpcItemUseController.ItemUnitWeaponBlock.IsNull() == false) itemUnitsToSpawn.Add(npc.NpcItemUseController.ItemUnitWeaponBlock);
		} else if (itemContainer.ItemSlot.ItemUnit.Item is ItemWeaponRange) {
			if (npc.NpcItemUseController.ItemUnitWeapon.IsNull() == false) itemUnitsToSpawn.Add(npc.NpcItemUseController.ItemUnitWeapon);
			if (npc.NpcItemUseController.ItemUnitWeaponBlock.IsNull() == false) itemUnitsToSpawn.Add(npc.NpcItemUseController.ItemUnitWeaponBlock);
		}
		//Ammo Spawning
		if (type == 0 || type == 3 || (type == 1 && npc.NpcItemUseController.AmmoUseController.GetAmmoItem() != itemContainer.ItemSlot.ItemUnit.Item)) {
			bool isBodyArmor = itemContainer.ItemSlot.ItemUnit.Item is ItemBodyArmor;
			if (isBodyArmor == false && npc.NpcItemUseController.AmmoUseController.IsNull() == false) {
				itemUnitsToSpawn.Add(npc.NpcItemUseController.AmmoUseController.GetItemUnitAmmo());
				npc.NpcItemUseController.UnequipAmmo(ntsClient.TimeStamp);
			}
		}


		//WeaponUnit Create
		ItemUnitResource itemUnit = itemContainer.ItemSlot.ItemUnit;
		itemUnit.Count = equipCount;

		// For player commands, each dropped unit loses its related-item relation. The unit is
		// copied out, changed by ref and written back into the list.
		if(isPlayerCommand == true) {
			for(int i = 0; i < itemUnitsToSpawn.Count; i++) {
				ItemUnitResource itemUnitTemp = itemUnitsToSpawn[i];
				ItemFunctions.TryMakeReleatedItemRelationNull(ref itemUnitTemp);
				itemUnitsToSpawn[i] = itemUnitTemp;
			}
		}

		//Count Throw 
		if (itemContainer.ItemSlot.ItemUnit.Item is ItemWeaponRangeThrow && npc.NpcItemUseController.ItemUnitWeapon.IsNull() == false && npc.NpcItemUseController.ItemUnitWeapon.Item == itemContainer.ItemSlot.ItemUnit.Item) {
			// The new unit adds equipCount to the count already held in the NPC's weapon slot.
			itemUnit.Count = npc.NpcItemUseController.ItemUnitWeapon.Count + equipCount;
		}
			// Example of the merge above: holding 5 of a throw weapon and equipping 3 more sends a
			// unit of 8.
			ntsClient.NTS_ItemUnitResource = NTS_ItemUnitResource.ConvertFrom(itemUnit);
		ntsClient.NTS_ItemContainersDestroy = ItemCreator.DestroyItemContainerServerWithoutSend(itemContainersEquipToDestroy, ntsClient.TimeStamp, ItemCreator.DESTROY_TYPE.NULL);
		ntsClient.NTS_ItemContainersChange = ItemCreator.ChangeItemContainerServerWithoutSend(itemContainersEquipToChange, itemContainersEquipToChangeCount, ntsClient.TimeStamp);
		ntsClient.NTS_ItemContainersSpawn = ItemCreator.TrySpawnItemContainerWithoutSend(itemUnitsToSpawn, npc.NpcMoveController.GetCurrentTerrainBlock(), npc.NTIdentity.OwnerID);


		// Here types 0 and 3 both equip as a weapon; every other type equips as ammo.
		if (type == 0 || type == 3) npc.NpcItemUseController.EquipWeapon(itemUnit, ntsClient.TimeStamp);
		else npc.NpcItemUseController.EquipAmmo(itemUnit, ntsClient.TimeStamp);

		MainManager.NetworkMainManager.NetworkNpcManager.SendCreatureEquipItemServer(ntsClient);

		AudioKeys.Play("aui_colonist_equip", npc.transform.position);
	}

	//Equip
	public void EquipItemContainerClient(NTS_CreatureEquipItem nts) {
		// Applies the server's container destroys, changes and spawns before touching the NPC, so
		// the client's containers match the server's when the unit is equipped.
		ItemCreator.DestroyItemContainerClient(nts.NTS_ItemContainersDestroy);
		ItemCreator.ChangeItemContainerClient(nts.NTS_ItemContainersChange);
		ItemCreator.SpawnItemContrainersClient(ref nts.NTS_ItemContainersSpawn);


		Npc npc = NTIdentityManager.GetObjectAs<Npc>(nts.NTIdentityIDCreature);
		ItemUnitResource itemUnit = NTS_ItemUnitResource.ConvertTo(nts.NTS_ItemUnitResource);


		// Repeats the server's ammo rule so the client unloads the same ammo. The dropped ammo
		// itself arrives as a spawned container in the packet.
		if (nts.Type == 0 || nts.Type == 3 || (nts.Type == 1 && npc.NpcItemUseController.AmmoUseController.GetAmmoItem() != itemUnit.Item)) {
			bool isBodyArmor = itemUnit.Item is ItemBodyArmor;
			if (isBodyArmor == false && npc.NpcItemUseController.AmmoUseController.IsNull() == false) {
				npc.NpcItemUseController.UnequipAmmo(nts.TimeStamp);
			}
		}
		if (nts.Type == 0 || nts.Type == 3) npc.NpcItemUseController.EquipWeapon(itemUnit, nts.TimeStamp);
		else npc.NpcItemUseController.EquipAmmo(itemUnit, nts.TimeStamp);

		AudioKeys.Play("aui_colonist_equip", npc.transform.position);

		if (nts.IsEquipFromBuildComponent == true) {
			BuildComponent buildComponent = NTIdentityManager.GetObjectAs<BuildComponent>(nts.NTItendityIDBuildComponent);
			if (buildComponent != null) {
				buildComponent.BCI.NTRemoveItemFromOtherwhere(nts.SlotIndex, nts.RemoveCount, nts.TimeStamp);

				ItemExplorationManager.RecheckItemUnitSpawn(itemUnit, npc.NpcMoveController.GetCurrentTerrainBlock(), npc.NTIdentity.OwnerID);
			}
		}
	}

	/// <summary>
	/// Server-only forced removal of body armor. The armor spawns with aiPlayerID as its owner
	/// rather than the NPC's owner. The packet uses Type 6, which the client handles without
	/// clearing a WFSV flag.
	/// </summary>
	public void TryUnEquipBodyArmorServer(Npc npc, int aiPlayerID) {
		if (NTSettings.IsServer() == false) return;
		if (npc == null) return;
		itemUnitsToSpawn.Clear();

		NTS_CreatureUnequipItem ntsClient;
		ntsClient = new NTS_CreatureUnequipItem();

		if (npc.NpcItemUseController.ItemUnitBodyArmor.IsNull() == true) return;

		ntsClient.NTIdentityIDCreature = npc.NTIdentity.ID;
		ntsClient.Type = 6;
		ntsClient.TimeStamp = NTTimeManager.NTTimeGame;
		itemUnitsToSpawn.Add(npc.NpcItemUseController.ItemUnitBodyArmor);
		// The armor unit is queued before UnEquipBodyArmor empties the slot, so the spawn list
		// holds the dropped unit.
		npc.NpcItemUseController.UnEquipBodyArmor(ntsClient.TimeStamp);

		ntsClient.NTS_ItemContainersSpawn = ItemCreator.TrySpawnItemContainerWithoutSend(itemUnitsToSpawn, npc.NpcMoveController.GetCurrentTerrainBlock(), aiPlayerID);
		MainManager.NetworkMainManager.NetworkNpcManager.SendCreatureUnequipItemServer(ntsClient);
	}

	//Unquip Drop Weapon Ammo
	public void UnequipItemContainerServer(NTS_CreatureUnequipItem ntsClient) {
		// Handles a client's drop request. An immobilized or broken-down NPC, or an empty slot for
		// the requested type, produces an invalid answer that is applied locally and broadcast,
		// which clears the waiting flag the request set. Types 0 and 1 also drop loaded ammo.
		// Types other than 0, 1, 2, 3 and 5 match no branch and send a packet with nothing
		// spawned.
		itemUnitsToSpawn.Clear();


		Npc npc = NTIdentityManager.GetObjectAs<Npc>(ntsClient.NTIdentityIDCreature);
		if(npc == null) return;

		NTS_CreatureUnequipItem ntsServer;
		ntsServer = new NTS_CreatureUnequipItem();
		ntsServer.NTIdentityIDCreature = npc.NTIdentity.ID;
		ntsServer.Type = ntsClient.Type;
		ntsServer.TimeStamp = NTTimeManager.NTTimeGame;
		ntsServer.IsPlayerCommand = ntsClient.IsPlayerCommand;

		NTS_CreatureUnequipItemInvalid ntsInvalid = new NTS_CreatureUnequipItemInvalid {
			NTIdentityIDCreature = ntsServer.NTIdentityIDCreature,
			Type = ntsClient.Type
		}; 
		if (npc.NpcStatusController.IsImmobilized() == true || npc.NpcStatusController.IsInBreakDown() == true) {
			UnequipItemContainerClientInvalid(ntsInvalid);
			MainManager.NetworkMainManager.NetworkNpcManager.SendCreatureUnequipItemInvalidServer(ntsInvalid);
			return;
		}

		// Each branch clears its WFSV flag before checking the slot, so the server clears the flag
		// whether or not the drop goes ahead.
		if (ntsClient.Type == 0) {
			npc.NpcItemUseController.SetWFSVWeapon(false);
			if (npc.NpcItemUseController.ItemUnitWeapon.IsNull() == true) {
				UnequipItemContainerClientInvalid(ntsInvalid);
				MainManager.NetworkMainManager.NetworkNpcManager.SendCreatureUnequipItemInvalidServer(ntsInvalid);
				return;
			}
			itemUnitsToSpawn.Add(npc.NpcItemUseController.ItemUnitWeapon);
			npc.NpcItemUseController.UnEquipWeaponMelee(ntsServer.TimeStamp);
			if (npc.NpcItemUseController.AmmoUseController.IsNull() == false) {
				itemUnitsToSpawn.Add(npc.NpcItemUseController.AmmoUseController.GetItemUnitAmmo());
				npc.NpcItemUseController.UnequipAmmo(ntsServer.TimeStamp);
			}
		} else if (ntsClient.Type == 1) {
			npc.NpcItemUseController.SetWFSVWeapon(false);
			if (npc.NpcItemUseController.ItemUnitWeapon.IsNull() == true) {
				UnequipItemContainerClientInvalid(ntsInvalid);
				MainManager.NetworkMainManager.NetworkNpcManager.SendCreatureUnequipItemInvalidServer(ntsInvalid);
				return;
			}
			itemUnitsToSpawn.Add(npc.NpcItemUseController.ItemUnitWeapon);
			npc.NpcItemUseController.UnEquipWeaponRange(ntsServer.TimeStamp);
			if (npc.NpcItemUseController.AmmoUseController.IsNull() == false) {
				itemUnitsToSpawn.Add(npc.NpcItemUseController.AmmoUseController.GetItemUnitAmmo());
				npc.NpcItemUseController.UnequipAmmo(ntsServer.TimeStamp);
			}
		} else if (ntsClient.Type == 2) {
			npc.NpcItemUseController.SetWFSVBlock(false);
			if (npc.NpcItemUseController.ItemUnitWeaponBlock.IsNull() == true) {
				UnequipItemContainerClientInvalid(ntsInvalid);
				MainManager.NetworkMainManager.NetworkNpcManager.SendCreatureUnequipItemInvalidServer(ntsInvalid);
				return;
			}
			itemUnitsToSpawn.Add(npc.NpcItemUseController.ItemUnitWeaponBlock);
			npc.NpcItemUseController.UnEquipWeaponBlock(ntsServer.TimeStamp);
		} else if (ntsClient.Type == 3) {
			npc.NpcItemUseController.SetWFSVBlock(false);
			if (npc.NpcItemUseController.AmmoUseController.IsNull() == true) {
				UnequipItemContainerClientInvalid(ntsInvalid);
				MainManager.NetworkMainManager.NetworkNpcManager.SendCreatureUnequipItemInvalidServer(ntsInvalid);
				return;
			}
			itemUnitsToSpawn.Add(npc.NpcItemUseController.AmmoUseController.GetItemUnitAmmo());
			npc.NpcItemUseController.UnequipAmmo(ntsServer.TimeStamp);
		} else if (ntsClient.Type == 5) {
			npc.NpcItemUseController.SetWFSVBodyArmor(false);
			if (npc.NpcItemUseController.ItemUnitBodyArmor.IsNull() == true) {
				UnequipItemContainerClientInvalid(ntsInvalid);
				MainManager.NetworkMainManager.NetworkNpcManager.SendCreatureUnequipItemInvalidServer(ntsInvalid);
				return;
			}
			itemUnitsToSpawn.Add(npc.NpcItemUseController.ItemUnitBodyArmor);
			npc.NpcItemUseController.UnEquipBodyArmor(ntsServer.TimeStamp);
		}
		if(ntsServer.IsPlayerCommand == true) {
			for(int i = 0; i < itemUnitsToSpawn.Count; i++) {
				ItemUnitResource itemUnitTemp = itemUnitsToSpawn[i];
				ItemFunctions.TryMakeReleatedItemRelationNull(ref itemUnitTemp);
				itemUnitsToSpawn[i] = itemUnitTemp;
			}
		}
		// Spawned containers take the NPC's owner. The packet carries them so that clients create
		// the same containers.
		ntsServer.NTS_ItemContainersSpawn = ItemCreator.TrySpawnItemContainerWithoutSend(itemUnitsToSpawn, npc.NpcMoveController.GetCurrentTerrainBlock(), npc.NTIdentity.OwnerID);
		MainManager.NetworkMainManager.NetworkNpcManager.SendCreatureUnequipItemServer(ntsServer);
	}

	/// <summary>
	/// Spawns the server's containers, then mirrors the unequip for the packet type and clears the
	/// matching WFSV flag. Type 6 comes from TryUnEquipBodyArmorServer and leaves the flags alone.
	/// </summary>
	public void UnequipItemContainerClient(NTS_CreatureUnequipItem nts) {
		ItemCreator.SpawnItemContrainersClient(ref nts.NTS_ItemContainersSpawn);

		Npc npc = NTIdentityManager.GetObjectAs<Npc>(nts.NTIdentityIDCreature);
		if (nts.Type == 0) {
			npc.NpcItemUseController.UnEquipWeaponMelee(nts.TimeStamp);
			npc.NpcItemUseController.SetWFSVWeapon(false);
			//Unequip Ammo
			if (npc.NpcItemUseController.AmmoUseController.IsNull() == false) npc.NpcItemUseController.UnequipAmmo(nts.TimeStamp);
		} else if (nts.Type == 1) {
			npc.NpcItemUseController.UnEquipWeaponRange(nts.TimeStamp);
			npc.NpcItemUseController.SetWFSVWeapon(false);
			if (npc.NpcItemUseController.AmmoUseController.IsNull() == false) npc.NpcItemUseController.UnequipAmmo(nts.TimeStamp);
		} else if (nts.Type == 2) {
			npc.NpcItemUseController.UnEquipWeaponBlock(nts.TimeStamp);
			npc.NpcItemUseController.SetWFSVBlock(false);
		} else if (nts.Type == 3) {
			npc.NpcItemUseController.UnequipAmmo(nts.TimeStamp);
			npc.NpcItemUseController.SetWFSVBlock(false);
		} else if (nts.Type == 5) {
			npc.NpcItemUseController.UnEquipBodyArmor(nts.TimeStamp);
			npc.NpcItemUseController.SetWFSVBodyArmor(false);
		} else if (nts.Type == 6) {
			npc.NpcItemUseController.UnEquipBodyArmor(nts.TimeStamp);
		}		
	}

	/// <summary>
	/// Clears the waiting flag that a rejected request set: the weapon flag for types 0 and 1, the
	/// body armor flag for type 5, and the block flag for any other type.
	/// </summary>
	public void UnequipItemContainerClientInvalid(NTS_CreatureUnequipItemInvalid nts) {
		Npc npc = NTIdentityManager.GetObjectAs<Npc>(nts.NTIdentityIDCreature);
		if (nts.Type == 0 || nts.Type == 1) {
			npc.NpcItemUseController.SetWFSVWeapon(false);
		} else if(nts.Type == 5) {
			npc.NpcItemUseController.SetWFSVBodyArmor(false);
		} else {
			npc.NpcItemUseController.SetWFSVBlock(false);
		}
		Log.Writeln("Weapon Drop Action Invalid " + npc);
	}

	//SEND WEAPON DROP NT
	public void NTSendDropItemWeaponClient(Npc npc, int slotIndex, bool isPlayerCommand) {
		// Only the main owner may send requests, unless Settings.IS_MAIN_CONTROL_HOSTILE_NPCS lets
		// this side control hostile NPCs as well.
		if (npc.NTIdentity.IsMainOwner() == false && Settings.IS_MAIN_CONTROL_HOSTILE_NPCS == false) return;
		if (npc.NpcStatusController.IsImmobilized() == true || npc.NpcStatusController.IsInBreakDown() == true) return;
		

		if (slotIndex == 0){
			if (npc.NpcItemUseController.IsWFSVWeapon() == true || npc.NpcItemUseController.ItemUnitWeapon.IsNull() == true) return;
			// Setting the WFSV flag before sending blocks repeat requests for this slot until the
			// server's answer clears it.
			npc.NpcItemUseController.SetWFSVWeapon(true);

			if(npc.NpcItemUseController.ItemUnitWeapon.Item is ItemWeaponMelee) {
				// Requests carry an empty spawn array; the server supplies the spawned containers
				// in its answer.
				MainManager.NetworkMainManager.NetworkNpcManager.SendCreatureUnequipItemClient(new NTS_CreatureUnequipItem {
					NTIdentityIDCreature = npc.NTIdentity.ID,
					Type = 0,
					IsPlayerCommand = isPlayerCommand,
					NTS_ItemContainersSpawn = new NTS_ItemContainersSpawn {
						NTS_ItemContainer = new NTS_ItemContainer[0]
					}
				});
			}
			if (npc.NpcItemUseController.ItemUnitWeapon.Item is ItemWeaponRange) {
				MainManager.NetworkMainManager.NetworkNpcManager.SendCreatureUnequipItemClient(new NTS_CreatureUnequipItem {
					NTIdentityIDCreature = npc.NTIdentity.ID,
					Type = 1,
					IsPlayerCommand = isPlayerCommand,
					NTS_ItemContainersSpawn = new NTS_ItemContainersSpawn {
						NTS_ItemContainer = new NTS_ItemContainer[0]
					}
				});
			}
		} else if (slotIndex == 1) {
			// Slot 1 covers both block and ammo. If the NPC holds both, two separate requests are
			// sent.
			if (npc.NpcItemUseController.IsWFSVBlock() == true || (npc.NpcItemUseController.ItemUnitWeaponBlock.IsNull() == true && npc.NpcItemUseController.AmmoUseController.IsNull() == true)) return;

			npc.NpcItemUseController.SetWFSVBlock(true);

			if (npc.NpcItemUseController.ItemUnitWeaponBlock.IsNull() == false) {
				MainManager.NetworkMainManager.NetworkNpcManager.SendCreatureUnequipItemClient(new NTS_CreatureUnequipItem {
					NTIdentityIDCreature = npc.NTIdentity.ID,
					Type = 2,
					IsPlayerCommand = isPlayerCommand,
					NTS_ItemContainersSpawn = new NTS_ItemContainersSpawn {
						NTS_ItemContainer = new NTS_ItemContainer[0]
					}
				});
			}
			if (npc.NpcItemUseController.AmmoUseController.IsNull() == false) {
				MainManager.NetworkMainManager.NetworkNpcManager.SendCreatureUnequipItemClient(new NTS_CreatureUnequipItem {
					NTIdentityIDCreature = npc.NTIdentity.ID,
					Type = 3,
					IsPlayerCommand = isPlayerCommand,
					NTS_ItemContainersSpawn = new NTS_ItemContainersSpawn {
						NTS_ItemContainer = new NTS_ItemContainer[0]
					}
				});
			}
		} else if (slotIndex == 2) {
			if (npc.NpcItemUseController.IsWFSVBlock() == true || npc.NpcItemUseController.ItemUnitBodyArmor.IsNull() == true) return;
			npc.NpcItemUseController.SetWFSVBodyArmor(true);

			if (npc.NpcItemUseController.ItemUnitBodyArmor.Item is ItemBodyArmor) {
				MainManager.NetworkMainManager.NetworkNpcManager.SendCreatureUnequipItemClient(new NTS_CreatureUnequipItem {
					NTIdentityIDCreature = npc.NTIdentity.ID,
					Type = 5,
					IsPlayerCommand = isPlayerCommand,
					NTS_ItemContainersSpawn = new NTS_ItemContainersSpawn {
						NTS_ItemContainer = new NTS_ItemContainer[0]
					}
				});
			}
		}
	}



	/// <summary>
	/// Builds a dead creature's drop set without sending it. It always includes the creature
	/// itself, as one unit referencing it. For an Npc it adds the weapon unless
	/// IsDestroyedOnNpcDrop, the block, non-empty ammo and, when isDropCurrency is set, any
	/// non-zero currency. An Animal adds its after-death items only when isDropCurrency is set.
	/// </summary>
	public NTS_ItemContainersSpawn CreateItemContainersDeadCreature(Creature creature, TerrainBlock terrainBlock, int ownerID, bool isDropCurrency) {
		itemUnitsToSpawn.Clear();
		itemUnitsToSpawn.Add(ItemUnitResource.NewItemUnitResource(creature.ItemCreature, 1, creature,default));
		if(creature is Npc) {
			Npc npc = (Npc)creature;
			//Weapon spawning
			if (npc.NpcItemUseController.ItemUnitWeapon.IsNull() == false && npc.NpcItemUseController.ItemUnitWeapon.IsDestroyedOnNpcDrop() == false) itemUnitsToSpawn.Add(npc.NpcItemUseController.ItemUnitWeapon);

			if (npc.NpcItemUseController.ItemUnitWeaponBlock.IsNull() == false) itemUnitsToSpawn.Add(npc.NpcItemUseController.ItemUnitWeaponBlock);
			if (npc.NpcItemUseController.AmmoUseController.IsNull() == false) {
				ItemUnitResource itemunitAmmo = npc.NpcItemUseController.AmmoUseController.GetItemUnitAmmo();
				if (itemunitAmmo.IsNullOrZero() == false)
					itemUnitsToSpawn.Add(itemunitAmmo);
			}
			//Currency spawning
			int currency = npc.NpcTradeController.GetCurrencyDroppedWhenKilled();
			if (isDropCurrency == true && currency != 0) itemUnitsToSpawn.Add(ItemUnitResource.NewItemUnitResource(ItemDataBase.GetItemCurrency(), currency, null,default));
		} else if (creature is Animal && isDropCurrency == true) {
			//Create items from animal
			AIIF.TryCreateItemsAfterDie(creature, itemUnitsToSpawn);
		}

		// The creature's CSP block is removed while the containers are placed and added back
		// afterwards, so placement runs without it.
		CreatureStaticPositionController cspController = Creature.TryGetStaticPositionControllerOfCreature(creature);
		if (cspController != null) {
			cspController.RemoveCSPBlock();
		}
		NTS_ItemContainersSpawn nts = ItemCreator.TrySpawnItemContainerWithoutSend(itemUnitsToSpawn, terrainBlock, ownerID);
		if (cspController != null) {
			cspController.AddCSPBlock();
		}

		return nts;
	}

	/// <summary>
	/// Drops loot only, without the body or gear. Unlike the full drop, an Animal's items are
	/// created regardless of any currency flag.
	/// </summary>
	public NTS_ItemContainersSpawn CreateItemContainersDeadCreatureCurrencyOnly(Creature creature, TerrainBlock terrainBlock, int ownerID) {
		itemUnitsToSpawn.Clear();
		if (creature is Npc) {
			Npc npc = (Npc)creature;
			//Currency spawning
			int currency = npc.NpcTradeController.GetCurrencyDroppedWhenKilled();
			if (currency != 0) itemUnitsToSpawn.Add(ItemUnitResource.NewItemUnitResource(ItemDataBase.GetItemCurrency(), currency, null, default));
		} else if (creature is Animal) {
			AIIF.TryCreateItemsAfterDie(creature, itemUnitsToSpawn);
		}
		NTS_ItemContainersSpawn nts = ItemCreator.TrySpawnItemContainerWithoutSend(itemUnitsToSpawn, terrainBlock, ownerID);
		return nts;
	}

	/// <summary>
	/// Drops the body with its weapon and block, but no ammo or currency. It spawns through
	/// TrySpawnItemUnitServer instead of returning a packet.
	/// </summary>
	public void CreateItemContainersImmobilzedFromBedCreature(Creature creature, TerrainBlock terrainBlock, int ownerID) {
		itemUnitsToSpawn.Clear();
		itemUnitsToSpawn.Add(ItemUnitResource.NewItemUnitResource(creature.ItemCreature, 1, creature,default));
		if (creature is Npc) {
			Npc npc = (Npc)creature;
			//Weapon spawning
			if (npc.NpcItemUseController.ItemUnitWeapon.IsNull() == false) itemUnitsToSpawn.Add(npc.NpcItemUseController.ItemUnitWeapon);
			if (npc.NpcItemUseController.ItemUnitWeaponBlock.IsNull() == false) itemUnitsToSpawn.Add(npc.NpcItemUseController.ItemUnitWeaponBlock);
		}
		ItemCreator.TrySpawnItemUnitServer(itemUnitsToSpawn, terrainBlock, ownerID);
	}




	/// <summary>
	/// Static scratch lists. GetItemContainersZoneRemove returns the first one, so its result is
	/// shared by every caller.
	/// </summary>
	private static List<ItemContainer> itemContainersZoneRemove = new List<ItemContainer>();
	private static List<ItemContainer> itemContainersZoneRemoveList = new List<ItemContainer>();


	//GET TERRAIN ZONE SLOTS
	public static bool IsZoneRemoveValid(ItemResource item, int count, int aiPlayerID) {
		// Compares count with the total of item held in aiPlayerID's zones, as counted by
		// TerrainZoneItems.GetCountOfItemValuesTotal.
		return count <= TerrainZoneItems.GetCountOfItemValuesTotal(item, aiPlayerID);
	}

	/// <summary>
	/// Returns null when the zones cannot cover count, even though the shared list then holds the
	/// partial selection.
	/// </summary>
	public static List<ItemContainer> GetItemContainersZoneRemove(ItemResource item, byte quality, int count, int aiPlayerID) {
		itemContainersZoneRemove.Clear();
		bool res = GetItemContainersZoneRemove(itemContainersZoneRemove, item, quality, count, aiPlayerID);
		if (res == true) return itemContainersZoneRemove;
		return null;
	}

	/// <summary>
	/// Collects zone-stored piles of item whose quality passes, sorts unlocked piles first, and
	/// adds piles until their total reaches count. Example: unlocked piles of 3 and 2 plus a locked
	/// 4, with count 5, take the two unlocked piles and return true. With count 10, all three are
	/// added, the total reaches only 9, and the method returns false.
	/// </summary>
	public static bool GetItemContainersZoneRemove(List<ItemContainer> itemContainersZoneRemove, ItemResource item, byte quality, int count, int aiPlayerID) {
		itemContainersZoneRemoveList.Clear();
		foreach (TerrainZoneItems terrainItemZone in MainManager.TerrainZoneManager.TerrainZonesItems) {
			if (terrainItemZone.NTIdentity.OwnerID != aiPlayerID) continue;

			foreach (KeyValuePair<TerrainBlock, TerrainZoneSlot> pair in terrainItemZone.TerrainBlockZoneAreaDict) {
				// Slots of item zones are cast to TerrainZoneItemSlot; a slot of any other type
				// would throw InvalidCastException.
				TerrainZoneItemSlot terrainZoneItemSlot = (TerrainZoneItemSlot)pair.Value;
				if (terrainZoneItemSlot.ItemContainer != null && terrainZoneItemSlot.ItemContainer.ItemSlot.ItemUnit.Item == item) {
					if (ItemQualityManager.IsQualityItemInRangeINVALID(terrainZoneItemSlot.ItemContainer.ItemSlot.ItemUnit, quality) == false) itemContainersZoneRemoveList.Add(terrainZoneItemSlot.ItemContainer);
				}
			}
		}

		// false sorts before true, so unlocked piles come first. List.Sort is not stable, so the
		// order inside each group is not preserved.
		itemContainersZoneRemoveList.Sort((x, y) => x.IsLocked().CompareTo(y.IsLocked()));

		int countItemContainer = 0;
		foreach (ItemContainer itemContainer in itemContainersZoneRemoveList) {
			itemContainersZoneRemove.Add(itemContainer);
			countItemContainer += itemContainer.ItemSlot.ItemUnit.Count;
			if (countItemContainer >= count) return true;
		}

		return false;
	}







	
	//Item Container OVERTAKE
	//This is wfsv only - for fast looking
	//Not send to Clients
	private static HashSet<int> ItemsWFSVOverTake = new HashSet<int>();
	/// <summary>
	/// True while this side has sent an overtake request for the container and no answer has
	/// arrived yet.
	/// </summary>
	public static bool IsItemContainerOverTakeWFSV(ItemContainer itemContainer) {
		return (itemContainer != null && ItemsWFSVOverTake.Contains(itemContainer.NTIdentity.ID));
	}

	/// <summary>
	/// Asks for the main owner to take over the container. The ID is remembered locally, so the
	/// request goes out only once until the server's answer, valid or invalid, removes it.
	/// </summary>
	public static void TrySendOverTakeItemContainerClient(ItemContainer itemContainer) {
		if (itemContainer == null) return;
		if (AIPlayerManager.IsItemOvertakeAllowed(NTSettings.MAIN_OWNER_ID, itemContainer.NTIdentity.OwnerID) == false) return;

		if (ItemsWFSVOverTake.Contains(itemContainer.NTIdentity.ID)) return;
		ItemsWFSVOverTake.Add(itemContainer.NTIdentity.ID);

		NTS_ItemContainerOverTake nts = new NTS_ItemContainerOverTake {
			NTIdentidyItemContainer = itemContainer.NTIdentity.ID,
			OwnerID = NTSettings.MAIN_OWNER_ID
		};

		NetworkItemManager.SendItemContainerOvertakeClient(nts);
	}

	/// <summary>
	/// Server check: the container must exist, the requesting owner must be allowed to take it, and
	/// it must not be locked. A valid request is applied on the server and the same packet is
	/// broadcast with IsValid true; a failing request goes out through SendInvalidServer.
	/// </summary>
	public static void NTTryOverTakeItemContainerServer(NTS_ItemContainerOverTake nts) {
		nts.IsValid = true;

		ItemContainer itemContainer = NTIdentityManager.GetObjectAs<ItemContainer>(nts.NTIdentidyItemContainer);
		if (itemContainer == null) {
			SendInvalidServer(nts, NTS_ItemContainerOverTake.TYPE_INVALID_NOT_EXISTING);
			return;
		}
		if (AIPlayerManager.IsItemOvertakeAllowed(nts.OwnerID, itemContainer.NTIdentity.OwnerID) == false) {
			SendInvalidServer(nts, NTS_ItemContainerOverTake.TYPE_INVALID_WRONG_OWNER);
			return;
		}
		if (itemContainer.IsLocked() == true) {
			SendInvalidServer(nts, NTS_ItemContainerOverTake.TYPE_INVALID_LOCKED);
			return;
		}
		NTTryOverTakeItemContainer(nts);
		NetworkItemManager.SendItemContainerOvertakeServer(nts);
	}

	/// <summary>
	/// Marks the packet invalid with its reason, runs the invalid handling locally and broadcasts
	/// it, so the requester's pending ID is released.
	/// </summary>
	private static void SendInvalidServer(NTS_ItemContainerOverTake nts, byte typeInvalid) {
		nts.IsValid = false;
		nts.TypeInvalid = typeInvalid;

		NTTryOverTakeInvalidAction(nts);

		NetworkItemManager.SendItemContainerOvertakeServer(nts);
	}

	public static void NTTryOverTakeItemContainerClient(NTS_ItemContainerOverTake nts) {
		if (nts.IsValid == false) {
			NTTryOverTakeInvalidAction(nts);
			return;
		}

		NTTryOverTakeItemContainer(nts);
	}

	/// <summary>
	/// Removes the pending ID and moves ownership to nts.OwnerID. It then refreshes each view that
	/// shows the owner: the count icon, the item info menu, item exploration, and player NPC state
	/// for both the referenced creature and the container.
	/// </summary>
	public static void NTTryOverTakeItemContainer(NTS_ItemContainerOverTake nts) {
		ItemsWFSVOverTake.Remove(nts.NTIdentidyItemContainer);

		ItemContainer itemContainer = NTIdentityManager.GetObjectAs<ItemContainer>(nts.NTIdentidyItemContainer);
		itemContainer.NTIdentity.ResetOwnerID(nts.OwnerID);
		itemContainer.ItemSlot.UIIconItemCountPanelScript.OwnerID = nts.OwnerID;
		itemContainer.ItemSlot.UIIconItemCountPanelScript.ReInit();

		MainManager.UIManager.UIMainActionMenusPanelScript.UIItemInfoMenuPanelScript.TryReInitFromItemContainer(itemContainer);
		ItemExplorationManager.RecheckItemContainerSpawn(itemContainer);

		PlayerNpcController.TryReInitExistingCreatureS(itemContainer.ItemSlot.ItemUnit.ReferencedObject);
		PlayerNpcController.TryReInitExistingItemContainerS(itemContainer);
	}

	/// <summary>
	/// Releases the pending ID and refreshes the item info menu. The container can be missing when
	/// the reason is TYPE_INVALID_NOT_EXISTING.
	/// </summary>
	private static void NTTryOverTakeInvalidAction(NTS_ItemContainerOverTake nts) {
		ItemsWFSVOverTake.Remove(nts.NTIdentidyItemContainer);

		ItemContainer itemContainer = NTIdentityManager.GetObjectAs<ItemContainer>(nts.NTIdentidyItemContainer);
		MainManager.UIManager.UIMainActionMenusPanelScript.UIItemInfoMenuPanelScript.TryReInitFromItemContainer(itemContainer);

		if (nts.TypeInvalid == NTS_ItemContainerOverTake.TYPE_INVALID_NOT_EXISTING) Log.Writeln(Log.NTERR, "Overtake invalid (not existing) : " + nts.NTIdentidyItemContainer + " | " + nts.OwnerID);
		if (nts.TypeInvalid == NTS_ItemContainerOverTake.TYPE_INVALID_WRONG_OWNER) Log.Writeln(Log.NTERR, "Overtake invalid (wrong owner) : " + nts.NTIdentidyItemContainer + " | " + nts.OwnerID);
		if (nts.TypeInvalid == NTS_ItemContainerOverTake.TYPE_INVALID_LOCKED) Log.Writeln(Log.NTERR, "Overtake invalid (is locked) : " + nts.NTIdentidyItemContainer + " | " + nts.OwnerID);
	}

	/// <summary>
	/// Matches keys exactly and case-sensitively; unknown keys give NULL, and no key maps to NEVER
	/// here.
	/// </summary>
	public static DECAY_PLACE_TYPE GetDecayPlaceType(string key) {
		if (key == "itemzone") return DECAY_PLACE_TYPE.ITEMZONE;
		if (key == "always") return DECAY_PLACE_TYPE.ALWAYS;
		if (key == "room") return DECAY_PLACE_TYPE.ROOM;
		if (key == "temperature") return DECAY_PLACE_TYPE.TEMPERATURE;
		return DECAY_PLACE_TYPE.NULL;
	}

	/// <summary>
	/// Unknown keys fall back to ROT, so an unknown key and "rot" give the same result.
	/// </summary>
	public static DECAY_ROT_TYPE GetDecayRotType(string key) {
		if (key == "rot") return DECAY_ROT_TYPE.ROT;
		if (key == "decompose") return DECAY_ROT_TYPE.DECOMPOSE;
		if (key == "spoil") return DECAY_ROT_TYPE.SPOIL;
		if (key == "decay") return DECAY_ROT_TYPE.DECAY;
		if (key == "skeleton") return DECAY_ROT_TYPE.SKELETON;
		return DECAY_ROT_TYPE.ROT;
	}

}
