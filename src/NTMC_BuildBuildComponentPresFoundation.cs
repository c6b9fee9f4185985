/*
 * Network message for foundation builds whose field is typed NTS_BuildFloorInfoTotal, so despite
 * its Foundation name it is written and read with the floor helpers.
 */
using Unity;
using UnityEngine.Networking;

public class NTMC_BuildBuildComponentPresFoundation : NTMessageBase
{
	public NTS_BuildFloorInfoTotal NTS_BuildFoundationInfoTotal;

    public override void Serialize(NetworkWriter writer)
    {
        GeneratedNetworkCode._WriteNTS_BuildFloorInfoTotal_None(writer, NTS_BuildFoundationInfoTotal);
    }

    public override void Deserialize(NetworkReader reader)
    {
        NTS_BuildFoundationInfoTotal = GeneratedNetworkCode._ReadNTS_BuildFloorInfoTotal_None(reader);
    }
}
