/*
 * Server-to-client broadcast of one client's ready status. It carries a packed SequenzID and
 * ClientID, then the status as a fixed 32-bit int. The receiving handler overwrites StatusReady on
 * the client found by ClientID.
 */
using UnityEngine.Networking;

public class NTMS_NTClientStatusReadyChange : NTMessageBase
{
    public int SequenzID;
    public int ClientID;
    public NTClient.STATUS_READY StatusReady;

    public NTMS_NTClientStatusReadyChange() { }

    public override void Serialize(NetworkWriter writer)
    {
        writer.WritePackedUInt32((uint)SequenzID);
        writer.WritePackedUInt32((uint)ClientID);
        writer.Write((int)StatusReady);
    }

    public override void Deserialize(NetworkReader reader)
    {
        SequenzID = (int)reader.ReadPackedUInt32();
        ClientID = (int)reader.ReadPackedUInt32();
        StatusReady = (NTClient.STATUS_READY)reader.ReadInt32();
    }
}
