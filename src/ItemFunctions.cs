/*
 * Static helpers for items: resource-type parsing and localized names, a cache of background icons
 * per resource type, checks on item classes, and the relation and transport markers kept as bytes
 * in an item unit's Status. A relation links an item to a creature, a quest controller, a quest
 * item or a player NPC's remembered weapon or block ID. Player relations stay valid only while a
 * living NPC still holds that ID. The client toggles a container's transport type, writes it
 * locally and queues a network state update carrying the previous value.
 * NTChangeItemContainerTransportTypeForbid applies such an update, and on the server
 * NTChangeItemContainerJobCheckServer ends jobs on containers that became forbidden or were
 * quest-marked before.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public static class ItemFunctions
{
	/// <summary>
	/// Stored as a byte in Status.RelatedControllerType, so the order matters: NULL is 0 (no
	/// relation), AIQUEST_ITEM is checked as 3 and CREATURE_PLAYER as 4 elsewhere in this class.
	/// </summary>
	public enum ITEM_RELATEDCONTROLLER_TYPE
	{
		NULL,
		CREATURE,
		AIQUEST_CONTROLLER,
		AIQUEST_ITEM,
		CREATURE_PLAYER
	}

	public enum ITEM_RESOURCE_TYPE
	{
		NULL,
		RESOURCE,
		MATERIAL,
		FOOD,
		WEAPON,
		AMMO,
		SPECIAL,
		CORPSE,
		QUEST,
		RESOURCE_UP,
		RESOURCE_DOWN
	}

	/// <summary>
	/// Stored as a byte in Status.TransportType; DEFAULT must stay 0 because
	/// TryRemoveItemContainerPriority writes a literal 0.
	/// </summary>
	public enum ITEM_TRANSPORT_TYPE
	{
		DEFAULT,
		FORBIDDEN,
		PRIORITY,
		FORBIDDEN_PRISONER,
		QUESTMARKED
	}

	public enum WEAPON_SEARCH_TYPE
	{
		ALL,
		MELEE,
		BLOCK,
		RANGE
	}

	/// <summary>
	/// Filled by LoadBackItemTypes and read by GetBackItemTypes.
	/// </summary>
	private static Dictionary<ITEM_RESOURCE_TYPE, Sprite> ItemResourceTypeIconsBack = new Dictionary<ITEM_RESOURCE_TYPE, Sprite>();

	/// <summary>
	/// Upper-cases the key and parses it as an enum name, so "food" gives FOOD. Any failure, such
	/// as an unknown name or a null key, yields NULL.
	/// </summary>
	public static ITEM_RESOURCE_TYPE GetItemResourceTypeFromKey(string key)
	{
		try
		{
			return (ITEM_RESOURCE_TYPE)Enum.Parse(typeof(ITEM_RESOURCE_TYPE), key.ToUpperInvariant());
		}
		catch
		{
			return ITEM_RESOURCE_TYPE.NULL;
		}
	}

	/// <summary>
	/// The localization key comes from the lowercased enum name, e.g. RESOURCE_UP gives
	/// "ui_ingame_resource_type_resource_up".
	/// </summary>
	public static string GetItemResourceTypeName(ITEM_RESOURCE_TYPE i)
	{
		return LanguageManager.GetEntry("ui_ingame_resource_type_" + i.ToString().ToLower());
	}

	/// <summary>
	/// Only CORPSE gets a suffix in parentheses: the decomposing label when isSpecial is true, the
	/// fresh label otherwise.
	/// </summary>
	public static string GetItemResourceTypeNameSpecial(ITEM_RESOURCE_TYPE i, bool isSpecial)
	{
		if (i == ITEM_RESOURCE_TYPE.CORPSE)
		{
			return LanguageManager.GetEntry("ui_ingame_resource_type_" + i.ToString().ToLower()) + " (" + LanguageManager.GetEntry(isSpecial ? "ui_ingame_resource_special_corpse_end_decomposing" : "ui_ingame_resource_special_corpse_end_fresh") + ")";
		}
		return LanguageManager.GetEntry("ui_ingame_resource_type_" + i.ToString().ToLower());
	}

	/// <summary>
	/// Dictionary.Add throws on a repeated type. Keys that fail to parse all map to NULL, so a
	/// second such key also throws.
	/// </summary>
	public static void LoadBackItemTypes(string key, Sprite sprite)
	{
		ItemResourceTypeIconsBack.Add(GetItemResourceTypeFromKey(key), sprite);
	}

	/// <summary>
	/// Returns null for types whose sprite was never loaded.
	/// </summary>
	public static Sprite GetBackItemTypes(ITEM_RESOURCE_TYPE itemResourceType)
	{
		if (!ItemResourceTypeIconsBack.ContainsKey(itemResourceType))
		{
			return null;
		}
		return ItemResourceTypeIconsBack[itemResourceType];
	}

	/// <summary>
	/// Stores the type and an ID read from referencedObject, which must match the type. CREATURE
	/// uses the creature's network identity ID, the quest types use their own ID, and
	/// CREATURE_PLAYER expects a boxed int. NULL leaves the unit unchanged.
	/// </summary>
	public static void LinkReleationType(ref ItemUnitResource itemUnit, ITEM_RELATEDCONTROLLER_TYPE type, object referencedObject)
	{
		if (type != 0)
		{
			if (type == ITEM_RELATEDCONTROLLER_TYPE.CREATURE)
			{
				itemUnit.Status.RelatedControllerType = (byte)type;
				Creature creature = referencedObject as Creature;
				itemUnit.Status.RelatedControllerTypeID = creature.NTIdentity.ID;
			}
			else if (type == ITEM_RELATEDCONTROLLER_TYPE.AIQUEST_CONTROLLER)
			{
				itemUnit.Status.RelatedControllerType = (byte)type;
				AIQuestController questController = referencedObject as AIQuestController;
				itemUnit.Status.RelatedControllerTypeID = questController.ID;
			}
			else if (type == ITEM_RELATEDCONTROLLER_TYPE.AIQUEST_ITEM)
			{
				itemUnit.Status.RelatedControllerType = (byte)type;
				AIQuestItemIconLink questItemIconLink = referencedObject as AIQuestItemIconLink;
				itemUnit.Status.RelatedControllerTypeID = questItemIconLink.ID;
			}
			else if (type == ITEM_RELATEDCONTROLLER_TYPE.CREATURE_PLAYER)
			{
				itemUnit.Status.RelatedControllerType = (byte)type;
				itemUnit.Status.RelatedControllerTypeID = (int)referencedObject;
			}
		}
	}

	public static bool IsRelatedItem(ItemUnitResource itemUnit)
	{
		return itemUnit.Status.RelatedControllerType != 0;
	}

	/// <summary>
	/// Only CREATURE_PLAYER relations (4) are checked. They stay valid while some NPC that is
	/// neither destroyed nor dead remembers the ID as its weapon or block ID. Otherwise the
	/// relation is cleared through the ref parameter and false is returned. Every other relation
	/// returns true untouched.
	/// </summary>
	public static bool CheckIfReleatedItemAddIsValid(ref ItemUnitResource itemUnit)
	{
		if (itemUnit.Status.RelatedControllerType == 4)
		{
			int relatedControllerTypeID = itemUnit.Status.RelatedControllerTypeID;
			foreach (Npc npc in NpcManager.Npcs)
			{
				if (!npc.NpcStatusController.IsDestroyed && (!npc.NpcStatusController.IsDead() && (npc.NpcItemUseController.CurrentRememberIDWeapon == relatedControllerTypeID || npc.NpcItemUseController.CurrentRememberIDBlock == relatedControllerTypeID)))
				{
					return true;
				}
			}
			itemUnit.Status.RelatedControllerType = 0;
			itemUnit.Status.RelatedControllerTypeID = 0;
			return false;
		}
		return true;
	}

	/// <summary>
	/// Clears only CREATURE_PLAYER relations; creature and quest relations are kept.
	/// </summary>
	public static void TryMakeReleatedItemRelationNull(ref ItemUnitResource itemUnit)
	{
		if (itemUnit.Status.RelatedControllerType == 4)
		{
			itemUnit.Status.RelatedControllerType = 0;
			itemUnit.Status.RelatedControllerTypeID = 0;
		}
	}

	/// <summary>
	/// Acts only for NPCs controlled by a player. The post-increment gives NPC and item the
	/// counter's current value and advances it: counter 7 gives both 7 and leaves 8. Weapon and
	/// block share one counter, so their IDs never coincide. CheckIfReleatedItemAddIsValid later
	/// matches these IDs.
	/// </summary>
	public static void TrySetCreatureReleationOnItemUnit(Npc npc, ref ItemUnitResource itemUnit, bool isWeapon)
	{
		if (!(npc == null) && npc.NTIdentity.GetAIPlayer().IsPlayer)
		{
			itemUnit.Status.RelatedControllerType = 4;
			if (isWeapon)
			{
				npc.NpcItemUseController.CurrentRememberIDWeapon = AINpcManager.ITEM_REMEMBER_ID_WEAPON++;
				itemUnit.Status.RelatedControllerTypeID = npc.NpcItemUseController.CurrentRememberIDWeapon;
			}
			else
			{
				npc.NpcItemUseController.CurrentRememberIDBlock = AINpcManager.ITEM_REMEMBER_ID_WEAPON++;
				itemUnit.Status.RelatedControllerTypeID = npc.NpcItemUseController.CurrentRememberIDBlock;
			}
		}
	}

	public static bool IsItemUnitAIQuestItem(ItemUnitResource itemUnit)
	{
		if (itemUnit.Status.RelatedControllerType == 3)
		{
			return true;
		}
		return false;
	}

	/// <summary>
	/// Returns the main quest taker of the quest controller behind the stored quest item ID, or -1
	/// when the link or its controller is missing.
	/// </summary>
	public static int GetAIQuestItemAIPlayerID(ItemUnitResource itemUnit)
	{
		AIQuestItemIconLink questItemIconLink = AIQuestManager.GetAIQuestItemIconLinkByID(itemUnit.Status.RelatedControllerTypeID);
		Log.Writeln("A " + questItemIconLink);
		if (questItemIconLink != null && questItemIconLink.AIQuestController != null)
		{
			Log.Writeln("A2 " + questItemIconLink.AIQuestController.GetMainQuestTaker());
			return questItemIconLink.AIQuestController.GetMainQuestTaker();
		}
		return -1;
	}

	/// <summary>
	/// FORBIDDEN, FORBIDDEN_PRISONER and QUESTMARKED all count as forbidden; DEFAULT and PRIORITY
	/// do not.
	/// </summary>
	public static bool IsTransportTypeForbiddenAll(byte type)
	{
		ITEM_TRANSPORT_TYPE transportType = (ITEM_TRANSPORT_TYPE)type;
		if (transportType != ITEM_TRANSPORT_TYPE.FORBIDDEN && transportType != ItemFunctions.ITEM_TRANSPORT_TYPE.FORBIDDEN_PRISONER)
		{
			return transportType == ItemFunctions.ITEM_TRANSPORT_TYPE.QUESTMARKED;
		}
		return true;
	}

	public static bool IsTransportTypePriority(byte type)
	{
		return (ITEM_TRANSPORT_TYPE)type == ITEM_TRANSPORT_TYPE.PRIORITY;
	}

	/// <summary>
	/// Works as a toggle. Asking for the current type resets to DEFAULT, and FORBIDDEN on a
	/// prisoner-forbidden item also resets. For example, PRIORITY then FORBIDDEN gives FORBIDDEN,
	/// and FORBIDDEN again gives DEFAULT. Requests for DEFAULT or FORBIDDEN_PRISONER fall through
	/// to DEFAULT. A quest mark that is not allowed returns with no change and no update.
	/// </summary>
	public static void NTChangeItemContainerTransportTypeForbidClient(ItemContainer itemContainer, ITEM_TRANSPORT_TYPE typeValue)
	{
		if (typeValue == ITEM_TRANSPORT_TYPE.QUESTMARKED && !AIQuestManager.CheckItemContainerQuestMarkAllowed(itemContainer))
		{
			return;
		}
		ITEM_TRANSPORT_TYPE currentType = (ITEM_TRANSPORT_TYPE)itemContainer.ItemSlot.ItemUnit.Status.TransportType;
		ITEM_TRANSPORT_TYPE newType = ITEM_TRANSPORT_TYPE.DEFAULT;
		if (typeValue == ITEM_TRANSPORT_TYPE.FORBIDDEN)
		{
			if (currentType == ITEM_TRANSPORT_TYPE.FORBIDDEN_PRISONER)
			{
				newType = ITEM_TRANSPORT_TYPE.DEFAULT;
			}
			else if (currentType == typeValue)
			{
				newType = ITEM_TRANSPORT_TYPE.DEFAULT;
			}
			else
			{
				newType = ITEM_TRANSPORT_TYPE.FORBIDDEN;
			}
		}
		else if (typeValue == ITEM_TRANSPORT_TYPE.PRIORITY)
		{
			if (currentType == typeValue)
			{
				newType = ITEM_TRANSPORT_TYPE.DEFAULT;
			}
			else
			{
				newType = ITEM_TRANSPORT_TYPE.PRIORITY;
			}
		}
		else if (typeValue == ITEM_TRANSPORT_TYPE.QUESTMARKED)
		{
			if (currentType == typeValue)
			{
				newType = ITEM_TRANSPORT_TYPE.DEFAULT;
			}
			else
			{
				newType = ITEM_TRANSPORT_TYPE.QUESTMARKED;
			}
		}
		// Captured before the overwrite so the update can carry the old value; the server check
		// uses it to catch containers that were quest-marked.
		byte typeBefore = itemContainer.ItemSlot.ItemUnit.Status.TransportType;
		itemContainer.ItemSlot.ItemUnit.Status.TransportType = (byte)newType;
		NTS_StateUpdateItemContainerTransportType nts = new NTS_StateUpdateItemContainerTransportType
		{
			NTIdentityIDItemContainer = itemContainer.NTIdentity.ID,
			Type = itemContainer.ItemSlot.ItemUnit.Status.TransportType,
			TypeBefore = typeBefore
		};
		MainManager.NetworkMainManager.NetworkStateUpdateManager.NTStateUpdateContollerItemContainerTransportType.AddStateUpdate(itemContainer.NTIdentity.ID, nts);
		itemContainer.UpdateUI();
	}

	/// <summary>
	/// A container ID of -1 with ResetAllQuestMarked set marks a bulk reset for one AI player. The
	/// local clear runs before the update is queued under key -1.
	/// </summary>
	public static void NTChangeItemContainerTransportTypeQuestMarkedClient(int aiPlayerIDQuestMarked)
	{
		NTS_StateUpdateItemContainerTransportType nts = new NTS_StateUpdateItemContainerTransportType
		{
			NTIdentityIDItemContainer = -1,
			Type = 0,
			TypeBefore = 0,
			ResetAllQuestMarked = true,
			AIPlayerIDQuestMarked = aiPlayerIDQuestMarked
		};
		NTChangeAllItemContainersQuestMarked(nts.AIPlayerIDQuestMarked);
		MainManager.NetworkMainManager.NetworkStateUpdateManager.NTStateUpdateContollerItemContainerTransportType.AddStateUpdate(-1, nts);
	}

	public static void NTChangeAllItemContainersQuestMarked(int aiPlayerID)
	{
		// Quest-marked containers go back to DEFAULT.
		byte questMarkedType = (byte)ITEM_TRANSPORT_TYPE.QUESTMARKED;
		foreach (KeyValuePair<TerrainBlock, ItemContainer> itemContainer in MainManager.ItemContainerManager.itemContainers)
		{
			// The empty-item check comes first, so Status is read only from containers holding an
			// item.
			if (!itemContainer.Value.ItemSlot.ItemUnit.IsNull() && itemContainer.Value.NTIdentity.OwnerID == aiPlayerID && itemContainer.Value.ItemSlot.ItemUnit.Status.TransportType == questMarkedType)
			{
				itemContainer.Value.ItemSlot.ItemUnit.Status.TransportType = (byte)ITEM_TRANSPORT_TYPE.DEFAULT;
				itemContainer.Value.UpdateUI();
			}
		}
	}

	/// <summary>
	/// A reset message goes to the bulk clear. Otherwise the received Type is written as is, with
	/// no toggling, and a container that no longer resolves is ignored.
	/// </summary>
	public static void NTChangeItemContainerTransportTypeForbid(NTS_StateUpdateItemContainerTransportType nts)
	{
		if (nts.ResetAllQuestMarked)
		{
			NTChangeAllItemContainersQuestMarked(nts.AIPlayerIDQuestMarked);
			return;
		}
		ItemContainer itemContainer = NTIdentityManager.GetObjectAs<ItemContainer>(nts.NTIdentityIDItemContainer);
		if (!(itemContainer == null))
		{
			itemContainer.ItemSlot.ItemUnit.Status.TransportType = nts.Type;
			itemContainer.UpdateUI();
		}
	}

	/// <summary>
	/// Reset-all messages and unknown containers are skipped. Under multi-lock every locking NPC is
	/// checked, otherwise only the single locked object. An NPC's job ends unless its consume job's
	/// collector ignores forbids.
	/// </summary>
	public static void NTChangeItemContainerJobCheckServer(NTS_StateUpdateItemContainerTransportType nts)
	{
		if (nts.ResetAllQuestMarked)
		{
			return;
		}
		ItemContainer itemContainer = NTIdentityManager.GetObjectAs<ItemContainer>(nts.NTIdentityIDItemContainer);
		if (itemContainer == null)
		{
			return;
		}
		ITEM_TRANSPORT_TYPE currentType = (ITEM_TRANSPORT_TYPE)itemContainer.ItemSlot.ItemUnit.Status.TransportType;
		ITEM_TRANSPORT_TYPE typeBefore = (ITEM_TRANSPORT_TYPE)nts.TypeBefore;
		if (currentType == ITEM_TRANSPORT_TYPE.FORBIDDEN || currentType == ITEM_TRANSPORT_TYPE.FORBIDDEN_PRISONER || currentType == ItemFunctions.ITEM_TRANSPORT_TYPE.QUESTMARKED || typeBefore == ItemFunctions.ITEM_TRANSPORT_TYPE.QUESTMARKED)
		{
			if (itemContainer.IsUsingMultiLock())
			{
				List<object> referencedObjects = itemContainer.ItemContainerMultiLock.GetReferencedObjects();
				foreach (object referencedObject in referencedObjects)
				{
					Npc npcLocked = referencedObject as Npc;
					if (npcLocked != null)
					{
						ItemContainerCollector collector = GetItemContainerCollectorOfJob(npcLocked);
						if (collector == null || !collector.IsIgnoreForbid)
						{
							NpcJobManager.FinishJobServer(npcLocked, JobBase.JOB_FINISHREASON_FORBIDDEN);
						}
					}
				}
				// Returning here keeps the single-lock path from running for multi-locked
				// containers.
				return;
			}
			Npc npc = itemContainer.GetLockedObject() as Npc;
			if (npc != null)
			{
				ItemContainerCollector collector = GetItemContainerCollectorOfJob(npc);
				if (collector == null || !collector.IsIgnoreForbid)
				{
					NpcJobManager.FinishJobServer(npc, JobBase.JOB_FINISHREASON_FORBIDDEN);
				}
			}
		}
	}

	public static void TryReInitItemContainerTransporTypeUIMenus(ItemContainer itemContainer)
	{
		PlayerNpcController.TryReInitExistingCreatureS(itemContainer.ItemSlot.ItemUnit.ReferencedObject);
		PlayerNpcController.TryReInitExistingItemContainerS(itemContainer);
	}

	/// <summary>
	/// Only consume jobs carry a collector. Any other job yields null, which callers treat as not
	/// ignoring forbids, so those jobs end.
	/// </summary>
	private static ItemContainerCollector GetItemContainerCollectorOfJob(Npc npc)
	{
		if (npc.NpcJobController.CurrentJob is CreatureJobConsume)
		{
			return (npc.NpcJobController.CurrentJob as CreatureJobConsume).ItemContainerCollector;
		}
		return null;
	}

	/// <summary>
	/// Null-tolerant. Only PRIORITY is reset to DEFAULT, but the UI menus are re-initialized either
	/// way.
	/// </summary>
	public static void TryRemoveItemContainerPriority(ItemContainer itemContainer)
	{
		if (itemContainer == null)
		{
			return;
		}
		ITEM_TRANSPORT_TYPE transportType = (ITEM_TRANSPORT_TYPE)itemContainer.ItemSlot.ItemUnit.Status.TransportType;
		if (transportType == ITEM_TRANSPORT_TYPE.PRIORITY)
		{
			itemContainer.ItemSlot.ItemUnit.Status.TransportType = 0;
			itemContainer.UpdateUI();
		}
		TryReInitItemContainerTransporTypeUIMenus(itemContainer);
	}

	/// <summary>
	/// Normal resources, medicine and rockets all count as resources.
	/// </summary>
	public static bool IsItemTypeResource(Item item)
	{
		if (!(item is ItemResourceNormal) && !(item is ItemMedicine))
		{
			return item is ItemRocket;
		}
		return true;
	}

	public static bool IsItemTypeCreature(Item item)
	{
		return item is ItemCreature;
	}

	public static bool IsItemTypeFood(Item item)
	{
		return item is ItemConsumable;
	}

	/// <summary>
	/// Melee, ranged and block weapons count; ranged ammo does not.
	/// </summary>
	public static bool IsItemTypeWeapon(Item item)
	{
		if (!(item is ItemWeaponMelee) && !(item is ItemWeaponRange))
		{
			return item is ItemWeaponBlock;
		}
		return true;
	}

	public static bool IsItemTypeEquipmentArmor(Item item)
	{
		return item is ItemBodyArmor;
	}

	public static bool IsItemTypeWeaponRange(Item item)
	{
		return item is ItemWeaponRange;
	}

	public static bool IsItemTypeWeaponMelee(Item item)
	{
		return item is ItemWeaponMelee;
	}

	public static bool IsItemTypeWeaponBlock(Item item)
	{
		return item is ItemWeaponBlock;
	}

	public static bool IsItemTypeWeaponRangedAmmo(Item item)
	{
		return item is ItemWeaponRangeAmmo;
	}

	/// <summary>
	/// Decided by the resource's data flag rather than its item class.
	/// </summary>
	public static bool IsItemTypeAmmo(ItemResource item)
	{
		return item.PSIResource.IsAmmo;
	}
}
