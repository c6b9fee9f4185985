/*
 * Grave component that ties dead npcs to its slots and buries the creature held in slot 0. A
 * client asks for a link with SendLinkNpc and sets a waiting flag. The server checks the request
 * in LinkNpcServer, links the npc and broadcasts it, and clients apply the result in
 * LinkNpcClient. LinkNpc keeps the two-way reference between a GraveNpcSlot and the npc's
 * NpcStatusController.GraveNpcSlot. Burial runs the same way: the server unequips body armour,
 * runs NTBuryAction and broadcasts, and clients run NTBuryAction too. Save keeps the progress, the
 * burial flag and the name, but not the slot links.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class BuildComponentGrave : BuildComponent 
{
	public enum GRAVE_TYPE
	{
		CHEAP,
		ACCEPTABLE
	}
	
	public bool IsCreatureBurried = false;
	public string NameBurriedCreature;

	[SerializeField]
	public List<GraveNpcSlot> GraveNpcSlots = new List<GraveNpcSlot>();
	public NTProgressController NTProgressController = new NTProgressController();

	/// <summary>
	/// Blocks a second link request while one is pending. The server and client replies and
	/// InValidFromNTS all clear it.
	/// </summary>
	private bool isWFSV = false; //Is waiting for server validation

	public BuildComponentGrave ()
	{
		
	}

	/// <summary>
	/// Upper-cases the key so matching ignores case, so "acceptable" gives ACCEPTABLE. Any parse
	/// failure falls back to CHEAP, whether the name is unknown or the key is null
	/// (ToUpperInvariant throws).
	/// </summary>
	public static GRAVE_TYPE GetGraveTypeOfKey (string key)
	{
		try{
			return (GRAVE_TYPE)Enum.Parse(typeof(GRAVE_TYPE), key.ToUpperInvariant() );
		}catch{
			return GRAVE_TYPE.CHEAP;
		}
	}

	public void SetIsWFSV (bool isWaiting)
	{
		isWFSV = isWaiting;
	}

	public bool IsWFSV ()
	{
		return isWFSV;
	}

	/// <summary>
	/// Gives each slot a back-reference to this grave and its list position. UnlinkOnDestroy later
	/// reads the grave from the slot, and the link handlers use positions as indices.
	/// </summary>
	public void InitBuildComponentGrave ()
	{
		for (int i = 0; i < GraveNpcSlots.Count; i++) {
			GraveNpcSlots[i].BuildComponent = this;
			GraveNpcSlots[i].Index = i;
		}
	}

	public SaveBuildComponentGrave Save ()
	{
		SaveBuildComponentGrave save = new SaveBuildComponentGrave ();
		save.SaveNTProgressController = NTProgressController.Save ();
		save.IsCreatureBurried = IsCreatureBurried;
		save.NameBurriedCreature = NameBurriedCreature;
		return save;
	}

	public void Load (SaveBuildComponentGrave save)
	{
		// Runs before restoring the saved fields so the slots are wired. The slot links themselves
		// are not restored from the save.
		InitBuildComponentGrave ();
		NTProgressController.Load (save.SaveNTProgressController);

		IsCreatureBurried = save.IsCreatureBurried;
		NameBurriedCreature = save.NameBurriedCreature;
	}

	public void SendLinkNpc (Npc npc, int slotIndex)
	{
		// Drops the call quietly if a request is still pending. The flag stays set until a reply
		// or an invalid notice arrives.
		if (IsWFSV ()) {
			return;
		}
		SetIsWFSV(true);

		NTS_BuildComponentLinkNpc nts = new NTS_BuildComponentLinkNpc ();
		nts.NTIdentityIDBuildComponent = NTIdentity.ID;
		nts.SlotIndex = slotIndex;
		// -1 asks the server to empty the slot instead of linking an npc.
		nts.NTIdentityIDNpc = (npc == null) ? -1 : npc.NTIdentity.ID;
		
		MainManager.NetworkMainManager.NetworkBuildComponentManager.SendBuildComponentLinkNpcClient (nts);

		PlayerBuildComponentController.TryReInitBuildComponent (this);
	}

	//Server
	public bool LinkNpcServer (NTS_BuildComponentLinkNpc nts)
	{
		// Cleared before any check, so a rejected request does not keep this instance blocked.
		SetIsWFSV (false);

		if (nts.SlotIndex < 0 || nts.SlotIndex >= GraveNpcSlots.Count) {
			return false;
		}

		Npc npc = null;
		if (nts.NTIdentityIDNpc != -1) {
			npc = NTIdentityManager.GetObjectAs<Npc> (nts.NTIdentityIDNpc);
			if (npc == null) {
				return false;
			}
			
			if (!npc.NpcStatusController.IsDead ()) {
				return false;
			}

			// An npc with a different owner is still accepted if it lies in an item container
			// owned by this grave's owner.
			if (npc.NTIdentity.OwnerID != this.NTIdentity.OwnerID) {
				if (npc.NpcMoveController.MoveControllerAsItemInfo.LinkedItemContainer == null || 
				    npc.NpcMoveController.MoveControllerAsItemInfo.LinkedItemContainer.NTIdentity.OwnerID != this.NTIdentity.OwnerID) {
					return false;
				}
			}
		
			// Only new links are refused after a burial. A request to unlink (-1) skips this whole
			// block and still goes through.
			if (IsCreatureBurried) {
				return false;
			}
		}
		
		// The link is applied locally first, then the same request is broadcast so clients can
		// copy it.
		LinkNpc (npc, nts.SlotIndex);

		MainManager.NetworkMainManager.NetworkBuildComponentManager.SendBuildComponentLinkNpcServer (nts);
		return true;
	}

	//Client
	public void LinkNpcClient (NTS_BuildComponentLinkNpc nts)
	{
		SetIsWFSV (false);

		// The client does no checks and applies whatever the server has accepted.
		Npc npc = (nts.NTIdentityIDNpc == -1) ? null : NTIdentityManager.GetObjectAs<Npc> (nts.NTIdentityIDNpc);
		LinkNpc (npc, nts.SlotIndex);
	}
	
	//Move
	public void LinkNpcMove (Npc npc, int slotIndex)
	{
		LinkNpc (npc, slotIndex);
	}

	/// <summary>
	/// Keeps both sides of the link consistent. The slot's old npc loses its back-reference, and
	/// the new npc is detached from any earlier slot (possibly in another grave) before it is
	/// assigned. slotIndex is not range-checked here; LinkNpcServer checks it on the server path.
	/// </summary>
	private void LinkNpc (Npc npc, int slotIndex)
	{
		//unlink 
		if (GraveNpcSlots [slotIndex].ReferencedNpc != null) {

			GraveNpcSlots [slotIndex].ReferencedNpc.NpcStatusController.GraveNpcSlot = null;
			GraveNpcSlots [slotIndex].ReferencedNpc = null;
		}
		
		//link
		if (npc != null) {
			if (npc.NpcStatusController.GraveNpcSlot != null) {
				npc.NpcStatusController.GraveNpcSlot.ReferencedNpc = null;
			}

			npc.NpcStatusController.GraveNpcSlot = GraveNpcSlots [slotIndex];
			GraveNpcSlots [slotIndex].ReferencedNpc = npc;
		}
		
		PlayerBuildComponentController.TryReInitBuildComponent (this);
	}

	public static void UnlinkOnDestroy (Npc npc)
	{
		// Stays null when the npc was not linked, and that null is what gets passed to
		// TryReInitBuildComponent.
		BuildComponentGrave bcgrave = null;
		if (npc.NpcStatusController.GraveNpcSlot != null) {
			bcgrave = npc.NpcStatusController.GraveNpcSlot.BuildComponent;

			npc.NpcStatusController.GraveNpcSlot.ReferencedNpc = null;
			npc.NpcStatusController.GraveNpcSlot = null;
		}
			
		PlayerBuildComponentController.TryReInitBuildComponent (bcgrave);
	}

	/// <summary>
	/// Handles the server's rejection: it unblocks new requests and refreshes the UI so it drops
	/// the pending state.
	/// </summary>
	public void InValidFromNTS (NTS_BuildComponentBedLinkNpcInvalid nts)
	{
		SetIsWFSV (false);
		PlayerBuildComponentController.TryReInitBuildComponent (this);
		Log.Writeln(Log.NTERR, "BuildComponentGrave - JobAction Invalid");
	}

	//move
	public ItemContainerCollector GetItemContainerCollector (TerrainBlock terrainBlock, uint tpnl, int slotIndex)
	{
		// An empty slot gives null and no collector.
		object obj = GraveNpcSlots [slotIndex].ReferencedNpc;
		if (obj == null) {
			return null;
		}

		return MainManager.ItemContainerManager.TryCreateItemContainerCollectorForSpecialItem (terrainBlock, tpnl, obj);
	}

	//Bury
	public bool IsBuryValid ()
	{
		// Burial needs a linked npc in slot 0 that is also the object placed in the first item
		// slot of BCI.
		return GraveNpcSlots [0].ReferencedNpc != null && (object)GraveNpcSlots [0].ReferencedNpc == BCI.BCItemSlots [0].ItemUnit.ReferencedObject; 
	}

	/// <summary>
	/// ReInit uses the creature's bury time for a creature, otherwise 25.
	/// </summary>
	public override void OnAddItem (ItemUnitResource itemUnit)
	{
		Creature creature = (itemUnit.ReferencedObject as Creature);
		if (creature != null) {
			NTProgressController.ReInit (creature.ItemCreature.PSICreatureStatusInfo.BuryTime);
		} else {
			NTProgressController.ReInit (25);
		}
	}

	//Server
	public void NTBuryCreatureServer ()
	{
		NTS_BuildComponentGraveBuryCreature nts = new NTS_BuildComponentGraveBuryCreature ();
		nts.TimeStamp = NTTimeManager.NTTimeGame;
		nts.NTIdentityIDBuildComponent = NTIdentity.ID;

		// The armour has to come off before NTBuryAction, because that method destroys the
		// creature.
		MainManager.ItemContainerManager.TryUnEquipBodyArmorServer(GraveNpcSlots[0].ReferencedNpc, NTIdentity.OwnerID);
		NTBuryAction (nts);
		MainManager.NetworkMainManager.NetworkBuildComponentManager.SendBuildComponentGraveBuryCreature (nts);
	}

	//Client
	public void NTBuryCreatureClient (NTS_BuildComponentGraveBuryCreature nts)
	{
		NTBuryAction (nts);
	}

	//Bury
	private void NTBuryAction (NTS_BuildComponentGraveBuryCreature nts)
	{
		// The name and owner are read from the slot 0 npc before DestroyCreature at the end, so
		// this order must stay.
		BCI.BCItemSlots [0].SetNull ();
		IsCreatureBurried = true;
		NameBurriedCreature = GraveNpcSlots [0].ReferencedNpc.CreatureControlInfo.GetFullName ();

		AIPlayer aiplayer = AIPlayerManager.GetAIPlayer (GraveNpcSlots[0].ReferencedNpc.NTIdentity.OwnerID);
		// For npcs of a non-player owner, the name gets the diplomacy label between this grave's
		// owner and that owner appended in parentheses.
		if (!aiplayer.IsPlayer) {
			NameBurriedCreature += " (" + AIPlayerManager.GetMsgDiplomacyType (AIPlayerManager.GetDiplomacyType (NTIdentity.OwnerID, aiplayer.OwnerID)) + ")";
		}

		//Mood for buried
		if (GraveNpcSlots [0].ReferencedNpc.NTIdentity.OwnerID == NTSettings.MAIN_OWNER_ID) {
			GRAVE_TYPE graveType = ((ItemBuildComponentGrave)ItemBuildComponent).PSIBuildComponentGrave.GraveType;
			if (graveType == GRAVE_TYPE.CHEAP) {
				MoodFunctions.CheckNpcDestroyed (GraveNpcSlots [0].ReferencedNpc, GetLockedObject (), transform.position, nts.TimeStamp, 
				                                 MoodFunctions.NPC_DESTROY_TYPE.BURRIED_CHEAP);
			}
			if (graveType == GRAVE_TYPE.ACCEPTABLE) {
				MoodFunctions.CheckNpcDestroyed (GraveNpcSlots [0].ReferencedNpc, GetLockedObject (), transform.position, nts.TimeStamp, 
				                                 MoodFunctions.NPC_DESTROY_TYPE.BURRIED_ACCEPTABLE);
			}
		}

		MainManager.NpcManager.DestroyCreature (GraveNpcSlots [0].ReferencedNpc, nts.TimeStamp, AINpcManager.DESPAWN_TYPE.NULL);
		
		PlayerBuildComponentController.TryReInitBuildComponent (this);
	}

	//UnBury
	public bool IsRightCreatureOnIt ()
	{
		// True only when the first item slot holds an object and it is exactly the npc linked in
		// slot 0.
		return BCI.BCItemSlots [0].ItemUnit.ReferencedObject != null && 
				BCI.BCItemSlots [0].ItemUnit.ReferencedObject == (object)GraveNpcSlots [0].ReferencedNpc;
	}

	public bool IsRemoveValid ()
	{
		// Removal applies when the first item slot holds something other than the linked npc.
		if (!BCI.BCItemSlots [0].ItemUnit.IsNull () && 
		    BCI.BCItemSlots [0].ItemUnit.ReferencedObject != (object)GraveNpcSlots [0].ReferencedNpc) {
			return true;
		}
		return false;
	}
	
	public ItemContainerTerrainZoneTarget GetItemContainerTerrainZoneTargetForNpcRemove (
																						 Npc npc, ref ItemUnitResource itemUnitTransport)
	{
		ItemUnitResource itemUnit = BCI.BCItemSlots [0].ItemUnit;
		
		// Targets the whole stack in the first item slot (itemUnit.Count) from the npc's current
		// block. The same unit is passed back through itemUnitTransport.
		ItemContainerTerrainZoneTarget itemContainerTarget = ItemContainerManager.TryCreateItemContainerTerrainZoneTarget (npc.NpcMoveController.GetCurrentTerrainBlock (),  
		                                                                                                                  npc.NpcMoveController.TPNL, itemUnit, itemUnit.Count, npc.NTIdentity.OwnerID);
		itemUnitTransport = itemUnit;
		return itemContainerTarget;
	}

	public bool IsItemContainerValid (Npc npc, ItemContainer itemContainer, ref int slotIndex)
	{
		for (int i = 0; i < GraveNpcSlots.Count; i++) {
			// Set on every pass, so with no match it ends as the last index, or stays unchanged
			// when there are no slots.
			slotIndex = i;
			// Only the first slot whose npc is the container's item is path-checked, and that
			// result is returned.
			if ((object)GraveNpcSlots[i].ReferencedNpc == itemContainer.ItemSlot.ItemUnit.ReferencedObject) {
				bool valid = TerrainPathManager.IsTerrainPathValidOnly (npc.NpcMoveController.GetCurrentTerrainBlock (), 
				                                                        itemContainer.TerrainBlock, npc.NpcMoveController.TPNL);
				return valid;
			}
		}
		return false;
	}

	public override void DestroyBuildComponent (long timeStamp)
	{
		base.DestroyBuildComponent (timeStamp);
		
		// After base destruction, every link is cleared on both sides so no npc keeps a reference
		// to the destroyed grave.
		for (int i = 0; i < GraveNpcSlots.Count; i++) {
			if (GraveNpcSlots[i].ReferencedNpc != null) {
				GraveNpcSlots[i].ReferencedNpc.NpcStatusController.GraveNpcSlot = null;
				GraveNpcSlots[i].ReferencedNpc = null;
			}
		}
	}

}
