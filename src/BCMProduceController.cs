/*
 * Models a producer that fills up over time. A full timer sets how many of MaxCount units are
 * ready, and a loot cooldown with a threshold raises a one-shot loot trigger. Init builds it from
 * PSI data, with PSI times multiplied by 1000, and Load restores the same fields. Loot resets both
 * timers, restarting the full timer from the given time stamp with its old length.
 */
using UnityEngine;
using System;
using System.Xml.Serialization;

public class BCMProduceController
{ 
    public BCM BCM; // injected

    public NTTimerExpire NTTimerFull = new NTTimerExpire();
    public NTTimerCoolDown NTTimerLoot = new NTTimerCoolDown(10000);

    public int MaxCount;
    public ItemResource Item;

    public TYPE Type;
    public enum TYPE
    {
        ALWAYS
    }

    public float ThresholdTriggerLootFactor;
    public bool IsLootTriggered;

    #region Init

    /// <summary>
    /// Parses case-insensitively by upper-casing the key; any failure, including a null key or an
    /// unknown name, gives ALWAYS.
    /// </summary>
    public static TYPE GetTypeOfKey(string key)
    {
        try
        {
            return (TYPE)Enum.Parse(typeof(TYPE), key.ToUpperInvariant());
        }
        catch (Exception)
        {
            return TYPE.ALWAYS;
        }
    }

    public void Init(PSIProduceInfo psi, BCM bcm, long timeStamp)
    {
        this.BCM = bcm;
        // Example: a LootTime of 2.5 becomes 2500, and a ProduceTime of 60 becomes 60000.
        NTTimerLoot.ReInit((long)(psi.LootTime * 1000f));
        NTTimerFull.ReInit(timeStamp, (long)(psi.ProduceTime * 1000f));
        this.Item = ItemDataBase.GetItemByID<ItemResource>(psi.ItemID);
        this.MaxCount = psi.MaxCount;
        this.Type = psi.Type;
        this.ThresholdTriggerLootFactor = psi.ThresholdTriggerLootFactor;
        this.IsLootTriggered = false;
    }

    #endregion Init
    #region Load and Save

    public void Load(SaveBCMProduceController save, BCM bcm)
    {
        this.BCM = bcm;
        NTTimerFull.Load(save.NTTimerFull);
        NTTimerLoot.Load(save.NTTimerLoot);
        this.Item = ItemDataBase.GetItemByID<ItemResource>(save.Item);
        this.MaxCount = save.MaxCount;
        this.Type = (TYPE)save.Type;
        this.ThresholdTriggerLootFactor = save.ThresholdTriggerLootFactor;
        this.IsLootTriggered = save.IsLootTriggered;
    }

    public SaveBCMProduceController Save()
    {
        SaveBCMProduceController output = new SaveBCMProduceController();
        output.NTTimerFull = this.NTTimerFull.Save();
        output.NTTimerLoot = this.NTTimerLoot.Save();
        output.MaxCount = this.MaxCount;
        // Item must be set before saving; only its ID is stored, and Load looks it up again.
        output.Item = this.Item.PSIItem.ID;
        output.Type = (byte)Type;
        output.ThresholdTriggerLootFactor = ThresholdTriggerLootFactor;
        output.IsLootTriggered = IsLootTriggered;
        return output;
    }

    #endregion Load and Save
    #region StateMachine

    public void Loot(long timeStamp)
    {
        this.NTTimerLoot.SetMin();
        NTTimerFull.ReInitWithOldMax(timeStamp);
    }

    public void ResetLootAction()
    {
        this.NTTimerLoot.SetMin();
        IsLootTriggered = false;
    }

    #endregion StateMachine
    #region Helper

    public int GetProducedUnits()
    {
        // Truncates toward zero: a MaxCount of 10 at a fill of 0.37 gives 3.
        return (int)(MaxCount  * NTTimerFull.GetValue01());
    }

    public bool IsEmpty()
    {
        return GetProducedUnits() <= 0;
    }

    public string GetName()
    {
        return Item.PSIItem.Title + " (" + GetProducedUnits() + ")";
    }

    public bool IsTriggerLoot()
    {
        // Latched: returns true once when the loot timer's fraction passes the threshold, then
        // false until ResetLootAction clears the latch.
        bool isTriggerLoot = this.IsLootTriggered == false && this.NTTimerLoot.GetValue01() > this.ThresholdTriggerLootFactor;
        if (isTriggerLoot)
        {
            IsLootTriggered = true;
            return true;
        }
        return false;
    }

    public ItemUnitResource GetItemUnit()
    {
        // Zero ready units give the null item unit rather than a unit with a count of 0.
        if (GetProducedUnits() == 0)
        {
            return ItemUnitResource.Null();
        }
        return ItemUnitResource.NewItemUnitResource(Item, GetProducedUnits(), null, default(ItemUnitResource.StatusX));
    }

    #endregion Helper
}
