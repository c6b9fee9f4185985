/*
 * Tracks which items, materials and material/color pairs are locked behind science, and decides
 * whether an item stays hidden from a player in explorer mode. Three static tables hold the state:
 * item locks keyed by Item, and material and material/color locks keyed by lock type, each holding
 * lists of per-ID entries. Registration methods add entries as locked, change methods flip their
 * flags, and query methods read them, with game-mode and debug bypasses. The Recheck methods add
 * spawned items or creatures to a player's explored set, then refresh the UI and log a message for
 * the main owner once a scene is loaded. DestroyAll relocks every entry without removing any.
 */
using System;
using System.Collections.Generic;

public static class ItemExplorationManager
{
    #region Enum

    /// <summary>
    /// GetEffectItemLockTypeByKey parses these names from upper-cased strings, and
    /// CreateUnlockTypeMsg builds language keys from the lower-cased names. The material and color
    /// routes accept only the fence, floor, wall, stair, roof, chimney and battlement values of
    /// each group, so MATERIAL_REPLACE and COLOR_REPLACE are not among them.
    /// </summary>
    public enum ITEM_LOCK_TYPE
    {
        DEFAULT,
        CONSTRUCTION,

        CRAFTING,
        EXTRACTION,
        BYPRODUCT,
        DISPOSAL,
        SPACESHIP_MODULE,

        MATERIAL_FENCE,
        MATERIAL_FLOOR,
        MATERIAL_WALL,
        MATERIAL_ROOF,
        MATERIAL_STAIR,
        MATERIAL_CHIMNEY,

        COLOR_FENCE,
        COLOR_FLOOR,
        COLOR_WALL,
        COLOR_ROOF,
        COLOR_STAIR,
        COLOR_CHIMNEY,

        COLOR_REPLACE,
        MATERIAL_REPLACE,

        MATERIAL_BATTLEMENT,
        COLOR_BATTLEMENT,

    }

    #endregion Enum

    #region LockStates

    #region Helper Classes

    /// <summary>
    /// Lock flags per material ID for one lock type, kept in a list that may hold the same ID more
    /// than once. The first matching entry decides a query, while a change updates every matching
    /// entry.
    /// </summary>
    public class ItemMaterialLockInfo
    {
        #region Fields

        public List<ItemMaterialLockInfoSingle> ItemMaterialLockInfosSingle = new List<ItemMaterialLockInfoSingle>();

        #endregion Fields

        #region Methods

        /// <summary>
        /// Linear scan that returns the flag of the first entry with this ID; an ID with no entry
        /// counts as unlocked.
        /// </summary>
        public bool ContainsLockedKey(int id)
        {
            foreach (ItemMaterialLockInfoSingle info in ItemMaterialLockInfosSingle)
            {
                if (info.MaterialID == id)
                {
                    return info.IsLocked;
                }
            }
            return false;
        }

        /// <summary>
        /// Updates every entry with the ID, so duplicate entries stay in step; an unknown ID
        /// changes nothing and adds no entry.
        /// </summary>
        public void ChangeLockedKey(int id, bool isLocked)
        {
            foreach (ItemMaterialLockInfoSingle info in ItemMaterialLockInfosSingle)
            {
                if (info.MaterialID == id)
                {
                    info.IsLocked = isLocked;
                }
            }
        }

        /// <summary>
        /// Applies one flag to every entry; DestroyAll passes true to relock the whole lock type.
        /// </summary>
        public void SetLocked(bool isLocked)
        {
            foreach (ItemMaterialLockInfoSingle info in ItemMaterialLockInfosSingle)
            {
                info.IsLocked = isLocked;
            }
        }

        #endregion Methods

        #region Nested Types

        public class ItemMaterialLockInfoSingle
        {
            #region Fields

            public int MaterialID;

            public bool IsLocked;

            #endregion Fields
        }

        #endregion Nested Types
    }

    /// <summary>
    /// Color lock flags for one lock type. Each material entry carries its own list of color slots,
    /// and a pair counts as locked only through a slot under a matching material entry.
    /// </summary>
    public class ItemMaterialColorLockInfo
    {
        #region Fields

        public List<ItemMaterialColorLockInfoSingle> ItemMaterialColorLockInfosSingle = new List<ItemMaterialColorLockInfoSingle>();

