using UnityEngine;

/// <summary>
/// Holds the piece and the colour used when a battlement is drawn.
/// </summary>
public class TerrainBlockVisualizeBattlement
{
    public BuildBattlementInfoSingle BuildBattlementInfoSingle;
    public Color Color;

    public TerrainBlockVisualizeBattlement()
    {
    }
}
