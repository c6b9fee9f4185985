/*
 * Sets a window's collider and renderers from the transparency mode at its block. NPC build spots
 * come from the same surrounding-wall search that walls use.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class BuildComponentPreWindow : BuildComponentPre
{
    [SerializeField] private Collider myCollider;
    [SerializeField] private MeshRenderer meshRendererSolid;
    [SerializeField] private MeshRenderer meshRendererGlass;

    public BuildComponentPreWindow()
    {
        
    }


    public override TerrainBlock GetValidTerrainBlockForNpcBuild(TerrainBlock terrainBlockStart, uint tpnl, ref Vector3 endRotation, Func<TerrainBlock, bool> tfValidFunction, HashSet<TerrainNavLevel> invalidTerrainNavLevels)
    {
        return BMF.TryGetTerrainBlockSouroundingWall(terrainBlockStart, TerrainBlock, tpnl, ref endRotation, tfValidFunction, invalidTerrainNavLevels);
    }

    public override void ResetTransparency()
    {
        var transparency = TransparentLayerManager.GetBuildTransparentMode(TerrainBlock);
        
        // The three checks are independent. Roof-and-wall visibility enables everything and
        // restores the normal material, HALF_WALLS_T keeps only the solid mesh and drops the
        // collider, and INVISIBLE hides everything. Any other mode leaves the current state as it
        // was.
        if (TransparentLayerManager.IsRoofAndWallVisible(transparency))
        {
            myCollider.enabled = true;
            meshRendererSolid.sharedMaterial = BuildComponentTransparentConroller.MaterialNormal;
            meshRendererSolid.enabled = true;
            // The glass renderer is optional and is skipped when unassigned.
            if (meshRendererGlass != null)
            {
                meshRendererGlass.enabled = true;
            }
        }

        // The material is not reset in this branch, so the solid mesh keeps whatever material it
        // already had.
        if (transparency == BUILD_TRANSPARENT_MODE.HALF_WALLS_T)
        {
            myCollider.enabled = false;
            meshRendererSolid.enabled = true;
            if (meshRendererGlass != null)
            {
                meshRendererGlass.enabled = false;
            }
        }

        if (transparency == BUILD_TRANSPARENT_MODE.INVISIBLE)
        {
            myCollider.enabled = false;
            meshRendererSolid.enabled = false;
            if (meshRendererGlass != null)
            {
                meshRendererGlass.enabled = false;
            }
        }
    }
}
