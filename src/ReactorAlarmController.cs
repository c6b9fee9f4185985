/*
 * Switches a reactor's two alarms, a normal one and a fast one, by toggling the effects that the
 * owning component's BCM finds under ID 1 and ID 2; the normal alarm also swaps the light
 * material. The setters return early when the state is unchanged, and Load reapplies only the
 * alarms that were saved as on.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class ReactorAlarmController
{
    public bool IsOn;
    public bool IsOnFast;
    [SerializeField]
    public Renderer rendererLight;
    [SerializeField]
    public Renderer rendererRotator;
    [SerializeField]
    public Material matAlarmOn;
    [SerializeField]
    public Material matAlarmOff;

    public void Load(SaveReactorAlarmController save, BuildComponent buildComponent)
    {
        IsOn = save.IsOn;
        IsOnFast = save.IsOnFast;
        if (IsOn)
        {
            // add sound
            List<BCMEffectBase> bcmes = buildComponent.BCM.TryGetBCMEffectsByFindID(1);
            foreach (BCMEffectBase bcme in bcmes)
            {
                bcme.SetInUse(IsOn);
            }
            // Inside this branch IsOn is true, so the on material is always chosen.
            rendererLight.sharedMaterial = (IsOn) ? matAlarmOn : matAlarmOff;
        }
        if (IsOnFast)
        {
            List<BCMEffectBase> bcmes = buildComponent.BCM.TryGetBCMEffectsByFindID(2);
            foreach (BCMEffectBase bcme in bcmes)
            {
                bcme.SetInUse(IsOnFast);
            }
        }
    }
    public SaveReactorAlarmController Save()
    {
        return new SaveReactorAlarmController()
        {
            IsOn = this.IsOn,
            IsOnFast = this.IsOnFast
        };
    }
    // ACTION
    public void SetAlarmOn(BuildComponent buildComponent, bool isOn)
    {
        // Skipping an unchanged value leaves the effects and material untouched.
        if (IsOn == isOn) return;
        IsOn = isOn;
        List<BCMEffectBase> bcmes = buildComponent.BCM.TryGetBCMEffectsByFindID(1);
        foreach (BCMEffectBase bcme in bcmes)
        {
            bcme.SetInUse(IsOn);
        }
        rendererLight.sharedMaterial = (isOn) ? matAlarmOn : matAlarmOff;
    }
    public void SetAlarmFastOn(BuildComponent buildComponent, bool isOn)
    {
        if (IsOnFast == isOn) return;
        IsOnFast = isOn;
        List<BCMEffectBase> bcmes = buildComponent.BCM.TryGetBCMEffectsByFindID(2);
        foreach (BCMEffectBase bcme in bcmes)
        {
            bcme.SetInUse(IsOnFast);
        }
    }
    public void EnableAlarmLight(bool isEnabled)
    {
        // Hides or shows the light and rotator objects without touching IsOn, IsOnFast or the
        // effects.
        rendererLight.gameObject.SetActive(isEnabled);
        rendererRotator.gameObject.SetActive(isEnabled);
    }
}
