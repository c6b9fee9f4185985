/*
 * Handles a lightning protector that owns a circle visualizer of its protection area. It also
 * lifts itself by a roof's height offset when a roof sits on its bottom block. Init creates and
 * updates the visualizer and sets the height straight away. Load does nothing, and the same three
 * steps run later in LoadAfterAllLoaded. Destroy hands the visualizer back to BuildWeatherManager.
 * NPC build placement depends on the protector type.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class BuildComponentPreLightningProtector : BuildComponentPre
{
	[SerializeField]
	private VisualizerCircleLP visLP;

	public void InitBuildComponentLightingProtectorPre()
	{
		CreateVisualizer();
		UpdateVisualizer();
		SetHeight();
	}

	public void LoadBuildComponentPreLightningProtector(SaveBuildComponentPreLightningProtector save)
	{
	}

	public void LoadAfterAllLoaded()
	{
		CreateVisualizer();
		UpdateVisualizer();
		SetHeight();
	}

	public SaveBuildComponentPreLightningProtector SaveBuildComponentPreLightningProtector()
	{
		return new SaveBuildComponentPreLightningProtector();
	}

	private void SetHeight()
	{
		// Roofs are looked up on the bottom block of this component's block.
		TerrainBlock bottomBlock = TF.TerrainBlockBottomBlock(base.TerrainBlock);
		// Both offsets are added to the position captured here, so if both a roof and a pre-build
		// roof exist, the pre-build roof's offset is the one that stays.
		Vector3 position = base.transform.position;
		BuildComponentRoof roof = MainManager.TerrainBlockInfoDataBase.GetEntryAsType<BuildComponentRoof>(bottomBlock);
		if (roof != null)
		{
			base.transform.position = position + new Vector3(0f, BuildRoofManager.GetOffSetOfRoofHeightType(roof.BuildConstructionInfoSingle.RoofHeightType));
		}
		BuildComponentPreRoof preRoof = MainManager.TerrainBlockInfoDataBase.GetEntryAsType<BuildComponentPreRoof>(bottomBlock);
		if (preRoof != null)
		{
			base.transform.position = position + new Vector3(0f, BuildRoofManager.GetOffSetOfRoofHeightType(preRoof.BuildConstructionInfoSingle.RoofHeightType));
		}
	}

	private void CreateVisualizer()
	{
		// A visualizer that already exists is kept, so a repeated call makes no second one.
		if (!(visLP != null))
		{
			visLP = BuildWeatherManager.CreateVizualizerLP();
			ItemBuildComponentLightningProtector itemBuildComponentLightningProtector = (ItemBuildComponentLightningProtector)base.ItemBuildComponent;
			// The circle is centred on the item's ProtectionPoint, converted to world space for
			// this component.
			Vector3 pointOfBuildComponent = BuildingManager.GetPointOfBuildComponent(this, itemBuildComponentLightningProtector.PSIBuildComponentLightingProtector.ProtectionPoint);
			visLP.ReInit(pointOfBuildComponent, itemBuildComponentLightningProtector.PSIBuildComponentLightingProtector.ProtectionRange, itemBuildComponentLightningProtector.PSIBuildComponentLightingProtector.VizualizationCircleHeight, itemBuildComponentLightningProtector.PSIBuildComponentLightingProtector.ProtectionHeight);
			visLP.SetVisible(true);
			// The material is chosen from the AI player that owns this identity.
			visLP.SetMaterialPre(AIPlayerManager.GetAIPlayer(base.NTIdentity.OwnerID));
		}
	}

	public override void DestroyBuildComponentPre()
	{
		base.DestroyBuildComponentPre();
		BuildWeatherManager.DestroyVizualizerLP(visLP);
	}

	/// <summary>
	/// The checks run in order. With no main player the circle is hidden. While the player is
	/// building a protector, or has this one selected, it is shown. It is also shown when any
	/// pre-build or built protector is selected and LIGHTNINGPROTECTOR_VISS is ALL. Otherwise it is
	/// hidden.
	/// </summary>
	public void UpdateVisualizer()
	{
		if (!(visLP == null))
		{
			if (MainManager.MainPlayer == null)
			{
				visLP.SetVisible(false);
				return;
			}
			if (MainManager.MainPlayer.PlayerBuildController.IsBuildLigthingProtector())
			{
				visLP.SetVisible(true);
				return;
			}
			if (MainManager.MainPlayer.PlayerBuildComponentController.CurrentBuildComponentPreLightningProtector == this)
			{
				visLP.SetVisible(true);
				return;
			}
			if (MainManager.MainPlayer.PlayerBuildComponentController.CurrentBuildComponentPreLightningProtector != null && Settings.LIGHTNINGPROTECTOR_VISS == Settings.LIGHTNINGPROTECTOR_VIS.ALL)
			{
				visLP.SetVisible(true);
				return;
			}
			if (MainManager.MainPlayer.PlayerBuildComponentController.CurrentBuildComponentLightningProtector != null && Settings.LIGHTNINGPROTECTOR_VISS == Settings.LIGHTNINGPROTECTOR_VIS.ALL)
			{
				visLP.SetVisible(true);
				return;
			}
			visLP.SetVisible(false);
		}
	}

	public override TerrainBlock GetValidTerrainBlockForNpcBuild(TerrainBlock terrainBlockStart, uint tpnl, ref Vector3 endRotation, Func<TerrainBlock, bool> tfValidFunction, HashSet<TerrainNavLevel> invalidTerrainNavLevels)
	{
		// Only the ROOF type uses the protector-specific search; every other type uses the base
		// search.
		if (((ItemBuildComponentLightningProtector)base.ItemBuildComponent).PSIBuildComponentLightingProtector.Type == BuildComponentLightningProtector.TYPE.ROOF)
		{
			return BMF.TryGetTerrainBlockBuildConstructionLP(terrainBlockStart, base.TerrainBlock, tpnl, ref endRotation, tfValidFunction, invalidTerrainNavLevels);
		}
		return base.GetValidTerrainBlockForNpcBuild(terrainBlockStart, tpnl, ref endRotation, tfValidFunction, invalidTerrainNavLevels);
	}
}
