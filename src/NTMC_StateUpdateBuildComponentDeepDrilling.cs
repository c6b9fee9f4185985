/*
 * Moves one NTS_StateUpdateBuildComponentDeepDrilling over the network with no extra data; the
 * wire layout is whatever its write helper emits.
 */
using UnityEngine.Networking;

/// <summary>
/// Client to host: one queued NTS_StateUpdateBuildComponentDeepDrilling from NetworkStateUpdateManager.
/// </summary>
public class NTMC_StateUpdateBuildComponentDeepDrilling : NTMessageBase
{
    public NTS_StateUpdateBuildComponentDeepDrilling NTS_StateUpdateBuildComponentDeepDrilling;

    public override void Serialize(NetworkWriter writer)
    {
        Unity.GeneratedNetworkCode._WriteNTS_StateUpdateBuildComponentDeepDrilling_None(writer, NTS_StateUpdateBuildComponentDeepDrilling);
    }

    /// <summary>
    /// Assigns the read helper's result, replacing the field's old value; reading with any helper
    /// other than the one Serialize used would misread the stream.
    /// </summary>
    public override void Deserialize(NetworkReader reader)
    {
        NTS_StateUpdateBuildComponentDeepDrilling = Unity.GeneratedNetworkCode._ReadNTS_StateUpdateBuildComponentDeepDrilling_None(reader);
    }
}
