/*
 * Links one wall position to the zone tiles above and below it. It holds either a finished wall
 * component or a pre-construction wall component.
 */
using UnityEngine;

public class ConstructionWallTile
{
    public TerrainBlock TerrainBlock;

    /// <summary>
    /// The links to the zone tiles are skipped by serialization.
    /// </summary>
    [System.NonSerialized]
    public ConstructionZoneTile ConstructionZoneTileTop;
    [System.NonSerialized]
    public ConstructionZoneTile ConstructionZoneTileBottom;
    public BuildComponentConstructionWall BuildComponentConstructionWall;
    public BuildComponentPreConstructionWall BuildComponentPreConstructionWall;

    public bool IsPre()
    {
        return this.BuildComponentPreConstructionWall != null;
    }

    /// <summary>
    /// Clears both component slots first, so only the component just passed in stays set. The
    /// explicit casts throw InvalidCastException if the object is not the matching wall type.
    /// </summary>
    public void ReInit(BuildComponentBase buildComponentBase)
    {
        BuildComponentPreConstructionWall = null;
        BuildComponentConstructionWall = null;
        if (buildComponentBase as BuildComponentPre)
        {
            BuildComponentPreConstructionWall = (BuildComponentPreConstructionWall)buildComponentBase;
        }
        else
        {
            BuildComponentConstructionWall = (BuildComponentConstructionWall)buildComponentBase;
        }
    }
}
