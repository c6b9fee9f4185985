/*
 * Manages a fuel store whose level is held by an NTConsumeController and drains over game time
 * while in use. Init sets the item, capacity, drain rate and usage mode from fuel info. Load
 * restores only the fill limits and consumer state, clamping the limits to the configured maximum.
 * The server adds fuel with clamping, while the client sets the level directly. Limit changes are
 * clamped and broadcast through the BCM, and the usage mode decides which callers may switch
 * consumption on or off.
 */
using System;
using UnityEngine;

public class BCMFuelController
{
    public BCM BCM;

    public ItemResource Item;

    public int MaxCount;

    public int CurrentMaxFillCount;

    public int CurrentRefuelLimitCount;

    public BCMFuelController.TYPE Type;

    public bool OnFuelChange;

    public float ReFuelTime = 5f;

    public NTConsumeController NTConsumeController = new NTConsumeController();

    /// <summary>
    /// Unknown keys, including null, fall back to ALWAYS_ON.
    /// </summary>
    public static BCMFuelController.TYPE GetTypeFromKey(string msg)
    {
        if (msg == "always_on")
        {
            return BCMFuelController.TYPE.ALWAYS_ON;
        }
        if (msg == "when_in_use_colonist")
        {
            return BCMFuelController.TYPE.IN_USE_COLONISTS;
        }
        if (msg == "when_in_use_power_generator")
        {
            return BCMFuelController.TYPE.IN_USE_POWER;
        }
        return BCMFuelController.TYPE.ALWAYS_ON;
    }

    /// <summary>
    /// The drain rate is MaxCount divided by FullConsumeTime. An ALWAYS_ON store starts consuming
    /// at once, and the other types wait for their matching setter.
    /// </summary>
    public void Init(BCM bcm, PSIBuildFuelInfo psi)
    {
        this.BCM = bcm;
        this.Item = ItemDataBase.GetItemByID<ItemResource>(psi.ItemID);
        this.MaxCount = psi.MaxCount;
        this.CurrentMaxFillCount = this.MaxCount;
        this.CurrentRefuelLimitCount = psi.RefillCountInit;
        this.NTConsumeController.Init(psi.MaxCount / psi.FullConsumeTime);
        this.Type = psi.Type;
        if (this.Type == BCMFuelController.TYPE.ALWAYS_ON)
        {
            this.NTConsumeController.SetInUse(true, 0L);
        }
        this.OnFuelChange = false;
    }

    /// <summary>
    /// Sets no MaxCount, Item, Type or BCM, so those keep whatever Init gave them.
    /// </summary>
    public void Load(SaveBCMFuelController save, PSIBuildFuelInfo psi)
    {
        this.NTConsumeController.Init(psi.MaxCount / psi.FullConsumeTime);
        this.CurrentMaxFillCount = save.CurrentMaxFillCount;
        this.CurrentRefuelLimitCount = save.CurrentRefuelLimitCount;
        this.NTConsumeController.Load(save.SaveNTConsumeController);
        this.OnFuelChange = this.IsFuelConsumeActive(NTTimeManager.NTTimeGame);
        if (this.CurrentMaxFillCount > psi.MaxCount)
        {
            this.CurrentMaxFillCount = psi.MaxCount;
        }
        if (this.CurrentRefuelLimitCount > psi.MaxCount)
        {
            this.CurrentRefuelLimitCount = psi.MaxCount;
        }
    }

    public SaveBCMFuelController Save()
    {
        return new SaveBCMFuelController
        {
            CurrentMaxFillCount = this.CurrentMaxFillCount,
            CurrentRefuelLimitCount = this.CurrentRefuelLimitCount,
            SaveNTConsumeController = this.NTConsumeController.Save()
        };
    }

    /// <summary>
    /// Adds fuel to the level at the timestamp, clamps it to 0..MaxCount and restarts the consumer
    /// from there. Example: level 7.5, count 5 and MaxCount 10 give 10. A negative count removes
    /// fuel but never goes below 0.
    /// </summary>
    public float AddItemUnitServer(int count, long timeStamp)
    {
        float fuelLevel = Mathf.Clamp(this.NTConsumeController.GetValueAtTimeStamp(timeStamp) + (float)count, 0f, (float)this.MaxCount);
        this.NTConsumeController.ReInit(timeStamp, fuelLevel);
        return fuelLevel;
    }

