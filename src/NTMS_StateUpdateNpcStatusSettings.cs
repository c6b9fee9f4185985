using UnityEngine.Networking;

/// <summary>
/// Host to clients: an applied NTS_StateUpdateNpcStatusSettings, with the sequence id and the owner id of the player who sent it.
/// </summary>
public class NTMS_StateUpdateNpcStatusSettings : NTMessageBase
{
    public int SequenzID;
    public int OwnerID;
    public NTS_StateUpdateNpcStatusSettings NTS_StateUpdateNpcStatusSettings;

    public override void Serialize(NetworkWriter writer)
    {
        writer.WritePackedUInt32((uint)SequenzID);
        writer.WritePackedUInt32((uint)OwnerID);
        Unity.GeneratedNetworkCode._WriteNTS_StateUpdateNpcStatusSettings_None(writer, NTS_StateUpdateNpcStatusSettings);
    }

    public override void Deserialize(NetworkReader reader)
    {
        SequenzID = (int)reader.ReadPackedUInt32();
        OwnerID = (int)reader.ReadPackedUInt32();
        NTS_StateUpdateNpcStatusSettings = Unity.GeneratedNetworkCode._ReadNTS_StateUpdateNpcStatusSettings_None(reader);
    }
}
