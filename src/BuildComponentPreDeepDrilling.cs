/*
 * Sets up a deep-drilling build component before it is built, and keeps it registered with the
 * deep drilling manager under a target terrain block until it is built or destroyed. Init takes
 * the target block from the first DEEP_DRILLING connector it is given. Load instead restores that
 * block from a saved identity. Both then set up the pipe mesh controller and register the same
 * way. SetBuild and DestroyBuildComponentPre share the IsBuilt flag, so the registration is
 * removed by whichever of them runs first.
 */
using System.Collections.Generic;
using UnityEngine;

public class BuildComponentPreDeepDrilling : BuildComponentPreConsumer
{
	/// <summary>
	/// Stays null when Init finds no DEEP_DRILLING connector, and null is then what gets registered
	/// with the manager.
	/// </summary>
	public TerrainBlock TerrainBlockDeepDrilling;

	[SerializeField]
	private BuildComponentDeepDrilling.DeepDrillingPipeMeshController deepDrillingPipeMeshController;

	/// <summary>
	/// Set only by SetBuild; DestroyBuildComponentPre checks it to avoid a second removal.
	/// </summary>
	public bool IsBuilt;

	public void InitBuildComponentPreDeepDrilling(List<TerrainBlockConnector> terrainBlockConnectors)
	{
		foreach (TerrainBlockConnector terrainBlockConnector in terrainBlockConnectors)
		{
			if (terrainBlockConnector.ConnectorType == CONNECTOR_TYPE.DEEP_DRILLING)
			{
				// The first matching connector wins, and the break means any later DEEP_DRILLING
				// connectors are ignored.
				TerrainBlockDeepDrilling = TF.TerrainBlockBottomBlock(terrainBlockConnector.TerrainBlock);
				break;
			}
		}
		deepDrillingPipeMeshController.Init(this, base.TerrainBlock, ((ItemBuildComponentDeepDrilling)base.ItemBuildComponent).PSIBuildComponentDeepDrilling, BuildComponentTransparentConroller.MaterialNormal, true);
		MainManager.BuildingManager.BuildDeepDrillingManager.AddBuildComponentDeepDrilling(this, TerrainBlockDeepDrilling);
	}

	public void LoadBuildComponentPreDeepDrilling(SaveBuildComponentPreDeepDrilling save)
	{
		TerrainBlockDeepDrilling = NTIdentityManager.GetObjectAs<TerrainBlock>(save.TerrainBlockDeepDrilling);
		deepDrillingPipeMeshController.Init(this, base.TerrainBlock, ((ItemBuildComponentDeepDrilling)base.ItemBuildComponent).PSIBuildComponentDeepDrilling, BuildComponentTransparentConroller.MaterialNormal, true);
		MainManager.BuildingManager.BuildDeepDrillingManager.AddBuildComponentDeepDrilling(this, TerrainBlockDeepDrilling);
	}

	public void SetBuild()
	{
		IsBuilt = true;
		MainManager.BuildingManager.BuildDeepDrillingManager.RemoveBuildComponentDeepDrilling(this, TerrainBlockDeepDrilling);
	}

	public override void DestroyBuildComponentPre()
	{
		base.DestroyBuildComponentPre();
		// A built component was already unregistered in SetBuild.
		if (!IsBuilt)
		{
			MainManager.BuildingManager.BuildDeepDrillingManager.RemoveBuildComponentDeepDrilling(this, TerrainBlockDeepDrilling);
		}
	}

	public override void ResetTransparency()
	{
		base.ResetTransparency();
		// The pipe meshes take their transparency from the index of the current transparent-mode
		// section.
		int index = TransparentLayerManager.CurrentTransparentModeSection.Index;
		deepDrillingPipeMeshController.ResetTransparentcy(index);
	}
}
