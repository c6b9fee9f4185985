/*
 * ItemSlot holds one stack of an item and how it appears in the scene: either a prefab copy with a
 * hit listener or, for a creature held as a special item, that creature's move controller, plus a
 * floating count icon. ItemContainer is the MonoBehaviour that places one slot on top of a terrain
 * block and marks that block as blocked. It also registers radiation, decay and status for the
 * slot, and undoes this when destroyed. Its lock queries combine its own progress lock, a shared
 * multi-lock of reserved amounts and the lock of a linked terrain zone slot. InitItemContainer
 * creates ItemSlot and the icon that later methods use, so it has to run before them.
 */
using System;
using UnityEngine;

public class ItemSlot
{
	/// <summary>
	/// Set only on the prefab path, when the prefab carries an ItemHitListener; the creature path
	/// never assigns it, so SetVisible skips it there.
	/// </summary>
	private ItemHitListener itemHitListener;

	/// <summary>
	/// The whole stack: item type, Count, status and, for special items, the referenced object. It
	/// is a struct, so members change this field in place.
	/// </summary>
	public ItemUnitResource ItemUnit = default(ItemUnitResource);

	public GameObject ItemGo;

	public UIIconItemCountPanelScript UIIconItemCountPanelScript;

	/// <summary>
	/// Capacity set by Init; IsMax and GetAddableCount compare Count against it, and SetNull resets
	/// it to 0.
	/// </summary>
	public int MaxSlotCount;

	public void Init(ItemUnitResource itemUnit, int maxCount)
	{
		ItemUnit = itemUnit;
		MaxSlotCount = maxCount;
	}

	public int GetOwnerID()
	{
		return NTIdentityManager.GetOwnerIDOfObject(ItemUnit.ReferencedObject);
	}

	/// <summary>
	/// Toggles the hit listener if there is one. When the slot holds a special item whose
	/// referenced object is a Creature, it also shows or hides that creature; any other referenced
	/// object is left alone.
	/// </summary>
	public virtual void SetVisible(bool isVisible)
	{
		if (itemHitListener != null)
		{
			itemHitListener.SetVisible(isVisible);
		}
		if (ItemUnit.IsNull() || !ItemUnit.IsSpecialItem() || !(ItemUnit.ReferencedObject is Creature))
		{
			return;
		}
		Creature creature = (Creature)ItemUnit.ReferencedObject;
		creature.SetVisible(isVisible);
	}

	/// <summary>
	/// Special items are not instantiated: the existing creature's move controller is attached to
	/// parent, and only while status items are loading or the scene is loaded. Otherwise the item's
	/// prefab is instantiated under parent at the prefab's own local pose. If that copy has an
	/// ItemHitListener, the listener and the container are linked both ways.
	/// </summary>
	public void CreateItemAtItemContainer(Transform parent, ItemContainer itemContainer)
	{
		if (ItemUnit.IsSpecialItem())
		{
			if (!NTSettings.IS_LOADING_STATUS_ITEMS && !NTSettings.IS_SCENE_LOADED)
			{
				return;
			}
			// Any referenced object on this path is treated as a Creature through a direct cast.
			Creature creature = (Creature)ItemUnit.ReferencedObject;
			Creature.TryGetMoveControllerOfCreature(creature).SetMoveControllerAsItem(parent, itemContainer);
			return;
		}
		ItemGo = UnityEngine.Object.Instantiate(ItemUnit.Item.PSIResource.PrefabItem, parent);
		ItemGo.transform.localPosition = ItemUnit.Item.PSIResource.PrefabItem.transform.localPosition;
		ItemGo.transform.localRotation = ItemUnit.Item.PSIResource.PrefabItem.transform.localRotation;
		itemHitListener = ItemGo.GetComponent<ItemHitListener>();
		if (!(itemHitListener != null))
		{
			return;
		}
		itemHitListener.LinkedItemContainer = itemContainer;
		itemContainer.ItemHitListener = itemHitListener;
	}

	/// <summary>
	/// Only creature special items are touched: their move controller is reset under the same
	/// loading gate. Prefab items and non-creature references stay as they are.
	/// </summary>
	public void RelinkItemAtItemContainer()
	{
		if (!ItemUnit.IsSpecialItem())
		{
			return;
		}
		if (!NTSettings.IS_LOADING_STATUS_ITEMS && !NTSettings.IS_SCENE_LOADED)
		{
			return;
		}
		Creature creature = ItemUnit.ReferencedObject as Creature;
		if (!(creature == null))
		{
			Creature.TryGetMoveControllerOfCreature(creature).ResetMoveControllerAsItem();
		}
	}

