/*
 * Saves a replace job for a build component: type, health factor, progress and fail controllers,
 * BCIB and priority. The nested saves start created, ItemBuildComponentReplace starts at -1, and
 * the identity stays null until assigned.
 */
using System;

[Serializable]
public class SaveTerrainJobReplaceBuildComponent
{
    public SaveNTIdentity SaveNTIdentity;
    public int NTIDBuildComponent;
    public int NTRefID;
    public TerrainJobReplaceBuildComponent.TYPE Type;
    public float BuildComponentInitHealthFactor;
    public SaveNTProgressController SaveNTProgressController = new SaveNTProgressController();
    public SaveNTProgressFailController SaveNTProgressFailController = new SaveNTProgressFailController();
    public int ItemBuildComponentReplace = -1;
    public SaveBCIB SaveBCIB = new SaveBCIB();
    public SaveBCMPriorityController SaveBCMPriorityController = new SaveBCMPriorityController();
}
