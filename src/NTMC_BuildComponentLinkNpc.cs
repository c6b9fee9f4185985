/*
 * Holds a single NPC link payload. Serialize and Deserialize call the payload's generated writer
 * and reader, and the message writes nothing else.
 */
using UnityEngine.Networking;

public class NTMC_BuildComponentLinkNpc : NTMessageBase
{
    public NTS_BuildComponentLinkNpc NTS_BuildComponentLinkNpc;

    public NTMC_BuildComponentLinkNpc() { }

    public override void Serialize(NetworkWriter writer)
    {
        Unity.GeneratedNetworkCode._WriteNTS_BuildComponentLinkNpc_None(writer, NTS_BuildComponentLinkNpc);
    }

    public override void Deserialize(NetworkReader reader)
    {
        NTS_BuildComponentLinkNpc = Unity.GeneratedNetworkCode._ReadNTS_BuildComponentLinkNpc_None(reader);
    }
}
