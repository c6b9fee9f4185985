/*
 * Message NetworkCombatManager sends to non-main clients to spawn an artillery projectile. The
 * packed sequence ID is written first, then the projectile payload, and Deserialize reads them in
 * that order.
 */
using UnityEngine.Networking;

public partial class NTMS_CombatSpawnArtilleryProjectile : NTMessageBase
{
    public NTS_CombatSpawnArtilleryProjectile NTS_CombatSpawnArtilleryProjectile;
    public int SequenzID;

    public override void Serialize(NetworkWriter writer)
    {
        writer.WritePackedUInt32((uint)SequenzID);
        writer.Write(NTS_CombatSpawnArtilleryProjectile);
    }

    public override void Deserialize(NetworkReader reader)
    {
        SequenzID = (int)reader.ReadPackedUInt32();
        NTS_CombatSpawnArtilleryProjectile = reader.ReadNTS_CombatSpawnArtilleryProjectile();
    }
}
