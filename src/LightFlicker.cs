/*
 * Each frame while active, sets a light's intensity from an animation curve sampled at a looping
 * timer's current time and scaled by a modifier. SetActive both gates that update and enables or
 * disables the light.
 */
using UnityEngine;

public class LightFlicker : MonoBehaviour
{
    [SerializeField]
    public Light Light;
    [SerializeField]
    public AnimationCurve AnimationCurveFlicker;
    [SerializeField]
    public SyncTimerOneLoop SyncTimerOL;
    [SerializeField]
    public float ItensityModifier = 0.7f;

    [SerializeField]
    public bool IsActive = true;

    // Update is called once per frame
    void Update()
    {
        if (!IsActive)
            return;

        // The timer is advanced before sampling, so the curve is read at this frame's time.
        SyncTimerOL.Update();


        Light.intensity = AnimationCurveFlicker.Evaluate(SyncTimerOL.CurrentTime) * ItensityModifier;
    }

    public void SetActive(bool isActive)
    {
        IsActive = isActive;
        Light.enabled = IsActive;
    }
}
