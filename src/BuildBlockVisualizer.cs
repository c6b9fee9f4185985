/*
 * Editor-time visualizer. On every Update it hides all marker objects in four pools. It then
 * re-enables and moves them to show the cells of a linked BuildComponentPre and a linked
 * TerrainTree. Blocked, connector, walkable and NPC-build cells each use their own pool. Both
 * sources fill each pool from index 0, and the tree is drawn second, so with both linked the tree
 * takes over the first markers. Two inspector flags are one-shot commands that expand pairs of
 * corner cells in the build component's defined areas into full cell lists, capped at 800 cells
 * per command.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

[ExecuteInEditMode]
public class BuildBlockVisualizer : MonoBehaviour
{
	/// <summary>
	/// Marker pool for blocked cells; its size caps how many blocked cells can be shown, and cells
	/// beyond it are skipped.
	/// </summary>
	[SerializeField] public List<GameObject> GOsBlocksBlocked;
	/// <summary>
	/// Marker pool that shows connector cells, not a separate bottom list.
	/// </summary>
	[SerializeField] public List<GameObject> GOsBlocksBottom;
	[SerializeField] public List<GameObject> GOsBlocksWalkable;
	[SerializeField] public List<GameObject> GOsBlocksNpcBuild;
	[SerializeField] public BuildComponentPre LinkedBuildComponentPre;
	[SerializeField] public TerrainTree LinkedTerrainTree;
	/// <summary>
	/// One-shot command: tick it in the inspector to rebuild TerrainBlocksBlocked from
	/// DefinedBlockedArea on the next Update; it resets itself.
	/// </summary>
	public bool StartDefinedBuild;
	/// <summary>
	/// One-shot command that rebuilds TerrainBlockConnectorInfos from DefinedConnectorArea the same
	/// way.
	/// </summary>
	public bool StartConnectorBuild;

	private void Update()
	{
		// Hide every marker first so markers for cells that are gone, or for a source that was
		// unlinked, disappear; the two draw calls below re-enable only what they place.
		foreach (var goBlocksBlocked in GOsBlocksBlocked)
		{
			goBlocksBlocked.SetActive(false);
		}
		foreach (var goBlocksBlocked in GOsBlocksBottom)
		{
			goBlocksBlocked.SetActive(false);
		}
		foreach (var goBlocksBlocked in GOsBlocksWalkable)
		{
			goBlocksBlocked.SetActive(false);
		}
		foreach (var goBlocksBlocked in GOsBlocksNpcBuild)
		{
			goBlocksBlocked.SetActive(false);
		}

		// Build component first, tree second: with both linked, the tree's cells overwrite the
		// lowest pool entries.
		TryCreateBuildComponentPre();
		TryCreateTerrainTree();

		if (StartDefinedBuild)
		{
			// Reset before the work so an exception below does not retrigger the build every
			// frame.
			StartDefinedBuild = false;
			// Needs LinkedBuildComponentPre assigned; the old list is replaced, not merged, and
			// the new cells show from the next Update.
			LinkedBuildComponentPre.TerrainBlockBuildInfo.TerrainBlocksBlocked.Clear();
			int count = 0;

			// Read as consecutive corner pairs (0,1), (2,3)… so the count must be even. Each pair
			// is an inclusive box: (0,0,0) and (1,0,2) give 2*1*3 = 6 cells. An axis whose first
			// corner is larger yields none, and overlapping boxes add duplicate cells.
			for (int i = 0; i < LinkedBuildComponentPre.TerrainBlockBuildInfo.DefinedBlockedArea.Count; i+=2)
			{
				var v0 = LinkedBuildComponentPre.TerrainBlockBuildInfo.DefinedBlockedArea[i];
				var v1 = LinkedBuildComponentPre.TerrainBlockBuildInfo.DefinedBlockedArea[i+1];
				for (int x = v0.x; x < v1.x + 1; x++)
				{
					for (int y = v0.y; y < v1.y + 1; y++)
					{
						for (int z = v0.z; z < v1.z + 1; z++)
						{
							LinkedBuildComponentPre.TerrainBlockBuildInfo.TerrainBlocksBlocked.Add(new Vector3Int(x, y, z));
							count++;
							// The count spans all pairs together; the 801st cell clears the whole
							// list and throws, so an oversized area leaves no partial result.
							if (count > 800)
							{
								LinkedBuildComponentPre.TerrainBlockBuildInfo.TerrainBlocksBlocked.Clear();
								throw new System.Exception("MAX REACHED " + 800);
							}
						}
					}
				}
			}
		}

		if (StartConnectorBuild)
		{
			StartConnectorBuild = false;
			LinkedBuildComponentPre.TerrainBlockBuildInfo.TerrainBlockConnectorInfos.Clear();
			int count = 0;

			for (int i = 0; i < LinkedBuildComponentPre.TerrainBlockBuildInfo.DefinedConnectorArea.Count; i+=2)
			{
				var v0 = LinkedBuildComponentPre.TerrainBlockBuildInfo.DefinedConnectorArea[i];
				var v1 = LinkedBuildComponentPre.TerrainBlockBuildInfo.DefinedConnectorArea[i+1];
				for (int x = v0.x; x < v1.x + 1; x++)
				{
					for (int y = v0.y; y < v1.y + 1; y++)
					{
						for (int z = v0.z; z < v1.z + 1; z++)
						{
							// Every cell becomes a FURNITURE connector; the 800-cell cap below
							// works as for blocked cells.
							LinkedBuildComponentPre.TerrainBlockBuildInfo.TerrainBlockConnectorInfos.Add(new TerrainBlockConnectorInfo()
							{
								TerrainBlockConnectorIndex = new Vector3Int(x, y, z), ConnectorType = BuildComponentBase.CONNECTOR_TYPE.FURNITURE
							});
							count++;
							if (count > 800)
							{
								LinkedBuildComponentPre.TerrainBlockBuildInfo.TerrainBlockConnectorInfos.Clear();
								throw new System.Exception("MAX REACHED " + 800);
							}
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// Shows the tree's TerrainBlockBuildInfoFallen with the same pools and layout as
	/// TryCreateBuildComponentPre; does nothing when no tree is linked.
	/// </summary>
	private void TryCreateTerrainTree()
	{
		if (LinkedTerrainTree == null)
		{
			return;
		}
        
		for (int i = 0; i < LinkedTerrainTree.TerrainBlockBuildInfoFallen.TerrainBlocksBlocked.Count; i++)
		{
			// Stops when the pool runs out, so extra cells are not shown.
			if (i >= GOsBlocksBlocked.Count)
			{
				break;
			}
			GOsBlocksBlocked[i].SetActive(true);
			// Cell indices are offsets from the tree's position, one unit per cell, and each
			// marker is raised half a unit on y.
			GOsBlocksBlocked[i].transform.position = LinkedTerrainTree.transform.position + (Vector3)LinkedTerrainTree.TerrainBlockBuildInfoFallen.TerrainBlocksBlocked[i] + new Vector3(0, 0.5f, 0);

		}
		
		for (int i = 0; i < LinkedTerrainTree.TerrainBlockBuildInfoFallen.TerrainBlockConnectorInfos.Count; i++)
		{
			if (i >= GOsBlocksBottom.Count)
			{
				break;
			}
			GOsBlocksBottom[i].SetActive(true);
			GOsBlocksBottom[i].transform.position = LinkedTerrainTree.transform.position + (Vector3)LinkedTerrainTree.TerrainBlockBuildInfoFallen.TerrainBlockConnectorInfos[i].TerrainBlockConnectorIndex + new Vector3(0, 0.5f, 0);
		}
		for (int i = 0; i < LinkedTerrainTree.TerrainBlockBuildInfoFallen.TerrainBlocksWalkable.Count; i++)
		{
			if (i >= GOsBlocksWalkable.Count)
			{
				break;
			}
			GOsBlocksWalkable[i].SetActive(true);
			GOsBlocksWalkable[i].transform.position = LinkedTerrainTree.transform.position + (Vector3)LinkedTerrainTree.TerrainBlockBuildInfoFallen.TerrainBlocksWalkable[i] + new Vector3(0, 0.5f, 0);
		}
		for (int i = 0; i < LinkedTerrainTree.TerrainBlockBuildInfoFallen.TerrainBlocksNpcBuild.Count; i++)
		{
			if (i >= GOsBlocksNpcBuild.Count)
			{
				break;
			}
			GOsBlocksNpcBuild[i].SetActive(true);
			GOsBlocksNpcBuild[i].transform.position = LinkedTerrainTree.transform.position + (Vector3)LinkedTerrainTree.TerrainBlockBuildInfoFallen.TerrainBlocksNpcBuild[i] + new Vector3(0, 0.5f, 0);
		}
	}

	/// <summary>
	/// Places markers for the linked build component's TerrainBlockBuildInfo, each at the
	/// component's position plus the cell index plus 0.5 on y.
	/// </summary>
	private void TryCreateBuildComponentPre()
	{
		if (LinkedBuildComponentPre == null)
		{
			return;
		}
		
		for (int i = 0; i < LinkedBuildComponentPre.TerrainBlockBuildInfo.TerrainBlocksBlocked.Count; i++)
		{
			if (i >= GOsBlocksBlocked.Count)
			{
				break;
			}
			GOsBlocksBlocked[i].SetActive(true);
			GOsBlocksBlocked[i].transform.position = LinkedBuildComponentPre.transform.position + (Vector3) LinkedBuildComponentPre.TerrainBlockBuildInfo.TerrainBlocksBlocked[i] + new Vector3(0, 0.5f, 0);
			
		}
		
		for (int i = 0; i < LinkedBuildComponentPre.TerrainBlockBuildInfo.TerrainBlockConnectorInfos.Count; i++)
		{
			if (i >= GOsBlocksBottom.Count)
			{
				break;
			}
			GOsBlocksBottom[i].SetActive(true);
			// Connector markers are placed at TerrainBlockConnectorIndex.
			GOsBlocksBottom[i].transform.position = LinkedBuildComponentPre.transform.position + (Vector3)LinkedBuildComponentPre.TerrainBlockBuildInfo.TerrainBlockConnectorInfos[i].TerrainBlockConnectorIndex + new Vector3(0, 0.5f, 0);
		}
		
		for (int i = 0; i < LinkedBuildComponentPre.TerrainBlockBuildInfo.TerrainBlocksWalkable.Count; i++)
		{
			if (i >= GOsBlocksWalkable.Count)
			{
				break;
			}
			GOsBlocksWalkable[i].SetActive(true);
			GOsBlocksWalkable[i].transform.position = LinkedBuildComponentPre.transform.position + (Vector3)LinkedBuildComponentPre.TerrainBlockBuildInfo.TerrainBlocksWalkable[i] + new Vector3(0, 0.5f, 0);
		}
		
		for (int i = 0; i < LinkedBuildComponentPre.TerrainBlockBuildInfo.TerrainBlocksNpcBuild.Count; i++)
		{
			if (i >= GOsBlocksNpcBuild.Count)
			{
				break;
			}
			GOsBlocksNpcBuild[i].SetActive(true);
			GOsBlocksNpcBuild[i].transform.position = LinkedBuildComponentPre.transform.position + (Vector3)LinkedBuildComponentPre.TerrainBlockBuildInfo.TerrainBlocksNpcBuild[i] + new Vector3(0, 0.5f, 0);
		}
	}
}
