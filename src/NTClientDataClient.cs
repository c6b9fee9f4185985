using UnityEngine;

/// <summary>
/// Client-side record of a player: its chosen start position on the world map.
/// </summary>
public partial class NTClientDataClient
{
    public Vector2 TerrainMapStartPosition;
}
