/*
 * Draws one terrain nav level as a coloured mesh with a text label. ReInit sets the colour and
 * block list and then asks TerrainMeshCreator to build the mesh from this component.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;

public class DebugTerrainNavigationPathVizualizer : MonoBehaviour
{
    [SerializeField]
    public TextMeshPro TextValue;
    public List<TerrainBlock> terrainBlocks = new List<TerrainBlock>();
    [SerializeField]
    public Color color;
    [SerializeField]
    public MeshFilter MeshFilter;

    bool colorSet = false;


    public void ReInit(List<TerrainBlock> terrainBlock, int index)
    {
        // The mesh is created once and reused by later ReInit calls.
        if (MeshFilter.sharedMesh == null)
        {
            MeshFilter.sharedMesh = new Mesh();
        }

        // UnityEngine.Random is seeded with the nav level ID before the colour is drawn.
        Random.InitState(index);
        // Each channel is scaled to at most 0.3, and alpha is fixed at 0.8.
        color = new Color(TRandom.Random01() * 0.3f, TRandom.Random01() * 0.3f, TRandom.Random01() * 0.3f, 0.8f);

        // The caller's list is stored by reference, not copied.
        terrainBlocks = terrainBlock;
        // Must run after color and terrainBlocks are set, because the mesh creator is given this
        // component.
        TerrainMeshCreator.CreateDebugTerrainNavZone(this, MainManager.BuildingManager.BuildConstructionManager.MeshPlanesInfoZoneTile);
    }
}
