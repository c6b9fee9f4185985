/*
 * Tracks which creature static-position controllers occupy each terrain block. A block counts as
 * blocked while at least one controller is registered for it. Its entry is created on the first
 * add and dropped when its list empties, so IsCSPBlocked is a plain key lookup.
 */
using System.Collections.Generic;

public static class AICSPManager
{
	public class CSPBlock
	{
		public List<CreatureStaticPositionController> CSPCs = new List<CreatureStaticPositionController>();
	}

	public static Dictionary<TerrainBlock, CSPBlock> CSPBlocks = new Dictionary<TerrainBlock, CSPBlock>();

	public static void Init()
	{
	}

	public static void DestroyAll()
	{
		CSPBlocks.Clear();
	}

	public static void AddCSPBlock(TerrainBlock terrainBlock, CreatureStaticPositionController cspc)
	{
		if (terrainBlock == null || cspc == null)
		{
			return;
		}
		if (!CSPBlocks.ContainsKey(terrainBlock))
		{
			CSPBlocks.Add(terrainBlock, new CSPBlock());
		}
		// The list allows duplicates, so a controller added twice needs two removes before the
		// block frees.
		CSPBlocks[terrainBlock].CSPCs.Add(cspc);
	}

	public static void RemoveCSPBlock(TerrainBlock terrainBlock, CreatureStaticPositionController cspc)
	{
		if (terrainBlock == null || cspc == null || !CSPBlocks.ContainsKey(terrainBlock))
		{
			return;
		}
		CSPBlocks[terrainBlock].CSPCs.Remove(cspc);
		if (CSPBlocks[terrainBlock].CSPCs.Count == 0)
		{
			CSPBlocks.Remove(terrainBlock);
		}
	}

	public static bool IsCSPBlocked(TerrainBlock terrainBlock)
	{
		return CSPBlocks.ContainsKey(terrainBlock);
	}
}
