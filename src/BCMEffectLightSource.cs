/*
 * Makes a set of lights flicker while in use. Each frame the intensity is the flicker curve
 * sampled at a looping timer's time, times ItensityModifier, times the value of an up/down timer
 * switched with the in-use flag. The lights are enabled only while that value is nonzero, and are
 * toggled only when lastState changes. Init switches them off, and Load restores both timers and
 * lastState and applies them at once.
 */
using System.Collections.Generic;
using System.Xml.Serialization;
using UnityEngine;

public class BCMEffectLightSource : BCMEffectBase
{
    [SerializeField]
    private List<Light> lights;
    [SerializeField]
    public AnimationCurve AnimationCurveFlicker;

    private bool isLightOn;
    /// <summary>
    /// The enabled state last applied; it is saved so that Load can set the lights without waiting
    /// for a change.
    /// </summary>
    private bool lastState;

    [SerializeField]
    public float ItensityModifier = 0.7f;

    [SerializeField]
    private NTTimerLoop ntTimerLoop = new NTTimerLoop();
    [SerializeField]
    private NTTimerUpDown ntTimerUpDown = new NTTimerUpDown(1f, 1f, NTTimerUpDown.MODE.NULL);

    public BCMEffectLightSource() : base()
    {
    }

    #region Init
    public override void Init(BCM bcm)
    {
        base.Init(bcm);
        SetLightsEnabled(false);
    }

    #endregion Init
    #region Load and Save 

    public void Load(SaveBCMEffectLightSource save)
    {
        Load(save as SaveBCMEffectBase);
        this.ntTimerLoop.Load(save.SaveNTTimerLoop);
        this.ntTimerUpDown.Load(save.SaveNTTimerUpDown);
        lastState = save.LastState;
        SetLightsEnabled(lastState);
        this.UpdateAction(ntTimerUpDown.GetCurrentValue());
    }

    public SaveBCMEffectLightSource Save()
    {
        SaveBCMEffectLightSource save = new SaveBCMEffectLightSource()
        {
            SaveNTTimerLoop = this.ntTimerLoop.Save(),
            SaveNTTimerUpDown = ntTimerUpDown.Save(),
            LastState = lastState
        };
        Save(save as SaveBCMEffectBase);
        return save;
    }

    #endregion Load and Save
    #region Update

    public override void SetInUse(bool isInUse)
    {
        base.SetInUse(isInUse);
        this.ntTimerUpDown.SetOnOff(IsInUse);
    }

    public override void SetSpeed(float speed)
    {
        base.SetSpeed(speed);
    }

    private void Update()
    {
        ntTimerUpDown.Update(true);

        float newTimerValue = ntTimerUpDown.GetCurrentValue();

        // Any nonzero timer value, even one between 0 and 1, counts as on.
        bool state = (newTimerValue != 0f);

        ntTimerLoop.Update();

        UpdateAction(newTimerValue);

        if (lastState != state)
        {
            lastState = state;
            SetLightsEnabled(lastState);
        }
    }

    private void UpdateAction(float speedFactor)
    {
        foreach (Light light in lights)
        {
            // Example: a curve value of 1, a modifier of 0.7 and a timer value of 0.5 give an
            // intensity of 0.35.
            light.intensity = this.AnimationCurveFlicker.Evaluate(this.ntTimerLoop.CurrentTime) * ItensityModifier * speedFactor;
        }
    }

    private void SetLightsEnabled(bool isEnabled)
    {
        foreach (Light light in lights)
        {
            light.enabled = isEnabled;
        }
    }
        
    #endregion Update
}
