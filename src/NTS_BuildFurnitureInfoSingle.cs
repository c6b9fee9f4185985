/// <summary>
/// Wire form of one furniture placement. ConvertFrom keeps only the terrain block index packed by
/// NTS_TerrainBlock and sets NTIdentidyID to -1.
/// </summary>
public struct NTS_BuildFurnitureInfoSingle
{
    public int NTIdentidyID;
    public NTS_TerrainBlock TerrainBlockIndex;

    public static NTS_BuildFurnitureInfoSingle ConvertFrom(BuildModeInfoSingle buildFurnitureInfoSingle)
    {
        return new NTS_BuildFurnitureInfoSingle
        {
            TerrainBlockIndex = NTS_TerrainBlock.ConvertFromIndex(buildFurnitureInfoSingle.TerrainBlock.TerrainBlockIndex),
            NTIdentidyID = -1
        };
    }
}
