/*
 * Converts a BuildPowerCableInfoSingle to a wire struct that holds its terrain block as an
 * NTIdentityManager network id rather than a packed index, with NTIdentidyID set to -1.
 */
using UnityEngine;
using UnityEngine.Networking;

public struct NTS_BuildPowerCableInfoSingle
{
    public int NTIdentidyID;
    public int TerrainBlockIndex;

    public static NTS_BuildPowerCableInfoSingle ConvertFrom(BuildPowerCableInfoSingle buildPowerCableInfoSingle)
    {
        return new NTS_BuildPowerCableInfoSingle
        {
            TerrainBlockIndex = NTIdentityManager.GetTerrainBlockNTID(buildPowerCableInfoSingle.TerrainBlock),
            NTIdentidyID = -1
        };
    }
}
