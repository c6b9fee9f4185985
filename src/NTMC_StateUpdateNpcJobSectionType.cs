/*
 * Transports a single NTS_StateUpdateNpcJobSectionType by passing it straight to the generated
 * writer and taking it back from the generated reader.
 */
using UnityEngine.Networking;

/// <summary>
/// Client to host: one queued NTS_StateUpdateNpcJobSectionType from NetworkStateUpdateManager.
/// </summary>
public class NTMC_StateUpdateNpcJobSectionType : NTMessageBase
{
    public NTS_StateUpdateNpcJobSectionType NTS_StateUpdateNpcJobSectionType;

    public override void Serialize(NetworkWriter writer)
    {
        Unity.GeneratedNetworkCode._WriteNTS_StateUpdateNpcJobSectionType_None(writer, NTS_StateUpdateNpcJobSectionType);
    }

    /// <summary>
    /// Reads only the payload, since Serialize writes nothing else.
    /// </summary>
    public override void Deserialize(NetworkReader reader)
    {
        NTS_StateUpdateNpcJobSectionType = Unity.GeneratedNetworkCode._ReadNTS_StateUpdateNpcJobSectionType_None(reader);
    }
}
