/*
 * Tracks the ammunition loaded into a weapon, either as a counted item stack (ITEM) or as fuel
 * that drains over time (FUEL). Fuel is stored lazily: currentUnitsFuel holds the amount at
 * timeStampStartFuel. The live amount is computed on demand by subtracting itemLossPerSecond times
 * elapsed seconds while isActiveFuel is set, so each state change first folds elapsed use into
 * currentUnitsFuel and then moves the timestamp. For ITEM ammo, valueIntAmmoSyncServer remembers
 * the last reported count so IsAmmoToSyncServer can detect changes, and valueIntAmmoSyncClient
 * holds the count shown on a client. Load and Save copy this state to and from a save record.
 */
using System;
using UnityEngine;

/// <summary>
/// Controller for such things as: given ammo, weapon fuel
/// </summary>
[Serializable]
public class AmmoUseController
{
    public enum TYPE
    {
        ITEM,
        FUEL,
    }

    /// <summary>
    /// Set by ReInitFuel and Load, and consulted only in FUEL mode to look up a capacity for the
    /// equipped fuel item.
    /// </summary>
    public ItemWeaponRangeFlamethrower ItemWeaponFuel;
    public TYPE Type;
    /// <summary>
    /// Game time at which currentUnitsFuel was last recorded; GetActiveUsedUnits divides the
    /// difference by 1000 to get seconds.
    /// </summary>
    private long timeStampStartFuel;
    private bool isActiveFuel;
    /// <summary>
    /// Fuel at timeStampStartFuel, not the live amount; read the live value through
    /// GetCurrentUnitsAtTimeStamp.
    /// </summary>
    private float currentUnitsFuel;
    private float itemLossPerSecond;

    public bool isAmmoSync;
    private int valueIntAmmoSyncServer;
    private int valueIntAmmoSyncClient;
    /// <summary>
    /// Upper clamp for fuel; EquipAmmo resets it to 10 before looking for a weapon-specific value.
    /// </summary>
    private float maxCount = 10f;

    public ItemUnitResource ItemUnitAmmo = default(ItemUnitResource);

    private SyncTimerCoolDown stAmmoSyncServer;

    public AmmoUseController()
    {
        this.stAmmoSyncServer = new SyncTimerCoolDown(1f);
    }

    public void ReInitItem()
    {
        this.Type = TYPE.ITEM;
    }

    public void ReInitFuel(ItemWeaponRangeFlamethrower item)
    {
        this.Type = TYPE.FUEL;
        this.ItemWeaponFuel = item;

        // Caching the rate here lets Save and Load restore it without needing the weapon.
        this.itemLossPerSecond = this.ItemWeaponFuel.PSIWeaponFlamethrowerInfo.ItemLossPerSecond;
    }

    public void Load(SaveAmmoUseController save)
    {
        this.ItemUnitAmmo = SaveItemUnitResource.ConvertTo(save.SaveItemUnitAmmo);
        // -1 means no fuel weapon, matching what Save writes.
        this.ItemWeaponFuel = save.ItemWeaponFuel == -1 ? null : ItemDataBase.GetItemByID<ItemWeaponRangeFlamethrower>(save.ItemWeaponFuel);
        this.Type = save.Type;
        this.timeStampStartFuel = save.TimeStampStartFuel;
        this.isActiveFuel = save.IsActiveFuel;
        this.currentUnitsFuel = save.CurrentUnitsFuel;
        this.itemLossPerSecond = save.ItemLossPerSecond;
        this.maxCount = save.MaxCount;

        // Both sync counters start equal to the loaded count, so IsAmmoToSyncServer reports
        // nothing until the count changes.
        this.valueIntAmmoSyncServer = this.ItemUnitAmmo.Count;
        this.valueIntAmmoSyncClient = this.ItemUnitAmmo.Count;
    }

