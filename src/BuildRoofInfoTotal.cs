/*
 * Holds the roof preview during building, with two mesh pairs, roof and base, each in a valid and
 * an invalid version. ReInit snapshots the tile type, height type and build mode currently
 * selected on BuildRoofManager and tints all four shared preview materials. ReInitFromHeightType
 * refreshes only that snapshot. RecalculateTerrainBlockArea just stores the drag endpoints on
 * RoofModeAreaInfo, and entries are rebuilt by handing the whole object to
 * BuildRoofManager.RecalculateMeshInfosRoof. Init fetches all eight filters and renderers, so it
 * must run before ReInit and SetVisible.
 */
using System.Collections.Generic;
using UnityEngine;

public partial class BuildRoofInfoTotal
{
    public enum MODE
    {
        NORMAL,
        STRAIGHT,
    }

    public ItemBuildComponent ItemBuildComponent;
    public MeshFilter MeshFilterRoofBuildValid;
    public MeshFilter MeshFilterRoofBuildInvalid;

    public MeshFilter MeshFilterBaseBuildValid;
    public MeshFilter MeshFilterBaseBuildInvalid;


    public MeshRenderer MeshRendererRoofBuildValid;
    public MeshRenderer MeshRendererRoofBuildInvalid;

    public MeshRenderer MeshRendererBaseBuildValid;
    public MeshRenderer MeshRendererBaseBuildInvalid;

    public int OwnerID;
    public int Priority;

    public BuildComponentBase.ROATATION_TYPE RotationType;
    /// <summary>
    /// These three are copies of the manager's selection, so a later change there reaches this
    /// object only when ReInit or ReInitFromHeightType runs again.
    /// </summary>
    public BuildRoofManager.ROOFTILETYPE RoofTileType;
    public BuildRoofManager.ROOFHEIGHTTYPE RoofHeightType;

    public List<TerrainBlock> TerrainBlockArea;
    public Vector3Int Area;
    /// <summary>
    /// Holds BuildConstructionInfoSingle entries; IsAnyValid scans this list and Clear empties it.
    /// </summary>
    public List<BuildConstructionInfoSingle> BuildRoofInfosSingle;
    public BuildRoofManager.ROOFBUILDMODE RoofBuildMode;

    public BuildRoofManager.RoofModeAreaInfo RoofModeAreaInfo = new BuildRoofManager.RoofModeAreaInfo();

    /// <summary>
    /// These start as empty arrays rather than null, so readers see length zero before any
    /// assignment.
    /// </summary>
    public byte[] NTIdentityIdIndices = new byte[0];
    public int[] NTIdentityIdsClient = new int[0];    

    public bool IsInstantBuild = false;

    public BuildRoofInfoTotal()
    {
        TerrainBlockArea = new List<TerrainBlock>(128);

        BuildRoofInfosSingle = new List<BuildConstructionInfoSingle>(128);

        Area = Vector3Int.zero;

        RoofModeAreaInfo = new BuildRoofManager.RoofModeAreaInfo();

        NTIdentityIdIndices = new byte[0];
        NTIdentityIdsClient = new int[0];
    }

    public void Init()
    {
        MeshFilterRoofBuildValid = MainManager.VisualisationManager.MeshFilterRoofBuildValid;
        MeshFilterRoofBuildInvalid = MainManager.VisualisationManager.MeshFilterRoofBuildInvalid;
        MeshFilterBaseBuildValid = MainManager.VisualisationManager.MeshFilterBaseBuildValid;
        MeshFilterBaseBuildInvalid = MainManager.VisualisationManager.MeshFilterBaseBuildInvalid;

        MeshRendererRoofBuildValid = MeshFilterRoofBuildValid.GetComponent<MeshRenderer>();
        MeshRendererRoofBuildInvalid = MeshFilterRoofBuildInvalid.GetComponent<MeshRenderer>();
        MeshRendererBaseBuildValid = MeshFilterBaseBuildValid.GetComponent<MeshRenderer>();
        MeshRendererBaseBuildInvalid = MeshFilterBaseBuildInvalid.GetComponent<MeshRenderer>();

        OwnerID = NTSettings.MAIN_OWNER_ID;
    }

