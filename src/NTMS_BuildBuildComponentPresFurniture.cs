/*
 * Furniture build broadcast. Serialize writes the packed sequence ID and then the furniture
 * payload, and Deserialize reads them in the same order. Reordering either method alone would
 * misread every field.
 */
using UnityEngine.Networking;

public class NTMS_BuildBuildComponentPresFurniture : NTMessageBase
{
    public int SequenzID;

    public NTS_BuildFurnitureInfoTotal NTS_BuildFurnitureInfoTotal;

    public NTMS_BuildBuildComponentPresFurniture() { }

    public override void Serialize(NetworkWriter writer)
    {
        // Packed encoding writes small IDs in fewer bytes than a fixed four-byte int.
        writer.WritePackedUInt32((uint)SequenzID);

        Unity.GeneratedNetworkCode._WriteNTS_BuildFurnitureInfoTotal_None(writer, NTS_BuildFurnitureInfoTotal);
    }

    public override void Deserialize(NetworkReader reader)
    {
        SequenzID = (int)reader.ReadPackedUInt32();

        NTS_BuildFurnitureInfoTotal = Unity.GeneratedNetworkCode._ReadNTS_BuildFurnitureInfoTotal_None(reader);
    }
}
