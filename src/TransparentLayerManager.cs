/*
 * Holds the global see-through state for buildings and caves: one transparency mode per vertical
 * section, a current section, and a cave layer index. Init builds sections 0 to 20 and calls
 * Clear, which resets them and steps the current section through SwitchTransparentMode. Stepping
 * moves through the modes one at a time and, at the end of a cycle, hands over to the section
 * below or above. Every change ends by asking the terrain, building, NPC, zone, job and UI
 * managers to refresh their transparency through ResetAllTransparentLayers, while the Is...
 * helpers translate a mode into which parts should be drawn.
 */
using System.Collections.Generic;
using UnityEngine;

public static class TransparentLayerManager
{
    /// <summary>
    /// Upper bound for CAVE_TRANSPARENT_LAYER when it is stepped by ChangeCaveTransparentLayer; the
    /// lower bound is 0.
    /// </summary>
    public static int CAVE_TRANSPARENT_LAYER_MAX = 7;

    public static int CAVE_TRANSPARENT_LAYER = 7;

    public static int BUILD_TRANPARENT_INDEX = 0;

    /// <summary>
    /// Keyed by chunk y index; Init fills keys 0 to 20, and any lookup outside that range throws
    /// KeyNotFoundException.
    /// </summary>
    public static Dictionary<int, TransparentModeSection> BuildTransparentModeSections = new();

    public static TransparentModeSection CurrentTransparentModeSection = null;

    public class TransparentModeSection
    {
        public BUILD_TRANSPARENT_MODE TransparentMode;

        public int Index;

        public TransparentModeSection()
        {
        }

        /// <summary>
        /// Only the mode is reset; Index stays as set at creation.
        /// </summary>
        public void Clear()
        {
            TransparentMode = BUILD_TRANSPARENT_MODE.ROOFS;
        }
    }

    public static void Init()
    {
        for (var a = 0; a < 21; a++)
        {
            BuildTransparentModeSections.Add(a, new TransparentModeSection { Index = a });
        }

        Log.Writeln(Log.INIT, "Init TransparentManager... " + BuildTransparentModeSections.Count);

        Clear();
    }

    /// <summary>
    /// After resetting every section to ROOFS and choosing section 9, the two switches trace as:
    /// ROOFS becomes WALLS, then WALLS becomes ROOFS and section 10 becomes current with
    /// HALF_WALLS, so section 10 ends as the current one.
    /// </summary>
    public static void Clear()
    {
        foreach (var item in BuildTransparentModeSections)
        {
            item.Value.Clear();
        }

        CurrentTransparentModeSection = BuildTransparentModeSections[9];

        SwitchTransparentMode(value: -1);

        SwitchTransparentMode(value: 1);
    }

    /// <summary>
    /// Moves the current section one step down or up and gives it the entry mode; it returns false
    /// and leaves the current section unchanged at index 0 going down or at index 15 going up.
    /// </summary>
    static bool GetNextBuildTransparentSection(int value)
    {
        if (value == -1)
        {
            if (CurrentTransparentModeSection.Index == 0)
            {
                return false;
            }

            SetBuildTransParentSection(CurrentTransparentModeSection.Index - 1, BUILD_TRANSPARENT_MODE.WALLS);
        }
        else
        {
            if (CurrentTransparentModeSection.Index == 15)
            {
                return false;
            }

            SetBuildTransParentSection(CurrentTransparentModeSection.Index + 1, BUILD_TRANSPARENT_MODE.HALF_WALLS);
        }


        return true;
    }

    /// <summary>
    /// Sets the given section to the given mode, marks all lower sections ROOFS and all higher
    /// sections INVISIBLE, so levels below stay fully drawn and levels above are hidden; no layers
    /// are refreshed here.
    /// </summary>
    public static void LoadBuildTransParentSection(int index, BUILD_TRANSPARENT_MODE mode)
    {
        CurrentTransparentModeSection = BuildTransparentModeSections[index];
        CurrentTransparentModeSection.TransparentMode = mode;

        foreach (var item in BuildTransparentModeSections)
        {
            if (item.Key < index)
            {
                item.Value.TransparentMode = BUILD_TRANSPARENT_MODE.ROOFS;
            }
            else if (item.Key > index)
            {
                item.Value.TransparentMode = BUILD_TRANSPARENT_MODE.INVISIBLE;
            }
        }
    }

    static void SetBuildTransParentSection(int index, BUILD_TRANSPARENT_MODE mode)
    {
        CurrentTransparentModeSection = BuildTransparentModeSections[index];
        CurrentTransparentModeSection.TransparentMode = mode;
    }

