/*
 * Network message carrying one NTS_BuildRoofInfoTotal as its entire payload. Serialize and
 * Deserialize use the paired roof write and read helpers.
 */
using Unity;
using UnityEngine.Networking;

public class NTMC_BuildBuildComponentPresRoof : NTMessageBase
{
	public NTS_BuildRoofInfoTotal NTS_BuildRoofInfoTotal;

    public override void Serialize(NetworkWriter writer)
    {
        GeneratedNetworkCode._WriteNTS_BuildRoofInfoTotal_None(writer, NTS_BuildRoofInfoTotal);
    }

    public override void Deserialize(NetworkReader reader)
    {
        NTS_BuildRoofInfoTotal = GeneratedNetworkCode._ReadNTS_BuildRoofInfoTotal_None(reader);
    }
}
