/*
 * Shows and edits control settings: movement and camera sliders, a joystick checkmark, and a
 * read-only list of key bindings. Init copies the current values from the static Settings into
 * each slider and its text label, wires the joystick checkmark and builds the binding rows. Each
 * slider or button callback writes its new value back to Settings, refreshes the label, plays a UI
 * sound and flags the settings for saving through SaveAndLoadManager. The two camera-angle sliders
 * share the PLAYER_ROTATION_X_BORDER pair (x is the minimum, y the maximum) and keep the minimum
 * no greater than the maximum, using the static IS_INVOKE_SLIDER_ACTION flag to ignore their own
 * programmatic updates.
 */
using UnityEngine;
using System.Collections.Generic;
using TMPro;

public class UISettingsControlsPanelScript : MonoBehaviour {
    [SerializeField] public UISlider SliderMoveSpeed;
    [SerializeField] public TextMeshProUGUI TextMoveSpeed;

    [SerializeField] public UISlider SliderMouseIntensityRotation;
    [SerializeField] public TextMeshProUGUI TextMouseIntensityRotation;
    [SerializeField] public UISlider SliderMouseIntensityZoom;
    [SerializeField] public TextMeshProUGUI TextMouseIntensityZoom;

    [SerializeField] public UISlider SliderPlayerCamActionRotationSpeed;
    [SerializeField] public TextMeshProUGUI TextPlayerCamActionRotationSpeed;

    [SerializeField] public UISlider SliderCamAngleMin;
    [SerializeField] public TextMeshProUGUI TextCamAngleMin;
    [SerializeField] public UISlider SliderCamAngleMax;
    [SerializeField] public TextMeshProUGUI TextCamAngleMax;

    [SerializeField] public UIButtonCheckMark uiButtonCheckMarkJoy;

    [SerializeField] private GameObject prefabKBSlot;
    [SerializeField] private Transform parentKBSlots;
    /// <summary>
    /// Holds the key-binding rows made by AddKBSlot; its count after each add decides the row
    /// shading.
    /// </summary>
    [SerializeField] private List<UITopSettingsControlKBSlotPanelScript> uiKBSlots = new List<UITopSettingsControlKBSlotPanelScript>();

