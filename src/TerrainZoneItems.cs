using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Stockpile zone (Type ITEMS) and trade drop zone (Type TRADE): one item slot per block, a per-item
/// filter with a weapon quality range, and item totals kept per zone and per owner.
/// </summary>
public class TerrainZoneItems : TerrainZone
{
    public enum SORT_TYPE_STATE
    {
        ALLOWED,
        NOT_ALLOWED,
        PARTLY_ALLOWED
    }

    /// <summary>
    /// ATIs per item: index 0 for every unit, index 1 for corpses of the zone owner's own colonists.
    /// </summary>
    public const int ALLOWED_TYPE_COUNT = 2;

    public static int SID_ITEMZONE = 1;
    public static int SID_TRADEZONE = 1;

    /// <summary>
    /// Item totals over all zones of one owner, keyed by owner ID; a container is created when the
    /// owner's first item enters a zone, and entries stay at count 0 when emptied.
    /// </summary>
    public static Dictionary<int, TerrainZoneItemCountInfoContainer> TerrainZoneItemCountInfosDict = new Dictionary<int, TerrainZoneItemCountInfoContainer>();

    /// <summary>
    /// Item totals of this zone alone.
    /// </summary>
    public TerrainZoneItemCountInfoContainer TerrainZoneItemCountInfosLocal = new TerrainZoneItemCountInfoContainer();

    public Dictionary<Item, TerrainZoneItemAllowedInfo> ItemsAllowedDict = new Dictionary<Item, TerrainZoneItemAllowedInfo>();

    public Dictionary<ItemFunctions.ITEM_RESOURCE_TYPE, TerrainZoneItemSortStates> SortStateTypes = new Dictionary<ItemFunctions.ITEM_RESOURCE_TYPE, TerrainZoneItemSortStates>();
    public TerrainZoneItemSortStates SortStateTypeAll = new TerrainZoneItemSortStates();

    /// <summary>
    /// Inclusive quality bounds for upgradeable weapons stored here.
    /// </summary>
    public Vector2Byte QualityRangeWeapons = new Vector2Byte(0, 5);

    /// <summary>
    /// Scratch value set by searches that sort zones by squared distance.
    /// </summary>
    public float DistanceCheckSearch;

    private static List<TerrainBlock> terrainBlocksLoad = new List<TerrainBlock>();
    private static List<TerrainZoneItemSlot> terrainZoneItemSlotsSL = new List<TerrainZoneItemSlot>(256);

    private List<int> FoundedSectionIds = new List<int>(16);

    /// <summary>
    /// The filter must exist before base.Init, because linking the piles already lying on the blocks
    /// checks them against it.
    /// </summary>
    public override void Init(List<TerrainBlock> terrainBlocksZoneArea, long timeStamp)
    {
        if (ItemsAllowedDict.Count == 0)
        {
            InitItemsAllowedDict();
        }

        base.Init(terrainBlocksZoneArea, timeStamp);
    }

    /// <summary>
    /// Every resource item starts allowed, decomposing corpses included.
    /// </summary>
    private void InitItemsAllowedDict()
    {
        ItemsAllowedDict.Clear();
        foreach (Item item in ItemDataBase.GetAllResourceItemListSL())
        {
            TerrainZoneItemAllowedInfo info = new TerrainZoneItemAllowedInfo();
            info.ItemID = item.PSIItem.ID;
            info.ATIs = new TerrainZoneItemAllowedInfo.AllowedTypeInfo[ALLOWED_TYPE_COUNT];
            for (int i = 0; i < ALLOWED_TYPE_COUNT; i++)
            {
                info.ATIs[i] = new TerrainZoneItemAllowedInfo.AllowedTypeInfo() { IsAllowed = true, IsSpecial = true };
            }
            ItemsAllowedDict.Add(item, info);
        }

        RecalculateSortStateTypes();
    }

