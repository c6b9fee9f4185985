/*
 * Rocket-spawn message the server sends to non-main clients. The packed sequence ID precedes the
 * rocket payload, and reading must follow the same order.
 */
using UnityEngine.Networking;

public partial class NTMS_CombatSpawnRocket : NTMessageBase
{
    public NTS_CombatSpawnRocket NTS_CombatSpawnRocket;
    public int SequenzID;

    public override void Serialize(NetworkWriter writer)
    {
        writer.WritePackedUInt32((uint)SequenzID);
        writer.Write(NTS_CombatSpawnRocket);
    }

    public override void Deserialize(NetworkReader reader)
    {
        SequenzID = (int)reader.ReadPackedUInt32();
        NTS_CombatSpawnRocket = reader.ReadNTS_CombatSpawnRocket();
    }
}