    public void Init() {
        SliderMoveSpeed.Slider.value = Settings.MOVE_SPEED;
        TextMoveSpeed.text = Settings.MOVE_SPEED.ToString("0.00");
        SliderMouseIntensityRotation.Slider.value = Settings.MOUSE_SENSITIVITY_ROTATION;
        TextMouseIntensityRotation.text = Settings.MOUSE_SENSITIVITY_ROTATION.ToString("0.00");
        SliderMouseIntensityZoom.Slider.value = Settings.MOUSE_SENSITIVITY_ZOOM;
        TextMouseIntensityZoom.text = Settings.MOUSE_SENSITIVITY_ZOOM.ToString("0.00");
        SliderCamAngleMin.Slider.value = Settings.PLAYER_ROTATION_X_BORDER.x;
        // The int cast truncates toward zero for the label, so 45.7 is shown as "45°" while the
        // slider keeps 45.7.
        TextCamAngleMin.text = ((int)Settings.PLAYER_ROTATION_X_BORDER.x) + "°";
        SliderCamAngleMax.Slider.value = Settings.PLAYER_ROTATION_X_BORDER.y;
        TextCamAngleMax.text = ((int)Settings.PLAYER_ROTATION_X_BORDER.y) + "°";
        SliderPlayerCamActionRotationSpeed.Slider.value = Settings.CAMACTION_ROTATION_SPEED;
        TextPlayerCamActionRotationSpeed.text = Settings.CAMACTION_ROTATION_SPEED.ToString("0.00");
        // Registers ButtonActionJoy as the click handler, then shows the stored joystick state on
        // the checkmark.
        uiButtonCheckMarkJoy.SetActionDown(ButtonActionJoy);
        uiButtonCheckMarkJoy.SetOn(Settings.IS_JOY);
        InitKBSlots();
    }
    /// <summary>
    /// Rows appear in this fixed order; key labels are literal text and only the descriptions come
    /// from LanguageManager.
    /// </summary>
    private void InitKBSlots() {
        AddKBSlot("W", LanguageManager.GetEntry("keybinding_move_forward"));
        AddKBSlot("A", LanguageManager.GetEntry("keybinding_move_left"));
        AddKBSlot("S", LanguageManager.GetEntry("keybinding_move_back"));
        AddKBSlot("D", LanguageManager.GetEntry("keybinding_move_right"));
        AddKBSlot("MMB [Hold]", LanguageManager.GetEntry("keybinding_rotate"));
        AddKBSlot("Mouse Wheel", LanguageManager.GetEntry("keybinding_zoom"));
        AddKBSlot("F (LCtrl + Mouse Wheel)", LanguageManager.GetEntry("keybinding_buildinglayers_down"));
        AddKBSlot("G (LCtrl + Mouse Wheel)", LanguageManager.GetEntry("keybinding_buildinglayers_up"));
        AddKBSlot("C (LShift + Mouse Wheel)", LanguageManager.GetEntry("keybinding_terrainlayers_down"));
        AddKBSlot("V (LShift + Mouse Wheel)", LanguageManager.GetEntry("keybinding_terrainlayers_up"));
        AddKBSlot("T", LanguageManager.GetEntry("keybinding_treetranparency"));
        AddKBSlot("I", LanguageManager.GetEntry("keybinding_tutorial"));
        AddKBSlot("H", LanguageManager.GetEntry("keybinding_highlight_powersystem"));
        AddKBSlot("B", LanguageManager.GetEntry("keybinding_constructionhelper"));
        AddKBSlot("Z or Y", LanguageManager.GetEntry("keybinding_showlinkedbeds"));
        AddKBSlot("Space", LanguageManager.GetEntry("keybinding_timemode_pause"));
        AddKBSlot("1", LanguageManager.GetEntry("keybinding_timemode_play"));
        AddKBSlot("2", LanguageManager.GetEntry("keybinding_timemode_fast"));
        AddKBSlot("Q", LanguageManager.GetEntry("keybinding_action0"));
        AddKBSlot("E", LanguageManager.GetEntry("keybinding_action1"));
        AddKBSlot("N", LanguageManager.GetEntry("keybinding_notify_player"));
        AddKBSlot("M", LanguageManager.GetEntry("keybinding_mpcontrolmenu"));
        AddKBSlot("P", LanguageManager.GetEntry("keybinding_resetcam"));
        AddKBSlot("F3", LanguageManager.GetEntry("keybinding_uimode"));
        AddKBSlot("F5", LanguageManager.GetEntry("keybinding_quicksave"));
        // Hidden only after every row has been made from it, so the template is not shown as an
        // extra row.
        prefabKBSlot.gameObject.SetActive(false);
    }
    private void AddKBSlot(string textKey, string textInfo) {
        UITopSettingsControlKBSlotPanelScript uiKBSlot = UITools.CreateAndLinkPanelPrefab<UITopSettingsControlKBSlotPanelScript>(prefabKBSlot, parentKBSlots, uiKBSlots);
        uiKBSlot.textKey.text = textKey;
        uiKBSlot.textInfo.text = textInfo;
        // Shading alternates on the parity of uiKBSlots.Count as read after the row is created: an
        // even count picks COLOR_PANEL_DEFAULT_10 and an odd count picks COLOR_PANEL_DEFAULT_20.
        uiKBSlot.imagePanel.color = (uiKBSlots.Count % 2 == 0) ? MainManager.Constants.COLOR_PANEL_DEFAULT_10 : MainManager.Constants.COLOR_PANEL_DEFAULT_20;
    }

    /// <summary>
    /// Takes the slider value as is, so the slider's own range is the only limit on MOVE_SPEED; the
    /// label shows two decimals, e.g. 1.5 becomes "1.50".
    /// </summary>
    public void SliderActionMoveSpeed() {
        Settings.MOVE_SPEED = SliderMoveSpeed.Slider.value;
        TextMoveSpeed.text = Settings.MOVE_SPEED.ToString("0.00");
        AudioKeys.Play("aui_ui_slider00");
        // Flags the settings for saving rather than writing them here.
        SaveAndLoadManager.SetSaveInitToDo();
    }

