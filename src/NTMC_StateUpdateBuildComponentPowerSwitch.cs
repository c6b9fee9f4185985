/*
 * Moves one NTS_StateUpdateBuildComponentPowerSwitch into a NetworkWriter and back out of a
 * NetworkReader, with no header or extra fields around the payload.
 */
using UnityEngine.Networking;

/// <summary>
/// Client to host: one queued NTS_StateUpdateBuildComponentPowerSwitch from NetworkStateUpdateManager.
/// </summary>
public class NTMC_StateUpdateBuildComponentPowerSwitch : NTMessageBase
{
    public NTS_StateUpdateBuildComponentPowerSwitch NTS_StateUpdateBuildComponentPowerSwitch;

    public override void Serialize(NetworkWriter writer)
    {
        Unity.GeneratedNetworkCode._WriteNTS_StateUpdateBuildComponentPowerSwitch_None(writer, NTS_StateUpdateBuildComponentPowerSwitch);
    }

    /// <summary>
    /// Any field added to Serialize needs a matching read here, in the same order.
    /// </summary>
    public override void Deserialize(NetworkReader reader)
    {
        NTS_StateUpdateBuildComponentPowerSwitch = Unity.GeneratedNetworkCode._ReadNTS_StateUpdateBuildComponentPowerSwitch_None(reader);
    }
}
