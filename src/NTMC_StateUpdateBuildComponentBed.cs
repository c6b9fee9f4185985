/*
 * A one-field message: Serialize hands NTS_StateUpdateBuildComponentBed to its write helper, and
 * Deserialize assigns the read helper's result to the same field, so the bytes must be read with
 * the pair that wrote them.
 */
using UnityEngine.Networking;

/// <summary>
/// Client to host: one queued NTS_StateUpdateBuildComponentBed from NetworkStateUpdateManager.
/// </summary>
public class NTMC_StateUpdateBuildComponentBed : NTMessageBase
{
    public NTS_StateUpdateBuildComponentBed NTS_StateUpdateBuildComponentBed;

    public override void Serialize(NetworkWriter writer)
    {
        Unity.GeneratedNetworkCode._WriteNTS_StateUpdateBuildComponentBed_None(writer, NTS_StateUpdateBuildComponentBed);
    }

    public override void Deserialize(NetworkReader reader)
    {
        NTS_StateUpdateBuildComponentBed = Unity.GeneratedNetworkCode._ReadNTS_StateUpdateBuildComponentBed_None(reader);
    }
}
