/*
 * Plays one sky flash at a time. Spawn moves the light, picks its intensity curve and restarts a
 * timer set to 500. UpdateLightningStrikeSky then drives the light's intensity along that curve
 * until the timer reports its end.
 */
using UnityEngine;

public class LightningStrikeSky : MonoBehaviour
{
    [SerializeField]
    public Light Light;
    [SerializeField]
    public AnimationCurve[] ACsLightItensity;

    private int index;

    private bool isActive;
    [SerializeField]
    private NTTimerCoolDown ntTimerCD = new NTTimerCoolDown(500);
    public float IntensityMultiPlier = 1f;

    public void UpdateLightningStrikeSky()
    {
        if (!isActive)
        {
            return;
        }
        ntTimerCD.Update();
        Light.intensity = ACsLightItensity[index].Evaluate(ntTimerCD.GetValue01()) * IntensityMultiPlier;
        Light.enabled = !(Light.intensity == 0);

        if (ntTimerCD.CheckWithMaxSet())
        {
            isActive = false;
        }
    }

    public void Spawn(Vector3 position, int index)
    {
        this.transform.position = position;
        this.index = index;
        isActive = true;
        // A new Spawn during a flash restarts it at the new position.
        ntTimerCD.SetMin();
    }
}
