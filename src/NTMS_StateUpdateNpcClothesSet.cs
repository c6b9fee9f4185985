using UnityEngine.Networking;

/// <summary>
/// Host to clients: an applied NTS_StateUpdateNpcClothesSet, with the sequence id and the owner id of the player who sent it.
/// </summary>
public class NTMS_StateUpdateNpcClothesSet : NTMessageBase
{
    public int SequenzID;
    public int OwnerID;
    public NTS_StateUpdateNpcClothesSet NTS_StateUpdateNpcClothesSet;

    public override void Serialize(NetworkWriter writer)
    {
        writer.WritePackedUInt32((uint)SequenzID);
        writer.WritePackedUInt32((uint)OwnerID);
        Unity.GeneratedNetworkCode._WriteNTS_StateUpdateNpcClothesSet_None(writer, NTS_StateUpdateNpcClothesSet);
    }

    public override void Deserialize(NetworkReader reader)
    {
        SequenzID = (int)reader.ReadPackedUInt32();
        OwnerID = (int)reader.ReadPackedUInt32();
        NTS_StateUpdateNpcClothesSet = Unity.GeneratedNetworkCode._ReadNTS_StateUpdateNpcClothesSet_None(reader);
    }
}
