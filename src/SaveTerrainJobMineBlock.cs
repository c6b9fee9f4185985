/*
 * Saves a mining job: rock flag, identity, the terrain block list (which starts empty), indicator,
 * and a progress controller that starts null.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class SaveTerrainJobMineBlock
{
    public bool IsRock;
    public SaveNTIdentity SaveNTIdentity;
    public List<int> TerrainBlocks = new List<int>();
    public int TerrainBlockIndicator;
    public int NTRefID;
    public SaveNTProgressController SaveNTProgressController;
}
