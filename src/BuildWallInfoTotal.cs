/*
 * Holds the wall preview during building: a wall item, the blocks a drag covers, one wall entry
 * per block, and a valid and an invalid preview mesh. The item's WallType decides how far
 * RecalculateTerrainBlockArea lets a drag reach. It also decides which mesh planes and which
 * TerrainMeshCreator method CreateMesh uses. Init must run before ReInit and SetVisible, and
 * ReInit must run before the recalculations, which read ItemBuildComponent and the cached OffSet.
 */
using System.Collections.Generic;
using UnityEngine;

public partial class BuildWallInfoTotal
{
    /// <summary>
    /// This field is typed as the wall subclass so WallType and the per-side texture indices are
    /// reachable; ReInit fills it by a cast.
    /// </summary>
    public ItemBuildComponentWall ItemBuildComponent;

    public int OwnerID;
    public int Priority;
    public BuildComponentBase.ROATATION_TYPE RotationType;


    public MeshFilter MeshFilterBuildValid;
    public MeshFilter MeshFilterBuildInvalid;

    public MeshRenderer MeshRendererBuildValid;
    public MeshRenderer MeshRendererBuildInvalid;


    public List<TerrainBlock> TerrainBlockArea;
    public Vector3Int Area;
    public Vector3 OffSet;
    public List<BuildWallInfoSingle> BuildWallInfosSingle;

    public BuildWallInfoTotal()
    {
        TerrainBlockArea = new List<TerrainBlock>(128);

        BuildWallInfosSingle = new List<BuildWallInfoSingle>(128);

        Area = Vector3Int.zero;
    }

    public void Init()
    {
        MeshFilterBuildValid = MainManager.VisualisationManager.MeshFilterBuildWallValid;
        MeshFilterBuildInvalid = MainManager.VisualisationManager.MeshFilterBuildWallInvalid;

        MeshRendererBuildValid = MeshFilterBuildValid.GetComponent<MeshRenderer>();
        MeshRendererBuildInvalid = MeshFilterBuildInvalid.GetComponent<MeshRenderer>();

        OwnerID = NTSettings.MAIN_OWNER_ID;
    }

    public void ReInit(ItemBuildComponent itemBuildComponent)
    {
        // This is an explicit cast: a component that is not an ItemBuildComponentWall throws
        // InvalidCastException here, before any material changes.
        ItemBuildComponent = (ItemBuildComponentWall)itemBuildComponent;

        // Both renderers get two wall textures and two colours, each colour times the valid or
        // invalid tint; sharedMaterial changes the asset for every renderer that uses it.
        MeshRendererBuildValid.sharedMaterial.SetTexture("_TexWall", BuildWallManager.GetWallTexture0(ItemBuildComponent));
        MeshRendererBuildValid.sharedMaterial.SetTexture("_TexWall2", BuildWallManager.GetWallTexture1(ItemBuildComponent));
        MeshRendererBuildValid.sharedMaterial.SetColor("_ColorTex", BuildWallManager.GetWallMaterialInfo0Color(ItemBuildComponent).ColorShader * MainManager.Constants.COLOR_BUILD_VALID);
        MeshRendererBuildValid.sharedMaterial.SetColor("_ColorTex2", BuildWallManager.GetWallMaterialInfo1Color(ItemBuildComponent).ColorShader * MainManager.Constants.COLOR_BUILD_VALID);
        // This value is read from the parameter, which is the same object as the cast field.
        MeshRendererBuildValid.sharedMaterial.SetInt("_UsedMaterials", itemBuildComponent.PSIBuildMaterial.UsedMaterials);


        MeshRendererBuildInvalid.sharedMaterial.SetTexture("_TexWall", BuildWallManager.GetWallTexture0(ItemBuildComponent));
        MeshRendererBuildInvalid.sharedMaterial.SetTexture("_TexWall2", BuildWallManager.GetWallTexture1(ItemBuildComponent));
        MeshRendererBuildInvalid.sharedMaterial.SetColor("_ColorTex", BuildWallManager.GetWallMaterialInfo0Color(ItemBuildComponent).ColorShader * MainManager.Constants.COLOR_BUILD_INVALID);
        MeshRendererBuildInvalid.sharedMaterial.SetColor("_ColorTex2", BuildWallManager.GetWallMaterialInfo1Color(ItemBuildComponent).ColorShader * MainManager.Constants.COLOR_BUILD_INVALID);
        MeshRendererBuildInvalid.sharedMaterial.SetInt("_UsedMaterials", itemBuildComponent.PSIBuildMaterial.UsedMaterials);

        // OffSet is cached and copied into every entry; adding the zero vector leaves the offset
        // unchanged.
        OffSet = ItemBuildComponent.PSIBuildGeneral.OffSet + new Vector3(0.0f, 0.00f, 0.0f);
    }

