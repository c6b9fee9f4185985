/*
 * Shows a light briefly: Trigger switches it on and resets the cooldown through SetMin, and
 * UpdateT turns it off once Check succeeds.
 */
using UnityEngine;

public class TMuzzleFlashLight : MonoBehaviour {

    [SerializeField]
    public Light Light;

    [SerializeField]
    public SyncTimerCoolDown SyncTimerCDOn = new SyncTimerCoolDown(0.05f);

    public void UpdateT() {
        if (!Light.enabled) {
            return;
        }
        SyncTimerCDOn.Update(false);
        if (SyncTimerCDOn.Check()) {
            Light.enabled = false;
        }
    }

    public void Trigger() {
        Light.enabled = true;
        SyncTimerCDOn.SetMin();
    }
}
