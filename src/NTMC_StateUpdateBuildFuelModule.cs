/*
 * Packs one NTS_StateUpdateBuildFuelModule into a message and unpacks it through paired generated
 * writer and reader calls.
 */
using UnityEngine.Networking;

/// <summary>
/// Client to host: one queued NTS_StateUpdateBuildFuelModule from NetworkStateUpdateManager.
/// </summary>
public class NTMC_StateUpdateBuildFuelModule : NTMessageBase
{
    public NTS_StateUpdateBuildFuelModule NTS_StateUpdateBuildFuelModule;

    public override void Serialize(NetworkWriter writer)
    {
        Unity.GeneratedNetworkCode._WriteNTS_StateUpdateBuildFuelModule_None(writer, NTS_StateUpdateBuildFuelModule);
    }

    /// <summary>
    /// Mirrors Serialize, so the two must stay in step.
    /// </summary>
    public override void Deserialize(NetworkReader reader)
    {
        NTS_StateUpdateBuildFuelModule = Unity.GeneratedNetworkCode._ReadNTS_StateUpdateBuildFuelModule_None(reader);
    }
}
