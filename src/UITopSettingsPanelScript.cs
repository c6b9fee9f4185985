/*
 * Runs a tabbed settings window with six panels (general, video, audio, controls, network, debug)
 * and keeps the tab strip's highlighted button in step with the panel shown. Init wires one
 * handler per tab button, initialises every panel and leaves the debug panel showing; RGS then
 * selects the general tab and shows or hides the debug button. Each tab click goes through
 * SetMode, which hides all panels, records Mode, shows the matching panel and highlights its
 * button without firing its action again. InitAtIngameParent moves the window between the in-game
 * and main-menu parents and restyles the button grid; in the main-menu layout the general, network
 * and debug modes are swapped for video.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using Databrain.Attributes;

public class UITopSettingsPanelScript : MonoBehaviour
{
    [SerializeField, LabeledObject(HeaderName = "Settings Switch Buttons")]
    public UIShiftHider uiShiftHider;
    [SerializeField, LabeledObject(HeaderName = "Settings Switch Buttons")]
    public UISwitchButtonsSelect uiSwitchButtons;

    [SerializeField, LabeledObject(HeaderName = "Settings Panels")]
    private UIMainSelectButtonPanelScript buttonDebug;
    [SerializeField, LabeledObject(HeaderName = "Settings Panels")]
    public UITopSettingsGeneralPanelScript UITopSettingsGeneralPanelScript;
    [SerializeField, LabeledObject(HeaderName = "Settings Panels")]
    public UITopSettingsNetworkPanelScript UITopSettingsNetworkPanelScript;
    [SerializeField, LabeledObject(HeaderName = "Settings Panels")]
    public UITopSettingsDebugPanelScript UITopSettingsDebugPanelScript;
    [SerializeField, LabeledObject(HeaderName = "Settings Panels")]
    public UISettingsGraphicsPanelScript UISettingsGraphicsPanelScript;
    [SerializeField, LabeledObject(HeaderName = "Settings Panels")]
    public UISettingsAudioPanelScript UISettingsAudioPanelScript;
    [SerializeField, LabeledObject(HeaderName = "Settings Panels")]
    public UISettingsControlsPanelScript UISettingsControlsPanelScript;

    /// <summary>
    /// Current tab; InitAtIngameParent reads it to decide whether to switch to video when moving to
    /// the main-menu parent.
    /// </summary>
    public MODE Mode;

    /// <summary>
    /// Set by RGS and reapplied to the debug button at the end of every InitAtIngameParent, so each
    /// reparenting restores the debug button's visibility to the value RGS was given.
    /// </summary>
    private bool isDEV;

    [SerializeField, LabeledObject(HeaderName = "Transform Settings Panel")]
    public Transform ParentIngameMenu;
    [SerializeField, LabeledObject(HeaderName = "Transform Settings Panel")]
    public Transform ParentMainMenu;

    [SerializeField, LabeledObject(HeaderName = "Settings Classes")]
    private List<UIMainSelectButtonPanelScript> uiMainSelectButtons;
    [SerializeField, LabeledObject(HeaderName = "Settings Classes")]
    private RectTransform rectTransformGridLayoutButton;
    [SerializeField, LabeledObject(HeaderName = "Settings Classes")]
    private GridLayoutGroup gridLayoutButtons;

    [SerializeField, LabeledObject(HeaderName = "Settings Components")]
    private List<Image> lineImages = new List<Image>();

    public void Init()
    {
        // The callback order lines up with the button indices SetMode highlights: general 0,
        // graphics 1, audio 2, controls 3, network 4, debug 5.
        uiSwitchButtons.Init
        (
            ButtonActionGeneral,
            ButtonActionGraphics,
            ButtonActionAudio,
            ButtonActionControls,
            ButtonActionNetwork,
            ButtonActionDebug
        );

        UITopSettingsDebugPanelScript.Init();
        UITopSettingsNetworkPanelScript.Init();
        UITopSettingsGeneralPanelScript.Init();
        UISettingsGraphicsPanelScript.Init();
        UISettingsAudioPanelScript.Init();
        UISettingsControlsPanelScript.Init();

        // Starts on the debug tab; index 5 is MODE.DEBUG's position in the tab order.
        Mode = MODE.DEBUG;
        uiSwitchButtons.SetButtonClickedAtIndex(5);

        // Hides all six panels so that only the debug panel is active when Init returns.
        SetAllPanelsActiveFalse();

        UITopSettingsDebugPanelScript.gameObject.SetActive(true);
    }


    /// <summary>
    /// Only the general panel re-reads its settings here; the other panels keep their state.
    /// </summary>
    public void ResetAfterGameStarted()
    {
        UITopSettingsGeneralPanelScript.ReInitSettings();
    }

    /// <summary>
    /// Stores the dev flag for later reparenting, toggles the debug tab button and selects the
    /// general tab.
    /// </summary>
    public void RGS(bool isDev)
    {
        isDEV = isDev;

        buttonDebug.gameObject.SetActive(isDev);

        Mode = MODE.GENERAL;
        uiSwitchButtons.SetButtonClickedAtIndex(0);
        UITopSettingsGeneralPanelScript.gameObject.SetActive(true);
    }

    /// <summary>
    /// Each tab handler switches the mode and plays the same click sound.
    /// </summary>
    void ButtonActionGraphics()
    {
        SetMode(MODE.VIDEO);
        AudioKeys.Play("aui_ui_click00");
    }

    void ButtonActionAudio()
    {
        SetMode(MODE.AUDIO);
        AudioKeys.Play("aui_ui_click00");
    }

    void ButtonActionControls()
    {
        SetMode(MODE.CONTROLS);
        AudioKeys.Play("aui_ui_click00");
    }

    void ButtonActionGeneral()
    {
        SetMode(MODE.GENERAL);
        AudioKeys.Play("aui_ui_click00");
    }

    void ButtonActionNetwork()
    {
        SetMode(MODE.NETWORK);
        AudioKeys.Play("aui_ui_click00");
    }

    void ButtonActionDebug()
    {
        SetMode(MODE.DEBUG);
        AudioKeys.Play("aui_ui_click00");
    }

    /// <summary>
    /// Hides every panel first, so exactly the matching panel is left on. The WithOutAction call
    /// moves only the highlight, so this method is not invoked again through the button's callback.
    /// </summary>
    private void SetMode(MODE mode)
    {
        SetAllPanelsActiveFalse();

        Mode = mode;
        if (Mode == MODE.GENERAL)
        {
            UITopSettingsGeneralPanelScript.gameObject.SetActive(true);
            uiSwitchButtons.SetButtonClickedAtIndexWithOutAction(0);
        }
        else if (Mode == MODE.VIDEO)
        {
            UISettingsGraphicsPanelScript.gameObject.SetActive(true);
            uiSwitchButtons.SetButtonClickedAtIndexWithOutAction(1);
        }
        else if (Mode == MODE.AUDIO)
        {
            UISettingsAudioPanelScript.gameObject.SetActive(true);
            uiSwitchButtons.SetButtonClickedAtIndexWithOutAction(2);
        }
        else if (Mode == MODE.CONTROLS)
        {
            UISettingsControlsPanelScript.gameObject.SetActive(true);
            uiSwitchButtons.SetButtonClickedAtIndexWithOutAction(3);
        }
        else if (Mode == MODE.NETWORK)
        {
            UITopSettingsNetworkPanelScript.gameObject.SetActive(true);
            uiSwitchButtons.SetButtonClickedAtIndexWithOutAction(4);
        }
        else if (Mode == MODE.DEBUG)
        {
            UITopSettingsDebugPanelScript.gameObject.SetActive(true);
            uiSwitchButtons.SetButtonClickedAtIndexWithOutAction(5);
        }
    }

    /// <summary>
    /// Declaration order matches the tab button indices 0 to 5 used in Init and SetMode.
    /// </summary>
    public enum MODE
    {
        GENERAL,
        VIDEO,
        AUDIO,
        CONTROLS,
        NETWORK,
        DEBUG,
    }

    private void SetAllPanelsActiveFalse()
    {
        UITopSettingsGeneralPanelScript.gameObject.SetActive(false);
        UITopSettingsNetworkPanelScript.gameObject.SetActive(false);
        UITopSettingsDebugPanelScript.gameObject.SetActive(false);
        UISettingsGraphicsPanelScript.gameObject.SetActive(false);
        UISettingsAudioPanelScript.gameObject.SetActive(false);
        UISettingsControlsPanelScript.gameObject.SetActive(false);
    }

    /// <summary>
    /// Closing delegates to the top main panel's close-all instead of hiding only this window.
    /// </summary>
    public void ButtonActionClose()
    {
        MainManager.UIManager.UITopMainPanelScript.ButtonActionCloseAll();
        AudioKeys.Play("aui_ui_click00");
    }

    /// <summary>
    /// Visibility goes through uiShiftHider; this GameObject itself is not deactivated.
    /// </summary>
    public void SetActive(bool isActive)
    {
        uiShiftHider.SetActive(isActive);
    }

    /// <summary>
    /// Opening from a button always moves the window to the in-game layout first; closing leaves
    /// the parent and layout unchanged.
    /// </summary>
    public void SetActiveFromButton(bool isActive)
    {
        if (isActive)
        {
            InitAtIngameParent(true);
        }

        SetActive(isActive);
    }

    /// <summary>
    /// Sets the UI mode to game before reparenting, then marks the in-game settings button as
    /// selected.
    /// </summary>
    public void JumpToIngameMenu()
    {
        MainManager.UIManager.SetUIMode(UIManager.UIMODE.GAME);
        InitAtIngameParent(true);
        SetActive(true);
        MainManager.UIManager.UITopMainPanelScript.ButtonIngameSettings.SetSelected(true);
    }

    /// <summary>
    /// true selects the in-game parent and layout, and false selects the main-menu parent and
    /// layout.
    /// </summary>
    public void InitAtIngameParent(bool value)
    {
        if (value)
        {
            transform.SetParent(ParentIngameMenu);
            foreach (Image image in lineImages)
            {
                image.enabled = true;
            }

            foreach (UIMainSelectButtonPanelScript uiMainSelectButtonPanelScript in uiMainSelectButtons)
            {
                uiMainSelectButtonPanelScript.gameObject.SetActive(true);
            }

            // The in-game layout uses 149x24 cells at offset (9, -7); the main-menu branch uses
            // 172x28 cells at (9, -35).
            gridLayoutButtons.cellSize = new Vector2(149, 24);
            rectTransformGridLayoutButton.anchoredPosition = new Vector2(9, -7);
        }
        else
        {
            transform.SetParent(ParentMainMenu);
            foreach (Image image in lineImages)
            {
                image.enabled = false;
            }

            foreach (UIMainSelectButtonPanelScript uiMainSelectButtonPanelScript in uiMainSelectButtons)
            {
                uiMainSelectButtonPanelScript.gameObject.SetActive(false);
            }

            gridLayoutButtons.cellSize = new Vector2(172, 28);
            rectTransformGridLayoutButton.anchoredPosition = new Vector2(9, -35);

            // For example, Mode NETWORK becomes VIDEO, with the video panel shown and button 1
            // highlighted; video, audio and controls are kept as they are.
            if (Mode == MODE.GENERAL || Mode == MODE.NETWORK || Mode == MODE.DEBUG)
            {
                SetMode(MODE.VIDEO);
            }
        }

        buttonDebug.gameObject.SetActive(isDEV);
    }
}
