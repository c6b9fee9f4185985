/*
 * Network message carrying one NTS_BuildFurnitureInfoTotal, which is the whole payload. It is
 * written in Serialize and restored in Deserialize with the matching write/read helper pair.
 */
using Unity;
using UnityEngine.Networking;

public class NTMC_BuildBuildComponentPresFurniture : NTMessageBase
{
	public NTS_BuildFurnitureInfoTotal NTS_BuildFurnitureInfoTotal;

    public override void Serialize(NetworkWriter writer)
    {
        GeneratedNetworkCode._WriteNTS_BuildFurnitureInfoTotal_None(writer, NTS_BuildFurnitureInfoTotal);
    }

    public override void Deserialize(NetworkReader reader)
    {
        NTS_BuildFurnitureInfoTotal = GeneratedNetworkCode._ReadNTS_BuildFurnitureInfoTotal_None(reader);
    }
}
