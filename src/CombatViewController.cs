/*
 * Keeps a list of combat targets for one status controller and refreshes it through CombatManager
 * whenever a 350 ms cooldown timer fires. Init must set StatusController before any refresh,
 * because its owner ID is passed along.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class CombatViewController
{
    public bool IsSearchNpcsMain = false;
    public bool IsSearchAnimalsMain = false;
    public bool IsViewDisabled = false;

    public StatusController StatusController;

    public float ViewRange = 14;

    public bool IsSearchNpcsHostile = true;
    public bool IsSearchAnimalsHostile = true;

    public bool IsSearchTurrets = true;

    private NTTimerCoolDown ntTimerCombatViewUpdate = new NTTimerCoolDown(350);

    [UnityEngine.SerializeField]
    public List<Collider> CollidersdIgnoreRayCast = new List<Collider>();

    public List<StatusController> StatusControllerTargets = new List<StatusController>(64);


    public CombatViewController()
    {

    }

    public void Init(StatusController statusController)
    {
        this.StatusController = statusController;
    }

    public bool Update()
    {
        ntTimerCombatViewUpdate.Update();

        // Returns true only on ticks where the target list was refreshed.
        if(ntTimerCombatViewUpdate.CheckWithReset())
        {
            UpdateViewControllerTargets();

            return true;
        }

        return false;
    }

    public void UpdateViewControllerTargets()
    {
        CombatManager.UpdateCombatViewController(this, StatusController.GetNTIdentity().OwnerID);
    }

    public void Clear()
    {
        StatusControllerTargets.Clear();
    }

    public void TryRemoveDestroyedCreature(StatusController statusController)
    {
        // List.Remove drops just the first matching entry.
        StatusControllerTargets.Remove(statusController);
    }

    public bool IsAnyTargetAlive()
    {
        foreach(StatusController statusController in StatusControllerTargets)
        {
            // Null entries are skipped rather than ending the search.
            if(statusController != null && statusController.IsAlive())
            {
                return true;
            }
        }

        return false;
    }
}
