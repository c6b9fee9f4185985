/*
 * Wraps a single NTS_StateUpdateNpcSchedule, delegating its encoding and decoding to generated
 * network code.
 */
using UnityEngine.Networking;

/// <summary>
/// Client to host: one queued NTS_StateUpdateNpcSchedule from NetworkStateUpdateManager.
/// </summary>
public class NTMC_StateUpdateNpcSchedule : NTMessageBase
{
    public NTS_StateUpdateNpcSchedule NTS_StateUpdateNpcSchedule;

    public override void Serialize(NetworkWriter writer)
    {
        // The payload is the only thing written, so Deserialize reads it with no other field
        // before it.
        Unity.GeneratedNetworkCode._WriteNTS_StateUpdateNpcSchedule_None(writer, NTS_StateUpdateNpcSchedule);
    }

    public override void Deserialize(NetworkReader reader)
    {
        NTS_StateUpdateNpcSchedule = Unity.GeneratedNetworkCode._ReadNTS_StateUpdateNpcSchedule_None(reader);
    }
}