    /// <summary>
    /// Saved filter entries of items no longer in the database are skipped.
    /// </summary>
    public void Load(SaveTerrainZoneItem save)
    {
        Name = save.Name;
        Type = save.Type;

        NTIdentity = NTIdentityManager.LoadNTIdentiy(save.SaveNTIdentity, this);

        BCMPriorityController.Load(save.SaveBCMPriorityController, this);

        QualityRangeWeapons = save.QualityWeapons;

        InitItemsAllowedDict();
        if (save.SaveTerrainZoneItemAllowedInfos != null)
        {
            foreach (SaveTerrainZoneItemAllowedInfo saveInfo in save.SaveTerrainZoneItemAllowedInfos)
            {
                Item item = ItemDataBase.GetItemByID(saveInfo.ItemID);
                if (item == null || !ItemsAllowedDict.ContainsKey(item)) continue;

                ItemsAllowedDict[item].Load(saveInfo);
            }
        }
        RecalculateSortStateTypes();

        terrainBlocksLoad.Clear();
        for (int i = 0; i < save.TerrainBlocks.Length; i++)
        {
            terrainBlocksLoad.Add(NTIdentityManager.GetObjectAs<TerrainBlock>(save.TerrainBlocks[i]));
        }
        Init(terrainBlocksLoad, 0);
    }

    public SaveTerrainZoneItem Save()
    {
        SaveTerrainZoneItem save = new SaveTerrainZoneItem()
        {
            Type = Type,
            Name = Name,
            SaveNTIdentity = NTIdentityManager.ConvertToSaveNTIdentity(NTIdentity),
            TerrainBlocks = new int[TerrainBlockZoneAreaDict.Count],
            QualityWeapons = QualityRangeWeapons,
            SaveTerrainZoneItemAllowedInfos = new SaveTerrainZoneItemAllowedInfo[ItemsAllowedDict.Count],
            SaveBCMPriorityController = BCMPriorityController.Save()
        };

        int index = 0;
        foreach (KeyValuePair<TerrainBlock, TerrainZoneSlot> keyValue in TerrainBlockZoneAreaDict)
        {
            save.TerrainBlocks[index++] = NTIdentityManager.GetTerrainBlockNTID(keyValue.Key);
        }

        index = 0;
        foreach (KeyValuePair<Item, TerrainZoneItemAllowedInfo> keyValue in ItemsAllowedDict)
        {
            save.SaveTerrainZoneItemAllowedInfos[index++] = keyValue.Value.Save();
        }

        return save;
    }

    /// <summary>
    /// Each new slot takes over the pile already lying on its block; a duplicate block throws on Add.
    /// </summary>
    protected override void AddTerrainBlocksToTerrainZoneAreaDict(List<TerrainBlock> terrainBlocksZoneArea, long timeStamp)
    {
        foreach (TerrainBlock terrainBlock in terrainBlocksZoneArea)
        {
            TerrainZoneItemSlot terrainZoneItemSlot = new TerrainZoneItemSlot();
            terrainZoneItemSlot.TerrainZoneItem = this;
            terrainZoneItemSlot.TerrainBlock = terrainBlock;

            TerrainBlockZoneAreaDict.Add(terrainBlock, terrainZoneItemSlot);

            MainManager.ItemContainerManager.InitTerrainZoneItemSlotWithItemContainer(terrainZoneItemSlot, timeStamp);
        }
    }

    protected override void DestroyTerrainZoneOnTerrainBlocks(List<TerrainBlock> terrainBlocks, long timeStamp)
    {
        foreach (TerrainBlock terrainBlock in terrainBlocks)
        {
            DestroyTerrainZoneSlot(terrainBlock, timeStamp);
        }

        RecalculateMeshAndIds();
    }

    /// <summary>
    /// The slot releases its pile (and the pile's counts leave the totals) before it is removed.
    /// </summary>
    public override void DestroyTerrainZoneSlot(TerrainBlock terrainBlock, long timeStamp)
    {
        if (TerrainBlockZoneAreaDict.ContainsKey(terrainBlock))
        {
            TerrainZoneItemSlot terrainZoneItemSlot = (TerrainZoneItemSlot)TerrainBlockZoneAreaDict[terrainBlock];
            terrainZoneItemSlot.DestroyTerrainZoneItemSlot(timeStamp);

            TerrainBlockZoneAreaDict.Remove(terrainBlock);
        }
    }

    public override void DestroyTerrainZone(long timeStamp)
    {
        // Copied because destroying slots removes blocks from the collection being read.
        List<TerrainBlock> terrainBlocks = new List<TerrainBlock>(GetTerrainZoneTerrainBlocksListSL());
        DestroyTerrainZoneOnTerrainBlocks(terrainBlocks, timeStamp);
    }