    public SaveAmmoUseController Save()
    {
        SaveAmmoUseController save = new SaveAmmoUseController
        {
            SaveItemUnitAmmo = SaveItemUnitResource.ConvertFrom(this.ItemUnitAmmo),
            ItemWeaponFuel = this.ItemWeaponFuel == null ? -1 : this.ItemWeaponFuel.PSIItem.ID,
            Type = this.Type,
            TimeStampStartFuel = this.timeStampStartFuel,
            IsActiveFuel = this.isActiveFuel,
            CurrentUnitsFuel = this.currentUnitsFuel,
            ItemLossPerSecond = this.itemLossPerSecond,
            MaxCount = this.maxCount,
        };

        return save;
    }

    public void RemoveAmmoTypeItem(int count)
    {
        this.ItemUnitAmmo.Count -= count;
        this.ItemUnitAmmo.SetNullWhenZero();
    }

    public void EquipAmmo(ItemUnitResource itemUnit, long timeStamp)
    {
        if (this.Type == TYPE.ITEM)
        {
            // Counts add onto the existing stack while Item and Status are replaced, and the
            // client counter follows at once.
            this.ItemUnitAmmo.Item = itemUnit.Item;
            this.ItemUnitAmmo.Count += itemUnit.Count;
            this.ItemUnitAmmo.Status = itemUnit.Status;

            this.valueIntAmmoSyncClient = this.ItemUnitAmmo.Count;
        }
        else if (this.Type == TYPE.FUEL)
        {
            // Capacity stays 10 unless the weapon's ammo list contains this exact item instance
            // (reference comparison); if several entries match, the last one wins.
            this.maxCount = 10;

            if (this.ItemWeaponFuel != null)
            {
                foreach (ItemUnitResource info in this.ItemWeaponFuel.PSIWeaponAmmoItemsInfo.AmmoItems)
                {
                    if ((object)itemUnit.Item == (object)info.Item)
                    {
                        this.maxCount = info.Count;
                    }
                }
            }

            this.ItemUnitAmmo.Item = itemUnit.Item;

            // Elapsed drain must be folded in before the timestamp moves, or it would be lost.
            // Example: 8 units, active, 0.5 per second, 4000 ms elapsed gives 6; adding 5 gives
            // 11, clamped to 10.
            this.currentUnitsFuel = this.GetCurrentUnitsAtTimeStamp(timeStamp);
            this.timeStampStartFuel = timeStamp;
            this.currentUnitsFuel = Mathf.Clamp(this.currentUnitsFuel + itemUnit.Count, 0f, this.maxCount);
            this.ItemUnitAmmo.Status = itemUnit.Status;
        }
    }

    public void UnequipAmmo()
    {
        // Both sync counters are zeroed too, so a later equip starts with server and client in
        // step.
        this.ItemUnitAmmo.SetNull();
        this.currentUnitsFuel = 0;
        this.valueIntAmmoSyncClient = 0;
        this.valueIntAmmoSyncServer = 0;
    }

    public bool IsNull()
    {
        return this.ItemUnitAmmo.IsNull();
    }

    public void SetIsAmmoSync(bool value)
    {
        this.isAmmoSync = value;
    }

    public bool UpdateSTAmmoSyncServer()
    {
        // Needs to be called regularly for the cooldown to advance; the result comes from the
        // timer's CheckWithSetNull.
        this.stAmmoSyncServer.Update(false);
        return this.stAmmoSyncServer.CheckWithSetNull();
    }

    public bool IsAmmoToSyncServer()
    {
        // Only reports a change when sync is enabled and the count differs from the last value
        // marked by ResetAmmoSyncServer or Load.
        return this.isAmmoSync && this.valueIntAmmoSyncServer != this.ItemUnitAmmo.Count;
    }

    public void ResetAmmoSyncServer()
    {
        this.valueIntAmmoSyncServer = this.ItemUnitAmmo.Count;
    }

    public void SetAmmoSyncClient(int value)
    {
        // Overwrites both the real count and the client-displayed count with the received value.
        this.ItemUnitAmmo.Count = value;
        this.valueIntAmmoSyncClient = value;
    }

    public void RemoveAmmoTypeItemAmmoSyncClient(int count)
    {
        // Adjusts only the client-side predicted count, floored at 0; ItemUnitAmmo is left for
        // SetAmmoSyncClient to correct.
        this.valueIntAmmoSyncClient -= count;
        if (this.valueIntAmmoSyncClient < 0)
        {
            this.valueIntAmmoSyncClient = 0;
        }
    }