	/// <summary>
	/// Same split as CreateItemAtItemContainer, but it attaches to a BuildComponent and links the
	/// hit listener to no container.
	/// </summary>
	public void CreateItemGoOnBuildComponent(Transform parent, BuildComponent buildComponent)
	{
		if (ItemUnit.IsSpecialItem())
		{
			if (!NTSettings.IS_LOADING_STATUS_ITEMS && !NTSettings.IS_SCENE_LOADED)
			{
				return;
			}
			Creature creature = (Creature)ItemUnit.ReferencedObject;
			Creature.TryGetMoveControllerOfCreature(creature).SetMoveControllerAsItem(parent, buildComponent);
		}
		else
		{
			ItemGo = UnityEngine.Object.Instantiate(ItemUnit.Item.PSIResource.PrefabItem, parent);
			ItemGo.transform.localPosition = ItemUnit.Item.PSIResource.PrefabItem.transform.localPosition;
			ItemGo.transform.localRotation = ItemUnit.Item.PSIResource.PrefabItem.transform.localRotation;
			itemHitListener = ItemGo.GetComponent<ItemHitListener>();
		}
	}

	/// <summary>
	/// Takes a new icon from the overview panel, points it back at this slot and positions it.
	/// </summary>
	public void CreateUIIconItemCountPanelScript(Vector3 position)
	{
		UIIconItemCountPanelScript = MainManager.UIManager.UIIconsOverviewPanel.CreateUIIconItemCountPanelScript();
		UIIconItemCountPanelScript.LinkedItemSlot = this;
		RelinkUIIconItemCountPanelScript(position);
	}

	public void RelinkUIIconItemCountPanelScript(Vector3 position)
	{
		// The icon floats 0.15 units above the given point; a container at y 2.0 puts its icon at
		// y 2.15.
		UIIconItemCountPanelScript.LinkedPosition = position + Vector3.up * 0.15f;
	}

	/// <summary>
	/// Not clamped to MaxSlotCount; a negative count lowers the stack.
	/// </summary>
	public virtual void AddCount(int count)
	{
		ItemUnit.Count += count;
	}

	/// <summary>
	/// Free space in the slot. With MaxSlotCount 20 and Count 15 this gives 5; it goes negative
	/// once AddCount has pushed Count past the maximum.
	/// </summary>
	public int GetAddableCount()
	{
		return MaxSlotCount - ItemUnit.Count;
	}

	public bool IsMax()
	{
		// Uses exact equality, so a Count above MaxSlotCount reports false.
		return ItemUnit.Count == MaxSlotCount;
	}

	public bool IsZero()
	{
		// An empty slot counts as zero whatever Count holds.
		if (!ItemUnit.IsNull())
		{
			return ItemUnit.Count == 0;
		}
		return true;
	}

	public void UpdateUIIconItemCountPanelScript()
	{
		UIIconItemCountPanelScript.SetCount(ItemUnit.Item, ItemUnit.Count);
		UIIconItemCountPanelScript.ReInitTransportType();
		UIIconItemCountPanelScript.ReInitQuality();
	}

	/// <summary>
	/// Clears the item and count, which leaves ItemUnit.ReferencedObject in place because of how
	/// ItemUnitResource.SetNull works. It destroys the prefab copy and hands the icon back to the
	/// panel; the icon field itself keeps its reference.
	/// </summary>
	public void SetNull()
	{
		ItemUnit.SetNull();
		MaxSlotCount = 0;
		if (ItemGo != null)
		{
			UnityEngine.Object.Destroy(ItemGo);
		}
		if (UIIconItemCountPanelScript != null)
		{
			MainManager.UIManager.UIIconsOverviewPanel.DestroyUIIconItemCountPanelScript(UIIconItemCountPanelScript);
		}
		ItemGo = null;
	}

	public bool IsNull()
	{
		return ItemUnit.IsNull();
	}
}
public class ItemContainer : MonoBehaviour
{
	public ItemSlot ItemSlot;

	public TerrainBlock TerrainBlock;

	/// <summary>
	/// Set through LinkTerrainZoneItemSlot, where null means unlinked; every zone-slot query checks
	/// IsLinkedToTerrainZoneItemSlot first.
	/// </summary>
	private TerrainZoneItemSlot TerrainZoneItemSlot;

