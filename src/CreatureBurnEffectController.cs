/*
 * Records a burn overlay's alpha from a value the caller passes to each Update, keeping the
 * previous call's value beside it; Load and Save copy both fields.
 */
using UnityEngine;

public class CreatureBurnEffectController
{
    public float LastAlphaValue;
    public float CurrentAlphaValue;

    public CreatureBurnEffectController()
    {
        
    }

    public void Load(SaveCreatureBurnEffectController save)
    {
        LastAlphaValue = save.LastAlphaValue;
        CurrentAlphaValue = save.CurrentAlphaValue;
    }

    public SaveCreatureBurnEffectController Save()
    {
        return new SaveCreatureBurnEffectController()
        {
            LastAlphaValue = LastAlphaValue,
            CurrentAlphaValue = CurrentAlphaValue,
        };
    }

    public void Update(float alphaValue)
    {
        // Out-of-range input is clamped, e.g. 1.4 becomes 1 and -0.2 becomes 0.
        alphaValue = Mathf.Clamp01(alphaValue);
        LastAlphaValue = CurrentAlphaValue;
        CurrentAlphaValue = alphaValue;
    }
}
