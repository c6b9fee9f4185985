/*
 * Keeps how much of a corpse remains as an integer out of MaxValue, plus running totals of what
 * was taken by eating, explosion and acid, and formats these as percentages. Init stores the
 * owning status controller and fills the limits and consume settings from the creature's corpse
 * info. Load restores the saved amounts, or falls back to those same item values for a save not
 * marked as initialised.
 */
using TMPro;
using UnityEngine;
using System;



[Serializable]
public class StatusCorpseController 
{
    public CreatureStatusController StatusController;

    public int MaxValue = 100;
    public int CurrentValue = 100;

    public long TimeStampLastConsumed;

    public int ValueEatenTakenByEat;
    public int ValueEatenTakenByExplosion;
    public int ValueEatenTakenByAcid;

    public float TimeConsume = 30;
    public float ConsumeValue = 2400;
    public int ConsumeValueEatan = 30;

    public StatusCorpseController() { }

    public void Init(CreatureStatusController statusController)
    {
        StatusController = statusController;
        // Requires ReferencedObject to be a Creature with corpse info, since the casts below
        // dereference it directly.
        InitFromPSI();
    }

    private void InitFromPSI()
    {
        //populate from lib
        MaxValue = (StatusController.ReferencedObject as Creature).ItemCreature.PSICreatureCorspeInfo.MaxValue;
        CurrentValue = MaxValue;

        TimeConsume = (StatusController.ReferencedObject as Creature).ItemCreature.PSICreatureCorspeInfo.TimeConsume;
        ConsumeValue = (StatusController.ReferencedObject as Creature).ItemCreature.PSICreatureCorspeInfo.ConsumeValue;
        ConsumeValueEatan = (StatusController.ReferencedObject as Creature).ItemCreature.PSICreatureCorspeInfo.ConsumeValueEatan;
    }

    public void Load(SaveStatusCorpseController save)
    {
        // This branch calls InitFromPSI, which needs StatusController, so Init must run before
        // Load.
        if(save.IsInit == false)
        {
            InitFromPSI();
            return;
        }

        // TimeConsume, ConsumeValue and ConsumeValueEatan are not saved; they keep whatever Init
        // or the field defaults set.
        MaxValue = save.MaxValue;
        CurrentValue = save.CurrentValue;

        TimeStampLastConsumed = save.TimeStampLastConsumed;
        ValueEatenTakenByEat = save.ValueEatenTakenByEat;
        ValueEatenTakenByExplosion = save.ValueEatenTakenByExplosion;
        ValueEatenTakenByAcid = save.ValueEatenTakenByAcid;

    }

    public SaveStatusCorpseController Save()
    {
        SaveStatusCorpseController save = new SaveStatusCorpseController();
        save.IsInit = true;

        save.MaxValue = MaxValue;
        save.CurrentValue = CurrentValue;
        save.TimeStampLastConsumed = TimeStampLastConsumed;
        save.ValueEatenTakenByEat = ValueEatenTakenByEat;
        save.ValueEatenTakenByExplosion = ValueEatenTakenByExplosion;
        save.ValueEatenTakenByAcid = ValueEatenTakenByAcid;
        return save;
    }

    public float GetValue01()
    {
        // The float cast avoids integer division; e.g. 37 of 120 gives about 0.308, which
        // GetValueLeftPercent shows as "30.8%".
        return Mathf.Clamp01(CurrentValue / (float)MaxValue);
    }

    public string GetValueLeftPercent()
    {
        return (GetValue01() * 100.0f).ToString("0.#") + "%";
    }

    public string GetValueTakenEatPercent()
    {
        // Share of MaxValue removed by eating, with a minus sign: 25 of 100 gives "-25%" and 1 of
        // 300 gives "-0.33%". The decimal separator follows the current culture.
        return "-" + ((ValueEatenTakenByEat / (float)MaxValue) * 100.0f).ToString("0.##") + "%";
    }

    public string GetValueTakenExplosionPercent()
    {
        return "-" + ((ValueEatenTakenByExplosion / (float)MaxValue) * 100.0f).ToString("0.##") + "%";
    }

    public string GetValueTakenAcidPercent()
    {
        return "-" + ((ValueEatenTakenByAcid / (float)MaxValue) * 100.0f).ToString("0.##") + "%";
    }

}
