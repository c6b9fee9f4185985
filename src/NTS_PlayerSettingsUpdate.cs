using UnityEngine;

/// <summary>
/// A player's view settings as the host keeps them on AIPlayerSettings; the modes travel as bytes.
/// </summary>
public struct NTS_PlayerSettingsUpdate
{
    public Vector3 Position;

    public Quaternion Rotation;

    public byte ExplorerMode;

    public byte BuildTransparentMode;

    public int BuildTransparentLayer;

    public int CaveTransparentLayer;

    public byte TransparentMode;
}
