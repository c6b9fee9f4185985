/*
 * Holds the four main action buttons (build, zones, terrain jobs and terrain info) and the menu
 * and info panels they open. Init activates every panel GameObject, initializes the panels and
 * then hides each one through its own SetActive method. Each button toggles its menu through the
 * mode change manager, using the panel's shift hider state to decide between closing and opening.
 * The selection helpers only set button highlights and leave mode changes to callers.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class UIMainActionMenusPanelScript : MonoBehaviour 
{
    [SerializeField]
    public UIMainSelectButtonPanelScript UIMainSelectButtonPanelScriptBuild;
    [SerializeField]
    public UIMainSelectButtonPanelScript UIMainSelectButtonPanelScriptZones;
    [SerializeField]
    public UIMainSelectButtonPanelScript UIMainSelectButtonPanelScriptTerrainJobs;
    [SerializeField]
    public UIMainSelectButtonPanelScript UIMainSelectButtonPanelScriptTerrainInfo;

    [SerializeField]
    public UIZoneMenuPanelScript UIZoneMenuPanelScript;
    [SerializeField]
    public UIBuildMenuPanelScript UIBuildMenuPanelScript;
    [SerializeField]
    public UITerrainJobMenuPanelScript UITerrainJobMenuPanelScript;
    [SerializeField]
    public UITerrainInfoMenuPanelScript UITerrainInfoMenuPanelScript;
    [SerializeField]
    public UIBuildComponentPanelScript UIBuildComponentPanelScript;
    [SerializeField]
    public UIItemInfoMenuPanelScript UIItemInfoMenuPanelScript;
    [SerializeField]
    public UIBuildComponentPreInfoPanelScript UIBuildComponentPreInfoPanelScript;
    [SerializeField]
    public UIPlantInfoPanelScript UIPlantInfoPanelScript;

    public void Init()
    {
        // The GameObjects are switched on before the Init calls below, so every panel is active
        // while it initializes.
        this.UIZoneMenuPanelScript.gameObject.SetActive(true);
        this.UIBuildMenuPanelScript.gameObject.SetActive(true);
        this.UITerrainJobMenuPanelScript.gameObject.SetActive(true);
        this.UIBuildComponentPanelScript.gameObject.SetActive(true);
        this.UITerrainInfoMenuPanelScript.gameObject.SetActive(true);
        this.UIItemInfoMenuPanelScript.gameObject.SetActive(true);
        this.UIBuildComponentPreInfoPanelScript.gameObject.SetActive(true);
        this.UIPlantInfoPanelScript.gameObject.SetActive(true);

        this.UIBuildMenuPanelScript.Init();
        this.UIZoneMenuPanelScript.Init();
        this.UITerrainInfoMenuPanelScript.Init();
        this.UIBuildComponentPanelScript.Init();
        this.UIItemInfoMenuPanelScript.Init();
        this.UIBuildComponentPreInfoPanelScript.Init();
        this.UIPlantInfoPanelScript.Init();

        // The panels are then hidden through their own SetActive(false) rather than by
        // deactivating the GameObject.
        this.UIZoneMenuPanelScript.SetActive(false);
        this.UIBuildMenuPanelScript.SetActive(false);
        this.UITerrainJobMenuPanelScript.SetActive(false);
        this.UIBuildComponentPanelScript.SetActive(false);
        this.UITerrainInfoMenuPanelScript.SetActive(false);
        this.UIItemInfoMenuPanelScript.SetActive(false);
        this.UIBuildComponentPreInfoPanelScript.SetActive(false);
        this.UIPlantInfoPanelScript.SetActive(false);
    }

    public void ButtonActionSetZoneMenu()
    {
        // The shift hider's state decides the direction: a menu that is shown gets closed, and a
        // hidden one gets opened.
        if (this.UIZoneMenuPanelScript.uiShiftHider.IS_ACTIVE)
        {
            // Both the closing and the opening call pass true as the second argument.
            MainManager.ModeChangeManager.SetModeZoneMenu(false, true);
        }
        else
        {
            MainManager.ModeChangeManager.SetModeZoneMenu(true, true);
        }

        // The click sound plays after the mode request in both branches.
        AudioKeys.Play("aui_ui_click00");
    }

    public void ButtonActionSetBuildMenu()
    {
        if (this.UIBuildMenuPanelScript.uiShiftHider.IS_ACTIVE)
        {
            MainManager.ModeChangeManager.SetModeBuildMenu(false);
        }
        else
        {
            // Opening goes through the build menu's own ButtonAction with its current sort type,
            // so the menu reopens on the last chosen sort type.
            this.UIBuildMenuPanelScript.ButtonAction(this.UIBuildMenuPanelScript.CurrentSortType);
        }

        AudioKeys.Play("aui_ui_click00");
    }

    public void ButtonActionSetTerrainJobMenu()
    {
        if (this.UITerrainJobMenuPanelScript.uiShiftHider.IS_ACTIVE)
        {
            // The terrain job and terrain info buttons follow the same toggle rule as the zone
            // button, each with a single flag.
            MainManager.ModeChangeManager.SetModeTerrainJobMenu(false);
        }
        else
        {
            MainManager.ModeChangeManager.SetModeTerrainJobMenu(true);
        }

        AudioKeys.Play("aui_ui_click00");
    }

    public void ButtonActionSetTerrainInfoMenu()
    {
        if (this.UITerrainInfoMenuPanelScript.uiShiftHider.IS_ACTIVE)
        {
            MainManager.ModeChangeManager.SetModeTerrainInfoMenu(false);
        }
        else
        {
            MainManager.ModeChangeManager.SetModeTerrainInfoMenu(true);
        }

        AudioKeys.Play("aui_ui_click00");
    }    

    /// <summary>
    /// Selecting one button does not deselect the others. Callers clear them with
    /// SetAllButtonsSelectedFalse first when only one should be selected.
    /// </summary>
    public void SetUIMainSelectButtonPanelScriptBuildSelected()
    {
        this.UIMainSelectButtonPanelScriptBuild.SetSelected(true);
    }

    public void SetUIMainSelectButtonPanelScriptZonesSelected()
    {
        this.UIMainSelectButtonPanelScriptZones.SetSelected(true);
    }

    public void SetUIMainSelectButtonPanelScriptTerrainJobsSelected()
    {
        this.UIMainSelectButtonPanelScriptTerrainJobs.SetSelected(true);
    }

    public void SetUIMainSelectButtonPanelScriptTerrainInfoSelected()
    {
        this.UIMainSelectButtonPanelScriptTerrainInfo.SetSelected(true);
    }

    /// <summary>
    /// Clears the highlight on all four main buttons without touching any menu or mode.
    /// </summary>
    public void SetAllButtonsSelectedFalse()
    {
        this.UIMainSelectButtonPanelScriptBuild.SetSelected(false);
        this.UIMainSelectButtonPanelScriptZones.SetSelected(false);
        this.UIMainSelectButtonPanelScriptTerrainJobs.SetSelected(false);
        this.UIMainSelectButtonPanelScriptTerrainInfo.SetSelected(false);
    }
}
