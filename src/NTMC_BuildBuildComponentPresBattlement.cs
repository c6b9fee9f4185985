/*
 * Carries one NTS_BuildBattlementInfoTotal over the network. Serialize writes that single field
 * and Deserialize reads it back with the matching helper, so the two must stay mirrored.
 */
using Unity;
using UnityEngine.Networking;

public partial class NTMC_BuildBuildComponentPresBattlement : NTMessageBase
{
    public NTS_BuildBattlementInfoTotal NTS_BuildBattlementInfoTotal;

    public NTMC_BuildBuildComponentPresBattlement() { }

    public override void Serialize(NetworkWriter writer)
    {
        GeneratedNetworkCode._WriteNTS_BuildBattlementInfoTotal_None(writer, NTS_BuildBattlementInfoTotal);
    }

    public override void Deserialize(NetworkReader reader)
    {
        NTS_BuildBattlementInfoTotal = GeneratedNetworkCode._ReadNTS_BuildBattlementInfoTotal_None(reader);
    }
}
