/*
 * Tracks which terrain blocks are taken by deep drilling pipes and checks whether a pipe column
 * can be placed. A pipe runs from a component's terrain block straight down to y = 0. Add and
 * Remove walk that column and record or erase one entry per block, each pointing back to the
 * owning component. The validity checks walk the same column and look up the terrain block info
 * database. IsBlockedByDeepDrillingPipe then answers from the recorded entries alone.
 */
using System.Collections.Generic;
using UnityEngine;

public class BuildDeepDrillingManager : MonoBehaviour
{
    /// <summary>
    /// One entry for every terrain block that a registered pipe passes through.
    /// </summary>
    public Dictionary<TerrainBlock, DeepDrillingPipeBlock> DeepDrillingPipeBlocks = new Dictionary<TerrainBlock, DeepDrillingPipeBlock>();

    public void Init()
    {
    }

    public class DeepDrillingPipeBlock
    {
        public TerrainBlock TerrainBlock;
        public BuildComponentBase BuildComponentBase;
    }


    /// <summary>
    /// Registers every block from the given block down to y = 0. For a start at y = 3 that is y =
    /// 3, 2, 1 and 0, which makes four entries. Dictionary.Add throws if a block is already
    /// claimed, so a column can't be registered twice.
    /// </summary>
    public void AddBuildComponentDeepDrilling(BuildComponentBase buildComponentBase, TerrainBlock terrainBlock)
    {
        Vector3Int index1 = terrainBlock.TerrainBlockIndex;
        while (index1.y >= 0)
        {
            TerrainBlock tb = TF.GetTerrainBlockAtIndex(index1);
            DeepDrillingPipeBlocks.Add(tb, new DeepDrillingPipeBlock() { TerrainBlock = tb, BuildComponentBase = buildComponentBase });
            index1.y -= 1;
        }
    }
    /// <summary>
    /// Walks the same column as the add. Dictionary.Remove ignores blocks that were never added.
    /// </summary>
    public void RemoveBuildComponentDeepDrilling(BuildComponentBase buildComponentBase, TerrainBlock terrainBlock)
    {
        Vector3Int index1 = terrainBlock.TerrainBlockIndex;
        while (index1.y >= 0)
        {
            TerrainBlock tb = TF.GetTerrainBlockAtIndex(index1);
            DeepDrillingPipeBlocks.Remove(tb);
            index1.y -= 1;
        }
    }

    /// <summary>
    /// Checks every deep drilling connector without stopping at the first failure. The ref flag is
    /// only ever cleared, never set to true, so a caller can combine it with other checks.
    /// </summary>
    public bool CheckBuildComponentDeepDrillingValid(List<TerrainBlockConnector> connectors, ref bool isBuildValid)
    {
        bool b = true;
        foreach (var con in connectors)
        {
            if (con.ConnectorType == BuildComponentBase.CONNECTOR_TYPE.DEEP_DRILLING && CheckDeepDrillingPipeValid(con.TerrainBlock) == false)
            {
                isBuildValid = false;
                b = false;
            }
        }
        return b;
    }
    /// <summary>
    /// A column is valid only if no block from here down to y = 0 has a BuildComponentBase entry in
    /// the database. The first one found ends the walk with false.
    /// </summary>
    public bool CheckDeepDrillingPipeValid(TerrainBlock terrainBlock)
    {
        Vector3Int index = terrainBlock.TerrainBlockIndex;
        while (index.y >= 0)
        {
            TerrainBlock tb = TF.GetTerrainBlockAtIndex(index);
            BuildComponentBase bcb =MainManager.TerrainBlockInfoDataBase.GetEntryAsType<BuildComponentBase>(tb);
            if (bcb != null)
            {
                return false;
            }
            index.y -= 1;
        }
        return true;
    }

    public bool IsBlockedByDeepDrillingPipe(TerrainBlock terrainBlock)
    {
        if (DeepDrillingPipeBlocks.ContainsKey(terrainBlock))
        {
            return true;
        }
        return false;
    }
}
