/*
 * Saves animal cage state and defines SaveFeederSlot, which the feeder save lists.
 */
using System;

[Serializable]
public class SaveBuildComponentAnimalCage : SaveBuildComponent
{
    public BuildComponentAnimalCage.TYPE Type;

    public uint TPNL;

    public int ItemAnimalLure;

    public int ItemFood;

    public int MaxCount;

    public SaveWantBool WantBoolIsTenseMechanism = new SaveWantBool();

    public SaveNTTimerCoolDown NTTimerTrigger = new SaveNTTimerCoolDown();

    public bool IsAnimalLocked;

    /// <summary>
    /// Starts at -1, as do ItemIDCurrentlyTame and NpcPreferID below, unlike the item fields, which
    /// default to 0.
    /// </summary>
    public int AnimalLockedID = -1;  

    public int ItemIDCurrentlyTame = -1;

    public int NpcPreferID = -1;
}

[Serializable]
public class SaveFeederSlot
{
    public int UnitsInUse;
}
