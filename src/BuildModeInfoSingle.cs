using UnityEngine;

/// <summary>
/// One block of a furniture placement in build mode and whether it may be built there.
/// </summary>
public struct BuildModeInfoSingle
{
    public TerrainBlock TerrainBlock;
    public Vector3 OffSet;

    public bool IsBuildingValid;
}
