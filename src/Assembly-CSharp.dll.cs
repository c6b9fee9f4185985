/*
 * Plans replacing an already built component with a different build item: the old part is torn
 * down, its salvage offsets what the new item needs, and the rest of the materials are delivered
 * into slots before construction. InitItem sets up a new job once BuildComponent is assigned, and
 * Load restores a saved one. Both rebuild the slot requirements through InitBCIB from the same
 * halved health factor that ExecuteReplaceMaterial later uses, so the amounts deducted and the
 * amounts dropped agree. Init picks a Type from the component's class and draws a blueprint
 * marker, and Destroy removes the marker that matches that Type. Items arrive through
 * AddFromItemContainerCollectorServer or AddItemFromNTS, and each path ends by refreshing the main
 * player's controller.
 */
using System.Collections.Generic;
using UnityEngine;

public class TerrainJobReplaceBuildComponent : TerrainJobBase
{
	public enum TYPE
	{
		DEFAULT,
		/// <summary>
		/// Used for components that match none of the specific classes but pass CheckIsFoundation;
		/// they are drawn and removed with DESTROYBCT rather than DESTROYBC.
		/// </summary>
		DEFAULTT,
		PC,
		ROOF,
		FLOOR,
		WALL,
		DOORFRAME,
		WINDOWFRAME,
		DOOR,
		WINDOW
	}

	/// <summary>
	/// Set by Init from the runtime class of BuildComponent. Destroy relies on it to remove the
	/// same marker that Init added.
	/// </summary>
	public TYPE Type;

	public BuildComponent BuildComponent;

	public ItemBuildComponent ItemBuildComponentReplace;

	/// <summary>
	/// Half of the component's 0..1 health when the job was created. It is saved and restored, so
	/// salvage amounts stay the same across a reload.
	/// </summary>
	public float BuildComponentInitHealthFactor;

	public NTProgressController NTProgressController = new NTProgressController();

	public NTProgressFailController NTProgressFailController = new NTProgressFailController();

	public BCIB BCIB = new BCIB();

	public BCMPriorityController BCMPriorityController = new BCMPriorityController();

	public void InitItem(ItemBuildComponent item, int priority)
	{
		ItemBuildComponentReplace = item;
		// For example, a part at 0.8 health gives a factor of 0.4 when its salvage is worked out.
		BuildComponentInitHealthFactor = BuildComponent.BuildComponentStatusController.GetHealthValue01() * 0.5f;
		InitBCIB();
		BCMPriorityController.Init(this);
		BCMPriorityController.Priority = priority;
		// The job time is half the old part's destroy time plus the new part's build time. For
		// example, a destroy time of 10 and a build time of 6 give 11. This overwrites the
		// DestroyTime set earlier by Init.
		NTProgressController.ReInit(BuildComponent.ItemBuildComponent.PSIBuildInfo.DestroyTime / 2f + item.PSIBuildInfo.BuildTime);
	}

	public void Load(SaveTerrainJobReplaceBuildComponent save)
	{
		NTIdentity = NTIdentityManager.LoadNTIdentiy(save.SaveNTIdentity, this);
		NTRefID = save.NTRefID;
		Type = save.Type;
		// BuildComponent must be resolved before Init, because Init reads its class and its
		// blueprint info.
		BuildComponent = NTIdentityManager.GetObjectAs<BuildComponent>(save.NTIDBuildComponent);
		// Init also sets Type again from the component's class and resets progress to DestroyTime.
		// The saved progress loaded on the next line then replaces that value.
		Init();
		NTProgressController.Load(save.SaveNTProgressController);
		NTProgressFailController.Load(save.SaveNTProgressFailController);
		BuildComponentInitHealthFactor = save.BuildComponentInitHealthFactor;
		ItemBuildComponentReplace = ItemDataBase.GetItemByID<ItemBuildComponent>(save.ItemBuildComponentReplace);
		// The requirement slots are rebuilt from the restored factor and item before BCIB.Load, so
		// the loaded contents fill slots that already exist.
		InitBCIB();
		BCIB.Load(save.SaveBCIB);
		BCMPriorityController.Load(save.SaveBCMPriorityController, this);
	}

	public SaveTerrainJobReplaceBuildComponent Save()
	{
		return new SaveTerrainJobReplaceBuildComponent
		{
			SaveNTIdentity = NTIdentityManager.ConvertToSaveNTIdentity(NTIdentity),
			Type = Type,
			NTRefID = NTRefID,
			NTIDBuildComponent = BuildComponent.NTIdentity.ID,
			SaveNTProgressController = NTProgressController.Save(),
			SaveNTProgressFailController = NTProgressFailController.Save(),
			BuildComponentInitHealthFactor = BuildComponentInitHealthFactor,
			ItemBuildComponentReplace = ItemBuildComponentReplace.PSIItem.ID,
			SaveBCIB = BCIB.Save(),
			SaveBCMPriorityController = BCMPriorityController.Save()
		};
	}

