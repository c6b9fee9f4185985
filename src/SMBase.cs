/// <summary>
/// Holds the server and client IDs, the item and the cause fields shared by every SM entry type.
/// LoadBase resolves Item from its saved ID, and SaveBase reads Item.ID, so Item must be set before
/// saving. MoodValue is not part of the base record, so each subclass saves it itself. By default,
/// subclasses get the item title as name and 0 for mood and expiry.
/// </summary>
public abstract class SMBase
{
    public enum CAUSEOBJECTTYPE { NULL = 0, TRAIT = 1, EXPECTATION = 2, SE = 3, LINKED_OBJECT = 4 }

    public int ServerID, ClientID, CauseObjectID = -1, MoodValue;
    public CAUSEOBJECTTYPE CauseObjectType;
    public ItemSM Item;

    public void LoadBase(SaveSMBase save)
    {
        ServerID = save.IDServer;
        ClientID = save.IDClient;
        Item = ItemDataBase.GetItemSMByID(save.ItemID);
        CauseObjectID = save.CauseObjectID;
        CauseObjectType = (CAUSEOBJECTTYPE)save.CauseObjectType;
    }

    public void SaveBase(SaveSMBase save)
    {
        save.IDServer = ServerID;
        save.IDClient = ClientID;
        save.ItemID = Item.ID;
        save.CauseObjectID = CauseObjectID;
        save.CauseObjectType = (byte)CauseObjectType;
    }

    public virtual string GetName() {
        return Item.Title;
    }

    public virtual int GetMoodValue(long timeStamp) {
        return 0;
    }

    public virtual float GetTimeExpire(long timeStamp) {
        return 0;
    }
}
