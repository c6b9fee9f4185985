/*
 * Carries one payload for cancelling the job named in the type. Serialize and Deserialize go
 * through that payload's generated writer and reader, and the message adds nothing else to the
 * stream.
 */
using UnityEngine.Networking;

public class NTMC_BuildComponentRecouceBurnCancelRBJob : NTMessageBase
{
    public NTS_BuildComponentRecouceBurnCancelRBJob NTS_BuildComponentRecouceBurnCancelRBJob;

    public NTMC_BuildComponentRecouceBurnCancelRBJob() { }

    public override void Serialize(NetworkWriter writer)
    {
        Unity.GeneratedNetworkCode._WriteNTS_BuildComponentRecouceBurnCancelRBJob_None(writer, NTS_BuildComponentRecouceBurnCancelRBJob);
    }

    public override void Deserialize(NetworkReader reader)
    {
        NTS_BuildComponentRecouceBurnCancelRBJob = Unity.GeneratedNetworkCode._ReadNTS_BuildComponentRecouceBurnCancelRBJob_None(reader);
    }
}
