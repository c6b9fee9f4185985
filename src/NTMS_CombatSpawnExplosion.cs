/*
 * Message NetworkCombatManager broadcasts to spawn an explosion on clients. The sequence ID goes
 * first on the wire, then the explosion payload, and Deserialize mirrors that order.
 */
using UnityEngine.Networking;

public partial class NTMS_CombatSpawnExplosion : NTMessageBase
{
    public NTS_CombatSpawnExplosion NTS_CombatSpawnExplosion;
    public int SequenzID;

    public override void Serialize(NetworkWriter writer)
    {
        writer.WritePackedUInt32((uint)SequenzID);
        writer.Write(NTS_CombatSpawnExplosion);
    }

    public override void Deserialize(NetworkReader reader)
    {
        SequenzID = (int)reader.ReadPackedUInt32();
        NTS_CombatSpawnExplosion = reader.ReadNTS_CombatSpawnExplosion();
    }
}
