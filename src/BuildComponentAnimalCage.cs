/*
 * Runs an animal cage built into the terrain: it turns the cage's door blocks into navigation
 * barriers, holds a lure or food setup that sets how much feed slot 0 should contain, and syncs
 * changes over the network. Load and init rebuild the door block list from offsets, then push TPNL
 * into each door's navigation level. Client requests set isWFSV, send a message and then wait. The
 * server validates the request, applies it if valid and sends the result back, and the reply
 * clears the flag on the client. Open and close requests go through WantBoolTenseMechanism, whose
 * WantValue is the requested door state and whose CurrentValue is the actual one.
 */
using System;
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.Networking;

using TMPro;

public class BuildComponentAnimalCage : BuildComponent {

	/// <summary>
	/// Defaults to 0; used as the index into TerrainBlockNpcJobActionsDo by
	/// GetCageIndexTerrainBlock and GetCageIndexEndRotation.
	/// </summary>
	public int TERRAINBLOCK_DO_INDEX_CAGE;
	public int TERRAINBLOCK_DO_INDEX_CONTROL = 1;
	public int TERRAINBLOCK_DO_INDEX_ANIMALFEED = 2;

	/// <summary>
	/// Offsets relative to this component's own block; CreateTerrainBlocks rotates them by
	/// RotationType and rebuilds TerrainBlocksDoor from them.
	/// </summary>
	public List<Vector3Int> terrainBlocksDoorIndices = new List<Vector3Int> ();
	public List<TerrainBlock> TerrainBlocksDoor = new List<TerrainBlock> ();

	/// <summary>
	/// Written to every door's navigation level; SetDoorClosed sets it to 0 when closed and
	/// uint.MaxValue when open, so the default is open.
	/// </summary>
	public uint TPNL = uint.MaxValue;
	/// <summary>
	/// CurrentValue true means the door is open, since IsCageClosed negates it.
	/// </summary>
	public Tools.WantBool WantBoolTenseMechanism = new Tools.WantBool (true);
	[NonSerialized]
	public ItemAnimal ItemAnimalLure;
	[NonSerialized]
	public ItemFood ItemFood;
	/// <summary>
	/// Target count for feed slot 0, taken from the lure's tame info or the locked animal's feeder
	/// info.
	/// </summary>
	public int MaxCount;
	public bool IsAnimalLocked;
	public TYPE Type;
	public enum TYPE {
		NONE = 0,
		LURE = 1,
		IMMOBILIZED = 2
	}
	/// <summary>
	/// Set while a client request awaits the server's reply; the NTSet...Client methods return
	/// early while it is set.
	/// </summary>
	private bool isWFSV;
	public TProgressLock TProgressLockFeedSlot = new TProgressLock ();
	public NTTimerCoolDown NTTimerTrigger = new NTTimerCoolDown (5000);

	/// <summary>
	/// -1 means no animal is locked.
	/// </summary>
	public int AnimalLockedID = -1;
	public int ItemIDCurrentlyTame = -1;

	public int NpcPreferID = -1;

	public BuildComponentAnimalCage () {}

	/// <summary>
	/// Door blocks must exist before their navigation levels can be marked active.
	/// </summary>
	public void InitBuildComponentAnimalCage () {
		CreateTerrainBlocks ();
		SetTPNLActiveOfTerrainBlockDoors (value: true);
	}

	/// <summary>
	/// Restores fields only; door blocks are rebuilt later in LoadAfterTerrainNav, once navigation
	/// data exists. Item IDs of -1 come from null items in SaveBuildComponentAnimalCage.
	/// </summary>
	public void LoadBuildComponentAnimalCage (SaveBuildComponentAnimalCage save) {
		TPNL = save.TPNL;
		Type = save.Type;
		WantBoolTenseMechanism.Load (save.WantBoolIsTenseMechanism);
		ItemAnimalLure = ItemDataBase.GetItemByID<ItemAnimal> (save.ItemAnimalLure);
		ItemFood = ItemDataBase.GetItemByID<ItemFood> (save.ItemFood);
		MaxCount = save.MaxCount;
		NTTimerTrigger.Load (save.NTTimerTrigger);
		IsAnimalLocked = save.IsAnimalLocked;
		AnimalLockedID = save.AnimalLockedID;
		ItemIDCurrentlyTame = save.ItemIDCurrentlyTame;
		NpcPreferID = save.NpcPreferID;
	}

