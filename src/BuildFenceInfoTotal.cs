/*
 * Holds the fence preview during building: the terrain blocks a drag covers, one fence entry per
 * block, and a valid and an invalid preview mesh. Init fetches the filters and renderers, so it
 * must run before ReInit and SetVisible. ReInit tints the shared materials and caches OffSet, and
 * RecalculateTerrainBlockArea fills the block list. RecalculateFenceInfosSingle turns each block
 * into an entry, and CreateMesh hands the whole object to TerrainMeshCreator.
 */
using System.Collections.Generic;
using UnityEngine;

public partial class BuildFenceInfoTotal
{
    public ItemBuildComponent ItemBuildComponent;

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
    public List<BuildFenceInfoSingle> BuildFenceInfosSingle;

    public BuildFenceInfoTotal()
    {
        TerrainBlockArea = new List<TerrainBlock>(128);

        BuildFenceInfosSingle = new List<BuildFenceInfoSingle>(128);

        Area = Vector3Int.zero;
    }

    public void Init()
    {
        MeshFilterBuildValid = MainManager.VisualisationManager.MeshFilterBuildFenceValid;
        MeshFilterBuildInvalid = MainManager.VisualisationManager.MeshFilterBuildFenceInvalid;

        MeshRendererBuildValid = MeshFilterBuildValid.GetComponent<MeshRenderer>();
        MeshRendererBuildInvalid = MeshFilterBuildInvalid.GetComponent<MeshRenderer>();

        OwnerID = NTSettings.MAIN_OWNER_ID;
    }

    public void ReInit(ItemBuildComponent itemBuildComponent)
    {
        ItemBuildComponent = itemBuildComponent;

        // sharedMaterial is the material asset itself, so this texture and tint reach every
        // renderer that uses it.
        MeshRendererBuildValid.sharedMaterial.mainTexture = BuildWallManager.FenceMaterialsFence[itemBuildComponent].mainTexture;
        // The fence colour for material index 0 and colour index 0 is multiplied by the valid
        // tint; the invalid renderer below gets the same colour times the invalid tint.
        MeshRendererBuildValid.sharedMaterial.SetColor("_Color", BuildWallManager.GetFenceMaterialColor(itemBuildComponent.PSIBuildMaterial.MaterialID0, itemBuildComponent.PSIBuildMaterial.ColorID0).ColorShader * MainManager.Constants.COLOR_BUILD_VALID);

        MeshRendererBuildInvalid.sharedMaterial.mainTexture = BuildWallManager.FenceMaterialsFence[itemBuildComponent].mainTexture;
        MeshRendererBuildInvalid.sharedMaterial.SetColor("_Color", BuildWallManager.GetFenceMaterialColor(itemBuildComponent.PSIBuildMaterial.MaterialID0, itemBuildComponent.PSIBuildMaterial.ColorID0).ColorShader * MainManager.Constants.COLOR_BUILD_INVALID);

        // OffSet is cached here and copied into every entry, so ReInit must come before
        // RecalculateFenceInfosSingle; adding the zero vector leaves the offset unchanged.
        OffSet = ItemBuildComponent.PSIBuildGeneral.OffSet + new Vector3(0.0f, 0.00f, 0.0f);
    }

    public void RecalculateTerrainBlockArea(TerrainBlock terrainBlockStart, TerrainBlock terrainBlockEnd)
    {
        // Area is set before the null check, so a null start leaves a one-block Area with an empty
        // block list.
        Area = new Vector3Int(1, 0, 1);

        TerrainBlockArea.Clear();

        if (terrainBlockStart == null)
        {
            return;
        }

        // The call fills the list, and its returned size replaces Area; 25 and 25 are the drag
        // limits.
        Area = TF.RecalculateTerrainBlocksZoneLine(TerrainBlockArea, terrainBlockStart, terrainBlockEnd, 25, 25, BuildingManager.DIRECTION_TYPE.TOP);
    }

    public void RecalculateFenceInfosSingle()
    {
        BuildFenceInfosSingle.Clear();

        foreach (TerrainBlock terrainBlock in TerrainBlockArea)
        {
            // The list is rebuilt from scratch on each call: a five-block drag yields five
            // entries, each with all four connectors CLOSED.
            FenceConnectorInfo fenceConnectorInfo = new FenceConnectorInfo
            {
                ConnectorF = BuildComponentFence.F_CONNECTOR_TYPE.CLOSED,
                ConnectorR = BuildComponentFence.F_CONNECTOR_TYPE.CLOSED,
                ConnectorB = BuildComponentFence.F_CONNECTOR_TYPE.CLOSED,
                ConnectorL = BuildComponentFence.F_CONNECTOR_TYPE.CLOSED
            };
            // Each entry starts valid and copies RotationType and OffSet as they are now, so later
            // changes to them leave existing entries alone.
            BuildFenceInfoSingle buildFenceInfoSingle = new BuildFenceInfoSingle
            {
                IsBuildingValid = true,
                TerrainBlock = terrainBlock,
                OffSet = OffSet,
                RotationType = RotationType,
                FenceConnectorInfo = fenceConnectorInfo
            };
            BuildFenceInfosSingle.Add(buildFenceInfoSingle);
        }
    }

    public void CreateMesh()
    {
        TerrainMeshCreator.CreateBuildComponentFenceMeshesBuildMode(this);
    }

    public void Clear()
    {
        // Area is reset to one by one, not to the zero the constructor sets.
        Area = new Vector3Int(1, 0, 1);

        TerrainBlockArea.Clear();
        BuildFenceInfosSingle.Clear();

        TerrainMeshCreator.CreateBuildComponentFenceMeshesBuildMode(this);
    }

    public void SetVisible(bool isVisisble)
    {
        MeshFilterBuildValid.gameObject.SetActive(isVisisble);
        MeshFilterBuildInvalid.gameObject.SetActive(isVisisble);
    }
    public bool IsAnyValid()
    {
        // The loop stops at the first valid entry; an empty list, as after a null start, gives
        // false.
        foreach (BuildFenceInfoSingle buildFenceInfoSingle in BuildFenceInfosSingle)
        {
            if (buildFenceInfoSingle.IsBuildingValid)
            {
                return true;
            }
        }
        return false;
    }
}
