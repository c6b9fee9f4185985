/*
 * Holds a chunk's grass render meshes (main and Out) and a per-block grass map. The main renderer
 * is switched from three things: a stored visibility flag, the chunk's TransparentIndex compared
 * with a cave layer, and whether the mesh has any vertices. SetVisible stores the flag and then
 * re-evaluates, passing layer 0 when hidden or the global CAVE_TRANSPARENT_LAYER when shown.
 */
using System.Collections.Generic;
using UnityEngine;

public class TerrainChunkItemTerrainGrass
{
    public bool IsVisible;

    public TerrainMeshInfo TerrainMeshInfosPlants;
    public TerrainMeshInfo TerrainMeshInfosPlantsOut;


    public ItemTerrainGrass ItemTerrainGrass;

    public Dictionary<TerrainBlock, TerrainGrass> TerrainGrass = new Dictionary<TerrainBlock, TerrainGrass>(16);

    public int TransparentIndex;

    public void ResetVisibility(int layer)
    {
        if (TerrainMeshInfosPlants == null)
        {
            return;
        }

        // The renderer is on only if TransparentIndex <= layer, IsVisible is set and the mesh has
        // vertices. For example, index 3 with layer 2 hides it. The mesh must be assigned, because
        // sharedMesh is read without a check.
        if (TransparentIndex > layer || !IsVisible || TerrainMeshInfosPlants.MeshFilter.sharedMesh.vertexCount == 0)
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
            // IsVisible is already false here, which forces the renderer off whatever the layer
            // is.
            ResetVisibility(0);            
        }
        else
        {
            ResetVisibility(TransparentLayerManager.CAVE_TRANSPARENT_LAYER);
        }
    }

    public  void SetVisibleOut(bool isVisible)
    {
        if(TerrainMeshInfosPlantsOut == null)
        {
            return;
        }

        // Follows the IsVisible field stored by SetVisible, so SetVisible has to run first for
        // this to reflect the new state.
        if (!IsVisible)
        {
            TerrainMeshInfosPlantsOut.MeshRenderer.enabled = false;
        }
        else
        {
            TerrainMeshInfosPlantsOut.MeshRenderer.enabled = true;
        }
    }

    /// <summary>
    /// Both meshes get the same material; a missing mesh is skipped.
    /// </summary>
    public void SetSharedMaterial(Material material)
    {
        if (TerrainMeshInfosPlants != null)
        {
            TerrainMeshInfosPlants.MeshRenderer.sharedMaterial = material;
        }
        if (TerrainMeshInfosPlantsOut != null)
        {
            TerrainMeshInfosPlantsOut.MeshRenderer.sharedMaterial = material;
        }
    }

    public void Destroy()
    {
        if(TerrainMeshInfosPlants != null)
        {
            TerrainMeshInfosPlants.Destroy();
        }
        // The Out mesh is destroyed here too, and the grass dictionary is always cleared.
        if (TerrainMeshInfosPlantsOut != null)
        {
            TerrainMeshInfosPlantsOut.Destroy();
        }
        this.TerrainGrass.Clear();
    }
}