	public void LoadAfterTerrainNav () {
		CreateTerrainBlocks ();
		SetTPNLActiveOfTerrainBlockDoors (value: true);
		// Re-applies the saved TPNL, so a cage saved closed still blocks navigation after loading.
		foreach (TerrainBlock doorBlock in TerrainBlocksDoor) {
			TerrainNavigationManager.SetTPNLOfTerrainNavLevel (doorBlock.TerrainNavLevel, TPNL);
		}
	}

	public SaveBuildComponentAnimalCage SaveBuildComponentAnimalCage () {
		SaveBuildComponentAnimalCage ss_ = new SaveBuildComponentAnimalCage {
			TPNL = TPNL,
			Type = Type,
			WantBoolIsTenseMechanism = WantBoolTenseMechanism.Save (),
			ItemAnimalLure = this.ItemAnimalLure == null ? -1 : this.ItemAnimalLure.PSIItem.ID,
			ItemFood = this.ItemFood == null ? -1 : this.ItemFood.PSIItem.ID,
			MaxCount = this.MaxCount,
			NTTimerTrigger = this.NTTimerTrigger.Save(),
			IsAnimalLocked = this.IsAnimalLocked,
			AnimalLockedID = this.AnimalLockedID,
			ItemIDCurrentlyTame = this.ItemIDCurrentlyTame,
			NpcPreferID = this.NpcPreferID
		};

		return ss_;
	}

	private void CreateTerrainBlocks () {
		// Clearing first keeps the list free of duplicates when both Init and LoadAfterTerrainNav
		// run. Each offset is rotated and then added to this block's index, so an offset of
		// (1,0,0) maps to a neighbouring block on the rotated side.
		TerrainBlocksDoor.Clear ();
		foreach (Vector3Int it_ in terrainBlocksDoorIndices) {
			TerrainBlock ifdo_ = TF.GetTerrainBlockAtIndex (BuildingManager.GetRotatetTerrainBlockIndex (it_, this.RotationType) + this.TerrainBlock.TerrainBlockIndex);
			TerrainBlocksDoor.Add (ifdo_);
		}
	}

	private void SetTPNLActiveOfTerrainBlockDoors (bool value) {
		foreach (TerrainBlock do_ in TerrainBlocksDoor) {
			TerrainNavigationManager.SetTPNLActiveOfTerrainNavLevel (do_.TerrainNavLevel, value);
		}
	}

	public TerrainBlock GetCageIndexTerrainBlock () {
		return this.TerrainBlockBuildResultInfo.TerrainBlockNpcJobActionsDo [TERRAINBLOCK_DO_INDEX_CAGE].TerrainBlock;
	}

	public float GetCageIndexEndRotation () {
		// Converts the stored end direction into a yaw in degrees; a direction of (1,0,0) gives
		// 90.
		return Quaternion.LookRotation (this.TerrainBlockBuildResultInfo.TerrainBlockNpcJobActionsDo [TERRAINBLOCK_DO_INDEX_CAGE].EndRotation, Vector3.up).eulerAngles.y;
	}

	public override void OnAddItem (ItemUnitResource itemUnit) {
		this.BCM.UpdateBCMOnBCIItemChance (itemUnit);
		base.OnAddItem (itemUnit);
	}

	public override void OnRemoveItem (ItemUnitResource itemUnit, long timeStamp) {
		// Passes slot 0's current unit rather than the removed unit, so BCM gets what remains in
		// the slot.
		this.BCM.UpdateBCMOnBCIItemChance (this.BCI.BCItemSlots[0].ItemUnit);
		base.OnRemoveItem (itemUnit, timeStamp);
	}

	public void SetColonistTameInUse (ItemResource item, bool value) {
		// The item ID is recorded even when value is false; in that case BCM receives an empty
		// unit.
		this.ItemIDCurrentlyTame = (item == null) ? -1 : item.PSIItem.ID;
		ItemUnitResource iur_ = (value) ?
			ItemUnitResource.NewItemUnitResource (item, 1) :
			ItemUnitResource.Null ();
		this.BCM.UpdateBCMOnBCIItemChance (iur_);
	}

