/*
 * Round-trips an Item through a saved item ID, with IsNull marking a null item.
 */
using System;
using UnityEngine;

[Serializable]
public class SaveItem
{
    public bool IsNull;

    public int ItemID;

    public static SaveItem ConvertFrom(Item item)
    {
        // A null item yields IsNull true with ItemID left at 0, which ConvertTo turns back into
        // null.
        if(item == null)
        {
            return new SaveItem
            {
                IsNull = true
            };
        }
        else
        {
            return new SaveItem
            {
                ItemID = item.PSIItem.ID
            };
        }
    }

    public static Item ConvertTo(SaveItem save)
    {
        if (save.IsNull)
        {
            return null; 
        }
        else
        {
            return ItemDataBase.GetItemByID(save.ItemID);
        }
    }

    /// <summary>
    /// Same lookup as ConvertTo, then casts; an item that is not a T makes the cast throw
    /// InvalidCastException.
    /// </summary>
    public static T ConvertTo<T>(SaveItem save) where T : Item
    {
        if (save.IsNull)
        {
            return null;
        }
        else
        {
            return (T) ItemDataBase.GetItemByID(save.ItemID);
        }
    }
}
