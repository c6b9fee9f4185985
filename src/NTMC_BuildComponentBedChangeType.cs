/*
 * Network message with one bed type change payload. Serialize and Deserialize pass that payload to
 * its generated writer and reader, and the message adds no bytes of its own.
 */
using UnityEngine.Networking;

public class NTMC_BuildComponentBedChangeType : NTMessageBase
{
    public NTS_BuildComponentBedChangeType NTS_BuildComponentBedChangeType;

    public NTMC_BuildComponentBedChangeType() { }

    public override void Serialize(NetworkWriter writer)
    {
        Unity.GeneratedNetworkCode._WriteNTS_BuildComponentBedChangeType_None(writer, NTS_BuildComponentBedChangeType);
    }

    public override void Deserialize(NetworkReader reader)
    {
        NTS_BuildComponentBedChangeType = Unity.GeneratedNetworkCode._ReadNTS_BuildComponentBedChangeType_None(reader);
    }
}
