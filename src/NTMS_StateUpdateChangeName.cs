using UnityEngine.Networking;

/// <summary>
/// Host to clients: an applied NTS_StateUpdateChangeName, with the sequence id and the owner id of the player who sent it.
/// </summary>
public class NTMS_StateUpdateChangeName : NTMessageBase
{
    public int SequenzID;
    public int OwnerID;
    public NTS_StateUpdateChangeName NTS_StateUpdateChangeName;

    public override void Serialize(NetworkWriter writer)
    {
        writer.WritePackedUInt32((uint)SequenzID);
        writer.WritePackedUInt32((uint)OwnerID);
        Unity.GeneratedNetworkCode._WriteNTS_StateUpdateChangeName_None(writer, NTS_StateUpdateChangeName);
    }

    public override void Deserialize(NetworkReader reader)
    {
        SequenzID = (int)reader.ReadPackedUInt32();
        OwnerID = (int)reader.ReadPackedUInt32();
        NTS_StateUpdateChangeName = Unity.GeneratedNetworkCode._ReadNTS_StateUpdateChangeName_None(reader);
    }
}