        #endregion Fields

        #region Methods

        /// <summary>
        /// A matching material entry without the color does not end the search, so a later entry
        /// with the same material ID can still match. If no material/color pair is found, it
        /// returns false.
        /// </summary>
        public bool ContainsLockedKey(int matID, int colorID)
        {
            foreach (ItemMaterialColorLockInfoSingle info in ItemMaterialColorLockInfosSingle)
            {
                if (info.MaterialID == matID)
                {
                    foreach(ItemMaterialColorLockInfoSlotSingle slotInfo in info.ItemMaterialColorLockInfoSlotsSingle)
                    {
                        if (slotInfo.ColorID == colorID)
                        {
                            return slotInfo.IsLocked;
                        }
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Within every entry for the material, sets each slot whose color appears in colorIDs.
        /// Colors without a slot are ignored rather than added, and an empty colorIDs changes
        /// nothing.
        /// </summary>
        public void ChangeLockedKey(int matID, List<int> colorIDs, bool isLocked)
        {
            foreach (ItemMaterialColorLockInfoSingle info in ItemMaterialColorLockInfosSingle)
            {
                if (info.MaterialID == matID)
                {
                    foreach (ItemMaterialColorLockInfoSlotSingle slotInfo in info.ItemMaterialColorLockInfoSlotsSingle)
                    {
                        foreach(int colorID in colorIDs)
                        {
                            if(slotInfo.ColorID == colorID)
                            {
                                slotInfo.IsLocked = isLocked;

                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Resets every slot of every material entry, which is how DestroyAll relocks color locks.
        /// </summary>
        public void SetLocked(bool isLocked)
        {
            foreach (ItemMaterialColorLockInfoSingle info in ItemMaterialColorLockInfosSingle)
            {
                foreach (ItemMaterialColorLockInfoSlotSingle slotInfo in info.ItemMaterialColorLockInfoSlotsSingle)
                {
                    slotInfo.IsLocked = isLocked;
                        
                }
            }
        }

        #endregion Methods

        #region Nested Types

        public class ItemMaterialColorLockInfoSingle
        {
            #region Fields

            public int MaterialID;
            public List<ItemMaterialColorLockInfoSlotSingle> ItemMaterialColorLockInfoSlotsSingle = new List<ItemMaterialColorLockInfoSlotSingle>();

            #endregion Fields
        }

        public class ItemMaterialColorLockInfoSlotSingle
        {
            #region Fields

            public int ColorID;
            public bool IsLocked;

            #endregion Fields
        }
        #endregion Nested Types
    }

    #endregion Helper Classes

    /// <summary>
    /// Item-level science locks; an item absent from this dictionary is never reported as science
    /// locked.
    /// </summary>
    public static Dictionary<Item, ItemExplorationScienceLockInfo> ItemsLockedByScience = new Dictionary<Item, ItemExplorationScienceLockInfo>();

    /// <summary>
    /// Filled lazily by AddMaterialLocked, so a lock type gets a key only after its first material
    /// registration.
    /// </summary>
    public static Dictionary<ITEM_LOCK_TYPE, ItemMaterialLockInfo> ItemMaterialLockInfos = new Dictionary<ITEM_LOCK_TYPE, ItemMaterialLockInfo>();

    /// <summary>
    /// Filled lazily by AddMaterialColorLocked in the same way as the material table.
    /// </summary>
    public static Dictionary<ITEM_LOCK_TYPE, ItemMaterialColorLockInfo> ItemMaterialColorLockInfos = new Dictionary<ITEM_LOCK_TYPE, ItemMaterialColorLockInfo>();

    /// <summary>
    /// Starts locked, and AddItemLockedByScience also sets the flag to true explicitly.
    /// </summary>
    public class ItemExplorationScienceLockInfo
    {
        #region Fields

        public Item Item;

        public bool IsLocked = true;

        #endregion Fields
    }

    /// <summary>
    /// Upper-casing lets "material_wall" and "Material_Wall" both parse to MATERIAL_WALL. Unknown
    /// names, and a null key whose ToUpperInvariant call throws, fall into the bare catch and
    /// return DEFAULT. Enum.Parse also accepts numeric text, so "3" gives EXTRACTION.
    /// </summary>
    public static ITEM_LOCK_TYPE GetEffectItemLockTypeByKey(string key)
    {
        try
        {
            return (ITEM_LOCK_TYPE)Enum.Parse(typeof(ITEM_LOCK_TYPE), key.ToUpperInvariant());
        }
        catch
        {
            return ITEM_LOCK_TYPE.DEFAULT;
        }
    }

    /// <summary>
    /// For CRAFTING the key is "ui_technology_lock_type_crafting", and the looked-up text is
    /// wrapped in parentheses.
    /// </summary>
    public static string CreateUnlockTypeMsg(ITEM_LOCK_TYPE type)
    {
        return "(" + LanguageManager.GetEntry("ui_technology_lock_type_" + type.ToString().ToLower()) + ")";
    }

    /// <summary>
    /// Only flags are reset to locked. Registered entries stay in place, and the players' explored
    /// sets are not touched.
    /// </summary>
    public static void DestroyAll()
    {
        foreach (KeyValuePair<Item, ItemExplorationScienceLockInfo> kvp in ItemsLockedByScience)
        {
            kvp.Value.IsLocked = true;
        }
        foreach (KeyValuePair<ITEM_LOCK_TYPE, ItemMaterialLockInfo> kvp in ItemMaterialLockInfos)
        {
            kvp.Value.SetLocked(true);
        }
        foreach (KeyValuePair<ITEM_LOCK_TYPE, ItemMaterialColorLockInfo> kvp in ItemMaterialColorLockInfos)
        {
            kvp.Value.SetLocked(true);
        }
    }

    /// <summary>
    /// Copies the current explorer mode into the setting that hides science fields and into the
    /// main owner's AI player settings. The UI refresh is skipped until a scene is loaded.
    /// </summary>
    public static void ChangeExplorerMode()
    {
        Log.Writeln(Log.INFO, "ExplorerMode changed: " + Settings.EXPLORER_MODE);

        // ON hides the science fields, and any other mode shows them.
        Settings.IS_HIDE_SCIENCEFIELDS = (Settings.EXPLORER_MODE == Settings.EXPLORERMODE.ON) ? true : false;

        AIPlayerManager.GetAIPlayer(NTSettings.MAIN_OWNER_ID).AIPlayerSettings.ExplorerMode = Settings.EXPLORER_MODE;


        if (!NTSettings.IS_SCENE_LOADED)
        {
            return;
        }

        UpdateUIs();
    }

    /// <summary>
    /// Re-initialises the science, crafting, zone item and weapon stats panels. The mode change and
    /// each newly explored item or creature call this.
    /// </summary>
    public static void UpdateUIs()
    {
        MainManager.UIManager.UITopMainPanelScript.UITopSciencePanelScript.Reload();
        MainManager.UIManager.UIMainActionMenusPanelScript.UIBuildComponentPanelScript.UIBuildComponentCraftPanelScript.ReInit();
        MainManager.UIManager.UIMainActionMenusPanelScript.UIZoneMenuPanelScript.UIZoneMenuItemsPanelScript.ReInitExplorerMode();
        MainManager.UIManager.UIWeaponStatsPanelScript.ReInitFromExplorerMode();
    }

    #region LockStates by Item

    /// <summary>
    /// SPACESHIP_MODULE items are never registered, so they never count as science locked. For an
    /// item already present, the existing entry and its current flag are kept, so calling this
    /// again does not relock an unlocked item.
    /// </summary>
    public static void AddItemLockedByScience(Item item, ITEM_LOCK_TYPE itemLockType, int id0)
    {
        if (itemLockType == ITEM_LOCK_TYPE.SPACESHIP_MODULE)
        {
            return;
        }

        if (ItemsLockedByScience.ContainsKey(item))
        {
            return;
        }

        ItemsLockedByScience.Add(item, new ItemExplorationScienceLockInfo()
        {
            Item = item,
            IsLocked = true
        });
    }

    /// <summary>
    /// Returns false for every type outside the seven MATERIAL_ values, so the caller can try
    /// another route with the same type. Each accepted call appends a new locked entry, even when
    /// the ID is already listed.
    /// </summary>
    public static bool TryAddItemLockedByMaterial(ITEM_LOCK_TYPE itemLockType, int id0)
    {
        if (itemLockType == ITEM_LOCK_TYPE.MATERIAL_FENCE
            || itemLockType == ITEM_LOCK_TYPE.MATERIAL_FLOOR
            || itemLockType == ITEM_LOCK_TYPE.MATERIAL_WALL
            || itemLockType == ITEM_LOCK_TYPE.MATERIAL_STAIR
            || itemLockType == ITEM_LOCK_TYPE.MATERIAL_ROOF
            || itemLockType == ITEM_LOCK_TYPE.MATERIAL_CHIMNEY
            || itemLockType == ITEM_LOCK_TYPE.MATERIAL_BATTLEMENT
           )
        {
            AddMaterialLocked(itemLockType, id0);
            return true;
        }

        return false;
    }

    /// <summary>
    /// Color counterpart of TryAddItemLockedByMaterial. An accepted call registers one material
    /// entry with a locked slot for each ID in colorIDs.
    /// </summary>
    public static bool TryAddItemLockedByMaterialColor(ITEM_LOCK_TYPE itemLockType, int id0, List<int> colorIDs)
    {
        if (itemLockType == ITEM_LOCK_TYPE.COLOR_FENCE
            || itemLockType == ITEM_LOCK_TYPE.COLOR_FLOOR
            || itemLockType == ITEM_LOCK_TYPE.COLOR_WALL
            || itemLockType == ITEM_LOCK_TYPE.COLOR_STAIR
            || itemLockType == ITEM_LOCK_TYPE.COLOR_ROOF
            || itemLockType == ITEM_LOCK_TYPE.COLOR_CHIMNEY
            || itemLockType == ITEM_LOCK_TYPE.COLOR_BATTLEMENT
           )
        {
            AddMaterialColorLocked(itemLockType, id0, colorIDs);
            return true;
        }

        return false;
    }

    /// <summary>
    /// Creates the per-type container on first use, then appends the entry as locked.
    /// </summary>
    private static void AddMaterialLocked(ITEM_LOCK_TYPE itemLockType, int id)
    {
        if (!ItemMaterialLockInfos.ContainsKey(itemLockType))
        {
            ItemMaterialLockInfos.Add(itemLockType, new ItemMaterialLockInfo());
        }

        ItemMaterialLockInfos[itemLockType].ItemMaterialLockInfosSingle.Add(new ItemMaterialLockInfo.ItemMaterialLockInfoSingle()
        {
            MaterialID = id,
            IsLocked = true
        });
    }

    /// <summary>
    /// The dictionary indexer throws KeyNotFoundException unless this lock type was registered
    /// through AddMaterialLocked first.
    /// </summary>
    private static void ChangeMaterialLocked(ITEM_LOCK_TYPE itemLockType, int id, bool isLocked)
    {
        ItemMaterialLockInfos[itemLockType].ChangeLockedKey(id, isLocked);
    }

    /// <summary>
    /// Outside game mode nothing is material locked. An unregistered lock type or ID also reports
    /// unlocked.
    /// </summary>
    public static bool IsMaterialLocked(ITEM_LOCK_TYPE itemLockType, int id)
    {
        if (!Settings.IS_GAMEMODE)
        {
            return false;
        }

        if (!ItemMaterialLockInfos.ContainsKey(itemLockType))
        {
            return false;
        }

        ItemMaterialLockInfo key = ItemMaterialLockInfos[itemLockType];

        return key.ContainsLockedKey(id);
    }

    /// <summary>
    /// With an empty colorIDs, the material entry is stored with no slots and can never report a
    /// color as locked.
    /// </summary>
    private static void AddMaterialColorLocked(ITEM_LOCK_TYPE itemLockType, int matID, List<int> colorIDs)
    {
        if (!ItemMaterialColorLockInfos.ContainsKey(itemLockType))
        {
            ItemMaterialColorLockInfos.Add(itemLockType, new ItemMaterialColorLockInfo());
        }

        ItemMaterialColorLockInfo.ItemMaterialColorLockInfoSingle colorLockSingle = new ItemMaterialColorLockInfo.ItemMaterialColorLockInfoSingle()
        {
            MaterialID = matID
        };
        foreach(int colorID in colorIDs)
        {
            colorLockSingle.ItemMaterialColorLockInfoSlotsSingle.Add(new ItemMaterialColorLockInfo.ItemMaterialColorLockInfoSlotSingle()
            {
                ColorID = colorID,
                IsLocked = true
            });
        }

        ItemMaterialColorLockInfos[itemLockType].ItemMaterialColorLockInfosSingle.Add(colorLockSingle);
    }

    /// <summary>
    /// Same precondition as ChangeMaterialLocked: the lock type must already exist in
    /// ItemMaterialColorLockInfos, or the indexer throws.
    /// </summary>
    private static void ChangeMaterialColorLocked(ITEM_LOCK_TYPE itemLockType, int matID, List<int> colorIDs, bool isLocked)
    {
        ItemMaterialColorLockInfos[itemLockType].ChangeLockedKey(matID, colorIDs, isLocked);
    }

    /// <summary>
    /// Same bypasses as IsMaterialLocked: not in game mode, or no entries for the type, returns
    /// false before any slot lookup.
    /// </summary>
    public static bool IsMaterialColorLocked(ITEM_LOCK_TYPE itemLockType, int matID, int colorID)
    {
        if (!Settings.IS_GAMEMODE)
        {
            return false;
        }

        if (!ItemMaterialColorLockInfos.ContainsKey(itemLockType))
        {
            return false;
        }

        ItemMaterialColorLockInfo key = ItemMaterialColorLockInfos[itemLockType];

        return key.ContainsLockedKey(matID, colorID);
    }

    /// <summary>
    /// Returns true whenever the type belongs to the material group, even if no entry carries id0
    /// and nothing changed.
    /// </summary>
    public static bool TryChangeMaterialLockedByScience(bool isLocked, ITEM_LOCK_TYPE itemLockType, int id0)
    {
        if (itemLockType == ITEM_LOCK_TYPE.MATERIAL_FENCE
            || itemLockType == ITEM_LOCK_TYPE.MATERIAL_FLOOR
            || itemLockType == ITEM_LOCK_TYPE.MATERIAL_WALL
            || itemLockType == ITEM_LOCK_TYPE.MATERIAL_STAIR
            || itemLockType == ITEM_LOCK_TYPE.MATERIAL_ROOF
            || itemLockType == ITEM_LOCK_TYPE.MATERIAL_CHIMNEY
            || itemLockType == ITEM_LOCK_TYPE.MATERIAL_BATTLEMENT
           )
        {
            ChangeMaterialLocked(itemLockType, id0, isLocked);
            return true;
        }

        return false;
    }

    /// <summary>
    /// As with the material variant, true only reports that the type is a color type, not that any
    /// slot matched.
    /// </summary>
    public static bool TryChangeMaterialColorLockedByScience(bool isLocked, ITEM_LOCK_TYPE itemLockType, int id0, List<int> colorIDs)
    {
        if (itemLockType == ITEM_LOCK_TYPE.COLOR_FENCE
            || itemLockType == ITEM_LOCK_TYPE.COLOR_FLOOR
            || itemLockType == ITEM_LOCK_TYPE.COLOR_WALL
            || itemLockType == ITEM_LOCK_TYPE.COLOR_STAIR
            || itemLockType == ITEM_LOCK_TYPE.COLOR_ROOF
            || itemLockType == ITEM_LOCK_TYPE.COLOR_CHIMNEY
            || itemLockType == ITEM_LOCK_TYPE.COLOR_BATTLEMENT
           )
        {
            ChangeMaterialColorLocked(itemLockType, id0, colorIDs, isLocked);
            return true;
        }

        return false;
    }

    /// <summary>
    /// Only flips the flag of an item that is already registered, so this can never create a new
    /// lock.
    /// </summary>
    public static void ChanceItemLockedByScience(Item item, bool isLocked, ITEM_LOCK_TYPE itemLockType, int id0)
    {
        if (!ItemsLockedByScience.ContainsKey(item))
        {
            return;
        }

        ItemsLockedByScience[item].IsLocked = isLocked;
    }

    /// <summary>
    /// With the debug switch on, every item reports as unlocked, whatever its entry holds.
    /// </summary>
    public static bool IsItemScieneLocked(Item item)
    {
        if (DebugSettings.IS_ENABLE_ALL_SCIENCESYSTEM_ITEMS)
        {
            return false;
        }
        if (!ItemsLockedByScience.ContainsKey(item))
        {
            return false;
        }

        return ItemsLockedByScience[item].IsLocked;
    }

    /// <summary>
    /// Same lookup as IsItemScieneLocked but without the debug override.
    /// </summary>
    public static bool IsItemScieneWithOutDebugLocked(Item item)
    {
        if (!ItemsLockedByScience.ContainsKey(item))
        {
            return false;
        }

        return ItemsLockedByScience[item].IsLocked;
    }


    /// <summary>
    /// Checks run in this order: explorer mode off, not science locked (debug switch included), or
    /// no AI player for the owner each give false. Otherwise the item stays locked until the
    /// player's explored set contains it.
    /// </summary>
    public static bool IsItemExplorerLockedDebugCheck(Item item, int ownerID)
    {
        if (Settings.EXPLORER_MODE == Settings.EXPLORERMODE.OFF)
        {
            return false;
        }

        bool isSciencelocked = IsItemScieneLocked(item);

        if(!isSciencelocked)
        {
            return false;
        }

        AIPlayer aiplayer = AIPlayerManager.GetAIPlayer(ownerID);

        if(aiplayer == null)
        {
            return false;
        }

        return !aiplayer.AIPlayerExplorationInfo.ItemsExplored.Contains(item);
    }

    /// <summary>
    /// Differs from IsItemExplorerLockedDebugCheck only by ignoring the debug switch, so this can
    /// still report true while that one reports false.
    /// </summary>
    public static bool IsItemExplorerLocked(Item item, int ownerID)
    {
        if (Settings.EXPLORER_MODE == Settings.EXPLORERMODE.OFF)
        {
            return false;
        }

        bool isSciencelocked = IsItemScieneWithOutDebugLocked(item);

        if (!isSciencelocked)
        {
            return false;
        }

        AIPlayer aiplayer = AIPlayerManager.GetAIPlayer(ownerID);

        if (aiplayer == null)
        {
            return false;
        }

        return !aiplayer.AIPlayerExplorationInfo.ItemsExplored.Contains(item);
    }

    #endregion LockStates by Item

    #endregion LockStates

    #region Logic

    #region ItemContainer

    /// <summary>
    /// Acts only for a science-locked item that the owner has not yet explored. It marks the item
    /// explored before anything else, so a second call for the same item does nothing.
    /// </summary>
    public static void RecheckItemContainerSpawn(ItemContainer itemContainer)
    {
        if (itemContainer == null || itemContainer.ItemSlot == null || itemContainer.ItemSlot.ItemUnit.Item == null)
        {
            return;
        }

        AIPlayer aIPlayer = AIPlayerManager.GetAIPlayer(itemContainer.NTIdentity.OwnerID);

        if(aIPlayer == null)
        {
            return;
        }

        if(!ItemsLockedByScience.ContainsKey(itemContainer.ItemSlot.ItemUnit.Item))
        {
            return;
        }

        if(!ItemsLockedByScience[itemContainer.ItemSlot.ItemUnit.Item].IsLocked)
        {
            return;
        }

        if(!aIPlayer.AIPlayerExplorationInfo.ItemsExplored.Contains(itemContainer.ItemSlot.ItemUnit.Item))
        {
            aIPlayer.AIPlayerExplorationInfo.ItemsExplored.Add(itemContainer.ItemSlot.ItemUnit.Item);

            // The explored state is already recorded here, so a spawn before the scene loads still
            // counts, only without a UI refresh or message.
            if (!NTSettings.IS_SCENE_LOADED)
            {
                return;
            }

            UpdateUIs();

            // Only the main owner gets a log message; the UI refresh above runs for any owner.
            if (aIPlayer.OwnerID == NTSettings.MAIN_OWNER_ID)
            {
                // The item title fills the language entry, the text is colored green, and the
                // message links to the top middle of the container's terrain block.
                String msg = LanguageManager.GetEntryAndReplaceValues("ui_ingame_logmsg_unknown_item_explored", itemContainer.ItemSlot.ItemUnit.Item.PSIItem.Title);

                msg = LanguageManager.ReplaceColors(msg, true, MainManager.Constants.COLOR_LM_GREEN);

                LogInfo.AddMsgLinkedPosition(msg, TF.GetTerrainBlockGlobalTopMiddlePosition(itemContainer.TerrainBlock));
            }
        }
    }

    #endregion ItemContainer 

    #region ItemUnitResource


    /// <summary>
    /// Same flow as RecheckItemContainerSpawn, but the owner is passed in and the item comes from
    /// the resource unit.
    /// </summary>
    public static void RecheckItemUnitSpawn(ItemUnitResource itemUnit, TerrainBlock terrainBlock, int aiplayerID)
    {
        AIPlayer aIPlayer = AIPlayerManager.GetAIPlayer(aiplayerID);

        if (aIPlayer == null)
        {
            return;
        }

        if (!ItemsLockedByScience.ContainsKey(itemUnit.Item))
        {
            return;
        }

        if (!ItemsLockedByScience[itemUnit.Item].IsLocked)
        {
            return;
        }

        if (!aIPlayer.AIPlayerExplorationInfo.ItemsExplored.Contains(itemUnit.Item))
        {
            aIPlayer.AIPlayerExplorationInfo.ItemsExplored.Add(itemUnit.Item);

            if (!NTSettings.IS_SCENE_LOADED)
            {
                return;
            }

            UpdateUIs();

            if (aIPlayer.OwnerID == NTSettings.MAIN_OWNER_ID)
            {
                String msg = LanguageManager.GetEntryAndReplaceValues("ui_ingame_logmsg_unknown_item_explored", itemUnit.Item.PSIItem.Title);

                msg = LanguageManager.ReplaceColors(msg, true, MainManager.Constants.COLOR_LM_GREEN);

                // A null terrain block still logs the message, just without a linked position.
                if (terrainBlock == null)
                {
                    LogInfo.AddMsgLinkedPosition(msg, null);
                }
                else
                {
                    LogInfo.AddMsgLinkedPosition(msg, TF.GetTerrainBlockGlobalTopMiddlePosition(terrainBlock));
                }
            }
        }
    }

    #endregion ItemUnitResource

    // Creature //////////////////////////////////////////////////////////////////////////
    public static void RecheckAnimalSpawn(Creature creature)
    {
        // Unlike the item rechecks, this does not consult ItemsLockedByScience and walks every AI
        // player ID.
        if (creature == null || creature.ItemCreature == null)
        {
            return;
        }

        List<int> aiPlayerIds = AIPlayerManager.GetAllAIPlayerIDs();

        foreach(int aiPlayerId in aiPlayerIds)
        {
            AIPlayer aIPlayer = AIPlayerManager.GetAIPlayer(aiPlayerId);

            // Each player who has not seen this creature records it as explored.
            if (!aIPlayer.AIPlayerExplorationInfo.ItemsExplored.Contains(creature.ItemCreature))
            {
                aIPlayer.AIPlayerExplorationInfo.ItemsExplored.Add(creature.ItemCreature);

                // Each drop ID the creature locks is resolved through ItemDataBase and marked
                // explored with it, so those drops stop counting as explorer locked for this
                // player.
                foreach(int drop in creature.ItemCreature.PSICreatureLockInfo.ItemIDsLocked)  // but drop explored
                {
                    aIPlayer.AIPlayerExplorationInfo.ItemsExplored.Add(ItemDataBase.GetItemByID(drop));
                }

                // continue rather than return, so the remaining players are still updated before
                // the scene loads.
                if (!NTSettings.IS_SCENE_LOADED)
                {
                    continue;
                }

                // Runs once for each player who newly sees the creature, so the panels may reload
                // more than once per spawn.
                UpdateUIs();

                if (aIPlayer.OwnerID == NTSettings.MAIN_OWNER_ID)
                {
                    String msg = LanguageManager.GetEntryAndReplaceValues("ui_ingame_logmsg_unknown_animal_explored", creature.ItemCreature.PSIItem.Title);

                    msg = LanguageManager.ReplaceColors(msg, true, MainManager.Constants.COLOR_LM_GREEN);

                    // The message links to the creature itself rather than to a terrain position.
                    LogInfo.AddMsgLinkedPosition(msg, creature);
                }
            }
        }

    }


    #endregion Logic
}
