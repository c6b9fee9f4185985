/*
 * Tracks nutrition as minutes of food left. AchievedValue is the stored amount at TimeStampStart,
 * and FinalValue is that amount minus one unit per 1000 ms elapsed since then, clamped to
 * 0..MaxValue. Server updates rebase the stored amount and start time, and also count repeated
 * eats at the maximum. Every hunger, zero and immobilized query reads FinalValue, so
 * UpdateStatusFoodController must run before them to reflect the current time.
 */
using System;
using UnityEngine;

/// <summary>
/// Status for Nutrition: 2880 min underfed, 4200 min force food schedule, 4320 min overstuffed
/// </summary>
[Serializable]
public class StatusFoodController
{
    public int LastChangeStateSE;
    public int LastChangeStateSM;
    public float AchievedValue; //in minutes
    public float FinalValue;
    
    /// <summary>
    /// 3 * 24 * 60 = 4320. Init starts the creature here, and FinalValue never exceeds it.
    /// </summary>
    [SerializeField]
    public float MaxValue = 3 * 24 * 60;
    /// <summary>
    /// 2 * 24 * 60 = 2880. It is the lower end of the mapped 0..1 hunger scale and the upper end of
    /// the under-fed scale.
    /// </summary>
    [SerializeField]
    public float UnderFoodValue = 2 * 24 * 60; //Static
    [SerializeField]
    public float ValueFoodSchedule = 2 * 24 * 60 + 22 * 60; //Static
    /// <summary>
    /// FinalValue between 600 and 840, inclusive, counts as immobilized.
    /// </summary>
    [SerializeField]
    public Vector2Int ImmobilizedSpan = new Vector2Int(10 * 60, 14 * 60);

    public long TimeStampStart;
    public CreatureStatusController StatusController;

    /// <summary>
    /// Compared with a delta in seconds, so two full eats less than 150 s apart extend the streak.
    /// </summary>
    public float OverEatTime = 150;
    private int OverEatCountTrigger = 5;
    public long TimeStampOverEat;
    public int OverEatCount;
    
    public StatusFoodController() { }

    public void Init(CreatureStatusController statusController, long timeStamp)
    {
        StatusController = statusController;
        TimeStampStart = timeStamp;
        AchievedValue = MaxValue;
    }

    #region Save/Load
    public void Load(SaveStatusFoodController save)
    {
        AchievedValue = save.AchievedValue;
        FinalValue = save.FinalValue;
        TimeStampStart = save.TimeStampStart;
        LastChangeStateSE = save.LastChangeStateSE;
        LastChangeStateSM = save.LastChangeStateSM;
        TimeStampOverEat = save.TimeStampOverEat;
        OverEatCount = save.OverEatCount;
    }

    public SaveStatusFoodController Save()
    {
        return new SaveStatusFoodController()
        {
            AchievedValue = AchievedValue,
            FinalValue = FinalValue,
            TimeStampStart = TimeStampStart,
            LastChangeStateSE = LastChangeStateSE,
            LastChangeStateSM = LastChangeStateSM,
            OverEatCount = OverEatCount,
            TimeStampOverEat = TimeStampOverEat
        };
    }
    #endregion

    #region Food

    /// <summary>
    /// Hat die Food-Klasse die Aufgabe, die Essmenge des Creatures zu ändern und diesen Wert passend auszugeben.
    /// Der Wert sinkt pro Minute 1 und wenn Nahrung konsumiert wird, steigt er um die entsprechende Menge.
    /// Aus dem Wert werden verschiedene Essenzustände abgeleitet
    /// </summary>
    public void UpdateStatusFoodController(long timeStamp)
    {
        // Example: AchievedValue 4320 with 60000 ms elapsed gives 4320 - 60 = 4260.
        FinalValue = GetCurrentValue(timeStamp) + AchievedValue;
        FinalValue = Mathf.Clamp(FinalValue, 0, MaxValue);
    }

    private float GetCurrentValue(long timeStamp)
    {
        long deltaTime = timeStamp - TimeStampStart;

        float value = 0;
        value = -(deltaTime / 1000f);

        return value;
    }

    /// <summary>
    /// Eat Value from Server
    /// </summary>
    public void UpdateFromServer(long timeStamp, float newValue)
    {
        AchievedValue = newValue;
        AchievedValue = Mathf.Clamp(AchievedValue, 0, MaxValue);

        // The stored amount now counts from the packet's time, but FinalValue is evaluated at
        // current game time, so any delay since the packet already shows up as a drop.
        TimeStampStart = timeStamp;
        UpdateStatusFoodController(NTTimeManager.NTTimeGame);

        // Tests the unclamped newValue. Reaching the maximum within 150 s of the previous full eat
        // adds to the streak; a longer gap restarts it at 1. Any update below the maximum also
        // resets it to 1, so only five consecutive quick full eats satisfy IsOverEat.
        if (newValue >= MaxValue)
        {
            float deltaOverEat = (timeStamp - TimeStampOverEat) / 1000f;
            if (deltaOverEat < OverEatTime)
            {
                OverEatCount++;
            }
            else
            {
                OverEatCount = 1;
            }
            TimeStampOverEat = timeStamp;
        }
        else
        {
            OverEatCount = 1;
        }
    }

    /// <summary>
    /// Gibt zurück ob das Tier satt gefressen ist
    /// </summary>
    public bool IsOverEat()
    {
        return OverEatCount >= OverEatCountTrigger;
    }

    /// <summary>
    /// Ist Tier-Hunger wert erreicht
    /// </summary>
    public bool IsHungryAnimalFeed()
    {
        // Each hunger test compares the mapped 2880..4320 value with a fraction: 49/50 for feeding
        // animals, 1/2 for animals and immobilization, 1/20 for NPCs.
        return GetRightMappedValue01() <= (float)49/50;
    }

    public bool IsHungryAnimal()
    {
        return GetRightMappedValue01() <= (float)1 / 2;
    }

    /// <summary>
    /// Ist Agent-Hunger wert erreicht
    /// </summary>
    public bool IsHungryNpc()
    {
        return GetRightMappedValue01() <= (float)1 / 20;
    }


    //SEHungry
    public bool IsHungryImmobilized()
    {
        return GetRightMappedValue01() <= (float)1 / 2;
    }

    public bool IsHungryIgnoreForbid()
    {
        // Compares the raw minutes, true below 2880.
        return FinalValue < UnderFoodValue;
    }

    public bool IsZero()
    {
        // Exact equality works here because the clamp in UpdateStatusFoodController stores exactly
        // 0 once food runs out.
        return FinalValue == 0f;
    }
    #endregion

    #region Values
    public float GetRightMappedValue01()
    {
        return MathFunctions.Map0To1(FinalValue, UnderFoodValue, MaxValue);
    }

    public float GetUnderFoodValue01()
    {
        return MathFunctions.Map0To1(FinalValue, 0, UnderFoodValue);
    }
    #endregion

    #region Immobilized
    public bool IsImmobilized()
    {
        return (FinalValue >= ImmobilizedSpan.x) && (FinalValue <= ImmobilizedSpan.y);
    }

    public float GetImmobilizedTime()
    {
        // Gives minutes above 600, negative when FinalValue is below the span.
        return FinalValue - ImmobilizedSpan.x;
    }
    #endregion

    public bool IsValueLower(float value)
    {
        return FinalValue < value;
    }
}
