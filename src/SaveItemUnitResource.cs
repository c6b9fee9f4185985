/*
 * Converts item unit resources to and from their saved form, and also builds one from an
 * NTS_ItemUnitResource. ConvertFrom writes the item ID, count and status struct, plus the
 * NTIdentity ID when the reference is a Creature. Reading back goes through ItemDataBase and
 * ItemUnitResource.NewItemUnitResource, then restores the status.
 */
using System;
using UnityEngine;

[Serializable]
public class SaveItemUnitResource
{
    public bool IsNull;

    public int ItemID;

    public int Count;

    public ItemUnitResource.StatusX Stati;

    public int ReferencedObjectID;

    /// <summary>
    /// Starts at -1 and ConvertFrom never sets it, so such saves restore their status from Stati. A
    /// value above 0 makes ConvertTo use it as StatusDecay instead.
    /// </summary>
    public float Status = -1;

    public static SaveItemUnitResource ConvertFrom(ItemUnitResource itemUnit)
    {
        if(itemUnit.IsNull())
        {
            return new SaveItemUnitResource
            {
                IsNull = true
            };
        }
        else
        {
            // Stays -1 when there is no reference or the reference is not a Creature, so other
            // reference types are not saved.
            int referencedObjectID = -1;
            if (itemUnit.ReferencedObject != null && itemUnit.ReferencedObject is Creature)
            {
                referencedObjectID = ((Creature)itemUnit.ReferencedObject).NTIdentity.ID;
            }

            return new SaveItemUnitResource
            {
                ItemID = itemUnit.Item.PSIItem.ID,
                Count = itemUnit.Count,
                Stati = itemUnit.Status,
                ReferencedObjectID = referencedObjectID
            };
        }
    }

    public static ItemUnitResource ConvertTo(SaveItemUnitResource saveItemUnit)
    {
        if(saveItemUnit.IsNull)
        {
            return ItemUnitResource.Null();
        }
        else
        {
            object referencedObject = null;
            // Passes the saved ID itself as the reference object, while the NTS overload below
            // looks the ID up through NTIdentityManager.
            if(saveItemUnit.ReferencedObjectID != -1)
            {
                referencedObject = saveItemUnit.ReferencedObjectID;
            }

            ItemUnitResource newItemUnit = ItemUnitResource.NewItemUnitResource(ItemDataBase.GetItemByID<ItemResource>(saveItemUnit.ItemID), saveItemUnit.Count, referencedObject, default(ItemUnitResource.StatusX));

            // Example: a Status of 0.5 sets only StatusDecay to 0.5 on the status as created,
            // while a Status of -1 or 0 copies the whole saved Stati.
            if (saveItemUnit.Status > 0)
            {
                newItemUnit.Status.StatusDecay = saveItemUnit.Status;
            }
            else
            {
                newItemUnit.Status = saveItemUnit.Stati;
            }
            return newItemUnit;
        }
    }

    public static ItemUnitResource ConvertTo(NTS_ItemUnitResource nts)
    {
        object referencedObject = null;
        if (nts.ReferencedObjectID != -1)
        {
            referencedObject = NTIdentityManager.GetObjectAs<object>(nts.ReferencedObjectID);
        }

        ItemUnitResource newItemUnit = ItemUnitResource.NewItemUnitResource(ItemDataBase.GetItemByID<ItemResource>(nts.ItemID), nts.Count, referencedObject, nts.Status);
        return newItemUnit;
    }
}
