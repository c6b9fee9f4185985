/*
 * Holds the placement data for one grass tuft on one terrain block. Mesh choice, rotation and
 * scale are set by the grass manager before the chunk mesh is rebuilt.
 */
using UnityEngine;
using UnityEngine.Rendering;

public partial class TerrainGrass
{
    public TerrainBlock TerrainBlock;
    public ItemTerrainGrass ItemTerrainGrass;
    
    public float YRotation;
    public Vector3 ScaleFactor;
    public int MeshIndex;
    public int TextureIndex;

    public float MeshRotation;

    public bool IsPlant;
   
    public TerrainGrass()
    {
        // Starts at unit scale; the manager then randomises only the Y scale.
        ScaleFactor = new Vector3(1f, 1f, 1f);
    }

    public void Init(ItemTerrainGrass itemTerrainGrass, TerrainBlock terrainBlock)
    {
        ItemTerrainGrass = itemTerrainGrass;
        this.TerrainBlock = terrainBlock;
    }
}
