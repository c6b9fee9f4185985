/*
 * Keeps the state of one reactor fuel rod slot: the rod item unit, its remaining burn time, the
 * refuel and conversion thresholds and an enabled flag. Init fills it from PSIFuelRodInfo, Load
 * combines a save with that configuration, and Save writes back only the per-instance values.
 * Consume drains ConsumeTimeCurrent, and the fraction ConsumeTimeCurrent / ConsumeTimeMax drives
 * every threshold check. The fraction travels with the rod in ItemUnit.Status.Status2: GetItemUnit
 * and GetConvertedItemUnitResourceServer write it out, and Refuel and
 * UpdateConvertedItemUnitFromNTS multiply it back by ConsumeTimeMax.
 */
using UnityEngine;

[System.Serializable]
public class BCMFuelRodController
{
    public BuildComponent BuildComponent;
    public ItemResource ItemDefault;
    public ItemResource ItemConverted;
    public ItemUnitResource ItemUnit;
    public float RefuelLimit;
    public float RefuelTime;
    public float ChangeLimit;
    public float ConsumeTimeMax;
    public float ConsumeTimeCurrent;
    public float PowerUnits;
    public float PowerUnitsDone;
    public bool IsEnabled;
    /// <summary>
    /// Starts a fresh slot whose unit only gets ItemDefault as its item, so the default-rod and
    /// conversion checks have a kind to compare against.
    /// </summary>
    public void Init(BuildComponent buildComponent, PSIFuelRodInfo psi)
    {
        this.BuildComponent = buildComponent;
        this.ItemDefault = ItemDataBase.GetItemByID<ItemResource>(psi.ItemIDDefault);
        this.ItemConverted = ItemDataBase.GetItemByID<ItemResource>(psi.ItemIDAfter);
        this.ItemUnit.Item = this.ItemDefault;
        this.RefuelLimit = psi.RefuelLimit;
        this.RefuelTime = psi.RefuelTime;
        this.ConsumeTimeMax = psi.ConsumeTime;
        this.ChangeLimit = psi.ChangeLimit;
        this.PowerUnits = psi.PowerUnits;
        this.PowerUnitsDone = psi.PowerUnitsDone;
        this.IsEnabled = true;
    }
    /// <summary>
    /// Timing and power constants come from psi rather than the save, so configuration changes
    /// reach saved reactors; only item IDs, the unit, remaining time, RefuelLimit and IsEnabled are
    /// restored.
    /// </summary>
    public void Load(SaveBCMFuelRodController save, BuildComponent buildComponent, PSIFuelRodInfo psi)
    {
        this.BuildComponent = buildComponent;
        this.ItemDefault = ItemDataBase.GetItemByID<ItemResource>(save.ItemDefault);
        this.ItemConverted = ItemDataBase.GetItemByID<ItemResource>(save.ItemAfter);
        this.ItemUnit = SaveItemUnitResource.ConvertTo(save.ItemUnit);
        this.RefuelLimit = save.RefuelLimit;
        ConsumeTimeCurrent = save.ConsumeTimeCurrent;
        RefuelTime = psi.RefuelTime;
        ConsumeTimeMax = psi.ConsumeTime;
        ChangeLimit = psi.ChangeLimit;
        PowerUnits = psi.PowerUnits;
        PowerUnitsDone = psi.PowerUnitsDone;
        IsEnabled = save.IsEnabled;
    }
    public SaveBCMFuelRodController Save()
    {
        // Items are stored by PSIItem ID and resolved again through ItemDataBase in Load.
        return new SaveBCMFuelRodController()
        {
            ItemAfter = ItemConverted.PSIItem.ID,
            ItemDefault = ItemDefault.PSIItem.ID,
            ItemUnit = SaveItemUnitResource.ConvertFrom(this.ItemUnit),
            ConsumeTimeCurrent = this.ConsumeTimeCurrent,
            RefuelLimit = this.RefuelLimit,
            IsEnabled = this.IsEnabled
        };
    }
    // NTSYSTEM
    public void UpdateConvertedItemUnitFromNTS(NTS_ItemUnitResource nts)
    {
        this.ItemUnit = NTS_ItemUnitResource.ConvertTo(nts);
        // Restores burn time from the fraction carried in Status2: for example, 0.4 with
        // ConsumeTimeMax 100 gives 40.
        this.ConsumeTimeCurrent = this.ItemUnit.Status.Status2 * this.ConsumeTimeMax;
    }

