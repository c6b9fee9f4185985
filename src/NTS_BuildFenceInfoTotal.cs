/*
 * Network form of a fence build order: shared item id, owner, priority, offset and rotation, plus
 * one entry per block. ConvertFrom sends only entries with IsBuildingValid set and records
 * DebugSettings.IS_INSTANT_BUILD. CopyTo overwrites an existing BuildFenceInfoTotal, finding the
 * item by id and rebuilding each entry. ConvertFrom leaves TimeStamp at 0 for the caller to set.
 */
using System.Collections.Generic;
using UnityEngine;

public struct NTS_BuildFenceInfoTotal
{
	public long TimeStamp;
	public bool IsInstantBuild;
	public int ItemID;
	public int OwnerID;
	public byte Priority;
	public Vector3 OffSet;
	public BuildComponentBase.ROATATION_TYPE RotationType;
	public NTS_BuildFenceInfoSingle[] NTS_BuildFenceInfoSingles;

	// Only entries still valid are sent; IsEmpty tells when none is left.
	public bool IsEmpty() { return NTS_BuildFenceInfoSingles.Length == 0; }

	// Scratch list reused by every ConvertFrom; calls must not overlap.
	private static List<NTS_BuildFenceInfoSingle> ntsInfosSingle = new List<NTS_BuildFenceInfoSingle>();

	public static NTS_BuildFenceInfoTotal ConvertFrom(BuildFenceInfoTotal total)
	{
		ntsInfosSingle.Clear();
		for (int i = 0; i < total.BuildFenceInfosSingle.Count; i++)
		{
			if (total.BuildFenceInfosSingle[i].IsBuildingValid)
			{
				ntsInfosSingle.Add(NTS_BuildFenceInfoSingle.ConvertFrom(total.BuildFenceInfosSingle[i]));
			}
		}
		// ToArray copies the scratch list, so the returned array survives the next Clear; Priority
		// is narrowed to a byte.
		return new NTS_BuildFenceInfoTotal
		{
			IsInstantBuild = DebugSettings.IS_INSTANT_BUILD,
			OwnerID = total.OwnerID,
			Priority = (byte)total.Priority,
			OffSet = total.OffSet,
			ItemID = total.ItemBuildComponent.PSIItem.ID,
			RotationType = total.RotationType,
			NTS_BuildFenceInfoSingles = ntsInfosSingle.ToArray()
		};
	}

	public static void CopyTo(BuildFenceInfoTotal total, NTS_BuildFenceInfoTotal nts)
	{
		total.ItemBuildComponent = (ItemBuildComponent)ItemDataBase.GetItemByID(nts.ItemID);
		total.RotationType = nts.RotationType;
		total.OwnerID = nts.OwnerID;
		total.Priority = nts.Priority;
		total.OffSet = nts.OffSet;
		total.BuildFenceInfosSingle.Clear();
		for (int i = 0; i < nts.NTS_BuildFenceInfoSingles.Length; i++)
		{
			total.BuildFenceInfosSingle.Add(ConvertToBuildFenceInfoSingleAtIndex(nts, i));
		}
	}

	// Rebuilt entries are valid, since only valid ones were sent.
	public static BuildFenceInfoSingle ConvertToBuildFenceInfoSingleAtIndex(NTS_BuildFenceInfoTotal nts, int index)
	{
		// The block comes from the grid after converting the sent NTS_TerrainBlock back to an
		// index; unlike the battlement and cable versions, entries get no OwnerID here.
		return new BuildFenceInfoSingle()
		{
			TerrainBlock = TF.GetTerrainBlockAtIndex(NTS_TerrainBlock.ConvertToIndex(nts.NTS_BuildFenceInfoSingles[index].TerrainBlockIndex)),
			OffSet = nts.OffSet,
			RotationType = nts.RotationType,
			IsBuildingValid = true
		};
	}
}
