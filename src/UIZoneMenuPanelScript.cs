/*
 * Hosts the zone menu's three sub-panels (items, plants, trade) and their select buttons. Init
 * activates all three so their own Init runs on active objects, then hides them again. The three
 * button actions don't open sub-panels themselves; they ask ModeChangeManager to switch to the
 * matching create mode. The highlight setters only turn a button on, so
 * SetAllUIButtonsSelectSelectedFalse is meant to be called first to keep a single button
 * highlighted.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIZoneMenuPanelScript : MonoBehaviour
{
    [SerializeField]
    public UIShiftHider uiShiftHider;

    [SerializeField]
    public UIMainSelectButtonPanelScript UIButtonSelectItemZone;

    [SerializeField]
    public UIMainSelectButtonPanelScript UIButtonSelectPlantZone;

    [SerializeField]
    public UIMainSelectButtonPanelScript UIButtonSelectTradeZone;

    [SerializeField]
    public UIZoneMenuItemsPanelScript UIZoneMenuItemsPanelScript;

    [SerializeField]
    public UIZoneMenuPlantsPanelScript UIZoneMenuPlantsPanelScript;

    [SerializeField]
    public UIZoneMenuTradePanelScript UIZoneMenuTradePanelScript;


    public void Init()
    {
        // Activated before Init so the sub-panels initialise while active.
        UIZoneMenuItemsPanelScript.gameObject.SetActive(true);
        UIZoneMenuPlantsPanelScript.gameObject.SetActive(true);
        UIZoneMenuTradePanelScript.gameObject.SetActive(true);

        UIZoneMenuItemsPanelScript.Init();
        UIZoneMenuPlantsPanelScript.Init();
        UIZoneMenuTradePanelScript.Init();

        // Hidden afterwards: the items panel through its shift hider, the other two through
        // SetNull.
        UIZoneMenuItemsPanelScript.SetActive(false);
        UIZoneMenuPlantsPanelScript.SetNull();
        UIZoneMenuTradePanelScript.SetNull();
    }

    public void SetAllUIButtonsSelectSelectedFalse()
    {
        UIButtonSelectItemZone.SetSelected(false);
        UIButtonSelectPlantZone.SetSelected(false);
        UIButtonSelectTradeZone.SetSelected(false);
    }

    public void SetUIButtonSelectItemZoneSelected()
    {
        UIButtonSelectItemZone.SetSelected(true);
    }

    public void SetUIButtonSelectPlantZoneSelected()
    {
        UIButtonSelectPlantZone.SetSelected(true);
    }

    public void SetUIButtonSelectTradeZoneSelected()
    {
        UIButtonSelectTradeZone.SetSelected(true);
    }

    public void ButtonActionTerrainZoneItems()
    {
        MainManager.ModeChangeManager.SetModeZoneMenuMode(PlayerTerrainZoneController.MODE.CREATE_TERRAINZONE_ITEMS);
        AudioKeys.Play("aui_ui_click00");
    }
    public void ButtonActionTerrainZonePlants()
    {
        MainManager.ModeChangeManager.SetModeZoneMenuMode(PlayerTerrainZoneController.MODE.CREATE_TERRAINZONE_PLANTS);
        AudioKeys.Play("aui_ui_click00");
    }
    public void ButtonActionTerrainZoneTrade()
    {
        MainManager.ModeChangeManager.SetModeZoneMenuMode(PlayerTerrainZoneController.MODE.CREATE_TERRAINZONE_TRADE);
        AudioKeys.Play("aui_ui_click00");
    }
    
    /// <summary>
    /// Visibility goes through the shift hider rather than activating the GameObject.
    /// </summary>
    public void SetActive(bool isActive)
    {
        uiShiftHider.SetActive(isActive);
    }
}
