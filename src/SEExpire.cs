/*
 * Time-based effect whose strength is the fraction of its recovery window still remaining.
 * Strength runs from 1 at TimeStampStart to 0 at TimeStampStart + TimeRecover. AddValue and
 * UpdateHealingFactor rebuild that window from the current strength. Both then recompute the State
 * used in the displayed name.
 */
using UnityEngine;

/**
 * Expire SEs can be recoverd until they are of value 0.
 * Examples: Eat
 **/
public class SEExpire : SEBase {
    public long TimeStampStart = 0;
    public long TimeRecover = 0;
    public int State = 0;

    public SEExpire() : base() { }

    public void Load(SaveSEExpire save) {
        LoadBase(save);

        this.TimeStampStart = save.TimeStampStart;
        this.TimeRecover = save.TimeRecover;
        this.State = save.State;
    }

    public SaveSEExpire Save() {
        SaveSEExpire save = new SaveSEExpire {
            TimeStampStart = TimeStampStart,
            TimeRecover = TimeRecover,
            State = State
        };
        SaveBase(save);
        return save;
    }

    public void AddValue(float value, float healingFactor, long timeStamp) {
        float curEValue = GetEffectValue01(timeStamp);
        curEValue = Mathf.Clamp01(curEValue + value);

        long curTime = TimeStampStart + TimeRecover - timeStamp;

        TimeStampStart = timeStamp;
        // Example: with a window from 0 to 10000, strength at 5000 is 0.5. Adding 0.25 gives 0.75,
        // so with healingFactor 1 the new window is 5000 * 0.75 = 3750 ms starting now.
        TimeRecover = (long)(curTime * curEValue * healingFactor);

        RecaluclateState(timeStamp);
    }

    public float GetEffectValue01(long timeStamp) {
        return Mathf.Clamp01((TimeStampStart + TimeRecover - timeStamp) / (float)TimeRecover);
    }

    public void RecaluclateState(long timeStamp) {
        // Truncation gives 0 below 1/3, 1 below 2/3, 2 below 1, and 3 only at full strength.
        State = (int)(3 * GetEffectValue01(timeStamp));
    }

    public override float GetRecoverTime(long timeStamp) {
        long remaining = (TimeStampStart + TimeRecover) - timeStamp;
        if (remaining < 0) {
            remaining = 0;
        }
        return remaining / 1000f;
    }

    public override bool IsRecoverFinished(long timeStamp) {
        return GetRecoverTime(timeStamp) <= 0f;
    }

    public override string GetName() {
        return this.Item.Title + LanguageManager.GetEntryAndReplaceValues(
            PCT.DEF_VALUE_S, StatusManager.CreateSEStrengthStateMessage(State));
    }

    public override void UpdateHealingFactor(float healingFactor, ref float removedValue, long timeStamp) {
        float curEValue = GetEffectValue01(timeStamp);
        long newRecover = (long)(TimeRecover * healingFactor);

        // Moves the start so the current strength is kept. With TimeRecover 10000, strength 0.5
        // and factor 2, newRecover is 20000 and the start lands 10000 ms in the past, leaving
        // 10000 of 20000 ms, again 0.5.
        TimeStampStart = timeStamp + (long)(newRecover * curEValue) - newRecover;
        TimeRecover = newRecover;

        RecaluclateState(timeStamp);
    }
}
