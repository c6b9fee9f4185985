/*
 * Base for relationship entries. It links an entry to an ItemSR, round-trips that item by ID
 * together with server and client IDs through a save object, and supplies a default value, name
 * and expiry that subclasses override.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Networking;

public class SRBase
{
    public int IDServer;
    public int IDClient;

    public ItemSR ItemSR;

    public SRBase()
    {
    }

    public void InitBase(ItemSR itemSR)
    {
        this.ItemSR = itemSR;
    }


    public void LoadBase(SaveSRBase save)
    {
        // The item is looked up by its saved ID. SaveBase needs ItemSR to be set, because it reads
        // the item's ID.
        this.ItemSR = ItemDataBase.GetItemSRByID(save.ItemID);
        this.IDClient = save.IDClient;
        this.IDServer = save.IDServer;
    }

    public void SaveBase(SaveSRBase save)
    {
        save.ItemID = this.ItemSR.ID;
        save.IDServer = this.IDServer;
        save.IDClient = this.IDClient;
    }

    public virtual int GetValue()
    {
        if (ItemSR != null)
        {
            return ItemSR.RSValue;
        }

        return 0;
    }

    public virtual string GetName()
    {
        if (ItemSR != null)
        {
            return ItemSR.Title;
        }

        return Settings.UNKNOWN;
    }

    public virtual float GetTimeExpire(long timeStamp)
    {
        return 0;
    }
}