    public Sprite GetSprite()
    {
        if (this.IsNull() == false)
        {
            return this.ItemUnitAmmo.Item.PSIItem.ItemSprite;
        }

        return null;
    }

    public string GetCountAsStringAmmoSync()
    {
        // The server, or any unsynced controller, shows the real count; a synced client shows its
        // predicted count for ITEM, while fuel is computed from game time either way.
        if (this.isAmmoSync == false || NTSettings.IsServer())
        {
            return this.GetCountAsString();
        }
        else
        {
            if (this.Type == TYPE.ITEM)
            {
                return this.valueIntAmmoSyncClient.ToString();
            }
            else if (this.Type == TYPE.FUEL)
            {
                return this.GetCurrentUnitsAtTimeStamp(NTTimeManager.NTTimeGame).ToString("0.#");
            }
        }

        return string.Empty;
    }

    public string GetCountAsString()
    {
        if (this.Type == TYPE.ITEM)
        {
            return this.ItemUnitAmmo.Count.ToString();
        }
        else if (this.Type == TYPE.FUEL)
        {
            return this.GetCurrentUnitsAtTimeStamp(NTTimeManager.NTTimeGame).ToString("0.#");
        }

        return string.Empty;
    }

    public ItemUnitResource GetItemUnitAmmo()
    {
        if (this.Type == TYPE.ITEM)
        {
            return this.ItemUnitAmmo;
        }
        else if (this.Type == TYPE.FUEL)
        {
            var iiu = this.ItemUnitAmmo;
            // Fuel is truncated, not rounded: 6.7 units reports as 6.
            iiu.Count = (int)this.GetCurrentUnitsAtTimeStamp(NTTimeManager.NTTimeGame);
            return iiu;
        }

        return this.ItemUnitAmmo;
    }

    public int GetCurrentCount()
    {
        if (this.Type == TYPE.ITEM)
        {
            return this.ItemUnitAmmo.Count;
        }
        else if (this.Type == TYPE.FUEL)
        {
            return (int)this.GetCurrentUnitsAtTimeStamp(NTTimeManager.NTTimeGame);
        }

        return 0;
    }

    public Item GetAmmoItem()
    {
        return this.ItemUnitAmmo.Item;
    }

    public bool IsAmmoEmpty()
    {
        if (this.Type == TYPE.ITEM)
        {
            return this.ItemUnitAmmo.IsNull();
        }
        else if (this.Type == TYPE.FUEL)
        {
            // The clamp in GetCurrentUnitsAtTimeStamp makes an exact 0 reachable once drain
            // exceeds the stored amount.
            return this.GetCurrentUnitsAtTimeStamp(NTTimeManager.NTTimeGame) == 0;
        }
        return true;
    }

    public void SetFuelUseActive(long timeStamp, bool isActive)
    {
        if (isActive == false)
        {
            // Stopping freezes the remaining fuel into currentUnitsFuel, and an exhausted tank
            // clears the ammo item.
            this.currentUnitsFuel = this.GetCurrentUnitsAtTimeStamp(timeStamp);

            if (this.currentUnitsFuel == 0)
            {
                this.ItemUnitAmmo.SetNull();
            }
        }

        this.isActiveFuel = isActive;
        // The timestamp is reset on both start and stop, so the next drain is measured from this
        // moment.
        this.timeStampStartFuel = timeStamp;
    }

    private float GetCurrentUnitsAtTimeStamp(long timeStamp)
    {
        // The result is clamped to 0..maxCount, so long elapsed times never go negative.
        return Mathf.Clamp(this.currentUnitsFuel - this.GetActiveUsedUnits(timeStamp), 0f, this.maxCount);
    }

    private float GetActiveUsedUnits(long timeStamp)
    {
        if (this.isActiveFuel == false)
        {
            return 0;
        }

        // Example: 2500 ms elapsed at 0.4 per second gives 2.5 * 0.4 = 1.0 unit used.
        var timeElapsed = (timeStamp - this.timeStampStartFuel);
        return ((timeElapsed / 1000f) * this.itemLossPerSecond);
    }
}
