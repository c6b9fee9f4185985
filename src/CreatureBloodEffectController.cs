/*
 * Shows a blood overlay that AddValue switches on at full alpha, holds while the active timer
 * runs, then fades out on the remove timer before switching itself off. Load and Save copy every
 * field to and from a save object.
 */
using UnityEngine;

public class CreatureBloodEffectController
{
    public NTTimerCoolDown ntTimerCDActive = new NTTimerCoolDown((long)(2.5 * 60000));
    public NTTimerCoolDown ntTimerCDRemove = new NTTimerCoolDown((long)(3 * 1000));
    private bool IsOn;

    public float LastAlphaValue;
    public float CurrentAlphaValue;
    public float LoadValue;

    public CreatureBloodEffectController()
    {
        
    }

    public void Load(SaveCreatureBloodEffectController save)
    {
        ntTimerCDActive.Load(save.NTTimerCDActive);
        ntTimerCDRemove.Load(save.NTTimerCDRemove);
        IsOn = save.IsOn;
        LastAlphaValue = save.LastAlphaValue;
        CurrentAlphaValue = save.CurrentAlphaValue;
        LoadValue = save.LoadValue;
    }

    public SaveCreatureBloodEffectController Save()
    {
        return new SaveCreatureBloodEffectController()
        {
            NTTimerCDActive = ntTimerCDActive.Save(),
            NTTimerCDRemove = ntTimerCDRemove.Save(),
            IsOn = IsOn,
            LastAlphaValue = LastAlphaValue,
            CurrentAlphaValue = CurrentAlphaValue,
            LoadValue = LoadValue,
        };
    }

    public void Update()
    {
        // Copied before the IsOn check so LastAlphaValue still catches up on frames when the
        // effect is off.
        LastAlphaValue = CurrentAlphaValue;

        if (!IsOn) return;
       
        ntTimerCDActive.Update();
        if (ntTimerCDActive.CheckWithMaxSet())
        {
            ntTimerCDRemove.Update();
            // The remove timer only advances once the active timer's check passes; alpha falls as
            // its 0–1 value rises, e.g. 0.25 gives 0.75.
            CurrentAlphaValue = 1 - ntTimerCDRemove.GetValue01();

            if (ntTimerCDRemove.CheckWithMaxSet())
            {
                IsOn = false;
                LoadValue = 0;
            }
        }
    }

    public void AddValue(float value)
    {
        IsOn = true;
        ntTimerCDActive.SetMin();
        ntTimerCDRemove.SetMin();
        CurrentAlphaValue = 1;
        // LoadValue builds up across calls but stays within 0 to 1, e.g. 0.8 plus 0.5 gives 1;
        // Update resets it to 0 when the fade ends.
        LoadValue = Mathf.Clamp01(LoadValue + value);
    }
}
