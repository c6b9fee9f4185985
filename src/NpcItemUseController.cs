/*
 * Manages what an NPC carries and wears: one transported item, a main weapon slot (melee or
 * ranged), a block slot, body armor, ammo and a supply bag. Equip requests go through EquipWeapon,
 * which picks a path by item class, unequips slots that conflict, then EquipWeaponBase spawns the
 * item object on its holder, reads its EquipmentBase, adds attribute modifiers and sets animation
 * state and combat info. The UnEquip methods reverse those steps, and most state changes end in
 * GeneralEquipAction to refresh view range, creature re-init, UI and colony defence mood. Init
 * must run before Load or any equip call, because every path dereferences Npc. Save and Load
 * round-trip the slot contents plus state specific to the equipped weapon controller.
 */
using UnityEngine;

public class NpcItemUseController : MonoBehaviour
{
	/// <summary>
	/// Assigned only by Init; almost every method here reads it without a null check.
	/// </summary>
	public Npc Npc { get; private set; }

	/// <summary>
	/// Holds the object shown for the carried item; spawned by Load, TryResetItemUnitTransport and
	/// LoadSpecialItemTransport, destroyed by Clear.
	/// </summary>
	public ItemHolder ItemHolderTransport;
	/// <summary>
	/// The main weapon fills both ItemHolderWeapon and ItemHolderSpecial, and both are destroyed
	/// together when a melee or ranged weapon is unequipped.
	/// </summary>
	public ItemHolder ItemHolderWeapon, ItemHolderBlock, ItemHolderBodyArmor, ItemHolderSpecial, ItemHolderTool, ItemHolderTool2;

	/// <summary>
	/// Components read from the spawned objects; each is null while its slot is empty, and the
	/// Is*Equiped checks and SetVisibile rely on that.
	/// </summary>
	public EquipmentBase EquipmentBaseWeapon, EquipmentBaseBlock, EquipmentBaseBodyArmor;

	/// <summary>
	/// Slot contents: an empty slot is an ItemUnitResource marked with SetNull and tested with
	/// IsNull, not a null reference.
	/// </summary>
	public ItemUnitResource ItemUnitTransport = new ItemUnitResource();
	public ItemUnitResource ItemUnitWeapon = new ItemUnitResource();
	/// <summary>
	/// Stored in saves as SaveItemUnitWeapon1; on load it goes back through EquipWeapon, so the
	/// item's class decides its slot again.
	/// </summary>
	public ItemUnitResource ItemUnitWeaponBlock = new ItemUnitResource();
	public ItemUnitResource ItemUnitBodyArmor = new ItemUnitResource();

	/// <summary>
	/// Ammo state shared with the equipped weapon: EquipAmmo hands the weapon the ammo unit from
	/// before and after each change.
	/// </summary>
	public AmmoUseController AmmoUseController = new AmmoUseController();

	public SupplyBagController SupplyBagController = new SupplyBagController();

	/// <summary>
	/// One instance is reused so that TryRadiationSourceAction adds and later removes the same
	/// source registration.
	/// </summary>
	[HideInInspector]
	public RadiationSourceInfo radiationSourceinfoTransport = new RadiationSourceInfo();

	/// <summary>
	/// This class only stores these through the accessor methods below; it never reads them itself.
	/// </summary>
	private bool
		isWFSVWeapon, isWFSVBlock, isWFSVBodyArmor;

	/// <summary>
	/// IsItemHolderVisible is combined with NPC visibility in SetVisibile; IsHoldPriorityItem
	/// counts only while a transport item is present and is reset by Clear.
	/// </summary>
	public bool 
		IsItemHolderVisible = true,
	    IsHoldPriorityItem;

	//weapon memory System
	public int CurrentRememberIDWeapon = -1;
	/// <summary>
	/// -1 is the default; both values are only copied to and from saves here.
	/// </summary>
	public int CurrentRememberIDBlock = -1;


	public bool IsWFSVWeapon() { return isWFSVWeapon; }
	public bool IsWFSVBlock() { return isWFSVBlock; }
	public bool IsWFSVBodyArmor() { return isWFSVBodyArmor; }
	public void SetWFSVWeapon(bool value) { isWFSVWeapon = value; }
	public void SetWFSVBlock(bool value) { isWFSVBlock = value; }
	public void SetWFSVBodyArmor(bool value) { isWFSVBodyArmor = value; }

	#region Item

	/// <summary>
	/// Must run before anything else, since Load, the equip paths and the refresh calls all use
	/// Npc.
	/// </summary>
	public void Init(Npc npc)
	{
		Npc = npc;
	}

	#endregion

