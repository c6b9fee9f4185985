/*
 * Keeps static lookup tables of item definitions, each keyed by an int ID or a string key, and
 * gives the rest of the program ways to read them. The Load methods add one entry at a time and
 * write a log line; the Get methods look entries up by key, filter the main table by runtime type
 * or by a property, or map IDs to items. Every method whose name ends in SL clears and refills the
 * one shared Items list and returns that same instance, and every ConvertToListOfItemsS overload
 * does the same with staticItemsList. A result from either list is therefore replaced by the next
 * call that uses the same list. Init runs LoadDataBase first and then waits on the coroutine from
 * ItemLoader.Init.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ItemDataBase : MonoBehaviour
{
    /// <summary>
    /// Main table, keyed by each item's PSIItem.ID. Every SL filter, GetSpecificItemsArray,
    /// GetListOfItems and the name helpers read from this table.
    /// </summary>
    public static Dictionary<int, Item> dataBase = new Dictionary<int, Item>();
    public static Dictionary<int, ItemSE> dataBaseSE = new Dictionary<int, ItemSE>();
    public static Dictionary<int, ItemSM> dataBaseSM = new Dictionary<int, ItemSM>();
    public static Dictionary<int, ItemSR> dataBaseSR = new Dictionary<int, ItemSR>();
    public static Dictionary<int, ItemFR> dataBaseFR = new Dictionary<int, ItemFR>();
    public static Dictionary<int, ItemSF> DataBaseSF = new Dictionary<int, ItemSF>();
    public static Dictionary<int, ItemSP> DataBaseSP = new Dictionary<int, ItemSP>();
    public static Dictionary<string, ItemCTool> dataBaseCT = new Dictionary<string, ItemCTool>();
    public static Dictionary<string, ItemSPA> DataBaseSPA = new Dictionary<string, ItemSPA>();
    public static Dictionary<int, ItemNpcJobCommandIcon> DataBaseItemNJCI = new Dictionary<int, ItemNpcJobCommandIcon>();

    /// <summary>
    /// Private, so code outside this class reaches mineral resources only through
    /// LoadItemMineralResourceInDataBase, GetItemMineralResourceByID and
    /// GetListOfItemsMineralResource.
    /// </summary>
    private static Dictionary<int, ItemMineralResource> dataBaseMineralResources = new Dictionary<int, ItemMineralResource>();

    /// <summary>
    /// One list shared by all SL queries. Each query clears it, refills it and returns this same
    /// instance, so a caller that keeps a result while calling another SL query must copy it first.
    /// </summary>
    public static List<Item> Items = new List<Item>(64);

    /// <summary>
    /// In a Unity coroutine, yielding the IEnumerator from ItemLoader.Init runs it as a nested
    /// coroutine. Init therefore does not finish until that loader finishes, and LoadDataBase
    /// always runs before the loader starts.
    /// </summary>
    public IEnumerator Init()
    {
        LoadDataBase();
        yield return ItemLoader.Init();
    }

    private void LoadDataBase()
    {
    }
    public static void LoadItemMineralResourceInDataBase(ItemMineralResource item)
    {
        // A duplicate ID is only logged here. The Add below still throws ArgumentException for the
        // existing key, so the first entry stays and the second is never stored.
        if (dataBaseMineralResources.ContainsKey(item.ID))
            Log.Writeln(Log.ERROR, "ItemMineralResource twice!: " + item.ID + " - " + item.Title + " | " + dataBaseMineralResources[item.ID].Title);

        dataBaseMineralResources.Add(item.ID, item);

        // The count is read after the Add, so the first entry stored logs as [1].
        Log.Writeln(Log.LOAD, "Item loaded. [" + dataBaseMineralResources.Count + "] : " + item.Title + " ID: " + item.ID);
    }

    public static void LoadItemInDataBase(Item item)
    {
        // Same pattern as the mineral table: log a duplicate, then Add throws. The key is
        // PSIItem.ID, not a field on the item itself.
        if (dataBase.ContainsKey(item.PSIItem.ID))
            Log.Writeln(Log.ERROR, "Item twice!: " + item.PSIItem.ID + " - " + item.PSIItem.Title + " | " + dataBase[item.PSIItem.ID].PSIItem.Title);

        dataBase.Add(item.PSIItem.ID, item);

        Log.Writeln(Log.LOAD, "Item loaded. [" + dataBase.Count + "] : " + item.PSIItem.Title + " ID: " + item.PSIItem.ID);
    }

    /// <summary>
    /// Without resulttype, return is not necessecary. -> To Fast
    /// </summary>
    private static void LoadItemInDataBaseWithKey(Item item)
    {
        // No duplicate check here, so a repeated ID throws straight from Add with no error line
        // logged.
        dataBase.Add(item.PSIItem.ID, item);

        // Title and Description are overwritten in place with the LanguageManager entry looked up
        // by their current text. The dictionary holds the same object, so later reads get the
        // looked-up text. This runs after Add, so it is skipped when Add throws.
        item.PSIItem.Title = LanguageManager.GetEntry(item.PSIItem.Title);
        item.PSIItem.Description = LanguageManager.GetEntry(item.PSIItem.Description);

        Log.Writeln(Log.LOAD, "Item loaded. [" + dataBase.Count + "] : " + item.PSIItem.Title + " ID: " + item.PSIItem.ID);
    }

    public static void LoadItemSEInDataBase(ItemSE item)
    {
        // The SE, SM, FR and SR loaders all follow one pattern on their own tables: log a
        // duplicate ID, then let Add throw.
        if (dataBaseSE.ContainsKey(item.ID))
            Log.Writeln(Log.ERROR, "ItemSE twice!: " + item.ID + " - " + item.Title + " | " + dataBaseSE[item.ID].Title);

        dataBaseSE.Add(item.ID, item);
        Log.Writeln(Log.LOAD, "Item SE loaded. [" + dataBaseSE.Count + "] : " + item.Title + " ID: " + item.ID);
    }

    public static void LoadItemSMInDataBase(ItemSM item)
    {
        if (dataBaseSM.ContainsKey(item.ID))
            Log.Writeln(Log.ERROR, "ItemSM twice!: " + item.ID + " - " + item.Title + " | " + dataBaseSM[item.ID].Title);

        dataBaseSM.Add(item.ID, item);
        Log.Writeln(Log.LOAD, "Item SM loaded. [" + dataBaseSM.Count + "] : " + item.Title + " ID: " + item.ID);
    }

    public static void LoadItemFRInDataBase(ItemFR item)
    {
        if (dataBaseFR.ContainsKey(item.ID))
            Log.Writeln(Log.ERROR, "ItemFR twice!: " + item.ID + " - " + item.Title + " | " + dataBaseFR[item.ID].Title);

        dataBaseFR.Add(item.ID, item);
        Log.Writeln(Log.LOAD, "Item FR loaded. [" + dataBaseFR.Count + "] : " + item.Title + " ID: " + item.ID);
    }

    public static void LoadItemSRInDataBase(ItemSR item)
    {
        if (dataBaseSR.ContainsKey(item.ID))
            Log.Writeln(Log.ERROR, "ItemSR twice!: " + item.ID + " - " + item.Title + " | " + dataBaseSR[item.ID].Title);

        dataBaseSR.Add(item.ID, item);
        Log.Writeln(Log.LOAD, "Item SR loaded. [" + dataBaseSR.Count + "] : " + item.Title + " ID: " + item.ID);
    }

    public static void LoadItemCTInDataBase(ItemCTool item)
    {
        // Tool items are keyed by their string Key. On a duplicate the log shows the stored
        // entry's Key, which equals the new one.
        if (dataBaseCT.ContainsKey(item.Key))
            Log.Writeln(Log.ERROR, "Item twice!: " + item.Key + " -  | " + dataBaseCT[item.Key].Key);

        dataBaseCT.Add(item.Key, item);
        Log.Writeln(Log.LOAD, "Item CT loaded. [" + dataBaseCT.Count + "] : " + item.Key);
    }

    public static void LoadItemSPInDataBase(ItemSP item)
    {
        // The SP, SPA and SF loaders do no duplicate check, so a repeated key throws from Add
        // without an error log. The SPA table is keyed by string, so its ID is used as a string
        // key.
        DataBaseSP.Add(item.ID, item);
        Log.Writeln(Log.LOAD, "Item SP loaded. [" + DataBaseSP.Count + "] : " + item.Title + " ID: " + item.ID);
    }

    public static void LoadItemSPAInDataBase(ItemSPA item)
    {
        DataBaseSPA.Add(item.ID, item);
        Log.Writeln(Log.LOAD, "Item SPA loaded. [" + DataBaseSPA.Count + "] : " + item.Title + " ID: " + item.ID);
    }

    public static void LoadItemSFInDataBase(ItemSF item)
    {
        DataBaseSF.Add(item.ID, item);
        Log.Writeln(Log.LOAD, "Item SF loaded. [" + DataBaseSF.Count + "] : " + item.Title + " ID: " + item.ID);
    }

    public static ItemSP GetItemSPByID(int id)
    {
        // Returns null for an unknown ID without logging, unlike GetItemByID.
        if (!DataBaseSP.ContainsKey(id))
            return null;

        return DataBaseSP[id];
    }

    public static List<Item> GetAnimalItemListSL()
    {
        Items.Clear();

        foreach (KeyValuePair<int, Item> entry in dataBase)
        {
            // The `is` test also matches subclasses of ItemAnimal. Most filters below use `is` in
            // the same way, while GetSpecificItemsArray matches exact types only.
            if (entry.Value is ItemAnimal)
                Items.Add(entry.Value);
        }
        return Items;
    }

    /// <summary>
    /// CORPSE has NO short list repesentation
    /// NO SHORT LIST
    /// </summary>
    public static List<Item> GetAllResourceItemListSLExpCorpse()
    {
        Items.Clear();
        // amount is the number of enum members, and the loop tries the numeric values 1 to
        // amount-1. With 5 members it tries 1, 2, 3 and 4, so a resource whose type is value 0 is
        // never added. A resource matches at most one value, so it is added at most once.
        int amount = System.Enum.GetValues(typeof(ItemFunctions.ITEM_RESOURCE_TYPE)).Length;

        foreach (KeyValuePair<int, Item> entry in dataBase)
        {
            if (entry.Value is ItemResource)
            {
                for (int i = 1; i < amount; i++)
                {
                    var resourceType = (ItemFunctions.ITEM_RESOURCE_TYPE)i;
                    // CORPSE is skipped while the other values are still tried, so corpse
                    // resources are left out of this list.
                    if (resourceType == ItemFunctions.ITEM_RESOURCE_TYPE.CORPSE)
                        continue;

                    if (((ItemResource)entry.Value).PSIResource.ResourceType == resourceType)
                        Items.Add(entry.Value);
                }
            }
        }

        return Items;
    }

    public static List<Item> GetAllResourceItemListSL()
    {
        Items.Clear();
        int amount = System.Enum.GetValues(typeof(ItemFunctions.ITEM_RESOURCE_TYPE)).Length;

        foreach (KeyValuePair<int, Item> entry in dataBase)
        {
            if(entry.Value is ItemResource)
            {
                // Same value range as the method above, but CORPSE is not skipped. Value 0 is
                // still excluded.
                for (int i = 1; i < amount; i++)
                {
                    if (((ItemResource)entry.Value).PSIResource.ResourceType == (ItemFunctions.ITEM_RESOURCE_TYPE)i)
                        Items.Add(entry.Value);
                }
            }
        }

        return Items;
    }

    public static List<Item> GetAllSubstanceItemListSL()
    {
        Items.Clear();
        int amount = System.Enum.GetValues(typeof(ItemFunctions.ITEM_RESOURCE_TYPE)).Length;

        foreach (KeyValuePair<int, Item> entry in dataBase)
        {
            // Includes subclasses of ItemSubstance. There is no check on resource type.
            if (entry.Value is ItemSubstance)
            {
                Items.Add(entry.Value); 
            }
        }

        return Items;
    }

    public static List<Item> GetAllDisposalItemsSL()
    {
        Items.Clear();
        
        foreach (KeyValuePair<int, Item> entry in dataBase)
        {
            // The && operator stops evaluating when the entry is not an ItemResource, so the cast
            // and the PSIDecay read happen only for resources.
            if (entry.Value is ItemResource && ((ItemResource)entry.Value).PSIDecay.IsToxicWaste)
                Items.Add(entry.Value);
        }

        return Items;
    }

    public static List<Item> GetAllPlantItemListSL()
    {
        Items.Clear();

        foreach (KeyValuePair<int, Item> entry in dataBase)
        {
            if (entry.Value is ItemTerrainPlant)
                Items.Add(entry.Value);
        }

        return Items;
    }

    public static List<Item> GetResourceItemListSL(ItemFunctions.ITEM_RESOURCE_TYPE itemResourceType)
    {
        Items.Clear();
        
        foreach (KeyValuePair<int, Item> entry in dataBase)
        {
            // Unlike the SL lists above, this compares against one given type, so value 0 can
            // match if it is passed in.
            if (entry.Value is ItemResource && ((ItemResource)entry.Value).PSIResource.ResourceType == itemResourceType)
                Items.Add(entry.Value);
        }
        return Items;
    }

    /// <param name="types">ONLY SHORT LIST</param>
    public static List<Item> GetWeaponItemListByAIEquipmentTypesSL(params EquipmentBase.AIEQUIPMENTTYPE[] types)
    {
        // An equipment item is added once for each matching entry in types. Passing the same type
        // twice adds each match twice, and passing no types returns an empty list.
        Items.Clear();
        foreach (KeyValuePair<int, Item> entry in dataBase)
        {
            if (entry.Value is ItemEquipment)
            {
                foreach (var equipType in types)
                {
                    if (((ItemEquipment)entry.Value).PSIAIPlayerEquipment.AIEquipmentType == equipType)
                        Items.Add(entry.Value);
                }
            }
        }
        return Items;
    }

    public static List<Item> GetWeaponItemListByAIEquipChanceAndSetSL(params AINpcCreateEquipChance[] types)
    {
        Items.Clear();
        foreach (KeyValuePair<int, Item> entry in dataBase)
        {
            if (entry.Value is ItemEquipment)
            {
                foreach (var equipType in types)
                {
                    // On a match, the chance's EquipmentValue is written onto the item definition
                    // held in the table itself. Later readers of AIEquipmentValueCaluclate see
                    // whatever value the most recent call stored, for every caller.
                    if (((ItemEquipment)entry.Value).PSIAIPlayerEquipment.AIEquipmentType == equipType.AIEquipmentType)
                    {
                        ((ItemEquipment)entry.Value).PSIAIPlayerEquipment.AIEquipmentValueCaluclate = equipType.EquipmentValue;
                        Items.Add(entry.Value);

                    }
                }
            }
        }
        return Items;
    }

    public static int GetWeaponItemAmmoCountByEquipChance(ItemEquipment item ,params AINpcCreateEquipChance[] types)
    {
        // Returns 0 for a null item or when no entry matches. Otherwise it returns MaxUnits from
        // the first entry whose equipment type matches the item's.
        if (item == null)
            return 0;

            foreach (var equipType in types)
            {
                if (equipType.AIEquipmentType == item.PSIAIPlayerEquipment.AIEquipmentType)
                    return equipType.MaxUnits;
            }
        return 0;
    }

    public static int GetWeaponItemAmmoByEquipChance(ItemEquipment item, params AINpcCreateEquipChance[] types)
    {
        // Same search as the method above, but it returns ItemAmmo from the first matching entry
        // instead of MaxUnits.
        if (item == null)
            return 0;

        foreach (var equipType in types)
        {
            if (equipType.AIEquipmentType == item.PSIAIPlayerEquipment.AIEquipmentType)
                return equipType.ItemAmmo;
        }
        return 0;
    }

    /// <returns>ONLY SHOT LIST</returns>
    public static List<Item> GetEquipmentListSL()
    {
        Items.Clear();
        foreach (KeyValuePair<int, Item> entry in dataBase)
        {
            // Includes every ItemEquipment and its subclasses, with no filter on AI equipment
            // type.
            if (entry.Value is ItemEquipment)
                Items.Add(entry.Value);
        }
        return Items;
    }

    /// <returns>ITEM BUILD COMPONENT; NO SHORT LIST</returns>
    public static List<Item> GetItemBuildComponentList()
    {
        // Clears and refills the shared Items list like the SL methods, so the same reuse rule
        // applies to its result.
        Items.Clear();

        foreach (KeyValuePair<int, Item> entry in dataBase)
        {
            if (entry.Value is ItemBuildComponent)
                Items.Add(entry.Value);
        }

        return Items;
    }

    /// <returns>ALL FOUND ITEMS.  ONLY SHOT LIST</returns>
    public static List<Item> GetSpecificItemListSL(params System.Type[] itemsTypes)
    {
        Items.Clear();

        // Exact runtime-type match, so subclasses of the given types are left out. Items are
        // grouped in the order the types are given.
        GetSpecificItemsArray(Items, itemsTypes);

        return Items;
    }

    public static List<Item> GetClothesItemListSL(PSIClothesGeneral.CLOTHES_TYPE clothesType)
    {
        Items.Clear();

        // Collects exact ItemClothes entries first, then removes the wrong clothes types from the
        // same list.
        GetSpecificItemsArray(Items, typeof(ItemClothes));

        for (int i = 0; i < Items.Count; i++)
        {
            if (((ItemClothes)Items[i]).PSIClothesGeneral.ClothesType != clothesType)
            {
                Items.RemoveAt(i);
                // After RemoveAt the next element moves down into index i, so i is stepped back to
                // recheck that slot. With [A (wrong), B (match)], A is removed at i=0, i becomes
                // -1, the loop raises it to 0, and B is checked.
                i--;
            }
        }

        return Items;
    }

    /// <returns>add all found items to given list</returns>
    public static List<Item> GetSpecificItemsArray(List<Item> items, params System.Type[] itemsTypes)
    {
        // Appends to the given list without clearing it. Types form the outer loop, so a type
        // listed twice adds its items twice.
        foreach (var itemType in itemsTypes)
        {
            foreach (KeyValuePair<int, Item> entry in dataBase)
            {
                if (entry.Value.GetType() == itemType)
                    items.Add(entry.Value);
            }
        }
        return items;
    }

    /// <returns>ONLY SHORT LIST</returns>
    public static List<Item> GetFoodTypeItemListSL(List<ItemFoodManager.FOOD_TYPE> foodTypes)
    {
        Items.Clear();

        foreach (KeyValuePair<int, Item> entry in dataBase)
        {
            // A food item is added once for each matching entry in foodTypes, so a repeated food
            // type adds duplicates. A null foodTypes list throws once the table has any entry.
            foreach (var foodType in foodTypes)
            {
                if (entry.Value is ItemFood && ((ItemFood)entry.Value).PSIFood.FoodType == foodType)
                    Items.Add(entry.Value);
            }
        }

        return Items;
    }

    public static Item GetItemColonist()
    {
        // The indexer throws KeyNotFoundException if ID 10 is missing. It does not log and return
        // null like GetItemByID.
        return dataBase[10];
    }

    /// <summary>
    /// ONLY SHORT LIST
    /// </summary>
    public static List<Item> GetButcherItemListSL(ItemFoodManager.BUTCHER_TYPE butcherType)
    {
        Items.Clear();
        foreach (KeyValuePair<int, Item> entry in dataBase)
        {
            // Matches creatures by butcher type. GetItemButcherByButcherType below matches
            // ItemButcher entries instead.
            if (entry.Value is ItemCreature && ((ItemCreature)entry.Value).PSIButcher.ButcherType == butcherType)
                Items.Add(entry.Value);
        }
        return Items;
    }

    public static ItemButcher GetItemButcherByButcherType(ItemFoodManager.BUTCHER_TYPE butcherType)
    {
        // Returns the first ItemButcher found in the dictionary's enumeration order, or null. If
        // several share a butcher type, which one comes back depends on that order.
        foreach (KeyValuePair<int, Item> entry in dataBase)
        {
            if (entry.Value is ItemButcher && ((ItemButcher)entry.Value).PSIButcher.ButcherType == butcherType)
                return entry.Value as ItemButcher;
        }
        return null;
    }

    /// <returns>Add all found items</returns>
    public static List<Item> GetMedicineItemListSL()
    {
        Items.Clear();

        foreach (KeyValuePair<int, Item> entry in dataBase)
        {
            if (entry.Value is ItemMedicine)
                Items.Add(entry.Value);
        }

        return Items;
    }

    public static List<Item> GetItemsBuildComponentWithFurnitureTypeSL(BuildingManager.FURNITURE_TYPE f)
    {
        Items.Clear();
        
        foreach (KeyValuePair<int, Item> entry in dataBase)
        {
            if (entry.Value is ItemBuildComponent && ((ItemBuildComponent)entry.Value).PSIBuildGeneral.FurnitureType == f)
                Items.Add(entry.Value);
        }

        return Items;
    }

    /// <summary>
    /// Return: Items of given Type
    /// </summary>
    public static List<Item> GetSpecificItemsArray(params System.Type[] itemsTypes)
    {
        // Builds a new list, so unlike the SL methods the result is not overwritten by later
        // queries.
        List<Item> items = new List<Item>();

        GetSpecificItemsArray(items, itemsTypes);

        return items;
    }

    /// <summary>
    /// Uses `is T`, so subclasses of T are included. The result is a new list.
    /// </summary>
    public static List<T> GetListOfItems<T>() where T : Item
    {
        List<T> tItems = new List<T>();

        foreach (KeyValuePair<int, Item> entry in dataBase)
        {
            if (entry.Value is T)
                tItems.Add((T)entry.Value);
        }

        return tItems;
    }

    /// <returns>Return: instance or null</returns>
    public static T TryGetItemOfTypeWithID<T>(int id) where T : Item
    {
        // Quiet lookup: a missing ID and a type mismatch both return null with no log.
        if (!dataBase.ContainsKey(id))
        {
            return null;
        }

        var item = dataBase[id];
        if (!(item is T))
        {
            return null;
        }

        return (T)item;
    }

    public static Item GetItemByID(int id)
    {
        if (!dataBase.ContainsKey(id))
        {
            Log.Writeln(Log.ERROR, "ItemDataBase: Item with ID '" + id + "' not existing!");
            return null;
        }
        return dataBase[id];
    }

    public static T GetItemByID<T>(int id) where T : Item
    {
        if (!dataBase.ContainsKey(id))
        {
            // ID 0 is treated as an expected empty reference and is not logged. A present item of
            // the wrong type also returns null silently.
            if (id != 0)
                Log.Writeln(Log.ERROR, "ItemDataBase: Item with ID '" + id + "' not existing!");
            return null;
        }
        if (!(dataBase[id] is T))
        {
            return null;
        }

        return (T)dataBase[id];
    }

    public static ItemSE GetItemSEByID(int id)
    {
        // The SE, SM, FR and SR getters mirror the main pair: the plain version logs any missing
        // ID, and the generic version skips the log for 0 and returns null on a type mismatch.
        if (!dataBaseSE.ContainsKey(id))
        {
            Log.Writeln(Log.ERROR, "ItemDataBase: ItemSE with ID '" + id + "' not existing!");
            return null;
        }
        return dataBaseSE[id];
    }

    public static T GetItemSEByID<T>(int id) where T : ItemSE
    {
        if (!dataBaseSE.ContainsKey(id))
        {
            if (id != 0)
                Log.Writeln(Log.ERROR, "ItemDataBase: ItemSE with ID '" + id + "' not existing!");
            return null;
        }
        var item = dataBaseSE[id];
        if (!(item is T))
            return null;

        return (T)item;
    }

    /// <param name="key"></param>
    public static T GetItemCTByID<T>(string key) where T : ItemCTool
    {
        // key is NULL on StartGet empty item!
        if (key == null || !dataBaseCT.ContainsKey(key))
            return null;

        // Only non-null keys reach here. A key found with the wrong tool type returns null.
        var item = dataBaseCT[key];
        if (!(item is T))
            return null;

        return (T)item;
    }

    public static ItemSM GetItemSMByID(int id)
    {
        if (!dataBaseSM.ContainsKey(id))
        {
            Log.Writeln(Log.ERROR, "ItemDataBase: ItemSM with ID '" + id + "' not existing!");
            return null;
        }
        return dataBaseSM[id];
    }

    public static T GetItemSMByID<T>(int id) where T : ItemSM
    {
        if (!dataBaseSM.ContainsKey(id))
        {
            if (id != 0)
                Log.Writeln(Log.ERROR, "ItemDataBase: ItemSM with ID '" + id + "' not existing!");
            return null;
        }
        var item = dataBaseSM[id];
        if (!(item is T))
            return null;

        return (T)item;
    }

    public static ItemFR GetItemFRByID(int id)
    {
        if (!dataBaseFR.ContainsKey(id))
        {
            Log.Writeln(Log.ERROR, "ItemDataBase: ItemFR with ID '" + id + "' not existing!");
            return null;
        }
        return dataBaseFR[id];
    }

    public static T GetItemFRByID<T>(int id) where T : ItemFR
    {
        if (!dataBaseFR.ContainsKey(id))
        {
            if (id != 0)
                Log.Writeln(Log.ERROR, "ItemDataBase: ItemFR with ID '" + id + "' not existing!");
            return null;
        }
        var item = dataBaseFR[id];
        if (!(item is T))
            return null;

        return (T)item;
    }

    public static ItemSR GetItemSRByID(int id)
    {
        if (!dataBaseSR.ContainsKey(id))
        {
            Log.Writeln(Log.ERROR, "ItemDataBase: ItemSR with ID '" + id + "' not existing!");
            return null;
        }
        return dataBaseSR[id];
    }

    public static T GetItemSRByID<T>(int id) where T : ItemSR
    {
        if (!dataBaseSR.ContainsKey(id))
        {
            if (id != 0)
                Log.Writeln(Log.ERROR, "ItemDataBase: ItemSR with ID '" + id + "' not existing!");
            return null;
        }
        var item = dataBaseSR[id];
        if (!(item is T))
            return null;

        return (T)item;
    }

    public static ItemMineralResource GetItemMineralResourceByID(int id)
    {
        // Logs and returns null for an unknown ID. There is no quiet or generic variant of this
        // lookup.
        if (!dataBaseMineralResources.ContainsKey(id))
        {
            Log.Writeln(Log.ERROR, "ItemDataBase: Item Mineral Resource with ID '" + id + "' not existing!");
            return null;
        }

        return dataBaseMineralResources[id];
    }

    /// <summary>
    /// Builds a new list from the private mineral table and includes subclasses of T.
    /// </summary>
    public static List<T> GetListOfItemsMineralResource<T>() where T : ItemMineralResource
    {
        List<T> tItems = new List<T>();

        foreach (KeyValuePair<int, ItemMineralResource> entry in dataBaseMineralResources)
        {
            if (entry.Value is T)
                tItems.Add((T)entry.Value);
        }

        return tItems;
    }

    /// <summary>
    /// Shared by every ConvertToListOfItemsS overload. It is separate from Items, so converting IDs
    /// does not disturb an SL result, but each conversion overwrites the last one.
    /// </summary>
    private static List<Item> staticItemsList = new List<Item>();

    public static List<Item> ConvertToListOfItemsS(List<int> itemIDs)
    {
        staticItemsList.Clear();

        for (int i = 0; i < itemIDs.Count; i++)
        {
            // A missing ID is logged by GetItemByID and stored as null, so the output keeps the
            // input's length and order. Input [5, 999] with 999 unknown gives [item 5, null].
            staticItemsList.Add(GetItemByID(itemIDs[i]));
        }

        return staticItemsList;
    }

    public static List<Item> ConvertToListOfItemsS(List<ResourceBurnInfo.BurnItemInfo> itemIDs)
    {
        staticItemsList.Clear();

        for (int i = 0; i < itemIDs.Count; i++)
        {
            // Same mapping as the overload above, using each burn entry's ItemID.
            staticItemsList.Add(GetItemByID(itemIDs[i].ItemID));
        }

        return staticItemsList;
    }

    public static List<Item> ConvertToListOfItemsS(int itemID)
    {
        staticItemsList.Clear();
        // Always gives a one-element list, which holds null when the ID is unknown.
        staticItemsList.Add(GetItemByID(itemID));
        return staticItemsList;
    }

    public static List<Item> ConvertToListOfItemsS(List<ItemUnitResource> itemIDs)
    {
        staticItemsList.Clear();
        for (int i = 0; i < itemIDs.Count; i++)
        {
            // Takes the Item already held by each ItemUnitResource, with no table lookup or log.
            staticItemsList.Add(itemIDs[i].Item);
        }

        return staticItemsList;
    }

    public static ItemCurrency GetItemCurrency()
    {
        // Uses the generic lookup, so this returns null if the currency ID is missing or is not an
        // ItemCurrency. ID 0 is not logged.
        return GetItemByID<ItemCurrency>(Settings.ITEMID_CURRENCY);
    }


    #region CombinedInfo
    /// <summary>
    /// Kept separate from the main table but keyed by the same PSIItem.ID, so a combined entry
    /// pairs with the item that has the same ID.
    /// </summary>
    private static Dictionary<int, ItemCombinedInfo> dataBaseItemCombined = new Dictionary<int, ItemCombinedInfo>();

    public static void LoadItemCombinedInfoInDataBase(ItemCombinedInfo item)
    {
        if (dataBaseItemCombined.ContainsKey(item.PSIItem.ID))
            Log.Writeln(Log.ERROR, "ItemCombinedInfo twice!: " + item.PSIItem.ID + " - " + item.PSIItem.Title + " | " + dataBaseItemCombined[item.PSIItem.ID].PSIItem.Title);

        dataBaseItemCombined.Add(item.PSIItem.ID, item);
        Log.Writeln(Log.LOAD, "ItemCombinedInfo loaded. [" + dataBaseItemCombined.Count + "] : " + item.PSIItem.Title + " ID: " + item.PSIItem.ID);
    }

    public static ItemCombinedInfo GetItemCombinedInfoByID(int id)
    {
        // Returns null for an unknown ID without logging.
        if (dataBaseItemCombined.ContainsKey(id))
        {
            return dataBaseItemCombined[id];
        }
        return null;
    }

    public static string TryGetItemNameCombined(int id)
    {
        // GetItemByID logs when the ID is unknown, and the overload below then turns that null
        // into Settings.UNKNOWN.
        return TryGetItemNameCombined(GetItemByID(id));
    }

    public static string TryGetItemNameCombined(Item item)
    {
        if (item == null)
        {
            return Settings.UNKNOWN;
        }
        
        // If a combined entry has this item's ID, its title is used in place of the item's own
        // title.
        var info = GetItemCombinedInfoByID(item.PSIItem.ID);
        if (info != null)
        {
            return info.PSIItem.Title;
        }

        return item.PSIItem.Title;  
    }

    
    #endregion

    public static string TryGetName(int id)
    {
        // Same as TryGetItemNameCombined without the combined-title check: an unknown ID is logged
        // and gives Settings.UNKNOWN.
        return TryGetName(GetItemByID(id));
    }

    public static string TryGetName(Item item)
    {
        if (item == null)
        {
            return Settings.UNKNOWN;
        }
        return item.PSIItem.Title;
    }
}
