/*
 * Wall build broadcast from the server. The packed sequence ID is written first and the wall
 * payload second. Deserialize reads them in the same order, so the two methods must stay in step.
 */
using UnityEngine.Networking;

public partial class NTMS_BuildBuildComponentPresWall : NTMessageBase
{
    public NTS_BuildWallInfoTotal NTS_BuildWallInfoTotal;

    public int SequenzID;

    public NTMS_BuildBuildComponentPresWall() { }

    public override void Serialize(NetworkWriter writer)
    {
        writer.WritePackedUInt32((uint)SequenzID);
        Unity.GeneratedNetworkCode._WriteNTS_BuildWallInfoTotal_None(writer, NTS_BuildWallInfoTotal);
    }

    public override void Deserialize(NetworkReader reader)
    {
        SequenzID = (int)reader.ReadPackedUInt32();
        NTS_BuildWallInfoTotal = Unity.GeneratedNetworkCode._ReadNTS_BuildWallInfoTotal_None(reader);
    }
}
