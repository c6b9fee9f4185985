/*
 * Network form of a battlement build order: settings shared by all entries (item id, owner,
 * priority, offset, rotation) and one entry per block. ConvertFrom sends only entries with
 * IsBuildingValid set and records the current DebugSettings.IS_INSTANT_BUILD. CopyTo overwrites an
 * existing BuildBattlementInfoTotal on the receiver, finding the item by id and rebuilding each
 * entry with ConvertToBuildBattlementInfoSingleAtIndex. ConvertFrom leaves TimeStamp at 0 for the
 * caller to set.
 */
using System.Collections.Generic;
using UnityEngine;

public struct NTS_BuildBattlementInfoTotal
{
	public long TimeStamp;
	public bool IsInstantBuild;
	public int ItemID;
	public int OwnerID;
	public byte Priority;
	public Vector3 OffSet;
	public BuildComponentBase.ROATATION_TYPE RotationType;
	public NTS_BuildBattlementInfoSingle[] NTS_BuildBattlementInfosSingle;

	// Only entries still valid are sent; IsEmpty tells when none is left.
	public bool IsEmpty() { return NTS_BuildBattlementInfosSingle.Length == 0; }

	// Scratch list reused by every ConvertFrom; calls must not overlap.
	private static List<NTS_BuildBattlementInfoSingle> ntsInfosSingle = new List<NTS_BuildBattlementInfoSingle>();

	public static NTS_BuildBattlementInfoTotal ConvertFrom(BuildBattlementInfoTotal total)
	{
		ntsInfosSingle.Clear();
		for (int i = 0; i < total.BuildBattlementInfosSingle.Count; i++)
		{
			if (total.BuildBattlementInfosSingle[i].IsBuildingValid)
			{
				ntsInfosSingle.Add(NTS_BuildBattlementInfoSingle.ConvertFrom(total.BuildBattlementInfosSingle[i]));
			}
		}
		// ToArray copies the scratch list, so the result stays intact after the next call clears
		// it; Priority travels as a byte, so only 0 to 255 arrive unchanged.
		return new NTS_BuildBattlementInfoTotal
		{
			IsInstantBuild = DebugSettings.IS_INSTANT_BUILD,
			OwnerID = total.OwnerID,
			Priority = (byte)total.Priority,
			OffSet = total.OffSet,
			ItemID = total.ItemBuildComponent.PSIItem.ID,
			RotationType = total.RotationType,
			NTS_BuildBattlementInfosSingle = ntsInfosSingle.ToArray()
		};
	}

	public static void CopyTo(BuildBattlementInfoTotal total, NTS_BuildBattlementInfoTotal nts)
	{
		// The item found by ItemID must be an ItemBuildComponent, or the cast throws.
		total.ItemBuildComponent = (ItemBuildComponent)ItemDataBase.GetItemByID(nts.ItemID);
		total.RotationType = nts.RotationType;
		total.OwnerID = nts.OwnerID;
		total.Priority = nts.Priority;
		total.OffSet = nts.OffSet;
		total.BuildBattlementInfosSingle.Clear();
		for (int i = 0; i < nts.NTS_BuildBattlementInfosSingle.Length; i++)
		{
			total.BuildBattlementInfosSingle.Add(ConvertToBuildBattlementInfoSingleAtIndex(nts, i));
		}
	}

	// Rebuilt entries are valid, since only valid ones were sent.
	public static BuildBattlementInfoSingle ConvertToBuildBattlementInfoSingleAtIndex(NTS_BuildBattlementInfoTotal nts, int index)
	{
		return new BuildBattlementInfoSingle()
		{
			TerrainBlock = NTIdentityManager.GetObjectAs<TerrainBlock>(nts.NTS_BuildBattlementInfosSingle[index].TerrainBlock),
			OffSet = nts.OffSet,
			OwnerID = nts.OwnerID,
			RotationType = nts.RotationType,
			IsBuildingValid = true
		};
	}
}
