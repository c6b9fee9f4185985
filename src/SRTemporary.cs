/*
 * Relationship entry whose value is its own saved RSValue rather than the item's. Init sets only
 * the item, leaving the value at 0 until it is loaded.
 */
using UnityEngine;
using UnityEngine.Networking;

public class SRTemporary : SRBase
{
    public int RSValue;

    public SRTemporary()
    {
    }

    public void Init(ItemSRTemporary itemSR) //instant use item
    {
        this.InitBase(itemSR);
    }

    public void Load(SaveSRTemporary save)
    {
        this.LoadBase(save);
        this.RSValue = save.RSValue;
    }

    public SaveSRTemporary Save()
    {
        SaveSRTemporary save = new SaveSRTemporary();
        this.SaveBase(save);
        save.RSValue = this.RSValue;

        return save;
    }

    public override int GetValue()
    {
        return RSValue;
    }
}
