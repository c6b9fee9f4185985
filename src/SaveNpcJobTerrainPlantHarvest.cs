/*
 * Save record for plant harvesting: progress plus plant and terrain job identity IDs.
 */
using System;

[Serializable]
public class SaveNpcJobTerrainPlantHarvest : SaveNpcJob
{
    public NpcJobTerrainPlantHarvest.PROGESSSTATE ProgressState;
    public int NTIdentityIDTerrainPlant;
    public int NTIdentityIDTerrainJob;
}
