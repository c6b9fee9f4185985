/*
 * Client-to-server message holding one NTS_NpcSkillAttributeSet payload, written and read by the
 * generated serializer pair with no sequence ID in front.
 */
using UnityEngine;
using UnityEngine.Networking;

public class NTMC_NpcSkillAttributeSet : NTMessageBase
{
    public NTS_NpcSkillAttributeSet NTS_NpcSkillAttributeSet;

    public override void Serialize(NetworkWriter writer)
    {
        Unity.GeneratedNetworkCode._WriteNTS_NpcSkillAttributeSet_None(writer, this.NTS_NpcSkillAttributeSet);
    }

    public override void Deserialize(NetworkReader reader)
    {
        NTS_NpcSkillAttributeSet = Unity.GeneratedNetworkCode._ReadNTS_NpcSkillAttributeSet_None(reader);
    }
}
