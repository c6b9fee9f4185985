/*
 * Tracks whether an item is rotting and since when, and turns an item's stored decay status into
 * its current decay stage and the value left in that stage. RecalculateStatus picks the stage at
 * the start timestamp and sets OK or ROTTING from that stage's place type and where the item lies.
 * GetValueAtTimeStamp then yields elapsed decay only while ROTTING, which the other lookups
 * subtract from the stored status. The start timestamp and status round-trip through Save and
 * Load.
 */
using UnityEngine;

public class ItemContainerDecayController {
    private long TimeStampStart;
    public ItemContainerManager.DECAY_STATUS DecayStatus;

    public ItemContainerDecayController() {
    }

    public void Init(long timeStampStart) {
        TimeStampStart = timeStampStart;
    }

    /// <summary>
    /// Status is reset to OK before the rules, so a missing stage or NULL place type leaves the
    /// item not rotting.
    /// </summary>
    public void RecalculateStatus(ItemUnitResource itemUnit, TerrainBlock terrainBlock, bool isInZone) {
        var currentDecayInfo = GetCurrentPSIDecayInfoAtTimeStamp(itemUnit, TimeStampStart);

        DecayStatus = ItemContainerManager.DECAY_STATUS.OK;

        if (currentDecayInfo == null)
            return;

        if (currentDecayInfo.DecayPlaceType == ItemContainerManager.DECAY_PLACE_TYPE.NULL)
            return;

        if (currentDecayInfo.DecayPlaceType == ItemContainerManager.DECAY_PLACE_TYPE.ALWAYS) {
            DecayStatus = ItemContainerManager.DECAY_STATUS.ROTTING;
            return;
        }

        if (currentDecayInfo.DecayPlaceType == ItemContainerManager.DECAY_PLACE_TYPE.ITEMZONE) {
            var room = MainManager.BuildingManager.BuildRoomManager.TryGetRoomAtTerrainBlock(TF.TerrainBlockTopBlock(terrainBlock));
            var isIndoor = room != null && !room.IsOutDoor;

            var isValidItemZone = MainManager.BuildingManager.BuildRoomManager.IsRoomConnectorValidItemZone(TF.TerrainBlockTopBlock(terrainBlock));

            // ITEMZONE stages rot only when the item is outside a zone, not indoors and not on a
            // valid item-zone connector.
            if (isInZone == false && isIndoor == false && isValidItemZone == false)
                DecayStatus = ItemContainerManager.DECAY_STATUS.ROTTING;
        } else if (currentDecayInfo.DecayPlaceType == ItemContainerManager.DECAY_PLACE_TYPE.ROOM) {
            var room = MainManager.BuildingManager.BuildRoomManager.TryGetRoomAtTerrainBlock(TF.TerrainBlockTopBlock(terrainBlock));
            var isIndoor = room != null && !room.IsOutDoor;

            var isValidItemZone = MainManager.BuildingManager.BuildRoomManager.IsRoomConnectorValidItemZone(TF.TerrainBlockTopBlock(terrainBlock));

            // ROOM stages ignore isInZone; only being indoors or on a valid connector prevents
            // rotting.
            if (isIndoor == false && isValidItemZone == false)
                DecayStatus = ItemContainerManager.DECAY_STATUS.ROTTING;
        } else if (currentDecayInfo.DecayPlaceType == ItemContainerManager.DECAY_PLACE_TYPE.NEVER) {
            DecayStatus = ItemContainerManager.DECAY_STATUS.OK;
            return;
        }
    }

    public static float GetFullDecayValue(ItemResource itemResource) {
        var result = 0f;
        foreach (var info in itemResource.PSIDecay.PSIDecaySingleInfos) {
            result += info.TimeRotting;
        }

        return result;
    }

    public PSIDecaySingleInfo GetCurrentPSIDecayInfoAtTimeStamp(ItemUnitResource itemUnit, long timeStamp) {
        var statusNow = itemUnit.Status.StatusDecay - GetValueAtTimeStamp(timeStamp);
        return GetCurrentPSIDecayInfoAtStatus(itemUnit, statusNow);
    }

