/*
 * Holds an animal's three color channels, each as a wanted value and a current value in a
 * Tools.WantColor32. Init sets the starting colors, Load restores them from a save, and Save
 * writes them back with IsInit set. The network setters change the wanted colors, and
 * SetWantToCurrent copies them across so that readers of CurrentValue see the new colors.
 */
using UnityEngine;
public class AnimalColorLookSlot
{
    public Tools.WantColor32 WantColorR = new Tools.WantColor32();
    public Tools.WantColor32 WantColorG = new Tools.WantColor32();
    public Tools.WantColor32 WantColorB = new Tools.WantColor32();

    public void Init(Color32 cr, Color32 cg, Color32 cb)
    {
        WantColorR.Init(cr);
        WantColorG.Init(cg);
        WantColorB.Init(cb);
    }

    public void Load(SaveAnimalColorSlot save)
    {
        // A save that was never initialized leaves the colors from Init untouched.
        if (!save.IsInit)
        {
            return;
        }

        WantColorR.Load(save.SaveWantColorR);
        WantColorG.Load(save.SaveWantColorG);
        WantColorB.Load(save.SaveWantColorB);
    }

    public void SetWantFromNTS(int itemId, Color32 cr, Color32 cg, Color32 cb)
    {
        WantColorR.WantValue = cr;
        WantColorG.WantValue = cg;
        WantColorB.WantValue = cb;
    }

    /// <summary>
    /// Assigns the wanted colors and applies them at once, unlike SetWantFromNTS, which leaves the
    /// current values as they were.
    /// </summary>
    public void SetCurrentFromNTS(int itemId, Color32 cr, Color32 cg, Color32 cb)
    {
        WantColorR.WantValue = cr;
        WantColorG.WantValue = cg;
        WantColorB.WantValue = cb;

        SetWantToCurrent();
    }

    public void SetWantToCurrent()
    {
        WantColorR.SetCurrentFromWant();
        WantColorG.SetCurrentFromWant();
        WantColorB.SetCurrentFromWant();
    }

    public void Reset()
    {
        WantColorR.Reset();
        WantColorG.Reset();
        WantColorB.Reset();
    }

    /// <summary>
    /// True if any one of the three channels reports a change.
    /// </summary>
    public bool IsChange()
    {
        return WantColorR.IsChange() || WantColorG.IsChange() || WantColorB.IsChange();
    }

    public SaveAnimalColorSlot Save()
    {
        // IsInit is set so that a later Load accepts this save instead of skipping it.
        return new SaveAnimalColorSlot
        {
            IsInit = true,
            SaveWantColorR = WantColorR.Save(),
            SaveWantColorG = WantColorG.Save(),
            SaveWantColorB = WantColorB.Save()
        };
    }

    public bool IsNull()
    {
        return false;
    }
}