	/// <summary>
	/// Order matters: weapons are equipped through EquipWeapon first, so EquipmentBaseWeapon exists
	/// before the controller-specific state below is loaded into it. Body armor with ItemID 0 is
	/// skipped as well as a null unit.
	/// </summary>
	public void Load(SaveNpcItemUseController save)
	{
//		Equipments Load.
		CurrentRememberIDWeapon = save.CurrentRememberIDWeapon;
		CurrentRememberIDBlock = save.CurrentRememberIDBlock;
		if (!save.SaveItemUnitTransport.IsNull)
		{
			ItemUnitTransport = SaveItemUnitResource.ConvertTo(save.SaveItemUnitTransport);

			ItemHolderTransport.GOItem = ItemCreator.TrySpawnItemUnitOnTransportHolder(ItemUnitTransport, ItemHolderTransport.Transform, Npc);
		}
		// Weapon0 is the main slot and Weapon1 the block slot; a ranged weapon and a block unequip
		// each other, so a saved pair only loads fully as melee plus block.
		if (!save.SaveItemUnitWeapon0.IsNull)
		{
			EquipWeapon(SaveItemUnitResource.ConvertTo(save.SaveItemUnitWeapon0), NTTimeManager.NTTimeGame);
		}
		if (!save.SaveItemUnitWeapon1.IsNull)
		{
			EquipWeapon(SaveItemUnitResource.ConvertTo(save.SaveItemUnitWeapon1), NTTimeManager.NTTimeGame);
		}
		if (!save.SaveItemUnitBodyArmor.IsNull && save.SaveItemUnitBodyArmor.ItemID != 0)
		{
			EquipWeapon(SaveItemUnitResource.ConvertTo(save.SaveItemUnitBodyArmor), NTTimeManager.NTTimeGame);
		}
		// Runs after the weapons are equipped, so it follows the ammo re-initialisation done when
		// a rocket launcher or flamethrower is equipped.
		AmmoUseController.Load(save.SaveAmmoUseController);
//		Actual Equipments Load.

		SupplyBagController.Load(save.SaveSupplyBagController);

		// The saved controller state is chosen by the runtime type of the equipped weapon; with no
		// weapon none of these checks match.
		if (EquipmentBaseWeapon is WeaponControllerBow)
		{
			((WeaponControllerBow)EquipmentBaseWeapon).Load(save.SaveWeaponBowController);
		}

		if (EquipmentBaseWeapon is WeaponControllerPistol)
		{
			((WeaponControllerPistol)EquipmentBaseWeapon).Load(save.SaveWeaponGunController);
		}

		if (EquipmentBaseWeapon is WeaponControllerRocketLauncher)
		{
			((WeaponControllerRocketLauncher)EquipmentBaseWeapon).Load(save.SaveWeaponRPGController);
		}

		if (EquipmentBaseWeapon is WeaponControllerFlameThrower)
		{
			((WeaponControllerFlameThrower)EquipmentBaseWeapon).Load(save.SaveWeaponFlameThrowerController);
		}

		if (EquipmentBaseWeapon is WeaponControllerMiniGun)
		{
			((WeaponControllerMiniGun)EquipmentBaseWeapon).Load(save.SaveWeaponMiniGunController);
		}

		if (EquipmentBaseWeapon is WeaponControllerThrow)
		{
			((WeaponControllerThrow)EquipmentBaseWeapon).Load(save.SaveWeaponThrowController);
		}

		// Restores the aiming marker on the name panel from the reloaded weapon's IsAiming.
		if (EquipmentBaseWeapon != null)
		{
			Npc.UIIconNpcNamePanelScript.SetAimingActive(EquipmentBaseWeapon.IsAiming);
		}

		IsItemHolderVisible = save.IsItemHolderVisible;
		IsHoldPriorityItem = save.IsHoldPriorityItem;
	}

	/// <summary>
	/// Empty slots are converted too; Load tells them apart by IsNull. Only the controller state
	/// matching the weapon type is written, since the checks form an else-if chain.
	/// </summary>
	public SaveNpcItemUseController Save()
	{
		var save = new SaveNpcItemUseController();

//		Equipments Save.
		save.SaveItemUnitTransport = SaveItemUnitResource.ConvertFrom(ItemUnitTransport);
		save.SaveItemUnitWeapon0 = SaveItemUnitResource.ConvertFrom(ItemUnitWeapon);
		save.SaveItemUnitWeapon1 = SaveItemUnitResource.ConvertFrom(ItemUnitWeaponBlock);
		save.SaveItemUnitBodyArmor = SaveItemUnitResource.ConvertFrom(ItemUnitBodyArmor);
		save.SaveAmmoUseController = AmmoUseController.Save();

		save.SaveSupplyBagController = SupplyBagController.Save();

		if (EquipmentBaseWeapon is WeaponControllerBow)
		{
			save.SaveWeaponBowController = ((WeaponControllerBow)EquipmentBaseWeapon).Save();
		}
		else if (EquipmentBaseWeapon is WeaponControllerPistol)
		{
			save.SaveWeaponGunController = ((WeaponControllerPistol)EquipmentBaseWeapon).Save();
		}
		else if (EquipmentBaseWeapon is WeaponControllerRocketLauncher)
		{
			save.SaveWeaponRPGController = ((WeaponControllerRocketLauncher)EquipmentBaseWeapon).Save();
		}
		else if (EquipmentBaseWeapon is WeaponControllerFlameThrower)
		{
			save.SaveWeaponFlameThrowerController = ((WeaponControllerFlameThrower)EquipmentBaseWeapon).Save();
		}
		else if (EquipmentBaseWeapon is WeaponControllerMiniGun)
		{
			save.SaveWeaponMiniGunController = ((WeaponControllerMiniGun)EquipmentBaseWeapon).Save();
		}
		else if (EquipmentBaseWeapon is WeaponControllerThrow)
		{
			save.SaveWeaponThrowController = ((WeaponControllerThrow)EquipmentBaseWeapon).Save();
		}

		save.IsItemHolderVisible = IsItemHolderVisible;
		save.IsHoldPriorityItem = IsHoldPriorityItem;
		save.CurrentRememberIDWeapon = CurrentRememberIDWeapon;
		save.CurrentRememberIDBlock = CurrentRememberIDBlock;
//		Actual Equipments Save.
		return save;
	}

	#region Update Functions

	/// <summary>
	/// Sends an ammo sync only when one is pending and the controller reports it is due; resetting
	/// afterwards stops the same sync from being sent again on the next update.
	/// </summary>
	public void UpdateNpcItemUseControllerServer()
	{
		if (AmmoUseController.IsAmmoToSyncServer())
		{
			if (AmmoUseController.UpdateSTAmmoSyncServer())
			{
				SendAmmoSyncUpdateServer();
				AmmoUseController.ResetAmmoSyncServer();
			}
		}
	}

	private void SendAmmoSyncUpdateServer()
	{
		// The message carries the NPC identity and the current ammo count, which
		// NTAmmoSyncUpdateClient applies on the receiving side.
		var nts = new NTS_CreatureAmmoServerSyncUpdate
		{
			NTIdentityIDCreature = Npc.NTIdentity.ID,
			Count = AmmoUseController.GetCurrentCount(),
		};
		MainManager.NetworkMainManager.NetworkNpcManager.SendCreatureAmmoServerSyncUpdateServer(nts);
	}

