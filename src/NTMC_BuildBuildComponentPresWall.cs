/*
 * Network message for wall builds whose entire payload is one NTS_BuildWallInfoTotal, written by
 * Serialize and read back by Deserialize using the matching wall helpers.
 */
using Unity;
using UnityEngine.Networking;

public partial class NTMC_BuildBuildComponentPresWall : NTMessageBase
{
    public NTS_BuildWallInfoTotal NTS_BuildWallInfoTotal;

    public NTMC_BuildBuildComponentPresWall() { }

    public override void Serialize(NetworkWriter writer)
    {
        GeneratedNetworkCode._WriteNTS_BuildWallInfoTotal_None(writer, NTS_BuildWallInfoTotal);
    }

    public override void Deserialize(NetworkReader reader)
    {
        NTS_BuildWallInfoTotal = GeneratedNetworkCode._ReadNTS_BuildWallInfoTotal_None(reader);
    }
}
