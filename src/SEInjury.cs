/*
 * Models one wound with two phases. While BLEEDING, the per-minute rate falls linearly from
 * BleedingDamagePerMinute to zero over BleedingTime milliseconds, and the bled amount is the area
 * under that line. In RECOVER, the wound Damage shrinks linearly to zero over TimeRecover from
 * TimeStampRecoverStart. Medicate and UpdateHealingFactor shorten or rescale the bleeding by
 * restarting its curve at the current time. They report the damage bled so far through
 * removedValue.
 */
using UnityEngine;

/**
 * SEInjury ist an Bleeding gebunden!
 * Blutungen setzen für eine bestimmte Zeit ein und stoppen danach.
 * Nach der Blutung startet die Wunde einen Heilprozess bis zum Perfekten Zustand.
 * 
 * Achtung die Blutung hat viel mehr einfluss, gerade weil die healthbar 
 * nicht im string angezeigt wird.
 **/

public class SEInjury : SEBase {
    public enum STATE { BLEEDING, RECOVER };

    /// <summary>
    /// A new instance starts in RECOVER, so Medicate and the medicate queries ignore it until State
    /// is set to BLEEDING.
    /// </summary>
    public STATE State = STATE.RECOVER;

    // Values
    public long TimeStampBleedingStart = 0;
    public long TimeStampRecoverStart = 0;

    public long TimeRecover = 0;

    public long BleedingTime = 0;
    public float BleedingDamagePerMinute = 0f;

    public float Damage = 0;

    public string BodyPartNameKey;

    public SEInjury() : base() { }

    public void Load(SaveSEInjury save) {
        LoadBase(save);

        TimeStampBleedingStart = save.TimeStampBleedingStart;
        TimeRecover = save.TimeRecover;
        TimeStampRecoverStart = save.TimeStampRecoverStart;
        BleedingTime = save.BleedingTime;
        BleedingDamagePerMinute = save.BleedingDamagePerMinute;
        Damage = save.Damage;
        BodyPartNameKey = save.BodyPartNameKey;
        State = save.State;
    }

    public SaveSEInjury Save() {
        SaveSEInjury save = new SaveSEInjury {
            TimeStampBleedingStart = TimeStampBleedingStart,
            TimeRecover = TimeRecover,
            TimeStampRecoverStart = TimeStampRecoverStart,
            BleedingTime = BleedingTime,
            BleedingDamagePerMinute = BleedingDamagePerMinute,
            Damage = Damage,
            BodyPartNameKey = BodyPartNameKey,
            State = State
        };
        SaveBase(save);
        return save;
    }

    public float GetBleedingDamageAtTimeStamp(long timeStamp) {
        long lTime = timeStamp - TimeStampBleedingStart;
        if (lTime > BleedingTime) {
            lTime = BleedingTime;
        }

        float seconds = lTime / 1000f;
        float ratioDamageOverTime = seconds / (BleedingTime / 1000f);

        float damagePerMinute = ratioDamageOverTime * BleedingDamagePerMinute;
        float rest = BleedingDamagePerMinute - damagePerMinute;

        // Trapezoid area between the starting rate and the current rate. With rate 10,
        // BleedingTime 60000 and 30000 ms elapsed, the decayed part is 5 and the current rate is
        // 5, giving 5*30/2 + 5*30 = 225.
        return ((damagePerMinute * seconds) / 2) + (rest * seconds);
    }

    public float GetWoundDamageAtTimeStamp(long timeStamp) {
        if (!IsRecover())
            return Damage;

        long uTimeStamp = timeStamp - TimeStampRecoverStart;
        // Example: Damage 20, TimeRecover 10000 and 2500 ms since recovery started leave 20 * 0.75
        // = 15. Past the window the value stays 0.
        float value = 1.0f - Mathf.Clamp01(uTimeStamp / (float)TimeRecover);

        return (Damage * value);
    }

    public float GetBleedingDamagePerMinuteAtTimeStamp(long timeStamp) {
        long lTime = timeStamp - TimeStampBleedingStart;
        if (lTime > BleedingTime) {
            lTime = BleedingTime;
        }

        float seconds = lTime / 1000f;

        // Current rate: with rate 10 and half of BleedingTime gone it is 5, and it stays 0 from
        // the end of the bleeding onward.
        return BleedingDamagePerMinute * (1 - (seconds / (BleedingTime / 1000f)));
    }

    public float GetRemainingBleedingTime(long timeStamp) {
        long remainTime = TimeStampBleedingStart + BleedingTime - timeStamp;
        if (remainTime < 0)
            remainTime = 0;

        return remainTime / 1000f;
    }

    public bool IsBleedingFinished(long timeStamp) {
        // Strict comparison, so the exact end timestamp still counts as bleeding.
        return TimeStampBleedingStart + BleedingTime < timeStamp;
    }

    public bool IsBleeding() {
        return State == STATE.BLEEDING;
    }

    public long GetBleedingFinishedTimeStamp() {
        return TimeStampBleedingStart + BleedingTime;
    }

    public void SetRecover(long timeStamp) {
        State = STATE.RECOVER;

        TimeStampRecoverStart = timeStamp;
    }

    public override bool IsRecover() {
        return this.State == STATE.RECOVER;
    }

