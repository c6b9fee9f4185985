/*
 * Server-to-client version of the skill attribute message: unlike the NTMC one it puts a packed
 * sequence ID before the NTS_NpcSkillAttributeSet payload, and both sides must keep that order.
 */
using UnityEngine;
using UnityEngine.Networking;

public class NTMS_NpcSkillAttributeSet : NTMessageBase
{
    public int SequenzID;
    public NTS_NpcSkillAttributeSet NTS_NpcSkillAttributeSet;

	public override void Serialize(NetworkWriter writer)
    {
        writer.WritePackedUInt32((uint)SequenzID);
        Unity.GeneratedNetworkCode._WriteNTS_NpcSkillAttributeSet_None(writer, this.NTS_NpcSkillAttributeSet);
    }

    public override void Deserialize(NetworkReader reader)
    {
        SequenzID = (int)reader.ReadPackedUInt32();
        NTS_NpcSkillAttributeSet = Unity.GeneratedNetworkCode._ReadNTS_NpcSkillAttributeSet_None(reader);
    }
}
