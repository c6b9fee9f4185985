/*
 * Aggregates the bleeding of the SEInjury objects registered on it and lets that bleeding fade
 * after the last one is gone. Injuries call AddSEInjury and RemoveSEInjury. On removal, an
 * injury's bled damage moves into BleedingDamageRemaining. Once no injury is active the state
 * switches to RECOVER, and that pool shrinks linearly to zero over TimeRecover milliseconds. Speed
 * and time queries read the active injuries directly, while total damage adds BleedingDamageSEs to
 * what is left of the pool.
 */
using System.Collections.Generic;
using UnityEngine;

/**
 * SEBleeding besteht immer aus einzelnen SEInjuries!
 * Schaden muss stetig verteilt sein!
 * Mehrere Blutungen ergeben mehrere Hp-Verluste / Sek!
 * Dabei wird die Bewertungsfunktion genutzt.
 **/
public class SEBleeding : SEBase {
    /// <summary>
    /// NULL is only the initial and cleared state. BLEEDING is set whenever an injury is added, and
    /// RECOVER when the active list becomes empty.
    /// </summary>
    public enum STATE { NULL, BLEEDING, RECOVER };

    public STATE State = STATE.NULL;

    public long TimeStampRecoverStart = 0;
    public long TimeRecover = 0;

    /// <summary>
    /// Divisor used when RemoveSEInjury derives TimeRecover from the pool; it is saved under the
    /// name BleedingRecoverPerMinute.
    /// </summary>
    public float RecoverFactor = 0.5f;

    public float BleedingDamageSEs = 0f;
    public float BleedingDamageRemaining = 0f;

    public List<SEInjury> SEInjuriesActive = new List<SEInjury>();

    public SEBleeding() : base() { }

    public void Load(CreatureStatusController statusController, SaveSEBleeding save) {
        LoadBase(save);

        TimeStampRecoverStart = save.TimeStampRecoverStart;
        TimeRecover = save.TimeRecover;
        BleedingDamageSEs = save.BleedingDamageSEs;
        BleedingDamageRemaining = save.BleedingDamageRemaining;
        RecoverFactor = save.BleedingRecoverPerMinute;
        State = save.State;

        // Injuries are resolved by ID from statusController.SEs, so they must already be loaded
        // there. An ID that maps to another effect type fails the cast.
        foreach (int uID in save.SEInjuriesActive) {
            SEInjuriesActive.Add((SEInjury)statusController.SEs[uID]);
        }
    }

    public SaveSEBleeding Save() {
        SaveSEBleeding save = new SaveSEBleeding {
            TimeStampRecoverStart = TimeStampRecoverStart,
            TimeRecover = TimeRecover,
            BleedingDamageSEs = BleedingDamageSEs,
            BleedingDamageRemaining = BleedingDamageRemaining,
            BleedingRecoverPerMinute = RecoverFactor,
            State = State
        };

        foreach (SEInjury se in SEInjuriesActive) {
            save.SEInjuriesActive.Add(se.ID);
        }

        SaveBase(save);

        return save;
    }

    public override void Clear() {
        base.Clear();

        TimeStampRecoverStart = -1;
        BleedingDamageSEs = 0f;
        BleedingDamageRemaining = 0f;
        SEInjuriesActive.Clear();
        State = STATE.NULL;
    }

    public void AddSEInjury(SEInjury se, long timeStamp) { // Called by SEInjury
        SEInjuriesActive.Add(se);

        // Banks the recovery made so far. GetDamageRecovered returns zero once the state is
        // BLEEDING, so without this step a partial recovery would be lost.
        BleedingDamageRemaining -= GetDamageRecovered(timeStamp);
        State = STATE.BLEEDING;
        // -1 marks that no recovery is running; the next removal that empties the list restarts
        // it.
        TimeStampRecoverStart = -1;
    }

    public void RemoveSEInjury(SEInjury se, long timeStamp) { // Called by SEInjury
        if (!SEInjuriesActive.Contains(se))
            return;

        SEInjuriesActive.Remove(se);
        // The injury's bled damage joins the pool, which is what the recovery phase later works
        // off.
        BleedingDamageRemaining += se.GetBleedingDamageAtTimeStamp(timeStamp); ;

        if (SEInjuriesActive.Count == 0) {
            State = STATE.RECOVER;
        }

        if (IsRecover()) {
            TimeStampRecoverStart = timeStamp;
            // Example: a pool of 30 with RecoverFactor 0.5 gives 30 / 0.5 * 1000 = 60000 ms of
            // recovery.
            TimeRecover = (long)((BleedingDamageRemaining) / RecoverFactor * 1000);
        }
    }

    public void RemoveSEInjuryDamage(float damage) {
        BleedingDamageRemaining += damage;
    }

    public void AddDirectSEInjuryDamage(float damage) {
        BleedingDamageRemaining += damage;
    }

    /// <summary>
    /// Linear share of the pool already recovered. With TimeRecover 60000 and 15000 ms elapsed, the
    /// ratio is 0.25 and a pool of 30 yields 7.5. Elapsed time is capped at TimeRecover, so the
    /// share never exceeds the whole pool.
    /// </summary>
    private float GetDamageRecovered(long timeStamp) {
        if (!IsRecover())
            return 0f;

        // Get amount of damage that actually got recovered
        long uTimeStamp = timeStamp - TimeStampRecoverStart;
        if (uTimeStamp > TimeRecover)
            uTimeStamp = TimeRecover;

        float uTimeRatio = 0f;
        // With TimeRecover 0 the ratio stays 0, so nothing counts as recovered.
        if (TimeRecover != 0)
            uTimeRatio = (float)uTimeStamp / (float)TimeRecover;

        return (BleedingDamageRemaining * uTimeRatio);
    }

    private float GetDamageRemaining(long timeStamp) {
        return Mathf.Clamp(BleedingDamageRemaining - GetDamageRecovered(timeStamp), 0f, float.MaxValue);
    }

    public float GetTotalBleedDamage(long timeStamp) {
        // The NULL state reports 0 whatever the stored amounts are.
        if (this.IsNull())
            return 0f;

        return (BleedingDamageSEs + GetDamageRemaining(timeStamp));
    }

    public float GetTotalBleedSpeed(long timeStamp) {
        float total = 0f;
        foreach (SEInjury se in SEInjuriesActive) {
            total += se.GetBleedingDamagePerMinuteAtTimeStamp(timeStamp);
        }

        return total;
    }

    /// <summary>
    /// Injuries bleed in parallel, so the overall bleeding lasts as long as the longest remaining
    /// one. An empty list gives 0.
    /// </summary>
    public float GetTotalBleedTime(long timeStamp) {
        float longestBleedTime = 0f;
        foreach (SEInjury se in SEInjuriesActive) {
            if (se.GetRemainingBleedingTime(timeStamp) > longestBleedTime)
                longestBleedTime = se.GetRemainingBleedingTime(timeStamp);
        }

        return longestBleedTime;
    }

    public bool IsNull() {
        return State == STATE.NULL;
    }

    public override bool IsRecover() {
        return State == STATE.RECOVER;
    }

    public override bool IsRecoverFinished(long timeStamp) {
        return (IsRecover() && GetDamageRemaining(timeStamp) <= 0);
    }

    public override float GetRecoverTime(long timeStamp) {
        long remainTime = TimeStampRecoverStart + TimeRecover - timeStamp;
        if (remainTime < 0)
            remainTime = 0;

        return remainTime / 1000f;
    }
}
