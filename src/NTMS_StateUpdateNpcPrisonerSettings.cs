using UnityEngine.Networking;

/// <summary>
/// Host to clients: an applied NTS_StateUpdateNpcPrisonerSettings, with the sequence id and the owner id of the player who sent it.
/// </summary>
public class NTMS_StateUpdateNpcPrisonerSettings : NTMessageBase
{
    public int SequenzID;
    public int OwnerID;
    public NTS_StateUpdateNpcPrisonerSettings NTS_StateUpdateNpcPrisonerSettings;

    public override void Serialize(NetworkWriter writer)
    {
        writer.WritePackedUInt32((uint)SequenzID);
        writer.WritePackedUInt32((uint)OwnerID);
        Unity.GeneratedNetworkCode._WriteNTS_StateUpdateNpcPrisonerSettings_None(writer, NTS_StateUpdateNpcPrisonerSettings);
    }

    public override void Deserialize(NetworkReader reader)
    {
        SequenzID = (int)reader.ReadPackedUInt32();
        OwnerID = (int)reader.ReadPackedUInt32();
        NTS_StateUpdateNpcPrisonerSettings = Unity.GeneratedNetworkCode._ReadNTS_StateUpdateNpcPrisonerSettings_None(reader);
    }
}
