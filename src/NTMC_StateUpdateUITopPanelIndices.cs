/*
 * Carries one NTS_StateUpdateUITopPanelIndices, written and read through generated routines that
 * alone determine its wire format.
 */
using UnityEngine.Networking;

/// <summary>
/// Client to host: one queued NTS_StateUpdateUITopPanelIndices from NetworkStateUpdateManager.
/// </summary>
public class NTMC_StateUpdateUITopPanelIndices : NTMessageBase
{
    public NTS_StateUpdateUITopPanelIndices NTS_StateUpdateUITopPanelIndices;

    public override void Serialize(NetworkWriter writer)
    {
        // Writes the payload with nothing before or after it, which Deserialize relies on.
        Unity.GeneratedNetworkCode._WriteNTS_StateUpdateUITopPanelIndices_None(writer, NTS_StateUpdateUITopPanelIndices);
    }

    public override void Deserialize(NetworkReader reader)
    {
        NTS_StateUpdateUITopPanelIndices = Unity.GeneratedNetworkCode._ReadNTS_StateUpdateUITopPanelIndices_None(reader);
    }
}
