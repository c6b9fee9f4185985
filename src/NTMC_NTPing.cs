/*
 * Ping reply a client sends back to the host. It carries one timestamp, written and read as a
 * packed unsigned integer.
 */
using UnityEngine.Networking;

public class NTMC_NTPing : NTMessageBase
{
    public int TimeSpamp;

    public override void Serialize(NetworkWriter writer)
    {
        writer.WritePackedUInt32((uint)TimeSpamp);
    }

    public override void Deserialize(NetworkReader reader)
    {
        TimeSpamp = (int)reader.ReadPackedUInt32();
    }
}