    /// <summary>
    /// Only WALL type walls can be dragged; every other type uses limits of 1 and 1 in place of 25.
    /// </summary>
    public void RecalculateTerrainBlockArea(TerrainBlock terrainBlockStart, TerrainBlock terrainBlockEnd)
    {
        // Area is set before the null check, so a null start leaves a one-block Area and an empty
        // block list.
        Area = new Vector3Int(1, 0, 1);
        TerrainBlockArea.Clear();

        if (terrainBlockStart == null)
        {
            return;
        }

        // This reads ItemBuildComponent, so ReInit must have run first or this throws
        // NullReferenceException.
        if (ItemBuildComponent.PropertyStructItemBuildComponentWall.WallType == BuildingManager.WALL_TYPE.WALL)
        {
            Area = TF.RecalculateTerrainBlocksZoneLine(TerrainBlockArea, terrainBlockStart, terrainBlockEnd, 25, 25, BuildingManager.DIRECTION_TYPE.TOP);
        }
        else
        {
            Area = TF.RecalculateTerrainBlocksZoneLine(TerrainBlockArea, terrainBlockStart, terrainBlockEnd, 1, 1, BuildingManager.DIRECTION_TYPE.TOP);
        }
    }
    

    public void RecalculateFoundationInfosSingle()
    {
        // The list is rebuilt from scratch on each call; with no blocks it stays empty and
        // IsAnyValid returns false.
        BuildWallInfosSingle.Clear();

        foreach (TerrainBlock terrainBlock in TerrainBlockArea)
        {
            // The top is visible, the bottom hidden and all four sides visible; each side takes
            // the item's matching index, so the front plane gets WallIndexFront and the left plane
            // gets WallIndexLeft.
            WallConnectorInfo wallConnectorInfo = new WallConnectorInfo
            {
                IsVisibleTop = true,
                IsVisibleBottom = false,
                WallSidePlaneInfoFront = new WallSidePlaneInfo
                {
                    IsVisible = true,
                    TextureWallIndex = ItemBuildComponent.PropertyStructItemBuildComponentWall.WallIndexFront
                },
                WallSidePlaneInfoRight = new WallSidePlaneInfo
                {
                    IsVisible = true,
                    TextureWallIndex = ItemBuildComponent.PropertyStructItemBuildComponentWall.WallIndexRight
                },
                WallSidePlaneInfoBack = new WallSidePlaneInfo
                {
                    IsVisible = true,
                    TextureWallIndex = ItemBuildComponent.PropertyStructItemBuildComponentWall.WallIndexBack
                },
                WallSidePlaneInfoLeft = new WallSidePlaneInfo
                {
                    IsVisible = true,
                    TextureWallIndex = ItemBuildComponent.PropertyStructItemBuildComponentWall.WallIndexLeft
                },
            };

            // Each entry starts valid and copies RotationType and OffSet as they are now, so later
            // changes leave existing entries alone.
            BuildWallInfoSingle buildWallInfoSingle = new BuildWallInfoSingle
            {
                IsBuildingValid = true,
                TerrainBlock = terrainBlock,
                OffSet = OffSet,
                RotationType = RotationType,
                WallConnectorInfo = wallConnectorInfo
            };
            BuildWallInfosSingle.Add(buildWallInfoSingle);
        }
    }

    public void CreateMesh()
    {
        // The four checks test one value, so at most one builder runs. WALL and DOORFRAME use the
        // wall builder, while WINDOWFRAME and COMPONENTFRAME use the window frame builder, each
        // with its own mesh planes. Any other WallType builds nothing here.
        if (ItemBuildComponent.PropertyStructItemBuildComponentWall.WallType == BuildingManager.WALL_TYPE.WALL)
        {
            TerrainMeshCreator.CreateBuildComponentWallMeshesBuildMode(this, MainManager.BuildingManager.BuildMeshManager.MeshPlanesInfoWall);
        }

        if (ItemBuildComponent.PropertyStructItemBuildComponentWall.WallType == BuildingManager.WALL_TYPE.DOORFRAME)
        {
            TerrainMeshCreator.CreateBuildComponentWallMeshesBuildMode(this, MainManager.BuildingManager.BuildMeshManager.MeshPlanesInfoDoorFrame);
        }

        if (ItemBuildComponent.PropertyStructItemBuildComponentWall.WallType == BuildingManager.WALL_TYPE.WINDOWFRAME)
        {
            TerrainMeshCreator.CreateBuildComponentWindowFrameMeshesBuildMode(this, MainManager.BuildingManager.BuildMeshManager.MeshPlanesInfoWindowFrame);
        }

        if (ItemBuildComponent.PropertyStructItemBuildComponentWall.WallType == BuildingManager.WALL_TYPE.COMPONENTFRAME)
        {
            TerrainMeshCreator.CreateBuildComponentWindowFrameMeshesBuildMode(this, MainManager.BuildingManager.BuildMeshManager.MeshPlanesInfoWallSlotFrame);
        }
    }

    public void Clear()
    {
        // Area is reset to one by one, not to the zero the constructor sets.
        Area = new Vector3Int(1, 0, 1);

        TerrainBlockArea.Clear();

        BuildWallInfosSingle.Clear();

        // Whatever the WallType, the wall builder gets this object with emptied lists and null
        // mesh planes.
        TerrainMeshCreator.CreateBuildComponentWallMeshesBuildMode(this, null);
    }

    public void SetVisible(bool isVisisble)
    {
        MeshFilterBuildValid.gameObject.SetActive(isVisisble);
        MeshFilterBuildInvalid.gameObject.SetActive(isVisisble);
    }
    public bool IsAnyValid()
    {
        // The loop stops at the first valid entry; an empty list gives false.
        foreach (BuildWallInfoSingle buildWallInfoSingle in BuildWallInfosSingle)
        {
            if (buildWallInfoSingle.IsBuildingValid)
            {
                return true;
            }
        }
        return false;
    }
}
