/*
 * Server broadcast of a foundation build. Its payload field holds the floor info type, so it is
 * written and read with the floor generated functions. The packed sequence ID always comes first
 * on the wire.
 */
using UnityEngine.Networking;

public class NTMS_BuildBuildComponentPresFoundation : NTMessageBase
{
    public int SequenzID;

    public NTS_BuildFloorInfoTotal NTS_BuildFoundationInfoTotal;

    public NTMS_BuildBuildComponentPresFoundation() { }

    public override void Serialize(NetworkWriter writer)
    {
        writer.WritePackedUInt32((uint)SequenzID);

        Unity.GeneratedNetworkCode._WriteNTS_BuildFloorInfoTotal_None(writer, NTS_BuildFoundationInfoTotal);
    }

    public override void Deserialize(NetworkReader reader)
    {
        SequenzID = (int)reader.ReadPackedUInt32();

        NTS_BuildFoundationInfoTotal = Unity.GeneratedNetworkCode._ReadNTS_BuildFloorInfoTotal_None(reader);
    }
}