    /// <summary>
    /// Both overloads look up the section by the chunk's y index, so a chunk at y index 12 reads
    /// section 12.
    /// </summary>
    public static BUILD_TRANSPARENT_MODE GetBuildTransparentMode(TerrainChunk3Y terrainChunk3Y)
    {
        return BuildTransparentModeSections[terrainChunk3Y.TerrainChunkIndex.y].TransparentMode;
    }

    public static BUILD_TRANSPARENT_MODE GetBuildTransparentMode(TerrainBlock terrainBlock)
    {
        return BuildTransparentModeSections[terrainBlock.TerrainChunk3Y.TerrainChunkIndex.y].TransparentMode;
    }

    /// <summary>
    /// Stepping down goes ROOFS, WALLS, HALF_WALLS, then INVISIBLE and the section below becomes
    /// current with WALLS; e.g. section 10 at HALF_WALLS turns INVISIBLE and section 9 becomes
    /// current at WALLS. Stepping up reverses this, handing over at ROOFS to the section above with
    /// HALF_WALLS. HALF_WALLS_T and unlisted modes are left unchanged.
    /// </summary>
    public static void SwitchTransparentMode(int value)
    {
        if (value == -1)
        {
            switch (CurrentTransparentModeSection.TransparentMode)
            {
                case BUILD_TRANSPARENT_MODE.ROOFS:
                    CurrentTransparentModeSection.TransparentMode = BUILD_TRANSPARENT_MODE.WALLS;
                    break;
                case BUILD_TRANSPARENT_MODE.WALLS:
                    CurrentTransparentModeSection.TransparentMode = BUILD_TRANSPARENT_MODE.HALF_WALLS;
                    break;
                case BUILD_TRANSPARENT_MODE.HALF_WALLS:
                    // Going down stops at section 1 in HALF_WALLS; this returns before the refresh
                    // below, so no managers are updated.
                    if (CurrentTransparentModeSection.Index == 1)
                    {
                        return;
                    }

                    CurrentTransparentModeSection.TransparentMode = BUILD_TRANSPARENT_MODE.INVISIBLE;
                    GetNextBuildTransparentSection(value: -1);
                    break;
            }
        }
        else
        {
            switch (CurrentTransparentModeSection.TransparentMode)
            {
                case BUILD_TRANSPARENT_MODE.INVISIBLE:
                    CurrentTransparentModeSection.TransparentMode = BUILD_TRANSPARENT_MODE.HALF_WALLS;
                    break;
                case BUILD_TRANSPARENT_MODE.HALF_WALLS:
                    CurrentTransparentModeSection.TransparentMode = BUILD_TRANSPARENT_MODE.WALLS;
                    break;
                case BUILD_TRANSPARENT_MODE.WALLS:
                    CurrentTransparentModeSection.TransparentMode = BUILD_TRANSPARENT_MODE.ROOFS;
                    GetNextBuildTransparentSection(value: 1);
                    break;
            }
        }

        // In combined mode the cave layer follows the current section index instead of being
        // stepped on its own.
        if (Settings.TRANSPARENT_MODE == Settings.TRANSPARENTMODE.COMBINED)
        {
            CAVE_TRANSPARENT_LAYER = CurrentTransparentModeSection.Index;
            SetCaveTransparentLayer(caveTransparentLayer: CAVE_TRANSPARENT_LAYER);
        }

        ResetAllTransparentLayers();
    }

    public static void ResetFromTransparentMode()
    {
        CAVE_TRANSPARENT_LAYER = CurrentTransparentModeSection.Index;
        SetCaveTransparentLayer(caveTransparentLayer: CAVE_TRANSPARENT_LAYER);
        ResetAllTransparentLayers();
    }

    /// <summary>
    /// Every mode or layer change ends here, so any new object type with transparency must be
    /// refreshed in this list.
    /// </summary>
    public static void ResetAllTransparentLayers()
    {
        NpcManager.ResetTranparency();
        MainManager.PoolObjectManager.ResetTransparency();
        MainManager.ItemContainerManager.ResetTransparency();
        MainManager.BuildingManager.ResetTransparency();
        MainManager.BuildingManager.BuildPreManager.ResetTransparency();
        MainManager.BuildingManager.BuildBattlementsManager.ResetTransparency();
        MainManager.BuildingManager.BuildPowerManager.ResetTranparency();
        MainManager.BuildingManager.BuildMeshManager.ResetTransparenMode();
        MainManager.BuildingManager.BuildConstructionManager.ResetTransparency();
        MainManager.TerrainManager.TerrainBlockVisManager.ResetTransparenMode();
        MainManager.TerrainZoneManager.ResetTransparency();
        MainManager.UIManager.UITopMainPanelScript.UITopActionsPanelScript.ResetFromTransparentMode();
        MainManager.UIManager.UIIconsOverviewPanel.UpdateFromTransparentMode();

        TerrainJobManager.ResetTransparency();
    }

