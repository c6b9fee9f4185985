/*
 * Network form of a wall build order: shared item id, both material ids, owner, priority, offset
 * and rotation, plus one entry per block. ConvertFrom sends only entries with IsBuildingValid set,
 * reads the material ids from the item's PSIBuildMaterial and records
 * DebugSettings.IS_INSTANT_BUILD. CopyTo overwrites an existing BuildWallInfoTotal and rebuilds
 * each entry through the grid index. ConvertFrom leaves TimeStamp at 0 for the caller to set.
 */
using System.Collections.Generic;
using UnityEngine;

public struct NTS_BuildWallInfoTotal
{
	public long TimeStamp;
	public bool IsInstantBuild;
	public int ItemID;
	public int OwnerID;
	public byte Priority;
	public int MaterialID0;
	public int MaterialID1;
	public Vector3 OffSet;
	public BuildComponentBase.ROATATION_TYPE RotationType;
	public NTS_BuildWallInfoSingle[] NTS_BuildWallInfosSingle;

	// Only entries still valid are sent; IsEmpty tells when none is left.
	public bool IsEmpty() { return NTS_BuildWallInfosSingle.Length == 0; }

	// Scratch list reused by every ConvertFrom; calls must not overlap.
	private static List<NTS_BuildWallInfoSingle> ntsInfosSingle = new List<NTS_BuildWallInfoSingle>();

	public static NTS_BuildWallInfoTotal ConvertFrom(BuildWallInfoTotal total)
	{
		ntsInfosSingle.Clear();
		for (int i = 0; i < total.BuildWallInfosSingle.Count; i++)
		{
			if (total.BuildWallInfosSingle[i].IsBuildingValid)
			{
				ntsInfosSingle.Add(NTS_BuildWallInfoSingle.ConvertFrom(total.BuildWallInfosSingle[i]));
			}
		}
		// ToArray copies the scratch list, so the returned array survives the next Clear;
		// ItemBuildComponent must be set, since its ids are read here.
		return new NTS_BuildWallInfoTotal
		{
			IsInstantBuild = DebugSettings.IS_INSTANT_BUILD,
			OwnerID = total.OwnerID,
			Priority = (byte)total.Priority,
			OffSet = total.OffSet,
			ItemID = total.ItemBuildComponent.PSIItem.ID,
			MaterialID0 = total.ItemBuildComponent.PSIBuildMaterial.MaterialID0,
			MaterialID1 = total.ItemBuildComponent.PSIBuildMaterial.MaterialID1,
			RotationType = total.RotationType,
			NTS_BuildWallInfosSingle = ntsInfosSingle.ToArray()
		};
	}

	public static void CopyTo(BuildWallInfoTotal total, NTS_BuildWallInfoTotal nts)
	{
		// Unlike the other build orders, the item must be an ItemBuildComponentWall, or this cast
		// throws.
		total.ItemBuildComponent = (ItemBuildComponentWall)ItemDataBase.GetItemByID(nts.ItemID);
		total.RotationType = nts.RotationType;
		total.OwnerID = nts.OwnerID;
		total.Priority = nts.Priority;
		total.OffSet = nts.OffSet;
		total.BuildWallInfosSingle.Clear();
		for (int i = 0; i < nts.NTS_BuildWallInfosSingle.Length; i++)
		{
			total.BuildWallInfosSingle.Add(ConvertToBuildWallInfoSingleAtIndex(nts, i));
		}
	}

	// Rebuilt entries are valid, since only valid ones were sent.
	public static BuildWallInfoSingle ConvertToBuildWallInfoSingleAtIndex(NTS_BuildWallInfoTotal nts, int index)
	{
		return new BuildWallInfoSingle()
		{
			TerrainBlock = TF.GetTerrainBlockAtIndex(NTS_TerrainBlock.ConvertToIndex(nts.NTS_BuildWallInfosSingle[index].TerrainBlockIndex)),
			OffSet = nts.OffSet,
			RotationType = nts.RotationType,
			IsBuildingValid = true
		};
	}
}
