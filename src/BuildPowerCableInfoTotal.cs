/*
 * Holds the build-mode preview for laying a line of power cable. Init binds the shared valid and
 * invalid preview mesh filters. RecalculateTerrainBlockArea fills the block line using limits that
 * depend on DirectionType. RecalculatePowerCableModeIndosSingle then makes one piece per block on
 * that block itself, with all four connectors closed. CreateMesh or Clear passes the object to
 * TerrainMeshCreator to rebuild the preview.
 */
using System.Collections.Generic;
using UnityEngine;

public partial class BuildPowerCableInfoTotal
{
  // Visualisation
  public MeshFilter MeshFilterPowerCableBuildValid;
  /// <summary>
  /// Only filters are kept here, because this class sets no material or color.
  /// </summary>
  public MeshFilter MeshFilterPowerCableBuildInvalid;


  // Zaklad
  public int OwnerID;
  public int Priority;
  /// <summary>
  /// Chooses the line limits in RecalculateTerrainBlockArea and is copied into every piece.
  /// </summary>
  public BuildingManager.DIRECTION_TYPE DirectionType;

  // Gabarity
  public List<TerrainBlock> TerrainBlockArea;
  public Vector3Int Area;
  public Vector3 OffSet;
  public List<BuildPowerCableInfoSingle> BuildPowerCableInfosSingle;
  public List<BuildPowerCableInfoSingle> BuildPowerCableInfosSingleFake;

  // Ostatone
  public BuildComponentPowerCable.TYPE Type;


  //=================================================================================================================    
  public BuildPowerCableInfoTotal()
  {
    // Half a unit on each axis. This is set only in the constructor and is never read from the
    // component.
    OffSet = new Vector3(0.5f, 0.5f, 0.5f);

    TerrainBlockArea = new List<TerrainBlock>(128);
    BuildPowerCableInfosSingle = new List<BuildPowerCableInfoSingle>(128);
    BuildPowerCableInfosSingleFake = new List<BuildPowerCableInfoSingle>(128);
    Area = Vector3Int.zero;
  }


  //=================================================================================================================       
  public void Init()
  {
    // Must run before SetVisible, which dereferences these filters.
    MeshFilterPowerCableBuildValid = MainManager.VisualisationManager.MeshFilterPowerCableBuildValid;
    MeshFilterPowerCableBuildInvalid = MainManager.VisualisationManager.MeshFilterPowerCableBuildInvalid;
    OwnerID = NTSettings.MAIN_OWNER_ID;
  }


  //=================================================================================================================       
  /// <summary>
  /// Zaciatocny a koncovy block vstupuju vzdy z vonku, respektuju "Prechodnost terenu".
  /// Na tychto dvoch blokoch strop nikdy nie je.
  /// </summary>
  public void RecalculateTerrainBlockArea(TerrainBlock terrainBlockStart, TerrainBlock terrainBlockEnd)
  {
    // The reset comes before the null check, so a missing start leaves a (1, 0, 1) area with no
    // blocks.
    Area = new Vector3Int(1, 0, 1);
    TerrainBlockArea.Clear();

    if (terrainBlockStart == null)
    {
      return;
    }

    // SPECIAL0 passes limits of 1 and 1 to TF, while every other direction passes 25 and 25.
    if (DirectionType == BuildingManager.DIRECTION_TYPE.SPECIAL0)
    {
      Area = TF.RecalculateTerrainBlocksZoneLine(TerrainBlockArea, terrainBlockStart, terrainBlockEnd,
                                1, 1, DirectionType);
    } else
    {
      Area = TF.RecalculateTerrainBlocksZoneLine(TerrainBlockArea, terrainBlockStart, terrainBlockEnd,
                                25, 25, DirectionType);
    }
  }


  //=================================================================================================================       
  public void RecalculatePowerCableModeIndosSingle()
  {
    // Both lists are cleared so repeated calls don't pile up pieces.
    BuildPowerCableInfosSingle.Clear();
    BuildPowerCableInfosSingleFake.Clear();

    // Unlike battlements, each piece sits on the line block itself, with no shift to a neighbour.
    foreach (TerrainBlock terrainBlockStart in TerrainBlockArea)
    {
      // All four sides start as short closed connectors, with the middle set to ALL at DEG_0.
      PowerCableConnectorInfo powerCableConnectorInfo = new PowerCableConnectorInfo
      {
        ConnectorTypeB = BuildComponentPowerCable.PC_CONNECTOR_TYPE.SHORT_CLOSED,
        ConnectorTypeF = BuildComponentPowerCable.PC_CONNECTOR_TYPE.SHORT_CLOSED,
        ConnectorTypeL = BuildComponentPowerCable.PC_CONNECTOR_TYPE.SHORT_CLOSED,
        ConnectorTypeR = BuildComponentPowerCable.PC_CONNECTOR_TYPE.SHORT_CLOSED,
        MidRotationType = BuildComponentBase.ROATATION_TYPE.DEG_0,
        MidType = BuildComponentPowerCable.PC_MID_TYPE.ALL
      };


      // Every piece starts as valid, and nothing in this class clears that flag.
      BuildPowerCableInfoSingle buildPowerCableInfoSingle = new BuildPowerCableInfoSingle
      {
        IsBuildingValid = true,
        TerrainBlock = terrainBlockStart,
        OffSet = OffSet,
        DirectionType = DirectionType,
        PowerCableConnectorInfo = powerCableConnectorInfo,
        OwnerID = OwnerID,
        Type = Type,
      };


      BuildPowerCableInfosSingle.Add(buildPowerCableInfoSingle);
    }

  }

  //=================================================================================================================       
  public void CreateMesh()
  {
    TerrainMeshCreator.CreateBuildComponentPowerCableMeshesBuildMode(this);
  }


  //=================================================================================================================       
  public void Clear()
  {
    // Empties the area and both piece lists, then rebuilds the preview meshes from the empty
    // state.
    Area = new Vector3Int(1, 0, 1);
    TerrainBlockArea.Clear();
    BuildPowerCableInfosSingle.Clear();
    BuildPowerCableInfosSingleFake.Clear();

    TerrainMeshCreator.CreateBuildComponentPowerCableMeshesBuildMode(this);
  }


  //=================================================================================================================       
  public void SetVisible(bool isVisisble)
  {
    // Shows or hides both previews at once.
    MeshFilterPowerCableBuildValid.gameObject.SetActive(isVisisble);
    MeshFilterPowerCableBuildInvalid.gameObject.SetActive(isVisisble);
  }


  //=================================================================================================================       
  public bool IsAnyValid()
  {
    // Returns true at the first valid piece, and false when there are no pieces.
    foreach (BuildPowerCableInfoSingle buildPowerCableInfoSingle in BuildPowerCableInfosSingle)
    {
      if (buildPowerCableInfoSingle.IsBuildingValid)
      {
        return true;
      }
    }

    return false;
  }


}
