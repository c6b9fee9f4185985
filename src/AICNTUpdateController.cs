/*
 * Limits how often an update can be requested: SetNewUpate marks a request, and UpdateAndCheck
 * returns true once it is pending and the 2.5 timer allows it, then clears the request.
 */
using UnityEngine;

public class AICNTUpdateController
{
    public bool IsActive;
    public SyncTimerCoolDown ntTimerUpdate = new SyncTimerCoolDown(2.5f);


    public bool UpdateAndCheck()
    {
        // The timer advances on every call, even when no request is pending.
        ntTimerUpdate.UpdateAsync();
        if (IsActive && ntTimerUpdate.CheckWithSetNull())
        {
            IsActive = false;
            return true;
        }

        return false;
    }

    public void SetNewUpate()
    {
        IsActive = true;
    }
    

}
