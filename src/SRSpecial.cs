/*
 * Relationship entry carrying its own value and two action IDs, all saved and restored alongside
 * the base fields.
 */
using UnityEngine;
using UnityEngine.Networking;

public class SRSpecial : SRBase
{
    public int ActionID0;
    public int ActionID1;

    public int RSValue;

    public SRSpecial()
    {
    }

    public void Init(ItemSRSpecial itemSR, int rsValue = int.MinValue) //instant use item
    {
        // int.MinValue means no value was given, so the item's value is used. An item worth 4
        // gives 4, while passing -3 gives -3.
        this.RSValue = (rsValue == int.MinValue) ? itemSR.RSValue : rsValue;
        this.InitBase(itemSR);
    }

    public void Load(SaveSRSpecial save)
    {
        this.LoadBase(save);

        this.ActionID0 = save.ActionID0;
        this.ActionID1 = save.ActionID1;
        this.RSValue = save.RSValue;
    }

    public SaveSRSpecial Save()
    {
        SaveSRSpecial save = new SaveSRSpecial();

        save.ActionID0 = this.ActionID0;
        save.ActionID1 = this.ActionID1;
        save.RSValue = this.RSValue;

        this.SaveBase(save);

        return save;
    }

    public override int GetValue()
    {
        return RSValue;
    }
}
