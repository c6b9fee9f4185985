/*
 * Message pairing a sequence ID with an NTS_CombatFlamethrowerEmpty payload. Deserialize must read
 * the fields in the order Serialize writes them, with the sequence ID first.
 */
using UnityEngine.Networking;

public class NTMS_CombatFlamethrowerEmpty : NTMessageBase
{
    public int SequenzID;
    public NTS_CombatFlamethrowerEmpty NTS_CombatFlamethrowerEmpty;

    public override void Serialize(NetworkWriter writer)
    {
        writer.WritePackedUInt32((uint)SequenzID);
        writer.Write(NTS_CombatFlamethrowerEmpty);
    }

    public override void Deserialize(NetworkReader reader)
    {
        SequenzID = (int)reader.ReadPackedUInt32();
        NTS_CombatFlamethrowerEmpty = reader.ReadNTS_CombatFlamethrowerEmpty();
    }
}
