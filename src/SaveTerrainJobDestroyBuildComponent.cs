/*
 * Saves a destroy job for a build component, with its type; the progress controller starts null.
 */
using System;

[Serializable]
public class SaveTerrainJobDestroyBuildComponent
{
    public SaveNTIdentity SaveNTIdentity;
    public int NTIDBuildComponent;
    public int NTRefID;
    public TerrainJobDestroyBuildComponent.TYPE Type;
    public SaveNTProgressController SaveNTProgressController;
}
