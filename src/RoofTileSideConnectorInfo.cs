/*
 * Connection state of a roof tile's four sides, F, B, R and L, held as point counts plus flags. A
 * count of 0 means unconnected and 3 means fully connected, with separate global counts and room
 * flags.
 */
using System;
using UnityEngine;

[Serializable]
public struct RoofTileSideConnectorInfo
{
    public bool IsConnectorPreF;
    public bool IsConnectorPreB;
    public bool IsConnectorPreR;
    public bool IsConnectorPreL;

    public Vector3Int MyConnectorPointsF;
    public Vector3Int MyConnectorPointsB;
    public Vector3Int MyConnectorPointsR;
    public Vector3Int MyConnectorPointsL;

    public int ConnectorPointsF;
    public int ConnectorPointsB;
    public int ConnectorPointsR;
    public int ConnectorPointsL;


    public bool IsGlobalConnectorPreF;
    public bool IsGlobalConnectorPreB;
    public bool IsGlobalConnectorPreR;
    public bool IsGlobalConnectorPreL;

    public int GlobalConnectorPointsF;
    public int GlobalConnectorPointsB;
    public int GlobalConnectorPointsR;
    public int GlobalConnectorPointsL;


    /// <summary>
    /// A room flag lets a side pass IsFullConnectedAllSides even when its count is below 3.
    /// </summary>
    public bool ConnectorPointsRoomF;
    public bool ConnectorPointsRoomB;
    public bool ConnectorPointsRoomR;
    public bool ConnectorPointsRoomL;


    public Vector3Int MyGlobalConnectorPointsF;
    public Vector3Int MyGlobalConnectorPointsB;
    public Vector3Int MyGlobalConnectorPointsR;
    public Vector3Int MyGlobalConnectorPointsL;

    public bool IsConnectedF()
    {
        return ConnectorPointsF != 0;
    }

    public bool IsConnectedR()
    {
        return ConnectorPointsR != 0;
    }

    public bool IsConnectedB()
    {
        return ConnectorPointsB != 0;
    }

    public bool IsConnectedL()
    {
        return ConnectorPointsL != 0;
    }



    public bool IsFullConnectedF()
    {
        return ConnectorPointsF == 3;
    }

    public bool IsFullConnectedR()
    {
        return ConnectorPointsR == 3;
    }

    public bool IsFullConnectedB()
    {
        return ConnectorPointsB == 3;
    }

    public bool IsFullConnectedL()
    {
        return ConnectorPointsL == 3;
    }

    /// <summary>
    /// The global counts decide which side heights
    /// BuildRoofManager.CalculateSideConnectorUnderParts includes when it takes the highest offset.
    /// </summary>
    public bool IsGlobalConnectedF()
    {
        return GlobalConnectorPointsF != 0;
    }

    public bool IsGlobalConnectedR()
    {
        return GlobalConnectorPointsR != 0;
    }

    public bool IsGlobalConnectedB()
    {
        return GlobalConnectorPointsB != 0;
    }

    public bool IsGlobalConnectedL()
    {
        return GlobalConnectorPointsL != 0;
    }


    /// <summary>
    /// True only if every side is full or has its room flag, and no side has its Pre flag set.
    /// Example: F at 3, R with room, B at 3 and L at 2 without room give false.
    /// </summary>
    public bool IsFullConnectedAllSides()
    {
        return (IsFullConnectedF() || ConnectorPointsRoomF) && (IsFullConnectedR() || ConnectorPointsRoomR) && (IsFullConnectedB() || ConnectorPointsRoomB) && (IsFullConnectedL() || ConnectorPointsRoomL) && !IsConnectorPreF && !IsConnectorPreR && !IsConnectorPreB && !IsConnectorPreL;
    }
}