	public void SetCageLocked (Animal animal) {
		// Closing first sets CurrentValue to false, so setting WantValue to false right after
		// leaves no pending change and the switch state turns off.
		SetDoorClosed (true);
		IsAnimalLocked = true;
		AnimalLockedID = animal.NTIdentity.ID;
		ItemAnimal itemAnimal = animal.ItemCreature as ItemAnimal;
		// Feed switches from the lure setup to the animal's own feed and feeder amount. Slot 0 is
		// then emptied and BCM is updated with the emptied slot.
		ItemFood ifdo_ = ItemDataBase.GetItemByID<ItemFood> (itemAnimal.PSIAnimalFoodInfo.ItemIDAnimalFeed);
		this.ItemFood = ifdo_;
		MaxCount = itemAnimal.PSIAnimalFoodInfo.ConsumeUnitsFeeder;
		// StateUpdateOpenCage
		WantBoolTenseMechanism.WantValue = false;
		this.BCM.SetSwitchState (IsCageToOpen ());
		foreach (BCItemSlot is_ in this.BCI.BCItemSlots) {
			is_.SetNull ();
		}
		this.BCM.UpdateBCMOnBCIItemChance (this.BCI.BCItemSlots[0].ItemUnit);
	}

	public void SetCageUnlocked () {
		// Opening sets CurrentValue to true, matching the WantValue of true below, so no open
		// request remains pending. Clearing the food makes the refill checks report nothing to do.
		SetDoorClosed (false);
		IsAnimalLocked = false;
		this.AnimalLockedID = -1;
		ItemAnimalLure = null;
		ItemFood = null;
		MaxCount = 0;
		// StateUpdateOpenCage
		WantBoolTenseMechanism.WantValue = true;
		this.BCM.SetSwitchState (IsCageToOpen ());
		Type = TYPE.NONE;
	}

	private void SetDoorClosed (bool isClosed) {
		// 0 closes the doors and uint.MaxValue opens them; the same value goes to each door's
		// navigation level.
		TPNL = (isClosed) ? 0 : uint.MaxValue;
		foreach (TerrainBlock do_ in TerrainBlocksDoor) {
			TerrainNavigationManager.SetTPNLOfTerrainNavLevel (do_.TerrainNavLevel, TPNL);
		}
		this.BCM.TrySetInUseLinkedID (isClosed, 1, NTTimeManager.NTTimeGame);
		WantBoolTenseMechanism.CurrentValue = !isClosed;
	}

	public bool IsCageClosed () {
		return !WantBoolTenseMechanism.CurrentValue;
	}

	public override void DestroyBuildComponent (long timeStamp) {
		// Doors stop acting as barriers before AITameManager and the base class handle the
		// destruction.
		SetTPNLActiveOfTerrainBlockDoors (value: false);
		AITameManager.TryMakeAnimalCageOnBuildComponentDestroyActionServer (this, timeStamp);
		base.DestroyBuildComponent (timeStamp);
	}

	public ItemUnitResource IsRequireItemUnit () {
		if (this.ItemFood == null) {
			return ItemUnitResource.Null ();
		}
		// Counts slot 0 whatever item it holds; with MaxCount 5 and 2 in the slot it asks for 3 of
		// ItemFood.
		int itemSlotCount = this.BCI.BCItemSlots [0].ItemUnit.Count;
		if (itemSlotCount >= MaxCount) {
			return ItemUnitResource.Null ();
		}
		return ItemUnitResource.NewItemUnitResource (this.ItemFood, MaxCount - itemSlotCount);
	}

	public bool IsToRefill () {
		if (this.ItemFood == null) {
			return false;
		}
		// A slot holding a different item needs a refill even if its count is high enough.
		if (this.BCI.BCItemSlots [0].ItemUnit.Item != this.ItemFood) {
			return true;
		}
		int itemSlotCount = this.BCI.BCItemSlots [0].ItemUnit.Count;
		if (itemSlotCount < MaxCount) {
			return true;
		}
		return false;
	}

	public bool IsOverMax () {
		if (this.ItemFood == null) {
			return false;
		}
		int itemSlotCount = this.BCI.BCItemSlots [0].ItemUnit.Count;
		if (itemSlotCount >= MaxCount) {
			return true;
		}
		return false;
	}

