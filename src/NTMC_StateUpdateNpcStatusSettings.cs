/*
 * Transports one NTS_StateUpdateNpcStatusSettings, serialized and deserialized by a matched pair
 * of generated routines with no other data in the message.
 */
using UnityEngine.Networking;

/// <summary>
/// Client to host: one queued NTS_StateUpdateNpcStatusSettings from NetworkStateUpdateManager.
/// </summary>
public class NTMC_StateUpdateNpcStatusSettings : NTMessageBase
{
    public NTS_StateUpdateNpcStatusSettings NTS_StateUpdateNpcStatusSettings;

    public override void Serialize(NetworkWriter writer)
    {
        Unity.GeneratedNetworkCode._WriteNTS_StateUpdateNpcStatusSettings_None(writer, NTS_StateUpdateNpcStatusSettings);
    }

    public override void Deserialize(NetworkReader reader)
    {
        // Reads back exactly what the generated writer emitted in Serialize.
        NTS_StateUpdateNpcStatusSettings = Unity.GeneratedNetworkCode._ReadNTS_StateUpdateNpcStatusSettings_None(reader);
    }
}
