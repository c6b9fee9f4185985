using UnityEngine;

/// <summary>
/// A door or window piece set into a wall frame, as shown when building or tearing down.
/// </summary>
public partial struct BuildConstructionInnerInfoSingle
{
    public enum TYPE
    {
        DOOR,
        WINDOW
    }

    public TYPE Type;
    public TerrainBlock TerrainBlock;
    public BuildComponentBase.ROATATION_TYPE RotationType;
    public Vector3 OffSet;

    public bool IsBuildingValid;
}
