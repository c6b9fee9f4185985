/*
 * Runs a feeder whose stock is the first item slot, BCI.BCItemSlots[0], measured against a chosen
 * food type (ItemFood), a cap (MaxCount) and a refill threshold (RefillCount). The query methods
 * turn that stock into decisions: what to remove, how much to bring, and whether a refill is due.
 * Feeder slots are reserved through their TProgressLock, and the units each reservation holds are
 * subtracted from the stock when counting what is left. The client setters apply a change locally
 * first and then queue a network state update.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class BuildComponentFeeder : BuildComponent
{
    #region Instance

    [NonSerialized] public ItemBuildComponentFeeder ItemBuildComponentFeeder;
    [NonSerialized] public ItemFood ItemFood;

    [SerializeField]
    public List<FeederSlot> FeederSlots = new List<FeederSlot>();

    public int RefillCount;
    public int MaxCount;

    #endregion Instance

    public void InitBuildComponentFeeder()
    {
        ItemBuildComponentFeeder = this.ItemBuildComponent as ItemBuildComponentFeeder;

        MaxCount = ItemBuildComponentFeeder.PSIBuildComponentFeeder.MaxCount;

        // Defaults the refill threshold to 20% of the cap, truncated toward zero. For example,
        // MaxCount 12 gives 2.4, stored as 2. MaxCount 4 gives 0, so the count test in IsToRefill
        // can never pass.
        RefillCount = (int)(MaxCount * 0.2f);
    }

    #region State Saving Mechanics

    /// <summary>
    /// Saved slots are matched to existing FeederSlots by position. The list must therefore already
    /// hold at least as many entries as the save does, and only UnitsInUse is restored into each
    /// one.
    /// </summary>
    public void LoadBuildComponentFeeder(SaveBuildComponentFeeder save)
    {
        ItemBuildComponentFeeder = this.ItemBuildComponent as ItemBuildComponentFeeder;

        ItemFood = ItemDataBase.GetItemByID<ItemFood>(save.ItemFood);

        RefillCount = save.RefillCount;

        MaxCount = save.MaxCount;

        for (int i = 0; i < save.FeederSlots.Count; i++)
        {
            FeederSlots[i].Load(save.FeederSlots[i]);
        }
    }

    public SaveBuildComponentFeeder SaveBuildComponentFeeder()
    {
        var s = new SaveBuildComponentFeeder()
        {
            ItemFood = (ItemFood == null) ? -1 : ItemFood.PSIItem.ID,

            RefillCount = RefillCount,

            MaxCount = MaxCount,
        };

        foreach (var fs in FeederSlots)
        {
            s.FeederSlots.Add(fs.Save());
        }

        return s;
    }

    #endregion State Saving Mechanics

    #region FeederSlots

    /// <summary>
    /// Returns the food still unreserved. The slot count is reduced by every slot's UnitsInUse,
    /// with no clamping. For example, 10 units with reservations of 3 and 4 leaves 3. An empty or
    /// zero slot returns Null.
    /// </summary>
    public ItemUnitResource GetFoodUnitsLeftWithOtherSlots()
    {
        if (BCI.BCItemSlots[0].ItemUnit.IsNullOrZero())
        {
            return ItemUnitResource.Null();
        }

        var i = BCI.BCItemSlots[0].ItemUnit.Count;

        foreach (var fs in FeederSlots)
        {
            i -= fs.UnitsInUse;
        }

        return ItemUnitResource.NewItemUnitResource(BCI.BCItemSlots[0].ItemUnit.Item, i);
    }

    #region Transform

    /// <summary>
    /// slotIndex selects the FeederSlot, but that slot's own SlotIndex selects the job action. The
    /// block and yaw are refreshed from the build result on every call.
    /// </summary>
    public FeederSlot GetValidFeederSlot(int slotIndex)
    {
        var slot = FeederSlots[slotIndex];

        var terrainBlockNpcJobAction = TerrainBlockBuildResultInfo.TerrainBlockNpcJobActionsDo[slot.SlotIndex];

        slot.TerrainBlock = terrainBlockNpcJobAction.TerrainBlock;

        // Keeps only the yaw, in degrees, of a rotation that looks along the action's end
        // direction.
        slot.EndRotation = Quaternion.LookRotation(terrainBlockNpcJobAction.EndRotation, Vector3.up).eulerAngles.y;

        return slot;
    }

    #endregion Transform

    #region SharedLock

    /// <summary>
    /// Units are recorded only while locked. Unlocking resets them to 0, so they count as available
    /// again in GetFoodUnitsLeftWithOtherSlots.
    /// </summary>
    public void LockFeederSlotAtIndex(object referencedObect, bool isLocked, int ownerID, int unitsInUse, int slotIndex)
    {
        var slot = FeederSlots[slotIndex];

        slot.TProgressLock.SetLockedNT(referencedObect, isLocked, ownerID);

        slot.UnitsInUse = (isLocked) ? unitsInUse : 0;
    }

    #endregion SharedLock

    #endregion FeederSlots

    #region BCI Events

    public override void OnAddItem(ItemUnitResource itemUnit)
    {
        BCM.UpdateBCMOnBCIItemChance(itemUnit);

        base.OnAddItem(itemUnit);
    }

    public override void OnRemoveItem(ItemUnitResource itemUnit, long timeStamp)
    {
        // Passes the slot's current content rather than the removed unit.
        BCM.UpdateBCMOnBCIItemChance(BCI.BCItemSlots[0].ItemUnit);  //call this before base.OnRemoveItem();

        base.OnRemoveItem(itemUnit, timeStamp);
    }

    #endregion BCI Events

    public bool IsOfItem(int itemID)
    {
        if (BCI.BCItemSlots[0].ItemUnit.IsNull())
        {
            return false;
        }

        return BCI.BCItemSlots[0].ItemUnit.Item.PSIItem.ID == itemID;
    }

    /// <summary>
    /// Returns what has to be taken out. This is the whole content when the slot holds something
    /// other than ItemFood, otherwise the surplus above the cap. For example, 15 units with
    /// MaxCount 10 returns 5. Null means nothing to remove.
    /// </summary>
    public ItemUnitResource IsItemRemoveValid()
    {
        if (BCI.BCItemSlots[0].ItemUnit.IsNull())
        {
            return ItemUnitResource.Null();
        }

        if (ItemFood != BCI.BCItemSlots[0].ItemUnit.Item)
        {
            return ItemUnitResource.NewItemUnitResource(BCI.BCItemSlots[0].ItemUnit.Item, BCI.BCItemSlots[0].ItemUnit.Count);
        }

        var c = BCI.BCItemSlots[0].ItemUnit.Count;

        if (c > MaxCount)
        {
            return ItemUnitResource.NewItemUnitResource(BCI.BCItemSlots[0].ItemUnit.Item, c - MaxCount);
        }

        return ItemUnitResource.Null();
    }

    public bool IsItemFooValid()
    {
        return ItemFood != null;
    }

    /// <summary>
    /// Returns how much of ItemFood to bring. For example, MaxCount 10 with 3 stored returns 7. The
    /// count is read without checking that the stored item is ItemFood.
    /// </summary>
    public ItemUnitResource IsRequireItemUnit()
    {
        if (ItemFood == null)
        {
            return ItemUnitResource.Null();
        }

        var c = BCI.BCItemSlots[0].ItemUnit.Count;

        if (c >= MaxCount)
        {
            return ItemUnitResource.Null();
        }

        return ItemUnitResource.NewItemUnitResource(ItemFood, MaxCount - c);
    }

    public bool IsOverMax()
    {
        if (ItemFood == null)
        {
            return false;
        }

        var c = BCI.BCItemSlots[0].ItemUnit.Count;

        // Reaching the cap exactly already counts as over.
        if (c >= MaxCount)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// A refill is due when the slot holds another item than the chosen food, or holds strictly
    /// fewer units than RefillCount.
    /// </summary>
    public bool IsToRefill()
    {
        if (ItemFood == null)
        {
            return false;
        }

        if (BCI.BCItemSlots[0].ItemUnit.Item != ItemFood)
        {
            return true;
        }

        var c = BCI.BCItemSlots[0].ItemUnit.Count;

        if (c < RefillCount)
        {
            return true;
        }

        return false;
    }

    #region TProgressLock

    public bool IsAnyFeedSlotLocked()
    {
        foreach (var feederSlot in FeederSlots)
        {
            if (feederSlot.TProgressLock.IsLocked())
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Returns the referenced object of the first locked slot in list order, or null when none is
    /// locked or the list is empty.
    /// </summary>
    public object GetFeedSlotLockedObject()
    {
        foreach (var feederSlot in FeederSlots)
        {
            if (feederSlot.TProgressLock.IsLocked())
            {
                return feederSlot.TProgressLock.GetReferencedObject();
            }
        }

        return null;
    }

    #endregion TProgressLock

    #region Set Methods

    #region Set Methods Client

    /// <summary>
    /// Each client setter routes through NTStateUpateClient, which applies the values locally and
    /// then queues them for the network.
    /// </summary>
    public void SetItemFoodClient(ItemFood itemFood)
    {
        ItemFood = itemFood;

        NTStateUpateClient();
    }

    public void SetRefillCount(int count)
    {
        RefillCount = count;

        NTStateUpateClient();
    }

    public void SetMaxCount(int count)
    {
        MaxCount = count;

        NTStateUpateClient();
    }

    #endregion Set Methods Client

    #region NTState

    private void NTStateUpateClient()
    {
        var stateUpdate = new NTS_StateUpdateBuildComponentFeeder()
        {
            NTIdentityIDBuildComponent = NTIdentity.ID,

            ItemFoodID = ItemFood == null ? -1 : ItemFood.PSIItem.ID,

            RefillCount = RefillCount,

            MaxCount = MaxCount,
        };

        // Applies the update locally through the same path remote updates use, then queues it
        // keyed by this component's identity.
        NTStateUpdateFromNTS(stateUpdate);

        MainManager.NetworkMainManager.NetworkStateUpdateManager.NTStateUpdateContollerBuildComponentFeeder.AddStateUpdate(NTIdentity.ID, stateUpdate);
    }

    public void NTStateUpdateFromNTS(NTS_StateUpdateBuildComponentFeeder nts)
    {
        // Maps the -1 marker back to null.
        ItemFood = nts.ItemFoodID == -1 ? null : ItemDataBase.GetItemByID<ItemFood>(nts.ItemFoodID);

        RefillCount = nts.RefillCount;

        MaxCount = nts.MaxCount;

        //reInit
        PlayerBuildComponentController.TryReInitBuildComponent(this);
    }

    #endregion NTState

    #endregion Set Methods
}
