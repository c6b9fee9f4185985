/*
 * Power cable build broadcast from the server. A packed sequence ID comes before the cable payload
 * on the wire, and that payload can also carry power system state changes for clients to apply.
 */
using UnityEngine.Networking;

public partial class NTMS_BuildBuildComponentPresPowerCable : NTMessageBase
{
    public NTS_BuildPowerCableInfoTotal NTS_BuildPowerCableInfoTotal;

    public int SequenzID;

    public NTMS_BuildBuildComponentPresPowerCable() { }

    public override void Serialize(NetworkWriter writer)
    {
        writer.WritePackedUInt32((uint)SequenzID);

        Unity.GeneratedNetworkCode._WriteNTS_BuildPowerCableInfoTotal_None(writer, NTS_BuildPowerCableInfoTotal);
    }

    public override void Deserialize(NetworkReader reader)
    {
        SequenzID = (int)reader.ReadPackedUInt32();

        NTS_BuildPowerCableInfoTotal = Unity.GeneratedNetworkCode._ReadNTS_BuildPowerCableInfoTotal_None(reader);
    }
}
