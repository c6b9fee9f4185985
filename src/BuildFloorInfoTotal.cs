/*
 * Holds the floor preview during building: a valid and an invalid preview mesh, the chosen item
 * and a list of construction entries. The drag's start and end blocks are only stored on
 * RoofModeAreaInfo. The entries are rebuilt by handing the whole object to
 * BuildRoofManager.RecalculateMeshInfosFloors. Init fetches the filters and renderers, so it must
 * run before ReInit and SetVisible.
 */
using System.Collections.Generic;
using UnityEngine;

public partial class BuildFloorInfoTotal
{
    public ItemBuildComponent ItemBuildComponent;

    public int OwnerID;
    public int Priority;


    public MeshFilter MeshFilterBuildValid;
    public MeshFilter MeshFilterBuildInvalid;

    public MeshRenderer MeshRendererBuildValid;
    public MeshRenderer MeshRendererBuildInvalid;


    public List<TerrainBlock> TerrainBlockArea;
    public Vector3Int Area;
    public Vector3 OffSet;
    public List<BuildConstructionInfoSingle> BuildConstructionInfosSingle;

    public BuildRoofManager.RoofModeAreaInfo RoofModeAreaInfo = new BuildRoofManager.RoofModeAreaInfo();
    /// <summary>
    /// These start as empty arrays rather than null, so readers see length zero before any
    /// assignment.
    /// </summary>
    public byte[] NTIdentityIdIndices = new byte[0];
    public int[] NTIdentityIdsClient = new int[0];


    public bool IsInstantBuild = false;

    public BuildFloorInfoTotal()
    {
        TerrainBlockArea = new List<TerrainBlock>(128);

        BuildConstructionInfosSingle = new List<BuildConstructionInfoSingle>(128);

        Area = Vector3Int.zero;

        RoofModeAreaInfo = new BuildRoofManager.RoofModeAreaInfo();

        NTIdentityIdIndices = new byte[0];
        NTIdentityIdsClient = new int[0];
    }

    public void Init()
    {
        MeshFilterBuildValid = MainManager.VisualisationManager.MeshFilterBuildFoundationValid;
        MeshFilterBuildInvalid = MainManager.VisualisationManager.MeshFilterBuildFoundationInvalid;

        MeshRendererBuildValid = MeshFilterBuildValid.GetComponent<MeshRenderer>();
        MeshRendererBuildInvalid = MeshFilterBuildInvalid.GetComponent<MeshRenderer>();

        OwnerID = NTSettings.MAIN_OWNER_ID;
    }

    public void ReInit(ItemBuildComponent itemBuildComponent)
    {
        ItemBuildComponent = itemBuildComponent;

        // Texture and tint both come from the item's material index 0 and colour index 0;
        // sharedMaterial changes the asset for every renderer that uses it.
        MeshRendererBuildValid.sharedMaterial.SetTexture("_MainTex", BuildWallManager.GetFloorTexture(itemBuildComponent.PSIBuildMaterial.MaterialID0));
        MeshRendererBuildValid.sharedMaterial.SetColor("_Color", BuildWallManager.GetFloorMaterialColor(itemBuildComponent.PSIBuildMaterial.MaterialID0, itemBuildComponent.PSIBuildMaterial.ColorID0).ColorShader * MainManager.Constants.COLOR_BUILD_VALID);
        MeshRendererBuildInvalid.sharedMaterial.SetTexture("_MainTex", BuildWallManager.GetFloorTexture(itemBuildComponent.PSIBuildMaterial.MaterialID0));
        MeshRendererBuildInvalid.sharedMaterial.SetColor("_Color", BuildWallManager.GetFloorMaterialColor(itemBuildComponent.PSIBuildMaterial.MaterialID0, itemBuildComponent.PSIBuildMaterial.ColorID0).ColorShader * MainManager.Constants.COLOR_BUILD_INVALID);

        // The floor preview is lifted 0.01 on y above the item's configured offset.
        OffSet = ItemBuildComponent.PSIBuildGeneral.OffSet + new Vector3(0.0f, 0.01f, 0.0f);
    }

    public void RecalculateTerrainBlockArea(TerrainBlock terrainBlockStart, TerrainBlock terrainBlockEnd)
    {
        // TerrainBlockArea is emptied and Area reset to one by one, but no blocks are added here.
        Area = new Vector3Int(1, 0, 1);

        TerrainBlockArea.Clear();
        // The endpoints are stored without a null check and travel as part of this object into the
        // manager call that RecalculateFoundationInfosSingle makes.
        RoofModeAreaInfo.TerrainBlockStart = terrainBlockStart;
        RoofModeAreaInfo.TerrainBlockEnd = terrainBlockEnd;
    }

    public void RecalculateFoundationInfosSingle()
    {
        BuildRoofManager.RecalculateMeshInfosFloors(this);
    }

    public void CreateMesh()
    {
        TerrainMeshCreator.CreateBuildComponentFoundationMeshesBuildMode(this);
    }

    public void Clear()
    {
        Area = new Vector3Int(1, 0, 1);

        TerrainBlockArea.Clear();

        // Entries are emptied before the mesh builder is handed this object again.
        BuildConstructionInfosSingle.Clear();

        TerrainMeshCreator.CreateBuildComponentFoundationMeshesBuildMode(this);
    }

    public void SetVisible(bool isVisisble)
    {
        MeshFilterBuildValid.gameObject.SetActive(isVisisble);
        MeshFilterBuildInvalid.gameObject.SetActive(isVisisble);
    }
    public bool IsAnyValid()
    {
        // The loop stops at the first valid entry; an empty list gives false.
        foreach (BuildConstructionInfoSingle buildConstructionInfoSingle in BuildConstructionInfosSingle)
        {
            if (buildConstructionInfoSingle.IsBuildingValid)
            {
                return true;
            }
        }
        return false;
    }
}