	/// <summary>
	/// Client side of the ammo sync: sets the count, then refreshes UI and dependent state through
	/// GeneralEquipAction.
	/// </summary>
	public void NTAmmoSyncUpdateClient(NTS_CreatureAmmoServerSyncUpdate nts)
	{
		AmmoUseController.SetAmmoSyncClient(nts.Count);
		GeneralEquipAction();
		Log.Writeln("Ammo Sync Done: " + nts.Count);
	}

	/// <summary>
	/// Searches the weapon, block and body armor slots in that order and returns the equipment
	/// whose attribute list contains n (compared with ==); returns null when no slot holds it or
	/// all slots are empty.
	/// </summary>
	public ItemEquipment GetItemOfAttributeInfo(NpcAttributeInfo n)
	{
		if (EquipmentBaseWeapon != null)
		{
			for (int i = 0, loopMax = EquipmentBaseWeapon.ItemEquipment.PSIEquipment.NpcAttributeInfos.Count; i < loopMax; i++)
			{
				if (n == EquipmentBaseWeapon.ItemEquipment.PSIEquipment.NpcAttributeInfos[i])
				{
					return EquipmentBaseWeapon.ItemEquipment;
				}
			}
		}

		if (EquipmentBaseBlock != null)
		{
			for (int i = 0, loopMax = EquipmentBaseBlock.ItemEquipment.PSIEquipment.NpcAttributeInfos.Count; i < loopMax; i++)
			{
				if (n == EquipmentBaseBlock.ItemEquipment.PSIEquipment.NpcAttributeInfos[i])
				{
					return EquipmentBaseBlock.ItemEquipment;
				}
			}
		}

		if (EquipmentBaseBodyArmor != null)
		{
			for (int i = 0, loopMax = EquipmentBaseBodyArmor.ItemEquipment.PSIEquipment.NpcAttributeInfos.Count; i < loopMax; i++)
			{
				if (n == EquipmentBaseBodyArmor.ItemEquipment.PSIEquipment.NpcAttributeInfos[i])
				{
					return EquipmentBaseBodyArmor.ItemEquipment;
				}
			}
		}

		return null;
	}

	/// <summary>
	/// Attention! This function allowed to run on both server and client.
	/// </summary>
	/// <param name="isArmed">If set to <c>true</c> is armed.</param>
	public void SetWeaponArmed(bool isArmed)
	{
		// Animation mode and look reset apply even with no weapon equipped; only the weapon's own
		// armed state needs one.
		Npc.NpcAnimationController.SetModeWeaponArmed00(isArmed);
		Npc.NpcLookController.ResetLookController();

		if (EquipmentBaseWeapon == null) { return; }

		EquipmentBaseWeapon.SetArmed(isArmed);
	}

	/// <summary>
	/// Combat flag and UI marker always follow isAiming, but the aim animation mode is only
	/// switched off here, never on. The weapon is re-initialised with the time stamp and seed
	/// before SetAiming.
	/// </summary>
	public void SetAimingAtTimeStamp(bool isAiming, long timeStamp, int seed)
	{
		Npc.CreatureCombatController.IsAiming = isAiming;
		Npc.UIIconNpcNamePanelScript.SetAimingActive(isAiming);
		if (!isAiming)
		{
			Npc.NpcAnimationController.SetModeWeaponAim00(isAiming);
		}

		if (EquipmentBaseWeapon == null) { return; }

		EquipmentBaseWeapon.ReInitAiming(isAiming, timeStamp, seed);
		EquipmentBaseWeapon.SetAiming(isAiming);
	}

	/// <summary>
	/// Body armor speeds are not touched here; only the weapon and block slots are updated.
	/// </summary>
	public void SetAllSpeeds()
	{
		if (EquipmentBaseWeapon != null)
		{
			EquipmentBaseWeapon.SetAllSpeeds();
		}

		if (EquipmentBaseBlock != null)
		{
			EquipmentBaseBlock.SetAllSpeeds();
		}
	}

	#endregion

	#region Equip Weapon

	/// <summary>
	/// Subtracts thrown units from the weapon stack. Example: Count 3 and count 3 gives 0, so the
	/// weapon is unequipped; count 2 leaves 1 and only refreshes. UnEquipWeaponRange returns early
	/// unless the item is an ItemWeaponRange.
	/// </summary>
	public void RemoveThrow(int count, long timeStamp)
	{
		if (ItemUnitWeapon.IsNull()) { return; }

		ItemUnitWeapon.Count -= count;

		if (ItemUnitWeapon.Count <= 0)
		{
			UnEquipWeaponRange(timeStamp);
		}
		else
		{
			GeneralEquipAction();
		}
	}

	/// <summary>
	/// The ammo unit before and after the controller's change is captured so the weapon can react
	/// to the swap.
	/// </summary>
	public void EquipAmmo(ItemUnitResource itemUnit, long timeStamp)
	{
		itemUnit.Status.TransportType = (int)ItemFunctions.ITEM_TRANSPORT_TYPE.DEFAULT;
		var itemUnitAmmoOld = AmmoUseController.GetItemUnitAmmo();
		AmmoUseController.EquipAmmo(itemUnit, timeStamp);
		var itemUnitAmmoNext = AmmoUseController.GetItemUnitAmmo();

		if (EquipmentBaseWeapon != null)
		{
			EquipmentBaseWeapon.EquipAmmo(itemUnitAmmoOld, itemUnitAmmoNext, timeStamp);
		}
		GeneralEquipAction();
		NpcTraitManager.TryMakeTraitActionOnWeapon(Npc, timeStamp);
	}

	/// <summary>
	/// Same body as RemoveAmmoItemServer; the client path below uses the sync variant instead.
	/// </summary>
	public void RemoveAmmoItemBoth(int count)
	{
		AmmoUseController.RemoveAmmoTypeItem(count);
		GeneralEquipAction();
	}

