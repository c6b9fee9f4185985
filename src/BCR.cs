/*
 * Holds the repair state of one build component: its health, a repair progress timer, a cooldown
 * that must expire before repair is valid, the repair items required (BCIB), and damage taken per
 * AI player. DamageBuildComponent records the damage, sets health, sizes the repair time from
 * missing health, picks the item stage and restarts the cooldown. NTSetRepaired and
 * ReInitReplaceItem restore full health, clear the items and the damage record, and drop the
 * component from the BuildingManager repair list. Init must be called first because every other
 * method goes through buildComponent.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class BCR
{
	public void Init(BuildComponent b, float repairInvalidTime, long timeStamp)
	{
		this.buildComponent = b;
		// The time is scaled by 1000 into a long, e.g. 2.5 becomes 2500.
		this.NTTimerExpireRepairInvalid.ReInit(0L, (long)(repairInvalidTime * 1000f));
		this.ReCalculateEffectInfos(timeStamp);
	}

	public void ReInitReplaceItem(float repairInvalidTime, long timeStamp)
	{
		this.NTTimerExpireRepairInvalid.ReInit(0L, (long)(repairInvalidTime * 1000f));
		this.BCRAIPlayerDamageInfo.Clear();
		this.BCIB.ReInitNull();
		this.buildComponent.BuildComponentStatusController.CurrentHealth = this.buildComponent.BuildComponentStatusController.MaxHealth;
		MainManager.BuildingManager.BuildComponentsToRepair.Remove(this.buildComponent);
		this.ReCalculateEffectInfos(timeStamp);
	}

	public void Load(SaveBCR save)
	{
		// A saved health of exactly 0 loads as full health.
		this.buildComponent.BuildComponentStatusController.CurrentHealth = ((save.CurrentHealth != 0f) ? save.CurrentHealth : this.buildComponent.BuildComponentStatusController.MaxHealth);
		// Both the save flag and the item flag must be set; Save always writes the save flag as
		// false.
		if (save.IsResetHealthOnLoad2 && this.buildComponent.ItemBuildComponent.PSIBuildStatus.IsResetHealthOnLoad && this.buildComponent.BuildComponentStatusController.CurrentHealth != this.buildComponent.BuildComponentStatusController.MaxHealth)
		{
			this.buildComponent.BuildComponentStatusController.CurrentHealth = this.buildComponent.BuildComponentStatusController.MaxHealth;
		}
		// The stage is chosen from the loaded health before BCIB.Load applies the saved contents.
		this.TryReInitBCIB();
		this.BCIB.Load(save.SaveBCIB);
		this.NTProgressControllerRepair.Load(save.NTProgressControllerRepair);
		this.NTTimerExpireRepairInvalid.Load(save.NTTimerExpireRepairInvalid);
		this.ReCalculateEffectInfos(NTTimeManager.NTTimeGame);
		this.BCRAIPlayerDamageInfo.Load(save.BCRAIPlayerDamageInfo);
		// The Contains check keeps the component from being listed twice in the repair list.
		if (this.IsToRepair() && !MainManager.BuildingManager.BuildComponentsToRepair.Contains(this.buildComponent))
		{
			MainManager.BuildingManager.BuildComponentsToRepair.Add(this.buildComponent);
		}
	}

	public SaveBCR Save()
	{
		return new SaveBCR
		{
			NTProgressControllerRepair = this.NTProgressControllerRepair.Save(),
			NTTimerExpireRepairInvalid = this.NTTimerExpireRepairInvalid.Save(),
			CurrentHealth = this.buildComponent.BuildComponentStatusController.CurrentHealth,
			SaveBCIB = this.BCIB.Save(),
			BCRAIPlayerDamageInfo = this.BCRAIPlayerDamageInfo.Save(),
			IsResetHealthOnLoad2 = false
		};
	}

	public void DestroyBuildComponent(object damageDealer)
	{
		// On destruction, all remaining health is booked as this dealer's damage.
		this.BCRAIPlayerDamageInfo.AddAIPlayerDamageInfo(this.buildComponent.BuildComponentStatusController.CurrentHealth, damageDealer);
		AICF.AICF_BuildComponentDamageActionServer(this.buildComponent, damageDealer, this.buildComponent.BuildComponentStatusController.CurrentHealth);
	}

	public void DamageBuildComponent(float health, long timeStamp, object damageDealer)
	{
		// Damage is the drop in health, e.g. 80 to 50 gives 30.
		this.BCRAIPlayerDamageInfo.AddAIPlayerDamageInfo(this.buildComponent.BuildComponentStatusController.CurrentHealth - health, damageDealer);
		AICF.AICF_BuildComponentDamageActionServer(this.buildComponent, damageDealer, this.buildComponent.BuildComponentStatusController.CurrentHealth - health);
		this.buildComponent.BuildComponentStatusController.CurrentHealth = health;
		// Repair time is the missing fraction times BuildTime divided by RepairSpeed, e.g. 0.4 *
		// 100 / 2 = 20.
		this.NTProgressControllerRepair.ReInit((1f - this.buildComponent.BuildComponentStatusController.GetHealthValue01()) * this.buildComponent.ItemBuildComponent.PSIBuildInfo.BuildTime * (1f / this.buildComponent.ItemBuildComponent.PSIBuildRepairInfo.RepairSpeed));
		this.ReCalculateEffectInfos(timeStamp);
		// This runs after health is updated, so the item stage matches the new health.
		this.TryReInitBCIB();
		this.ResetNTTimerInvalid(timeStamp);
		if (this.IsToRepair() && !MainManager.BuildingManager.BuildComponentsToRepair.Contains(this.buildComponent))
		{
			MainManager.BuildingManager.BuildComponentsToRepair.Add(this.buildComponent);
		}
		BCMEffectTypeController.TryRecheckEffectOnBuildComponent(this.buildComponent);
		PlayerBuildComponentController.TryReInitBuildComponentOpen(this.buildComponent);
	}

	public void NTSetRepaired(long timeStamp)
	{
		this.BCRAIPlayerDamageInfo.Clear();
		this.BCIB.ReInitNull();
		this.buildComponent.BuildComponentStatusController.CurrentHealth = this.buildComponent.BuildComponentStatusController.MaxHealth;
		this.buildComponent.BCM.BCMBurnController.ReInitFromRepair();
		MainManager.BuildingManager.BuildComponentsToRepair.Remove(this.buildComponent);
		this.ReCalculateEffectInfos(timeStamp);
		PlayerBuildComponentController.TryReInitBuildComponent(this.buildComponent);
	}

	/// <summary>
	/// Picks the stage with the lowest WhenValueLower that is still at or above health, e.g. with
	/// stages 0.75 and 0.25, health 0.5 picks 0.75 and health 0.2 picks 0.25. Stages above 1 never
	/// qualify, and with equal thresholds the later one wins. If no stage qualifies, nothing is
	/// reinitialised and IsFull stays true.
	/// </summary>
	private void TryReInitBCIB()
	{
		float health = this.GetHealthValue01();
		float lowestThreshold = 1f;
		this.BCIB.IsFull = true;
		foreach (PSIBuildRepairStageInfo psibuildRepairStageInfo in this.buildComponent.ItemBuildComponent.PSIBuildRepairInfo.PSIBuildRepairStageInfos)
		{
			if (psibuildRepairStageInfo.WhenValueLower >= health)
			{
				if (lowestThreshold >= psibuildRepairStageInfo.WhenValueLower)
				{
					lowestThreshold = psibuildRepairStageInfo.WhenValueLower;
					this.BCIB.ReInitExisting(psibuildRepairStageInfo.RequiredItemUnits);
				}
			}
		}
	}

	public bool IsRepairBlocked()
	{
		return this.buildComponent.IsRepairBlocked();
	}

	public int GetRepairSkillValue()
	{
		float f = (float)this.buildComponent.ItemBuildComponent.PSIBuildInfo.SkillValue * (1f - this.GetHealthValue01());
		// The result is truncated and is never below 1, e.g. skill 10 at 0.95 health gives 0.5,
		// which truncates to 0 and is raised to 1.
		return Mathf.Clamp((int)f, 1, 2147483647);
	}

	public void ResetNTTimerInvalid(long timeStamp)
	{
		// Restarts the cooldown at timeStamp with its previous length.
		this.NTTimerExpireRepairInvalid.ReInitWithOldMax(timeStamp);
	}

	public float GetHealthValue01()
	{
		return this.buildComponent.BuildComponentStatusController.GetHealthValue01();
	}

	public bool IsToRepair()
	{
		return !this.buildComponent.BuildComponentStatusController.IsMaxHealth();
	}

	public bool IsRepairValid()
	{
		// Repair is valid only when the cooldown has finished and every required item is in place.
		return this.NTTimerExpireRepairInvalid.IsFinished() && this.BCIB.IsFull;
	}

	public void ReCalculateEffectInfos(long timeStamp)
	{
		this.buildComponent.BCM.BCMEffectTypeController.RecalcualteEffectTypesRepair(timeStamp);
	}

	public void AddFromItemContainerCollectorServer(ItemContainerCollector itemContainerCollector, ref ItemUnitResource itemUnitNpc, int slotIndex)
	{
		ItemUnitResource requiredItemUnit = this.BCIB.GetRequiredItemUnit(slotIndex);
		// Takes no more than the slot still needs, e.g. 5 offered and 3 required adds 3 and leaves
		// 2 in the caller's unit.
		int addedCount = (itemUnitNpc.Count <= requiredItemUnit.Count) ? itemUnitNpc.Count : requiredItemUnit.Count;
		itemUnitNpc.Count -= addedCount;
		NTS_BuildComponentBCIBAddItem nts_BuildComponentBCIBAddItem = new NTS_BuildComponentBCIBAddItem();
		nts_BuildComponentBCIBAddItem.Type = 1;
		nts_BuildComponentBCIBAddItem.NTIdentityID = this.buildComponent.NTIdentity.ID;
		nts_BuildComponentBCIBAddItem.NTS_ItemUnit = NTS_ItemUnitResource.ConvertFrom(ItemUnitResource.NewItemUnitResource(itemContainerCollector.Item, addedCount, null, itemUnitNpc.Status));
		nts_BuildComponentBCIBAddItem.SlotIndex = (byte)slotIndex;
		// The item is added locally first, then the same message is sent over the network.
		this.AddItemFromNTS(nts_BuildComponentBCIBAddItem);
		MainManager.NetworkMainManager.NetworkBuildComponentManager.SendBuildComponentBCIBAddItemServer(nts_BuildComponentBCIBAddItem);
	}

	public void AddItemFromNTS(NTS_BuildComponentBCIBAddItem nts)
	{
		this.BCIB.AddCountToBuildComponentItemUseInfo(NTS_ItemUnitResource.ConvertTo(nts.NTS_ItemUnit), (int)nts.SlotIndex);
		this.BCIB.RecalculateItemProgress();
		PlayerBuildComponentController.TryReInitBuildComponent(this.buildComponent);
	}

	/// <summary>
	/// Set by Init; every method reads the component's health and item data through it.
	/// </summary>
	public BuildComponent buildComponent;
	public NTProgressController NTProgressControllerRepair = new NTProgressController();
	public NTTimerExpire NTTimerExpireRepairInvalid = new NTTimerExpire();
	public BCIB BCIB = new BCIB();
	public BCRAIPlayerDamageInfo BCRAIPlayerDamageInfo = new BCRAIPlayerDamageInfo();
}
