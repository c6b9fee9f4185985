/*
 * Fence build broadcast from the server. It writes the sequence ID as a packed unsigned integer,
 * then the fence payload, and reads both back in that same order, so the two methods have to
 * change together.
 */
using UnityEngine.Networking;

public partial class NTMS_BuildBuildComponentPresFence : NTMessageBase
{
    public NTS_BuildFenceInfoTotal NTS_BuildFenceInfoTotal;

    public int SequenzID;

    public NTMS_BuildBuildComponentPresFence() { }

    public override void Serialize(NetworkWriter writer)
    {
        writer.WritePackedUInt32((uint)SequenzID);

        Unity.GeneratedNetworkCode._WriteNTS_BuildFenceInfoTotal_None(writer, NTS_BuildFenceInfoTotal);
    }

    public override void Deserialize(NetworkReader reader)
    {
        SequenzID = (int)reader.ReadPackedUInt32();

        NTS_BuildFenceInfoTotal = Unity.GeneratedNetworkCode._ReadNTS_BuildFenceInfoTotal_None(reader);
    }
}
