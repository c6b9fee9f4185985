/*
 * Holds a hairstyle id and a hair colour, each as a want/current pair, plus the gender used to
 * turn the id into an NpcHairSet. Init and Load set Gender, but Save does not write it, so every
 * Load call must pass the gender again. SetCurrentFromNTS writes the wanted values and then copies
 * them into the current ones, while SetWantFromNTS leaves the current ones untouched.
 */
using UnityEngine;
using static Tools;

public class HairLookSlot
{
    public Creature.GENDER Gender;

    public WantInt WantIntID = new Tools.WantInt();
    public WantColor32 WantColorHair = new Tools.WantColor32();

    public void Init(int id, Color32 color, Creature.GENDER gender)
    {
        WantIntID.Init(id);
        WantColorHair.Init(color);

        this.Gender = gender;
    }

    public void Load(SaveHairLookSlot save, Creature.GENDER gender)
    {
        WantIntID.Load(save.SaveWantIntID);
        WantColorHair.Load(save.SaveWantColorHair);

        this.Gender = gender;
    }

    public SaveHairLookSlot Save()
    {
        return new SaveHairLookSlot()
        {
            SaveWantIntID = WantIntID.Save(),
            SaveWantColorHair = WantColorHair.Save()
        };
    }

    public void SetWantFromNTS(int id, Color32 c)
    {
        WantIntID.WantValue = id;
        WantColorHair.WantValue = c;
    }

    public void SetCurrentFromNTS(int id, Color32 c)
    {
        WantIntID.WantValue = id;
        WantColorHair.WantValue = c;
        SetWantToCurrent();
    }

    public void SetWantToCurrent()
    {
        WantIntID.SetCurrentFromWant();
        WantColorHair.SetCurrentFromWant();
    }

    public void Reset()
    {
        // The id is rolled back by copying its current value into its wanted value, while the
        // colour uses its own Reset.
        WantIntID.WantValue = WantIntID.CurrentValue;
        WantColorHair.Reset();
    }

    public bool IsChange()
    {
        return WantIntID.IsChange() || WantColorHair.IsChange();
    }

    public NpcHairSet GetNpcHairSetCurrent()
    {
        // The lookup uses both the id and the stored Gender, so Init or Load must run before this
        // call.
        return NpcCustomizationManager.GetHairSetByID(WantIntID.CurrentValue, Gender);
    }

    public NpcHairSet GetNpcHairSetWant()
    {
        return NpcCustomizationManager.GetHairSetByID(WantIntID.WantValue, Gender);
    }
}