    public override float GetRecoverTime(long timeStamp) {
        long remainTime = TimeStampRecoverStart + TimeRecover - timeStamp;
        if (remainTime < 0)
            remainTime = 0;

        return remainTime / 1000f;
    }

    public override bool IsRecoverFinished(long TimeStamp) {
        if (!IsRecover())
            return false;

        return (TimeStampRecoverStart + TimeRecover < TimeStamp);
    }

    public override string GetName() {
        return this.Item.Title +
            LanguageManager.GetEntryAndReplaceValues(
                PCT.DEF_VALUE_S, LanguageManager.GetEntry(BodyPartNameKey)
            );
    }

    private float GetFullBleedingDamageOverTimeSpan() {
        // Whole area under the falling rate line, half of start rate times duration. 60 s at rate
        // 10 gives 300, equal to GetBleedingDamageAtTimeStamp at the end of the bleeding.
        return (((BleedingTime / 1000f) * BleedingDamagePerMinute) / 2);
    }

    public float GetRemainingBleedingDamageMedicateAtTimeStamp(long timeStamp) {
        if (IsRecover()) {
            return 0f;
        }

        // Same remaining amount as GetRequiredMedicateValue, scaled by
        // StatusManager.MEDICATE_BLEEDING_MODIFIER.
        return (GetFullBleedingDamageOverTimeSpan() - GetBleedingDamageAtTimeStamp(timeStamp)) * StatusManager.MEDICATE_BLEEDING_MODIFIER;
    }

    public override float GetRequiredMedicateValue(long timeStamp) {
        if (IsRecover())
            return 0f;

        return GetFullBleedingDamageOverTimeSpan() - GetBleedingDamageAtTimeStamp(timeStamp);
    }

    public override void Medicate(ref float medicateValue, ref float removedValue, long timeStamp) {
        if (IsRecover())
            return;

        float requiredValue = GetRequiredMedicateValue(timeStamp);
        float rest = medicateValue > requiredValue ? requiredValue : medicateValue;
        medicateValue -= requiredValue;
        if (medicateValue < 0f) {
            medicateValue = 0f;
        }

        // rest equals requiredValue only when the medication covers everything still to bleed. In
        // that case the wound stops bleeding and starts recovering now.
        if (rest == requiredValue) {
            Log.Writeln(Log.INFO, "Bleeding healed");

            SetRecover(timeStamp);
            return;
        }

        // Share of the remaining bleeding that the medication covers. The damage bled so far goes
        // out through removedValue, because restarting TimeStampBleedingStart below makes
        // GetBleedingDamageAtTimeStamp count from zero again.
        float factor = rest / requiredValue;

        // Old damage
        removedValue = GetBleedingDamageAtTimeStamp(timeStamp);

        // Replace us with new values
        long uRemain = BleedingTime - (timeStamp - TimeStampBleedingStart);
        long calcdTime = (long)(uRemain * (1 - factor));
        // Example: rate 10, BleedingTime 60000, 30000 ms elapsed, required 75 and medicateValue 25
        // give factor 1/3 and calcdTime 20000. The new starting rate is read 10000 ms further
        // along the old line: 10 * (1 - 40/60) ≈ 3.33.
        float damage = GetBleedingDamagePerMinuteAtTimeStamp(timeStamp + (uRemain - calcdTime));

        TimeStampBleedingStart = timeStamp;
        BleedingTime = calcdTime;
        BleedingDamagePerMinute = damage;

        Log.Writeln(Log.INFO, "Bleeding healed partwise");
    }

    public override void UpdateHealingFactor(float healingFactor, ref float removedValue, long timeStamp) {
        // Get time remaining until recover / bleeding
        long remainingTime = 0;
        if (!IsRecover()) {
            // Recovery has not begun while bleeding, so the full TimeRecover is still ahead.
            remainingTime = TimeRecover;
        } else {
            remainingTime = TimeStampRecoverStart + TimeRecover - timeStamp;
        }

        // Set new wound dmg and remaining damage values (reset)
        Damage = GetWoundDamageAtTimeStamp(timeStamp);

        // Set new recover time
        TimeRecover = (long)(remainingTime * healingFactor);
        // Damage was just frozen at its current wound value, so restarting the clock here
        // continues recovery from the present level instead of jumping back to the original
        // damage.
        TimeStampRecoverStart = timeStamp;

        // A recovering wound has no bleeding left to rescale.
        if (IsRecover())
            return;

        // Set new remaining bleeding damage
        removedValue = GetBleedingDamageAtTimeStamp(timeStamp);

        // Set new remaining bleeding time
        long leftTime = BleedingTime - (timeStamp - TimeStampBleedingStart);
        // Example: 30000 ms of bleeding left and healingFactor 0.5 give 15000 ms.
        long newTime = (long)(leftTime * healingFactor);

        // Set bleeding damage (only affects bleeding in the future)
        float newBleedingPerMinute = GetBleedingDamagePerMinuteAtTimeStamp(timeStamp);

        // The curve restarts now from the current rate, so the same starting rate now runs over
        // the rescaled time.
        TimeStampBleedingStart = timeStamp;
        BleedingTime = newTime;
        BleedingDamagePerMinute = newBleedingPerMinute;
    }
}