    public void SliderActionMouseIntensityRotation() {
        Settings.MOUSE_SENSITIVITY_ROTATION = SliderMouseIntensityRotation.Slider.value;
        TextMouseIntensityRotation.text = Settings.MOUSE_SENSITIVITY_ROTATION.ToString("0.00");
        AudioKeys.Play("aui_ui_slider00");
        SaveAndLoadManager.SetSaveInitToDo();
    }
    public void SliderActionMouseIntensityZoom() {
        Settings.MOUSE_SENSITIVITY_ZOOM = SliderMouseIntensityZoom.Slider.value;
        TextMouseIntensityZoom.text = Settings.MOUSE_SENSITIVITY_ZOOM.ToString("0.00");
        AudioKeys.Play("aui_ui_slider00");
        SaveAndLoadManager.SetSaveInitToDo();
    }

    /// <summary>
    /// Same pattern as the other sliders; setting the label before Settings changes nothing.
    /// </summary>
    public void SliderCamActionRotationSpeedAction() {
        float value = SliderPlayerCamActionRotationSpeed.Slider.value;
        TextPlayerCamActionRotationSpeed.text = value.ToString("0.00");
        Settings.CAMACTION_ROTATION_SPEED = value;
        AudioKeys.Play("aui_ui_slider00");
        SaveAndLoadManager.SetSaveInitToDo();
    }
    public void SliderActionCamAngleMin() {
        // Skips calls made while UpdateAngle moves the sliders itself, which would otherwise rerun
        // this handler.
        if (!Settings.IS_INVOKE_SLIDER_ACTION) return;

        // Truncates to whole degrees, so a slider at 30.8 stores 30.
        int value = (int)SliderCamAngleMin.Slider.value;
        Settings.PLAYER_ROTATION_X_BORDER.x = value;
        // A minimum raised past the maximum drags the maximum up: min 60 with max 40 leaves both
        // at 60.
        if (Settings.PLAYER_ROTATION_X_BORDER.y < Settings.PLAYER_ROTATION_X_BORDER.x) Settings.PLAYER_ROTATION_X_BORDER.y = Settings.PLAYER_ROTATION_X_BORDER.x;
        UpdateAngle();

        AudioKeys.Play("aui_ui_slider00");
        SaveAndLoadManager.SetSaveInitToDo();
    }
    public void SliderActionCamAngleMax() {
        if (!Settings.IS_INVOKE_SLIDER_ACTION) return;

        int value = (int)SliderCamAngleMax.Slider.value;
        Settings.PLAYER_ROTATION_X_BORDER.y = value;
        // A maximum lowered under the minimum drags the minimum down: max 20 with min 30 leaves
        // both at 20.
        if (Settings.PLAYER_ROTATION_X_BORDER.x > Settings.PLAYER_ROTATION_X_BORDER.y) Settings.PLAYER_ROTATION_X_BORDER.x = Settings.PLAYER_ROTATION_X_BORDER.y;
        UpdateAngle();

        AudioKeys.Play("aui_ui_slider00");
        SaveAndLoadManager.SetSaveInitToDo();
    }
    /// <summary>
    /// Pushes the corrected pair back into both sliders and their labels. The flag is cleared
    /// around the assignments because setting Slider.value raises the value-changed event, which
    /// would otherwise call the angle handlers again.
    /// </summary>
    private void UpdateAngle() {
        Settings.IS_INVOKE_SLIDER_ACTION = false;
        SliderCamAngleMin.Slider.value = Settings.PLAYER_ROTATION_X_BORDER.x;
        SliderCamAngleMax.Slider.value = Settings.PLAYER_ROTATION_X_BORDER.y;
        Settings.IS_INVOKE_SLIDER_ACTION = true;

        TextCamAngleMin.text = ((int)Settings.PLAYER_ROTATION_X_BORDER.x) + "°";
        TextCamAngleMax.text = ((int)Settings.PLAYER_ROTATION_X_BORDER.y) + "°";

        // Only when a main player exists, a zero rotation is requested on both axes.
        if (MainManager.MainPlayer != null) {
            MainManager.MainPlayer.PlayerMoveController.RotateX(0f);
            MainManager.MainPlayer.PlayerMoveController.RotateY(0f);
        }
    }

    /// <summary>
    /// Flips the stored flag instead of reading the checkmark's state, then pushes the new value
    /// back to the checkmark.
    /// </summary>
    public void ButtonActionJoy(UIButtonCheckMark u) {
        Settings.IS_JOY = !Settings.IS_JOY;
        uiButtonCheckMarkJoy.SetOn(Settings.IS_JOY);
        AudioKeys.Play("aui_ui_checkbox00");
        SaveAndLoadManager.SetSaveInitToDo();
    }
}
