/*
 * Handles a window piece's collider and two renderers. The transparency mode decides which of the
 * collider, the solid renderer and the optional glass renderer are enabled. Materials go to the
 * transparent controller and to the glass renderer. NPC build positions come from the same BMF
 * wall search the wall pieces use. The glass renderer may be absent, so every use of it is
 * null-checked, while myCollider and meshRendererSolid are used without checks and must be
 * assigned.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

//****BEGIN EDIT****//
[System.Serializable()]
//****END EDIT****//
public class BuildComponentWindow : BuildComponent
{
    //****BEGIN EDIT****//
    /***************************************************/
    /*********** Start Serialize Attributes ************/
    /***************************************************/
    [SerializeField]
    private Collider myCollider;

    [SerializeField]
    private MeshRenderer meshRendererSolid;
    
    /// <summary>
    /// Optional: when left unassigned, the material and transparency code skips it.
    /// </summary>
    [SerializeField]
    private MeshRenderer meshRendererGlass;
    /***************************************************/
    /************ End Serialize Attributes *************/
    /***************************************************/
    //****END EDIT****// 

    /*****************************************************/
    /*********** Start Calculate Methods *****************/
    /*****************************************************/
    public override TerrainBlock GetValidTerrainBlockForNpcBuild(TerrainBlock terrainBlockStart, uint tpnl, ref Vector3 endRotation, Func<TerrainBlock, bool> tfValidFunction, HashSet<TerrainNavLevel> invalidTerrainNavLevels)
    {
        // Searches around this window's own TerrainBlock with the same BMF helper the walls and
        // frames use.
        return BMF.TryGetTerrainBlockSouroundingWall(terrainBlockStart, TerrainBlock, tpnl, ref endRotation, tfValidFunction, invalidTerrainNavLevels);
    }
    /*****************************************************/
    /************ End Calculate Methods ******************/
    /*****************************************************/

    /***************************************************/
    /*********** Start Material Methods ****************/
    /***************************************************/
    //****BEGIN EDIT****//
    public void SetSharedMaterial(Material matN, Material MatT)
    {
        // matN goes to the transparency controller. MatT is assigned as sharedMaterial, so the
        // glass renderer uses that asset directly without a per-renderer copy.
        BuildComponentTransparentConroller.ReInitNewMaterials(matN);

        if (meshRendererGlass != null)
        {
            meshRendererGlass.sharedMaterial = MatT;
        }
    }

    public void ResetMaterial()
    {
        // Only the controller resets; the glass renderer keeps whatever shared material it was
        // last given.
        BuildComponentTransparentConroller.ResetMaterial();
    }
    //****END EDIT****//

    public override void SetMaterialBurned(Material mB)
    {

    }

    public override void SetMaterialNormal()
    {

    }
    /***************************************************/
    /************ End Material Methods *****************/
    /***************************************************/

    /***************************************************/
    /*********** Start Transparency Methods ************/
    /***************************************************/
    public override void ResetTransparency()
    {
        // The three checks are separate ifs with no else, so a mode that matches none of them
        // leaves the collider and renderers as they were.
        BUILD_TRANSPARENT_MODE tm = TransparentLayerManager.GetBuildTransparentMode(TerrainBlock);

        //****BEGIN EDIT****//
        if (TransparentLayerManager.IsRoofAndWallVisible(tm))
        {
            //Visiable
            myCollider.enabled = true;
            meshRendererSolid.enabled = true;

            if (meshRendererGlass != null)
            {
                meshRendererGlass.enabled = true;
            }
        }

        // HALF_WALLS_T keeps the solid mesh drawn but turns off the collider and the glass.
        if (tm == BUILD_TRANSPARENT_MODE.HALF_WALLS_T)
        {
            myCollider.enabled = false;
            meshRendererSolid.enabled = true;

            if (meshRendererGlass != null)
            {
                meshRendererGlass.enabled = false;
            }
        }

        // INVISIBLE turns off the collider and both renderers.
        if (tm == BUILD_TRANSPARENT_MODE.INVISIBLE)
        {
            myCollider.enabled = false;
            meshRendererSolid.enabled = false;

            if (meshRendererGlass != null)
            {
                meshRendererGlass.enabled = false;
            }
        }
        //****END EDIT****//
    }
    /***************************************************/
    /************ End Transparency Methods *************/
    /***************************************************/
} //End of class