	public ItemHitListener ItemHitListener;

	[SerializeField]
	public ItemContainerStatusController ItemContainerStatusController;

	/// <summary>
	/// Holds shared reservations: several holders can each reserve part of the stack while
	/// ProgressLockInNpcProgress is held with this object as its referenced object.
	/// </summary>
	public ItemContainerMultiLock ItemContainerMultiLock = new ItemContainerMultiLock();

	public NTIdentity NTIdentity = new NTIdentity();

	/// <summary>
	/// One lock, held either by a single exclusive user or by ItemContainerMultiLock on behalf of
	/// all reservations.
	/// </summary>
	protected TProgressLock ProgressLockInNpcProgress = new TProgressLock();

	public ItemContainerDecayController ItemContainerDecayController = new ItemContainerDecayController();

	public RadiationSourceInfo RadiationSourceInfo = new RadiationSourceInfo();

	/// <summary>
	/// Order matters here. The transform is placed on the block top before CreateItemOnParent and
	/// the icon, so both use that position. ItemSlot must exist before any icon call.
	/// NTIdentity.OwnerID is read here, so a load from a save has to set NTIdentity first. Slot
	/// capacity comes from the item's MaxPerSlot.
	/// </summary>
	public void InitItemContainer(ItemUnitResource itemUnit, TerrainBlock terrainBlock, long timeStamp)
	{
		TerrainBlock = terrainBlock;
		base.transform.position = TF.GetTerrainBlockGlobalTopMiddlePosition(TerrainBlock);
		base.transform.rotation = Quaternion.identity;
		ItemSlot = new ItemSlot();
		ItemSlot.Init(itemUnit, itemUnit.Item.PSIResource.MaxPerSlot);
		CreateItemOnParent();
		ItemSlot.CreateUIIconItemCountPanelScript(base.transform.position);
		ItemSlot.UIIconItemCountPanelScript.LinkedItemContainer = this;
		ItemSlot.UpdateUIIconItemCountPanelScript();
		ItemSlot.UIIconItemCountPanelScript.OwnerID = NTIdentity.OwnerID;
		ItemSlot.UIIconItemCountPanelScript.ReInit();
		ItemContainerDecayController.Init(timeStamp);
		ItemContainerStatusController.Init(this);
		// Flags the block on top of TerrainBlock as occupied; ReInitTerrainBlock and
		// DestroyItemContainer clear the flag again.
		TF.SetTerrainBlockBlockedByItem(TF.TerrainBlockTopBlock(TerrainBlock), isBlocked: true);
		ResetTransparency();
		ItemExplorationManager.RecheckItemContainerSpawn(this);
		// Only items with a valid radiation source register one, while destroy calls
		// RemoveRadiationSource in every case.
		if (itemUnit.Item.PSIRadiationSource.IsValid())
		{
			RadiationManager.AddRadiationSource(RadiationSourceInfo, itemUnit.Item.PSIRadiationSource, base.transform.position, NTIdentity.OwnerID, null);
		}
		AIQuestManager.TryReassignAIQuestItemIconLink(itemUnit, this);
		FireManager.TrySetItemContainerBurned(this);
	}

	/// <summary>
	/// Only creature special items can be too heavy; every other slot reports false.
	/// </summary>
	public bool IsNotTransportableWeight()
	{
		Creature creature = ItemSlot.ItemUnit.ReferencedObject as Creature;
		if (creature == null)
		{
			return false;
		}
		return creature.IsNotTransportableWeight();
	}

	public bool IsNotTransportableForbidden()
	{
		if (!ItemFunctions.IsTransportTypeForbiddenAll(ItemSlot.ItemUnit.Status.TransportType))
		{
			return false;
		}
		return true;
	}

	public bool IsButcherStatic()
	{
		Creature creature = ItemSlot.ItemUnit.ReferencedObject as Creature;
		if (creature == null)
		{
			return false;
		}
		return creature.IsButcherStatic();
	}

	/// <summary>
	/// Unlike IsNotTransportableWithForbiddenCheck, this ignores the forbidden transport type.
	/// </summary>
	public bool IsNotTransportableGeneral()
	{
		return IsNotTransportableWeight();
	}

	public bool IsNotTransportableWithForbiddenCheck()
	{
		return IsNotTransportableWeight() || IsNotTransportableForbidden();
	}

