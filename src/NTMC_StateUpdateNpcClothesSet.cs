/*
 * Carries one NTS_StateUpdateNpcClothesSet, and writing and reading both go through generated
 * routines, so its layout is defined by those routines alone.
 */
using UnityEngine.Networking;

/// <summary>
/// Client to host: one queued NTS_StateUpdateNpcClothesSet from NetworkStateUpdateManager.
/// </summary>
public class NTMC_StateUpdateNpcClothesSet : NTMessageBase
{
    public NTS_StateUpdateNpcClothesSet NTS_StateUpdateNpcClothesSet;

    public override void Serialize(NetworkWriter writer)
    {
        Unity.GeneratedNetworkCode._WriteNTS_StateUpdateNpcClothesSet_None(writer, NTS_StateUpdateNpcClothesSet);
    }

    /// <summary>
    /// Needs the same routine pair on both ends to decode correctly.
    /// </summary>
    public override void Deserialize(NetworkReader reader)
    {
        NTS_StateUpdateNpcClothesSet = Unity.GeneratedNetworkCode._ReadNTS_StateUpdateNpcClothesSet_None(reader);
    }
}
