/*
 * Builds a coloured zone overlay around a terrain block. RecheckInRadius gets the blocks within a
 * Y radius, passes each one to a callback, keeps only results whose Value is 1, and rebuilds the
 * zone mesh from them using the roof zone tile plane info. FuncDeepDrilling and
 * FuncDeepResourceScanner are two such callbacks. FuncDeepDrilling also collects the mineral
 * resource sources it passes over in a private set. FuncDeepDrillingPre hides their icons and
 * empties the set, and FuncDeepDrillingAfter sets the resource height and updates and shows each
 * collected source, so the expected order is Pre, RecheckInRadius with FuncDeepDrilling, then
 * After.
 */
using System.Collections.Generic;
using UnityEngine;

public class BuildMeshVisualisationZone
{
    public MeshFilter MeshFilterVisualisationZone;

    public List<TerrainZoneVisualize> TerrainZonesVisualize = new List<TerrainZoneVisualize>();

    public BuildMeshVisualisationZone()
    {
    }

    /// <summary>
    /// Sources seen by FuncDeepDrilling since the last FuncDeepDrillingPre, held in a set so that a
    /// source is stored once even when many tiles point to it.
    /// </summary>
    private HashSet<TerrainMineralResourceSource> terrainMineralResourceSourcesFound = new HashSet<TerrainMineralResourceSource>();

    public void Init()
    {
        // Must run before SetVisible, which dereferences this filter.
        MeshFilterVisualisationZone = MainManager.VisualisationManager.MeshFilterBuildDeepDrillingZone;
    }

    public void RecheckInRadius(TerrainBlock terrainBlock, int radius, System.Func<TerrainBlock, TerrainZoneVisualize> action)
    {
        List<TerrainBlock> terrainBlocks = TF.GetTerrainBlocksInYRadius(terrainBlock, radius);
        // The previous zone list is dropped only after the new block list has been fetched, just
        // before the callbacks run.
        TerrainZonesVisualize.Clear();
        foreach (TerrainBlock terrainBlockIn in terrainBlocks)
        {
            TerrainZoneVisualize terrainZoneVisualize = action(terrainBlockIn);
            // Results with Value 0 are dropped from the overlay. For example, the resource scanner
            // returns 0 for a tile the main owner already affects, so that tile gets no colour.
            if (terrainZoneVisualize.Value == 1)
            {
                TerrainZonesVisualize.Add(terrainZoneVisualize);
            }
        }

        TerrainMeshCreator.CreateBuildMeshVisualisationZoneMesh(this,
            MainManager.BuildingManager.BuildRoofManager.MeshPlanesInfoRoofZoneTile
            );
    }

    #region FuncDeepDrilling

    public void FuncDeepDrillingPre()
    {
        // Icons are hidden before the set is cleared, so no visible icon is left untracked.
        foreach (TerrainMineralResourceSource terrainMineralResourceSource in terrainMineralResourceSourcesFound)
        {
            terrainMineralResourceSource.SetUIIconPanelVisible(false);
        }
        terrainMineralResourceSourcesFound.Clear();
    }

    public void FuncDeepDrillingAfter(float height)
    {
        // The height is set before the sources are updated, so each Update runs after the new
        // height is in place.
        MainManager.TerrainManager.TerrainMineralResourceManager.SetHeight(height);
        foreach (TerrainMineralResourceSource terrainMineralResourceSource in terrainMineralResourceSourcesFound)
        {
            terrainMineralResourceSource.Update(NTSettings.MAIN_OWNER_ID);
            terrainMineralResourceSource.SetUIIconPanelVisible(true);
        }
        // The overview panel is refreshed once, after every collected source has been updated.
        MainManager.UIManager.UIIconsOverviewPanel.UpdateUIMineralResourcePanels();
    }

