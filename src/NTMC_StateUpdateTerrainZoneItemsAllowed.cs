/*
 * Packs a single NTS_StateUpdateTerrainZoneItemsAllowed into a network message, and generated code
 * handles both directions, so this class adds no fields or checks of its own.
 */
using UnityEngine.Networking;

/// <summary>
/// Client to host: one queued NTS_StateUpdateTerrainZoneItemsAllowed from NetworkStateUpdateManager.
/// </summary>
public class NTMC_StateUpdateTerrainZoneItemsAllowed : NTMessageBase
{
    public NTS_StateUpdateTerrainZoneItemsAllowed NTS_StateUpdateTerrainZoneItemsAllowed;

    public override void Serialize(NetworkWriter writer)
    {
        Unity.GeneratedNetworkCode._WriteNTS_StateUpdateTerrainZoneItemsAllowed_None(writer, NTS_StateUpdateTerrainZoneItemsAllowed);
    }

    public override void Deserialize(NetworkReader reader)
    {
        // Must mirror Serialize for the decode to line up.
        NTS_StateUpdateTerrainZoneItemsAllowed = Unity.GeneratedNetworkCode._ReadNTS_StateUpdateTerrainZoneItemsAllowed_None(reader);
    }
}
