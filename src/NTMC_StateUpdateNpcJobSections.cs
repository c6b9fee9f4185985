/*
 * Wraps one NTS_StateUpdateNpcJobSections as a message, and its bytes are produced and consumed by
 * the generated routines named for that type.
 */
using UnityEngine.Networking;

/// <summary>
/// Client to host: one queued NTS_StateUpdateNpcJobSections from NetworkStateUpdateManager.
/// </summary>
public class NTMC_StateUpdateNpcJobSections : NTMessageBase
{
    public NTS_StateUpdateNpcJobSections NTS_StateUpdateNpcJobSections;

    /// <summary>
    /// Must stay paired with Deserialize below.
    /// </summary>
    public override void Serialize(NetworkWriter writer)
    {
        Unity.GeneratedNetworkCode._WriteNTS_StateUpdateNpcJobSections_None(writer, NTS_StateUpdateNpcJobSections);
    }

    public override void Deserialize(NetworkReader reader)
    {
        NTS_StateUpdateNpcJobSections = Unity.GeneratedNetworkCode._ReadNTS_StateUpdateNpcJobSections_None(reader);
    }
}