	public void ExecuteReplaceMaterial()
	{
		List<PSIItemUnit> salvagedUnits = BuildStructureManager.GetPSIItemUnitsIfDestroy(BuildComponent, BuildComponentInitHealthFactor);
		foreach (PSIItemUnit salvaged in salvagedUnits)
		{
			bool isRequired = false;
			int surplus = salvaged.Count;
			foreach (PSIItemUnit required in ItemBuildComponentReplace.PSIBuildInfo.RequiredItemUnits)
			{
				if (salvaged.IDItem == required.IDItem)
				{
					isRequired = true;
					// The deducted amount is required minus the clamped remainder. With 5 required
					// and 3 salvaged, the clamp gives 2, 3 is deducted and the surplus is 0. With
					// 5 required and 5 salvaged, the clamp gives 1, 4 is deducted and 1 is
					// dropped. With 5 required and 8 salvaged, 4 is deducted and 4 are dropped.
					surplus -= required.Count - Mathf.Clamp(required.Count - salvaged.Count, 1, required.Count);
					break;
				}
			}
			// A salvaged item type the new part also needs only drops the amount that was not
			// deducted from the required counts in InitBCIB.
			if (isRequired && surplus <= 0)
			{
				continue;
			}
			// Salvaged types the new part does not need are dropped in full at the component's
			// block and belong to its owner.
			BuildStructureManager.AddItemUnitSpawn(ItemUnitResource.NewItemUnitResource(ItemDataBase.GetItemByID<ItemResource>(salvaged.IDItem), surplus, null, default(ItemUnitResource.StatusX)), BuildComponent.TerrainBlock, BuildComponent.NTIdentity.OwnerID);
		}
	}

	private void InitBCIB()
	{
		List<PSIItemUnit> requiredUnits = new List<PSIItemUnit>();
		List<PSIItemUnit> salvagedUnits = BuildStructureManager.GetPSIItemUnitsIfDestroy(BuildComponent, BuildComponentInitHealthFactor);
		foreach (PSIItemUnit required in ItemBuildComponentReplace.PSIBuildInfo.RequiredItemUnits)
		{
			PSIItemUnit copy = required.GetCopy();
			foreach (PSIItemUnit salvaged in salvagedUnits)
			{
				if (salvaged.IDItem == copy.IDItem)
				{
					// The clamp keeps at least one unit of each required type to deliver, even if
					// salvage covers all of it. It also keeps the count from going above the
					// original requirement.
					copy.Count = Mathf.Clamp(copy.Count - salvaged.Count, 1, copy.Count);
					break;
				}
			}
			requiredUnits.Add(copy);
		}
		// Each required type appears once, in the order of the new item's requirements, so slot
		// indexes follow that order.
		BCIB.ReInit(requiredUnits);
	}