	/// <summary>
	/// Visible when the build transparency mode shows roofs, or when the block is active and its
	/// chunk's y index is at or below the cave transparent layer. With layer 3, chunks with y 0 to
	/// 3 are shown. Both the item and its icon follow this result.
	/// </summary>
	public void ResetTransparency()
	{
		BUILD_TRANSPARENT_MODE buildTransparentMode = TransparentLayerManager.GetBuildTransparentMode(TerrainBlock);
		int caveTransparentLayer = TransparentLayerManager.CAVE_TRANSPARENT_LAYER;
		bool isVisible = TransparentLayerManager.IsRoofVisible(buildTransparentMode) || (TerrainBlock.IsActive && caveTransparentLayer >= TerrainBlock.TerrainChunk3Y.TerrainChunkIndex.y);
		ItemSlot.SetVisible(isVisible);
		ItemSlot.UIIconItemCountPanelScript.IsVisible = isVisible;
	}

	/// <summary>
	/// Sets the referenced object on an already initialised container, registers it as a special
	/// container, then attaches the creature through CreateItemOnParent.
	/// </summary>
	public void LoadSpecialItem(object referencedObject)
	{
		ItemSlot.ItemUnit.ReferencedObject = referencedObject;
		MainManager.ItemContainerManager.TryAddSpecialItemContainer(this);
		CreateItemOnParent();
	}

	public void CreateItemOnParent()
	{
		ItemSlot.CreateItemAtItemContainer(base.transform, this);
	}

	/// <summary>
	/// The identity loads first so InitItemContainer reads the saved OwnerID. The decay controller
	/// is then loaded over the state Init set from the start timestamp, and the status controller
	/// is re-initialised before its saved state is loaded.
	/// </summary>
	public void LoadItemContainer(SaveItemContainer save)
	{
		NTIdentity = NTIdentityManager.LoadNTIdentiy(save.SaveNTIdentity, this);
		InitItemContainer(SaveItemUnitResource.ConvertTo(save.SaveItemUnit), NTIdentityManager.GetObjectOfType<TerrainBlock>(save.TerrainBlockIndex), save.SaveItemDecayController.TimeStampStart);
		ItemContainerDecayController.Load(save.SaveItemDecayController);
		ItemContainerStatusController.Init(this);
		ItemContainerStatusController.Load(save);
	}

	public SaveItemContainer Save()
	{
		SaveItemContainer saveItemContainer = new SaveItemContainer();
		saveItemContainer.SaveNTIdentity = NTIdentityManager.ConvertToSaveNTIdentity(NTIdentity);
		saveItemContainer.TerrainBlockIndex = NTIdentityManager.GetTerrainBlockNTID(TerrainBlock);
		saveItemContainer.SaveItemUnit = SaveItemUnitResource.ConvertFrom(ItemSlot.ItemUnit);
		saveItemContainer.SaveItemDecayController = ItemContainerDecayController.Save();
		ItemContainerStatusController.Save(saveItemContainer);
		return saveItemContainer;
	}

	/// <summary>
	/// The old top block is released before the field is reassigned, because the release finds that
	/// block through TerrainBlock.
	/// </summary>
	public void ReInitTerrainBlock(TerrainBlock terrainBlock)
	{
		TF.SetTerrainBlockBlockedByItem(TF.TerrainBlockTopBlock(TerrainBlock), isBlocked: false);
		TerrainBlock = terrainBlock;
		TF.SetTerrainBlockBlockedByItem(TF.TerrainBlockTopBlock(TerrainBlock), isBlocked: true);
		base.transform.position = TF.GetTerrainBlockGlobalTopMiddlePosition(TerrainBlock);
		base.transform.rotation = Quaternion.identity;
		ItemSlot.RelinkUIIconItemCountPanelScript(base.transform.position);
		ResetTransparency();
	}

	public void ReInitItemOnParent()
	{
		ItemSlot.RelinkItemAtItemContainer();
	}

	/// <summary>
	/// The slot is cleared, the block released, radiation removed and the status marked destroyed
	/// before the GameObject is destroyed immediately. The quest link is then reassigned using the
	/// already nulled unit.
	/// </summary>
	public void DestroyItemContainer()
	{
		ItemSlot.SetNull();
		TF.SetTerrainBlockBlockedByItem(TF.TerrainBlockTopBlock(TerrainBlock), isBlocked: false);
		RadiationManager.RemoveRadiationSource(RadiationSourceInfo);
		ItemContainerStatusController.IsDestroyed = true;
		UnityEngine.Object.DestroyImmediate(base.gameObject);
		AIQuestManager.TryReassignAIQuestItemIconLink(ItemSlot.ItemUnit, null);
	}

