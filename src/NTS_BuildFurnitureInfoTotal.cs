/*
 * Packs a furniture build request for the network and unpacks it on arrival. ConvertFrom sends
 * only the placements whose IsBuildingValid is true. CopyTo sets the item, owner, priority,
 * rotation and move target, derives Mode, then rebuilds the placement list one entry at a time.
 * For example, three placements with the second one invalid travel as two and arrive as two valid
 * placements.
 */
using System.Collections.Generic;
using UnityEngine;

public struct NTS_BuildFurnitureInfoTotal
{
	public long TimeStamp;
	public bool IsInstantBuild;
	public int ItemID;
	public int OwnerID;
	public byte Priority;
	public BuildComponentBase.ROATATION_TYPE RotationType;

	public NTS_BuildFurnitureInfoSingle[] NTS_BuildFurnitureInfosSingle;

	public NTS_PowerSystemStateChanges NTS_PowerSystemStateChanges;

	public bool IsMoveFurniture;
	public int BuildComponentMoveID;

	public bool IsEmpty() { return NTS_BuildFurnitureInfosSingle.Length == 0; }

	/// <summary>
	/// Scratch list shared by every ConvertFrom call. It is cleared first and copied out with
	/// ToArray, so the returned struct never holds the list itself.
	/// </summary>
	private static List<NTS_BuildFurnitureInfoSingle> nts_BuildFurnitureInfosSingle = new List<NTS_BuildFurnitureInfoSingle>();

	public static NTS_BuildFurnitureInfoTotal ConvertFrom(BuildFurnitureInfoTotal buildFurnitureInfoTotal)
	{
		nts_BuildFurnitureInfosSingle.Clear();
		for (int i = 0; i < buildFurnitureInfoTotal.BuildModeInfosSingle.Count; i++)
		{
			if (buildFurnitureInfoTotal.BuildModeInfosSingle[i].IsBuildingValid)
			{
				nts_BuildFurnitureInfosSingle.Add(NTS_BuildFurnitureInfoSingle.ConvertFrom(buildFurnitureInfoTotal.BuildModeInfosSingle[i]));
			}
		}

		// IsInstantBuild is taken from DebugSettings.IS_INSTANT_BUILD rather than from the source
		// object, and BuildComponentMoveID is the network id of the component being moved.
		return new NTS_BuildFurnitureInfoTotal
		{
			OwnerID = buildFurnitureInfoTotal.OwnerID,
			Priority = (byte)buildFurnitureInfoTotal.Priority,
			IsInstantBuild = DebugSettings.IS_INSTANT_BUILD,
			ItemID = buildFurnitureInfoTotal.ItemBuildComponent.PSIItem.ID,
			IsMoveFurniture = buildFurnitureInfoTotal.IsMoveFurniture,
			BuildComponentMoveID = NTIdentityManager.GetIDOfObject(buildFurnitureInfoTotal.BuildComponentMove),
			RotationType = buildFurnitureInfoTotal.RotationType,
			NTS_BuildFurnitureInfosSingle = nts_BuildFurnitureInfosSingle.ToArray()
		};
	}

	public static void CopyTo(BuildFurnitureInfoTotal buildFurnitureInfoTotal, NTS_BuildFurnitureInfoTotal nts)
	{
		buildFurnitureInfoTotal.ItemBuildComponent = (ItemBuildComponent)ItemDataBase.GetItemByID(nts.ItemID);
		buildFurnitureInfoTotal.OwnerID = nts.OwnerID;
		buildFurnitureInfoTotal.Priority = nts.Priority;
		buildFurnitureInfoTotal.RotationType = nts.RotationType;
		buildFurnitureInfoTotal.IsMoveFurniture = nts.IsMoveFurniture;
		buildFurnitureInfoTotal.BuildComponentMove = NTIdentityManager.GetObjectAs<BuildComponent>(nts.BuildComponentMoveID);
		// Mode is derived from ItemBuildComponent, so this line must run after the item is
		// assigned above.
		buildFurnitureInfoTotal.Mode = BuildingManager.GetModeOfBuildFurnitureInfoTotal(buildFurnitureInfoTotal.ItemBuildComponent);

		//Wichtig, sonst ist da am anfang immer der letze Stand drinnen,
		buildFurnitureInfoTotal.BuildModeInfosSingle.Clear();
		for (int i = 0; i < nts.NTS_BuildFurnitureInfosSingle.Length; i++)
		{
			buildFurnitureInfoTotal.BuildModeInfosSingle.Add(
				ConvertToBuildFurnitureInfoSingleAtIndex(nts, i)
			);
		}
	}

	/// <summary>
	/// Turns one received placement back into a BuildModeInfoSingle. It unpacks the index with
	/// NTS_TerrainBlock.ConvertToIndex and looks it up through TF. Because only valid placements
	/// were sent, IsBuildingValid is set to true.
	/// </summary>
	public static BuildModeInfoSingle ConvertToBuildFurnitureInfoSingleAtIndex(NTS_BuildFurnitureInfoTotal nts, int index)
	{
		return new BuildModeInfoSingle()
		{
			TerrainBlock = TF.GetTerrainBlockAtIndex(NTS_TerrainBlock.ConvertToIndex(nts.NTS_BuildFurnitureInfosSingle[index].TerrainBlockIndex)),
			IsBuildingValid = true
		};
	}
}
