/*
 * Holds a mood value on a 0-100 scale, plus breakdown flags, an event ID and two timers that are
 * only stored and restored here. ChangeValue is the only setter that clamps; LockValue, SetValue
 * and SyncCurrentValue store the value as given.
 */
using UnityEngine;

public class StatusMoodController
{
    public int TotalMood;
    public CreatureStatusController StatusController;

    public bool IsInBreakDown;
    public bool IsInBreakDownRS;
    public int EventIDBreakDown;
    public NTTimerExpire NTTimerExpireBreakDown = new NTTimerExpire();

    public NTTimerCoolDown NTTimerCDWait = new NTTimerCoolDown(5);

    public float CurrentValue { get; private set; }

    public StatusMoodController() { }

    public void Init(CreatureStatusController statusController, long timeStamp)
    {
        // Every creature starts at full mood. Load does not set StatusController, so that
        // reference comes only from Init.
        CurrentValue = 100f;
        StatusController = statusController;
    }

    public void Load(SaveStatusMoodController save)
    {
        CurrentValue = save.CurrentValue;
        TotalMood = save.TotalMood;        
        IsInBreakDown = save.IsInBreakDown;
        IsInBreakDownRS = save.IsInBreakDownRS;        
        NTTimerExpireBreakDown.Load(save.NTTimerExpireBreakDown);

        NTTimerCDWait.Load(save.NTTimerCDWait);
        EventIDBreakDown = save.EventIDBreakDown;
    }

    public SaveStatusMoodController Save()
    {
        SaveStatusMoodController save = new SaveStatusMoodController();        
        save.CurrentValue = CurrentValue;
        save.TotalMood = TotalMood;
        save.IsInBreakDown = IsInBreakDown;
        save.IsInBreakDownRS = IsInBreakDownRS;        
        save.NTTimerExpireBreakDown = NTTimerExpireBreakDown.Save();

        save.NTTimerCDWait = NTTimerCDWait.Save();
        save.EventIDBreakDown = EventIDBreakDown;
        return save;
    }   

    public void ChangeValue(float value)
    {
        // The relative change is clamped: 95 plus 10 gives 100, and 5 minus 20 gives 0.
        CurrentValue = Mathf.Clamp(CurrentValue + value, 0, 100f);
    }

    public void LockValue(float value)
    {
        CurrentValue = value;
    }

    public void SetValue(float value)
    {
        CurrentValue = value;
    }

    public float GetValue01()
    {
        // Not clamped, so values set without ChangeValue can fall outside 0..1.
        return (CurrentValue/100f);
    }

    public void SyncCurrentValue(float value)
    {        
        CurrentValue = value;               
    }
}
