/*
 * Moves one NTS_StateUpdateNpcOverviewInfo through the message, with Serialize and Deserialize
 * each making a single generated call for that payload type.
 */
using UnityEngine.Networking;

/// <summary>
/// Client to host: one queued NTS_StateUpdateNpcOverviewInfo from NetworkStateUpdateManager.
/// </summary>
public class NTMC_StateUpdateNpcOverviewInfo : NTMessageBase
{
    public NTS_StateUpdateNpcOverviewInfo NTS_StateUpdateNpcOverviewInfo;

    public override void Serialize(NetworkWriter writer)
    {
        Unity.GeneratedNetworkCode._WriteNTS_StateUpdateNpcOverviewInfo_None(writer, NTS_StateUpdateNpcOverviewInfo);
    }

    public override void Deserialize(NetworkReader reader)
    {
        // Decodes in the order Serialize encoded, then stores the result.
        NTS_StateUpdateNpcOverviewInfo = Unity.GeneratedNetworkCode._ReadNTS_StateUpdateNpcOverviewInfo_None(reader);
    }
}
