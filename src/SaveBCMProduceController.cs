/*
 * Saves one produce controller: limits, item, loot trigger state and two timers that start
 * created.
 */
using System;

[Serializable]
public class SaveBCMProduceController
{
    public int MaxCount;
    public int Item;
    public byte Type;
    public float ThresholdTriggerLootFactor;
    public bool IsLootTriggered;
    public SaveNTTimerExpire NTTimerFull = new SaveNTTimerExpire();
    public SaveNTTimerCoolDown NTTimerLoot = new SaveNTTimerCoolDown();
}
