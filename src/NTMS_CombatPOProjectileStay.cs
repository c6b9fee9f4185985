/*
 * Message wrapping an NTS_CombatPOProjectileStay payload with a sequence ID. The ID is written
 * first as a packed unsigned integer and is read back in that same order.
 */
using UnityEngine.Networking;

public partial class NTMS_CombatPOProjectileStay : NTMessageBase
{
    public NTS_CombatPOProjectileStay NTS_CombatPOProjectileStay;
    public int SequenzID;

    public override void Serialize(NetworkWriter writer)
    {
        writer.WritePackedUInt32((uint)SequenzID);
        writer.Write(NTS_CombatPOProjectileStay);
    }

    public override void Deserialize(NetworkReader reader)
    {
        SequenzID = (int)reader.ReadPackedUInt32();
        NTS_CombatPOProjectileStay = reader.ReadNTS_CombatPOProjectileStay();
    }
}