	public ItemUnitResource IsItemRemoveValid () {
		// An empty slot has nothing to remove.
		if (this.BCI.BCItemSlots [0].ItemUnit.IsNull ()) {
			return ItemUnitResource.Null ();
		}
		// Remove all on change type
		if (this.ItemFood != this.BCI.BCItemSlots [0].ItemUnit.Item) {
			// Wrong item: the whole stack is returned for removal.
			return ItemUnitResource.NewItemUnitResource (this.BCI.BCItemSlots [0].ItemUnit.Item, this.BCI.BCItemSlots [0].ItemUnit.Count);
		}
		int itemSlotCount = this.BCI.BCItemSlots [0].ItemUnit.Count;
		if (itemSlotCount > MaxCount) {
			// Same item above the target: only the surplus is removed, e.g. 7 with MaxCount 5
			// gives 2.
			return ItemUnitResource.NewItemUnitResource (this.BCI.BCItemSlots [0].ItemUnit.Item, itemSlotCount - MaxCount);
		}
		return ItemUnitResource.Null ();
	}

	public bool IsFeedSlotLocked () {
		return TProgressLockFeedSlot.IsLocked ();
	}

	public void SetFeedSlotLocked (object referncedObject, bool value, int ownerID) {
		TProgressLockFeedSlot.SetLockedNT (referncedObject, value, ownerID);
	}

	public object GetFeedSlotLockedObject () {
		return TProgressLockFeedSlot.GetReferencedObject ();
	}

	private void SetIsWFSV (bool value) {
		isWFSV = value;
	}

	public bool IsWFSV () {
		return isWFSV;
	}

	//NT Change type
	public void NTSetTypeClient (BuildComponentAnimalCage.TYPE type) {
		// Skips requests that change nothing or arrive while another request is pending; the UI is
		// refreshed right after sending.
		if (Type == type) {
			return;
		}
		if (IsWFSV ()) {
			return;
		}
		SetIsWFSV (value: true);

		NTS_BuildComponentAnimalCageUpdate nts = new NTS_BuildComponentAnimalCageUpdate {
			NTIdentityIDBuildComponent = this.NTIdentity.ID,
			IsWFSVUpdate = true,
			IsChangeType = true,
			Type = (byte)type
		};
		MainManager.NetworkMainManager.NetworkBuildComponentManager.SendBuildComponentAnimalCageUpdateClient (nts);
		PlayerBuildComponentController.TryReInitBuildComponent(this);
	}

	//NT npc prefernce
	public void NTSetPreferrefNpcClient (Npc npc) {
		if (IsWFSV ()) {
			return;
		}
		SetIsWFSV (value: true);

		NTS_BuildComponentAnimalCageUpdate nts = new NTS_BuildComponentAnimalCageUpdate {
			NTIdentityIDBuildComponent = this.NTIdentity.ID,
			ItemAnimalLureID = npc == null ? -1 : npc.NTIdentity.ID, //Using for npc id
			IsWFSVUpdate = true,
			IsChangePreferNpc = true
		};
		MainManager.NetworkMainManager.NetworkBuildComponentManager.SendBuildComponentAnimalCageUpdateClient (nts);
		PlayerBuildComponentController.TryReInitBuildComponent(this);
	}

	// NT New Lure Item
	public void NTSetAnimalLureClient (ItemAnimal item) {
		if (IsWFSV ()) {
			return;
		}
		SetIsWFSV (value: true);

		// Neither IsChangeType nor IsChangePreferNpc is set, so the server handles this as a lure
		// change.
		NTS_BuildComponentAnimalCageUpdate nts = new NTS_BuildComponentAnimalCageUpdate {
			NTIdentityIDBuildComponent = this.NTIdentity.ID,
			ItemAnimalLureID = item == null ? -1 : item.PSIItem.ID,
			IsWFSVUpdate = true
		};
		MainManager.NetworkMainManager.NetworkBuildComponentManager.SendBuildComponentAnimalCageUpdateClient (nts);
		PlayerBuildComponentController.TryReInitBuildComponent(this);
	}

