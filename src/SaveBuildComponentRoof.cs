/*
 * Saves roof tile type, height type and a base flag.
 */
using System;

[Serializable]
public class SaveBuildComponentRoof : SaveBuildComponent
{
    public BuildRoofManager.ROOFTILETYPE RoofTileType;
    public BuildRoofManager.ROOFHEIGHTTYPE RoofHeightType;
    public bool IsBase;
}