    /// <summary>
    /// Takes the level as given, without clamping.
    /// </summary>
    public void AddItemUnitClient(float value, long timeStamp)
    {
        this.NTConsumeController.ReInit(timeStamp, value);
    }

    public ItemUnitResource GetItemUnitResource()
    {
        return ItemUnitResource.NewItemUnitResource(this.Item, (int)this.NTConsumeController.GetValueAtTimeStamp(NTTimeManager.NTTimeGame), null, default(ItemUnitResource.StatusX));
    }

    /// <summary>
    /// Uses the truncated level: a target of 10 with a level of 3.7 needs 10 - 3 = 7. A level above
    /// the target needs 0.
    /// </summary>
    public ItemUnitResource GetRequiredItemUnits()
    {
        return ItemUnitResource.NewItemUnitResource(this.Item, Mathf.Clamp(this.CurrentMaxFillCount - (int)this.NTConsumeController.GetValueAtTimeStamp(NTTimeManager.NTTimeGame), 0, this.CurrentMaxFillCount), null, default(ItemUnitResource.StatusX));
    }

    public float GetTimeLeft(long timeStamp)
    {
        return this.NTConsumeController.GetTimeLeft(timeStamp);
    }

    public void NTChangeCurrentMaxFillCount(int value)
    {
        this.CurrentMaxFillCount = Mathf.Clamp(value, 0, this.MaxCount);
        this.BCM.NTSendStateUpdateuildFuelModule();
    }

    public void NTChangeCurrentRefuelLimitCount(int value)
    {
        this.CurrentRefuelLimitCount = Mathf.Clamp(value, 0, this.MaxCount);
        this.BCM.NTSendStateUpdateuildFuelModule();
    }

    /// <summary>
    /// Copies the entries at index from the update arrays without clamping.
    /// </summary>
    public void NTUpdateStateAction(NTS_StateUpdateBuildFuelModule nts, int index)
    {
        this.CurrentMaxFillCount = nts.CurrentMaxFillCount[index];
        this.CurrentRefuelLimitCount = nts.CurrentRefuelLimitCount[index];
    }

    /// <summary>
    /// With a limit of 0, refuelling is due only when the level is exactly 0. Otherwise it is due
    /// when the truncated level is below the limit: with limit 4, a level of 3.9 is due and 4.2 is
    /// not.
    /// </summary>
    public bool IsToRefuel()
    {
        if (this.CurrentRefuelLimitCount == 0)
        {
            return this.NTConsumeController.GetValueAtTimeStamp(NTTimeManager.NTTimeGame) == (float)this.CurrentRefuelLimitCount;
        }
        return (int)this.NTConsumeController.GetValueAtTimeStamp(NTTimeManager.NTTimeGame) < this.CurrentRefuelLimitCount;
    }

    public bool HasFuel(long timeStamp)
    {
        return this.NTConsumeController.GetValueAtTimeStamp(NTTimeManager.NTTimeGame) != 0f;
    }

    public bool IsFuelConsumeActive(long timeStamp)
    {
        return this.NTConsumeController.IsInUse && this.HasFuel(timeStamp);
    }

    /// <summary>
    /// Ignored unless the type is IN_USE_COLONISTS; TrySetInUsePower likewise reacts only to
    /// IN_USE_POWER.
    /// </summary>
    public void SetInUseColonist(bool isInUse, long timeStamp)
    {
        if (this.Type != BCMFuelController.TYPE.IN_USE_COLONISTS)
        {
            return;
        }
        this.NTConsumeController.SetInUse(isInUse, timeStamp);
    }

    public void TrySetInUsePower(bool isInUse, long timeStamp)
    {
        if (this.Type != BCMFuelController.TYPE.IN_USE_POWER)
        {
            return;
        }
        this.NTConsumeController.SetInUse(isInUse, timeStamp);
    }

    public enum TYPE
    {
        ALWAYS_ON,
        IN_USE_COLONISTS,
        IN_USE_POWER
    }
}