	public void SetCount(int count)
	{
		ItemSlot.ItemUnit.Count = count;
		ItemSlot.UpdateUIIconItemCountPanelScript();
	}

	public void UpdateUI()
	{
		ItemSlot.UpdateUIIconItemCountPanelScript();
	}

	/// <summary>
	/// A decomposing creature updates its owner's zone achievements on both link and unlink (null).
	/// Being linked to a slot removes the container from the priority list.
	/// </summary>
	public void LinkTerrainZoneItemSlot(TerrainZoneItemSlot terrainZoneItemSlot)
	{
		TerrainZoneItemSlot = terrainZoneItemSlot;
		if (IsDecomposing())
		{
			AIAchievementManager.UpdateZoneAchievements(NTIdentity.OwnerID);
		}
		if (TerrainZoneItemSlot != null)
		{
			ItemFunctions.TryRemoveItemContainerPriority(this);
		}
	}

	/// <summary>
	/// Asks the linked zone slot to take this container, or to drop it when isLink is false.
	/// </summary>
	public void ReLinkTerrainZoneItemSlot(bool isLink, long timeStamp)
	{
		if (IsLinkedToTerrainZoneItemSlot())
		{
			TerrainZoneItemSlot.RelinkNewItemContainer(isLink ? this : null, timeStamp);
		}
	}

	public void SetLockedNT(object referencedObject, bool isLocked, int ownerID)
	{
		ProgressLockInNpcProgress.SetLockedNT(referencedObject, isLocked, ownerID);
	}

	public void TryRecaluclateValidity()
	{
		if (IsLinkedToTerrainZoneItemSlot())
		{
			TerrainZoneItemSlot.RecaluclateValidity();
		}
	}

	public bool IsLinkedToTerrainZoneItemSlot()
	{
		return TerrainZoneItemSlot != null;
	}

	public bool IsLockedTerrainZoneSlotRequest()
	{
		return ProgressLockInNpcProgress.IsLocked();
	}

	/// <summary>
	/// Locked if anyone holds the progress lock, including the multi-lock, or if the linked zone
	/// slot holds a request lock.
	/// </summary>
	public bool IsLocked()
	{
		if (ProgressLockInNpcProgress.IsLocked())
		{
			return true;
		}
		if (IsLinkedToTerrainZoneItemSlot() && TerrainZoneItemSlot.IsLockedItemContainerRequest())
		{
			return true;
		}
		return false;
	}

	/// <summary>
	/// Like IsLocked, except that a progress lock held by the multi-lock does not count, so further
	/// holders can still share the stack.
	/// </summary>
	public bool IsMultiLocked()
	{
		if (ProgressLockInNpcProgress.IsLocked() && !(ProgressLockInNpcProgress.GetReferencedObject() is ItemContainerMultiLock))
		{
			return true;
		}
		if (IsLinkedToTerrainZoneItemSlot() && TerrainZoneItemSlot.IsLockedItemContainerRequest())
		{
			return true;
		}
		return false;
	}

	public bool IsAlreadyInMultiLockUse(object referencedObject)
	{
		return ItemContainerMultiLock.ContainsReference(referencedObject);
	}

	/// <summary>
	/// The progress lock follows the reservation list. It is taken with the multi-lock as owner
	/// when an add leaves exactly one reservation, and released when a removal leaves none. Adding
	/// A then B sets it at A only; removing A then B releases it at B only.
	/// </summary>
	public void SetMultiLockedNT(object referencedObject, bool isLocked, int ownerID, int useCount)
	{
		if (isLocked)
		{
			ItemContainerMultiLock.AddReference(referencedObject, useCount);
		}
		else
		{
			ItemContainerMultiLock.RemoveReference(referencedObject);
		}
		if (ItemContainerMultiLock.References.Count == 0 && !isLocked)
		{
			ProgressLockInNpcProgress.SetLockedNT(ItemContainerMultiLock, false, ownerID);
		}
		else if (ItemContainerMultiLock.References.Count == 1 && isLocked)
		{
			ProgressLockInNpcProgress.SetLockedNT(ItemContainerMultiLock, true, ownerID);
		}
	}

	/// <summary>
	/// The part of the stack not yet reserved: Count 10 with reservations of 3 and 4 gives 3.
	/// </summary>
	public int GetCountMultiLock()
	{
		return ItemSlot.ItemUnit.Count - ItemContainerMultiLock.GetFullValue();
	}