	public void RemoveAmmoItemServer(int count)
	{
		AmmoUseController.RemoveAmmoTypeItem(count);
		GeneralEquipAction();
	}

	public void RemoveAmmoItemClient(int count)
	{
		// Uses the client sync removal so local counts stay consistent with the server's periodic
		// ammo sync.
		AmmoUseController.RemoveAmmoTypeItemAmmoSyncClient(count);
		GeneralEquipAction();
	}

	public void UnequipAmmo(long timeStamp)
	{
		AmmoUseController.UnequipAmmo();
		GeneralEquipAction();
		NpcTraitManager.TryMakeTraitActionOnWeapon(Npc, timeStamp);
	}

	/// <summary>
	/// Toggles fuel use with the time stamp, then refreshes dependent state.
	/// </summary>
	public void SetFuelAmmo(bool isActive, long timeStamp)
	{
		AmmoUseController.SetFuelUseActive(timeStamp, isActive);
		GeneralEquipAction();
	}

	/// <summary>
	/// Chooses the slot by item class; melee is tested before ranged. An item of none of these
	/// classes still gets its transport type reset and a refresh, but no slot changes.
	/// </summary>
	public void EquipWeapon(ItemUnitResource itemUnit, long timeStamp)
	{
		itemUnit.Status.TransportType = (int)ItemFunctions.ITEM_TRANSPORT_TYPE.DEFAULT;
		if (itemUnit.Item is ItemWeaponMelee)
		{
			EquipWeaponMelee(itemUnit, timeStamp);
		}
		else if (itemUnit.Item is ItemWeaponRange)
		{
			EquipWeaponRange(itemUnit, timeStamp);
		}
		else if (itemUnit.Item is ItemWeaponBlock)
		{
			EquipWeaponBlock(itemUnit, timeStamp);
		}
		else if (itemUnit.Item is ItemBodyArmor)
		{
			EquipBodyArmor(itemUnit, timeStamp);
		}
		GeneralEquipAction();
	}

	/// <summary>
	/// Armor only replaces armor; passport images are rebuilt because the NPC's appearance changes.
	/// </summary>
	private void EquipBodyArmor(ItemUnitResource itemUnit, long timeStamp)
	{
		ItemFunctions.TrySetCreatureReleationOnItemUnit(Npc, ref itemUnit, false);

		UnEquipBodyArmor(timeStamp);
		EquipWeaponBase(itemUnit, timeStamp);

		SetVisibile(Npc.currentVisibility);
		Npc.NpcLookController.ReCreatePassPortImages();
	}

	/// <summary>
	/// A block replaces any block and removes a ranged weapon; a melee weapon stays, which allows
	/// IsMeleeAndBlockEquiped.
	/// </summary>
	private void EquipWeaponBlock(ItemUnitResource itemUnit, long timeStamp)
	{
		ItemFunctions.TrySetCreatureReleationOnItemUnit(Npc, ref itemUnit, false);

		UnEquipWeaponBlock(timeStamp);
		UnEquipWeaponRange(timeStamp);
		EquipWeaponBase(itemUnit, timeStamp);

		SetVisibile(Npc.currentVisibility);
	}

	/// <summary>
	/// Melee and ranged share the main slot, so both are cleared first; the block slot is kept.
	/// </summary>
	private void EquipWeaponMelee(ItemUnitResource itemUnit, long timeStamp)
	{
		ItemFunctions.TrySetCreatureReleationOnItemUnit(Npc, ref itemUnit, true);

		UnEquipWeaponMelee(timeStamp);
		UnEquipWeaponRange(timeStamp);
		EquipWeaponBase(itemUnit, timeStamp);
		NpcTraitManager.TryMakeTraitActionOnWeapon(Npc, timeStamp);

		SetVisibile(Npc.currentVisibility);
	}

	/// <summary>
	/// A ranged weapon clears the main slot and the block slot.
	/// </summary>
	private void EquipWeaponRange(ItemUnitResource itemUnit, long timeStamp)
	{
		ItemFunctions.TrySetCreatureReleationOnItemUnit(Npc, ref itemUnit, true);

		UnEquipWeaponMelee(timeStamp);
		UnEquipWeaponRange(timeStamp);
		UnEquipWeaponBlock(timeStamp);
		EquipWeaponBase(itemUnit, timeStamp);
		NpcTraitManager.TryMakeTraitActionOnWeapon(Npc, timeStamp);

		SetVisibile(Npc.currentVisibility);
	}

