/*
 * Carries one NTS_StateUpdateNpcPrisonerSettings as its entire body, where the generated write
 * routine fixes the byte layout and the generated read routine undoes it.
 */
using UnityEngine.Networking;

/// <summary>
/// Client to host: one queued NTS_StateUpdateNpcPrisonerSettings from NetworkStateUpdateManager.
/// </summary>
public class NTMC_StateUpdateNpcPrisonerSettings : NTMessageBase
{
    public NTS_StateUpdateNpcPrisonerSettings NTS_StateUpdateNpcPrisonerSettings;

    public override void Serialize(NetworkWriter writer)
    {
        Unity.GeneratedNetworkCode._WriteNTS_StateUpdateNpcPrisonerSettings_None(writer, NTS_StateUpdateNpcPrisonerSettings);
    }

    /// <summary>
    /// Overwrites the field rather than merging with a prior value.
    /// </summary>
    public override void Deserialize(NetworkReader reader)
    {
        NTS_StateUpdateNpcPrisonerSettings = Unity.GeneratedNetworkCode._ReadNTS_StateUpdateNpcPrisonerSettings_None(reader);
    }
}