    /// <summary>
    /// Status is decay left; it is turned into decay used and matched against cumulative stage
    /// lengths. Example: stages 10,20,30 (full 60), status 45 gives used 15, which exceeds 10 but
    /// not 30, so the second stage is returned.
    /// </summary>
    public static PSIDecaySingleInfo GetCurrentPSIDecayInfoAtStatus(ItemUnitResource itemUnit, float status) {
        status = GetFullDecayValue(itemUnit.Item) - status;

        var currentTime = 0f;
        for (int i = 0; i < itemUnit.Item.PSIDecay.PSIDecaySingleInfos.Count; i++) {
            currentTime += itemUnit.Item.PSIDecay.PSIDecaySingleInfos[i].TimeRotting;
            if (status <= currentTime) {
                return itemUnit.Item.PSIDecay.PSIDecaySingleInfos[i];
            }
        }

        // If decay used exceeds the total, the last stage is returned; with no stages, null.
        if (itemUnit.Item.PSIDecay.PSIDecaySingleInfos.Count == 0)
            return null;

        return itemUnit.Item.PSIDecay.PSIDecaySingleInfos[itemUnit.Item.PSIDecay.PSIDecaySingleInfos.Count - 1];
    }

    public float GetValueAtTimeStamp(long timeStamp) {
        switch (DecayStatus) {
            case ItemContainerManager.DECAY_STATUS.OK:
                return 0;
            case ItemContainerManager.DECAY_STATUS.ROTTING:
                // Elapsed time since TimeStampStart divided by 1000, e.g. start 10000 and
                // timestamp 25000 give 15.
                return (timeStamp - TimeStampStart) / 1000f;
            default:
                return 0;
        }
    }

    public float GetCurrentDecayValueAtTimeStamp(ItemUnitResource itemUnit, float status, long timeStamp) {
        var valueAtTimeStamp = status - GetValueAtTimeStamp(timeStamp);

        return GetCurrentDecayValueAtStatus(itemUnit, valueAtTimeStamp);
    }

    /// <summary>
    /// Peels whole stages off from the last one while status covers them, leaving the value left
    /// within the current stage. Example: stages 10,20,30 and status 45: subtracting 30 gives 15,
    /// which is below 20, so 15 is returned.
    /// </summary>
    public static float GetCurrentDecayValueAtStatus(ItemUnitResource itemUnit, float status) {
        for (int i = itemUnit.Item.PSIDecay.PSIDecaySingleInfos.Count - 1; i >= 0; i--) {
            var singleInfo = itemUnit.Item.PSIDecay.PSIDecaySingleInfos[i];
            if (status >= singleInfo.TimeRotting) {
                status -= singleInfo.TimeRotting;
            } else {
                break;
            }
        }

        return status;
    }

    /// <summary>
    /// Sets currentDecayValue and returns the stage for an item container, an NPC's carried unit or
    /// a building's special unit; other types, or an empty unit, return null with the value left at
    /// 0. With isShowFullTime the raw StatusDecay is reported instead of the value within the
    /// stage.
    /// </summary>
    public static PSIDecaySingleInfo GetPSIAndDecayValue(StatusController statusController, object linkedObject, ref float currentDecayValue, bool isShowFullTime) {
        currentDecayValue = 0f;
        PSIDecaySingleInfo currentDecay = null;

        if (linkedObject is ItemContainer) {
            var itemContainer = (ItemContainer)linkedObject;
            currentDecayValue = isShowFullTime ? itemContainer.GetFullDecayValue() : itemContainer.GetCurrentDecayValue();
            currentDecay = itemContainer.GetCurrentPSIDecayInfo();
        } else if (linkedObject is Npc) {
            var npc = (Npc)linkedObject;
            var iutBag = npc.NpcItemUseController.ItemUnitTransport;
            if (iutBag.IsNull()) {
                return null;
            }

            currentDecayValue = isShowFullTime ? iutBag.Status.StatusDecay : GetCurrentDecayValueAtStatus(iutBag, iutBag.Status.StatusDecay);
            currentDecay = GetCurrentPSIDecayInfoAtStatus(iutBag, iutBag.Status.StatusDecay);
        } else if (linkedObject is BuildComponent) {
            var build = (BuildComponent)linkedObject;

            var itemUnit = build.BCI.GetSpecialItemUnit(statusController.GetNTIdentity().ID);
            if (itemUnit.IsNull()) {
                return null;
            }

            currentDecayValue = isShowFullTime ? itemUnit.Status.StatusDecay : GetCurrentDecayValueAtStatus(itemUnit, itemUnit.Status.StatusDecay);
            currentDecay = GetCurrentPSIDecayInfoAtStatus(itemUnit, itemUnit.Status.StatusDecay);
        } else {
            return null;
        }

        return currentDecay;
    }

    public void Load(SaveItemDecayController save) {
        TimeStampStart = save.TimeStampStart;
        DecayStatus = save.DecayStatus;
    }

    public SaveItemDecayController Save() {
        var saveItemDecayController = new SaveItemDecayController();

        saveItemDecayController.TimeStampStart = TimeStampStart;
        saveItemDecayController.DecayStatus = DecayStatus;

        return saveItemDecayController;
    }
}
