/*
 * Holds the state of one placement preview: the item being placed, the terrain blocks it would
 * cover, a validity entry per block and the two preview mesh filters. Init takes the shared valid
 * and invalid mesh filters from the visualisation manager and creates a fresh mesh, so it has to
 * run before CreateMesh or SetVisible. The expected order is RecalculateTerrainBlockArea, then
 * RecalculateBuildModeInfosSingle, then CreateMesh. Clear empties both lists, resets the area and
 * rebuilds the meshes from the emptied state.
 */
using System.Collections.Generic;
using UnityEngine;

public class BuildFurnitureInfoTotal
{
    public enum MODE
    {
        NORMAL,
        DEEPDRILLING,
        LIGHTING_PROTECTOR,
        LIGHTING_PROTECTOR_ROOF,
        SPRINKLER,
        RESOURCESCANNER,
        REACTORCOMPONENT,
        CIRCLE_SINGLE
    }


    public ItemBuildComponent ItemBuildComponent { get; set; }

    public MeshFilter MeshFilterBuildValid;
    public MeshFilter MeshFilterBuildInvalid;

    public int OwnerID;

    public int Priority;

    public BuildComponentPre PrefabScriptBuildComponentPre;

    public BuildComponent PrefabScriptBuildComponent;

    public Mesh MeshBuildMode;
    public BuildComponentBase.ROATATION_TYPE RotationType;

    public List<TerrainBlock> TerrainBlockArea = new List<TerrainBlock>(128);

    public List<BuildModeInfoSingle> BuildModeInfosSingle = new List<BuildModeInfoSingle>(128);

    public Vector3Int Area = Vector3Int.zero;

    public bool IsMoveFurniture = false;

    public BuildComponent BuildComponentMove = null;
    public MODE Mode = MODE.NORMAL;

    public void Init()
    {
        MeshFilterBuildValid = MainManager.VisualisationManager.MeshFilterBuildValid;
        MeshFilterBuildInvalid = MainManager.VisualisationManager.MeshFilterBuildInvalid;
        MeshBuildMode = new Mesh();
        OwnerID = NTSettings.MAIN_OWNER_ID;
    }

    public void RecalculateTerrainBlockArea(TerrainBlock terrainBlockStart, TerrainBlock terrainBlockEnd)
    {
        // The area and list are reset before the null check, so a null start block leaves a 1x1
        // area with no blocks.
        Area = new Vector3Int(1, 0, 1);
        TerrainBlockArea.Clear();
        if (terrainBlockStart == null) return;

        // SINGLE passes both blocks to TF without checking whether the end block is null.
        if (ItemBuildComponent.PSIBuildGeneral.BuildTypeArea == BuildingManager.BUILD_TYPE_TYPE.SINGLE)
        {
            TF.RecalculateTerrainBlocksZoneSingle(TerrainBlockArea, terrainBlockStart, terrainBlockEnd);
            Area = new Vector3Int(1, 0, 1);
        }
        else
        {
            // LINE and AREA need both ends, so a null end block keeps the 1x1 area and the empty
            // list.
            if (terrainBlockEnd == null) return; //can not recalculate area
            if (ItemBuildComponent.PSIBuildGeneral.BuildTypeArea == BuildingManager.BUILD_TYPE_TYPE.LINE)
            {
                // Area becomes whatever size TF reports for the filled list; any build type other
                // than SINGLE, LINE or AREA leaves the list empty.
                Area = TF.RecalculateTerrainBlocksZoneLine(TerrainBlockArea, terrainBlockStart, terrainBlockEnd,
                25, 25, BuildingManager.DIRECTION_TYPE.TOP);
            }
            else if (ItemBuildComponent.PSIBuildGeneral.BuildTypeArea == BuildingManager.BUILD_TYPE_TYPE.AREA)
            {
                Area = TF.RecalculateTerrainBlocksZoneArea(TerrainBlockArea, terrainBlockStart, terrainBlockEnd,
                10, 10, null);
            }
        }
    }

    public void RecalculateBuildModeInfosSingle()
    {
        // The list is rebuilt from TerrainBlockArea, so this must follow
        // RecalculateTerrainBlockArea; every entry starts as not valid.
        BuildModeInfosSingle.Clear();

        foreach (TerrainBlock terrainBlock in TerrainBlockArea)
        {
            BuildModeInfosSingle.Add(new BuildModeInfoSingle
            {
                TerrainBlock = terrainBlock,
                IsBuildingValid = false,
            });
        }
    }

    public void CreateMesh()
    {
        TerrainMeshCreator.CreateBuildModeInfoMeshes(this,
            BuildingManager.GetRotationOfRotationType(RotationType)
            );
    }

    public void Clear()
    {
        Area = new Vector3Int(1, 0, 1);
        TerrainBlockArea.Clear();
        BuildModeInfosSingle.Clear();
        // The meshes are rebuilt after the lists are emptied, so the preview matches the cleared
        // state.
        var temp = BuildingManager.GetRotationOfRotationType(RotationType);
        TerrainMeshCreator.CreateBuildModeInfoMeshes(this, temp);
    }

    public bool IsNull()
    {
        // A missing item component marks the whole preview as unset.
        return ItemBuildComponent == null;
    }

    public void SetVisible(bool isVisisble)
    {
        // Both preview filters are switched together.
        MeshFilterBuildValid.gameObject.SetActive(isVisisble);
        MeshFilterBuildInvalid.gameObject.SetActive(isVisisble);
    }

    public bool IsAnyValid()
    {
        // An empty list returns false.
        foreach (BuildModeInfoSingle buildModeInfo in BuildModeInfosSingle)
        {
            if (buildModeInfo.IsBuildingValid) return true;
        }
        return false;
    }
}
