/*
 * Server-to-client message carrying a packed sequence ID followed by an NTS_NpcSkillLevelSync
 * payload. Deserialize reads them back in the same order.
 */
using UnityEngine;
using UnityEngine.Networking;

public class NTMS_NpcSkillLevelSync : NTMessageBase
{
    public int SequenzID;
    public NTS_NpcSkillLevelSync NTS_NpcSkillLevelSync;

    public override void Serialize(NetworkWriter writer)
    {
        writer.WritePackedUInt32((uint)SequenzID);
        Unity.GeneratedNetworkCode._WriteNTS_NpcSkillLevelSync_None(writer, this.NTS_NpcSkillLevelSync);
    }

    public override void Deserialize(NetworkReader reader)
    {
        SequenzID = (int)reader.ReadPackedUInt32();
        NTS_NpcSkillLevelSync = Unity.GeneratedNetworkCode._ReadNTS_NpcSkillLevelSync_None(reader);
    }
}
