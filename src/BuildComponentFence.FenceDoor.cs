/*
 * Runs a door placed in a fence line. Its left and right side pieces are shown or hidden according
 * to connector types recalculated from the surrounding fence info. Init sets up the cover
 * controller, finds the block in front of the door, computes the connectors and applies them, then
 * assigns the fence door material. Load does the same setup but skips the connector recalculation.
 * Burn material overrides do nothing, and ResetTransparency reapplies connector visibility only
 * while the door is visible.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class BuildComponentFenceDoor : BuildComponentDoor
{
    #region Instance

    [SerializeField] public Material MaterialN;
    [SerializeField] public Material MaterialBurned;

    /// <summary>
    /// The second set of renderers and the battlement colliders are optional; SetMeshes null-checks
    /// them before use.
    /// </summary>
    [SerializeField] private MeshRenderer meshRendererLeft;
    [SerializeField] private MeshRenderer meshRendererDoor;
    [SerializeField] private MeshRenderer meshRendererRight;

    [SerializeField] private MeshRenderer meshRendererLeft2;
    [SerializeField] private MeshRenderer meshRendererDoor2;
    [SerializeField] private MeshRenderer meshRendererRight2;

    [SerializeField] private MeshCollider meshColliderLeft;
    [SerializeField] private MeshCollider meshColliderDoor;
    [SerializeField] private MeshCollider meshColliderRight;

    [SerializeField] private MeshCollider meshColliderBattlementLeft;
    [SerializeField] private MeshCollider meshColliderBattlementDoor;
    [SerializeField] private MeshCollider meshColliderBattlementRight;

    [SerializeField] public BuildComponentCoverController BuildComponentCoverController;

    /// <summary>
    /// The block one step ahead of the door along its rotation.
    /// </summary>
    public TerrainBlock TerrainBlockFront;

    public BuildFenceDoorInfoSingle BuildFenceDoorInfoSingle = new BuildFenceDoorInfoSingle();

    #endregion Instance

    public override void InitBuildComponentBefore()
    {
        base.InitBuildComponentBefore();

        BuildComponentTransparentConroller.SetIsBattlement(true);
    }

    #region InitLoad

    public void InitBuildComponentFenceDoor()
    {
        BuildComponentCoverController.Init(this, ((ItemBuildComponentFence)ItemBuildComponent).PSIBuildComponentCoverInfo);

        // The local forward offset (0,0,1) is rotated by RotationType and added to this block's
        // index.
        TerrainBlockFront = TF.GetTerrainBlockAtIndex(BuildingManager.GetRotatetTerrainBlockIndex(new Vector3Int(0, 0, 1), RotationType) + TerrainBlock.TerrainBlockIndex);

        BMF.SetUpBuildModeInfoFenceDoorSingle(ref BuildFenceDoorInfoSingle, this);

        RecalculateMesh();

        // Only the three primary renderers receive the fence door material; the second set keeps
        // whatever is serialized.
        meshRendererLeft.sharedMaterial = BuildWallManager.GetFenceDoorMaterial(ItemBuildComponent);

        meshRendererDoor.sharedMaterial = BuildWallManager.GetFenceDoorMaterial(ItemBuildComponent);

        meshRendererRight.sharedMaterial = BuildWallManager.GetFenceDoorMaterial(ItemBuildComponent);
    }

    /// <summary>
    /// No RecalculateMesh here, so side pieces keep their serialized enabled state until
    /// RecalculateMesh or a visible ResetTransparency runs.
    /// </summary>
    public void LoadBuildComponentFenceDoor(SaveBuildComponentFenceDoor save)
    {
        BuildComponentCoverController.Init(this, ((ItemBuildComponentFence)ItemBuildComponent).PSIBuildComponentCoverInfo);

        TerrainBlockFront = TF.GetTerrainBlockAtIndex(BuildingManager.GetRotatetTerrainBlockIndex(new Vector3Int(0, 0, 1), RotationType) + TerrainBlock.TerrainBlockIndex);

        BMF.SetUpBuildModeInfoFenceDoorSingle(ref BuildFenceDoorInfoSingle, this);

        meshRendererLeft.sharedMaterial = BuildWallManager.GetFenceDoorMaterial(ItemBuildComponent);

        meshRendererDoor.sharedMaterial = BuildWallManager.GetFenceDoorMaterial(ItemBuildComponent);

        meshRendererRight.sharedMaterial = BuildWallManager.GetFenceDoorMaterial(ItemBuildComponent);
    }

    #endregion InitLoad

    /// <summary>
    /// Only matN is applied, and only to the three primary renderers.
    /// </summary>
    public void SetSharedMaterial(Material matN, Material matT)
    {
        meshRendererLeft.sharedMaterial = matN;
        meshRendererDoor.sharedMaterial = matN;
        meshRendererRight.sharedMaterial = matN;
    }

    public override void SetMaterialBurned(Material mB)
    {
        //no burning effect on buildobjects atm
    }

    public override void SetMaterialNormal()
    {
        //no burning effect on buildobjects atm
    }

    /// <summary>
    /// Restores the same material Init assigns, taken from BuildWallManager for this item.
    /// </summary>
    public void ResetMaterial()
    {
        meshRendererLeft.sharedMaterial = BuildWallManager.GetFenceDoorMaterial(ItemBuildComponent);

        meshRendererDoor.sharedMaterial = BuildWallManager.GetFenceDoorMaterial(ItemBuildComponent);

        meshRendererRight.sharedMaterial = BuildWallManager.GetFenceDoorMaterial(ItemBuildComponent);
    }

    public override TerrainBlock GetValidTerrainBlockForNpcBuild(TerrainBlock terrainBlockStart, uint tpnl, ref Vector3 endRotation, Func<TerrainBlock, bool> tfValidFunction, HashSet<TerrainNavLevel> invalidTerrainNavLevels)
    {
        return BMF.TryGetTerrainBlockSourounding(terrainBlockStart, TerrainBlock, tpnl, ref endRotation, tfValidFunction, invalidTerrainNavLevels);
    }

    #region Connector

    /// <summary>
    /// Connectors must be recomputed before SetMeshes, which only reads them.
    /// </summary>
    public void RecalculateMesh()
    {
        BMF.RecaluclateFenceDoor(ref BuildFenceDoorInfoSingle);

        SetMeshes();
    }

    public override void ResetTransparency()
    {
        base.ResetTransparency();

        // Connector visibility is reapplied only while the component is visible. Otherwise
        // renderers and colliders are left as they are here.
        if (BuildComponentTransparentConroller.IsVisible)
        {
            SetMeshes();
        }

        BuildComponentCoverController.ResetTransparency();
    }

    /// <summary>
    /// Applies connector types to the side pieces. NULL hides a side's renderers, collider and
    /// battlement collider, while OPEN and CLOSED both show the same set. The tests are separate
    /// ifs, but each connector matches at most one, so for example L=CLOSED with R=NULL shows the
    /// left piece and hides the right. The door renderer and door colliders are never touched here.
    /// </summary>
    private void SetMeshes()
    {
        if (BuildFenceDoorInfoSingle.ConnectorL == F_CONNECTOR_TYPE.NULL)
        {
            meshRendererLeft.enabled = false;

            if (meshRendererLeft2 != null)
            {
                meshRendererLeft2.enabled = false;
            }

            meshColliderLeft.enabled = false;

            if (meshColliderBattlementLeft != null)
            {
                meshColliderBattlementLeft.enabled = false;
            }
        }

        if (BuildFenceDoorInfoSingle.ConnectorL == F_CONNECTOR_TYPE.OPEN)
        {
            meshRendererLeft.enabled = true;

            if (meshRendererLeft2 != null)
            {
                meshRendererLeft2.enabled = true;
            }

            meshColliderLeft.enabled = true;

            if (meshColliderBattlementLeft != null)
            {
                meshColliderBattlementLeft.enabled = true;
            }
        }

        // CLOSED enables exactly what OPEN does.
        if (BuildFenceDoorInfoSingle.ConnectorL == F_CONNECTOR_TYPE.CLOSED)
        {
            meshRendererLeft.enabled = true;

            if (meshRendererLeft2 != null)
            {
                meshRendererLeft2.enabled = true;
            }

            meshColliderLeft.enabled = true;

            if (meshColliderBattlementLeft != null)
            {
                meshColliderBattlementLeft.enabled = true;
            }
        }

        // The right side mirrors the left.
        if (BuildFenceDoorInfoSingle.ConnectorR == F_CONNECTOR_TYPE.NULL)
        {
            meshRendererRight.enabled = false;

            if (meshRendererRight2 != null)
            {
                meshRendererRight2.enabled = false;
            }

            meshColliderRight.enabled = false;

            if (meshColliderBattlementRight != null)
            {
                meshColliderBattlementRight.enabled = false;
            }
        }

        if (BuildFenceDoorInfoSingle.ConnectorR == F_CONNECTOR_TYPE.OPEN)
        {
            meshRendererRight.enabled = true;

            if (meshRendererRight2 != null)
            {
                meshRendererRight2.enabled = true;
            }

            meshColliderRight.enabled = true;

            if (meshColliderBattlementRight != null)
            {
                meshColliderBattlementRight.enabled = true;
            }
        }

        if (BuildFenceDoorInfoSingle.ConnectorR == F_CONNECTOR_TYPE.CLOSED)
        {
            meshRendererRight.enabled = true;

            if (meshRendererRight2 != null)
            {
                meshRendererRight2.enabled = true;
            }

            meshColliderRight.enabled = true;

            if (meshColliderBattlementRight != null)
            {
                meshColliderBattlementRight.enabled = true;
            }
        }
    }

    /// <summary>
    /// A type nested in this class, separate from BuildComponentFence.F_CONNECTOR_TYPE despite
    /// having identical names; SetMeshes compares against these values.
    /// </summary>
    public enum F_CONNECTOR_TYPE
    {
        NULL,
        OPEN,
        CLOSED
    }

    #endregion Connector
}
