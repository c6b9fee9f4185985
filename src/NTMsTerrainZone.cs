/*
 * Declares four network messages: build and destroy a terrain zone, and set and clear a plant.
 * Each serializes a single payload struct with no sequence ID. The file also defines the
 * NTS_TerrainZoneInfoTotal payload describing a zone. When sent, the payload turns terrain blocks
 * into network IDs through NTIdentityManager; when received, it resolves those IDs back into
 * blocks and fills a BuildTerrainZoneInfoTotal in place. ConvertFrom and
 * ConvertFromStructureManager share one static scratch list, which each clears before use and
 * copies out with ToArray.
 */
using System;
using System.Collections.Generic;
using Unity;
using UnityEngine.Networking;
using UnityEngine;

////////////////// SERVER ////////////////////////////
public class NTMC_BuildTerrainZone : NTMessageBase
{

	public NTS_TerrainZoneInfoTotal NTS_BuildTerrainZoneInfoTotal;

    //////////////////////////////////

    public override void Serialize(NetworkWriter writer)
    {
		GeneratedNetworkCode._WriteNTS_TerrainZoneInfoTotal_None(writer, NTS_BuildTerrainZoneInfoTotal);
	}

    public override void Deserialize(NetworkReader reader)
    {
		NTS_BuildTerrainZoneInfoTotal = GeneratedNetworkCode._ReadNTS_TerrainZoneInfoTotal_None(reader);
	}

}

////////////////// SERVER ////////////////////////////
public class NTMC_DestroyTerrainZone : NTMessageBase
{

	public NTS_DestroyByNTIdentityID NTS_DestroyByNTIdentityID;

    //////////////////////////////////

    public override void Serialize(NetworkWriter writer)
    {
		GeneratedNetworkCode._WriteNTS_DestroyByNTIdentityID_None(writer, NTS_DestroyByNTIdentityID);
	}

    public override void Deserialize(NetworkReader reader)
    {
		NTS_DestroyByNTIdentityID = GeneratedNetworkCode._ReadNTS_DestroyByNTIdentityID_None(reader);
	}

}

////////////////// SERVER ////////////////////////////
public class NTMC_TerrainZonePlantsSetPlant : NTMessageBase
{

	public NTS_TerrainZonePlantsSetPlant NTS_TerrainZonePlantsSetPlant;

    //////////////////////////////////

    public override void Serialize(NetworkWriter writer)
    {
		GeneratedNetworkCode._WriteNTS_TerrainZonePlantsSetPlant_None(writer, NTS_TerrainZonePlantsSetPlant);
	}

    public override void Deserialize(NetworkReader reader)
    {
		NTS_TerrainZonePlantsSetPlant = GeneratedNetworkCode._ReadNTS_TerrainZonePlantsSetPlant_None(reader);
	}

}

////////////////// SERVER ////////////////////////////
public class NTMC_TerrainZonePlantsClearPlant : NTMessageBase
{

	public NTS_TerrainZonePlantsClearPlant NTS_TerrainZonePlantsClearPlant;

    //////////////////////////////////

    public override void Serialize(NetworkWriter writer)
    {
		GeneratedNetworkCode._WriteNTS_TerrainZonePlantsClearPlant_None(writer, NTS_TerrainZonePlantsClearPlant);
	}

    public override void Deserialize(NetworkReader reader)
    {
		NTS_TerrainZonePlantsClearPlant = GeneratedNetworkCode._ReadNTS_TerrainZonePlantsClearPlant_None(reader);
	}

}


public struct NTS_TerrainZoneInfoTotal
{

	public long TimeStamp;
	public int OwnerID;
	public int NTIdentidyID;
	public TerrainZone.TYPE Type;
	public PlayerTerrainZoneController.CREATE_MODE CreateMode;

	/// <summary>
	/// Holds network IDs from NTIdentityManager.GetTerrainBlockNTID, in the order the blocks were
	/// listed.
	/// </summary>
	public int[] TerrainBlockIndices;

