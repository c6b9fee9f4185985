/*
 * Carries one entertainment update payload between peers. Both directions go only through the
 * payload's generated writer and reader, so the message's wire format matches the payload's
 * exactly.
 */
using UnityEngine.Networking;

public class NTMC_BuildComponentEntertainmentUpdateAny : NTMessageBase
{
    public NTS_BuildComponentEntertainmentUpdateAny NTS_BuildComponentEntertainmentUpdateAny;

    public NTMC_BuildComponentEntertainmentUpdateAny() { }

    public override void Serialize(NetworkWriter writer)
    {
        Unity.GeneratedNetworkCode._WriteNTS_BuildComponentEntertainmentUpdateAny_None(writer, NTS_BuildComponentEntertainmentUpdateAny);
    }

    public override void Deserialize(NetworkReader reader)
    {
        NTS_BuildComponentEntertainmentUpdateAny = Unity.GeneratedNetworkCode._ReadNTS_BuildComponentEntertainmentUpdateAny_None(reader);
    }
}
