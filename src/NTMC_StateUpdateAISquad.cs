/*
 * Puts the single NTS_StateUpdateAISquad field on the wire with its write helper and, on arrival,
 * rebuilds it with the matching read helper; no other data travels in this message.
 */
using UnityEngine.Networking;

/// <summary>
/// Client to host: one queued NTS_StateUpdateAISquad from NetworkStateUpdateManager.
/// </summary>
public class NTMC_StateUpdateAISquad : NTMessageBase
{
    public NTS_StateUpdateAISquad NTS_StateUpdateAISquad;

    public override void Serialize(NetworkWriter writer)
    {
        Unity.GeneratedNetworkCode._WriteNTS_StateUpdateAISquad_None(writer, NTS_StateUpdateAISquad);
    }

    public override void Deserialize(NetworkReader reader)
    {
        NTS_StateUpdateAISquad = Unity.GeneratedNetworkCode._ReadNTS_StateUpdateAISquad_None(reader);
    }
}
