/*
 * Models a burning effect whose damage is set once at a start timestamp and then worked out for
 * any later timestamp instead of being ticked down. Elapsed seconds are (timeStamp -
 * TimeStampStart) / 1000. No damage recovers during the first CurrentShockTime seconds. After
 * that, damage falls by RecoverFactor per second until it reaches zero. The look value, the
 * recovery checks and the remaining times all derive from this, and Load and Save copy the same
 * fields before handing off to the base class.
 */
using UnityEngine;
public class SEBurning : SEBase
{
    public float MaxHealth;
    
    public float RecoverFactor = 0.5f;
    /// <summary>
    /// -1 marks no active burn; Reset restores it together with zero damage and times.
    /// </summary>
    public long TimeStampStart = -1;
    public float CurrentDamage;
    public float CurrentShockTime;
    public float CurrentImmobilizedTime;

    public SEBurning()
    {
    }

    public void Load(SaveSEBurning save)
    {        
        MaxHealth = save.MaxHealth;

        TimeStampStart = save.TimeStampStart;        
        CurrentDamage = save.CurrentDamage;
        CurrentShockTime = save.CurrentShockTime;
        CurrentImmobilizedTime = save.CurrentImmobilizedTime;

        RecoverFactor = save.RecoverFactor;

        LoadBase(save);
    }

    public SaveSEBurning Save()
    {
        SaveSEBurning save = new SaveSEBurning();
        save.MaxHealth = MaxHealth;
       
        save.TimeStampStart = TimeStampStart;
        save.CurrentDamage = CurrentDamage;        
        save.CurrentShockTime = CurrentShockTime;
        save.CurrentImmobilizedTime = CurrentImmobilizedTime;
        save.RecoverFactor = RecoverFactor;
        SaveBase(save);

        return save;
    }

    public void Reset()
    {
        TimeStampStart = -1;
        CurrentDamage = 0;
        CurrentShockTime = 0;
        CurrentImmobilizedTime = 0;
    }

    /// <summary>
    /// Remaining damage, floored at 0. Example: CurrentDamage 20, shock 5 s and RecoverFactor 0.5
    /// at 15 s after the start recover (15 - 5) * 0.5 = 5, leaving 15; from 45 s on the result
    /// stays 0.
    /// </summary>
    public float GetFinalDamageAtTimeStamp(long timeStamp)
    {
        return Mathf.Clamp(CurrentDamage - GetRecoverValue(timeStamp), 0, float.MaxValue);
    }

    public float GetShockTimeLeftAtTimeStamp(long timeStamp)
    {
        float time = (timeStamp - TimeStampStart) / 1000.0f;
        if (time < CurrentShockTime)
        {
            return CurrentShockTime - time;
        }
        return 0;
    }

    public void UpdateFromNTS(long timeStampStart, float damage, float shockTime, float immobilizedTime)
    {
        TimeStampStart = timeStampStart;
        CurrentDamage = damage;
        CurrentShockTime = shockTime;
        CurrentImmobilizedTime = immobilizedTime;
    }

    /// <summary>
    /// The damage ratio is doubled and clamped, so the look reaches 1 once half of MaxHealth is
    /// still burning: with MaxHealth 100, 30 damage gives 0.6 and 60 damage gives 1.
    /// </summary>
    public float GetBurningLookValue(long timeStamp)
    {
        float damageLeft = Mathf.Clamp01(GetFinalDamageAtTimeStamp(timeStamp) / MaxHealth);
        return Mathf.Clamp01(damageLeft * 2);
    }
    
    private float GetRecoverValue(long timeStamp)
    {
        float time = (timeStamp - TimeStampStart) / 1000.0f;
        if (time < CurrentShockTime)
        {
            return 0;
        }
        return ((time - CurrentShockTime) * RecoverFactor);
    }
    
    
    public override bool IsImmobilized(long timeStamp)
    {
        float time = (timeStamp - TimeStampStart) / 1000.0f;        
        // An immobilized time of 0 means this burn never immobilizes, whatever the timestamp.
        if (CurrentImmobilizedTime != 0 && time < CurrentImmobilizedTime)
        {
            return true;
        }
        return false;
    }

    public override float GetImmobilizedTime(long timeStamp)
    {
        float time = (timeStamp - TimeStampStart) / 1000.0f;
        if (time < CurrentImmobilizedTime)
        {
            return CurrentImmobilizedTime - time;
        }
        return 0;

    }

    public override bool IsRecoverFinished(long timeStamp)
    {
        return (GetFinalDamageAtTimeStamp(timeStamp) <= 0);
    }

    public override float GetRecoverTime(long timeStamp)
    {
        // Seconds left at the linear recovery rate; a RecoverFactor of 0 makes the division give
        // an infinite or NaN result.
        return GetFinalDamageAtTimeStamp(timeStamp) / RecoverFactor;
    }

    public override bool IsRecover()
    {
        // Reads the global game clock instead of a passed timestamp, and only looks at the shock
        // window, so it is true while damage may still remain.
        return GetShockTimeLeftAtTimeStamp(NTTimeManager.NTTimeGame) <= 0;
    }

    public override string GetName()
    {
        ItemSEBurning itemBurning = (ItemSEBurning) Item;
        
        if (itemBurning.Titles.Count == 0)
        {
            return itemBurning.Title;
        }

        // Uses the stored CurrentDamage, not the recovered value. Example: 4 titles and a ratio of
        // 0.5 give index 2; a ratio of 1 gives 4, which is clamped to 3.
        float damageLeft = Mathf.Clamp01(CurrentDamage / MaxHealth);

        int index = Mathf.Clamp((int)(itemBurning.Titles.Count * damageLeft), 0, itemBurning.Titles.Count - 1);
        return itemBurning.Titles[index];
    }
}
