/*
 * Status controller for a rock: it keeps its owning TerrainRock and aims 0.6 units above the top
 * centre of the rock's block.
 */
using UnityEngine;

public class TerrainRockStatusController : StatusController
{
    public TerrainRock TerrainRock;

    public void Init(TerrainRock terrainRock, long timeStamp)
    {
        base.Init(terrainRock, timeStamp);
        TerrainRock = terrainRock;
    }

    public override Vector3 GetAimMiddlePosition()
    {
        return TF.GetTerrainBlockGlobalTopMiddlePosition(TerrainRock.TerrainBlock) + new Vector3(0f, 0.6f, 0f);
    }

}
