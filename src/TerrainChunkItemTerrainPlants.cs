/*
 * Tracks a chunk's plant meshes (main and Out) and a per-block plant map, and switches their
 * renderers from the visibility flag and the cave transparent layer. Unlike the grass variant, it
 * hides the main renderer when the plant map is empty rather than checking the vertex count. It
 * also does not null-check the main mesh, so that mesh must be assigned before
 * SetCaveTransparentLayer, SetVisible or Destroy runs.
 */
using System.Collections.Generic;
using UnityEngine;

public class TerrainChunkItemTerrainPlants
{
    public bool IsVisible;

    public TerrainMeshInfo TerrainMeshInfosPlants;
    public TerrainMeshInfo TerrainMeshInfosPlantsOut;


    public ItemTerrainPlant ItemTerrainPlant;

    public Dictionary<TerrainBlock, TerrainPlant> TerrainPlants = new Dictionary<TerrainBlock, TerrainPlant>(16);

    public int TransparentIndex;

    public void SetCaveTransparentLayer(int layer)
    {
        // For example, TransparentIndex 2 with layer 5 and at least one plant enables the
        // renderer; an empty TerrainPlants map disables it at any layer.
        if (TransparentIndex > layer || !IsVisible || TerrainPlants.Count == 0)
        {
            TerrainMeshInfosPlants.MeshRenderer.enabled = false;
        }
        else
        {
            TerrainMeshInfosPlants.MeshRenderer.enabled = true;
        }
    }

    public void SetVisible(bool isVisible)
    {
        IsVisible = isVisible;
        if (!IsVisible)
        {
            SetCaveTransparentLayer(0);            
        }
        else
        {            
            SetCaveTransparentLayer(TransparentLayerManager.CAVE_TRANSPARENT_LAYER);
        }
    }

    public void SetVisibleOut(bool isVisible)
    {
        if(TerrainMeshInfosPlantsOut == null)
        {
            return;
        }

        // Reads the IsVisible field set by SetVisible, so that call has to come first.
        if (!IsVisible)
        {
            TerrainMeshInfosPlantsOut.MeshRenderer.enabled = false;
        }
        else
        {
            TerrainMeshInfosPlantsOut.MeshRenderer.enabled = true;
        }
    }

    public void Destroy()
    {
        // Called without a null check, unlike the Out mesh below.
        TerrainMeshInfosPlants.Destroy();
        if (TerrainMeshInfosPlantsOut != null)
        {
            TerrainMeshInfosPlantsOut.Destroy();
        }
        TerrainPlants.Clear();
    }
}