	public override void Init()
	{
		NTProgressController.ReInit(BuildComponent.ItemBuildComponent.PSIBuildInfo.DestroyTime);
		// Each check uses Unity's object bool conversion on the as-cast, so it passes only for a
		// live component of that class. The first match wins, and the generic cases come last.
		if (BuildComponent as BuildComponentPowerCable)
		{
			Type = TYPE.PC;
			// Every branch colours its marker with the owner's ColorBluePrint material.
			MainManager.TerrainManager.TerrainBlockVisManager.AddTerrainBlockVisualizePC(((BuildComponentPowerCable)BuildComponent).BuildPowerCableInfoSingle, AIPlayerManager.GetGeneralMaterials(NTIdentity.OwnerID).MCs.ColorBluePrint);
		}
		else if (BuildComponent as BuildComponentRoof)
		{
			Type = TYPE.ROOF;
			MainManager.TerrainManager.TerrainBlockVisManager.AddTerrainBlockVisualizeRoof(((BuildComponentRoof)BuildComponent).BuildConstructionInfoSingle, AIPlayerManager.GetGeneralMaterials(NTIdentity.OwnerID).MCs.ColorBluePrint);
		}
		else if (BuildComponent as BuildComponentFoundation)
		{
			Type = TYPE.FLOOR;
			MainManager.TerrainManager.TerrainBlockVisManager.AddTerrainBlockVisualizeFloor(((BuildComponentFoundation)BuildComponent).BuildConstructionInfoSingle, AIPlayerManager.GetGeneralMaterials(NTIdentity.OwnerID).MCs.ColorBluePrint);
		}
		else if (BuildComponent as BuildComponentWall)
		{
			Type = TYPE.WALL;
			MainManager.TerrainManager.TerrainBlockVisManager.AddTerrainBlockVisualizeWall(((BuildComponentWall)BuildComponent).BuildWallInfoSingle, AIPlayerManager.GetGeneralMaterials(NTIdentity.OwnerID).MCs.ColorBluePrint);
		}
		else if (BuildComponent as BuildComponentDoorFrame)
		{
			Type = TYPE.DOORFRAME;
			MainManager.TerrainManager.TerrainBlockVisManager.AddTerrainBlockVisualizeDoorFrame(((BuildComponentDoorFrame)BuildComponent).BuildWallInfoSingle, AIPlayerManager.GetGeneralMaterials(NTIdentity.OwnerID).MCs.ColorBluePrint);
		}
		else if (BuildComponent as BuildComponentWindowFrame)
		{
			Type = TYPE.WINDOWFRAME;
			MainManager.TerrainManager.TerrainBlockVisManager.AddTerrainBlockVisualizeWindowFrame(((BuildComponentWindowFrame)BuildComponent).BuildWallInfoSingle, AIPlayerManager.GetGeneralMaterials(NTIdentity.OwnerID).MCs.ColorBluePrint);
		}
		else if (BuildComponent as BuildComponentDoor)
		{
			Type = TYPE.DOOR;
			// Doors and windows have no stored info object, so one is built from the block and
			// rotation. Destroy builds it again with the same arguments to remove it.
			MainManager.TerrainManager.TerrainBlockVisManager.AddTerrainBlockVisualizeConstructionInner(BuildConstructionInnerInfoSingle.CreateInfo(BuildConstructionInnerInfoSingle.TYPE.DOOR, BuildComponent.TerrainBlock, BuildComponent.RotationType), AIPlayerManager.GetGeneralMaterials(NTIdentity.OwnerID).MCs.ColorBluePrint);
		}
		else if (BuildComponent as BuildComponentWindow)
		{
			Type = TYPE.WINDOW;
			MainManager.TerrainManager.TerrainBlockVisManager.AddTerrainBlockVisualizeConstructionInner(BuildConstructionInnerInfoSingle.CreateInfo(BuildConstructionInnerInfoSingle.TYPE.WINDOW, BuildComponent.TerrainBlock, BuildComponent.RotationType), AIPlayerManager.GetGeneralMaterials(NTIdentity.OwnerID).MCs.ColorBluePrint);
		}
		else if (BuildComponent.CheckIsFoundation())
		{
			Type = TYPE.DEFAULTT;
			MainManager.TerrainManager.TerrainBlockVisManager.AddTerrainBlockViszualizer(BuildComponent.TerrainBlockBuildResultInfo.TerrainBlocksAffected, AIPlayerManager.GetGeneralMaterials(NTIdentity.OwnerID).MCs.ColorBluePrint, TerrainMineManager.TYPE.DESTROYBCT);
		}
		else
		{
			Type = TYPE.DEFAULT;
			MainManager.TerrainManager.TerrainBlockVisManager.AddTerrainBlockViszualizer(BuildComponent.TerrainBlockBuildResultInfo.TerrainBlocksAffected, AIPlayerManager.GetGeneralMaterials(NTIdentity.OwnerID).MCs.ColorBluePrint, TerrainMineManager.TYPE.DESTROYBC);
		}
	}

