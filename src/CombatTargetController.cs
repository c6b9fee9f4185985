using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Keeps a cached range and line-of-sight verdict for one target, rechecked every 0.1 s.
/// </summary>
public class CombatTargetController
{
    public bool IsTargetValid = true; //Is target in desired range & has los

    SyncTimerCoolDown syncTimerCDUpdate = new SyncTimerCoolDown(0.1f);

    public CombatTargetController()
    {
        
    }

    public void Update(StatusController statusControllerMain, StatusController statusControllerTarget, float maxRange)
    {
        syncTimerCDUpdate.Update();

        if (syncTimerCDUpdate.CheckWithReset() == true)
        {
            // Adds 0.05 so a target standing exactly at max range still counts as in range.
            maxRange += 0.05f; //to from server in case they are tring to reach the point exactly so no freeze should occur when progressingg

            bool isInRange = CombatManager.IsStatusControllerInRange(statusControllerMain, statusControllerTarget, maxRange);

            if (isInRange == false)
            {
                IsTargetValid = false;
                return;
            }

            // Range is checked first, so the visibility check only runs for targets in range.
            bool isVisible = CombatManager.IsStatusControllerVisible(statusControllerMain, statusControllerTarget, null);

            if (isVisible == false)
            {
                IsTargetValid = false;
                return;
            }

            IsTargetValid = true;
        }
    }
}