	public bool IsUsingMultiLock()
	{
		return ProgressLockInNpcProgress.GetReferencedObject() is ItemContainerMultiLock;
	}

	public bool IsValidOnTerrainZoneItemSlot()
	{
		if (!IsLinkedToTerrainZoneItemSlot())
		{
			return false;
		}
		return TerrainZoneItemSlot.IsItemValidOnTerrainZoneItemSlot;
	}

	public object GetLockObjectTerrainZoneSlotRequest()
	{
		return ProgressLockInNpcProgress.GetReferencedObject();
	}

	/// <summary>
	/// Checks the zone slot's lock before the progress lock, the reverse of IsLocked, so a zone
	/// request's object is returned when both are held.
	/// </summary>
	public object GetLockedObject()
	{
		if (IsLinkedToTerrainZoneItemSlot() && TerrainZoneItemSlot.IsLockedItemContainerRequest())
		{
			return TerrainZoneItemSlot.GetLockObjectItemContainerRequest();
		}
		if (ProgressLockInNpcProgress.IsLocked())
		{
			return ProgressLockInNpcProgress.GetReferencedObject();
		}
		return null;
	}

	/// <summary>
	/// Runs only while the scene is loaded or items are loading. It writes the decay value at
	/// timeStamp into StatusDecay, re-initialises the controller at that timestamp, then
	/// recalculates status for the block and the zone link.
	/// </summary>
	public void ReCheckDecayStatus(long timeStamp)
	{
		if (NTSettings.IS_SCENE_LOADED || NTSettings.IS_LOADING_ITEMS)
		{
			ItemSlot.ItemUnit.Status.StatusDecay = GetDecayValueAtTimeStamp(timeStamp);
			ItemContainerDecayController.Init(timeStamp);
			ItemContainerDecayController.RecalculateStatus(ItemSlot.ItemUnit, TerrainBlock, IsLinkedToTerrainZoneItemSlot());
		}
	}

	/// <summary>
	/// Remaining decay as a share of the item's full decay; 30 of 120 gives 0.25.
	/// </summary>
	public float GetFullDecayValue01()
	{
		return GetFullDecayValue() / global::ItemContainerDecayController.GetFullDecayValue(ItemSlot.ItemUnit.Item);
	}

	public float GetFullDecayValue()
	{
		return GetDecayValueAtTimeStamp(NTTimeManager.NTTimeGame);
	}

	/// <summary>
	/// Stored StatusDecay minus the value the controller reports for timeStamp.
	/// </summary>
	public float GetDecayValueAtTimeStamp(long timeStamp)
	{
		return ItemSlot.ItemUnit.Status.StatusDecay - ItemContainerDecayController.GetValueAtTimeStamp(timeStamp);
	}

	public float GetCurrentDecayValue()
	{
		return GetCurrentDecayValueAtTimeStamp(NTTimeManager.NTTimeGame);
	}

	public float GetCurrentDecayValueAtTimeStamp(long timeStamp)
	{
		return ItemContainerDecayController.GetCurrentDecayValueAtTimeStamp(ItemSlot.ItemUnit, ItemSlot.ItemUnit.Status.StatusDecay, timeStamp);
	}

	public PSIDecaySingleInfo GetCurrentPSIDecayInfo()
	{
		return ItemContainerDecayController.GetCurrentPSIDecayInfoAtTimeStamp(ItemSlot.ItemUnit, NTTimeManager.NTTimeGame);
	}

	/// <summary>
	/// Any exception while inspecting the creature is caught and reported as not decomposing.
	/// </summary>
	public bool IsDecomposing()
	{
		try
		{
			if (!ItemSlot.ItemUnit.IsSpecialItem())
			{
				return false;
			}
			if (!(ItemSlot.ItemUnit.ReferencedObject is Creature))
			{
				return false;
			}
			CreatureStatusController creatureStatusController = Creature.TryGetStatusControllerOfCreature(ItemSlot.ItemUnit.ReferencedObject);
			if (creatureStatusController == null)
			{
				return false;
			}
			return creatureStatusController.IsDecomposing();
		}
		catch
		{
			return false;
		}
	}

	/// <summary>
	/// Releases only the slot and the radiation source; unlike DestroyItemContainer it leaves the
	/// terrain block flag and the GameObject in place.
	/// </summary>
	public void DestroyAll()
	{
		ItemSlot.SetNull();
		RadiationManager.RemoveRadiationSource(RadiationSourceInfo);
	}
}
