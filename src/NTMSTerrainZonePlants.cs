/*
 * Defines two network messages, one for setting and one for clearing a terrain-zone plant, each
 * carrying a sequence ID with its payload struct. Both write the sequence ID first as a packed
 * unsigned integer and the payload second through the generated writer, then read them back in the
 * same order. Serialize and Deserialize must stay in step.
 */
using Unity;
using UnityEngine.Networking;
using UnityEngine;

////////////////// SERVER ////////////////////////////
public class NTMS_TerrainZonePlantsSetPlant : NTMessageBase
{
	public int SequenzID;
	public NTS_TerrainZonePlantsSetPlant NTS_TerrainZonePlantsSetPlant;

    //////////////////////////////////

    public override void Serialize(NetworkWriter writer)
    {
		// The int is cast to uint for packing and back to int on read, so the same bits, including
		// those of a negative value, round-trip.
		writer.WritePackedUInt32((uint)SequenzID);
		GeneratedNetworkCode._WriteNTS_TerrainZonePlantsSetPlant_None(writer, NTS_TerrainZonePlantsSetPlant);
	}

    public override void Deserialize(NetworkReader reader)
    {
		SequenzID = (int)reader.ReadPackedUInt32();
		NTS_TerrainZonePlantsSetPlant = GeneratedNetworkCode._ReadNTS_TerrainZonePlantsSetPlant_None(reader);
	}

}

////////////////// SERVER ////////////////////////////
public class NTMS_TerrainZonePlantsClearPlant : NTMessageBase
{
	public int SequenzID;
	public NTS_TerrainZonePlantsClearPlant NTS_TerrainZonePlantsClearPlant;

    //////////////////////////////////

    public override void Serialize(NetworkWriter writer)
    {
		writer.WritePackedUInt32((uint)SequenzID);
		GeneratedNetworkCode._WriteNTS_TerrainZonePlantsClearPlant_None(writer, NTS_TerrainZonePlantsClearPlant);
	}

    public override void Deserialize(NetworkReader reader)
    {
		SequenzID = (int)reader.ReadPackedUInt32();
		NTS_TerrainZonePlantsClearPlant = GeneratedNetworkCode._ReadNTS_TerrainZonePlantsClearPlant_None(reader);
	}

}
