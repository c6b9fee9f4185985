/*
 * Saves the feeder food item, refill and max counts, and per-slot usage in a list that starts
 * empty.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class SaveBuildComponentFeeder : SaveBuildComponent
{
    public int ItemFood;
    public int RefillCount;
    public int MaxCount;
    public List<SaveFeederSlot> FeederSlots = new List<SaveFeederSlot>();
}
