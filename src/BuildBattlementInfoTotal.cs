/*
 * Holds the build-mode preview for placing a line of battlement pieces. Init binds the shared
 * valid and invalid preview meshes, and ReInit sets the chosen component and tints their
 * materials. RecalculateTerrainBlockArea then fills the block line between two blocks, and
 * RecalculateBattlementInfosSingle turns each block into one piece placed on a neighbour picked by
 * RotationType. CreateMesh or Clear hands the whole object to TerrainMeshCreator to rebuild the
 * preview. Init has to run before ReInit or SetVisible, because those read the mesh references it
 * sets.
 */
using System.Collections.Generic;
using UnityEngine;

public partial class BuildBattlementInfoTotal
{

  /// <summary>
  /// Stays null until ReInit is called, so IsNull reports whether a build command has been given.
  /// </summary>
  public ItemBuildComponent ItemBuildComponent;
  public int OwnerID;
  public int Priority;
  /// <summary>
  /// Not set in this class, and it decides which neighbouring block each piece lands on.
  /// </summary>
  public BuildComponentBase.ROATATION_TYPE RotationType;

  /// <summary>
  /// These filters and renderers come from VisualisationManager, so every user of them shares the
  /// same preview objects.
  /// </summary>
  public MeshFilter MeshFilterBuildValid;
  public MeshFilter MeshFilterBuildInvalid;
  public MeshRenderer MeshRendererBuildValid;
  public MeshRenderer MeshRendererBuildInvalid;

  /// <summary>
  /// Blocks along the dragged line, reused and cleared on each recalculation instead of being
  /// reallocated.
  /// </summary>
  public List<TerrainBlock> TerrainBlockArea;
  public Vector3Int Area;
  public Vector3 OffSet;
  public List<BuildBattlementInfoSingle> BuildBattlementInfosSingle;

  //=================================================================================================================    
  public BuildBattlementInfoTotal()
  {
    // The capacity of 128 is reserved up front because these lists are refilled often while
    // dragging.
    TerrainBlockArea = new List<TerrainBlock>(128);
    BuildBattlementInfosSingle = new List<BuildBattlementInfoSingle>(128);
    // Stays zero until the first recalculation, after which a reset sets it to (1, 0, 1) instead.
    Area = Vector3Int.zero;
  }


  //=================================================================================================================       
  public void Init()
  {
    MeshFilterBuildValid = MainManager.VisualisationManager.MeshFilterBattlementBuildValid;
    MeshFilterBuildInvalid = MainManager.VisualisationManager.MeshFilterBattlementBuildInvalid;
    // The renderers are read from the same game objects as the filters, so each valid or invalid
    // pair always matches.
    MeshRendererBuildValid = MeshFilterBuildValid.GetComponent<MeshRenderer>();
    MeshRendererBuildInvalid = MeshFilterBuildInvalid.GetComponent<MeshRenderer>();
    OwnerID = NTSettings.MAIN_OWNER_ID;
  }


  //=================================================================================================================       
  /// <summary>
  /// Vstupuje pri kazdom novom prikaze na stavbu
  /// </summary>
  public void ReInit(ItemBuildComponent itemBuildComponent)
  {
    ItemBuildComponent = itemBuildComponent;
    OwnerID = NTSettings.MAIN_OWNER_ID;

    // sharedMaterial changes the material asset itself, so every renderer using it picks up the
    // new texture and color.
    MeshRendererBuildValid.sharedMaterial.mainTexture = BuildWallManager.BattlementMaterials[itemBuildComponent].mainTexture;
    // The battlement color is multiplied component-wise by the valid tint, and the next pair does
    // the same with the invalid tint.
    MeshRendererBuildValid.sharedMaterial.SetColor("_Color", BuildWallManager.GetBattlementMaterialColor(itemBuildComponent.PSIBuildMaterial.MaterialID0, itemBuildComponent.PSIBuildMaterial.ColorID0).ColorShader * MainManager.Constants.COLOR_BUILD_VALID);
    MeshRendererBuildInvalid.sharedMaterial.mainTexture = BuildWallManager.BattlementMaterials[itemBuildComponent].mainTexture;
    MeshRendererBuildInvalid.sharedMaterial.SetColor("_Color", BuildWallManager.GetBattlementMaterialColor(itemBuildComponent.PSIBuildMaterial.MaterialID0, itemBuildComponent.PSIBuildMaterial.ColorID0).ColorShader * MainManager.Constants.COLOR_BUILD_INVALID);

    // Adding a zero vector leaves the value equal to the component's general offset.
    OffSet = this.ItemBuildComponent.PSIBuildGeneral.OffSet + new Vector3(0f, 0f, 0f);
  }


