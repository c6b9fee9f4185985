/*
 * Server-to-client message naming a client to drop. It writes SequenzID and ClientID as packed
 * unsigned ints and reads them back in the same order.
 */
using UnityEngine.Networking;

public class NTMS_NTClientRemove : NTMessageBase
{
    public int SequenzID;
    public int ClientID;

    public NTMS_NTClientRemove() { }

    public override void Serialize(NetworkWriter writer)
    {
        writer.WritePackedUInt32((uint)SequenzID);
        writer.WritePackedUInt32((uint)ClientID);
    }

    public override void Deserialize(NetworkReader reader)
    {
        SequenzID = (int)reader.ReadPackedUInt32();
        ClientID = (int)reader.ReadPackedUInt32();
    }
}
