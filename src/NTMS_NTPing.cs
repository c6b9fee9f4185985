/*
 * Host-to-client ping made of a timestamp plus two parallel arrays, where ClientPings[i] is the
 * latest ping of the client with ID ClientIDs[i]. Both arrays are written and read as int32
 * arrays, in this order.
 */
using UnityEngine;
using UnityEngine.Networking;

public class NTMS_NTPing : NTMessageBase
{
    public int TimeSpamp;
    public int[] ClientIDs;
    public int[] ClientPings;

    public override void Serialize(NetworkWriter writer)
    {
        writer.WritePackedUInt32((uint)TimeSpamp);
        writer.Write(ClientIDs);
        writer.Write(ClientPings);
    }

    public override void Deserialize(NetworkReader reader)
    {
        TimeSpamp = (int)reader.ReadPackedUInt32();
        ClientIDs = reader.ReadArrayInt32();
        ClientPings = reader.ReadArrayInt32();
    }
}
