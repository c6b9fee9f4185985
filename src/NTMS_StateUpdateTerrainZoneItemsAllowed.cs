using UnityEngine.Networking;

/// <summary>
/// Host to clients: an applied NTS_StateUpdateTerrainZoneItemsAllowed, with the sequence id and the owner id of the player who sent it.
/// </summary>
public class NTMS_StateUpdateTerrainZoneItemsAllowed : NTMessageBase
{
    public int SequenzID;
    public int OwnerID;
    public NTS_StateUpdateTerrainZoneItemsAllowed NTS_StateUpdateTerrainZoneItemsAllowed;

    public override void Serialize(NetworkWriter writer)
    {
        writer.WritePackedUInt32((uint)SequenzID);
        writer.WritePackedUInt32((uint)OwnerID);
        Unity.GeneratedNetworkCode._WriteNTS_StateUpdateTerrainZoneItemsAllowed_None(writer, NTS_StateUpdateTerrainZoneItemsAllowed);
    }

    public override void Deserialize(NetworkReader reader)
    {
        SequenzID = (int)reader.ReadPackedUInt32();
        OwnerID = (int)reader.ReadPackedUInt32();
        NTS_StateUpdateTerrainZoneItemsAllowed = Unity.GeneratedNetworkCode._ReadNTS_StateUpdateTerrainZoneItemsAllowed_None(reader);
    }
}
