/*
 * Holds one clothing slot as four want/current pairs: the garment item and three colours. Values
 * come from Init, from a saved SaveNpcClothSlot, or from the item-id-and-colour calls.
 * SetCurrentFromNTS writes the wanted values and then copies them into the current ones, while
 * SetWantFromNTS writes only the wanted ones. Reset, IsChange and Save act on all four pairs
 * together.
 */
using UnityEngine;
using static Tools;

public class ClothesLookSlot
{
    public WantItem WantItemClothes = new Tools.WantItem();
    public WantColor32 WantColorR = new Tools.WantColor32();
    public WantColor32 WantColorG = new Tools.WantColor32();
    public WantColor32 WantColorB = new Tools.WantColor32();

    public void Init(ItemClothes itemClothes, Color32 cr, Color32 cg, Color32 cb)
    {
        WantItemClothes.Init(itemClothes);
        WantColorR.Init(cr);
        WantColorG.Init(cg);
        WantColorB.Init(cb);
    }

    public void Load(SaveNpcClothSlot save)
    {
        WantItemClothes.Load(save.SaveWantItem);
        WantColorR.Load(save.SaveWantColorR);
        WantColorG.Load(save.SaveWantColorG);
        WantColorB.Load(save.SaveWantColorB);
    }

    public void SetWantFromNTS(int itemId, Color32 cr, Color32 cg, Color32 cb)
    {
        // An item id of -1 means an empty slot, so null is stored instead of looking the id up in
        // the item database.
        WantItemClothes.WantValue = itemId == -1 ? null : ItemDataBase.GetItemByID(itemId);
        WantColorR.WantValue = cr;
        WantColorG.WantValue = cg;
        WantColorB.WantValue = cb;
    }

    public void SetCurrentFromNTS(int itemId, Color32 cr, Color32 cg, Color32 cb)
    {
        WantItemClothes.WantValue = itemId == -1 ? null : ItemDataBase.GetItemByID(itemId);
        WantColorR.WantValue = cr;
        WantColorG.WantValue = cg;
        WantColorB.WantValue = cb;
        SetWantToCurrent();
    }

    public void SetWantToCurrent()
    {
        WantItemClothes.SetCurrentFromWant();
        WantColorR.SetCurrentFromWant();
        WantColorG.SetCurrentFromWant();
        WantColorB.SetCurrentFromWant();
    }

    public void Reset()
    {
        // The item pair is rolled back by copying its current value into its wanted value, while
        // each colour pair uses its own Reset.
        WantItemClothes.WantValue = WantItemClothes.CurrentValue;
        WantColorR.Reset();
        WantColorG.Reset();
        WantColorB.Reset();
    }

    public bool IsChange()
    {
        // A slot that is empty and stays empty reports no change whatever its colours hold, so
        // colour edits on a slot with no garment never count as a change.
        if (WantItemClothes.WantValue == null && WantItemClothes.CurrentValue == null) return false;
        return WantItemClothes.IsChange() || WantColorR.IsChange() || WantColorG.IsChange() || WantColorB.IsChange();
    }

    public SaveNpcClothSlot Save()
    {
        return new SaveNpcClothSlot()
        {
            SaveWantItem = WantItemClothes.Save(),
            SaveWantColorR = WantColorR.Save(),
            SaveWantColorG = WantColorG.Save(),
            SaveWantColorB = WantColorB.Save()
        };
    }

    public bool IsNull()
    {
        return WantItemClothes.CurrentValue == null;
    }

    public ItemClothes ItemClothesCurrent()
    {
        if (WantItemClothes.CurrentValue == null) return null;
        // The stored item must be an ItemClothes, or this cast throws InvalidCastException.
        return (ItemClothes)WantItemClothes.CurrentValue;
    }

    public ItemClothes ItemClothesWant()
    {
        if (WantItemClothes.WantValue == null) return null;
        return (ItemClothes)WantItemClothes.WantValue;
    }
}
