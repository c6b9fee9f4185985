using UnityEngine;

/**
 * Poisoning is a decay SE. Means, that the seclared value
 * is bound to the current time. While time elaps the value
 * gets lower and lower.
 * 
 * Values and Intentions:
 * float value:     The currently offset. First calcuation is done from this value
 * long timeStampStart: Sets the starting point of the calcuations. Gets reevaluated
 *              on any event (such as withdrawal or writing new datas)
 * long timeStampEnd:   At this point value is equal to 0
 * 
 * Formula: value * f(timeStampStart -> timeStampEnd).
 * Example: value = 1, timeStampStart = 0, timeStampEnd = 10 seconds.
 *          f(timeStampStart -> timeStampEnd) = ((10 seconds - timeStamp) / 10 seconds)
 *          The gradient is linear.
 * 
 * The gradient movement depends on the current time stamp.
 * */
public class SEPoisoning : SEBase {
    public int State = 0;

    public enum TYPE { POISONING, INTOXICANT };

    public long TimeStampStart = 0; // current time offset
    public long TimeStampEnd = 0; // time offset, when value is 0
    public float Value = 0f;

    // Saved Vars
    public float LastValue = 0f; // Last update step
    public float PeakValue = 0f; // Max value that has been achieved
    public bool IsStand = false; // Trigger to pause affecting value (e.g. during treatment)

    public bool HasWithdrawal = false;
    public bool IsImmune = false;

    // Changing attribute of external factors
    // Healing rate eg.
    // Game perspective: Human bodies work differently and the same
    // poisoning value affects a 50 Kg girl different than a 130 kg Guy.
    public float RecoverTimeMultiplier = 1.0f;

    public float CurrentMaxRecoverTime = 0f;

    public SEPoisoning() : base() { }

    public void Load(SaveSEPoisoning save) {
        LoadBase(save);

        this.State = save.State;
        this.TimeStampStart = save.TimeStampStart;
        this.TimeStampEnd = save.TimeStampEnd;
        this.Value = save.Value;
        this.LastValue = save.LastValue;
        this.PeakValue = save.PeakValue;
        this.IsStand = save.IsStand;
        this.HasWithdrawal = save.HasWithdrawal;
        this.RecoverTimeMultiplier = save.RecoverTimeMultiplier;
        this.IsImmune = save.IsImmune;
        this.CurrentMaxRecoverTime = save.CurrentMaxRecoverTime;

        if (this.CurrentMaxRecoverTime == -1f) {
            this.CurrentMaxRecoverTime = ((ItemSEPoisoning)Item).MaxRecoverTime;
            TimeStampEnd = TimeStampStart + (long)(((ItemSEPoisoning)Item).MaxRecoverTime * RecoverTimeMultiplier * 1000 * Value);
        }
    }

    public SaveSEPoisoning Save() {
        SaveSEPoisoning save = new SaveSEPoisoning {
            State = State,
            TimeStampStart = TimeStampStart,
            TimeStampEnd = TimeStampEnd,
            Value = Value,
            LastValue = LastValue,
            PeakValue = PeakValue,
            IsStand = IsStand,
            HasWithdrawal = HasWithdrawal,
            RecoverTimeMultiplier = RecoverTimeMultiplier,
            IsImmune = IsImmune,
            CurrentMaxRecoverTime = CurrentMaxRecoverTime
        };
        SaveBase(save);
        return save;
    }

    public float GetDamageFromValue(float value, float maxHealth) {
        if (IsImmune)
            return 0f;

        float dmg = 0f;
        ItemSEPoisoning ePoisoning = Item as ItemSEPoisoning;

        dmg += ePoisoning.StatusDamage * value;
        dmg += ePoisoning.StatusDamageFactor * value * maxHealth;

        return dmg;
    }

    public void RecalucateLastValue(long timeStamp) {
        float rate = ((ItemSEPoisoning)Item).UpdateRate;

        LastValue = Mathf.Clamp01(((int)(GetCurrentValue(timeStamp) / rate) + 1) * rate);
        if (IsStand)
            LastValue = 0f;
    }

    public void RecheckState(long timeStamp) {
        State = (int)(3 * GetCurrentValue(timeStamp));
    }

    public void ReInitByValue(long timeStamp, float addValue) {
        Value = GetCurrentValue(timeStamp) + addValue;
        Value = Mathf.Clamp01(Value);

        TimeStampStart = timeStamp;
        TimeStampEnd = (TimeStampStart + (long)(CurrentMaxRecoverTime * RecoverTimeMultiplier * 1000 * Value));

        // Peak
        if (Value > PeakValue)
            PeakValue = Value;
    }

    public float GetCurrentValue(long timeStamp) {
        if (IsStand)
            return this.Value;

        long localTimeStampEnd = TimeStampEnd - TimeStampStart;
        if (localTimeStampEnd == 0)
            return 0f;

        float valueLinear = 1 - Mathf.Clamp01((timeStamp - TimeStampStart) / (float)localTimeStampEnd);
        return this.Value * valueLinear;
    }

    public float GetCurrentDamageAtTimeStamp(long timeStamp) {
        if (IsImmune)
            return 0f;

        ItemSEPoisoning item = Item as ItemSEPoisoning;
        if (item.StatusDamage == 0f)
            return 0f;

        return item.StatusDamage * GetCurrentValue(timeStamp);
    }

