/*
 * Controls one chunk mesh of prepared plants through two flags. IsEnabled overrides everything,
 * while IsVisible and the transparent layer apply only when it is enabled. SetEnabled just stores
 * the value, so the renderer changes only on the next ResetVisibility or SetVisible call.
 */
using UnityEngine;

public class TerrainChunkPlantsPrepared
{
    public bool IsEnabled;
    public bool IsVisible;

    public int TransparentIndex;

    public TerrainMeshInfo TerrainMeshInfosPlantsPrepared;
    

    public void ResetVisibility(int layer)
    {
        if (TerrainMeshInfosPlantsPrepared == null)
        {
            return;
        }

        // A disabled chunk is always hidden, before the layer or the vertex count is checked.
        if(!IsEnabled)
        {
            TerrainMeshInfosPlantsPrepared.MeshRenderer.enabled = false;
            return;
        }
                
        // Same rule as grass: TransparentIndex <= layer, visible, and a mesh with vertices. For
        // example, index 0 at layer 0 with a non-empty mesh shows it.
        if (TransparentIndex > layer || !IsVisible || TerrainMeshInfosPlantsPrepared.MeshFilter.sharedMesh.vertexCount == 0)
        {
            TerrainMeshInfosPlantsPrepared.MeshRenderer.enabled = false;
        }
        else
        {
            TerrainMeshInfosPlantsPrepared.MeshRenderer.enabled = true;
        }
    }

    public void SetVisible(bool isVisible)
    {
        IsVisible = isVisible;
        if (!IsVisible)
        {
            ResetVisibility(0);            
        }
        else
        {
            ResetVisibility(TransparentLayerManager.CAVE_TRANSPARENT_LAYER);
        }
    }

    public void SetEnabled(bool isEnabled)
    {
        // Takes effect at the next ResetVisibility or SetVisible call.
        IsEnabled = isEnabled;
    }
    public void SetVisibleOut(bool isVisible)
    {
        
    }

    public void SetSharedMaterial(Material material)
    {
        if (TerrainMeshInfosPlantsPrepared != null)
        {
            TerrainMeshInfosPlantsPrepared.MeshRenderer.sharedMaterial = material;
        }
    }

    public void Destroy()
    {
        if(TerrainMeshInfosPlantsPrepared != null)
        {
            TerrainMeshInfosPlantsPrepared.Destroy();
        }        
    }

}
