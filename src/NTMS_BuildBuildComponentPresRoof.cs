/*
 * Roof build broadcast. It writes the sequence ID as a packed unsigned integer, followed by the
 * roof payload, and Deserialize mirrors that order exactly, so the field order in the two methods
 * must stay matched.
 */
using UnityEngine.Networking;

public class NTMS_BuildBuildComponentPresRoof : NTMessageBase
{
    public int SequenzID;

    public NTS_BuildRoofInfoTotal NTS_BuildRoofInfoTotal;

    public NTMS_BuildBuildComponentPresRoof() { }

    public override void Serialize(NetworkWriter writer)
    {
        writer.WritePackedUInt32((uint)SequenzID);

        Unity.GeneratedNetworkCode._WriteNTS_BuildRoofInfoTotal_None(writer, NTS_BuildRoofInfoTotal);
    }

    public override void Deserialize(NetworkReader reader)
    {
        SequenzID = (int)reader.ReadPackedUInt32();

        NTS_BuildRoofInfoTotal = Unity.GeneratedNetworkCode._ReadNTS_BuildRoofInfoTotal_None(reader);
    }
}
