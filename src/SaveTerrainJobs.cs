/*
 * Groups every saved terrain job by kind. Each array starts with length zero, so a new instance
 * holds no jobs of any kind and none of the arrays is null unless null is assigned.
 */
using System;

[Serializable]
public class SaveTerrainJobs
{
    public SaveTerrainJobCutTree[] SaveTerrainJobsCutTree = new SaveTerrainJobCutTree[0];

    public SaveTerrainJobCutPlant[] SaveTerrainJobsCutPlant = new SaveTerrainJobCutPlant[0];

    public SaveTerrainJobMineBlock[] SaveTerrainJobsMineBlock = new SaveTerrainJobMineBlock[0];

    public SaveTerrainJobHuntAnimal[] SaveTerrainJobsHuntAnimal = new SaveTerrainJobHuntAnimal[0];

    public SaveTerrainJobDestroyBuildComponent[] SaveTerrainJobsDestroyBuildComponent = new SaveTerrainJobDestroyBuildComponent[0];

    public SaveTerrainJobReplaceBuildComponent[] SaveTerrainJobsReplaceBuildComponent = new SaveTerrainJobReplaceBuildComponent[0];
}
