/*
 * Wall-mounted build components. For pictures, a nested controller keeps a picture key and sets
 * the renderer's material to that picture's burned or normal material. The key can come from save
 * data, from a move, from the local client choosing a picture (which also queues a network state
 * update) or from a received update, and each path ends by reapplying the material. The material
 * overrides reapply the picture after the base class has changed materials.
 */
using UnityEngine;
using UnityEngine.Networking;
using System.Collections.Generic;
using System;

public class BuildComponentOnWall : BuildComponent
{
	public ONWALL_TYPE Type;
	public BuildPictureController PictureController = new BuildPictureController();
	public enum ONWALL_TYPE
	{
		PICTURE,
		BANNER,
	}

	public BuildComponentOnWall()
	{
		
	}

	//
	// INIT
	// 

	public void InitBuildComponentOnWall()
	{
		// Banners keep whatever material the renderer already has.
		if (Type == ONWALL_TYPE.PICTURE)
		{
			PictureController.ResetPictureMaterial(this);
		}
	}

	public void LoadBuildComponentOnWall(SaveBuildComponentOnWall save)
	{
		if (Type == ONWALL_TYPE.PICTURE)
		{
			PictureController.PictureKey = save.KeyPicture;
			PictureController.ResetPictureMaterial(this);
		}
	}

	//
	// SAVE
	// 
	
	public SaveBuildComponentOnWall SaveBuildComponentOnWall()
	{
		return new SaveBuildComponentOnWall()
		{
			KeyPicture = PictureController.PictureKey
		};
	}

	//
	// NT
	//
	public void NTStateUpdateClient(PictureInfo pictureInfo)
	{
		NTS_StateUpdateBuildComponentOnWall nts = new NTS_StateUpdateBuildComponentOnWall()
		{
			NTIdentityIDBuildComponent = NTIdentity.ID,
			KeyPicture = pictureInfo.Key
		};
		// The key is applied locally before the update is queued. NTStateUpdateFromNTS applies a
		// received key without queuing, so that key is not sent on again.
		PictureController.PictureKey = nts.KeyPicture;
		PictureController.ResetPictureMaterial(this);
		MainManager.NetworkMainManager.NetworkStateUpdateManager.NTStateUpdateContollerBuildComponentOnWall.AddStateUpdate(NTIdentity.ID, nts);
		PlayerBuildComponentController.TryReInitBuildComponent(this);
	}

	public void NTStateUpdateFromNTS(NTS_StateUpdateBuildComponentOnWall nts)
	{
		PictureController.PictureKey = nts.KeyPicture;
		PictureController.ResetPictureMaterial(this);
		PlayerBuildComponentController.TryReInitBuildComponent(this);
	}
	
	//
	// Init
	// 

	public void InitFromMove(string pictureKey)
	{
		// There is no Type check here, unlike the load and material paths.
		PictureController.PictureKey = pictureKey;
		PictureController.ResetPictureMaterial(this);
	}

	public override void SetMaterialBurned(Material mB)
	{
		base.SetMaterialBurned(mB);
		// This runs after the base call, so the picture renderer ends with the picture material
		// that matches the current burn state.
		if (Type == ONWALL_TYPE.PICTURE)
		{
			PictureController.ResetPictureMaterial(this);
		}
	}
	public override void SetMaterialNormal()
	{
		base.SetMaterialNormal();
		if (Type == ONWALL_TYPE.PICTURE)
		{
			PictureController.ResetPictureMaterial(this);
		}
	}

	public override void DestroyBuildComponent(long timeStamp)
	{
		base.DestroyBuildComponent(timeStamp);
		
	}

	public override TerrainBlock GetValidTerrainBlockForNpcBuild(TerrainBlock terrainBlockStart, uint tpnl, ref Vector3 endRotation, Func<TerrainBlock, bool> tfValidFunction, HashSet<TerrainNavLevel> invalidTerrainNavLevels)
	{
		// If the base finds no block, the search falls to the build component on the block below
		// this one, when there is one.
		TerrainBlock tb = base.GetValidTerrainBlockForNpcBuild(terrainBlockStart, tpnl, ref endRotation, tfValidFunction, invalidTerrainNavLevels);
		if (tb != null)
		{
			return tb;
		}
		
		BuildComponent buildComponent = MainManager.TerrainBlockInfoDataBase.GetEntryAsType<BuildComponent>(TF.TerrainBlockBottomBlock(TerrainBlock));
		if (buildComponent != null)
		{
			return buildComponent.GetValidTerrainBlockForNpcBuild(terrainBlockStart, tpnl, ref endRotation, tfValidFunction, invalidTerrainNavLevels);
		}

		return null;
	}

	//
	// BuildPictureController BuildPictureController
	//

	[System.Serializable]
	public class BuildPictureController
	{
		[SerializeField]
		public MeshRenderer MeshRendererPicture;
		[SerializeField]
		public MeshFilter MeshFilterPicture;
		public BuildPictureManager.PICTURE_TYPE PictureType;

		public string PictureKey = "default";

		public BuildPictureController()
		{
		
		}

		/// <summary>
		/// Looks up the PictureInfo for the key and picture type, then picks its burned or normal
		/// material from the owning component's burn state.
		/// </summary>
		public void ResetPictureMaterial(BuildComponent buildComponent)
		{
			PictureInfo pictureInfo = BuildPictureManager.GetPictureInfoByKey(PictureKey, PictureType);
			if (buildComponent.BCM.BCMBurnController.IsBurned())
			{
				MeshRendererPicture.sharedMaterial = pictureInfo.MaterialPictureBurned;
			}
			else
			{
				MeshRendererPicture.sharedMaterial = pictureInfo.MaterialPicture;
			}
		}
	}
}
