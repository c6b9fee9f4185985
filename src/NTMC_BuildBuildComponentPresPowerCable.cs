/*
 * Network message for power cable builds whose one NTS_BuildPowerCableInfoTotal field is the whole
 * payload, written by Serialize and read back by Deserialize in the same format.
 */
using Unity;
using UnityEngine.Networking;

public partial class NTMC_BuildBuildComponentPresPowerCable : NTMessageBase
{
    public NTS_BuildPowerCableInfoTotal NTS_BuildPowerCableInfoTotal;

    public NTMC_BuildBuildComponentPresPowerCable() {}

    public override void Serialize(NetworkWriter writer)
    {
        GeneratedNetworkCode._WriteNTS_BuildPowerCableInfoTotal_None(writer, NTS_BuildPowerCableInfoTotal);
    }

    public override void Deserialize(NetworkReader reader)
    {
        NTS_BuildPowerCableInfoTotal = GeneratedNetworkCode._ReadNTS_BuildPowerCableInfoTotal_None(reader);
    }
}
