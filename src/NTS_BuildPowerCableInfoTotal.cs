/*
 * Network form of a power cable build order: shared owner, priority, direction, offset and cable
 * type, plus one entry per block, with no item id. ConvertFrom sends only entries with
 * IsBuildingValid set and records DebugSettings.IS_INSTANT_BUILD. CopyTo overwrites an existing
 * BuildPowerCableInfoTotal and rebuilds each entry with ConvertToBuildPowerCableInfoSingleAtIndex.
 * ConvertFrom sets neither TimeStamp nor NTS_PowerSystemStateChanges, so both stay at their
 * defaults until a caller fills them.
 */
using System.Collections.Generic;
using UnityEngine;

public struct NTS_BuildPowerCableInfoTotal
{
	public long TimeStamp;
	public bool IsInstantBuild;
	public int OwnerID;
	public byte Priority;
	public BuildingManager.DIRECTION_TYPE DirectionType;
	public Vector3 OffSet;
	public BuildComponentPowerCable.TYPE Type;
	public NTS_BuildPowerCableInfoSingle[] NTS_BuildPowerCableInfosSingle;
	public NTS_PowerSystemStateChanges NTS_PowerSystemStateChanges;

	// Only entries still valid are sent; IsEmpty tells when none is left.
	public bool IsEmpty() { return NTS_BuildPowerCableInfosSingle.Length == 0; }

	// Scratch list reused by every ConvertFrom; calls must not overlap.
	private static List<NTS_BuildPowerCableInfoSingle> ntsInfosSingle = new List<NTS_BuildPowerCableInfoSingle>();

	public static NTS_BuildPowerCableInfoTotal ConvertFrom(BuildPowerCableInfoTotal total)
	{
		ntsInfosSingle.Clear();
		for (int i = 0; i < total.BuildPowerCableInfosSingle.Count; i++)
		{
			if (total.BuildPowerCableInfosSingle[i].IsBuildingValid)
			{
				ntsInfosSingle.Add(NTS_BuildPowerCableInfoSingle.ConvertFrom(total.BuildPowerCableInfosSingle[i]));
			}
		}
		// ToArray copies the scratch list, so the returned array survives the next Clear; Priority
		// is narrowed to a byte.
		return new NTS_BuildPowerCableInfoTotal
		{
			IsInstantBuild = DebugSettings.IS_INSTANT_BUILD,
			OwnerID = total.OwnerID,
			Priority = (byte)total.Priority,
			OffSet = total.OffSet,
			DirectionType = total.DirectionType,
			Type = total.Type,
			NTS_BuildPowerCableInfosSingle = ntsInfosSingle.ToArray()
		};
	}

	public static void CopyTo(BuildPowerCableInfoTotal total, NTS_BuildPowerCableInfoTotal nts)
	{
		total.DirectionType = nts.DirectionType;
		total.Type = nts.Type;
		total.OwnerID = nts.OwnerID;
		total.Priority = nts.Priority;
		total.OffSet = nts.OffSet;
		total.BuildPowerCableInfosSingle.Clear();
		for (int i = 0; i < nts.NTS_BuildPowerCableInfosSingle.Length; i++)
		{
			total.BuildPowerCableInfosSingle.Add(ConvertToBuildPowerCableInfoSingleAtIndex(nts, i));
		}
	}

	// Rebuilt entries are valid, since only valid ones were sent.
	public static BuildPowerCableInfoSingle ConvertToBuildPowerCableInfoSingleAtIndex(NTS_BuildPowerCableInfoTotal nts, int index)
	{
		// The value in TerrainBlockIndex is resolved through NTIdentityManager as a TerrainBlock
		// identity, not through the grid index used by the fence and wall versions.
		return new BuildPowerCableInfoSingle()
		{
			TerrainBlock = NTIdentityManager.GetObjectAs<TerrainBlock>(nts.NTS_BuildPowerCableInfosSingle[index].TerrainBlockIndex),
			OffSet = nts.OffSet,
			DirectionType = nts.DirectionType,
			OwnerID = nts.OwnerID,
			Type = nts.Type,
			IsBuildingValid = true
		};
	}
}
