/*
 * Static entry points for path finding. They run TerrainNavigationManager's search and either
 * return its TerrainPath or load it into a pooled TerrainPathNavigator. A navigator is filled by
 * one or more ReInitPathSegment calls followed by a single FinishReInit, and is then marked VALID.
 * A failed search marks it INVALID instead. Navigators are taken from and returned to a static
 * TPool created with 1024.
 */
using System.Collections.Generic;
using UnityEngine;

public class TerrainPathManager : MonoBehaviour
{
    public static TPool<TerrainPathNavigator> TerrainPathNavigatorPool = new TPool<TerrainPathNavigator>(1024);

    public static bool IsTerrainPathValidOnly(TerrainBlock terrainBlockStart, TerrainBlock terrainBlockTarget, uint tpnl)
    {
        return TerrainNavigationManager.CheckIfTerrainPathValidOnly(terrainBlockStart, terrainBlockTarget, tpnl);
    }

    /// <summary>
    /// Uses the controller's current block as the start and its TPNL as the tpnl value.
    /// </summary>
    public static bool IsTerrainPathValidOnly(MoveController moveController, TerrainBlock terrainBlockTarget)
    {
        return TerrainNavigationManager.CheckIfTerrainPathValidOnly(moveController.GetCurrentTerrainBlock(), terrainBlockTarget, moveController.TPNL);
    }

    public static TerrainPathNavigator GetTerrainPathNavigator()
    {
        return TerrainPathNavigatorPool.GetT();
    }

    public static void GiveBackTerrainPathNavigator(TerrainPathNavigator terrainPathNavigator)
    {
        TerrainPathNavigatorPool.GiveBackT(terrainPathNavigator);
    }

    public static void GiveBackTerrainPathNavigatorWithoutClear(TerrainPathNavigator terrainPathNavigator)
    {
        TerrainPathNavigatorPool.GiveBackTWithoutClear(terrainPathNavigator);
    }

    public static TerrainPath TryCreateTerrainPathInstant(TerrainBlock terrainBlockStart, TerrainBlock terrainBlockTarget, uint tpnl, TerrainNavigationManager.TERRAINPATHSEARCHTYPE searchType)
    {
        bool validPath = TerrainNavigationManager.TryCreateValidTerrainPath(terrainBlockStart, terrainBlockTarget, tpnl, searchType);
        if (!validPath)
        {
            return null;
        }
        // Returns the manager's own TerrainPath object, not a copy, so the caller shares it with
        // any later search.
        return TerrainNavigationManager.TerrainPath;
    }

    public static void TryGetTerrainPathInstant(TerrainBlock terrainBlockStart, TerrainBlock terrainBlockTarget, TerrainPathNavigator terrainPathNavigator, uint tpnl, TerrainNavigationManager.TERRAINPATHSEARCHTYPE searchType)
    {
        // Clearing first resets the navigator to SEARCH with empty lists, so a failed search
        // leaves it INVALID and empty.
        terrainPathNavigator.Clear();
        bool validPath = TerrainNavigationManager.TryCreateValidTerrainPath(terrainBlockStart, terrainBlockTarget, tpnl, searchType);
        if (!validPath)
        {
            terrainPathNavigator.ProgressState = TerrainPathNavigator.PROGRESSSTATE.INVALID;
            return;
        }
        // A lone segment counts as the first, so its start node is kept.
        terrainPathNavigator.ReInitPathSegment(TerrainNavigationManager.TerrainPath, true);
        terrainPathNavigator.FinishReInit();
        terrainPathNavigator.ProgressState = TerrainPathNavigator.PROGRESSSTATE.VALID;
    }

    public static void TryGetTerrainPathInstant(TerrainBlock terrainBlockStart, List<TerrainBlock> terrainBlocksTarget, TerrainPathNavigator terrainPathNavigator, uint tpnl, TerrainNavigationManager.TERRAINPATHSEARCHTYPE searchType)
    {
        terrainPathNavigator.Clear();
        TerrainBlock cStart = terrainBlockStart;
        bool first = true;
        foreach (TerrainBlock terrainBlocktarget in terrainBlocksTarget)
        {
            // Each segment starts where the previous one ended. For example, targets B and C from
            // start A run the searches A→B and then B→C.
            bool validPath = TerrainNavigationManager.TryCreateValidTerrainPath(cStart, terrainBlocktarget, tpnl, searchType);
            if (!validPath)
            {
                // Segments that were already added stay in the navigator, and FinishReInit is not
                // run.
                terrainPathNavigator.ProgressState = TerrainPathNavigator.PROGRESSSTATE.INVALID;
                return;
            }
            cStart = terrainBlocktarget;
            // Later segments pass false, so their first node is dropped; that node is the previous
            // target and would otherwise appear twice.
            terrainPathNavigator.ReInitPathSegment(TerrainNavigationManager.TerrainPath, first);
            first = false;
        }
        // With an empty target list no search runs, and the navigator ends up VALID with no
        // points.
        terrainPathNavigator.FinishReInit();
        terrainPathNavigator.ProgressState = TerrainPathNavigator.PROGRESSSTATE.VALID;
    }
}
