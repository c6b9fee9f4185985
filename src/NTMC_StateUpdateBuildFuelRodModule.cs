/*
 * Wraps a single NTS_StateUpdateBuildFuelRodModule for transport, and Serialize and Deserialize
 * are exact mirrors built on generated routines for that type.
 */
using UnityEngine.Networking;

/// <summary>
/// Client to host: one queued NTS_StateUpdateBuildFuelRodModule from NetworkStateUpdateManager.
/// </summary>
public class NTMC_StateUpdateBuildFuelRodModule : NTMessageBase
{
    public NTS_StateUpdateBuildFuelRodModule NTS_StateUpdateBuildFuelRodModule;

    public override void Serialize(NetworkWriter writer)
    {
        Unity.GeneratedNetworkCode._WriteNTS_StateUpdateBuildFuelRodModule_None(writer, NTS_StateUpdateBuildFuelRodModule);
    }

    public override void Deserialize(NetworkReader reader)
    {
        // Reads the payload back in the layout the generated writer produced.
        NTS_StateUpdateBuildFuelRodModule = Unity.GeneratedNetworkCode._ReadNTS_StateUpdateBuildFuelRodModule_None(reader);
    }
}
