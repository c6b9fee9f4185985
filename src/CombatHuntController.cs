/*
 * Decides when a hunter should act on a target that has moved. It compares the target's current
 * terrain block with the block recorded at ReInit, then waits out a cooldown that grows with
 * distance. UpdateRange and UpdateMelee share one isTriggered flag and one timer. Load and Save
 * carry the recorded block and both flags across a save.
 */
using UnityEngine;

public class CombatHuntController
{
    private TerrainBlock terrainBlockTargetLast;

    private bool isTriggered = false;

    public bool IsBlocked = false;

    /// <summary>
    /// Shared by both update methods; its MaxTime is rewritten on every call while triggered.
    /// </summary>
    private SyncTimerCoolDown syncTimerCDUpdate = new SyncTimerCoolDown(2);



    public CombatHuntController()
    {

    }

    public void ReInit(StatusController statusControllerTarget)
    {
        terrainBlockTargetLast = statusControllerTarget.GetTerrainBlockOfStatusController();
    }

    public void Load(SaveCombatHuntController save)
    {
        terrainBlockTargetLast = NTIdentityManager.GetObjectAs<TerrainBlock>(save.TerrainBlockTargetLast);
        isTriggered = save.IsTriggered;
        IsBlocked = save.IsBlocked;

        syncTimerCDUpdate.SetMin();
    }

    public SaveCombatHuntController Save()
    {
        return new SaveCombatHuntController()
        {
            TerrainBlockTargetLast = NTIdentityManager.GetTerrainBlockNTID(terrainBlockTargetLast),
            IsTriggered = isTriggered,
            IsBlocked = IsBlocked
        };
    }

    public bool UpdateRange(TerrainBlock terrainBlockMain, StatusController statusControllerTarget, float huntingRange, bool isBlocking)
    {
        // Triggers once the target has left the block stored at ReInit, then stays triggered until
        // the cooldown fires.
        if (isTriggered == true || terrainBlockTargetLast != statusControllerTarget.GetTerrainBlockOfStatusController())
        {
            isTriggered = true;

            // The distance is measured between block indices, not between world positions.
            float dif = Vector3.Distance(terrainBlockMain.TerrainBlockIndex, statusControllerTarget.GetTerrainBlockOfStatusController().TerrainBlockIndex);

            // For example, dif 35 gives 3.5; dif 5 gives 0.5, which is raised to 2; dif 150 gives
            // 15, which is capped at 10.
            syncTimerCDUpdate.MaxTime = Mathf.Clamp(dif / 10f, 2, 10); //10=> around 100 in distance

            syncTimerCDUpdate.Update(false);

            // While isBlocking is true the trigger stays set and nothing fires, even when the
            // timer is ready.
            if(syncTimerCDUpdate.Check() == true && isBlocking == false)
            {
                // terrainBlockTargetLast is not updated here. If the target is still off that
                // block, the next call re-triggers at once and fires again after each cooldown.
                isTriggered = false;
                syncTimerCDUpdate.SetMin();

                return true;
            }
        }

        return false;
    }

    public bool UpdateMelee(StatusController statusControllerMain, StatusController statusControllerTarget)
    {
        if (isTriggered == true || terrainBlockTargetLast != statusControllerTarget.GetTerrainBlockOfStatusController())
        {
            isTriggered = true;

            float dif = Vector3.Distance(statusControllerMain.GetTerrainBlockOfStatusController().TerrainBlockIndex, statusControllerTarget.GetTerrainBlockOfStatusController().TerrainBlockIndex);

            // Targets less than 4 apart get no wait at all. Otherwise dif 10 gives 1, which is
            // raised to 1.5, and dif 100 gives 10, which is capped at 8.
            syncTimerCDUpdate.MaxTime = dif < 4 ? 0 : Mathf.Clamp(dif / 10f, 1.5f, 8); //10=> around 100 in distance

            syncTimerCDUpdate.Update(false);

            if (syncTimerCDUpdate.Check() == true)
            {
                isTriggered = false;
                syncTimerCDUpdate.SetMin();

                return true;
            }
        }

        return false;
    }
}