	public void NTBuildComponentAnimalCageUpdateServer (NTS_BuildComponentAnimalCageUpdate nts) {
		// On a host the server object is also the requesting client, so its own wait flag is
		// cleared here.
		if (NTSettings.IsServer ()) {
			SetIsWFSV (value: false);
		}
		// Each of the three branches sets IsInvalid. The result is sent back even when invalid, so
		// the requester's wait flag gets cleared.
		nts.TimeStamp = NTTimeManager.NTTimeGame;
		if (nts.IsChangeType) {
			bool isValid = CheckChangeTypeValid ();
			nts.IsInvalid = !isValid;
			if (!nts.IsInvalid) {
				NTBuildComponentAnimalTypeUpdate (nts);
			}
		} else if (nts.IsChangePreferNpc) {
			bool isValid = CheckChangePreferNpcValid (nts.ItemAnimalLureID);
			nts.IsInvalid = !isValid;
			if (!nts.IsInvalid) {
				NTBuildComponentNpcPrefferUpdate (nts);
			}
		} else {
			bool isValid = CheckChangeItemAnimalLureValid ();
			nts.IsInvalid = !isValid;
			if (!nts.IsInvalid) {
				NTBuildComponentAnimalCageUpdate (nts);
			}
		}
		MainManager.NetworkMainManager.NetworkBuildComponentManager.SendBuildComponentAnimalCageUpdateServer (nts);
		PlayerBuildComponentController.TryReInitBuildComponent(this);
	}

	public void NTBuildComponentAnimalCageUpdateClient (NTS_BuildComponentAnimalCageUpdate nts) {
		// Replies to requests carry IsWFSVUpdate; messages without it are open or close broadcasts
		// from NTOpenCageServer.
		if (nts.IsWFSVUpdate) {
			SetIsWFSV (value: false);
			if (nts.IsInvalid) {
				Log.Writeln (Log.ERROR, "BuildComponentAnimalCage Action Invalid");
				return;
			}
			if (nts.IsChangeType) {
				NTBuildComponentAnimalTypeUpdate (nts);
			} else if (nts.IsChangePreferNpc) {
				NTBuildComponentNpcPrefferUpdate (nts);
			} else {
				NTBuildComponentAnimalCageUpdate (nts);
			}
		} else {
			NTBuildComponentAnimalOpenCage (nts);
		}
		PlayerBuildComponentController.TryReInitBuildComponent(this);
	}

	// NT Type Update
	private void NTBuildComponentAnimalTypeUpdate (NTS_BuildComponentAnimalCageUpdate nts) {
		// A type change resets the lure, feed and preference, so the new type starts unconfigured.
		Type = (BuildComponentAnimalCage.TYPE)nts.Type;
		ItemAnimalLure = null;
		ItemFood = null;
		MaxCount = 0;
		NpcPreferID = -1;
 	}

	private void NTBuildComponentNpcPrefferUpdate (NTS_BuildComponentAnimalCageUpdate nts) {
		NpcPreferID = nts.ItemAnimalLureID;
	}

	//NT AnimalLure Update
	private void NTBuildComponentAnimalCageUpdate (NTS_BuildComponentAnimalCageUpdate nts) {
		// An unknown or -1 ID clears the food and sets MaxCount to 0, which stops the refill
		// checks.
		ItemAnimalLure = ItemDataBase.GetItemByID<ItemAnimal> (nts.ItemAnimalLureID);
		if (ItemAnimalLure == null) {
			ItemFood = null;
			MaxCount = 0;
		} else {
			ItemFood = ItemDataBase.GetItemByID<ItemFood> (ItemAnimalLure.PSITameInfo.ItemIDLure);
			MaxCount = ItemAnimalLure.PSITameInfo.ItemCountLure;
		}
		NpcPreferID = -1;
	}

	public void NTOpenCageServer () {
		// IsTenseMechanism true means open, because the handler passes its negation to
		// SetDoorClosed.
		NTS_BuildComponentAnimalCageUpdate nts = new NTS_BuildComponentAnimalCageUpdate {
			TimeStamp = NTTimeManager.NTTimeGame,
			NTIdentityIDBuildComponent = this.NTIdentity.ID,
			IsWFSVUpdate = false,
			IsTenseMechanism = true
		};
		NTBuildComponentAnimalOpenCage (nts);
		MainManager.NetworkMainManager.NetworkBuildComponentManager.SendBuildComponentAnimalCageUpdateServer (nts);
		// Runs after the broadcast is sent, so clients get the open message before AITameManager
		// continues.
		AITameManager.ExecuteAnimalCageOpenAfterServer ();
		PlayerBuildComponentController.TryReInitBuildComponent(this);
	}

