/*
 * Holds the AI's state for one map cell: a chunk key, a representative terrain block and, per
 * owner ID, a weighted sum of the build components there. A cell spans 8 blocks in x and z and 3
 * in y. Save and Load carry only the block, type, validity and look direction. MapKey and the
 * per-owner sums are not written, so they have to be set again by the manager and by
 * AddBuildComponent calls.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public partial class AIMapPoint
{
	public enum TYPE
	{
		NULL,
		MAPBORDER,
		DEFAULT,
		SIEGE
	};

	public TerrainBlock TerrainBlock;

	public TYPE Type;

	public Vector3Int MapKey;

	public bool IsValid;

	public int AIC_NeighbourValue;

	public Vector3 LookDirection;

	public Dictionary<int, AIMapPointInfo> AIMapPointInfos = new Dictionary<int, AIMapPointInfo>();

	public AIMapPoint()
	{
	}

	public void Load(SaveAIMapPoint save)
	{
		this.TerrainBlock = NTIdentityManager.GetObjectAs<TerrainBlock>(save.TerrainBlock);
		this.Type = save.Type;
		this.IsValid = save.IsValid;
		this.LookDirection = save.LookDirection;
	}

	public SaveAIMapPoint Save()
	{
		SaveAIMapPoint SAIMP = new SaveAIMapPoint();
		SAIMP.TerrainBlock = NTIdentityManager.GetTerrainBlockNTID(this.TerrainBlock);
		SAIMP.Type = Type;
		SAIMP.IsValid = IsValid;
		SAIMP.LookDirection = LookDirection;
		return SAIMP;
	}

	public bool IsAnyBuildComponentThere()
    {
		foreach(var kvp in AIMapPointInfos)
        {
			if (kvp.Value.BuildComponentCount > 0)
				return true;
        }
		return false;
    }

	public bool IsBuildComponentThere(int ownerID)
    {
		if (!AIMapPointInfos.ContainsKey(ownerID))
			return false;
		return AIMapPointInfos[ownerID].BuildComponentCount > 0;
    }

	public int GetBuildComponentCount(int ownerID)
    {
		if (!AIMapPointInfos.ContainsKey(ownerID))
			return 0;
		return AIMapPointInfos[ownerID].BuildComponentCount;
    }

	public bool IsBuildComponentInNeighbour(int ownerID)
    {
		// add=false means no missing neighbour points are created. The list is the manager's
		// shared buffer, so no other neighbour-list call may run inside this loop.
		var n = AIMapPointStructureManager.CreateAIMapPointNeighbourList(this, false);
		foreach(var neighbour in n)
        {
			if (neighbour.IsBuildComponentThere(ownerID))
				return true;
        }
		return false;
    }

	public void AddBuildComponent(ItemBuildComponent item, int ownerID)
    {
		if (!AIMapPointInfos.ContainsKey(ownerID))
			AIMapPointInfos.Add(ownerID, new AIMapPointInfo());
		// Adds the item's AIPriority rather than 1, so the field is a weighted sum: an item with
		// AIPriority 3 adds 3.
		AIMapPointInfos[ownerID].BuildComponentCount += item.PSIBuildInfo.AIPriority;
	}

	public void RemoveBuildComponent(ItemBuildComponent item, int ownerID)
    {
		// Expects the owner entry made by an earlier AddBuildComponent, because the dictionary
		// indexer throws on a missing key.
		AIMapPointInfos[ownerID].BuildComponentCount -= item.PSIBuildInfo.AIPriority;
	}

	public int GetFullBuildComponentValue()
    {
		int sum = 0;
		foreach (var kvp in AIMapPointInfos)
        {
			sum += kvp.Value.BuildComponentCount;
        }
		return sum;
    }

	public void Destroy()
    {

	}

	public void PrintInfos()
    {
		Log.Writeln("AIMapInfos");
		foreach(var kvp in AIMapPointInfos)
        {
			Log.Writeln("- " + kvp.Value.BuildComponentCount);
        }
		Log.Writeln("----------");
    }

	/// <summary>
	/// MapKey (2,1,3) gives (2*8+4, 1*3+3, 3*8+4) = (20, 6, 28), since CHUNK_SIZE_MAP_POINTS / 2 is
	/// the integer 4.
	/// </summary>
	public Vector3 GetMiddlePoint()
    {
		return new Vector3((float)MapKey.x * AIMapPointStructureManager.CHUNK_SIZE_MAP_POINTS + AIMapPointStructureManager.CHUNK_SIZE_MAP_POINTS / 2, 
			MapKey.y * 3 + 3, 
			(float)MapKey.z * AIMapPointStructureManager.CHUNK_SIZE_MAP_POINTS + AIMapPointStructureManager.CHUNK_SIZE_MAP_POINTS / 2);
    }

	public Vector2Int GetXRange()
    {
		// MapKey.x 2 gives (16, 24); blocks 16 through 23 have index / 8 == 2.
		return new Vector2Int(MapKey.x * AIMapPointStructureManager.CHUNK_SIZE_MAP_POINTS, (MapKey.x + 1) * AIMapPointStructureManager.CHUNK_SIZE_MAP_POINTS);
    }

	public Vector2Int GetYRange()
    {
		// MapKey.y 1 gives (5, 8), whose lower value matches the manager's floor level (y+1)*3-1 =
		// 5.
		return new Vector2Int((MapKey.y + 1) * 3 - 1, (MapKey.y + 2) * 3 - 1);
    }

	public Vector2Int GetZRange()
    {
		return new Vector2Int(MapKey.z * AIMapPointStructureManager.CHUNK_SIZE_MAP_POINTS, (MapKey.z + 1) * AIMapPointStructureManager.CHUNK_SIZE_MAP_POINTS);
    }

	public class AIMapPointInfo
	{
		public int BuildComponentCount;

		public bool IsInSourounding;

		public AIMapPointInfo()
		{
        }
	}
}
