/*
 * Wire form of a roof build request. ConvertFrom reduces a BuildRoofInfoTotal to the item id,
 * owner, priority, the network ids of its area's start and end terrain blocks, the roof mode,
 * rotation, tile and height enums, and the client id arrays. CopyTo applies these to a given
 * BuildRoofInfoTotal and resolves the ids back to objects. Neither method touches TimeStamp.
 */
using UnityEngine;
using UnityEngine.Networking;

public struct NTS_BuildRoofInfoTotal
{
	public long TimeStamp;
	public bool IsInstantBuild;
	public int ItemID;
	public int OwnerID;
	/// <summary>
	/// ConvertFrom narrows the source Priority to a byte, so only values from 0 to 255 round-trip
	/// unchanged.
	/// </summary>
	public byte Priority;

	public int TerrainBlockStart;
	public int TerrainBlockEnd;

	// ROOF
	public BuildRoofManager.ROOFBUILDMODE RoofBuildMode;
	public BuildComponentBase.ROATATION_TYPE RotationType;
	public BuildRoofManager.ROOFTILETYPE RoofTileType;
	public BuildRoofManager.ROOFHEIGHTTYPE RoofHeightType;
	public byte[] NTIdentityIdIndices;

	/// <summary>
	/// Both methods assign this array and NTIdentityIdIndices by reference, so the sender, the
	/// struct and the receiver share the same arrays.
	/// </summary>
	public int[] NTIdentityIds;

	/// <summary>
	/// Only NTIdentityIds decides emptiness; the area and the enums are not checked.
	/// </summary>
	public bool IsEmpty() { return NTIdentityIds.Length == 0; }

	public static NTS_BuildRoofInfoTotal ConvertFrom(BuildRoofInfoTotal buildRoofInfoTotal)
	{
		return new NTS_BuildRoofInfoTotal
		{
			ItemID = buildRoofInfoTotal.ItemBuildComponent.PSIItem.ID,
			OwnerID = buildRoofInfoTotal.OwnerID,
			Priority = (byte)buildRoofInfoTotal.Priority,
			IsInstantBuild = buildRoofInfoTotal.IsInstantBuild,
			TerrainBlockStart = NTIdentityManager.GetTerrainBlockNTID(buildRoofInfoTotal.RoofModeAreaInfo.TerrainBlockStart),
			TerrainBlockEnd = NTIdentityManager.GetTerrainBlockNTID(buildRoofInfoTotal.RoofModeAreaInfo.TerrainBlockEnd),
			RoofBuildMode = buildRoofInfoTotal.RoofBuildMode,
			RotationType = buildRoofInfoTotal.RotationType,
			RoofTileType = buildRoofInfoTotal.RoofTileType,
			RoofHeightType = buildRoofInfoTotal.RoofHeightType,
			NTIdentityIds = buildRoofInfoTotal.NTIdentityIdsClient,
			NTIdentityIdIndices = buildRoofInfoTotal.NTIdentityIdIndices
		};
	}

	public static void CopyTo(BuildRoofInfoTotal buildRoofInfoTotal, NTS_BuildRoofInfoTotal nts)
	{
		buildRoofInfoTotal.ItemBuildComponent = (ItemBuildComponent)ItemDataBase.GetItemByID(nts.ItemID);
		buildRoofInfoTotal.OwnerID = nts.OwnerID;
		buildRoofInfoTotal.Priority = nts.Priority;
		buildRoofInfoTotal.IsInstantBuild = nts.IsInstantBuild;
		buildRoofInfoTotal.RoofModeAreaInfo.TerrainBlockStart = NTIdentityManager.GetObjectAs<TerrainBlock>(nts.TerrainBlockStart);
		buildRoofInfoTotal.RoofModeAreaInfo.TerrainBlockEnd = NTIdentityManager.GetObjectAs<TerrainBlock>(nts.TerrainBlockEnd);

		buildRoofInfoTotal.RoofBuildMode = nts.RoofBuildMode;
		buildRoofInfoTotal.RotationType = nts.RotationType;
		buildRoofInfoTotal.RoofTileType = nts.RoofTileType;
		buildRoofInfoTotal.RoofHeightType = nts.RoofHeightType;


		buildRoofInfoTotal.NTIdentityIdsClient = nts.NTIdentityIds;
		buildRoofInfoTotal.NTIdentityIdIndices = nts.NTIdentityIdIndices;
	}
}
