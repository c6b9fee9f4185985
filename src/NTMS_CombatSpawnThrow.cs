/*
 * Throw-spawn message the server sends to non-main clients. A packed sequence ID is written before
 * the throw payload, and Deserialize reads them back in that order.
 */
using UnityEngine.Networking;

public partial class NTMS_CombatSpawnThrow : NTMessageBase
{
    public NTS_CombatSpawnThrow NTS_CombatSpawnThrow;
    public int SequenzID;

    public override void Serialize(NetworkWriter writer)
    {
        writer.WritePackedUInt32((uint)SequenzID);
        writer.Write(NTS_CombatSpawnThrow);
    }

    public override void Deserialize(NetworkReader reader)
    {
        SequenzID = (int)reader.ReadPackedUInt32();
        NTS_CombatSpawnThrow = reader.ReadNTS_CombatSpawnThrow();
    }
}