	/// <summary>
	/// Returns on an empty unit. The cast to ItemEquipment and the GetComponent calls assume the
	/// item is equipment and that the spawned object carries an EquipmentBase; the slot is chosen
	/// by class, with anything not armor or block going to the main weapon slot.
	/// </summary>
	private void EquipWeaponBase(ItemUnitResource itemUnit, long timeStamp)
	{
		if (itemUnit.IsNull()) { return; }

		var w = (ItemEquipment)itemUnit.Item;

		if (itemUnit.Item is ItemBodyArmor)
		{
			ItemUnitBodyArmor = itemUnit;
			ItemHolderBodyArmor.GOItem = ItemCreator.TrySpawnItemOnBodyArmornHolder(itemUnit.Item, ItemHolderBodyArmor.Transform);
			EquipmentBaseBodyArmor = ItemHolderBodyArmor.GOItem.GetComponent<EquipmentBase>();
			EquipmentBaseBodyArmor.Init(Npc, (ItemEquipment)ItemUnitBodyArmor.Item);
			SetAttributes(EquipmentBaseBodyArmor, ItemUnitBodyArmor, true, timeStamp);

			// Combat defence info is set only when the equipment type also says body armor.
			if (w.PSIEquipment.EquipmentType == EquipmentBase.EQUIPMENTTYPE.BODYARMOR)
			{
				Npc.CreatureCombatController.SetCombatInfoBodyArmor(((ItemBodyArmor)w).PSICombatInfoDefence);
			}
		}
		else if (itemUnit.Item is ItemWeaponBlock)
		{
			ItemUnitWeaponBlock = itemUnit;
			ItemHolderBlock.GOItem = ItemCreator.TrySpawnItemOnWeaponHolder(itemUnit.Item, ItemHolderBlock.Transform);
			EquipmentBaseBlock = ItemHolderBlock.GOItem.GetComponent<EquipmentBase>();
			EquipmentBaseBlock.Init(Npc, (ItemEquipment)ItemUnitWeaponBlock.Item);
			SetAttributes(EquipmentBaseBlock, ItemUnitWeaponBlock, true, timeStamp);

			// Only a SHIELD type switches to melee animation and sets block combat info; other
			// block types just get the object and attributes.
			if (w.PSIEquipment.EquipmentType == EquipmentBase.EQUIPMENTTYPE.SHIELD)
			{
				Npc.NpcAnimationController.SetStateWeaponMelee00();
				Npc.CreatureCombatController.SetCombatInfoBlock(((ItemWeaponBlock)w).PSICombatInfoDefence);
			}

			// Armed state follows whether the NPC is currently in combat.
			SetWeaponArmed(Npc.CreatureCombatController.IsInCombatState);
		}
		else
		{
			ItemUnitWeapon = itemUnit;
			ItemHolderWeapon.GOItem = ItemCreator.TrySpawnItemOnWeaponHolder(itemUnit.Item, ItemHolderWeapon.Transform);
			// The special holder may receive no object, hence the null check before
			// InitSpecialEquipment.
			ItemHolderSpecial.GOItem = ItemCreator.TrySpawnItemOnSpecialHolder(itemUnit.Item, ItemHolderSpecial.Transform);
			EquipmentBaseWeapon = ItemHolderWeapon.GOItem.GetComponent<EquipmentBase>();
			EquipmentBaseWeapon.Init(Npc, (ItemEquipment)ItemUnitWeapon.Item);

			if (ItemHolderSpecial.GOItem != null)
			{
				EquipmentBaseWeapon.InitSpecialEquipment(ItemHolderSpecial.GOItem.GetComponent<EquipmentSpecial>());
			}

			SetAttributes(EquipmentBaseWeapon, ItemUnitWeapon, true, timeStamp);

			// Each branch casts w to the class matching its equipment type, so type and class must
			// agree or the cast throws.
			if (w.PSIEquipment.EquipmentType == EquipmentBase.EQUIPMENTTYPE.MELEE)
			{
				Npc.NpcAnimationController.SetStateWeaponMelee00();
				Npc.CreatureCombatController.SetCombatInfoMelee(((ItemWeaponMelee)w).PSICombatInfoDefence, ((ItemWeaponMelee)w).PSICombatInfoMelee);
			}
			else if (w.PSIEquipment.EquipmentType == EquipmentBase.EQUIPMENTTYPE.MELEETB)
			{
				Npc.NpcAnimationController.SetStateWeaponMelee00();
				Npc.CreatureCombatController.SetCombatInfoMelee(((ItemWeaponMelee)w).PSICombatInfoDefence, ((ItemWeaponMelee)w).PSICombatInfoMelee);
			}
			else if (w.PSIEquipment.EquipmentType == EquipmentBase.EQUIPMENTTYPE.BOW)
			{
				Npc.NpcAnimationController.SetStateWeaponBow00();
				Npc.CreatureCombatController.SetCombatInfoRange(((ItemWeaponRange)w).PSICombatInfoDefence, ((ItemWeaponRange)w).PSICombatInfoMelee, ((ItemWeaponRange)w).PSICombatInfoRange);
			}
			else if (w.PSIEquipment.EquipmentType == EquipmentBase.EQUIPMENTTYPE.CROSSBOW)
			{
				Npc.NpcAnimationController.SetStateWeaponCrossBow00();
				Npc.CreatureCombatController.SetCombatInfoRange(((ItemWeaponRange)w).PSICombatInfoDefence, ((ItemWeaponRange)w).PSICombatInfoMelee, ((ItemWeaponRange)w).PSICombatInfoRange);
			}
			else if (w.PSIEquipment.EquipmentType == EquipmentBase.EQUIPMENTTYPE.MODERNCROSSBOW)
			{
				Npc.NpcAnimationController.SetStateWeaponModernCrossBow00();
				Npc.CreatureCombatController.SetCombatInfoRange(((ItemWeaponRange)w).PSICombatInfoDefence, ((ItemWeaponRange)w).PSICombatInfoMelee, ((ItemWeaponRange)w).PSICombatInfoRange);
			}
			else if (w.PSIEquipment.EquipmentType == EquipmentBase.EQUIPMENTTYPE.PISTOL)
			{
				Npc.NpcAnimationController.SetStateWeaponPistol00();
				Npc.CreatureCombatController.SetCombatInfoRange(((ItemWeaponRange)w).PSICombatInfoDefence, ((ItemWeaponRange)w).PSICombatInfoMelee, ((ItemWeaponRange)w).PSICombatInfoRange);
			}
			else if (w.PSIEquipment.EquipmentType == EquipmentBase.EQUIPMENTTYPE.SHOTGUN)
			{
				// Shotgun and machine gun share the MP5 animation state.
				Npc.NpcAnimationController.SetStateWeaponMP5();
				Npc.CreatureCombatController.SetCombatInfoRange(((ItemWeaponRange)w).PSICombatInfoDefence, ((ItemWeaponRange)w).PSICombatInfoMelee, ((ItemWeaponRange)w).PSICombatInfoRange);
			}
			else if (w.PSIEquipment.EquipmentType == EquipmentBase.EQUIPMENTTYPE.MACHINEGUN)
			{
				Npc.NpcAnimationController.SetStateWeaponMP5();
				Npc.CreatureCombatController.SetCombatInfoRange(((ItemWeaponRange)w).PSICombatInfoDefence, ((ItemWeaponRange)w).PSICombatInfoMelee, ((ItemWeaponRange)w).PSICombatInfoRange);
			}
			else if (w.PSIEquipment.EquipmentType == EquipmentBase.EQUIPMENTTYPE.ROCKETLAUNCHER)
			{
				Npc.NpcAnimationController.SetStateWeaponRocketLauncher00();
				Npc.CreatureCombatController.SetCombatInfoRange(((ItemWeaponRange)w).PSICombatInfoDefence, ((ItemWeaponRange)w).PSICombatInfoMelee, ((ItemWeaponRange)w).PSICombatInfoRange);
				// Rocket launcher, flamethrower and minigun each also prepare the ammo controller;
				// the minigun's sync flag comes from its item data and is cleared again by
				// UnEquipWeaponRange.
				AmmoUseController.ReInitItem();
			}
			else if (w.PSIEquipment.EquipmentType == EquipmentBase.EQUIPMENTTYPE.FLAMETHROWER)
			{
				Npc.NpcAnimationController.SetStateWeaponFlameThrower00();
				Npc.CreatureCombatController.SetCombatInfoRange(((ItemWeaponRange)w).PSICombatInfoDefence, ((ItemWeaponRange)w).PSICombatInfoMelee, ((ItemWeaponRange)w).PSICombatInfoRange);
				AmmoUseController.ReInitFuel((ItemWeaponRangeFlamethrower)w);
			}
			else if (w.PSIEquipment.EquipmentType == EquipmentBase.EQUIPMENTTYPE.MINIGUN)
			{
				Npc.NpcAnimationController.SetStateWeaponMiniGun();
				Npc.CreatureCombatController.SetCombatInfoRange(((ItemWeaponRange)w).PSICombatInfoDefence, ((ItemWeaponRange)w).PSICombatInfoMelee, ((ItemWeaponRange)w).PSICombatInfoRange);
				AmmoUseController.SetIsAmmoSync(((ItemWeaponRangeMiniGun)w).PSIWeaponAmmoItemsInfo.IsUseServerDelayUpdate);
			}
			else if (w.PSIEquipment.EquipmentType == EquipmentBase.EQUIPMENTTYPE.THROW)
			{
				Npc.NpcAnimationController.SetStateWeaponThrow();
				Npc.CreatureCombatController.SetCombatInfoRange(((ItemWeaponRange)w).PSICombatInfoDefence, ((ItemWeaponRange)w).PSICombatInfoMelee, ((ItemWeaponRange)w).PSICombatInfoRange);
			}
		}

		// Runs for every slot branch after the combat info has been replaced.
		Npc.CreatureCombatController.TryResetWeaponssArmed();
	}

