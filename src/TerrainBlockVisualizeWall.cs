using static BMF;
using UnityEngine;

/// <summary>
/// Holds the wall piece, its colour and wall type used when a wall is drawn.
/// </summary>
public class TerrainBlockVisualizeWall
{
    public BuildWallInfoSingle BuildWallInfoSingle;
    public Color Color;
    public WALL_TYPE WallType;

    public TerrainBlockVisualizeWall()
    {
    }
}
