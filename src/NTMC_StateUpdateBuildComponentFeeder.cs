/*
 * Wraps one NTS_StateUpdateBuildComponentFeeder so it can travel as a message, and generated
 * routines decide its byte layout.
 */
using UnityEngine.Networking;

/// <summary>
/// Client to host: one queued NTS_StateUpdateBuildComponentFeeder from NetworkStateUpdateManager.
/// </summary>
public class NTMC_StateUpdateBuildComponentFeeder : NTMessageBase
{
    public NTS_StateUpdateBuildComponentFeeder NTS_StateUpdateBuildComponentFeeder;

    public override void Serialize(NetworkWriter writer)
    {
        Unity.GeneratedNetworkCode._WriteNTS_StateUpdateBuildComponentFeeder_None(writer, NTS_StateUpdateBuildComponentFeeder);
    }

    public override void Deserialize(NetworkReader reader)
    {
        // Overwrites the field with the value decoded from the reader, matching what Serialize
        // wrote.
        NTS_StateUpdateBuildComponentFeeder = Unity.GeneratedNetworkCode._ReadNTS_StateUpdateBuildComponentFeeder_None(reader);
    }
}