    /// <summary>
    /// Like TerrainZonePlants: the first block decides the visibility of the whole zone.
    /// </summary>
    public void ResetTransparency()
    {
        foreach (KeyValuePair<TerrainBlock, TerrainZoneSlot> keyValue in TerrainBlockZoneAreaDict)
        {
            BUILD_TRANSPARENT_MODE buildTransparentMode = TransparentLayerManager.GetBuildTransparentMode(keyValue.Key);
            int currentTransparentCaveLayer = TransparentLayerManager.CAVE_TRANSPARENT_LAYER;

            bool isVisible = (TransparentLayerManager.IsRoofVisible(buildTransparentMode) || (keyValue.Key.IsActive && !(currentTransparentCaveLayer < keyValue.Key.TerrainChunk3Y.TerrainChunkIndex.y)));

            SetVisible(isVisible);

            break;
        }
    }

    #region STATIC

    public static void StaticInitAfterNewGameOrLoad()
    {
        TerrainZoneItemCountInfosDict.Clear();
    }

    public static void DestroyAllStatic_()
    {
        TerrainZoneItemCountInfosDict.Clear();
        SID_ITEMZONE = 1;
        SID_TRADEZONE = 1;
    }

    #endregion

    #region ITEM FILTER

    /// <summary>
    /// Trade zones only receive deliveries, so no unit is valid there and workers carry them off to
    /// the stockpiles. Elsewhere the item's entry for the unit's type must be allowed, a decomposing
    /// corpse also needs the special flag, and upgradeable weapons must lie in the quality range.
    /// </summary>
    public bool CheckItemUnitValidOnZone(ItemUnitResource itemUnit)
    {
        if (Type == TYPE.TRADE) return false;
        if (itemUnit.IsNull()) return false;
        if (!ItemsAllowedDict.ContainsKey(itemUnit.Item)) return false;

        TerrainZoneItemAllowedInfo.AllowedTypeInfo allowedTypeInfo = ItemsAllowedDict[itemUnit.Item].ATIs[ItemContainerManager.IsType(itemUnit, NTIdentity.OwnerID)];
        if (!allowedTypeInfo.IsAllowed) return false;
        if (!allowedTypeInfo.IsSpecial && ItemContainerManager.IsSpecial(itemUnit)) return false;

        if (ItemQualityManager.IsQualityItemInRangeINVALID(itemUnit, QualityRangeWeapons)) return false;

        return true;
    }

    /// <summary>
    /// ALLOWED when every flag of the type is set, NOT_ALLOWED when none is, else PARTLY_ALLOWED.
    /// </summary>
    private void RecalculateSortStateTypes()
    {
        int allowedAll = 0;
        int specialAll = 0;
        int countAll = 0;

        int typeCount = Enum.GetValues(typeof(ItemFunctions.ITEM_RESOURCE_TYPE)).Length;
        for (int i = 1; i < typeCount; i++)
        {
            ItemFunctions.ITEM_RESOURCE_TYPE resourceType = (ItemFunctions.ITEM_RESOURCE_TYPE)i;

            int allowed = 0;
            int special = 0;
            int count = 0;
            foreach (KeyValuePair<Item, TerrainZoneItemAllowedInfo> keyValue in ItemsAllowedDict)
            {
                if (((ItemResource)keyValue.Key).PSIResource.ResourceType != resourceType) continue;

                foreach (TerrainZoneItemAllowedInfo.AllowedTypeInfo ati in keyValue.Value.ATIs)
                {
                    count++;
                    if (ati.IsAllowed) allowed++;
                    if (ati.IsSpecial) special++;
                }
            }

            if (!SortStateTypes.ContainsKey(resourceType))
            {
                SortStateTypes.Add(resourceType, new TerrainZoneItemSortStates());
            }
            SortStateTypes[resourceType].SortStateTypeDefault = GetSortTypeState(allowed, count);
            SortStateTypes[resourceType].SortStateTypeSpecial = GetSortTypeState(special, count);

            allowedAll += allowed;
            specialAll += special;
            countAll += count;
        }

        SortStateTypeAll.SortStateTypeDefault = GetSortTypeState(allowedAll, countAll);
        SortStateTypeAll.SortStateTypeSpecial = GetSortTypeState(specialAll, countAll);
    }

