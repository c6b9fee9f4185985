/*
 * Carries the client-side artillery settings payload as its only content. Serialize uses the
 * generated writer and Deserialize uses the generated reader for that type, so any change to the
 * payload changes this message's wire format too.
 */
using UnityEngine.Networking;

public partial class NTMC_BuildComponentArtillerySetSettings : NTMessageBase
{
    public NTS_BuildComponentArtillerySetSettingsClient NTS_BuildComponentArtillerySetSettingsClient;

    public NTMC_BuildComponentArtillerySetSettings() { }

    public override void Serialize(NetworkWriter writer)
    {
        Unity.GeneratedNetworkCode._WriteNTS_BuildComponentArtillerySetSettingsClient_None(writer, NTS_BuildComponentArtillerySetSettingsClient);
    }

    public override void Deserialize(NetworkReader reader)
    {
        NTS_BuildComponentArtillerySetSettingsClient = Unity.GeneratedNetworkCode._ReadNTS_BuildComponentArtillerySetSettingsClient_None(reader);
    }
}
