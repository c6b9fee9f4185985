using UnityEngine;

/// <summary>
/// Host-side record of a client: where on the world map it wants to start.
/// </summary>
public partial class NTClientDataServer
{
    public Vector2 TerrainMapStartPosition;
}
