/*
 * Tracks which plant, rock or tree the player has selected. Each ReInit overload sets one
 * reference, clears the other two and sets Mode to match. Each also points the plant info panel
 * and the icons overview at the new selection. SetActive and SetMode(NULL) clear all three
 * references. SetMode with any other mode leaves them untouched, so Mode can then disagree with
 * the stored reference.
 */
using UnityEngine;

public class PlayerVegetationController : MonoBehaviour
{
    public Player Player;
    public TerrainPlant CurrentTerrainPlant;
    public TerrainRock CurrentTerrainRock;
    public TerrainTree CurrentTerrainTree;
    public MODE Mode;
    public bool IsActive;

    public enum MODE
    {
        /// <summary>
        /// NULL means nothing selected, and the other values name which Current reference is set.
        /// </summary>
        NULL, PLANT, ROCK, TREE
    }

    public void Init(Player player)
    {
        Player = player;
    }

    public void ReInit(TerrainPlant terrainPlant)
    {
        CurrentTerrainPlant = terrainPlant;
        CurrentTerrainRock = null;
        CurrentTerrainTree = null;
        Mode = MODE.PLANT;
        // The same info panel method takes plants, rocks and trees through its overloads.
        MainManager.UIManager.UIMainActionMenusPanelScript.UIPlantInfoPanelScript.ReInit(terrainPlant);
        MainManager.UIManager.UIIconsOverviewPanel.SetTerrainPlantSelected(terrainPlant);
    }

    public void ReInit(TerrainRock terrainRock)
    {
        CurrentTerrainPlant = null;
        CurrentTerrainRock = terrainRock;
        CurrentTerrainTree = null;
        Mode = MODE.ROCK;
        MainManager.UIManager.UIMainActionMenusPanelScript.UIPlantInfoPanelScript.ReInit(terrainRock);
        MainManager.UIManager.UIIconsOverviewPanel.SetTerrainRockSelected(terrainRock);
    }

    public void ReInit(TerrainTree terrainTree)
    {
        CurrentTerrainPlant = null;
        CurrentTerrainRock = null;
        CurrentTerrainTree = terrainTree;
        Mode = MODE.TREE;
        MainManager.UIManager.UIMainActionMenusPanelScript.UIPlantInfoPanelScript.ReInit(terrainTree);
        MainManager.UIManager.UIIconsOverviewPanel.SetTerrainTreeSelected(terrainTree);
    }

    public void SetActive(bool isActive)
    {
        IsActive = isActive;

        // Any change of active state, on or off, drops the current selection.
        SetMode(MODE.NULL);
    }

    public void SetMode(MODE mode)
    {
        Mode = mode;
        // Only NULL clears the references. Switching to another mode keeps whatever was stored.
        if (Mode == MODE.NULL)
        {
            CurrentTerrainPlant = null;
            CurrentTerrainRock = null;
            CurrentTerrainTree = null;
        }
    }

}