	/// <summary>
	/// Attributes are removed before the object is destroyed and the unit is nulled, because
	/// SetAttributes reads the EquipmentBase attribute list and the item ID.
	/// </summary>
	public void UnEquipBodyArmor(long timeStamp)
	{
		if (ItemUnitBodyArmor.IsNull() || !(ItemUnitBodyArmor.Item is ItemBodyArmor)) { return; }

		Npc.CreatureCombatController.SetCombatInfoBodyArmor(null);

		SetAttributes(EquipmentBaseBodyArmor, ItemUnitBodyArmor, false, timeStamp);

		EquipmentBaseBodyArmor.DestroyEquipmentBase();
		ItemHolderBodyArmor.Destroy();
		ItemUnitBodyArmor.SetNull();
		EquipmentBaseBodyArmor = null;

		GeneralEquipAction();
		NpcTraitManager.TryMakeTraitActionOnWeapon(Npc, timeStamp);
		Npc.NpcLookController.ReCreatePassPortImages();
	}

	public void UnEquipWeaponMelee(long timeStamp)
	{
		// Only acts when the main slot holds a melee item, so calling it with a ranged weapon
		// equipped does nothing.
		if (ItemUnitWeapon.IsNull() || !(ItemUnitWeapon.Item is ItemWeaponMelee)) { return; }

		Npc.CreatureCombatController.SetCombatInfoMelee(null, null);

		SetAttributes(EquipmentBaseWeapon, ItemUnitWeapon, false, timeStamp);

		EquipmentBaseWeapon.DestroyEquipmentBase();
		ItemHolderWeapon.Destroy();
		ItemHolderSpecial.Destroy();
		ItemUnitWeapon.SetNull();
		EquipmentBaseWeapon = null;

		GeneralEquipAction();
		NpcTraitManager.TryMakeTraitActionOnWeapon(Npc, timeStamp);
	}

	public void UnEquipWeaponRange(long timeStamp)
	{
		// Only acts when the main slot holds a ranged item; cleanup matches the melee path plus
		// the ammo sync reset.
		if (ItemUnitWeapon.IsNull() || !(ItemUnitWeapon.Item is ItemWeaponRange)) { return; }

		Npc.CreatureCombatController.SetCombatInfoRange(null, null, null);

		SetAttributes(EquipmentBaseWeapon, ItemUnitWeapon, false, timeStamp);

		EquipmentBaseWeapon.DestroyEquipmentBase();
		ItemHolderWeapon.Destroy();
		ItemHolderSpecial.Destroy();
		ItemUnitWeapon.SetNull();
		EquipmentBaseWeapon = null;

		AmmoUseController.SetIsAmmoSync(false);

		GeneralEquipAction();
		NpcTraitManager.TryMakeTraitActionOnWeapon(Npc, timeStamp);
	}

	public void UnEquipWeaponBlock(long timeStamp)
	{
		// Unlike the other unequip methods, there is no item class check here.
		if (ItemUnitWeaponBlock.IsNull()) { return; }

		Npc.CreatureCombatController.SetCombatInfoBlock(null);

		SetAttributes(EquipmentBaseBlock, ItemUnitWeaponBlock, false, timeStamp);

		EquipmentBaseBlock.DestroyEquipmentBase();
		ItemHolderBlock.Destroy();
		ItemUnitWeaponBlock.SetNull();
		EquipmentBaseBlock = null;

		GeneralEquipAction();
		NpcTraitManager.TryMakeTraitActionOnWeapon(Npc, timeStamp);
	}

