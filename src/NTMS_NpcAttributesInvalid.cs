/*
 * Server-to-client message holding only an NTS_NpcAttributesInvalid payload, with no sequence ID,
 * so its bytes are just the generated payload encoding.
 */
using UnityEngine;
using UnityEngine.Networking;

public class NTMS_NpcAttributesInvalid : NTMessageBase
{
    public NTS_NpcAttributesInvalid NTS_NpcAttributesInvalid;

    public override void Serialize(NetworkWriter writer)
    {
        Unity.GeneratedNetworkCode._WriteNTS_NpcAttributesInvalid_None(writer, this.NTS_NpcAttributesInvalid);
    }

    public override void Deserialize(NetworkReader reader)
    {
        NTS_NpcAttributesInvalid = Unity.GeneratedNetworkCode._ReadNTS_NpcAttributesInvalid_None(reader);
    }
}
