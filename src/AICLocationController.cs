/*
 * Holds a target terrain block and two wait-time ranges, one of them for captives. Each getter
 * draws a new value from its range with TRandom on every call. The target block is saved by its
 * identity ID and looked up again on Load.
 */
using System;
using UnityEngine;

public partial class AICLocationController
{
    public TerrainBlock TerrainBlockTarget;
    public Vector2 WaitTimes;
    public Vector2 WaitTimesCaptive;

    public void Load(SaveAICLocationController save)
    {
        TerrainBlockTarget = NTIdentityManager.GetObjectAs<TerrainBlock>(save.TerrainBlockTargetID);
        WaitTimes = save.WaitTimes;
        WaitTimesCaptive = save.WaitTimesCaptive;
    }

    public SaveAICLocationController Save()
    {
        SaveAICLocationController save = new SaveAICLocationController();
        // The block is saved by ID through the terrain-specific lookup and resolved again on Load.
        save.TerrainBlockTargetID = NTIdentityManager.GetTerrainBlockNTID(TerrainBlockTarget);
        save.WaitTimes = WaitTimes;
        save.WaitTimesCaptive = WaitTimesCaptive;
        return save;
    }    

    public float GetWaitTime()
    {
        return TRandom.Range(WaitTimes);
    }

    public float GetWaitTimeCaptives()
    {
        return TRandom.Range(WaitTimesCaptive);
    }
    
}