	/// <summary>
	/// Destroys weapon and block objects only; armor and transport are left, and the fields are not
	/// cleared.
	/// </summary>
	public void DestroyAll()
	{
		if (EquipmentBaseWeapon != null)
		{
			EquipmentBaseWeapon.DestroyEquipmentBase();
		}
		if (EquipmentBaseBlock != null)
		{
			EquipmentBaseBlock.DestroyEquipmentBase();
		}
	}

	/// <summary>
	/// Both directions tag each attribute with the WEAPON cause. Adding also adds attributes
	/// derived from the unit's quality; removal instead drops all attributes linked to the item ID,
	/// which covers the quality ones as well.
	/// </summary>
	private void SetAttributes(EquipmentBase w, ItemUnitResource itemUnit, bool add, long timeStamp)
	{
		foreach (var pNpcAttributeInfo in w.NpcAttributeInfos)
		{
			pNpcAttributeInfo.AttrCause = NpcAttributeManager.ATT_MOD_CAUSE.WEAPON;
			if (add)
			{
				NpcAttributeManager.AddNpcAttributeInfoWeapon(Npc, pNpcAttributeInfo, timeStamp);
			}
			else
			{
				NpcAttributeManager.RemoveNpcAttributeInfoWeapon(Npc, pNpcAttributeInfo, timeStamp);
			}
		}

		if (add)
		{
			var qualityAttributeInfos = ItemQualityManager.CreateNpcAttributeInfosEquip(itemUnit);
			foreach (var pNpcAttributeInfo in qualityAttributeInfos)
			{
				NpcAttributeManager.AddNpcAttributeInfoWeapon(Npc, pNpcAttributeInfo, timeStamp);
			}
		}
		else
		{
			NpcAttributeManager.RemoveNpcAttributeInfosWithLinkedItemID(Npc, itemUnit.Item.PSIItem.ID, timeStamp);
		}
	}

	/// <summary>
	/// Refreshes state that depends on equipment: view range (sleep-aware), creature re-init, the
	/// UI weapon list when the panel exists, and the owner's colony defence mood.
	/// </summary>
	private void GeneralEquipAction()
	{
		Npc.CreatureCombatController.ResetViewRange(Npc.NpcStatusController.IsSleeping());
		PlayerNpcController.TryReInitExistingCreatureS(Npc);
		if (Npc.UITopNpcSectionMainPanelScript != null)
		{
			Npc.UITopNpcSectionMainPanelScript.RecheckWeapons();
		}
		MoodFunctions.CheckGlobalDefenceColonists(Npc.NTIdentity.OwnerID, false);
	}

	#endregion

	#region Item Transport

	/// <summary>
	/// Respawns the transport object only when it is missing, then refreshes and reapplies
	/// visibility.
	/// </summary>
	public void TryResetItemUnitTransport()
	{
		if (ItemUnitTransport.IsNull()) { return; }

		if (ItemHolderTransport.GOItem == null)
		{
			ItemHolderTransport.GOItem = ItemCreator.TrySpawnItemUnitOnTransportHolder(ItemUnitTransport, ItemHolderTransport.Transform, Npc);
		}

		PlayerNpcController.TryReInitExistingCreatureS(Npc);

		SetVisibile(Npc.currentVisibility);
	}

	public void LoadSpecialItemTransport(object referencedObject)
	{
		// The referenced object is set before spawning so the spawner sees it.
		ItemUnitTransport.ReferencedObject = referencedObject;
		ItemHolderTransport.GOItem = ItemCreator.TrySpawnItemUnitOnTransportHolder(ItemUnitTransport, ItemHolderTransport.Transform, Npc);
	}

	/// <summary>
	/// Spawning the dropped item happens only on the server with a non-empty unit; Clear runs on
	/// every side. A prisoner drops under its captor's owner ID instead of its own.
	/// </summary>
	public void DropDownItemContainer()
	{
		if (!ItemUnitTransport.IsNull() && !ItemUnitTransport.IsZero() && NTSettings.IsServer())
		{
			if (Npc.AIController is AIControllerNpcPrisoner)
			{
				ItemCreator.TrySpawnItemUnitServer(ItemUnitTransport, Npc.NpcMoveController.GetCurrentTerrainBlock(), ((AIControllerNpcPrisoner)Npc.AIController).AIPlayerPrisonerOwner.OwnerID, ItemFunctions.ITEM_TRANSPORT_TYPE.DEFAULT);
			}
			else
			{
				ItemCreator.TrySpawnItemUnitServer(ItemUnitTransport, Npc.NpcMoveController.GetCurrentTerrainBlock(), Npc.NTIdentity.OwnerID, ItemFunctions.ITEM_TRANSPORT_TYPE.DEFAULT);
			}
		}

		Clear();
	}

	/// <summary>
	/// Same as DropDownItemContainer with a chosen transport type, always under the NPC's own owner
	/// ID.
	/// </summary>
	public void DropDownItemContainerAdvanced(ItemFunctions.ITEM_TRANSPORT_TYPE itemTransportType)
	{
		if (!ItemUnitTransport.IsNull() && !ItemUnitTransport.IsZero() && NTSettings.IsServer())
		{
			ItemCreator.TrySpawnItemUnitServer(ItemUnitTransport, Npc.NpcMoveController.GetCurrentTerrainBlock(), Npc.NTIdentity.OwnerID, itemTransportType);
		}

		Clear();
	}

	#endregion

	#region Weapon Functions

	public bool IsAnyWeaponEquiped()
	{
		// Body armor does not count as a weapon here.
		return EquipmentBaseWeapon != null || EquipmentBaseBlock != null;
	}