    public float GetCurrentDamageFactorAtTimeStamp(long timeStamp, float maxHealth) {
        if (IsImmune)
            return 0f;

        ItemSEPoisoning item = Item as ItemSEPoisoning;
        if (item.StatusDamageFactor == 0f)
            return 0f;

        return item.StatusDamageFactor * GetCurrentValue(timeStamp) * maxHealth;
    }

    public override bool IsImmobilized(long timeStamp) {
        ItemSEPoisoning item = Item as ItemSEPoisoning;
        if (item.ImmobilizedRange == Vector2.zero)
            return false;

        float value = GetCurrentValue(timeStamp);
        return value > item.ImmobilizedRange.x && value <= item.ImmobilizedRange.y;
    }

    public override float GetImmobilizedTime(long timeStamp) {
        ItemSEPoisoning item = Item as ItemSEPoisoning;
        float value = GetCurrentValue(timeStamp);

        return (value - item.ImmobilizedRange.x) * CurrentMaxRecoverTime * RecoverTimeMultiplier;
    }

    public void SetStand(long timeStamp, bool isStand) {
        if (isStand) {
            Value = GetCurrentValue(timeStamp);
            TimeStampStart = timeStamp;
            TimeStampEnd = TimeStampStart + (long)(CurrentMaxRecoverTime * RecoverTimeMultiplier * 1000 * Value);
        } else {
            TimeStampStart = timeStamp;
            TimeStampEnd = TimeStampStart + (long)(CurrentMaxRecoverTime * RecoverTimeMultiplier * 1000 * Value);
        }

        IsStand = isStand;
    }

    public override bool IsRecoverFinished(long timeStamp) {
        if (IsStand)
            return false;

        return timeStamp >= TimeStampEnd;
    }

    public override string GetName() {
        if (IsImmune) {
            return this.Item.Title + LanguageManager.GetEntryAndReplaceValues(
                PCT.DEF_VALUE_S, LanguageManager.GetEntry("status_se_immune_title"));
        } else if (IsStand) {
            return this.Item.Title + LanguageManager.GetEntryAndReplaceValues(
                PCT.DEF_VALUE_S, LanguageManager.GetEntry("status_se_inactive_title"));
        } else {
            return this.Item.Title + LanguageManager.GetEntryAndReplaceValues(
                PCT.DEF_VALUE_S, StatusManager.CreateSEStrengthStateMessage(State));
        }
    }

    public override float GetRecoverTime(long timeStamp) {
        if (IsStand) {
            timeStamp = TimeStampStart;
        }

        float recover = TimeStampEnd - timeStamp;
        recover /= 1000f;

        return recover < 0f ? 0f : recover;
    }

    public float GetWithdrawalChance() {
        if (HasWithdrawal)
            return 1f;

        ItemSEPoisoning item = (ItemSEPoisoning)Item;

        // If no peak value is reached, then there is no chance on withdrawal
        float nPeak = MathFunctions.Map0To1(PeakValue, item.ItemSEPoisoningFollowSE.PeakRange);
        if (nPeak == 0f)
            return 0f;

        // Otherwise find the chance on withdrawal within the peak value
        float nChance = MathFunctions.MapVectorBy(item.ItemSEPoisoningFollowSE.PeakProbability, nPeak);
        return nChance;
    }

    public float GetWithdrawalValue() {
        ItemSEPoisoning item = (ItemSEPoisoning)Item;
        float nPeak = MathFunctions.Map0To1(PeakValue, item.ItemSEPoisoningFollowSE.PeakRange);
        if (nPeak == 0f)
            return 0f;

        float nValue = MathFunctions.MapVectorBy(item.ItemSEPoisoningFollowSE.PeakValue, nPeak);
        return nValue;
    }

    public override float GetRequiredMedicatePoisoningValue(long timeStamp) {
        return GetCurrentValue(timeStamp);
    }

    public override void MedicatePoisoning(ref float medicateValue, long timeStamp) {
        float curValue = GetCurrentValue(timeStamp);

        float restValue = (curValue < medicateValue) ? curValue : medicateValue;
        curValue = Mathf.Clamp01(curValue - restValue);

        medicateValue -= restValue;
        if (medicateValue < 0f) {
            medicateValue = 0f;
        }

        Value = curValue;
        Value = Mathf.Clamp01(Value);

        TimeStampStart = timeStamp;
        TimeStampEnd = TimeStampStart + (long)(CurrentMaxRecoverTime * RecoverTimeMultiplier * 1000 * Value);
    }

    public override void UpdateHealingFactor(float healingFactor, ref float removedValue, long timeStamp) {
        if (!((ItemSEPoisoning)Item).IsReactingToHealingFactor)
            return;

        Value = GetCurrentValue(timeStamp);
        Value = Mathf.Clamp01(Value);

        CurrentMaxRecoverTime = CurrentMaxRecoverTime * healingFactor;

        TimeStampStart = timeStamp;
        TimeStampEnd = TimeStampStart + (long)(CurrentMaxRecoverTime * RecoverTimeMultiplier * 1000 * Value);
    }
}