    /// <summary>
    /// Ignored in combined mode, since there the cave layer is driven by SwitchTransparentMode;
    /// otherwise the layer is stepped and clamped, e.g. 7 plus 1 gives 8, which equals MAX plus 1
    /// and is set back to 7.
    /// </summary>
    public static void ChangeCaveTransparentLayer(int value)
    {
        if (Settings.TRANSPARENT_MODE == Settings.TRANSPARENTMODE.COMBINED)
        {
            return;
        }

        if (value == -1)
        {
            CAVE_TRANSPARENT_LAYER--;

            if (CAVE_TRANSPARENT_LAYER == -1)
            {
                CAVE_TRANSPARENT_LAYER = 0;
            }

            SetCaveTransparentLayer(caveTransparentLayer: CAVE_TRANSPARENT_LAYER);
        }
        else
        {
            CAVE_TRANSPARENT_LAYER++;

            if (CAVE_TRANSPARENT_LAYER == CAVE_TRANSPARENT_LAYER_MAX + 1)
            {
                CAVE_TRANSPARENT_LAYER = CAVE_TRANSPARENT_LAYER_MAX;
            }

            SetCaveTransparentLayer(caveTransparentLayer: CAVE_TRANSPARENT_LAYER);
        }

        ResetAllTransparentLayers();
    }

    /// <summary>
    /// Stores the value without clamping and pushes it to the terrain and the top action panel;
    /// unlike the stepping methods it does not refresh all layers.
    /// </summary>
    public static void SetCaveTransparentLayer(int caveTransparentLayer)
    {
        CAVE_TRANSPARENT_LAYER = caveTransparentLayer;
        MainManager.TerrainManager.SetCaveTransparentLayer(layer: CAVE_TRANSPARENT_LAYER);
        MainManager.UIManager.UITopMainPanelScript.UITopActionsPanelScript.ResetFromTransparentMode();
    }

    /// <summary>
    /// Blocks within 10 of the map border in x or z return -1, the same value as LAYER_OUT; e.g.
    /// with Width 100 only x from 10 to 89 counts. Inside, every 3 y levels form one layer, so y 8
    /// gives 8 / 3 = 2.
    /// </summary>
    public static int GetCaveTransparentLayerOfBlock(TerrainBlock terrainBlock, TerrainMap terrainMap)
    {
        var index_OFFSET = 10;

        var x = terrainBlock.TerrainBlockIndex.x;
        var y = terrainBlock.TerrainBlockIndex.y;
        var z = terrainBlock.TerrainBlockIndex.z;

        if (x < index_OFFSET || x > terrainMap.Width - (index_OFFSET + 1) || 
            z < index_OFFSET || z > terrainMap.Height - (index_OFFSET + 1))
        {
            return -1;
        }

        return y / 3;
    }

    /// <summary>
    /// Same 3-level grouping without the border check, so edge blocks also get a layer.
    /// </summary>
    public static int GetCaveTransparentLayerOfBlockWithOutOut(TerrainBlock terrainBlock)
    {
        var y = terrainBlock.TerrainBlockIndex.y;

        return y / 3;
    }


    public static bool IsRoofVisible(BUILD_TRANSPARENT_MODE t)
    {
        return t == BUILD_TRANSPARENT_MODE.ROOFS;
    }

    /// <summary>
    /// True for both half-wall modes, where the lowered wall variant is drawn.
    /// </summary>
    public static bool IsWallTVisible(BUILD_TRANSPARENT_MODE t)
    {
        return t == BUILD_TRANSPARENT_MODE.HALF_WALLS || t == BUILD_TRANSPARENT_MODE.HALF_WALLS_T;
    }

    public static bool IsWallVisible(BUILD_TRANSPARENT_MODE t)
    {
        return t == BUILD_TRANSPARENT_MODE.WALLS || t == BUILD_TRANSPARENT_MODE.ROOFS;
    }

    /// <summary>
    /// True for every mode but INVISIBLE and HALF_WALLS_T, and unlike IsWallVisible it includes
    /// HALF_WALLS.
    /// </summary>
    public static bool IsRoofAndWallVisible(BUILD_TRANSPARENT_MODE t)
    {
        return t == BUILD_TRANSPARENT_MODE.WALLS || t == BUILD_TRANSPARENT_MODE.ROOFS || t == BUILD_TRANSPARENT_MODE.HALF_WALLS;
    }

    public static bool IsVisible(BUILD_TRANSPARENT_MODE t)
    {
        return t != BUILD_TRANSPARENT_MODE.INVISIBLE;
    }

    public const int LAYER_OUT = -1;
}
