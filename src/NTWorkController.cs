/*
 * Tracks progress from zero toward MaxValue, advanced on each Update by the speed modifier times
 * the game time delta and clamped at MaxValue. Its three values round-trip through a save object.
 */
using UnityEngine;

public class NTWorkController
{
    public float MaxValue;
    public float CurrentValue;
    public float FinalSpeedModifer = 1f;

    public void ReInit(float maxValue)
    {
        MaxValue = maxValue;
        CurrentValue = 0;
        // The modifier is zeroed, so no progress is made until ChangeFinalSpeedModifier is called.
        FinalSpeedModifer = 0;
    }

    public void ChangeFinalSpeedModifier(float finalSpeedModifier, long overflow = 0)
    {
        FinalSpeedModifer = finalSpeedModifier;
    }

    public void ResetToNull()
    {
        MaxValue = 0;
        CurrentValue = 0;
        FinalSpeedModifer = 0;
    }

    public void Update()
    {
        CurrentValue += FinalSpeedModifer * NTTimeManager.DELTA;
        // Clamping makes the exact equality test in IsFinished reachable.
        if (CurrentValue >= MaxValue)
            CurrentValue = MaxValue;
    }

    public bool IsFinished()
    {
        return CurrentValue == MaxValue;
    }

    public float GetProgressFactor()
    {
        // Prevents a division by zero before ReInit has been called.
        if (MaxValue == 0)
            return 0;
        return CurrentValue / MaxValue;
    }

    public SaveNTWorkController Save()
    {
        return new SaveNTWorkController()
        {
            MaxValue = MaxValue,
            CurrentValue = CurrentValue,
            FinalSpeedModifier = FinalSpeedModifer
        };
    }

    public void Load(SaveNTWorkController save)
    {
        MaxValue = save.MaxValue;
        CurrentValue = save.CurrentValue;
        FinalSpeedModifer = save.FinalSpeedModifier;
    }
}
