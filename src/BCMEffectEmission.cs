/*
 * Sets the emission color of a per-instance copy of a material to a grey level taken from an
 * up/down timer that is switched on and off with the in-use flag. Init copies the material, links
 * the copy to the component's transparency controller and starts it dark, and DestroyAll destroys
 * the copy. Load restores the timer and applies its value at once.
 */
using System.Xml.Serialization;
using UnityEngine;

public class BCMEffectEmission : BCMEffectBase
{
    [SerializeField]
    public Material MaterialEmissionNormal;

    [SerializeField]
    private NTTimerUpDown ntTimer = new NTTimerUpDown(1f, 1f, NTTimerUpDown.MODE.NULL);

    public BCMEffectEmission()
    {
    }

    #region Init

    public override void Init(BCM bcm)
    {
        base.Init(bcm);
        // Working on the copy keeps the color changes on this component instead of on the shared
        // asset.
        MaterialEmissionNormal = new Material(MaterialEmissionNormal);
        bcm.buildComponent.BuildComponentTransparentConroller.LinkEmission(MaterialEmissionNormal);
        SetEmission(0f);
    }

    #endregion Init
    #region Load and Save 

    public void Load(SaveBCMEffectEmission save)
    {
        Load(save as SaveBCMEffectBase);
        this.ntTimer.Load(save.SaveNTTimer);
        UpdateAction(this.ntTimer.GetCurrentValue());
    }

    public SaveBCMEffectEmission Save()
    {
        SaveBCMEffectEmission save = new SaveBCMEffectEmission()
        {
             SaveNTTimer = this.ntTimer.Save()
        };
        Save(save as SaveBCMEffectBase);
        return save;
    }

    #endregion Load and Save
    #region Update

    public override void SetInUse(bool isInUse)
    {
        base.SetInUse(isInUse);
        this.ntTimer.SetOnOff(IsInUse);
    }

    public override void SetSpeed(float speed)
    {
        base.SetSpeed(speed);
    }

    private void SetEmission(float factor)
    {
        Color color = new Color(factor, factor, factor, 1f);
        MaterialEmissionNormal.SetColor("_EmissionColor", color);
    }

    private void Update()
    {
        float currentValue = this.ntTimer.GetCurrentValue();
        this.ntTimer.Update(false);
        float newValue = this.ntTimer.GetCurrentValue();
        // Skips the material write only when the value is unchanged and already at rest, that is 0
        // while off or 1 while on. A value that stays the same between those ends is still written
        // every frame.
        if (currentValue == newValue)
        {
            if ((newValue == 0f && !IsInUse) ||
                (newValue == 1L && IsInUse))
            {
                return;
            }
        }
        UpdateAction(newValue);
    }

    private void UpdateAction(float speed)
    {
        SetEmission(speed);
    }

    #endregion Update
    #region Destroy

    public override void DestroyAll()
    {
        if (MaterialEmissionNormal != null)
        { 
            Destroy(MaterialEmissionNormal);
        }
        base.DestroyAll();
    }

    #endregion Destroy
}
