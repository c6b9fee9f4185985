/*
 * Wall-mounted component with empty init and load, whose save returns a new object. To find an NPC
 * build position it first tries the base search. If that finds nothing, it asks the build
 * component registered at its bottom block.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class BuildComponentPreOnWall : BuildComponentPre
{
	public void InitBuildComponentPreOnWall()
	{
	}

	public void LoadBuildComponentPreOnWall(SaveBuildComponentPreOnWall save)
	{
	}

	public SaveBuildComponentPreOnWall SaveBuildComponentPreOnWall()
	{
		return new SaveBuildComponentPreOnWall();
	}

	public override TerrainBlock GetValidTerrainBlockForNpcBuild(TerrainBlock terrainBlockStart, uint tpnl, ref Vector3 endRotation, Func<TerrainBlock, bool> tfValidFunction, HashSet<TerrainNavLevel> invalidTerrainNavLevels)
	{
		TerrainBlock validTerrainBlockForNpcBuild = base.GetValidTerrainBlockForNpcBuild(terrainBlockStart, tpnl, ref endRotation, tfValidFunction, invalidTerrainNavLevels);
		if (validTerrainBlockForNpcBuild != null)
		{
			return validTerrainBlockForNpcBuild;
		}
		// The fallback goes one level only, to whatever component is registered at the bottom
		// block. If none is registered, the result is null.
		BuildComponent buildComponentBelow = MainManager.TerrainBlockInfoDataBase.GetEntryAsType<BuildComponent>(TF.TerrainBlockBottomBlock(base.TerrainBlock));
		if (buildComponentBelow != null)
		{
			return buildComponentBelow.GetValidTerrainBlockForNpcBuild(terrainBlockStart, tpnl, ref endRotation, tfValidFunction, invalidTerrainNavLevels);
		}
		return null;
	}
}
