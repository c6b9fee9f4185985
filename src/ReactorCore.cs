/*
 * Simulates reactor temperature one tick at a time. UpdateReactorCore picks a target from the IsOn
 * and IsCoolingOn switches and steps TemperatureCurrent toward it through MapTemperature, which
 * clamps at the target, then raises it to a damage floor. The thresholds come from PSI, with the
 * field initializers as defaults. The getters express them as 0..1 fractions of TemperatureMax or
 * as alarm, damage and meltdown checks. Load and Save keep only the switches and temperatures, and
 * UpdateFromNTS syncs those without TemperatureWant.
 */
using UnityEngine;

[System.Serializable]
public class ReactorCore
{
    public float TemperatureMax = 2000f;
    public float TemperatureWork = 500f;
    public float TemperatureCoolingRequired = 300f;
    public float TemperatureAlarmOn = 1000f;
    public float TemperatureAlarmFastOn = 1700f;
    public float TemperatureMeltdownImminent = 1700f;
    public float TemperatureTooHotToRefill = 700f;
    public float SpeedCooling = 50f;
    public float SpeedHeatingUp = 100f;

    public bool IsCoolingOn;
    public bool IsOn;
    /// <summary>
    /// Mute switch for the alarm checks: IsAlarmActive and IsFastAlarmActive need it, while the
    /// limit, damage and meltdown checks ignore it.
    /// </summary>
    public bool IsAlarmOn = true;
    public float TemperatureWant = 500;
    public float TemperatureCurrent;
    public bool IsHeatUp;
    public void Init(PSIReactorCore psi)
    {
        TemperatureMax = psi.TemperatureMax;
        TemperatureWork = psi.TemperatureWork;
        TemperatureCoolingRequired = psi.TemperatureCoolingRequired;
        TemperatureAlarmOn = psi.TemperatureAlarmOn;
        TemperatureAlarmFastOn = psi.TemperatureAlarmFastOn;
        TemperatureMeltdownImminent = psi.TemperatureMeltdownImminent;
        TemperatureTooHotToRefill = psi.TemperatureTooHotToRefill;
        SpeedCooling = psi.SpeedCooling;
        SpeedHeatingUp = psi.SpeedHeatingUp;
    }
    /// <summary>
    /// Thresholds and speeds always come from psi; only the switches and temperatures are saved.
    /// </summary>
    public void Load(SaveReactorCore save, PSIReactorCore psi)
    {
        TemperatureMax = psi.TemperatureMax;
        TemperatureWork = psi.TemperatureWork;
        TemperatureCoolingRequired = psi.TemperatureCoolingRequired;
        TemperatureAlarmOn = psi.TemperatureAlarmOn;
        TemperatureAlarmFastOn = psi.TemperatureAlarmFastOn;
        TemperatureMeltdownImminent = psi.TemperatureMeltdownImminent;
        TemperatureTooHotToRefill = psi.TemperatureTooHotToRefill;
        SpeedCooling = psi.SpeedCooling;
        SpeedHeatingUp = psi.SpeedHeatingUp;
        IsCoolingOn = save.IsCoolingOn;
        IsOn = save.IsOn;
        IsAlarmOn = save.IsAlarmOn;
        TemperatureWant = save.TemperatureWant;
        TemperatureCurrent = save.TemperatureCurrent;
    }
    public SaveReactorCore Save()
    {
        return new SaveReactorCore()
        {
            IsCoolingOn = IsCoolingOn,
            IsOn = IsOn,
            IsAlarmOn = IsAlarmOn,
            TemperatureWant = TemperatureWant,
            TemperatureCurrent = TemperatureCurrent
        };
    }
    // NTSYSTEM
    public void UpdateFromNTS(NTS_BuildComponentReactorCoreUpdate nts)
    {
        // TemperatureWant is not part of the sync, so each side keeps its own target.
        TemperatureCurrent = nts.TemperatureCurrent;

        IsOn = nts.IsOn;
        IsCoolingOn = nts.IsCoolingOn;
        IsAlarmOn = nts.IsAlarmOn;
    }
    // GETTER
    public float GetValue01()
    {
        return TemperatureCurrent / TemperatureMax;
    }
    public float GetPowerValue()
    {
        // Power grows linearly up to the work temperature and stays at 1 above it: with work 500,
        // a temperature of 250 gives 0.5 and 800 gives 1.
        return Mathf.Clamp01(TemperatureCurrent / TemperatureWork);
    }
    public float GetCoolingRequiredValue()
    {
        return TemperatureCoolingRequired / TemperatureMax;
    }
    public float GetTooHotValue()
    {
        return TemperatureTooHotToRefill / TemperatureMax;
    }
    public float GetOperatingTemperatureValueValue()
    {
        return TemperatureWork / TemperatureMax;
    }
    public float GetAlarmOnValue()
    {
        return TemperatureAlarmOn / TemperatureMax;
    }
    public bool IsAlarmActive()
    {
        // Needs both the threshold and the IsAlarmOn switch; IsOverAlarmLimit checks the threshold
        // alone.
        return (TemperatureCurrent > TemperatureAlarmOn) && IsAlarmOn;
    }
    public bool IsOverAlarmLimit()
    {
        return TemperatureCurrent > TemperatureAlarmOn;
    }
    public float GetFastAlarmOnValue()
    {
        return TemperatureAlarmFastOn / TemperatureMax;
    }
    public bool IsFastAlarmActive()
    {
        return (TemperatureCurrent > TemperatureAlarmFastOn) && IsAlarmOn;
    }
    public bool IsDamageReactor()
    {
        // Uses >= against the fast alarm threshold, while IsFastAlarmActive uses >, so at exactly
        // that value the reactor counts as damaged without the fast alarm being active.
        return (TemperatureCurrent >= TemperatureAlarmFastOn);
    }
    public bool IsMeltDown()
    {
        return (TemperatureCurrent >= TemperatureMax);
    }
    public bool IsToHotToReFill()
    {
        return (TemperatureCurrent >= TemperatureTooHotToRefill);
    }
    public bool IsMeltDownImminent()
    {
        return (TemperatureCurrent >= TemperatureMeltdownImminent);
    }
    public float GetMeltDownImminentTime()
    {
        // Time left at full heating speed, in the unit DELTA is measured in. With max 2000,
        // current 1700 and speed 100 it is 3, and it turns negative above the maximum.
        float dif = TemperatureMax - TemperatureCurrent;
        return dif / SpeedHeatingUp;
    }
    public float GetAlarmValue01()
    {
        if (this.TemperatureCurrent < TemperatureAlarmOn)
        {
            return 0;
        }
        // Maps the span from alarm to maximum onto 0..1: with the defaults, 1500 gives (1500 -
        // 1000) / (2000 - 1000) = 0.5.
        return (this.TemperatureCurrent - TemperatureAlarmOn) / (TemperatureMax - TemperatureAlarmOn);
    }
    public string GetMeltDownImminentTimeString()
    {
        return NTTimeManager.ConvertToCoolMappedValue(GetMeltDownImminentTime());
    }
    // ACTION
    public void UpdateReactorCore(float temperatureByDamage)
    {
        // Running with cooling holds at TemperatureWant, and running without cooling heats toward
        // TemperatureMax. Stopped with cooling cools to 0, while stopped without cooling cools
        // only below TemperatureCoolingRequired and otherwise keeps heating toward the maximum.
        float delta = NTTimeManager.DELTA;
        // IsHeatUp is recomputed every tick and is true only when an upward step was chosen this
        // tick.
        IsHeatUp = false;
        if (IsOn)
        {
            if(IsCoolingOn)
            {
                // isCool on: get temp want
                if(TemperatureCurrent < TemperatureWant)
                {
                    // Example: want 500, current 480, SpeedHeatingUp 100 and delta 0.5 step by 50
                    // to 530, which MapTemperature clamps to 500.
                    MapTemperature(TemperatureWant, GetSpeedUp(delta), true);
                    IsHeatUp = true;
                }
                else if (TemperatureCurrent > TemperatureWant)
                {
                    MapTemperature(TemperatureWant, GetSpeedDown(delta), false);
                }
            }
            else
            {
                // heat up
                MapTemperature(TemperatureMax, GetSpeedUp(delta), true);
                IsHeatUp = true;
            }
        }
        else
        {
            if (IsCoolingOn)
            {
                // cooling until cold
                MapTemperature(0, GetSpeedDown(delta), false);
            }
            else
            {
                if(TemperatureCurrent < TemperatureCoolingRequired)
                {
                    // cooling until cold
                    MapTemperature(0, GetSpeedDown(delta), false);
                }
                else
                {
                    // going to critical
                    MapTemperature(TemperatureMax, GetSpeedUp(delta), true);
                    IsHeatUp = true;
                }
            }
        }
        // Damage sets a floor after the step: with temperatureByDamage 800 and current 600, the
        // temperature jumps to 800.
        if(TemperatureCurrent < temperatureByDamage)
        {
            TemperatureCurrent = temperatureByDamage;
        }
    }
    private float GetSpeedUp(float delta)
    {
        return SpeedHeatingUp * delta;
    }
    private float GetSpeedDown(float delta)
    {
        // Negative, so adding it in MapTemperature lowers the temperature.
        return -SpeedCooling * delta;
    }
    private void MapTemperature(float tempWant, float speed, bool direction)
    {
        // A zero step leaves the temperature untouched. Direction true clamps from above at
        // tempWant and false clamps from below, so a step never passes the target.
        if (speed == 0)
        {
            return;
        }
        TemperatureCurrent = TemperatureCurrent + speed;
        if (direction)
        {
            if (TemperatureCurrent > tempWant)
            {
                TemperatureCurrent = tempWant;
            }
        }
        else
        {
            if (TemperatureCurrent < tempWant)
            {
                TemperatureCurrent = tempWant;
            }
        }
    }
}
