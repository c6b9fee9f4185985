/*
 * Serializes a single NTS_StateUpdateBuildComponentTurret by delegating both directions to
 * generated network code, so the message adds nothing beyond the payload itself.
 */
using UnityEngine.Networking;

/// <summary>
/// Client to host: one queued NTS_StateUpdateBuildComponentTurret from NetworkStateUpdateManager.
/// </summary>
public class NTMC_StateUpdateBuildComponentTurret : NTMessageBase
{
    public NTS_StateUpdateBuildComponentTurret NTS_StateUpdateBuildComponentTurret;

    public override void Serialize(NetworkWriter writer)
    {
        Unity.GeneratedNetworkCode._WriteNTS_StateUpdateBuildComponentTurret_None(writer, NTS_StateUpdateBuildComponentTurret);
    }

    public override void Deserialize(NetworkReader reader)
    {
        // Replaces any previous value with the decoded payload.
        NTS_StateUpdateBuildComponentTurret = Unity.GeneratedNetworkCode._ReadNTS_StateUpdateBuildComponentTurret_None(reader);
    }
}