  //=================================================================================================================       
  /// <summary>
  /// Zaciatocny a koncovy block vstupuju vzdy z vonku, respektuju "Prechodnost terenu".
  /// Na tychto dvoch blokoch strop nikdy nie je.
  /// </summary>
  public void RecalculateTerrainBlockArea(TerrainBlock terrainBlockStart, TerrainBlock terrainBlockEnd)
  {
    // The reset comes before the null check, so a missing start still leaves a (1, 0, 1) area with
    // no blocks.
    Area = new Vector3Int(1, 0, 1);
    TerrainBlockArea.Clear();


    // With no start block the list stays empty, so the next piece rebuild yields nothing and
    // IsAnyValid returns false.
    if (terrainBlockStart == null)
    { 
      return;
    }

    // The direction here is always TOP with both limits at 25, whatever the rotation.
    Area = TF.RecalculateTerrainBlocksZoneLine(TerrainBlockArea, terrainBlockStart, terrainBlockEnd,
                                               25, 25, BuildingManager.DIRECTION_TYPE.TOP);
  }


  //=================================================================================================================       
  public void RecalculateBattlementInfosSingle()
  {
    // Clearing first keeps repeated calls from stacking duplicate pieces.
    BuildBattlementInfosSingle.Clear();


    foreach (TerrainBlock terrainBlockStart in TerrainBlockArea)
    {

      // If RotationType matches none of the four cases, the piece stays on the line block itself.
      TerrainBlock terrainBlock = terrainBlockStart;
      // The neighbour depends on rotation: DEG_0 uses the back block, DEG_90 the left, DEG_180 the
      // front and DEG_270 the right.
      if (RotationType == BuildComponentBase.ROATATION_TYPE.DEG_0)
      {
        terrainBlock = TF.TerrainBlockBackBlock(terrainBlockStart);
      }

      if (RotationType == BuildComponentBase.ROATATION_TYPE.DEG_90)
      {
        terrainBlock = TF.TerrainBlockLeftBlock(terrainBlockStart);
      }

      if (RotationType == BuildComponentBase.ROATATION_TYPE.DEG_180)
      {
        terrainBlock = TF.TerrainBlockFrontBlock(terrainBlockStart);
      }

      if (RotationType == BuildComponentBase.ROATATION_TYPE.DEG_270)
      {
        terrainBlock = TF.TerrainBlockRightBlock(terrainBlockStart);
      }


      // Both ends start as closed straight connectors, and no neighbour-based connector choice is
      // made here.
      BattlementConnectorInfo battlementConnectorInfo = new BattlementConnectorInfo
      {
        ConnectorTypeR = BuildComponentBattlement.BATTLEMENT_CONNECTOR_TYPE.STRAIGHT_CLOSED ,
        ConnectorTypeL = BuildComponentBattlement.BATTLEMENT_CONNECTOR_TYPE.STRAIGHT_CLOSED
      };



      // Every piece starts as valid, and no check in this class changes that.
      BuildBattlementInfoSingle buildBattlementInfoSingle = new BuildBattlementInfoSingle
      {
        OwnerID = OwnerID,
        IsBuildingValid = true,
        RotationType = RotationType,
        TerrainBlock = terrainBlock,
        OffSet = OffSet,
        BattlementConnectorInfo = battlementConnectorInfo
      };

      BuildBattlementInfosSingle.Add(buildBattlementInfoSingle);
    }
  }


  //=================================================================================================================       
  public void CreateMesh()
  {
    TerrainMeshCreator.CreateBuildComponentBattlementMeshesBuildMode(this);
  }



  //=================================================================================================================       
  public void Clear()
  {
    // Resets the same state that a recalculation with a null start would leave, then rebuilds the
    // preview meshes from the emptied lists.
    Area = new Vector3Int(1, 0, 1);
    TerrainBlockArea.Clear();
    BuildBattlementInfosSingle.Clear();
    TerrainMeshCreator.CreateBuildComponentBattlementMeshesBuildMode(this);
  }


  //=================================================================================================================       
  public void SetVisible(bool isVisisble)
  {
    // Both the valid and invalid previews are always shown or hidden together.
    MeshFilterBuildValid.gameObject.SetActive(isVisisble);
    MeshFilterBuildInvalid.gameObject.SetActive(isVisisble);
  }


  //=================================================================================================================       
  public bool IsAnyValid()
  {
    // Returns true on the first valid piece, and false for an empty list.
    foreach (BuildBattlementInfoSingle buildBattlementInfoSingle in BuildBattlementInfosSingle)
    {
      if (buildBattlementInfoSingle.IsBuildingValid)
      {
        return true;
      }
    }

    return false;
  }


  //=================================================================================================================       
  public bool IsNull()
  {
    return ItemBuildComponent == null;
  }


}