	private void NTBuildComponentAnimalOpenCage (NTS_BuildComponentAnimalCageUpdate nts) {
		SetDoorClosed (isClosed: !nts.IsTenseMechanism);
		AITameManager.TryMakeAnimalCageOnBuildComponentOpenCageActionServer (this, nts.TimeStamp);
		this.BCM.SetSwitchState (IsStateUpdateRequired ());
		PlayerBuildComponentController.TryReInitBuildComponent(this);
	}

	//Checks
	public bool CheckChangeItemAnimalLureValid () {
		// Type
		if (this.Type != TYPE.LURE && this.Type != TYPE.IMMOBILIZED) {
			return false;
		}
		if (IsAnimalLocked) {
			return false;
		}
		if (IsFeedSlotLocked ()) {
			return false;
		}
		if (ProgressLockInNpcProgress.IsLocked()) {
			Npc npc = ProgressLockInNpcProgress.GetReferencedObject () as Npc;
			if (npc != null) 
				if (npc.NpcJobController.CurrentJob is NpcJobTransportItemToBuildComponent j)
					if (j.Type == NpcJobTransportItemToBuildComponent.TYPE.BUILDCOMPONENT_ANIMALCAGE)
						return false;
		}
		return true;
	}

	public bool CheckChangeTypeValid () {
		// Same refusals as for lure changes, but for any Type.
		if (IsAnimalLocked) {
			return false;
		}
		if (IsFeedSlotLocked ()) {
			return false;
		}
		if (ProgressLockInNpcProgress.IsLocked()) {
			Npc npc = ProgressLockInNpcProgress.GetReferencedObject () as Npc;
			if (npc != null) 
				if (npc.NpcJobController.CurrentJob is NpcJobTransportItemToBuildComponent j)
					if (j.Type == NpcJobTransportItemToBuildComponent.TYPE.BUILDCOMPONENT_ANIMALCAGE)
						return false;
		}
		return true;
	}

	public bool CheckChangePreferNpcValid (int npcID) {
		// A preferred npc can be set only while an animal is locked. -1 is always accepted to
		// clear the preference; any other ID must be a living npc.
		if (!IsAnimalLocked)
			return false;
		if (npcID != -1)
		{
			Npc npc = NTIdentityManager.GetObjectAs<Npc>(npcID);
			if (npc == null || npc.NpcStatusController.IsDead())
				return false;
		}
		return true;
	}

	//TenseMechanism State Update NT //NT-Switch OpenCloseCage
	public void NTSetTenseMechanismClient (bool value) {
		WantBoolTenseMechanism.WantValue = value;
		NTStateUpateClient ();
	}

	private void NTStateUpateClient () {
		NTS_StateUpdateBuildComponentAnimalCage nts = new NTS_StateUpdateBuildComponentAnimalCage {
			NTIdentityIDBuildComponent = NTIdentity.ID,
			IsTenseMechanism = WantBoolTenseMechanism.WantValue
		};
		// Applied locally before it is queued, so the switch reflects the request before the
		// network round trip.
		NTStateUpdateFromNTS (nts);
		MainManager.NetworkMainManager.NetworkStateUpdateManager.NTStateUpdateContollerBuildComponentAnimalCage.AddStateUpdate (NTIdentity.ID, nts);
	}

	public void NTStateUpdateFromNTS (NTS_StateUpdateBuildComponentAnimalCage nts) {
		WantBoolTenseMechanism.WantValue = nts.IsTenseMechanism;
		this.BCM.SetSwitchState (IsCageToOpen ());
		PlayerBuildComponentController.TryReInitBuildComponent(this);
	}

	private bool IsCageToOpen () {
		// True while the requested door state differs from the actual one, i.e. an open or close
		// request has not yet been carried out.
		return WantBoolTenseMechanism.IsChange ();
	}
}
