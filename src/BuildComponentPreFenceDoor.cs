/*
 * Controls a fence door's left and right side pieces, each of which is shown or hidden according
 * to its connector type. The connectors are held in BuildFenceDoorInfoSingle. Init and Load both
 * work out the block in front of the door and set up that info. Only Init then recalculates the
 * connectors and applies them to the renderers and colliders. RecalculateMesh repeats that
 * recalculate-and-apply step whenever it is called.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class BuildComponentPreFenceDoor : BuildComponentPre
{
	/// <summary>
	/// Each side has a main renderer and an optional second renderer, both switched together with
	/// that side's collider.
	/// </summary>
	[SerializeField]
	private MeshRenderer meshRendererLeft;

	[SerializeField]
	private MeshRenderer meshRendererDoor;

	[SerializeField]
	private MeshRenderer meshRendererRight;

	[SerializeField]
	private MeshRenderer meshRendererLeft2;

	[SerializeField]
	private MeshRenderer meshRendererDoor2;

	[SerializeField]
	private MeshRenderer meshRendererRight2;

	[SerializeField]
	private MeshCollider meshColliderLeft;

	[SerializeField]
	private MeshCollider meshColliderDoor;

	[SerializeField]
	private MeshCollider meshColliderRight;

	/// <summary>
	/// Found by rotating the offset (0,0,1) by RotationType and adding it to this block's index.
	/// </summary>
	public TerrainBlock TerrainBlockFront;

	public BuildFenceDoorInfoSingle BuildFenceDoorInfoSingle = default(BuildFenceDoorInfoSingle);

	public void InitBuildComponentPreFenceDoor()
	{
		TerrainBlockFront = TF.GetTerrainBlockAtIndex(BuildingManager.GetRotatetTerrainBlockIndex(new Vector3Int(0, 0, 1), RotationType) + base.TerrainBlock.TerrainBlockIndex);
		// Init and Load share this setup, but only Init goes on to RecalculateMesh.
		BMF.SetUpBuildModeInfoFenceDoorSingle(ref BuildFenceDoorInfoSingle, this);
		RecalculateMesh();
	}

	public void LoadBuildComponentPreFenceDoor(SaveBuildComponentPreFenceDoor save)
	{
		TerrainBlockFront = TF.GetTerrainBlockAtIndex(BuildingManager.GetRotatetTerrainBlockIndex(new Vector3Int(0, 0, 1), RotationType) + base.TerrainBlock.TerrainBlockIndex);
		BMF.SetUpBuildModeInfoFenceDoorSingle(ref BuildFenceDoorInfoSingle, this);
	}

	public void RecalculateMesh()
	{
		// The connectors have to be recalculated first, because SetMeshes only reads them.
		BMF.RecaluclateFenceDoor(ref BuildFenceDoorInfoSingle);
		SetMeshes();
	}

	private void SetMeshes()
	{
		// NULL hides a side, while OPEN and CLOSED both show it. The second renderers are optional
		// and may be unassigned.
		if (BuildFenceDoorInfoSingle.ConnectorL == BuildComponentFenceDoor.F_CONNECTOR_TYPE.NULL)
		{
			meshRendererLeft.enabled = false;
			if (meshRendererLeft2 != null)
			{
				meshRendererLeft2.enabled = false;
			}
			meshColliderLeft.enabled = false;
		}
		if (BuildFenceDoorInfoSingle.ConnectorL == BuildComponentFenceDoor.F_CONNECTOR_TYPE.OPEN)
		{
			meshRendererLeft.enabled = true;
			if (meshRendererLeft2 != null)
			{
				meshRendererLeft2.enabled = true;
			}
			meshColliderLeft.enabled = true;
		}
		if (BuildFenceDoorInfoSingle.ConnectorL == BuildComponentFenceDoor.F_CONNECTOR_TYPE.CLOSED)
		{
			meshRendererLeft.enabled = true;
			if (meshRendererLeft2 != null)
			{
				meshRendererLeft2.enabled = true;
			}
			meshColliderLeft.enabled = true;
		}
		// The right side follows the same rules as the left, on its own. A connector value other
		// than NULL, OPEN or CLOSED leaves that side as it was.
		if (BuildFenceDoorInfoSingle.ConnectorR == BuildComponentFenceDoor.F_CONNECTOR_TYPE.NULL)
		{
			meshRendererRight.enabled = false;
			if (meshRendererRight2 != null)
			{
				meshRendererRight2.enabled = false;
			}
			meshColliderRight.enabled = false;
		}
		if (BuildFenceDoorInfoSingle.ConnectorR == BuildComponentFenceDoor.F_CONNECTOR_TYPE.OPEN)
		{
			meshRendererRight.enabled = true;
			if (meshRendererRight2 != null)
			{
				meshRendererRight2.enabled = true;
			}
			meshColliderRight.enabled = true;
		}
		if (BuildFenceDoorInfoSingle.ConnectorR == BuildComponentFenceDoor.F_CONNECTOR_TYPE.CLOSED)
		{
			meshRendererRight.enabled = true;
			if (meshRendererRight2 != null)
			{
				meshRendererRight2.enabled = true;
			}
			meshColliderRight.enabled = true;
		}
	}

	/// <summary>
	/// NPCs build the door from a block that surrounds it.
	/// </summary>
	public override TerrainBlock GetValidTerrainBlockForNpcBuild(TerrainBlock terrainBlockStart, uint tpnl, ref Vector3 endRotation, Func<TerrainBlock, bool> tfValidFunction, HashSet<TerrainNavLevel> invalidTerrainNavLevels)
	{
		return BMF.TryGetTerrainBlockSourounding(terrainBlockStart, base.TerrainBlock, tpnl, ref endRotation, tfValidFunction, invalidTerrainNavLevels);
	}
}
