/*
 * Server-to-client message carrying one client's avatar image. It writes a packed SequenzID and
 * ClientID, then the NTS_Image through generated code. The wire order is set by Serialize and
 * Deserialize alone, not by the order the fields are declared.
 */
using UnityEngine;
using UnityEngine.Networking;

public partial class NTMS_NTClientUpdateAvatar : NTMessageBase
{
    public NTS_Image NTS_Image;

    public int SequenzID;
    public int ClientID;

    public NTMS_NTClientUpdateAvatar() { }

    public override void Serialize(NetworkWriter writer)
    {
        writer.WritePackedUInt32((uint)SequenzID);
        writer.WritePackedUInt32((uint)ClientID);
        Unity.GeneratedNetworkCode._WriteNTS_Image_None(writer, NTS_Image);
    }

    public override void Deserialize(NetworkReader reader)
    {
        SequenzID = (int)reader.ReadPackedUInt32();
        ClientID = (int)reader.ReadPackedUInt32();
        NTS_Image = Unity.GeneratedNetworkCode._ReadNTS_Image_None(reader);
    }
}
