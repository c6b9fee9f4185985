/*
 * Delays a trigger by OffSetTimer and reports it once. Trigger sets a pending flag and calls
 * SetMin on the timer. UpdateT, called each tick, advances the timer and turns the pending flag
 * into a fired flag once Check passes. IsTriggered returns true once and clears that flag.
 */
using UnityEngine;
using Rnd = UnityEngine.Random;
using System;

public class TShellOutput : MonoBehaviour
{
    [SerializeField]
    public Transform TransformOutput;

    private bool isPreTriggered;
    private bool isTriggered;

    [SerializeField]
    public SyncTimerCoolDown OffSetTimer = new SyncTimerCoolDown(0f);

    public void ResetT()
    {
        isPreTriggered = false;
        isTriggered = false;
    }

    public void UpdateT()
    {
        OffSetTimer.Update(false);
        if(isPreTriggered && OffSetTimer.Check())
        {
            isPreTriggered = false;
            isTriggered = true;
        }
    }

    public bool IsTriggered()
    {
        if(isTriggered)
        {
            isTriggered = false;
            return true;
        }
        return false;
    }

    public void Trigger()
    {
        isPreTriggered = true;
        OffSetTimer.SetMin();
    }

}