	public bool IsRangedWeaponEquiped()
	{
		return EquipmentBaseWeapon != null && ItemFunctions.IsItemTypeWeaponRange(EquipmentBaseWeapon.ItemEquipment);
	}

	public bool IsMeleeWeaponEquiped()
	{
		return EquipmentBaseWeapon != null && ItemFunctions.IsItemTypeWeaponMelee(EquipmentBaseWeapon.ItemEquipment);
	}

	public bool IsBlockEquiped()
	{
		return EquipmentBaseBlock != null && ItemFunctions.IsItemTypeWeaponBlock(EquipmentBaseBlock.ItemEquipment);
	}

	public bool IsMeleeAndBlockEquiped()
	{
		return IsMeleeWeaponEquiped() && IsBlockEquiped();
	}

	#endregion

	#region Some Functions

	/// <summary>
	/// The unit is set null before TryRadiationSourceAction, which makes that call remove the
	/// transport's radiation source.
	/// </summary>
	public void Clear()
	{
		ItemHolderTransport.Destroy();
		ItemUnitTransport.SetNull();
		TryRadiationSourceAction();
		IsHoldPriorityItem = false;
		PlayerNpcController.TryReInitExistingCreatureS(Npc);
	}

	/// <summary>
	/// A null transport removes the source; an item without a valid radiation source is left as is;
	/// otherwise the source is attached to the transport holder at zero offset.
	/// </summary>
	public void TryRadiationSourceAction()
	{
		if (ItemUnitTransport.IsNull())
		{
			RadiationManager.RemoveRadiationSource(radiationSourceinfoTransport);
			return;
		}

		if (!ItemUnitTransport.Item.PSIRadiationSource.IsValid()) { return; }

		RadiationManager.AddRadiationSource(radiationSourceinfoTransport, ItemUnitTransport.Item.PSIRadiationSource, Vector3.zero, Npc.NTIdentity.OwnerID, ItemHolderTransport.Transform);
	}

	public void SetVisibile(bool isVisible)
	{
		if (EquipmentBaseWeapon != null)
		{
			EquipmentBaseWeapon.SetVisible(isVisible);
		}

		if (EquipmentBaseBlock != null)
		{
			EquipmentBaseBlock.SetVisible(isVisible);
		}

		if (EquipmentBaseBodyArmor != null)
		{
			EquipmentBaseBodyArmor.SetVisible(isVisible);
		}


		// The transport object shows only when the NPC is visible and IsItemHolderVisible is set;
		// special items are skipped.
		if (!ItemUnitTransport.IsNull() && !ItemUnitTransport.IsSpecialItem() && ItemHolderTransport.GOItem != null)
		{
			ItemHolderTransport.GOItem.SetActive(isVisible && IsItemHolderVisible);
		}

		// A carried creature gets the same combined visibility.
		if (!ItemUnitTransport.IsNull() && ItemUnitTransport.ReferencedObject is Creature)
		{
			((Creature)ItemUnitTransport.ReferencedObject).SetVisible(isVisible && IsItemHolderVisible);
		}
	}

	public bool IsTransportPriorityItem()
	{
		// Null or zero-count transport never counts as priority, whatever IsHoldPriorityItem says.
		if (ItemUnitTransport.IsNullOrZero()) { return false; }

		return IsHoldPriorityItem;
	}

	/// <summary>
	/// A zero count yields an empty string rather than a message.
	/// </summary>
	public string GetMsgStrTransport() { return ItemUnitTransport.Count == 0 ? string.Empty : ItemUnitTransport.GetMsgString(); }
	public string GetMsgStrTransportQuality(bool isQualityColored) { return ItemUnitTransport.Count == 0 ? string.Empty : ItemUnitTransport.GetMsgStringQuality(isQualityColored); }

	public string GetMsgStrTransportWithOutCount()
	{
		if (ItemUnitTransport.Count == 0) { return string.Empty; }

		string itemInfo = ItemUnitResource.GetNameOfItemUnit(ItemUnitTransport);
		return itemInfo;
	}

	/// <summary>
	/// A flamethrower counts only with ammo left, a throw weapon by its own explosion data, and a
	/// rocket launcher by the rocket currently loaded.
	/// </summary>
	public bool IsFireDealingWeaponEquiped()
	{
		if (EquipmentBaseWeapon is WeaponControllerFlameThrower && !AmmoUseController.IsAmmoEmpty())
		{
			return true;
		}

		if (EquipmentBaseWeapon is WeaponControllerThrow)
		{
			var itemWeaponRange = EquipmentBaseWeapon.ItemEquipment as ItemWeaponRangeThrow;
			if (itemWeaponRange != null && itemWeaponRange.PSIExplosion.IsDealingFireDamage())
			{
				return true;
			}
		}

		if (EquipmentBaseWeapon is WeaponControllerRocketLauncher)
		{
			var itemWeaponAmmo = AmmoUseController.ItemUnitAmmo.Item as ItemRocket;
			if (!AmmoUseController.IsAmmoEmpty() && itemWeaponAmmo != null && itemWeaponAmmo.PSIExplosion.IsDealingFireDamage())
			{
				return true;
			}
		}
		return false;
	}

	public bool IsFlameThrowerEquipped()
	{
		if (EquipmentBaseWeapon is WeaponControllerFlameThrower)
		{
			return true;
		}
		return false;
	}

	#endregion


	/// <summary>
	/// Serializable so Transform can be assigned in the Unity inspector.
	/// </summary>
	[System.Serializable]
	public class ItemHolder
	{
		public Transform Transform;
		public GameObject GOItem;

		public void Destroy()
		{
			if (GOItem != null)
			{
				// DestroyImmediate removes the object at once rather than at frame end, and
				// nulling GOItem makes repeated Destroy calls do nothing.
				DestroyImmediate(GOItem);
				GOItem = null;
			}
		}
	}
}