    ///////////////////////////////

    private static List<int> nts_TerrainBlockIndices = new List<int>();
	
	///////////////////////////////

	public bool IsEmpty()
	{
		// On a default struct whose array was never set, this throws NullReferenceException.
		// Structs from the converters always have an array, though it may be empty.
		return TerrainBlockIndices.Length == 0;
	}

    ///////////////
    /// 
    public static NTS_TerrainZoneInfoTotal ConvertFrom(BuildTerrainZoneInfoTotal buildTerrainZoneInfoTotal)
    {
		nts_TerrainBlockIndices.Clear();
		for(int iA = 0; iA < buildTerrainZoneInfoTotal.BuildTerrainZoneInfosSingle.Count; iA++)
		{
			// Invalid single entries are dropped, so the array can be shorter than the source
			// list. For example, 5 entries with 2 invalid send 3 IDs.
			if(buildTerrainZoneInfoTotal.BuildTerrainZoneInfosSingle[iA].IsValid)
			{
				nts_TerrainBlockIndices.Add(NTIdentityManager.GetTerrainBlockNTID(buildTerrainZoneInfoTotal.BuildTerrainZoneInfosSingle[iA].TerrainBlock));
			}
		}

		// TimeStamp is not set here and stays 0.
		return new NTS_TerrainZoneInfoTotal()
		{
			OwnerID = buildTerrainZoneInfoTotal.OwnerID,
			NTIdentidyID = buildTerrainZoneInfoTotal.NTIdentityIDTerrainZone,
			Type = buildTerrainZoneInfoTotal.Type,
			CreateMode = buildTerrainZoneInfoTotal.CreateMode,
			
			TerrainBlockIndices = nts_TerrainBlockIndices.ToArray(),
		};
	}
	
    ///////////////
    /// 
    public static void CopyTo(BuildTerrainZoneInfoTotal buildTerrainZoneInfoTotal, NTS_TerrainZoneInfoTotal nts)
    {
		buildTerrainZoneInfoTotal.OwnerID = nts.OwnerID;
		buildTerrainZoneInfoTotal.Type = nts.Type;
		buildTerrainZoneInfoTotal.CreateMode = nts.CreateMode;
		buildTerrainZoneInfoTotal.NTIdentityIDTerrainZone = nts.NTIdentidyID;

		// Existing entries are cleared first, so the target ends with exactly one entry per
		// received ID, in the same order.
		buildTerrainZoneInfoTotal.BuildTerrainZoneInfosSingle.Clear();
		for(int iA = 0; iA < nts.TerrainBlockIndices.Length; iA++)
		{
			// Only TerrainBlock is filled in; all other fields of each new single entry keep their
			// defaults.
			buildTerrainZoneInfoTotal.BuildTerrainZoneInfosSingle.Add(new BuildTerrainZoneInfoSingle()
			{
				TerrainBlock = NTIdentityManager.GetObjectOfType<TerrainBlock>(nts.TerrainBlockIndices[iA]),
			});
		}
	}
	
	
    ///////////////
    /// 
    public static NTS_TerrainZoneInfoTotal ConvertFromStructureManager(List<TerrainBlock> terrainBlocks, long timeStamp)
    {
		nts_TerrainBlockIndices.Clear();
		foreach(TerrainBlock o in terrainBlocks)
		{
			nts_TerrainBlockIndices.Add(NTIdentityManager.GetTerrainBlockNTID(o));
		}

		// OwnerID and NTIdentidyID stay 0 here. Type is fixed to ITEMS and the mode to REMOVE,
		// whatever blocks are passed in.
		return new NTS_TerrainZoneInfoTotal()
		{
			TimeStamp = timeStamp,
			Type = TerrainZone.TYPE.ITEMS,
			CreateMode = PlayerTerrainZoneController.CREATE_MODE.REMOVE,
			
			TerrainBlockIndices = nts_TerrainBlockIndices.ToArray(),
		};
	}
	
}
