/// <summary>
/// Wire form of a floor build request. ConvertFrom flattens a BuildFloorInfoTotal into ids and
/// plain values, and CopyTo writes a received one back onto a given object, resolving the terrain
/// block network ids into TerrainBlock objects and the item id into an ItemBuildComponent. Neither
/// method sets TimeStamp.
/// </summary>
public struct NTS_BuildFloorInfoTotal
{
	public long TimeStamp;
	public bool IsInstantBuild;

	public int OwnerID;
	public byte Priority;

	public int TerrainBlockStart;
	public int TerrainBlockEnd;

	public int ItemID;
	public byte[] NTIdentityIdIndices;

	/// <summary>
	/// ConvertFrom and CopyTo assign this array and NTIdentityIdIndices by reference, so the sender
	/// object, the struct and the receiver object share the same arrays instead of copies.
	/// </summary>
	public int[] NTIdentityIds;

	public bool IsEmpty() { return NTIdentityIds.Length == 0; }

	public static NTS_BuildFloorInfoTotal ConvertFrom(BuildFloorInfoTotal buildFloorInfoTotal)
	{
		return new NTS_BuildFloorInfoTotal
		{
			OwnerID = buildFloorInfoTotal.OwnerID,
			Priority = (byte)buildFloorInfoTotal.Priority,
			IsInstantBuild = buildFloorInfoTotal.IsInstantBuild,
			TerrainBlockStart = NTIdentityManager.GetTerrainBlockNTID(buildFloorInfoTotal.RoofModeAreaInfo.TerrainBlockStart),
			TerrainBlockEnd = NTIdentityManager.GetTerrainBlockNTID(buildFloorInfoTotal.RoofModeAreaInfo.TerrainBlockEnd),
			ItemID = buildFloorInfoTotal.ItemBuildComponent.PSIItem.ID,
			NTIdentityIds = buildFloorInfoTotal.NTIdentityIdsClient,
			NTIdentityIdIndices = buildFloorInfoTotal.NTIdentityIdIndices
		};
	}

	public static void CopyTo(BuildFloorInfoTotal buildFloorInfoTotal, NTS_BuildFloorInfoTotal nts)
	{
		buildFloorInfoTotal.OwnerID = nts.OwnerID;
		buildFloorInfoTotal.Priority = nts.Priority;
		buildFloorInfoTotal.IsInstantBuild = nts.IsInstantBuild;
		buildFloorInfoTotal.RoofModeAreaInfo.TerrainBlockStart = NTIdentityManager.GetObjectAs<TerrainBlock>(nts.TerrainBlockStart);
		buildFloorInfoTotal.RoofModeAreaInfo.TerrainBlockEnd = NTIdentityManager.GetObjectAs<TerrainBlock>(nts.TerrainBlockEnd);
		// The cast throws InvalidCastException if the item found for ItemID is not an
		// ItemBuildComponent.
		buildFloorInfoTotal.ItemBuildComponent = (ItemBuildComponent)ItemDataBase.GetItemByID(nts.ItemID);
		buildFloorInfoTotal.NTIdentityIdsClient = nts.NTIdentityIds;
		buildFloorInfoTotal.NTIdentityIdIndices = nts.NTIdentityIdIndices;
	}
}