    // GETTER
    // GET CONVERTED ITEM UNIT RESOURCE OF SERVER
    public ItemUnitResource GetConvertedItemUnitResourceServer()
    {
        // get item converted
        ItemUnitResource itemUnit = ItemUnitResource.NewItemUnitResource(this.ItemConverted, this.ItemUnit.Count);
        // add fuel consume time
        itemUnit.Status.Status2 = this.GetCurrentConsumeValue01();
        // The converted unit keeps the rod count and the current burn fraction, so converting a
        // rod does not reset its remaining time.
        return itemUnit;
    }
    // SETTER
    public void Refuel(ItemUnitResource itemUnit, bool isClear)
    {
        // Clearing empties the unit but keeps ItemDefault as its item and zeroes the burn time, so
        // the fraction reads 0.
        if (isClear)
        {
            this.ItemUnit = default(ItemUnitResource);
            this.ItemUnit.Item = ItemDefault;
            this.ConsumeTimeCurrent = 0;
        }
        else
        {
            this.ItemUnit = itemUnit;
            // set fuel time
            this.ConsumeTimeCurrent = itemUnit.Status.Status2 * ConsumeTimeMax;
        }
    }
    public void Consume(float factor)
    {
        // Burns factor time units per tick and stops at zero: for example, factor 2 with DELTA 0.1
        // removes 0.2.
        ConsumeTimeCurrent -= factor * NTTimeManager.DELTA;
        if (ConsumeTimeCurrent <= 0)
        {
            ConsumeTimeCurrent = 0;
        }
    }
    /// <summary>
    /// Refreshes Status2 on the stored unit before returning it, so whoever takes the rod also
    /// takes its remaining fraction.
    /// </summary>
    public ItemUnitResource GetItemUnit()
    {
        // update unit status
        ItemUnit.Status.Status2 = GetCurrentConsumeValue01();
        return ItemUnit;
    }
    public void NTChangeCurrentChangeLimitCount(float value)
    {
        // RefuelLimit is a 0..1 fraction, so 1.3 becomes 1; the change is then sent out through
        // the owning BCM.
        RefuelLimit = Mathf.Clamp01(value);
        BuildComponent.BCM.NTSendStateUpdateuildFuelRodModule();
    }
    public void NTChangeCurrentEnabled(bool isEnabled)
    {
        this.IsEnabled = isEnabled;
        BuildComponent.BCM.NTSendStateUpdateuildFuelRodModule();
    }
    public void NTUpdateStateAction(NTS_StateUpdateBuildFuelRodModule nts, int index)
    {
        // Applies the values received for this slot at its index, without clamping or sending
        // another update.
        RefuelLimit = nts.CurrentRefuelLimitCount[index];
        IsEnabled = nts.IsEnabled[index];
    }
    // HELPER
    public float GetCurrentConsumeValue01()
    {
        return ConsumeTimeCurrent / ConsumeTimeMax;
    }
    public bool IsToRefill()
    {
        return GetCurrentConsumeValue01() <= RefuelLimit;
    }
    public bool IsEmpty()
    {
        return ItemUnit.IsZero();
    }
    public bool IsOverDone()
    {
        // True when a rod is still in the slot but its burn time is spent.
        return !IsEmpty() && GetCurrentConsumeValue01() == 0;
    }
    public bool IsToConvert()
    {
        return GetCurrentConsumeValue01() <= ChangeLimit;
    }
    public bool IsFuelRodToConvert()
    {
        // Only a default rod can be due for conversion; an already converted rod returns false
        // here, unlike in IsToConvert.
        return ItemUnit.Item == ItemDefault && GetCurrentConsumeValue01() <= ChangeLimit;
    }
    public bool IsFuelRodConverted()
    {
        return ItemUnit.Item == ItemConverted;
    }
    public float GetTimeLeft()
    {
        return ConsumeTimeCurrent;
    }
    public float GetTimeLeftConvert()
    {
        // Gives the time until the fraction reaches ChangeLimit. With fraction 0.4, ChangeLimit
        // 0.25 and ConsumeTimeMax 100, it is 0.15 * 100 = 15, and it becomes 0 once the fraction
        // is below the limit.
        return Mathf.Clamp01(GetCurrentConsumeValue01() - ChangeLimit) * ConsumeTimeMax;
    }
    public float GetTimeRefuel()
    {
        return RefuelLimit * ConsumeTimeMax;
    }

    public bool IsExploded()
    {
        // Only a reactor component can explode; any other build component reports false.
        BuildComponentReactorComponent bcrc = BuildComponent as BuildComponentReactorComponent;
        if (bcrc != null)
        {
            return bcrc.IsExploded();
        }
        return false;
    }
}
