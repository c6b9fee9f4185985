using System;
using UnityEngine;

[Serializable]
public class StatusSleepController
{
    public int LastChangeStateSE;
    public int LastChangeStateSM;
    public float AchievedValue; //in minutes
    public float FinalValue;

    [SerializeField]
    public float RecoverFactor = 4; //in minutes, how much is recovered in every minute
    [SerializeField]
    public float OverSleepMaxMultiplier = 4;
    [SerializeField]
    public float MaxValue = 52 * 60; //transportable heruntersetzen
    [SerializeField]
    public float OverSleepValue = 2 * 24 * 60; //Static
    [SerializeField]
    public float UnderSleepValue = 24 * 60; //Static
    [SerializeField]
    public float SleepForceSchedule = 24 * 60 + 20 * 60; //Static
    [SerializeField]
    public float SleepForceWant = 1 * 24 * 60; //Static
    [SerializeField]
    public float SleepForceUntil = (float)1.5 * 24 * 60; //Static

    public long TimeStampStart;
    public bool IsRecovering;
    public CreatureStatusController StatusController;

    public StatusSleepController() { }

    public void Init(CreatureStatusController statusController, long timeStamp)
    {
        // Must run before the first update so the clamp uses the derived maximum.
        MaxValue = OverSleepValue + RecoverFactor * 60 * OverSleepMaxMultiplier;
        StatusController = statusController;
        AchievedValue = OverSleepValue;
        TimeStampStart = timeStamp;
        UpdateStatusSleepController(NTTimeManager.NTTimeGame);
    }

    #region Save/Load
    public void Load(SaveStatusSleepController save)
    {
        AchievedValue = save.AchievedValue;
        FinalValue = save.FinalValue;
        TimeStampStart = save.TimeStampStart;
        IsRecovering = save.IsRecovering;
        LastChangeStateSE = save.LastChangeStateSE;
        LastChangeStateSM = save.LastChangeStateSM;
    }

    public SaveStatusSleepController Save()
    {
        return new SaveStatusSleepController()
        {
            AchievedValue = AchievedValue,
            FinalValue = FinalValue,
            TimeStampStart = TimeStampStart,
            IsRecovering = IsRecovering,
            LastChangeStateSE = LastChangeStateSE,
            LastChangeStateSM = LastChangeStateSM
        };
    }
    #endregion

    #region Sleep

    /// <summary>
    /// Hat die Sleep-Klasse die Aufgabe, den Schlafstatus des Creatures zu ändern und diesen Wert passend zu den Zuständen auszugeben.
    /// Der Wert sinkt pro Minute 1 und wenn Schlaf genommen wird, steigt er um die entsprechende Menge.
    /// Aus dem Wert werden verschiedene Schlafzustände abgeleitet und auch pro Minute passend nach Bedarf gerechnet.
    /// </summary>
    public void UpdateStatusSleepController(long timeStamp)
    {
        FinalValue = GetCurrentValue(timeStamp) + AchievedValue;
        FinalValue = Mathf.Clamp(FinalValue, 0, MaxValue);
    }

    public void SetRecovering(long timeStamp, bool isRecover)
    {
        // Adds the time since the last switch before changing mode, so earlier sleep or waking is
        // not lost. It is held at OverSleepValue, not MaxValue, so extra sleep above 2880
        // disappears on the next switch.
        AchievedValue += GetCurrentValue(timeStamp);
        AchievedValue = Mathf.Clamp(AchievedValue, 0, OverSleepValue);
        IsRecovering = isRecover;
        TimeStampStart = timeStamp;
        UpdateStatusSleepController(NTTimeManager.NTTimeGame);
    }

    private float GetCurrentValue(long timeStamp)
    {
        long deltaTime = timeStamp - TimeStampStart;
        
        float value = 0;
        if (IsRecovering)
        {
            // Example: 60 s of sleep with factor 4 gives +240.
            value = (deltaTime / 1000f) * RecoverFactor;
        }
        else
        {
            value = -(deltaTime / 1000f);
        }
        
        return value;
    }
    #endregion

    #region Values
    /// <summary>
    /// Gibt den tatsächlichen Schlafzustand zurück, übersetzt auf die Skala zwischen Unterschlaf und Überschlaf auf einer Skala von 0 bis 1.
    /// Min (0) = gerade Unterschlaf
    /// Max (1) = gerade Überschlaf
    /// </summary>
    public float GetRightMappedValue01()
    {
        // 0 at 1440 minutes (under-sleep), 1 at 2880 (over-sleep).
        return MathFunctions.Map0To1(FinalValue, UnderSleepValue, OverSleepValue);
    }

    public float GetUnderSleepValue01()
    {
        return MathFunctions.Map0To1(FinalValue, 0, UnderSleepValue);
    }

    public float GetOverSleepValue01()
    {
        // Between over-sleep and the maximum: 0 at 2880, 1 at 3840.
        return MathFunctions.Map0To1(FinalValue, OverSleepValue, MaxValue);
    }

    public bool IsMaxValue()
    {
        // Exact compare works because the clamp sets the value to exactly MaxValue.
        return FinalValue == MaxValue;
    }
    #endregion

    public bool IsValueLower(float value)
    {
        return FinalValue < value;
    }

    #region MonoBehaviour Channel
    public bool IsSleeping()
    {
        return IsRecovering;
    }
    #endregion
}
