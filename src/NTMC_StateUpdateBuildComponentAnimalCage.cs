/*
 * Serializes only its NTS_StateUpdateBuildComponentAnimalCage field. Writing and reading go
 * through the helpers named for that type in Unity.GeneratedNetworkCode, and Deserialize replaces
 * whatever the field held before with the value read.
 */
using UnityEngine.Networking;

/// <summary>
/// Client to host: one queued NTS_StateUpdateBuildComponentAnimalCage from NetworkStateUpdateManager.
/// </summary>
public class NTMC_StateUpdateBuildComponentAnimalCage : NTMessageBase
{
    public NTS_StateUpdateBuildComponentAnimalCage NTS_StateUpdateBuildComponentAnimalCage;

    public override void Serialize(NetworkWriter writer)
    {
        Unity.GeneratedNetworkCode._WriteNTS_StateUpdateBuildComponentAnimalCage_None(writer, NTS_StateUpdateBuildComponentAnimalCage);
    }

    public override void Deserialize(NetworkReader reader)
    {
        NTS_StateUpdateBuildComponentAnimalCage = Unity.GeneratedNetworkCode._ReadNTS_StateUpdateBuildComponentAnimalCage_None(reader);
    }
}