	public override void Destroy()
	{
		// The base teardown runs first. The blueprint marker is then removed according to the Type
		// recorded by Init.
		base.Destroy();
		if (Type == TYPE.PC)
		{
			MainManager.TerrainManager.TerrainBlockVisManager.RemoveTerrainBlockVisualizePC(((BuildComponentPowerCable)BuildComponent).BuildPowerCableInfoSingle);
		}
		else if (Type == TYPE.ROOF)
		{
			MainManager.TerrainManager.TerrainBlockVisManager.RemoveTerrainBlockVisualizeRoof(((BuildComponentRoof)BuildComponent).BuildConstructionInfoSingle);
		}
		else if (Type == TYPE.FLOOR)
		{
			MainManager.TerrainManager.TerrainBlockVisManager.RemoveTerrainBlockVisualizeFloor(((BuildComponentFoundation)BuildComponent).BuildConstructionInfoSingle);
		}
		else if (Type == TYPE.WALL)
		{
			MainManager.TerrainManager.TerrainBlockVisManager.RemoveTerrainBlockVisualizeWall(((BuildComponentWall)BuildComponent).BuildWallInfoSingle);
		}
		else if (Type == TYPE.DOORFRAME)
		{
			MainManager.TerrainManager.TerrainBlockVisManager.RemoveTerrainBlockVisualizeDoorFrame(((BuildComponentDoorFrame)BuildComponent).BuildWallInfoSingle);
		}
		else if (Type == TYPE.WINDOWFRAME)
		{
			MainManager.TerrainManager.TerrainBlockVisManager.RemoveTerrainBlockVisualizeWindowFrame(((BuildComponentWindowFrame)BuildComponent).BuildWallInfoSingle);
		}
		else if (Type == TYPE.DOOR)
		{
			MainManager.TerrainManager.TerrainBlockVisManager.RemoveTerrainBlockVisualizeConstructionInner(BuildConstructionInnerInfoSingle.CreateInfo(BuildConstructionInnerInfoSingle.TYPE.DOOR, BuildComponent.TerrainBlock, BuildComponent.RotationType));
		}
		else if (Type == TYPE.WINDOW)
		{
			MainManager.TerrainManager.TerrainBlockVisManager.RemoveTerrainBlockVisualizeConstructionInner(BuildConstructionInnerInfoSingle.CreateInfo(BuildConstructionInnerInfoSingle.TYPE.WINDOW, BuildComponent.TerrainBlock, BuildComponent.RotationType));
		}
		else if (Type == TYPE.DEFAULTT)
		{
			MainManager.TerrainManager.TerrainBlockVisManager.RemoveTerrainBlockViszualizer(BuildComponent.TerrainBlockBuildResultInfo.TerrainBlocksAffected, TerrainMineManager.TYPE.DESTROYBCT);
		}
		else
		{
			MainManager.TerrainManager.TerrainBlockVisManager.RemoveTerrainBlockViszualizer(BuildComponent.TerrainBlockBuildResultInfo.TerrainBlocksAffected, TerrainMineManager.TYPE.DESTROYBC);
		}
		// After the marker is gone, the player's build controller is asked to drop its reference
		// to this job.
		PlayerBuildComponentController.TryDestroyTerrainJobReplace(this);
	}

	public NTS_BuildComponentBCIBAddItem AddFromItemContainerCollectorServer(ItemContainerCollector itemContainerCollector, ref ItemUnitResource itemUnitNpc, int slotIndex)
	{
		ItemUnitResource requiredUnit = BCIB.GetRequiredItemUnit(slotIndex);
		// Moves the smaller of what the NPC carries and what the slot still needs. For example, 10
		// carried against 4 needed moves 4 and leaves 6 in the NPC's unit through the ref
		// parameter.
		int count = itemUnitNpc.Count <= requiredUnit.Count ? itemUnitNpc.Count : requiredUnit.Count;
		itemUnitNpc.Count -= count;
		NTS_BuildComponentBCIBAddItem nts = new NTS_BuildComponentBCIBAddItem();
		nts.Type = 0;
		nts.NTIdentityID = NTIdentity.ID;
		// The moved units take their item type from the container collector and their status from
		// the NPC's unit.
		nts.NTS_ItemUnit = NTS_ItemUnitResource.ConvertFrom(ItemUnitResource.NewItemUnitResource(itemContainerCollector.Item, count, null, itemUnitNpc.Status));
		// The slot index is stored as a byte, so it only carries indexes from 0 to 255.
		nts.SlotIndex = (byte)slotIndex;
		// The message is applied here first and then returned to the caller, so the same data can
		// be sent on.
		AddItemFromNTS(nts);
		return nts;
	}

	public bool IsReadyForBuild()
	{
		return BCIB.IsFull;
	}

	public void ResetFromFail()
	{
		// Part of the delivered items is lost according to the new item's fail factor. Both
		// progress controllers then start again from the beginning.
		BCIB.ResetFromFail(ItemBuildComponentReplace.PSIBuildFailInfo.LostItemsFactor);
		NTProgressController.FullReset();
		NTProgressFailController.FullReset();
		MainManager.MainPlayer.PlayerBuildComponentController.TryReInitTerrainJobReplaceBuildComponent(this);
	}

	public void AddItemFromNTS(NTS_BuildComponentBCIBAddItem nts)
	{
		BCIB.AddCountToBuildComponentItemUseInfo(NTS_ItemUnitResource.ConvertTo(nts.NTS_ItemUnit), nts.SlotIndex);
		// Progress is recalculated after each delivery, so it reflects the new slot contents
		// before the player's controller refreshes.
		BCIB.RecalculateItemProgress();
		MainManager.MainPlayer.PlayerBuildComponentController.TryReInitTerrainJobReplaceBuildComponent(this);
	}
}