    public void ReInit(ItemBuildComponent itemBuildComponent)
    {
        ItemBuildComponent = itemBuildComponent;

        RoofTileType = MainManager.BuildingManager.BuildRoofManager.CurrentRoofTileType;
        RoofHeightType = MainManager.BuildingManager.BuildRoofManager.CurrentRoofHeightType;

        RoofBuildMode = MainManager.BuildingManager.BuildRoofManager.CurrentRoofBuildMode;

        BuildWallManager.MaterialRoofSet materialRoofSet = BuildWallManager.GetRoofMaterial(ItemBuildComponent);

        // Roof renderers get one texture and the roof colour of material info 0 times the valid or
        // invalid tint; sharedMaterial changes the asset for every renderer that uses it.
        MeshRendererRoofBuildValid.sharedMaterial.SetTexture("_MainTex", BuildWallManager.GetRoofTexture0(itemBuildComponent));
        MeshRendererRoofBuildValid.sharedMaterial.SetColor("_Color", BuildWallManager.GetRoofMaterialInfo0Color(itemBuildComponent).ColorShader * MainManager.Constants.COLOR_BUILD_VALID);
        MeshRendererRoofBuildInvalid.sharedMaterial.SetTexture("_MainTex", BuildWallManager.GetRoofTexture0(itemBuildComponent));
        MeshRendererRoofBuildInvalid.sharedMaterial.SetColor("_Color", BuildWallManager.GetRoofMaterialInfo0Color(itemBuildComponent).ColorShader * MainManager.Constants.COLOR_BUILD_INVALID);


        // Base renderers take two textures, _MainTex and _MainTex2, from base textures 0 and 1.
        MeshRendererBaseBuildValid.sharedMaterial.SetTexture("_MainTex", BuildWallManager.GetBaseTexture0(itemBuildComponent));
        MeshRendererBaseBuildValid.sharedMaterial.SetTexture("_MainTex2", BuildWallManager.GetBaseTexture1(itemBuildComponent));

        // The base reuses the roof's material info 0 colour, so roof and base previews get the
        // same tint for each validity.
        MeshRendererBaseBuildValid.sharedMaterial.SetColor("_Color", BuildWallManager.GetRoofMaterialInfo0Color(itemBuildComponent).ColorShader * MainManager.Constants.COLOR_BUILD_VALID);

        MeshRendererBaseBuildInvalid.sharedMaterial.SetTexture("_MainTex", BuildWallManager.GetBaseTexture0(itemBuildComponent));
        MeshRendererBaseBuildInvalid.sharedMaterial.SetTexture("_MainTex2", BuildWallManager.GetBaseTexture1(itemBuildComponent));

        MeshRendererBaseBuildInvalid.sharedMaterial.SetColor("_Color", BuildWallManager.GetRoofMaterialInfo0Color(itemBuildComponent).ColorShader * MainManager.Constants.COLOR_BUILD_INVALID);
    }

    /// <summary>
    /// Materials and ItemBuildComponent are left untouched, so the item stays as ReInit set it.
    /// </summary>
    public void ReInitFromHeightType()
    {
        RoofTileType = MainManager.BuildingManager.BuildRoofManager.CurrentRoofTileType;
        RoofHeightType = MainManager.BuildingManager.BuildRoofManager.CurrentRoofHeightType;

        RoofBuildMode = MainManager.BuildingManager.BuildRoofManager.CurrentRoofBuildMode;
    }

    public void RecalculateTerrainBlockArea(TerrainBlock terrainBlockStart, TerrainBlock terrainBlockEnd)
    {
        Area = new Vector3Int(1, 0, 1);

        TerrainBlockArea.Clear();
        // The endpoints are only stored, with no null check; TerrainBlockArea stays empty and Area
        // stays one by one after this call.
        RoofModeAreaInfo.TerrainBlockStart = terrainBlockStart;
        RoofModeAreaInfo.TerrainBlockEnd = terrainBlockEnd;

    }

    public void RecalculateBuildModeIndosSingle()
    {
        BuildRoofManager.RecalculateMeshInfosRoof(this);
    }

    public void CreateMesh()
    {
        TerrainMeshCreator.CreateBuildComponentRoofMeshesBuildMode(this);
    }

    public void Clear()
    {
        // Area is reset to one by one, not to the zero the constructor sets.
        Area = new Vector3Int(1, 0, 1);

        TerrainBlockArea.Clear();
        BuildRoofInfosSingle.Clear();

        TerrainMeshCreator.CreateBuildComponentRoofMeshesBuildMode(this);
    }

    public void SetVisible(bool isVisisble)
    {
        MeshFilterBaseBuildValid.gameObject.SetActive(isVisisble);
        MeshFilterBaseBuildInvalid.gameObject.SetActive(isVisisble);
        MeshFilterRoofBuildValid.gameObject.SetActive(isVisisble);
        // All four meshes toggle together; any filter left null because Init was skipped throws
        // here.
        MeshFilterRoofBuildInvalid.gameObject.SetActive(isVisisble);
    }

    public bool IsAnyValid()
    {
        // The loop stops at the first valid entry; an empty list gives false.
        foreach (BuildConstructionInfoSingle buildConstructionInfoSingle in BuildRoofInfosSingle)
        {
            if (buildConstructionInfoSingle.IsBuildingValid)
            {
                return true;
            }
        }
        return false;
    }
}