    public TerrainZoneVisualize FuncDeepDrilling(TerrainBlock terrainBlock)
    {
        // Zone and source lookups use the block's Y-zero counterpart, while the returned entry
        // keeps the original block.
        TerrainBlock terrainBlockYZero = TF.TerrainBlockYZero(terrainBlock);
        TerrainMineralResourceZoneTile terrainMineralResourceZoneTile = MainManager.TerrainManager.TerrainMineralResourceManager.CheckIfTerrainMineralResourceZoneTileAtTerrainBlock(terrainBlockYZero);
        TerrainMineralResourceSourceTile terrainMineralResourceSourceTile = MainManager.TerrainManager.TerrainMineralResourceManager.CheckIfAnyMineralResourceOfTypeIsAtTerrainBlock(terrainBlockYZero);
        // A source is recorded whether or not its tile has been scanned.
        if (terrainMineralResourceSourceTile != null)
        {
            if (!terrainMineralResourceSourcesFound.Contains(terrainMineralResourceSourceTile.TerrainMineralResourceSource))
            {
                terrainMineralResourceSourcesFound.Add(terrainMineralResourceSourceTile.TerrainMineralResourceSource);
            }
        }

        // Each branch returns Value 1, so every block in the radius is drawn. The colour is
        // NOT_SCANNED when there is no zone tile or it is unscanned, FOUND when a source is
        // present, and SCANNED otherwise.
        if (terrainMineralResourceZoneTile == null || !terrainMineralResourceZoneTile.IsScannedByPlayer(NTSettings.MAIN_OWNER_ID))
        {
            return new TerrainZoneVisualize { TerrainBlock = terrainBlock, Value = 1, Color = MainManager.Constants.COLOR_MINERALRESOURCESENSOR_NOT_SCANNED };
        }
        else if (terrainMineralResourceSourceTile != null)
        {
            return new TerrainZoneVisualize { TerrainBlock = terrainBlock, Value = 1, Color = MainManager.Constants.COLOR_MINERALRESOURCESENSOR_FOUND };
        }
        return new TerrainZoneVisualize { TerrainBlock = terrainBlock, Value = 1, Color = MainManager.Constants.COLOR_MINERALRESOURCESENSOR_SCANNED };
    }

    public TerrainZoneVisualize FuncDeepResourceScanner(TerrainBlock terrainBlock)
    {
        TerrainBlock terrainBlockYZero = TF.TerrainBlockYZero(terrainBlock);
        // Blocks outside the border are coloured as not scanned without any zone lookup.
        if (TF.IsOutSideBorder(terrainBlockYZero.TerrainBlockIndex))
        {
            return new TerrainZoneVisualize { TerrainBlock = terrainBlock, Value = 1, Color = MainManager.Constants.COLOR_MINERALRESOURCESENSOR_NOT_SCANNED };
        }
        TerrainMineralResourceZoneTile terrainMineralResourceZoneTile = MainManager.TerrainManager.TerrainMineralResourceManager.CheckIfTerrainMineralResourceZoneTileAtTerrainBlock(terrainBlockYZero);
        // A missing zone tile, or one the main owner does not affect, is drawn in the BUILD
        // colour.
        if (terrainMineralResourceZoneTile == null)
        {
            return new TerrainZoneVisualize { TerrainBlock = terrainBlock, Value = 1, Color = MainManager.Constants.COLOR_MINERALRESOURCESENSOR_BUILD };
        }
        if (!terrainMineralResourceZoneTile.IsAffectedByPlayer(NTSettings.MAIN_OWNER_ID))
        {
            return new TerrainZoneVisualize { TerrainBlock = terrainBlock, Value = 1, Color = MainManager.Constants.COLOR_MINERALRESOURCESENSOR_BUILD };
        }
        return new TerrainZoneVisualize { TerrainBlock = terrainBlock, Value = 0, Color = MainManager.Constants.COLOR_MINERALRESOURCESENSOR_SCANNED };
    }
    #endregion

    public void Clear()
    {
        TerrainZonesVisualize.Clear();
        TerrainMeshCreator.CreateBuildMeshVisualisationZoneMesh(this,
            MainManager.BuildingManager.BuildRoofManager.MeshPlanesInfoRoofZoneTile
            );
        // Clearing also hides and forgets the drilling source icons.
        FuncDeepDrillingPre();
    }

    public void SetVisible(bool isVisisble)
    {
        MeshFilterVisualisationZone.gameObject.SetActive(isVisisble);
    }

}
