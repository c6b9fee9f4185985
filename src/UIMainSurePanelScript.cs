/*
 * Runs a reusable confirmation dialog with up to three button callbacks and an optional world
 * rename field. ReInit or ReInitRenameWorld stores the callbacks, marks the panel active and shows
 * it through uiShiftHider, then lays out the message and optional controls for the chosen MODE.
 * Each ButtonActionN handler runs its stored callback, if any, and then hides the panel through
 * SetNull. In rename mode every edit is clamped, copied to
 * SaveAndLoadManager.CurrentSaveDictRenameNew and rechecked. The first button is enabled only
 * while the name is valid and not already used.
 */
using System;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class UIMainSurePanelScript : MonoBehaviour
{
    public enum MODE { SURE, RENAME_WORLD }

    [SerializeField]
    public UIShiftHider uiShiftHider;

    [SerializeField]
    private List<UIMainSelectButtonPanelScript> uiButtonSelectActions;

    [SerializeField]
    private TextMeshProUGUI textInfo;

    [SerializeField]
    private CanvasGroup canvasGroup;

    [SerializeField]
    public UIButtonCheckMark uiButtonSaveOnExit;

    [SerializeField]
    public UIInputField uiInputFieldRename;

    [SerializeField]
    private TextMeshProUGUI textInputFieldInvalid;

    /// <summary>
    /// Mirrors whether the dialog is showing. ReInitBase sets it, and SetNull and SetNullDisconnect
    /// clear it.
    /// </summary>
    private bool isActive = false;
    private string text;

    /// <summary>
    /// Slot i holds the callback for ButtonAction i. The list only grows, and each ReInit call
    /// overwrites slots from 0 upward.
    /// </summary>
    private List<System.Action> buttonActions = new List<System.Action>();

    public MODE Mode;

    /// <summary>
    /// The fade timer is held while the dialog is open and released when it closes. The one-loop
    /// timer is reset to zero on each open.
    /// </summary>
    private SyncTimerFadePanel syncTimerFadePanel = new SyncTimerFadePanel(0f, 0.1f);
    private SyncTimerOneLoop synTimerOLPoints = new SyncTimerOneLoop(0.4f);

    public void Init()
    {
        isActive = gameObject.activeSelf;
        SetNull();

        canvasGroup.alpha = 1f;

        // Done once at Init: the first button gets the normal selected colour and the second the
        // red one. The re-init methods only change the first button's enabled state.
        uiButtonSelectActions[0].SetSelected(true);
        uiButtonSelectActions[1].SetSelectedRed(true);
    }

    public void ReInit(string msg, params Action[] actions)
    {
        Mode = MODE.SURE;

        for (int a = 0; a < actions.Length; a++)
        {
            // Adds a null slot whenever the list is exactly as long as the index. For example,
            // passing three actions to an empty list creates slots 0, 1 and 2 before filling them.
            if(buttonActions.Count == a)
            {
                buttonActions.Add(null);
            }

            buttonActions[a] = actions[a];
        }

        ReInitBase();

        textInfo.text = msg;
        // The confirm layout puts the text 30 units lower than the rename layout, which uses -10.
        textInfo.rectTransform.anchoredPosition = new Vector2(20f, -40f);

        // Re-enabled here because CheckRenameLayout may have disabled it for an invalid name in
        // rename mode.
        uiButtonSelectActions[0].SetEnabled(true);
        if (uiButtonSaveOnExit != null)
        {
            uiButtonSaveOnExit.SetOn(Settings.AUTO_SAVE_ON_EXIT);
            // Save-on-exit can be toggled only by the server with a loaded scene. It is shown only
            // when a scene is loaded and the main panel is in MAIN_MENU mode.
            uiButtonSaveOnExit.SetEnabled(NTSettings.IS_SCENE_LOADED && NTSettings.IsServer());
            uiButtonSaveOnExit.gameObject.SetActive(NTSettings.IS_SCENE_LOADED &&
                MainManager.UIManager.UIMainPanelScript.MainMenuMode == UIMainPanelScript.MAIN_MENU_MODE.MAIN_MENU);
        }
        if (uiInputFieldRename != null)
        {
            uiInputFieldRename.gameObject.SetActive(false);
        }
        if (textInputFieldInvalid != null)
        {
            textInputFieldInvalid.enabled = false;
        }
    }

    public void ReInitRenameWorld(string msg, params Action[] actions)
    {
        Mode = MODE.RENAME_WORLD;

        for (int a = 0; a < actions.Length; a++)
        {
            if (buttonActions.Count == a)
            {
                buttonActions.Add(null);
            }

            buttonActions[a] = actions[a];
        }

        ReInitBase();

        textInfo.text = msg;
        textInfo.rectTransform.anchoredPosition = new Vector2(20f, -10f);

        if (uiButtonSaveOnExit != null)
        {
            uiButtonSaveOnExit.gameObject.SetActive(false);
        }
        if (uiInputFieldRename != null)
        {
            uiInputFieldRename.gameObject.SetActive(true);
            // Prefills the stored rename value, so reopening the dialog keeps the last edit.
            uiInputFieldRename.InputField.text = SaveAndLoadManager.CurrentSaveDictRenameNew;
        }
        if (textInputFieldInvalid != null)
        {
            textInputFieldInvalid.enabled = false;
        }

        // Runs the validity check once on open, so the warning and the first button match the
        // prefilled name.
        CheckRenameLayout();
    }

    private void ReInitBase()
    {
        isActive = true;
        syncTimerFadePanel.IsHold = true;
        synTimerOLPoints.SetTimeValue(0f);

        SetActive(true);
    }

    public void ButtonAction0()
    {
        if(buttonActions[0] != null)
        {
            buttonActions[0]();
        }
        SetNull();

        AudioKeys.Play("aui_ui_click00");
    }

    public void ButtonAction1()
    {
        if (buttonActions[1] != null)
        {
            buttonActions[1]();
        }
        SetNull();

        AudioKeys.Play("aui_ui_click00");
    }

    public void ButtonAction2()
    {
        if (buttonActions[2] != null)
        {
            buttonActions[2]();
        }
        SetNull();

        AudioKeys.Play("aui_ui_click00");
    }

    public void ButtonActionSaveOnExit(UIButtonCheckMark u)
    {
        // Flips the stored setting and redraws the checkmark from it.
        Settings.AUTO_SAVE_ON_EXIT = !Settings.AUTO_SAVE_ON_EXIT;
        uiButtonSaveOnExit.SetOn(Settings.AUTO_SAVE_ON_EXIT);

        AudioKeys.PlayWithOutRandom("aui_ui_checkbox00");
    }

    public void InputActionRenameAny()
    {
        if (Mode == MODE.RENAME_WORLD)
        {
            // The text returned by Settings.CLAMP_CHARS with MAXCHARLIMIT_WORLDNAME replaces both
            // the field content and the stored rename value, so the field, the store and the check
            // below all see the same name.
            var uit = Settings.CLAMP_CHARS(uiInputFieldRename.InputField.text, Settings.MAXCHARLIMIT_WORLDNAME);
            uiInputFieldRename.InputField.text = uit;
            SaveAndLoadManager.CurrentSaveDictRenameNew = uit;

            CheckRenameLayout();
        }
    }

    private void CheckRenameLayout()
    {
        if (Mode == MODE.RENAME_WORLD)
        {
            // In the message, an invalid name takes precedence over an existing one. The warning
            // text stays enabled but is blank when the name is acceptable.
            bool invalidName = !SaveAndLoadManager.IsCurrentSaveDictRenameValid();
            bool nameExisting = SaveAndLoadManager.IsWorldNameExisting(SaveAndLoadManager.CurrentSaveDictRenameNew);

            if (textInputFieldInvalid != null)
            {
                textInputFieldInvalid.enabled = true;
                if (invalidName)
                {
                    textInputFieldInvalid.text = LanguageManager.GetEntry("ui_load_menu_info_invalid_worldname_msg");
                }
                else if (nameExisting)
                {
                    textInputFieldInvalid.text = LanguageManager.GetEntry("ui_load_menu_info_invalid_worldname_exists_msg");
                 }
                else
                {
                    textInputFieldInvalid.text = string.Empty;
                }
            }

            uiButtonSelectActions[0].SetEnabled(!invalidName && !nameExisting);
        }
    }

    private void Update()
    {
        if (!isActive)
        {
            return;
        }
    }

    public void SetNull()
    {
        SetActive(false);

        isActive = false;
        syncTimerFadePanel.IsHold = false;
    }

    public void SetNullDisconnect()
    {
        // Same as SetNull, but first clears the disconnect block flag in NTSettings.
        NTSettings.IS_NETWORK_BLOCKED_BY_DISCONNECT = false;

        SetActive(false);

        isActive = false;
        syncTimerFadePanel.IsHold = false;
    }

    public void SetActive(bool isActive)
    {
        uiShiftHider.SetActive(isActive);
    }
}
