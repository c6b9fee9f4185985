/*
 * Keeps three sets of AI map points: start points near the map border, siege points, and default
 * points, one per 8x8x3-block cell, created around build components. AddBuildComponent and
 * RemoveBuildComponent change per-owner weights on a component's cell and queue that cell and its
 * same-level neighbours. ExecuteUpdate then drains the queue. It drops cells with no components in
 * or next to them and moves each remaining cell's terrain block onto a walkable block. Neighbour
 * lookups return one shared static list, which the next lookup clears.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;

public static class AIMapPointStructureManager
{
    public const int CHUNK_SIZE_MAP_POINTS = 8;

    public const int HILL_BORDER = 8;

    public static Dictionary<TerrainBlock, AIMapPoint> AIMapPointsStart = new Dictionary<TerrainBlock, AIMapPoint>();

    public static Dictionary<Vector3Int, AIMapPoint> AIMapPointsDefault = new Dictionary<Vector3Int, AIMapPoint>();

    public static Dictionary<TerrainBlock, AIMapPoint> AIMapPointsSiege = new Dictionary<TerrainBlock, AIMapPoint>();

    /// <summary>
    /// Filled by Add, Remove and RecalculateOnTerrainBlock and emptied only by ExecuteUpdate, so
    /// changes take effect when that runs.
    /// </summary>
    private static List<AIMapPoint> aiMapPointsToUpdate = new List<AIMapPoint>();

	private static List<Vector3Int> indicesRound = new List<Vector3Int>();

	private static List<AIMapPoint> aiMapPointsNeighBour = new List<AIMapPoint>();

	public static void ExecuteUpdate()
    {
		foreach (AIMapPoint a in aiMapPointsToUpdate) 
		{
			if (!CheckAIMapPointAlreadyValid(a)) 
			{
				a.Destroy();
				// RecalculateOnTerrainBlock queues without a duplicate check, so a point may come
				// through twice; Remove on a key already gone is a no-op.
				AIMapPointsDefault.Remove(a.MapKey);
				continue;
			}
			TryRecalculateAIMapPoint(a);
        }
		aiMapPointsToUpdate.Clear();
	}

	public static void DestroyAll()
    {
		foreach(var a in AIMapPointsStart)
		{
			a.Value.Destroy();
		}
		AIMapPointsStart.Clear();

		foreach(var a in AIMapPointsDefault)
		{
			a.Value.Destroy();
		}
		AIMapPointsDefault.Clear();

		foreach(var a in AIMapPointsSiege)
		{
			a.Value.Destroy();
		}
		AIMapPointsSiege.Clear();
	}

	private static TerrainBlock GetRightTerrainBlockOfBuildComponent(BuildComponentBase b)
    {
		if (b is BuildComponentPowerCable || b is BuildComponentRoof || b is BuildComponentChimney)
			return null;

		if (b is BuildComponentFoundation)
			return b.TerrainBlock;

		// Other components count on the block at y (y/3)*3-1, one below their three-block band: y
		// 7 gives 5, whose key y is 5/3 = 1.
		return TF.GetTerrainBlockAtIndex(new Vector3Int(b.TerrainBlock.TerrainBlockIndex.x, (b.TerrainBlock.TerrainBlockIndex.y / 3) * 3 - 1, b.TerrainBlock.TerrainBlockIndex.z));
	}

	public static void RecalculateOnTerrainBlock(TerrainBlock t)
    {
		if (t == null)
			return;

		var mapKey = GetMapKeyOfTerrainBlock(t);
        if (!AIMapPointsDefault.ContainsKey(mapKey))
			return;
		var aimp = AIMapPointsDefault[mapKey];
		aiMapPointsToUpdate.Add(aimp);
	}

	public static void AddBuildComponent(BuildComponentBase b)
    {
		var terrainBlock = GetRightTerrainBlockOfBuildComponent(b);
		if (terrainBlock == null)
			return;

		Vector3Int mapKey = GetMapKeyOfTerrainBlock(terrainBlock);

		AIMapPoint aimp = null;
		if (!AIMapPointsDefault.ContainsKey(mapKey))
		{
			aimp = new AIMapPoint
			{
				Type = AIMapPoint.TYPE.DEFAULT,
				MapKey = mapKey,
				TerrainBlock = GetDefaultTerrainBlockFromMapKey(mapKey)
			};
			AIMapPointsDefault.Add(mapKey, aimp);
		}
		else
		{
			aimp = AIMapPointsDefault[mapKey];
		}
		aimp.AddBuildComponent(b.ItemBuildComponent, b.NTIdentity.OwnerID);

		// While loading, only the weights are rebuilt; creating neighbours and queueing are
		// skipped.
		if (NTSettings.IS_LOADING_BUILDCOMPONENTS)
			return;

		// add=true creates any missing neighbour, so each component leaves up to a 3x3 patch of
		// cells. The cell itself is appended to the shared buffer.
		var neighbours = CreateAIMapPointNeighbourList(aimp, true);
		neighbours.Add(aimp);
		foreach(var n in neighbours)
        {
			if (!aiMapPointsToUpdate.Contains(n))
				aiMapPointsToUpdate.Add(n);
        }
	}

	public static void RemoveBuildComponent(BuildComponentBase b)
    {
		var terrainBlock = GetRightTerrainBlockOfBuildComponent(b);
		if (terrainBlock == null)
			return;

		Vector3Int mapKey = GetMapKeyOfTerrainBlock(terrainBlock);

		if (!AIMapPointsDefault.ContainsKey(mapKey))
        {
			Log.Writeln(Log.ERROR, "AIMapPointStructure | not found to destroy");
			return;
        }

		AIMapPoint aimp = AIMapPointsDefault[mapKey];
		aimp.RemoveBuildComponent(b.ItemBuildComponent, b.NTIdentity.OwnerID);

		// add=false means removal never creates cells; cells left empty are dropped later by
		// ExecuteUpdate.
		var neighbours = CreateAIMapPointNeighbourList(aimp, false);
		neighbours.Add(aimp);
		foreach (var n in neighbours)
		{
			if (!aiMapPointsToUpdate.Contains(n))
				aiMapPointsToUpdate.Add(n);
		}
	}

	private static void TryRecalculateAIMapPoint(AIMapPoint a)
    {
		// Stays false unless a walkable block is found. The current block is kept if it is already
		// walkable.
		a.IsValid = false;

		if (IsTerrainBlockValidAIMapPoint(a.TerrainBlock))
        {
			a.IsValid = true;
			return;
        }
		
		bool found = false;

        int range = 2;
		// The search starts at the 2x2 square around the cell centre on floor y (key.y+1)*3-1 and
		// widens by one block on each side per pass.
		int mapX = a.MapKey.x * CHUNK_SIZE_MAP_POINTS + CHUNK_SIZE_MAP_POINTS / 2 - 1;
		int mapZ = a.MapKey.z * CHUNK_SIZE_MAP_POINTS + CHUNK_SIZE_MAP_POINTS / 2 - 1;
		int mapY = (a.MapKey.y + 1) * 3 - 1;

		for (int r = 0; r < 10; r++)
        {
			for (int x = 0; x < range && !found; x++)
            {
				for (int z = 0; z < range && !found; z++)
				{
					// Only the border of each square is tested, since earlier passes covered its
					// inside.
					if (x != 0 && x != range - 1 && z != 0 && z != range - 1) continue;
					int indexX = mapX + x;
					int indexZ = mapZ + z;

					var t = TF.GetTerrainBlockAtIndex(new Vector3Int(indexX, mapY, indexZ));
					if (t == null) continue;

					if (IsTerrainBlockValidAIMapPoint(t))
					{
						a.TerrainBlock = t;
						found = true;
					}
				}
			}
			mapX--;
			mapZ--;
			range += 2;
			// Ranges go 2, 4, 6, 8. For key.x 2 the squares start at x 19, 18, 17 and 16, and the
			// last covers 16..23, the whole cell. Range 10 ends the loop, so the r < 10 bound is
			// never reached.
			if (range > AIMapPointStructureManager.CHUNK_SIZE_MAP_POINTS || found)
				break;
		}
		if (found)
		{
			a.IsValid = true;
		} else
        {
			// With no walkable block found, the point reverts to the centre block and IsValid
			// stays false.
			a.TerrainBlock = GetDefaultTerrainBlockFromMapKey(a.MapKey);
		}
	}

	private static bool IsTerrainBlockValidAIMapPoint(TerrainBlock t)
    {
		if (t.IsWalkable)
			return true;

		return false;
	}

	private static List<Vector3Int> CreateIndicesRound(int xStart, int zStart, int radius)
    {
		indicesRound.Clear();

		return indicesRound;
    }

	private static bool CheckAIMapPointAlreadyValid(AIMapPoint a)
    {
		// A cell is kept while it or any existing neighbour has a non-zero weighted sum.
		if (a.IsAnyBuildComponentThere())
			return true;

		var neighbours = CreateAIMapPointNeighbourList(a, false);
		foreach(var n in neighbours)
        {
			if (n.IsAnyBuildComponentThere())
				return true;
        }

		return false;
    }

	private static TerrainBlock GetDefaultTerrainBlockFromMapKey(Vector3Int mapKey)
    {
		// Key (2,1,3) gives index (20,5,28). If that block is missing, the block at index zero is
		// used.
		var idx = new Vector3Int(mapKey.x * CHUNK_SIZE_MAP_POINTS + CHUNK_SIZE_MAP_POINTS / 2, (mapKey.y + 1) * 3 - 1, mapKey.z * CHUNK_SIZE_MAP_POINTS + CHUNK_SIZE_MAP_POINTS / 2);
		var t = TF.GetTerrainBlockAtIndex(idx);
		return (t != null) ? t : TF.GetTerrainBlockAtIndex(Vector3Int.zero);
	}

	public static List<AIMapPoint> CreateAIMapPointNeighbourList(AIMapPoint a, bool add)
    {
		// Every call clears and refills this buffer, so callers must finish with the result before
		// the next call.
		aiMapPointsNeighBour.Clear();

		int xMin = 0;
		// Bounds are in cell units, so a corner cell such as (0,y,0) has at most three neighbours.
		int xMax = TerrainMapManager.TerrainMap.Width / CHUNK_SIZE_MAP_POINTS - 1;
		int zMin = 0;
		int zMax = TerrainMapManager.TerrainMap.Height / CHUNK_SIZE_MAP_POINTS - 1;

		for (int x = -1; x < 2; x++)
        {
			for (int z = -1; z < 2; z++)
            {
				// Only the eight cells around this one at the same y are neighbours.
				if (x == 0 && z == 0) continue;

				var mapKey = new Vector3Int(a.MapKey.x + x, a.MapKey.y, a.MapKey.z + z);
				if (mapKey.x < xMin || mapKey.x > xMax) continue;
				if (mapKey.z < zMin || mapKey.z > zMax) continue;

				AIMapPoint newA = null;
				if (!AIMapPointsDefault.ContainsKey(mapKey))
				{
					if (add)
					{
						newA = new AIMapPoint
						{
							Type = AIMapPoint.TYPE.DEFAULT,
							MapKey = mapKey,
							TerrainBlock = GetDefaultTerrainBlockFromMapKey(mapKey)
						};
						AIMapPointsDefault.Add(mapKey, newA);
					} else
                    {
						continue;
                    }
				} else
                {
					newA = AIMapPointsDefault[mapKey];
				}
				
				aiMapPointsNeighBour.Add(newA);
            }
        }
		return aiMapPointsNeighBour;
	}

	public static bool IsBlockedByAIMapPoint(TerrainBlock terrainBlock)
    {
		// Only start points block a terrain block.
		return AIMapPointsStart.ContainsKey(terrainBlock);
	}

	public static void CreateMapPointsStart(TerrainMap terrainMap)
    {
		// Places two points per section (16 blocks) along each axis, skipping the first and last
		// section. Each point sits 8 blocks in from the edge and looks inward. With
		// AIMapSectionSize.x 4, points go at x 24 and 40.
		for (int a = 0; a < AIMapManager.AIMapSectionSize.x; a++)
		{
			if (a == 0 || a == AIMapManager.AIMapSectionSize.x - 1) continue;
			
			var xIndex = new Vector3Int(a * CHUNK_SIZE_MAP_POINTS * 2 + CHUNK_SIZE_MAP_POINTS, 47, CHUNK_SIZE_MAP_POINTS);
			var xIndex2 = new Vector3Int(a * CHUNK_SIZE_MAP_POINTS * 2 + CHUNK_SIZE_MAP_POINTS, 47, AIMapManager.AIMapSectionSize.y * CHUNK_SIZE_MAP_POINTS * 2 - 1 - CHUNK_SIZE_MAP_POINTS);
			AddMapPointStart(xIndex, new Vector3(0f, 0f, 1f));
			AddMapPointStart(xIndex2, new Vector3(0f, 0f, -1f));
		}

		for (int a = 0; a < AIMapManager.AIMapSectionSize.y; a++)
		{
            if (a == 0 || a == AIMapManager.AIMapSectionSize.y - 1) continue;

            var zIndex = new Vector3Int(CHUNK_SIZE_MAP_POINTS, 47, a * CHUNK_SIZE_MAP_POINTS * 2 + CHUNK_SIZE_MAP_POINTS);
            var zIndex2 = new Vector3Int(AIMapManager.AIMapSectionSize.x * CHUNK_SIZE_MAP_POINTS * 2 - 1 - CHUNK_SIZE_MAP_POINTS, 47, a * CHUNK_SIZE_MAP_POINTS * 2 + CHUNK_SIZE_MAP_POINTS);
			AddMapPointStart(zIndex, new Vector3(1f, 0f, 0f));
			AddMapPointStart(zIndex2, new Vector3(-1f, 0f, 0f));
        }
	}

	private static void AddMapPointStart(Vector3Int index0, Vector3 direction)
	{
        AIMapPoint m = new AIMapPoint
        {
            Type = AIMapPoint.TYPE.MAPBORDER,
            IsValid = true,
			LookDirection = direction
        };
		// Keyed by the block TF.GeActiveTerrainBlockInYMinus returns. Dictionary.Add throws if two
		// start points resolve to the same block.
		m.TerrainBlock = TF.GeActiveTerrainBlockInYMinus(TF.GetTerrainBlockAtIndex(index0));
		AIMapPointsStart.Add(m.TerrainBlock, m);
		TerrainVegetationManager.TerrainVegetationMap.RemoveFromAIMapManager(m.TerrainBlock);
    }

	public static void LoadBeforeBuildComponentCreation(SaveAIMapPointStructureManager save)
	{
		foreach (var s in save.AIMapPointsStart)
		{
			AIMapPoint a = new AIMapPoint();
			a.Load(s);
			AIMapPointsStart.Add(a.TerrainBlock, a);
		}
		foreach (var s in save.AIMapPointsDefault)
		{
			AIMapPoint a = new AIMapPoint();
			a.Load(s);
			// MapKey is not saved. A block found by the search or at the cell centre lies in the
			// cell's x/z range at y 3*key.y+2, and dividing by 3 gives back key.y.
			a.MapKey = GetMapKeyOfTerrainBlock(a.TerrainBlock);
			AIMapPointsDefault.Add(a.MapKey, a);
		}

		foreach (var s in save.AIMapPointsSiege)
		{
			AIMapPoint a = new AIMapPoint();
			a.Load(s);
			AIMapPointsSiege.Add(a.TerrainBlock, a);
		}
	}

	public static SaveAIMapPointStructureManager Save()
	{
		SaveAIMapPointStructureManager s = new SaveAIMapPointStructureManager();
		foreach (var kvp in AIMapPointsStart)
		{
			s.AIMapPointsStart.Add(kvp.Value.Save());
		}

		foreach (var kvp in AIMapPointsDefault)
		{
			s.AIMapPointsDefault.Add(kvp.Value.Save());
		}

		foreach (var kvp in AIMapPointsSiege)
		{
			s.AIMapPointsSiege.Add(kvp.Value.Save());
		}

		return s;
	}

	public static Vector3Int GetMapKeyOfTerrainBlock(TerrainBlock terrainBlock)
	{
		Vector3Int mapKey = Vector3Int.zero;
		if (terrainBlock == null)
		{ 
			Log.Writeln(Log.ERROR, "AIMapPointStructure | Zero Key");
			return Vector3Int.zero;
		}
		// Uses integer division: index (20,5,28) gives key (2,1,3).
		return new Vector3Int(terrainBlock.TerrainBlockIndex.x / CHUNK_SIZE_MAP_POINTS, terrainBlock.TerrainBlockIndex.y / 3, terrainBlock.TerrainBlockIndex.z / CHUNK_SIZE_MAP_POINTS);
	}

	public static void AddMapPointSiege(TerrainBlock terrainBlock)
    {
		AIMapPoint m = new AIMapPoint
		{
			Type = AIMapPoint.TYPE.SIEGE,
			IsValid = true,
			TerrainBlock = terrainBlock
		};
		// Add throws if a siege point already uses this block.
		AIMapPointsSiege.Add(m.TerrainBlock, m);
	}
}
