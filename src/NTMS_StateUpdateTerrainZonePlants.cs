using UnityEngine.Networking;

/// <summary>
/// Host to clients: an applied NTS_StateUpdateTerrainZonePlants, with the sequence id and the owner id of the player who sent it.
/// </summary>
public class NTMS_StateUpdateTerrainZonePlants : NTMessageBase
{
    public int SequenzID;
    public int OwnerID;
    public NTS_StateUpdateTerrainZonePlants NTS_StateUpdateTerrainZonePlants;

    public override void Serialize(NetworkWriter writer)
    {
        writer.WritePackedUInt32((uint)SequenzID);
        writer.WritePackedUInt32((uint)OwnerID);
        Unity.GeneratedNetworkCode._WriteNTS_StateUpdateTerrainZonePlants_None(writer, NTS_StateUpdateTerrainZonePlants);
    }

    public override void Deserialize(NetworkReader reader)
    {
        SequenzID = (int)reader.ReadPackedUInt32();
        OwnerID = (int)reader.ReadPackedUInt32();
        NTS_StateUpdateTerrainZonePlants = Unity.GeneratedNetworkCode._ReadNTS_StateUpdateTerrainZonePlants_None(reader);
    }
}