    private static SORT_TYPE_STATE GetSortTypeState(int countSet, int count)
    {
        if (countSet == count) return SORT_TYPE_STATE.ALLOWED;
        if (countSet == 0) return SORT_TYPE_STATE.NOT_ALLOWED;
        return SORT_TYPE_STATE.PARTLY_ALLOWED;
    }

    /// <summary>
    /// index 0 switches the allowed flags of every item of the type, 1 their special flags: all on
    /// unless all were on already.
    /// </summary>
    public void ChangeSortStateType(ItemFunctions.ITEM_RESOURCE_TYPE resourceType, int index)
    {
        TerrainZoneItemSortStates sortStates = SortStateTypes[resourceType];
        bool value = (index == 0 ? sortStates.SortStateTypeDefault : sortStates.SortStateTypeSpecial) != SORT_TYPE_STATE.ALLOWED;

        foreach (KeyValuePair<Item, TerrainZoneItemAllowedInfo> keyValue in ItemsAllowedDict)
        {
            if (((ItemResource)keyValue.Key).PSIResource.ResourceType != resourceType) continue;

            if (index == 0)
            {
                keyValue.Value.SetAllAllowed(value);
            }
            else
            {
                keyValue.Value.SetAllSpecial(value);
            }
        }

        OnItemsAllowedChangedClient();
    }

    public void ChangeAllStoreStateTypes()
    {
        bool value = SortStateTypeAll.SortStateTypeDefault != SORT_TYPE_STATE.ALLOWED;

        foreach (KeyValuePair<Item, TerrainZoneItemAllowedInfo> keyValue in ItemsAllowedDict)
        {
            keyValue.Value.SetAllAllowed(value);
        }

        OnItemsAllowedChangedClient();
    }

    public void ChangeQualityRangeWeapons(Vector2Byte qualityRange)
    {
        QualityRangeWeapons = qualityRange;

        OnItemsAllowedChangedClient();
    }

    public void NTSendSetItemsStuffClient(Item item, bool isAllowed, bool isSpecial, byte type)
    {
        ItemsAllowedDict[item].SetValues(isAllowed, isSpecial, type);

        OnItemsAllowedChangedClient();
    }

    /// <summary>
    /// Applied locally at once and queued for sync. The queue keeps only the newest update per zone,
    /// so each update carries the whole filter. The item rows flip their own marks, so only the sort
    /// state marks are redrawn here.
    /// </summary>
    private void OnItemsAllowedChangedClient()
    {
        RecalculateSortStateTypes();
        RecalculateSlotsValidity();

        MainManager.NetworkMainManager.NetworkStateUpdateManager.NTStateUpdateContollerTerrainZoneItemsAllowed.AddStateUpdate(NTIdentity.ID, CreateNTSItemsAllowed());

        if (MainManager.MainPlayer != null && MainManager.MainPlayer.PlayerZoneController.CurrentTerrainZoneItems == this)
        {
            MainManager.UIManager.UIMainActionMenusPanelScript.UIZoneMenuPanelScript.UIZoneMenuItemsPanelScript.ReInitSortStateTypes();
        }
    }

    private NTS_StateUpdateTerrainZoneItemsAllowed CreateNTSItemsAllowed()
    {
        List<NTS_StateUpdateTerrainZoneItemAllowed> entries = new List<NTS_StateUpdateTerrainZoneItemAllowed>(ItemsAllowedDict.Count * ALLOWED_TYPE_COUNT);
        foreach (KeyValuePair<Item, TerrainZoneItemAllowedInfo> keyValue in ItemsAllowedDict)
        {
            for (int i = 0; i < keyValue.Value.ATIs.Length; i++)
            {
                entries.Add(new NTS_StateUpdateTerrainZoneItemAllowed()
                {
                    ItemID = keyValue.Value.ItemID,
                    IsAllowed = keyValue.Value.ATIs[i].IsAllowed,
                    IsSpecial = keyValue.Value.ATIs[i].IsSpecial,
                    Type = (byte)i
                });
            }
        }

        return new NTS_StateUpdateTerrainZoneItemsAllowed()
        {
            NTIdentityID = NTIdentity.ID,
            QualiltyRangeWeapons = QualityRangeWeapons,
            NTS_StateUpdateTerrainZoneItemAllowed = entries.ToArray()
        };
    }

    /// <summary>
    /// Filter received from the network; entries of unknown items are skipped.
    /// </summary>
    public void NTStateUpdateFromNTS(NTS_StateUpdateTerrainZoneItemsAllowed nts)
    {
        QualityRangeWeapons = nts.QualiltyRangeWeapons;
        if (nts.NTS_StateUpdateTerrainZoneItemAllowed != null)
        {
            foreach (NTS_StateUpdateTerrainZoneItemAllowed entry in nts.NTS_StateUpdateTerrainZoneItemAllowed)
            {
                Item item = ItemDataBase.GetItemByID(entry.ItemID);
                if (item == null || !ItemsAllowedDict.ContainsKey(item)) continue;

                ItemsAllowedDict[item].SetValues(entry.IsAllowed, entry.IsSpecial, entry.Type);
            }
        }

        RecalculateSortStateTypes();
        RecalculateSlotsValidity();

        MainManager.MainPlayer.PlayerZoneController.TryResetUI(this);
    }

    private void RecalculateSlotsValidity()
    {
        foreach (KeyValuePair<TerrainBlock, TerrainZoneSlot> keyValue in TerrainBlockZoneAreaDict)
        {
            ((TerrainZoneItemSlot)keyValue.Value).RecaluclateValidity();
        }
    }

    #endregion

    #region ITEM COUNTS

    public void AddItemUnitToTerrainZoneItemTotalItemInfoss(Item item, int count, int ownerID, long timeStamp)
    {
        ChangeItemCountInfos(item, count, ownerID, timeStamp);
    }

    public void RemoveItemUnitToTerrainZoneItemTotalItemInfoss(Item item, int count, int ownerID, long timeStamp)
    {
        ChangeItemCountInfos(item, -count, ownerID, timeStamp);
    }

    /// <summary>
    /// Updates this zone's and the owner's totals, the owner's supply mood, and the count views of
    /// the main player.
    /// </summary>
    private void ChangeItemCountInfos(Item item, int countChange, int ownerID, long timeStamp)
    {
        AddCount(TerrainZoneItemCountInfosLocal, item, countChange);

        if (!TerrainZoneItemCountInfosDict.ContainsKey(ownerID))
        {
            TerrainZoneItemCountInfosDict.Add(ownerID, new TerrainZoneItemCountInfoContainer());
        }
        AddCount(TerrainZoneItemCountInfosDict[ownerID], item, countChange);

        NpcTraitManager.TryMakeTraitSuppliesAction(item, ownerID, timeStamp);

        if (ownerID == NTSettings.MAIN_OWNER_ID)
        {
            MainManager.UIManager.UIResourceOverViewPanelScript.UpdateFromTerrainZoneItemDirect(item);
        }
        MainManager.UIManager.UIMainActionMenusPanelScript.UIZoneMenuPanelScript.UIZoneMenuItemsPanelScript.TryReInitItemCountSlots(this);
    }

    private static void AddCount(TerrainZoneItemCountInfoContainer container, Item item, int countChange)
    {
        foreach (TerrainZoneItemCountInfo info in container.TerrainZoneItemCountInfos)
        {
            if (info.Item == item)
            {
                info.Count += countChange;
                return;
            }
        }

        container.TerrainZoneItemCountInfos.Add(new TerrainZoneItemCountInfo() { Item = item, Count = countChange });
    }

    public static int GetCountOfItemValuesTotal(int itemID, int ownerID)
    {
        return GetCountOfItemValuesTotal(ItemDataBase.GetItemByID(itemID), ownerID);
    }

    public static int GetCountOfItemValuesTotal(Item item, int ownerID)
    {
        if (item == null || !TerrainZoneItemCountInfosDict.ContainsKey(ownerID)) return 0;

        foreach (TerrainZoneItemCountInfo info in TerrainZoneItemCountInfosDict[ownerID].TerrainZoneItemCountInfos)
        {
            if (info.Item == item)
            {
                return info.Count;
            }
        }

        return 0;
    }

    /// <summary>
    /// For upgradeable weapons only the units of exactly this quality count.
    /// </summary>
    public static int GetCountOfItemValuesTotalQuality(Item item, int ownerID, byte quality)
    {
        if (!ItemQualityManager.IsQualityItem(item as ItemResource))
        {
            return GetCountOfItemValuesTotal(item, ownerID);
        }

        return ItemQualityManager.CreateItemQualityZoneContentStatic(item, ownerID).GetCountOfQuality(quality);
    }

    /// <summary>
    /// Sum of count times supply value over the owner's stored items of the given item class.
    /// </summary>
    public static int GetCountOfItemTypeSupplyValuesTotal(System.Type itemType, int ownerID)
    {
        if (!TerrainZoneItemCountInfosDict.ContainsKey(ownerID)) return 0;

        int value = 0;
        foreach (TerrainZoneItemCountInfo info in TerrainZoneItemCountInfosDict[ownerID].TerrainZoneItemCountInfos)
        {
            if (!itemType.IsInstanceOfType(info.Item)) continue;

            value += info.Count * ((ItemResource)info.Item).PSIResource.SupplyValue;
        }

        return value;
    }

    #endregion

    #region SLOT SEARCH

    /// <summary>
    /// The zone's slots nearest to its middle point first.
    /// </summary>
    private List<TerrainZoneItemSlot> GetSortedTerrainZoneItemSlotsSL()
    {
        terrainZoneItemSlotsSL.Clear();
        foreach (KeyValuePair<TerrainBlock, TerrainZoneSlot> keyValue in TerrainBlockZoneAreaDict)
        {
            TerrainZoneItemSlot slot = (TerrainZoneItemSlot)keyValue.Value;
            slot.TempDistance = Vector3.SqrMagnitude(TF.GetTerrainBlockGlobalTopMiddlePosition(keyValue.Key) - MiddlePoint);
            terrainZoneItemSlotsSL.Add(slot);
        }
        terrainZoneItemSlotsSL.Sort((a, b) => a.TempDistance.CompareTo(b.TempDistance));
        return terrainZoneItemSlotsSL;
    }

    /// <summary>
    /// A pile of the same item (and quality) with room for count is preferred over an empty block;
    /// creatures are never stacked. Returns the nearest-sorted reachable, unlocked slot, or null.
    /// </summary>
    public TerrainZoneItemSlot GetNextValidTerrainBlockForItemAndValidPath(TerrainBlock terrainBlock, uint tpnl, ItemUnitResource itemUnit, int count)
    {
        if (terrainBlock == null || itemUnit.IsNull()) return null;
        if (!CheckItemUnitValidOnZone(itemUnit)) return null;

        List<TerrainZoneItemSlot> terrainZoneItemSlots = GetSortedTerrainZoneItemSlotsSL();

        FoundedSectionIds.Clear();

        if (!itemUnit.IsSpecialItem())
        {
            foreach (TerrainZoneItemSlot slot in terrainZoneItemSlots)
            {
                if (slot.IsNull() || slot.IsLocked()) continue;
                if (!slot.IsItem(itemUnit.Item) || slot.ItemContainer.ItemSlot.ItemUnit.IsSpecialItem()) continue;
                if (slot.ItemContainer.ItemSlot.ItemUnit.Status.Quality != itemUnit.Status.Quality) continue;
                if (slot.ItemContainer.IsLocked() || slot.ItemContainer.ItemSlot.GetAddableCount() < count) continue;

                if (IsFoundSectionId(slot, terrainBlock, tpnl))
                {
                    return slot;
                }
            }
        }

        foreach (TerrainZoneItemSlot slot in terrainZoneItemSlots)
        {
            if (!slot.IsNull() || slot.IsLocked()) continue;
            if (!ItemCreator.IsTerrainBlockValidForItem(slot.TerrainBlock, NTIdentity.OwnerID)) continue;

            if (IsFoundSectionId(slot, terrainBlock, tpnl))
            {
                return slot;
            }
        }

        return null;
    }

    /// <summary>
    /// Same section cache as TerrainZonePlants: an unreachable slot's section is skipped afterwards.
    /// </summary>
    private bool IsFoundSectionId(TerrainZoneItemSlot terrainZoneItemSlot, TerrainBlock terrainBlock, uint tpnl)
    {
        if (FoundedSectionIds.Contains(terrainZoneItemSlot.SectionID))
        {
            return false;
        }

        if (TerrainPathManager.IsTerrainPathValidOnly(terrainBlock, terrainZoneItemSlot.TerrainBlock, tpnl))
        {
            return true;
        }

        FoundedSectionIds.Add(terrainZoneItemSlot.SectionID);
        return false;
    }

    #endregion
}
